/*
 * Drives one attack particle along a Bezier curve toward the enemy and then resolves the hit. Each
 * Run call advances the flight, and the final call shakes the enemy, hides the particle, and
 * spawns the damage number and a hit spark. It may also spawn a soul-absorb effect, then rolls for
 * item drops. The current enemy is read from SaveManager's battle data as EnemyParam[EnemyIndex],
 * and the drop roll adds treasure box and card counts to that same data. The static color and name
 * tables are indexed by element Kind, which must be 0 to 4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Sugoroku.Api.Db.Master;

public class BtlAttackParticle : MonoBehaviour
{
	/// <summary>
	/// Set by the spawner before Run is first called; Run samples it at t to place this particle.
	/// </summary>
	public Bezier myBezier;
	/// <summary>
	/// Progress counter passed to Util.sin; it rises by 5 per moving call and stops at 90, so a
	/// flight takes 18 moving calls.
	/// </summary>
	private int sin;
	/// <summary>
	/// Set once, when the arrival work has run; the manager polls it to know when every particle is
	/// done.
	/// </summary>
	public bool Finish{ get; set; }

	/// <summary>
	/// Cnt counts Run calls, and movement starts only once it reaches TargetCnt, so later slots
	/// leave later.
	/// </summary>
	private int Cnt;
	private int TargetCnt;
	/// <summary>
	/// Kind indexes textcolor and particlename on arrival, so it must lie in 0 to 4.
	/// </summary>
	private byte Kind;
	private int Damage;

	//敵揺らし処理
	private Quake quake;

	/// <summary>
	/// The config value under this key is read as ten-thousandths of the enemy's max HP.
	/// </summary>
	private const string PROBABILITY_BOSS_DROP  = "probability_boss_drop";                                   // バトル時、レアドロップ率


	private static int Trial = 0;

	//属性ごとのパーティクル名
	public static string[] particlename = new string[]
	{
		"HitFire",//火
		"HitIce",//水
		"HitLeave",//木
		"HitLight",//光
		"HitDark",//闇
	};
	
	public static Color[] textcolor = new Color[]
	{
		new Color(1,0.04f,0.04f),//火
		new Color(0,0.65f,1),//水
		new Color(0.1f,1,0.04f),//木
		new Color(1,0.9f,0),//光
		new Color(0.50f,0,0.8f),//闇
	};
	
	/// <summary>
	/// The manager applies this as the start color of the main particle system, and
	/// particlecolor_outer as the start color of its Child system.
	/// </summary>
	public static Color[] particlecolor_center = new Color[]
	{
		new Color(1,1,1),//火
		new Color(1,1,1),//水
		new Color(1,1,1),//木
		new Color(1,1,1),//光
		new Color(0.7f,0.1f,0.3f),//闇
	};
	
	public static Color[] particlecolor_outer = new Color[]
	{
		new Color(1,0.03f,0.03f),//火
		new Color(0.03f,0.03f,1),//水
		new Color(0.01f,1,0.03f),//木
		new Color(1,0.50f,0),//光
		new Color(0.23f,0.01f,1.0f),//闇
	};





	//敵ドロップアイテム処理
	public static void CheckEnemyItemDrop(Transform srcTrans, int damageValue)
	{
		// A drop needs three passes: the damage threshold, a DropPercent chance, and a weighted
		// pick from DropPrize.
		Log.i("<<======== CheckEnemyItemDrop ( " + damageValue +") ========>>");

		// Zero or negative damage never rolls for a drop.
		if( damageValue <= 0 ){ return; }		//０はダメージじゃない

		SaveManager.BtlData.EnemyUnitParameter		enemyparam = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];

		if (enemyparam == null) return;

		//ドロップ関係調べる
		Sugoroku.Api.Db.Master.ConfigTableEntity configtable = Sugoroku.Api.Data.DataApiBroker.GetDataConfig(PROBABILITY_BOSS_DROP);


		//ドロップ率な処理
		int			checkHp = 0;

		// Example: MaxHitPoint 5000 with ConfigValue "2000" gives checkHp 1000. ConfigValue must
		// parse as a float. Without the config entry checkHp stays 0, so any positive damage
		// qualifies.
		if (configtable != null) {
			//規定値以上のダメージで倒したときに確率でドロップする
			checkHp = Mathf.FloorToInt( enemyparam.MaxHitPoint * (float.Parse(configtable.ConfigValue)/10000.0f) );
		}

		Log.i(" =====>>> checkHp / Damage = "+checkHp+ "/"+damageValue + "(" + enemyparam.DropPercent + ")");

		bool isdrop = false;
		// DropPercent is also in ten-thousandths; 500 becomes a 0.05 chance passed to
		// isHitTresureBox.
		if( checkHp <= damageValue){

			isdrop = MapSkillManager.Instance.isHitTresureBox(  enemyparam.DropPercent/10000.0f  , true); 
		}

		if(isdrop)
		{
			


			// The shared UnityEngine.Random is reseeded here, which also affects later Random
			// calls elsewhere.
			UnityEngine.Random.seed = System.DateTime.Now.Millisecond + Trial;
			int percent = UnityEngine.Random.Range(0,10000);
			int prizepercent = 0;
			int get_object_no = -1;
			int get_i = 0;

			// Weighted pick: with Rates 3000 and 5000 and a roll of 4200, the running total
			// reaches 3000 (not above 4200), then 8000 (above), so the second prize wins. If the
			// roll exceeds all Rates together, nothing is picked.
			for(int i=0;i<enemyparam.DropPrize.Count;i++)
			{
				// Entries with negative Num are skipped and add no weight to the running total.
				if(enemyparam.DropPrize[i].Num < 0)
				{
					continue;
				}
				prizepercent += enemyparam.DropPrize[i].Rate;
				if (percent < prizepercent) {
					Log.i("++++ Attack Drop Object("+ percent +" < "+prizepercent+"):" + enemyparam.DropPrize[i].ObjectNo);
					get_object_no = enemyparam.DropPrize[i].ObjectNo;

					get_i = i;
					break;
				}
			}

		//=========================
			if(get_object_no == -1) return;
			// One object is spawned per unit of Num, and each one bumps the matching save counter,
			// so Num 3 of a gold box adds 3 to BoxGold.
			for(int i=0;i<enemyparam.DropPrize[get_i].Num;i++)
			{
				//ドロップオブジェクトの種類で切り替え
				GameObject obj;
				
				// The prefab choice depends on the ObjectIds ordering: every id at or above
				// CardRed uses the card prefab.
				if(get_object_no == (int)SlotProbabilityTableEntity.ObjectIds.Skill){
					obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Btl/DropItemSkill"));
				}
				else if(get_object_no >= (int)SlotProbabilityTableEntity.ObjectIds.CardRed){
					obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Btl/DropItemCard"));
				}
				else{
					obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Btl/DropItem"));
				}
				
				obj.transform.parent = GameObject.Find("UI Root").transform;
				
				// Drops appear where the particle landed; without a source transform they go to
				// the UI Root origin.
				if ( srcTrans != null ) {
					//パーティクルと場所一緒
					obj.transform.localPosition = srcTrans.localPosition;
				} else {
					obj.transform.localPosition = Vector3.zero;
				}
				obj.transform.localScale = new Vector3(1,1,1);
				
				
				BtlDropObject dobj = obj.GetComponent<BtlDropObject>();
				dobj.SetParent();

				
				// Sprite indices run 0 to 10 in enum order; Skill shows sprite 5 but changes no
				// saved counter.
				switch((SlotProbabilityTableEntity.ObjectIds)get_object_no)
				{
					case SlotProbabilityTableEntity.ObjectIds.TresureBoxRed:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRed++;
						dobj.SetSprite(0);
						Log.i(" Btl Attack Get RedBox :" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRed);
						break;
					case SlotProbabilityTableEntity.ObjectIds.TresureBoxSilver:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxSilver++;
						dobj.SetSprite(1);
						Log.i(" Btl Attack Get WhiteRed :" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxSilver);
						break;
					case SlotProbabilityTableEntity.ObjectIds.TresureBoxGold:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxGold++;
						dobj.SetSprite(2);
						Log.i(" Btl Attack Get GoldBox :" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxGold);
						break;
					case SlotProbabilityTableEntity.ObjectIds.TresureBoxBlack:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxPlatinum++;
						dobj.SetSprite(3);
						Log.i(" Btl Attack Get BlackBox :" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxPlatinum);
						break;
					case SlotProbabilityTableEntity.ObjectIds.TresureBoxRainbow:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRainbow++;
						dobj.SetSprite(4);
						Log.i(" Btl Attack Get RainbowBox :" + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRainbow);
						break;
					case SlotProbabilityTableEntity.ObjectIds.Skill:
						dobj.SetSprite(5);
						break;
					case SlotProbabilityTableEntity.ObjectIds.CardRed:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardRed++;
						dobj.SetSprite(6);
						break;
					case SlotProbabilityTableEntity.ObjectIds.CardWhite:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardSilver++;
						dobj.SetSprite(7);
						break;
					case SlotProbabilityTableEntity.ObjectIds.CardGold:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardGold++;
						dobj.SetSprite(8);
						break;
					case SlotProbabilityTableEntity.ObjectIds.CardBlack:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardPlatinum++;
						dobj.SetSprite(9);
						break;
					case SlotProbabilityTableEntity.ObjectIds.CardRainbow:
						SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.card.CardRainbow++;
						dobj.SetSprite(10);
						break;

						
				}
			}
		}

	}



	#region コルーチン

	/// <summary>
	/// Runs the shared Quake on EnemyImg, resuming once per frame until quake.Run reports done.
	/// </summary>
	private IEnumerator EnemyQuake()
	{
		//敵揺れ処理
		quake.Init();

		while(true)
		{
			if(quake.Run()) break;
			yield return null;
		}
	}
	#endregion
	
	private void Start()
	{
		Finish = false;
		
		//レンダラーソーティング
		particleSystem.renderer.sortingLayerName = "Perticle";
		
		quake = GameObject.Find("EnemyImg").GetComponent<Quake>();
	}
	
	
	/// <summary>
	/// _cnt is the particle's slot index from the manager and becomes its start delay; Kind and
	/// Damage are kept for the arrival step.
	/// </summary>
	public void Init(int _cnt,byte Kind,int Damage)
	{
		//自分の管理ヶ所を格納しておく
		TargetCnt = _cnt;
		this.Kind = Kind;
		this.Damage = Damage;
	}
	
	public void Run()
	{
		if(Finish)return;
		
		// Example: TargetCnt 3 makes calls 1 and 2 return early, so motion begins on call 3; slot
		// 0 moves on the first call.
		if(++Cnt < TargetCnt)return;
		
		sin += 5;
		if(sin >= 90)
		{
			sin = 90;
		}
		
		//０～１に正規化
		float t = SingletonMonoBehaviour<Util>.Instance.sin(sin);
		
		//Bzierクラスを呼び出して現在フレームにおける座標を取得
		Vector3 p = myBezier.GetPointAtTime(t);
		
		//移動
		base.transform.localPosition = p;


		//-----------------------------------
		// 敵パラメータ取得
		//-----------------------------------
		
		SaveManager.BtlData.EnemyUnitParameter		enemyparam = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];



		//移動終了時の処理
		if(sin >= 90)
		{
			// This arrival block runs once, because Finish is set inside it. The order is quake,
			// hide, damage number, spark, optional absorb effect, then the drop check at this
			// particle's position.
			StartCoroutine(EnemyQuake());

			
			
			t = 1;
			Finish = true;
			// Only the renderers are hidden; the object stays in the manager's list until
			// AllDestroy removes it.
			particleSystem.renderer.enabled = false;
			base.transform.FindChild("Child").particleSystem.renderer.enabled = false;

			//数字出現処理
            GameObject num = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
            num.transform.parent = GameObject.Find("UI Root").transform;
            num.transform.localPosition = base.transform.localPosition;
            num.transform.localScale = new Vector3(1, 1, 1);
			BtlPlayerAttackNum mnum_ = num.GetComponent<BtlPlayerAttackNum>();

			mnum_.Init(Damage);
			mnum_.SetColor(textcolor[Kind]);

			sbyte wc = (sbyte)enemyparam.Kind;
			
			// The enemy Kind is shifted down by one to match the attack Kind range; an enemy Kind
			// of 3 is passed as 2.
			mnum_.SetWeak(Kind,(byte)(wc-1));
			
			
			// This loop runs once, so one spark effect is spawned per hit.
			for(int i = 0;i < 1;i++)
			{
				//火花のパーティクル生成
				GameObject sleeper = (GameObject)GameObject.Instantiate(
					Resources.Load("Prefab/Btl/Effect/Normal/"+particlename[Kind])
					);
				sleeper.transform.parent = GameObject.Find("UI Root").transform;
				sleeper.transform.localPosition = base.transform.localPosition;
				sleeper.transform.localScale = new Vector3(0.1F,0.1F,0.1F);
			}
						
			
			//回復吸収ポイントの親を設定
			GameObject.Find("AbsorbPoint").transform.parent = GameObject.Find("UI Root").transform;
			
			

			//吸収条件が入っていたら追加
			if( enemyparam.cond.IsCond(5) )
			{ 
				// Spawned only when the enemy has condition type 5. It flies from the hit point to
				// AbsorbPoint, and both control points have y fixed at 100 because that range has
				// equal bounds.
				GameObject aobj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Btl/Effect/AbsorbSoul"));
				aobj.GetComponent<AbsorbSkillParticle>().myBezier = new Bezier(
					aobj.transform.localPosition, 
					new Vector3(UnityEngine.Random.Range(-100f,100f),UnityEngine.Random.Range(100f,100f), UnityEngine.Random.Range(-100f,100f)), 
					new Vector3(UnityEngine.Random.Range(-100f,300f), UnityEngine.Random.Range(100f,100f), UnityEngine.Random.Range(-100f,100f)), 
					GameObject.Find("AbsorbPoint").transform.localPosition
				);
				aobj.transform.parent = GameObject.Find("UI Root").transform;
				aobj.transform.localPosition = base.transform.localPosition;
				aobj.transform.localScale = new Vector3(1,1,1);
			}
			
			
			//================================================
			//ここで落とし物処理を行う
			//================================================
			CheckEnemyItemDrop(base.transform,Damage);



		}



	}
}
