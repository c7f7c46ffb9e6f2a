/*
 * Plays a skill activation as a state machine. After Start it idles until set to INIT, which moves
 * straight to CUTIN. CUTIN plays a card cut-in for the player's UseSkl and switches to EFFECT when
 * its phase reads "end". EFFECT spawns the prefab chosen by the skill's GraphicId and moves to
 * RELEASE, which returns to IDLE. GetSklState exposes the current state.
 */
using UnityEngine;

public class BtlSklManager : MonoBehaviour {
	//----------------------------
	// 状態
	//----------------------------
	public enum StateEnum {
		INIT,
		CUTIN,
		EFFECT,
		RELEASE,
		IDLE,
		MAX
	}
	public StateEnum GetSklState{get{return State.NowState;}}

	public StateMachine<StateEnum> State = new StateMachine<StateEnum>();
	private void StateMake()
	{
		State.AddUpdate(StateEnum.INIT,Init);
		State.AddUpdate(StateEnum.IDLE,()=>{});
		State.Add(StateEnum.CUTIN,CutInEnter,CutInRun,CutInExit);
		State.Add(StateEnum.EFFECT,EffectEnter,EffectRun,EffectExit);
		State.AddUpdate(StateEnum.RELEASE,Release);

		// Start builds the table and parks the machine in IDLE, whose update does nothing.
		State.SetState(StateEnum.IDLE);
	}
	private void Init() { State.SetState(StateEnum.CUTIN); }
	private void CutInEnter()
	{
		// カットイン
		var cardContext = GameObject.Find("Card Application Context").GetComponent<Sugoroku.Card.CardApplicationContext>();
		int id = GameObject.Find("Player").GetComponent<BtlPlayer>().UseSkl;
		// A negative UseSkl falls back to the first skill's card and graphic 6, and passes a card
		// id of -1 to the cut-in.
		int card_id = id<0 ? SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[0].CardID : SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[id].CardID;
		int graphicID = id<0 ? 6 : SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[id].GraphicId;
		var masterCard = cardContext.GetMasterCard(card_id );
		cutinEffect = SkillCutinEffect.createInstance();
		if (id < 0) {
			cutinEffect.SetCardInfo(-1, masterCard.Attribute,6);
		} else {
			cutinEffect.SetCardInfo(card_id, masterCard.Attribute,graphicID);
		}
		cutinEffect.Play();
	}
	private void CutInRun()
	{
		if (cutinEffect.GetPhase()=="end") {
			State.SetState(StateEnum.EFFECT);
        }
	}
	private void CutInExit()
	{
		//アニメーション止める
		Destroy(cutinEffect.transform.gameObject);
	}
	//---------------------------
	// プロパティ抽出
	//---------------------------
	public static readonly string[] EffectPrefabName = {
		"DamageSkillAllAttack",
		"DamageSkillFire",
		"DamageSkillIce",
		"DamageSkillLeaf",
		"DamageSkillLight",
		"DamageSkillDark",
		"DamageSkillVoid",
		 "DamageSkillFire",
		 "DamageSkillIce",
		 "DamageSkillLeaf",
		 "DamageSkillLight",
		 "DamageSkillDark",
		 "DamageSkillVoid",
		"Heal/HealSkill_s",
		"Heal/HealSkill_m",
		"Heal/HealSkill_l",
		"AbsorbSkill",
		"MissUpEffect",
		"AtkUpEffect_s",
		"AtkUpEffect_m",
		"AtkUpEffect_l",
		"AtkDownEffect_s",
		"AtkDownEffect_m",
		"AtkDownEffect_l",
		"DamageSkill"
	};
    private GameObject CreateParticle(string Name){
		// Unlike BtlSklEffect.CreateParticle, this leaves the instance at the scene root with the
		// prefab's own transform.
		return (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/" + Name));
	}
	private GameObject particle;
	BtlSklEffect  effect;
	SkillCutinEffect cutinEffect;
	UI2DSprite  CutInSprt;
	private void EffectEnter()
	{
		int id = GameObject.Find("Player").GetComponent<BtlPlayer>().UseSkl;
		// GraphicId indexes EffectPrefabName directly: 13 gives Heal/HealSkill_s and 16 gives
		// AbsorbSkill. A negative UseSkl uses 0, DamageSkillAllAttack, and any value past 24 is
		// out of range.
		int graph = id<0 ? 0 : SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[id].GraphicId;
		particle = CreateParticle(EffectPrefabName[graph]);
		effect =particle.GetComponent<BtlSklEffect>();
	}
	private void EffectRun()
	{
		// Leaves for RELEASE on the first frame that effect.IsFinish reads false. EffectExit,
		// registered for EFFECT, calls the effect's own Destroy.
		if(!effect.IsFinish)
		{
			// リリースへ
			State.SetState(StateEnum.RELEASE);
		}
	}
	private void EffectExit()
	{
		// リリース
		effect.Destroy();
	}	

    // Use this for initialization
	void Start () {
	   StateMake();
	}
	void Release()
	{
		State.SetState(StateEnum.IDLE);
	}
	
	// Update is called once per frame
	void Update () {
		State.Update();
	}
}
