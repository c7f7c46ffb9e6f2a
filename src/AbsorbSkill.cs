/*
 * Absorb skill effect: Create parents the AbsorbParticle prefab under BtlRoulette at its origin
 * with unit scale. Update then steps istep through a sound and a two-second local spin of that
 * particle, and finally waits for ps to stop playing.
 */
using UnityEngine;
using System.Collections;

public class AbsorbSkill : HealSkill_S
{

	// 初期生成
	protected override GameObject Create()
	{
		Transform pp = GameObject.Find("BtlRoulette").transform;
		ParticleObj = CreateParticle("AbsorbParticle",new Vector3(0,0,0));
		ParticleObj.transform.parent = pp;
        ParticleObj.transform.localPosition = new Vector3(0,0,0);
		ParticleObj.transform.localScale = new Vector3(1,1,1);
		return ParticleObj;
	}


	public void Update()
	{
		Hashtable ht = new Hashtable();
		switch(istep)
		{
		case 0:
			SoundPlayer.playSoundSE(SoundDefine.SE.AbsorbSkill07,true,false,false);
			ht.Add( "z", - (360f));
			ht.Add ("islocal", true);
			ht.Add ("time", 2f);
			ht.Add ("oncomplete", "OnCompleteHandler");
			ht.Add ("oncompletetarget", this.gameObject);
			// When the spin ends, iTween calls OnCompleteHandler on this object. Step 1 below does
			// nothing, so istep reaches 2 only if something else moves it.
			iTween.RotateAdd (ParticleObj, ht);
			++istep;
			break;
		case 1:
			
			break;
		case 2:
			if(!ps.isPlaying)
			{
				Fin = false;
				++istep;
			}
			break;
	    default: break;
		}
	}
};
