/*
 * A SkillParticle subtype whose own Update does nothing.
 */
using UnityEngine;

public class HealSkillParticle : SkillParticle
{
	void Update ()
	{

	}
}
