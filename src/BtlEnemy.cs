/*
 * Runs one enemy's turn as a state machine ticked from Update. Entering ATTACK picks an attack
 * pattern, reads its damage from header slot 5 minus the pattern and starts a screen shake.
 * AttackAnimation then walks istep each frame through a miss roll, a roulette spin, a lunge tween,
 * hit effects, the damage number and a return tween, and ends in INIT. Many steps only wait,
 * because iTween oncomplete callbacks and coroutines advance istep, and AtkState lets other code
 * poll for ENTER, RUN and EXIT.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BtlEnemy : MonoBehaviour
{
	private GameObject EnemyImg;
	
	private BtlRoulette Roulette;	
	
	public StateMachine< StateEnum > State = new StateMachine<StateEnum>( );
	
	/// <summary>
	/// 敵の行動パターンの列挙型
	/// </summary>
	private enum Attack
	{
		MISS = 0,
		SKILL = 1,
		SMALL_DAMAGE = 2,
		MEDIUM_DAMAGE = 3,
		LARGE_DAMAGE = 4,
		MAX			 = 5
	}
	
	/// <summary>
	/// 行動パターンの出現確度を設定
	/// </summary>
	
	private int[] AttackPercent = new int[]{
		1000, 			//ミス
		1000, 			//スキル
		2000, 			//小ダメージ
		4000, 			//中ダメージ
		2000, 			//大ダメージ
	};
	
	private float[] DamagePercent = new float[]{
		0.0f, 			//ミス
		0.0f, 			//スキル
		0.5f, 			//小ダメージ
		0.8f, 			//中ダメージ
		 1.0f, 			//大ダメージ
	};
	
	/// <summary>
	/// Pattern 0 to 5; it also fixes the roulette result and picks which header slot supplies the
	/// damage.
	/// </summary>
	private int AttackPatternRet;
	public int GetAttackPatternRet
	{
		get { return AttackPatternRet; }
	}	
	/// <summary>
	/// Damage read from the header; EffectRun and step 5 handle 0 or below as a miss.
	/// </summary>
	private int AttackValueRet;
	public int GetAttackValueRet
	{
		get { return AttackValueRet; }
		set { AttackValueRet = value;}
	}
	
	public enum StateEnum
	{
		INIT = 0,
		IDLE,
		APPEAR,
		DISAPPEAR,
		ATTACK,
		DAMAGE,
		MAX
	};
	
	/// <summary>
	/// One entry per BtlDefine.GRAPHIC_ID value in the same order, 25 in all; the _ALL attacks
	/// reuse the single-target prefab paths.
	/// </summary>
	private static string[] EffectPrefabName = new string[]{
		"DamageSkill",//ダメージなしの状態
		"Damage/DamageSkillFire",
		"Damage/DamageSkillIce",
		"Damage/DamageSkillLeaf",
		"Damage/DamageSkillLight",
		"Damage/DamageSkillDark",
		"Damage/DamageSkillVoid",
		"Damage/DamageSkillFire",
		"Damage/DamageSkillIce",
		"Damage/DamageSkillLeaf",
		"Damage/DamageSkillLight",
		"Damage/DamageSkillDark",
		"Damage/DamageSkillVoid",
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
	
	/// <summary>
	/// 敵の状態を遷移させてこまかく調整
	/// </summary>
	private void SetState(  )
	{
		// ATTACK is the only state with enter and exit handlers; IDLE and DAMAGE do nothing per
		// frame.
		State.AddUpdate( StateEnum.INIT,		Init );
		State.AddUpdate( StateEnum.IDLE,		() => 			{} );
		State.AddUpdate( StateEnum.APPEAR,		Appear );
		State.AddUpdate( StateEnum.DISAPPEAR,	Disappear );
		State.Add( StateEnum.ATTACK, 			AttackAnimationEnter, AttackAnimation, AttackAnimationExit );
		State.AddUpdate( StateEnum.DAMAGE, 		() => 			{} );
		
		// The first Update runs Init, which moves straight to IDLE.
		State.SetState(StateEnum.INIT);
	}



	public int GetAttackPercent(int index)
	{
		// Indices at or past 5, the MAX entry, read as 0.
		if(index >= 5) return 0;
		return AttackPercent[index];
	}
	
	private float GetDamagePercent (int index)
	{

		if(index >= 5) return 0;
		return DamagePercent[index];

	}
	
	public void SetAttackPercent(int MissVal,int SkillVal,int SmallDam,int MidiumDam,int LargeDam)
	{
		AttackPercent[0] = MissVal;
		AttackPercent[1] = SkillVal;
		AttackPercent[2] = SmallDam;
		AttackPercent[3] = MidiumDam;
		AttackPercent[4] = LargeDam;
	}

	/// <summary>
	/// Entries 0 and 1 (miss and skill) keep their values.
	/// </summary>
	public void SetAttackDamagePercent(float Small,float Midium,float Large)
	{
		DamagePercent[2] = Small;
		DamagePercent[3] = Midium;
		DamagePercent[4] = Large;
	}
	
	
	public enum AttackState
	{
		NON = 0,
		ENTER,
		RUN,
		EXIT
	}
	
	private AttackState	AtkState = AttackState.NON;
	private int			 istep;
	private int			 cnt;
	
	
	/// <summary>
	/// Awake runs before every Start, so the states exist before another component's Start can
	/// switch them.
	/// </summary>
	void Awake()
	{
		SetState();
	}
	
	// Use this for initialization
	void Start()
	{
		EnemyImg = GameObject.Find("EnemyImg");
		Roulette = GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>();
	}
	
	
	// Update is called once per frame
	void Update()
	{
		State.Update();
	}
	
	private void Init()
	{
		State.SetState(StateEnum.IDLE);
	}
	
	private void Appear()
	{
	}
	
	private void Disappear()
	{	
	}

	/// <summary>
	/// データから判断させる
	/// </summary>
	private void DamagePatternApply()
	{
		// Tutorial counts 2, 5 and 8 force patterns 1, 5 and 3; otherwise Random.Range with int
		// bounds gives 0 to 5 evenly.
		int tutorialCount = GameObject.Find("BtlManager").GetComponent<BtlManager>().TutorialCount;
		if (tutorialCount == 2) 
		{
			AttackPatternRet = 1;
		}
		else if (tutorialCount == 5) 
		{
			AttackPatternRet = 5;
		}
		else if(tutorialCount == 8)
		{
			AttackPatternRet = 3;
		}
		else
			AttackPatternRet = Random.Range(0,6);
	}
	
	
	/// <summary>
	/// Scales the enemy's Attack by a percent, then by both condition percents added together:
	/// Attack 200, value 50, ATK_UP 20 and ATK_DOWN 0 give 100 * 1.2 = 120.
	/// </summary>
	private int BaseDamage(float value)
	{
		float Atk = SaveManager.Instance.btldata.data.EnemyParam[(int)SaveManager.Instance.btldata.data.EnemyIndex].cond.GetValue( (short)BtlDefine.STATUS.ATK_UP )/100.0f;
		float Def = SaveManager.Instance.btldata.data.EnemyParam[(int)SaveManager.Instance.btldata.data.EnemyIndex].cond.GetValue( (short)BtlDefine.STATUS.ATK_DOWN )/100.0f;
		float Sum = (Atk + Def);
		
		float Damage = (SaveManager.Instance.btldata.data.EnemyParam[(int)SaveManager.Instance.btldata.data.EnemyIndex].Attack * value) / 100.0f;
		return (int)(Damage * (1.0f + Sum));
	}

	
	private void DamageValueApply()
	{

		// Slots are read in reverse, so pattern 5 reads slot 0 and pattern 0 reads slot 5;
		// GetParam yields 0 for a missing slot.
		AttackValueRet = BtlHeader.Instance.GetParam(5 - AttackPatternRet);

	}
	
	private void AttackAnimationEnter()
	{
		DamagePatternApply();
		
		DamageValueApply();
		
		// The shake starts for a value of 0 as well; step 5 polls Quake.Run to know when it ends.
		if(AttackValueRet >= 0) {	//Miss じゃなければ攻撃時に画面揺れ開始
			GameObject.Find("BtlDisplay").GetComponent<Quake>().Init();			
		}

		AtkState = AttackState.ENTER;
	}
	
	/// <summary>
	/// Runs after the lunge tween. For a hit it spawns three copies of the enemy's particle 0.1 s
	/// apart with small random offsets (Kind 1 uses particlename[0]), and the final ++istep moves
	/// step 4 to step 5.
	/// </summary>
	private IEnumerator EffectRun()
	{
		if (this.AttackValueRet <= 0)
		{
			GameObject effect = (GameObject)Object.Instantiate(Resources.Load("Prefab/Btl/Effect/Enemy/MissEffect"));
			effect.transform.localPosition = new Vector3(Random.Range(-0.03f, 0.03f), Random.Range(-0.05f, 0.05f), Random.Range(-1.5f, -1.58f));
		}
		else
		{
			SoundPlayer.playSoundSE((SoundDefine.SE)43, true, false, false );
			for (int i = 0; i < 3; i++)
			{
				string name = BtlAttackParticle.particlename[SaveManager.Instance.btldata.data.EnemyParam[(int)SaveManager.Instance.btldata.data.EnemyIndex].Kind - 1];
				GameObject effect = (GameObject)Object.Instantiate(Resources.Load("Prefab/Btl/Effect/Enemy/" + name));
				effect.transform.localPosition = new Vector3(Random.Range(-0.03f, 0.03f), Random.Range(-0.05f, 0.05f), Random.Range(-1.5f, -1.58f));
				yield return new WaitForSeconds(0.1f);
			}
		}
		++istep;
	}
	
	/// <summary>
	/// iTween calls this through the method name given as oncomplete, so renaming it breaks the
	/// lunge step without an error.
	/// </summary>
	private void OnCompleteHandler()
	{
		StartCoroutine(EffectRun());		
	}
	
	/// <summary>
	/// Ends the attack: istep 99 falls to the default case, which sends the machine back to INIT.
	/// The PoisonDamage object is removed only when IsCondTurn for poison returns 1.
	/// </summary>
	private void OnCompleteHandler2()
	{
		if( SaveManager.Instance.btldata.data.EnemyParam[(int)SaveManager.Instance.btldata.data.EnemyIndex].cond.IsCondTurn((short)BtlDefine.STATUS.POISON) == 1
		   && GameObject.Find("PoisonDamage") != null ) {
		  	Object.Destroy(GameObject.Find("PoisonDamage"));
		}
		this.istep = 99;
	}
	
	
	/// <summary>
	/// Miss path from step 0. The first increment parks the switch at step 1, which does nothing,
	/// until the particle stops; the roulette and lunge are skipped and OnCompleteHandler2 ends the
	/// attack at once.
	/// </summary>
	private IEnumerator MissEffect()
	{
		this.istep ++;
		this.AttackValueRet = 0;
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load("Prefab/Btl/Effect/MissUpEffect"));
		obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		while (obj.particleSystem.isPlaying)
		{
			yield return null;
		}
		Object.Destroy(obj);
		this.istep = 98;
		this.OnCompleteHandler2();
	}

	/// <summary>
	/// Spawns the MissDelete particle 220 units above the Enemy object and advances istep once it
	/// stops playing.
	/// </summary>
	private IEnumerator MissDeleteEffect()
	{
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load("Prefab/Btl/Effect/MissDelete"));
		obj.transform.parent = GameObject.Find("Enemy").transform;
		obj.transform.localPosition = new Vector3(0, 220f, 0);
		obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		while (obj.particleSystem.isPlaying)
		{
			yield return null;
		}
		Object.Destroy(obj);
		++istep;
	}
	
	private void AttackAnimation()
	{
		switch (this.istep)
		{
		case 0:
			// With MISS_UP active the enemy misses when a 0-99 roll is below its value, so a value
			// of 30 misses 30% of the time.
			if(SaveManager.Instance.btldata.data.EnemyParam[(int)SaveManager.Instance.btldata.data.EnemyIndex].cond.IsCond( (short)BtlDefine.STATUS.MISS_UP ))
			{
				int Rand = Random.Range(0, 100);
				if(Rand < SaveManager.Instance.btldata.data.EnemyParam[(int)SaveManager.Instance.btldata.data.EnemyIndex].cond.GetValue( (short)BtlDefine.STATUS.MISS_UP ))
				{
					StartCoroutine(MissEffect());
				}
				else
				{
					this.istep = 2;
				}
				return;
			} else {
				this.istep = 2;
			}
			break;
		case 1://何もしない！
			break;
		case 2:
			//ルーレットをセットして回す
			Roulette.SetFixValue(AttackPatternRet);
			Roulette.AutoRoulette();
			this.istep++;
			break;
		case 3:				
			// A click skips the spin; the step moves on only once the roulette stops.
			if(Input.GetMouseButtonDown(0)) {
				Roulette.RotationSkip();
			}
			if(!Roulette.IsMoveRotate())
			{
				if(SaveManager.Instance.btldata.data.IsBoss) {
					SoundPlayer.playSoundSE((SoundDefine.SE)37, true, false, false );
				} else {
					SoundPlayer.playSoundSE((SoundDefine.SE)34, true, false, false );
				}
				BtlHeader.Instance.BlightHeader(5 - AttackPatternRet);
				this.istep++;
				AtkState = AttackState.RUN;
				cnt = 0;
				// Lunges toward the camera; OnCompleteHandler then starts EffectRun, and step 4
				// waits for it.
				iTween.MoveTo(this.EnemyImg,iTween.Hash("z",-250.0f,"time",0.2f,"islocal",true,"oncomplete","OnCompleteHandler","oncompletetarget",gameObject));
			}
			break;
		case 4:
			break;
		case 5:
			// A miss skips the damage number and only returns the sprite.
			if(AttackValueRet <= 0)
			{
				//何もゆれない
				this.istep ++;
				iTween.MoveTo(this.EnemyImg,iTween.Hash("z",0.0f,"time",0.2f,"islocal",true,"oncomplete","OnCompleteHandler2","oncompletetarget",gameObject));
			}
			// Quake.Run is polled every frame. When it returns true, the damage number is spawned
			// under HPValue and the return tween starts, and that tween's callback ends the
			// attack.
			if(GameObject.Find("BtlDisplay").GetComponent<Quake>().Run() ) {
				
				this.istep ++;
				//ダメージ
				GameObject obj = (GameObject)Object.Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
				obj.transform.parent = GameObject.Find("HPValue").transform;
				obj.transform.localPosition = new Vector3(-22, 36, 0);
				obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				obj.GetComponent<BtlPlayerAttackNum>().Init(this.AttackValueRet);
				
				iTween.MoveTo(this.EnemyImg,iTween.Hash("z",0.0f,"time",0.2f,"islocal",true,"oncomplete","OnCompleteHandler2","oncompletetarget",gameObject));
			}
			break;
		case 6:
			//anim wait
			break;
		
		case 98:
			//wait action end 
			break;
		// Reached at istep 99 or any unlisted step; leaving ATTACK this way runs
		// AttackAnimationExit.
		default:
			State.SetState(StateEnum.INIT);	
			break;
		}
	}
	
	private void AttackAnimationExit()
	{
		// Resetting istep here lets the next ATTACK start again at step 0.
		this.istep = 0;
		cnt		   = 0;
		AtkState   = AttackState.EXIT;
	}
	
	public void AttackStateClear()
	{
		// Lets a caller clear EXIT so it can wait for the next attack's states.
		AtkState = AttackState.NON;
	}
	
	public bool NowAttackState(AttackState state)
	{
		if(state == AtkState) return true;
		return false;
	}

}
