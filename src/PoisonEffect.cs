/*
 * Gives SklParticleBase its particle: a "PoisonParticle" created at a zero offset.
 */
using UnityEngine;



public class PoisonEffect : SklParticleBase {

	protected override GameObject Create(){
		return CreateParticle("PoisonParticle", new Vector3(0f,0,0f));
	}

}
