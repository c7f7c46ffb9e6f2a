/*
 * Battle skill effects built on SklParticleBase. Each class's Create override supplies the effect
 * object, usually a particle prefab. Most classes also have an Update that walks a step counter,
 * istep, through a fixed sequence: a sound, an iTween camera move or rotation, waiting for the
 * particle system ps to stop, a Quake shake on a named scene object, and a BtlNum number prefab
 * spawned with the player's or enemy's attack value. iTween completion callbacks and a delegate
 * raised by AbsorbSkillObject move istep past the steps that only wait. Fin starts true and is
 * cleared at the last step, so IsFinish reads true while the effect runs and false once it is
 * done.
 */
using UnityEngine;
using System.Collections;
using System;

//ダメージ系(ターン経過を除く)
public class DamageTurn : DamegeSkill
{
	/// <summary>
	/// A separate flag from the private one in DamegeSkill. This class's IsFinish reads it, and
	/// only step 3 below clears it.
	/// </summary>
	bool Fin = true;
	
	public override bool IsFinish{
		get{return Fin;}
	}

	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Damage/SkillVoid",new Vector3(0,160,-100));
		particle = obj.particleSystem;
		return obj;
	}
	/// <summary>
	/// No camera move here. Step 0 plays the sound. Step 1 waits for ps to stop, then starts the
	/// EnemyImg shake. Step 2 polls Quake.Run every frame until it returns true, then shows the
	/// damage number and checks for an item drop.
	/// </summary>
	void Update()
	{
		//フェーズ分け
		Hashtable hash = new Hashtable();
		switch(istep)
		{
		case 0:
			SoundPlayer.playSoundSE(SoundDefine.SE.MotionAttackSkill,true,false,false);
			istep++;
			break;
		case 1:
			if(!ps.isPlaying){
				GameObject.Find("EnemyImg").GetComponent<Quake>().Init();
				istep++;
			}
			break;
		case 2:
			if(GameObject.Find("EnemyImg").GetComponent<Quake>().Run()){
				GameObject hndl;
				// Assigning transform.parent keeps the world scale, so localScale is reset
				// afterwards to let the number take on the UI Root scaling.
				hndl = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
				hndl.transform.parent = GameObject.Find("UI Root").transform;
				hndl.transform.position = new Vector3(0.0f,0.0f,0.0f);
				hndl.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				
				int val = GameObject.Find("Player").GetComponent<BtlPlayer>().GetAttackValueRet;
				hndl.GetComponent<BtlPlayerAttackNum>().Init(val);
				//敵の所持アイテムをいずれか1つドロップ
				BtlAttackParticle.CheckEnemyItemDrop(null,val);
				istep++;
			}
			break;
		case 3:
		{
			// Destroy takes effect at the end of the frame, so Fin and istep are still updated.
			// istep 4 falls to default, and any later frame does nothing.
			UnityEngine.Object.Destroy(gameObject);
			Fin = false;
			istep++;
		}
			break;
		default:
			break;
		}
	}
}

//虚無の場合はダメージがないので、Updateを、DamegeSkillのものに変えただけ
public class DamageVoid : DamegeSkill
{
	/// <summary>
	/// Runs the DamegeSkill sequence through base.Update; only the particle asset and its position
	/// differ.
	/// </summary>
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Damage/SkillVoid",new Vector3(0,160,-100));
		particle = obj.particleSystem;
		return obj;
	}
	void Update()
	{base.Update();}
}

public class DamegeSkill : SklParticleBase
{
	/// <summary>
	/// The particle system of the object made in Create. OnCompleteHandler sets its playOnAwake
	/// when the camera arrives.
	/// </summary>
	protected ParticleSystem particle;
	protected int istep;
	bool Fin = true;
	//吸収系
	public static bool Absorb{get;set;}
	public static int AbsorbDamage{get;set;}

	public override bool IsFinish{
		get{return Fin;}
	}

	//スキル素材
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("SkillParticle",new Vector3(0,0,-100));
		particle = obj.particleSystem;
		return obj;
	}

	//コールバック for ITween
	private void OnCompleteHandler()
	{
		//スキル発動用
		particle.playOnAwake = true;
		istep++;
	}
	/// <summary>
	/// Registered by step 7 for the heal particle's move. It ends the wait at step 8 by moving to
	/// step 9.
	/// </summary>
	private void OnCompleteHandler2()
	{
		istep++;
	}

	//終了イベント
	private void FinishEvent()
	{
		Hashtable hash = new Hashtable();{
			hash.Add("position",new Vector3(0,0,-980));
			hash.Add("islocal",true);
			hash.Add("time",0.8f);
			hash.Add("delay",0.4f);
			iTween.MoveTo(GameObject.Find("BattleCamera"),hash);
		}
		istep++;
	}
	
	/*変数
	 * istep		段階の進捗を表す。0を始まりとし例えばダメージスキルなら、
	 * 				0でカメラ移動開始、1でカメラ移動２キャラの攻撃発動
	 * 				2でエフェクト再生、3でダメージ表記作成1で終了とした
	 */

	public void Update()
	{
		//フェーズ分け
		Hashtable hash = new Hashtable();
		// Steps run once per frame. Steps 0, 5 and 7 start an action and advance at once. Steps 1,
		// 6 and 8 only wait for a callback. Steps 2, 3 and 9 poll until their condition holds.
		switch(istep)
		{
		case 0:
			SoundPlayer.playSoundSE(SoundDefine.SE.MotionAttackSkill,true,false,false);
			//ITween
			hash.Add("position",new Vector3(0,160,-700));//画面振動演出位置
			hash.Add("islocal",true);
			hash.Add("time",0.8f);
			hash.Add("oncomplete","OnCompleteHandler");
			hash.Add("oncompletetarget",gameObject);
			iTween.MoveTo(GameObject.Find("BattleCamera"),hash);
			istep++;
			break;
		case 1:
			break;
		case 2:
			// Waits on ps from the base class, not on the particle field set in Create.
			if(!ps.isPlaying){
				GameObject.Find("EnemyImg").GetComponent<Quake>().Init();
				istep++;
			}
			break;
		case 3:
		{
			if(GameObject.Find("EnemyImg").GetComponent<Quake>().Run())
			{
				//条件分岐しむしかねー
				int atd;
				// A negative UseSkl gives atd 8, which still shows the number. Otherwise the
				// skill's Type is read from the save data by that index. For example, Type 4 skips
				// the number and the item drop, yet istep still advances.
				if(GameObject.Find("Player").GetComponent<BtlPlayer>().UseSkl < 0){atd = 8;}
				else{atd = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[GameObject.Find("Player").GetComponent<BtlPlayer>().UseSkl].Type;}

				
				if(atd != 4)
				{
					//ダメージ値表記
					GameObject hndl;
					hndl = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
					hndl.transform.parent = GameObject.Find("UI Root").transform;
					hndl.transform.position = new Vector3(0.0f,0.0f,0.0f);
					hndl.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
					
					int val = GameObject.Find("Player").GetComponent<BtlPlayer>().GetAttackValueRet;
					hndl.GetComponent<BtlPlayerAttackNum>().Init(val);
					BtlAttackParticle.CheckEnemyItemDrop(null,val);
				}
				istep++;
			}
		}
			break;
		// If Absorb is false, the camera goes back, Fin is cleared and istep jumps to 99, which
		// only default matches, so nothing more runs. If it is true, the sequence goes on to step
		// 5 with Fin still true.
		case 4:
			//振動中断演出
			if(!Absorb)
			{
				hash.Add("position",new Vector3(0,0,-980));//振動演出終了（カメラの初期位置
				hash.Add("islocal",true);
				hash.Add("time",0.8f);
				hash.Add("delay",0.4f);
				iTween.MoveTo(GameObject.Find("BattleCamera"),hash);
				Fin = false;
				istep = 99;
			}
			else
			{
			  istep++;
			}
			break;
		case 5:
		{
			//光の玉の作成+ディレイ付きアニメーション
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/AbsorbSoulSkill"));
			obj.transform.parent = GameObject.Find("UI Root").transform;
			obj.transform.localPosition = new Vector3(0,0,0);
			obj.transform.localScale = new Vector3(1,1,1);
			
			// The curve runs from the orb's local origin through two random control points to the
			// local position of AbsorbPoint. Both Y ranges have equal bounds, so each control
			// point's Y is always 100. The X values fall in -100..100 and -100..300.
			obj.GetComponent<AbsorbSkillParticle>().myBezier = new Bezier(obj.transform.localPosition,
			                                                              new Vector3(UnityEngine.Random.Range(-100f,100f),UnityEngine.Random.Range(100f,100f),UnityEngine.Random.Range(-100f,100f)),
			                                                              new Vector3(UnityEngine.Random.Range(-100f,300f),UnityEngine.Random.Range(100f,100f),UnityEngine.Random.Range(-100f,100f)),
			                                                               GameObject.Find("AbsorbPoint").transform.localPosition);//ベジエ曲線を作成

			// Step 6 only waits, so the sequence moves on only when AbsorbSkillObject calls this
			// delegate.
			obj.GetComponent<AbsorbSkillObject>().finishevent = new AbsorbSkillObject.FinishEvent(FinishEvent);//終了イベント登録
			istep++;
			AbsorbSkillParticle.IsFlg = true;
		}
			break;
		case 6:
			break;
		case 7:
		{
			//吸収ゲージに点を打つ
			GameObject abp1;
			abp1 = (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/Heal/HealParticle_s"));
			// Placed under PlayerBar and then slid along x to 320 over 1.6 seconds. When the move
			// ends, OnCompleteHandler2 moves the sequence from 8 to 9.
			abp1.transform.parent = GameObject.Find("PlayerBar").transform;//名前の通り、体力バーのところにInstantiate
			abp1.transform.localPosition = new Vector3(-280,-258,0);
			abp1.transform.localScale = new Vector3(1,1,1);
			
			abp1.name = "HealSklObj";    //親の名前探し対策
			//アニメーション1.6。スキルを使った際にパーティクルが邪魔にならないように、O消去、小さく、ゆっくりに
			hash.Add("x",320f);
			hash.Add("islocal",true);
			hash.Add("time",1.6f);
			hash.Add("oncomplete","OnCompleteHandler2");
			hash.Add("oncompletetarget",gameObject);
			iTween.MoveTo(abp1,hash);
			istep++;
		}
			break;
		case 8:
			break;
		case 9:
			if(!ps.isPlaying)
			{
				//吸収された分を表示
				Transform pp = GameObject.Find("FooterBase").transform;
				int val = AbsorbDamage;//保険
				// The number is shifted left as it gets longer than two characters. For example,
				// 12345 gives len 3 and digit 90 + 3.5 = 93.5, so x is 156.5. Any value of two
				// characters or fewer gives len 0 or less, so digit is 0 and x is 250.
				int len = val.ToString().Length - 2;
				float digit = (len > 0) ? len*30 + 10.5f/len : 0;
				GameObject absObj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
				absObj.GetComponent<BtlPlayerAttackNum>().Init(val);
				absObj.transform.parent = pp;
				absObj.transform.localPosition = new Vector3(250-digit,36,0);
				absObj.transform.localScale = new Vector3(1,1,1);	
				Fin = false;
				istep++;
			}
			break;
		default:
			break;
		}
	}
}

//全体ダメージスキル用コールバック
public class DamegeSkillAll : SklParticleBase
{
	/// <summary>
	/// Private here, so only this class's own handler and Update change it.
	/// </summary>
	int istep;
	bool Fin = true;
	
	public override bool IsFinish{
		get{return Fin;}
	}

	/// <summary>
	/// Unlike DamegeSkill, the created particle is not stored, and the handler below does not touch
	/// playOnAwake.
	/// </summary>
	protected override GameObject Create()
	{
		return CreateParticle("SkillParticle",new Vector3(0,0,-100));
	}
	
	//コールバック for ITween
	private void OnCompleteHandler()
	{
		istep++;
	}
	
	/*変数
	 * istep		段階の進捗を表す。0を始まりとし例えばダメージスキルなら、
	 * 				0でカメラ移動開始、1でカメラ移動２キャラの攻撃発動
	 * 				2でエフェクト再生、3でダメージ表記作成1で終了とした
	 */
	
	public void Update()
	{
		//フェーズ分け
		Hashtable hash = new Hashtable();
		// The same camera, shake and number steps as DamegeSkill, without the sound, the skill
		// Type check or the absorb branch. Step 4 always finishes.
		switch(istep)
		{
		case 0:
			//ITween
			hash.Add("position",new Vector3(0,160,-700));//画面振動演出位置
			hash.Add("islocal",true);
			hash.Add("time",0.8f);
			hash.Add("oncomplete","OnCompleteHandler");
			hash.Add("oncompletetarget",gameObject);
			iTween.MoveTo(GameObject.Find("BattleCamera"),hash);
			istep++;
			break;
		case 1:
			break;
		case 2:
			if(!ps.isPlaying){
				GameObject.Find("EnemyImg").GetComponent<Quake>().Init();
				istep++;
			}
			break;
		case 3:
		{
			if(GameObject.Find("EnemyImg").GetComponent<Quake>().Run())
			{
				//ダメージ値表記
				GameObject hndl;
				hndl = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
				hndl.transform.parent = GameObject.Find("UI Root").transform;
				hndl.transform.position = new Vector3(0.0f,0.0f,0.0f);
				hndl.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				
				int val = GameObject.Find("Player").GetComponent<BtlPlayer>().GetAttackValueRet;
				hndl.GetComponent<BtlPlayerAttackNum>().Init(val);
				BtlAttackParticle.CheckEnemyItemDrop(null,val);
				istep++;
			}
		}
			break;
		case 4:
			hash.Add("position",new Vector3(0,0,-980));//振動演出終了（カメラの初期位置
			hash.Add("islocal",true);
			hash.Add("time",0.8f);
			hash.Add("delay",0.4f);
			iTween.MoveTo(GameObject.Find("BattleCamera"),hash);
			// istep becomes 5, which only default matches, so the effect stays idle until it is
			// removed.
			Fin = false;
			istep++;
			break;
		default:
			break;
		}
	}
}

//ダメージ系(エネミー)
public class DamageDarkEnemy : DamegeSkillEnemy
{
	/// <summary>
	/// Each enemy variant only swaps the particle asset and its position and runs
	/// DamegeSkillEnemy's single step.
	/// </summary>
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Enemy/Skill/Damage/Effect/SkillDark",new Vector3(0,-160,-100));
		particle = obj.particleSystem;
		return obj;
	}
	void Update()
	{base.Update();}
}
public class DamageFireEnemy : DamegeSkillEnemy
{
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Enemy/Skill/Damage/Effect/SkillFire",new Vector3(0,-160,-200));
		particle = obj.particleSystem;
		return obj;
	}
	void Update()
	{base.Update();}
}
public class DamageIceEnemy : DamegeSkillEnemy
{
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Enemy/Skill/Damage/Effect/SkillWater",new Vector3(0,-230,-200));
		particle = obj.particleSystem;
		return obj;
	}
	void Update()
	{base.Update();}
}
public class DamageLeafEnemy : DamegeSkillEnemy
{
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Enemy/Skill/Damage/Effect/SkillLeaf",new Vector3(0,-160,-100));
		particle = obj.particleSystem;
		return obj;
	}
	void Update()
	{base.Update();}
}
public class DamageLightEnemy : DamegeSkillEnemy
{
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Enemy/Skill/Damage/Effect/SkillLight",new Vector3(0,-160,-100));
		particle = obj.particleSystem;
		return obj;
	}
	void Update()
	{base.Update();}
}
/// <summary>
/// Hides the base Update to shake BtlDisplay and also show the enemy's damage under HPValue.
/// </summary>
public class DamageTurnEnemy: DamegeSkillEnemy
{
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Enemy/Skill/Damage/Effect/SkillVoid",new Vector3(0,-160,-100));
		particle = obj.particleSystem;
		return obj;
	}
	
	//対象が違うので、強制的にオーバーライド
	public void Update()
	{
		//フェーズ分け
		Hashtable hash = new Hashtable();
		switch(istep)
		{
		case 0:
			if(!ps.isPlaying){
				GameObject.Find("BtlDisplay").GetComponent<Quake>().Init();
				// Fin stays true during the shake and goes false in case 1, once the number
				// appears.
				istep++;
			}
			break;
		case 1:
			if(GameObject.Find("BtlDisplay").GetComponent<Quake>().Run())
			{
				GameObject hndl;
				hndl = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
				hndl.transform.parent = GameObject.Find("HPValue").transform;
				hndl.transform.localPosition = new Vector3(-22,36,0);
				hndl.transform.localScale = new Vector3(1,1,1);
				
				// The value comes from the BtlEnemy on Enemy, not from the player as in the
				// player-side classes.
				int val = GameObject.Find("Enemy").GetComponent<BtlEnemy>().GetAttackValueRet;
				hndl.GetComponent<BtlPlayerAttackNum>().Init(val);
				Fin = false;
				istep++;
			}
			break;
		default:
			break;
		}
	}
}
public class DamageVoidEnemy : DamegeSkillEnemy
{
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Enemy/Skill/Damage/Effect/SkillVoid",new Vector3(0,-160,-100));
		particle = obj.particleSystem;
		return obj;
	}
	void Update()
	{base.Update();}
}
/// <summary>
/// Base for the enemy damage effects. Its only step waits for ps to stop and then starts the
/// BtlDisplay shake.
/// </summary>
public class DamegeSkillEnemy : SklParticleBase
{
	protected ParticleSystem particle;
	protected int istep;
	/// <summary>
	/// Protected so that subclasses such as DamageTurnEnemy clear the same flag that IsFinish
	/// reads.
	/// </summary>
	protected bool Fin = true;

	public override bool IsFinish{
		get{return Fin;}
	}
	
	//スキル素材
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("SkillParticle",new Vector3(0,0,-100));
		particle = obj.particleSystem;
		return obj;
	}
	
	//コールバック for ITween
	private void OnCompleteHandler()
	{
		//スキル発動用
		particle.playOnAwake = true;
		istep++;
	}
	
	/*変数
	 * istep		段階の進捗を表す。0を始まりとし例えばダメージスキルなら、
	 * 				0でカメラ移動開始、1でカメラ移動２キャラの攻撃発動
	 * 				2でエフェクト再生、3でダメージ表記作成1で終了とした
	 */
	
	public void Update()
	{
		//フェーズ分け
		Hashtable hash = new Hashtable();
		switch(istep)
		{
		case 0:
			if(!ps.isPlaying){
				GameObject.Find("BtlDisplay").GetComponent<Quake>().Init();
				// Fin goes false in the same step that calls Quake.Init. This class never calls
				// Quake.Run.
				istep++;Fin=false;
			}
			break;
		default:
			break;
		}
	}
}
/// <summary>
/// Only supplies the particle. It has no Update or IsFinish of its own.
/// </summary>
public class HealSkill : SklParticleBase
{
	//スキル素材
	protected override GameObject Create()
	{
		return CreateParticle("Heal/HealParticle",new Vector3(0,-440,0));
	}
}

/// <summary>
/// _L and _M change only the prefab made in Create, and they inherit the rotation, the wait on kira
/// and the number from HealSkillEnemy_S.
/// </summary>
public class HealSkillEnemy_L : HealSkillEnemy_M
{
	protected override GameObject Create()
	{
		Transform parent = GameObject.Find("Enemy").transform;
		ParticleObj = CreateParticle("Enemy/Skill/Heal/HealParticle_l",new Vector3(0,0,0));
		ParticleObj.transform.parent = parent;
		ParticleObj.transform.localPosition = new Vector3(0,120,0);
		ParticleObj.transform.localScale = new Vector3(1,1,1);
		return ParticleObj;
	}
}
public class HealSkillEnemy_M : HealSkillEnemy_S
{
	protected override GameObject Create()
	{
		Transform parent = GameObject.Find("Enemy").transform;
		ParticleObj = CreateParticle("Enemy/Skill/Heal/HealParticle_m",new Vector3(0,0,0));
		ParticleObj.transform.parent = parent;
		ParticleObj.transform.localPosition = new Vector3(0,120,0);
		ParticleObj.transform.localScale = new Vector3(1,1,1);
		return ParticleObj;
	}
}
public class HealSkillEnemy_S : SklParticleBase
{
	protected int istep;
	/// <summary>
	/// Set only inside Create and used by Awake and the step 0 rotation.
	/// </summary>
	protected GameObject ParticleObj;
	bool Fin = true;
	//スキル素材
	protected override GameObject Create()
	{
		Transform parent = GameObject.Find("Enemy").transform;
		ParticleObj = CreateParticle("Enemy/Skill/Heal/HealParticle_s",new Vector3(0,0,0));
		ParticleObj.transform.parent = parent;
		ParticleObj.transform.localPosition = new Vector3(0,120,0);
		ParticleObj.transform.localScale = new Vector3(1,1,1);
		return ParticleObj;
	}
	
	public override void Awake ()
	{
		base.Awake ();
		// ParticleObj is assigned only in Create, so this line needs base.Awake to have run Create
		// first. ps is then pointed at the kira child, which step 2 waits on.
		ps = ParticleObj.transform.FindChild("kira").GetComponent<ParticleSystem>();
	}	
	
	public override bool IsFinish{
		get{return Fin;}
	}
	//コールバック for ITween
	private void OnCompleteHandler()
	{
		istep++;
	}
	
	/*変数
	 * istep		段階の進捗を表す。0を始まりとし例えばダメージスキルなら、
	 * 				0でカメラ移動開始、1でカメラ移動２キャラの攻撃発動
	 * 				2でエフェクト再生、3でダメージ表記作成1で終了とした
	 */
	
	public void Update()
	{
		//フェーズ分け
		Hashtable hash = new Hashtable();
		switch(istep)
		{
		case 0:
			SoundPlayer.playSoundSE(SoundDefine.SE.MotionHealSkill,true,false,false);
			// Turns the effect one full turn (-360 degrees) over 2 seconds. The oncomplete handler
			// then moves istep from 1 to 2.
			hash.Add("z",-360f);
			hash.Add("islocal",true);
			hash.Add("time",2f);
			hash.Add("oncomplete","OnCompleteHandler");
			hash.Add("oncompletetarget",gameObject);
			iTween.RotateAdd(ParticleObj,hash);
			istep++;
			break;
		case 1:
			break;
		case 2:
			if(!ps.isPlaying){
				Transform parent = GameObject.Find("Enemy").transform;
				GameObject hndl;
				hndl = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
				// The heal amount shown is the enemy's attack value, placed at the same local spot
				// as the effect.
				hndl.GetComponent<BtlPlayerAttackNum>().Init(GameObject.Find("Enemy").GetComponent<BtlEnemy>().GetAttackValueRet);
				hndl.transform.parent = parent;
				hndl.transform.localPosition = new Vector3(0,120,0);
				hndl.transform.localScale = new Vector3(1,1,1);	
				Fin = false;
				istep++;
			}
			break;
		default:
			break;
		}
	}
}

public class HealSkill_L : HealSkill_M
{
	protected override GameObject Create()
	{
		Transform parent = GameObject.Find("BtlRoulette").transform;
		ParticleObj = CreateParticle("Heal/HealParticle_l",new Vector3(0,0,0));
		ParticleObj.transform.parent = parent;
		ParticleObj.transform.localPosition = new Vector3(0,0,0);
		ParticleObj.transform.localScale = new Vector3(1,1,1);
		return ParticleObj;
	}
}
public class HealSkill_M : HealSkill_S
{
	protected override GameObject Create()
	{
		Transform parent = GameObject.Find("BtlRoulette").transform;
		ParticleObj = CreateParticle("Heal/HealParticle_m",new Vector3(0,0,0));
		ParticleObj.transform.parent = parent;
		ParticleObj.transform.localPosition = new Vector3(0,0,0);
		ParticleObj.transform.localScale = new Vector3(1,1,1);
		return ParticleObj;
	}
}
/// <summary>
/// Player heal sequence: rotate the effect under BtlRoulette, send a small particle along
/// PlayerBar, then wait for kira to stop and show the healed value in the footer.
/// </summary>
public class HealSkill_S : SklParticleBase
{
	protected int istep;
	protected GameObject ParticleObj;
	protected bool Fin = true;
	//スキル素材
	protected override GameObject Create()
	{
		Transform parent = GameObject.Find("BtlRoulette").transform;
		ParticleObj = CreateParticle("Heal/HealParticle_s",new Vector3(0,0,0));
		ParticleObj.transform.parent = parent;
		ParticleObj.transform.localPosition = new Vector3(0,0,0);
		ParticleObj.transform.localScale = new Vector3(1,1,1);
		return ParticleObj;
	}
	
	public override void Awake ()
	{
		base.Awake ();
		ps = ParticleObj.transform.FindChild("kira").GetComponent<ParticleSystem>();
	}	
	
	public override bool IsFinish{
		get{return Fin;}
	}
	//コールバック for ITween
	private void OnCompleteHandler()
	{
		istep++;
	}
	/// <summary>
	/// Finds the moving particle by the name step 2 gave it, destroys it, then moves istep from 3
	/// to 4.
	/// </summary>
	private void OnCompleteHandler2()
	{
		if(GameObject.Find("HealSklObj")){
			Destroy(GameObject.Find("HealSklObj"));
		}
		OnCompleteHandler();
	}
	
	/*変数
	 * istep		段階の進捗を表す。0を始まりとし例えばダメージスキルなら、
	 * 				0でカメラ移動開始、1でカメラ移動２キャラの攻撃発動
	 * 				2でエフェクト再生、3でダメージ表記作成1で終了とした
	 */
	
	public void Update()
	{
		//フェーズ分け
		Hashtable hash = new Hashtable();
		switch(istep)
		{
		case 0:
			SoundPlayer.playSoundSE(SoundDefine.SE.MotionHealSkill,true,false,false);
			// Slightly more than one full turn, -370 degrees, over 1.6 seconds. The oncomplete
			// handler then moves istep from 1 to 2.
			hash.Add("z",-370f);
			hash.Add("islocal",true);
			hash.Add("time",1.6f);
			hash.Add("oncomplete","OnCompleteHandler");
			hash.Add("oncompletetarget",gameObject);
			iTween.RotateAdd(ParticleObj,hash);
			istep++;
			break;
		case 1:
			break;
		case 2:
		{
			//吸収ゲージに点を打つ
			GameObject abp1;
			abp1 = (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/Heal/HealParticle_s"));
			abp1.transform.parent = GameObject.Find("PlayerBar").transform;//名前の通り、体力バーのところにInstantiate
			abp1.transform.localPosition = new Vector3(-280,-258,0);
			abp1.transform.localScale = new Vector3(1,1,1);
			
			// OnCompleteHandler2 finds this object by name with GameObject.Find, so the name must
			// stay in step with it.
			abp1.name = "HealSklObj";    //親の名前探し対策
			//アニメーション1.6。スキルを使った際にパーティクルが邪魔にならないように、O消去、小さく、ゆっくりに
			hash.Add("x",320f);
			hash.Add("islocal",true);
			hash.Add("time",1.6f);
			hash.Add("oncomplete","OnCompleteHandler2");
			hash.Add("oncompletetarget",gameObject);
			iTween.MoveTo(abp1,hash);
			istep++;
		}
			break;
		case 3:
			break;
		case 4:
			if(!ps.isPlaying){
				Transform parent = GameObject.Find("FooterBase").transform;
				int val = GameObject.Find("Player").GetComponent<BtlPlayer>().GetAttackValueRet;
				// Same shift as the absorb number. For example, 1000 gives len 2 and digit 60 +
				// 5.25 = 65.25, so x is 184.75.
				int len = val.ToString().Length - 2;
				float digit = (len > 0) ? len*30 + 10.5f/len : 0;
				GameObject hndl;
				hndl = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
				hndl.GetComponent<BtlPlayerAttackNum>().Init(val);

				hndl.transform.parent = parent;
				hndl.transform.localPosition = new Vector3(250-digit,36,0);
				hndl.transform.localScale = new Vector3(1,1,1);	
				Fin = false;
				istep++;
			}
			break;
		default:
			break;
		}
	}
}

//MISS_UP
public class MissUpEffectManager : SklParticleBase
{
	protected override GameObject Create()
	{
		// Plays only the sound and returns this component's own gameObject instead of creating a
		// particle.
		SoundPlayer.playSoundSE(SoundDefine.SE.MotionOtherSkill,true,false,false);
		return gameObject;
	}
}
