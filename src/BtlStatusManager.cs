/*
 * Runs a status-ailment effect through a state machine. Start registers the states and parks in
 * IDLE, and Update ticks the machine each frame. Setting INIT moves straight to EFFECT, which
 * loads the PoisonEffect prefab and keeps its BtlSklEffect for EffectRun and EffectExit.
 */
using UnityEngine;

public class BtlStatusManager : MonoBehaviour {
	public enum StateEnum{
		INIT = 0,
		EFFECT,
		IDLE,
		MAX,
	}
	public StateMachine<StateEnum> State = new StateMachine<StateEnum>();
	private GameObject particle;
	private BtlSklEffect effect;

	public StateEnum GetSklState{
		get
		{
			return State.NowState;
		}
	}

	/// <summary>
	/// 状態異常に応じたエフェクトを表示
	/// </summary>
	public int EffectType{
		get;
		set;
	}
	private void StateMake()
	{
		State.AddUpdate(StateEnum.INIT,() => Init());
		State.AddUpdate(StateEnum.IDLE,() => { }	);
		State.Add(StateEnum.EFFECT,EffectEnter,EffectRun,EffectExit);
		// Starting in IDLE means no effect appears until INIT is set on the public State.
		State.SetState(StateEnum.IDLE);
	}

	private void Init()
	{
		State.SetState(StateEnum.EFFECT);
	}

	private GameObject CreateParticle(string Name)
	{
		// Name is appended to the Prefab/Btl/Effect/ folder, so "PoisonEffect" loads
		// Prefab/Btl/Effect/PoisonEffect.
		return (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/"  + Name));
	}

	private void EffectEnter()
	{
		particle = CreateParticle("PoisonEffect");
		effect = particle.GetComponent<BtlSklEffect>();
	}

	private void EffectRun()
	{
		// Switches to IDLE once IsFinish reads false.
		if(!effect.IsFinish)
		{
			State.SetState(StateEnum.IDLE);
		}
	}
	private void EffectExit()
	{
		effect.Destroy();
	}

	// Use this for initialization
	void Start () {
		StateMake();
	}
	
	// Update is called once per frame
	void Update () {
		State.Update();
	}
}
