/*
 * Create plays the AtkUpEffect07 sound and returns this object as the effect, spawning nothing.
 */
using UnityEngine;

public class AtkUpEffectManager : SklParticleBase
{
	protected override GameObject Create()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.AtkUpEffect07,true,false,false);
		return this.gameObject;
	}
}
