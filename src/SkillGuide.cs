/*
 * Loops a one-second guide animation: the magic and base sprites fade in and out, the magic sprite
 * grows, and three count sprites appear one after another before fading together.
 */
using UnityEngine;

public class SkillGuide : MonoBehaviour
{
	public const float AnimeTime = 1f;

	public float playTime;

	public UISprite magic;

	public UISprite skill_bace;

	public UISprite skill_count_1;

	public UISprite skill_count_2;

	public UISprite skill_count_3;

	private void Awake()
	{
		this.magic.alpha = 0.5f;
	}

	private void Update()
	{
		this.playTime += Time.deltaTime;
		if (this.playTime > AnimeTime)
		{
			this.playTime -= AnimeTime;
		}
		float num = 0.5f;
		float num2 = 1f;
		// The alpha rises 0 to 1 over the first half second and falls back; e.g. 0.25 s and 0.75 s
		// both give 0.5.
		if (num > this.playTime)
		{
			num2 = this.playTime / num;
		}
		else
		{
			num2 = 1f - (this.playTime - num) / num;
		}
		this.magic.alpha = num2;
		this.skill_bace.alpha = num2;
		float scale = 0f;
		scale = this.playTime / num;
		// The magic scale grows from 1.2 at the start to 1.8 at one second.
		scale = 1.2f + scale * 0.3f;
		this.magic.transform.localScale = new Vector3(scale, scale, 1f);
		float num3 = 1f;
		float num4 = 0.8f;
		float num5 = 0.6f;
		if (this.playTime > num5)
		{
			// After 0.6 s all three fade together from 0.8 to 0 at one second.
			num3 = (1f - (this.playTime - num5) / (1f - num5)) * num4;
			this.skill_count_1.alpha = num3;
			this.skill_count_2.alpha = num3;
			this.skill_count_3.alpha = num3;
		}
		else
		{
			// The first 0.6 s is split into thirds that bring in count_3, count_2 and count_1 up
			// to 0.8 alpha; e.g. 0.3 s gives 1.5, so count_2 is at 0.4.
			num3 = this.playTime / num5 * 3f;
			if (0f <= num3 && num3 <= 1f)
			{
				this.skill_count_3.alpha = num3 * num4;
				this.skill_count_2.alpha = 0f;
				this.skill_count_1.alpha = 0f;
			}
			else if (1f <= num3 && num3 <= 2f)
			{
				this.skill_count_3.alpha = num4;
				this.skill_count_2.alpha = (num3 - 1f) * num4;
				this.skill_count_1.alpha = 0f;
			}
			else
			{
				this.skill_count_3.alpha = num4;
				this.skill_count_2.alpha = num4;
				this.skill_count_1.alpha = (num3 - 2f) * num4;
			}
		}
	}
}
