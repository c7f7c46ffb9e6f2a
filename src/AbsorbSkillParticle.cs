/*
 * Flies one absorb particle along myBezier and then heals the player. Start resets state and
 * launches Run, which waits for the static IsFlg, eases along the curve and at the end calls
 * HealEffect once. HealEffect heals from the player's attack value and sends a HealParticle_s
 * object across the PlayerBar. When that tween completes, OnCompleteHandler shows the healed
 * amount and destroys this particle. Heal and IsFlg are static, so every live particle shares
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 吸収パーティクル
public class AbsorbSkillParticle : MonoBehaviour {

	// ジャンプのベジェ
	public Bezier myBezier;
	int sin;
	int HealValue;
	public static int AbsorbEnemyTargetID = 0;
	public bool Finish{get;set;}
	public static bool IsFlg{get;set;}
	/// <summary>
	/// Shared by all instances, so only the first particle to reach the end of its curve heals. Any
	/// instance's Start clears it again.
	/// </summary>
	protected static bool Heal{get;set;}

	// Use this for initialization
	void Start () {
		Finish = false;
		Heal = false;
		HealValue = 0;
		particleSystem.renderer.sortingLayerName = "Perticle";
		StartCoroutine(Run());
	}

	void OnCompleteHandler()
	{
		if(GameObject.Find("HealSklObj"))
		{
			Destroy(GameObject.Find("HealSklObj"));
		}
		Transform pp = GameObject.Find("FooterBase").transform;
		int val = HealValue;
		// Digit count of val minus x. For val 1234, haba(2) is 2, so offsetX = 2*30 + 10.5/2 =
		// 65.25 and the number sits at x 184.75.
		System.Func<int, float> haba = x => val.ToString().Length - x;

		float offsetX = haba(2) > 0 ? haba(2)*30 + 10.5f / haba(2) : 0;


		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlNum"));
		obj.GetComponent<BtlPlayerAttackNum>().Init( val );

		obj.transform.parent = pp;
		obj.transform.localPosition = new Vector3(250-offsetX,36,0);
		obj.transform.localScale = new Vector3(1,1,1);

		Destroy(gameObject);
	}

	// Particleが動き始めるまた回復処理
	protected virtual void HealEffect()
	{
		// The heal rate is condition value 5 of the targeted enemy, read as a percentage. For
		// example, 40 with an attack of 250 heals (int)(250*0.4) = 100.
		float rate = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[AbsorbEnemyTargetID].cond.GetValue(5) / 100.0f ;
		int val = (int)((float)GameObject.Find("Player").GetComponent<BtlPlayer>().GetAttackValueRet * rate);
		
		SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp += val;
		if(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp >= SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp)
		{
			SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp;
		}

		HealValue = val;

		Hashtable ht = new Hashtable();


		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/Heal/HealParticle_s"));
		obj.transform.parent = GameObject.Find("PlayerBar").transform;
		obj.transform.localPosition =  new Vector3(-280,-258,0);
		obj.transform.localScale = new Vector3(1,1,1);
		obj.name = "HealSklObj";

		
		ht.Add( "x", 320f );
		ht.Add ("islocal", true);
		ht.Add ("time", 1.6f);
		ht.Add ("oncomplete", "OnCompleteHandler");
		ht.Add ("oncompletetarget", this.gameObject);

		//用意したパーティクルを飛ばします。
		iTween.MoveTo (obj, ht);

	}


	// 更新
	protected IEnumerator Run()
	{
		while(!IsFlg) { yield return null; }
		yield return new WaitForSeconds(1);
		while(true)
		{
			sin += 5;
			if(sin >= 90) sin = 90;
			float t = SingletonMonoBehaviour<Util>.Instance.sin(sin);
			particleSystem.startSize = 0.3f + ( t * 0.3f );
			// 移動ポジ
			Vector3 vec = myBezier.GetPointAtTime(t);
			transform.localPosition = vec;

			// 四則終了
			if(sin >= 90)
			{
                t = 1.0f;
				Finish = true;
				if(!Heal)
				{
					Heal = true;
					// 回復処理開始
					HealEffect();
				}
				particleSystem.renderer.enabled = !true;

				break;
			}
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
	}
};
