/*
 * Moves a yellow particle effect from a footer character's image to a header object along a Bezier
 * curve. The Instance getter creates the object on first use by loading a prefab and adding this
 * component. play parents it under UI Root, matches layers and sorting layers, converts both UI
 * positions into the particle's coordinates and builds the curve; Update then advances it each
 * frame until it stops.
 */
using UnityEngine;

/// <summary>
/// 特殊スキル関連 > 回避状態解除のエフェクト
/// </summary>
public class SpEffSkillChangeMiss : MonoBehaviour
{
	//**************************************************
	// インスタンス処理
	//***************************************************
	/** インスタンス */
	private static SpEffSkillChangeMiss instance = null;

	/** インスタンスゲッター */
	public	static SpEffSkillChangeMiss Instance
	{
		get {
			if(instance == null) {
				GameObject prefab = MyUtils.loadResourcePrefab("Btl/Effect/AtkParticle", "Prefab");
				if(prefab == null) {
					return null;
				}
				// After creation, each access returns this same component until OnDestroy or
				// delete clears the static.
				instance = prefab.AddComponent<SpEffSkillChangeMiss>();
			}
			return instance;
		}
	}

	/** 破棄 */
	private void OnDestroy()
	{
		if(instance == this) {
			instance = null;
		}
	}


	//**************************************************
	// プライベート変数
	//**************************************************
	/** ベジエ曲線パス */
	private	Bezier	myBezier;
	/** sin */
	private int		sin;
	/** 移動フラグ */
	private bool	fPlay;


	/** 常時 */
	private void Update()
	{
		if(!fPlay || myBezier == null) {
			return;
		}

		// The counter climbs by ceil(deltaTime × 400) per frame and is capped at 90, which also
		// ends the move. At 60 fps that is 7 per frame, or 13 frames in all.
		sin += Mathf.CeilToInt(Time.deltaTime * 400);
		if(sin >= 90) {
			sin = 90;
			fPlay = false;
		}
		float t = Util.Instance.sin(sin);
		Vector3 nextPos = myBezier.GetPointAtTime(t);
		transform.position = nextPos;
	}


	/**
	 * UI座標を3D座標に変換する
	 * @param	UIGameObject UI上のGameObject
	 * @return	3D座標
	 */
	private Vector3 convertUItoWorldPosition(GameObject obj)
	{
		// UIRootを取得
		GameObject UIRoot = GameObject.Find("UI Root");
		Vector3 uiScale = Vector3.one;
		if(UIRoot != null)
			uiScale = UIRoot.transform.localScale * 1000;

		// 取得したUIRootからカメラを取得
		Camera uiCamera = null;
		if(UIRoot != null)
			uiCamera = UIRoot.GetComponentInChildren<Camera>();

		// Without a camera under UI Root, the effect is placed at the origin.
		if(uiCamera == null)
			return Vector3.zero;

		// ワールド座標を取得
		Vector3 uiWorldPosition = uiCamera.WorldToScreenPoint(obj.transform.position);

		// スクリーン座標をrayの地点に変換
		uiWorldPosition.z = 0.01f;
		Vector3 v = uiCamera.ScreenToWorldPoint(uiWorldPosition) * 100;

		// 補正
		v.x *= uiScale.x;
		v.y *= uiScale.y;
		v.z = 0;

		return v;
	}

	public void play(int charaIndex)
	{
		GameObject obj = gameObject;
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.layer = LayerMask.NameToLayer("MenuUI");
		obj.particleSystem.renderer.sortingLayerName = "Perticle";
		Renderer[] objs = obj.GetComponentsInChildren<Renderer>();
		if(objs != null) {
			for(int i = 0, max_i = objs.Length; i < max_i; i++) {
				objs[i].gameObject.layer = obj.layer;
				// Child renderers take the root's layer and sorting layer so the whole effect
				// draws together.
				objs[i].sortingLayerName = obj.particleSystem.renderer.sortingLayerName;
			}
		}
		obj.transform.position = convertUItoWorldPosition(MapBtlFooter.Instance.getCharactor(charaIndex).CharaImage.gameObject);

		Transform ps_child = obj.transform.FindChild("Child").transform;

		Vector3 destPoint;
		Vector3 v = new Vector3(1, 1, 1);
		obj.transform.localScale = v;
		ps_child.localScale = v;

		//ParticleSystemのカラー設定
		obj.particleSystem.startColor = Color.yellow;
		obj.transform.FindChild("Child").particleSystem.startColor = Color.yellow;

		// ベジェ曲線設定
		{
			// The target header object is picked by the AttackMissNo value in the battle save
			// data.
			destPoint = convertUItoWorldPosition(BtlHeader.Instance.GetHeaderObject(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.AttackMissNo));
			// Each of the two control points gets a random x in [-0.3, 0.3] and y 0.3, so the arc
			// varies on every play.
			myBezier = new Bezier(
				obj.transform.position,
				new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0.3f, 0.0f),
				new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0.3f, 0.0f),
				destPoint
				);
			sin = 0;
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.BTL_Rush_01, true, false);
		fPlay = true;
	}

	/** 再生中かどうか */
	public bool isPlay()
	{
		return fPlay;
	}

	/** 削除する */
	public void delete()
	{
		Destroy(gameObject);
		instance = null;
	}
}
