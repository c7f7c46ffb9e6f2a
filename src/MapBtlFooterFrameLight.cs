/*
 * Shows an element-tinted frame light. Awake finds the UITexture. init colours it with
 * MapBtlFooterSetting.getSkillElementColor and shows it, and off hides it once, with fOn
 * preventing repeated SetActive calls.
 */
using UnityEngine;

public class MapBtlFooterFrameLight : MonoBehaviour
{
	private static float LightEffectTime = 1f;
	private static float LightEffectHalfTime = LightEffectTime * 0.5f;

	private UITexture lightTexture;
	private float lightTime;

	private bool fOn;

	// Use this for initialization
	private void Awake()
	{
		lightTexture = gameObject.GetComponent<UITexture>();

		fOn = true;
	}
		
	// Update is called once per frame
	private void Update()
	{
	}

	// 初期化
	public void init( sbyte element )	
	{
		if (lightTexture != null) {
			lightTexture.color = MapBtlFooterSetting.getSkillElementColor(element);
		}

		gameObject.SetActive(true);
		fOn = true;
	}

	public void on() {
	}
	public void off() {
		if (!fOn) {
			return;
		}
		
		gameObject.SetActive(false);
		fOn = false;
	}

}
