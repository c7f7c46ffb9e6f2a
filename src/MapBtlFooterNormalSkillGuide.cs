/*
 * Keeps a single skill guide. Awake destroys any earlier instance's GameObject and records its own
 * local position and SkillGuide. on reparents it, resets its position and playTime, and shows it;
 * off hides it.
 */
using UnityEngine;

public class MapBtlFooterNormalSkillGuide : MonoBehaviour
{
	private static MapBtlFooterNormalSkillGuide instance = null;
	public static MapBtlFooterNormalSkillGuide Instance {
		get {
			return instance;
		}
	}

	private Transform guide;

	private Vector3 guideDefPosition;

	private SkillGuide skillGuide;

	//	発動ボタンガイド作成
	private void Awake()
	{
		if (instance != null) {
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}

		guide = gameObject.transform;
		guideDefPosition = gameObject.transform.localPosition;

		skillGuide = gameObject.GetComponent<SkillGuide>();

		instance = this;
	}
	
	private void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}


	//	発動ボタンガイド初期化
	public void on( Transform parent )
	{
		// Calling on while it is already active does nothing, so the guide will not move to
		// another parent.
		if (gameObject.activeSelf) {
			return;
		}

		gameObject.SetActive(true);
		if (parent != null) {
			MyUtils.setRelationShip(parent, guide, true);
		}
		if (guide != null) {
			guide.localPosition = guideDefPosition;
		}
		if (skillGuide != null) {
			skillGuide.playTime = 0.0f;
		}
	}

	public void off() {
		gameObject.SetActive(false);
	}
}
