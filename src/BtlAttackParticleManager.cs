/*
 * Spawns and drives the player's attack particles, one per roulette slot that dealt damage.
 * CreateAttackParticles starts the Birth coroutine, which adds particles 0.2 seconds apart.
 * Meanwhile Update calls Run on every listed particle each frame. IsFinish becomes true once every
 * particle in Obj reports Finish, and AllDestroy empties the list for the next attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BtlAttackParticleManager : MonoBehaviour
{
	/// <summary>
	/// Per-slot damage and element, taken from BtlPlayer; index i here matches roulette slot i.
	/// </summary>
	List<BtlPlayer.PlayerVal> playerVal;

	private List<GameObject> Obj = new List<GameObject>();
	private bool IsWarming;
	
	public bool IsFinish { get; set; }
	
	public void Init()
	{
		IsFinish = false;

		IsWarming = false;
	}
	
	private void Start()
	{
		playerVal = GameObject.Find("Player").GetComponent<BtlPlayer>().pval;
		
		Init();
	}
	
	private void Update()
	{
		if(!IsWarming) return;
		if(IsFinish) return;
		
		// Counts finished particles; when all have finished, or when Obj is empty, the manager
		// finishes and stops updating.
		int Cnt = 0;
		
		for(int i = 0;i < Obj.Count;i++)
		{
			GameObject obj = Obj[i];
			obj.GetComponent<BtlAttackParticle>().Run();
			
			if(obj.GetComponent<BtlAttackParticle>().Finish)
			{
				++Cnt;
			}
		}
		
		
		if(Cnt >= Obj.Count)
		{
			IsFinish = true;
			IsWarming = false;
		}
		
	}
	
	//攻撃の最初に実行
	public void AllDestroy()
	{
		for(int i = 0;i < Obj.Count;i++)
		{
			Destroy(Obj[i]);
		}
		Obj.Clear();
	}

	IEnumerator Birth()
	{
		GameObject roul_ = GameObject.Find("BtlRoulette");
		GameObject roulsklcolliders_ = GameObject.Find("RouletteSklColliders");
		GameObject particle_;
		
		// The loop length comes from RouletteEffect, so playerVal needs at least that many
		// entries.
		for(int i = 0;i < RouletteEffect.Instance.EffectInfos.Length;i ++)
		{
			// Slots with zero or negative damage spawn nothing and do not wait 0.2 seconds.
			if(playerVal[i].Damage <= 0)continue;


			if (playerVal [i].Kind == (int)UnitColor.COLOR.DARK) {
				particle_ = (GameObject)GameObject.Instantiate (Resources.Load ("Prefab/Btl/Effect/AtkParticleDark"));
			} else {
				particle_ = (GameObject)GameObject.Instantiate (Resources.Load ("Prefab/Btl/Effect/AtkParticle"));
			}
			particle_.transform.position = roulsklcolliders_.transform.FindChild("Sprites").GetChild(i).position;
			particle_.transform.parent = GameObject.Find("UI Root").transform;
			
			Transform child_ = particle_.transform.FindChild("Child");
			Vector3 vz3 = new Vector3(1,1,1);
			particle_.transform.localScale = vz3;
			child_.localScale = vz3;
			
			Vector3 randpos = GameObject.Find("EnemyImgTarget").transform.position 
				+ new Vector3(0,200,0) 
				+ Random.insideUnitSphere * 150.0f;
			
			particle_.GetComponent<BtlAttackParticle>().myBezier = new Bezier(
				roul_.transform.localPosition, 
				new Vector3(Random.Range(-300f,300f),Random.Range(300f,300f), Random.Range(300f,300f)), 
				new Vector3(Random.Range(-300f,300f), Random.Range(300f,300f), Random.Range(-300f,300f)), 
				randpos);

			// Passing slot index i as the start delay staggers the flights in addition to the
			// spawn timing.
			particle_.GetComponent<BtlAttackParticle>().Init(i,playerVal[i].Kind, playerVal[i].Damage);
			particle_.GetComponent<ParticleSystem>().startColor = BtlAttackParticle.particlecolor_center[playerVal[i].Kind];
			particle_.transform.FindChild("Child").GetComponent<ParticleSystem>().startColor = BtlAttackParticle.particlecolor_outer[playerVal[i].Kind];
			
			Obj.Add(particle_);
			
			SoundPlayer.playSoundSE(SoundDefine.SE.SE_MAP_ROULE_ATK, true, false, false);

			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public void CreateAttackParticles()
	{
		// IsWarming must be set so Update begins driving the particles that Birth adds.
		IsWarming = true;
		StartCoroutine(Birth());
	}
}
