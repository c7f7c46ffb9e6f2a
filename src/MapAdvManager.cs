/*
 * Singleton that hosts a scripted sequence engine on the map. Callers store a script and an
 * optional start label with set, then open instantiates the engine prefab under this object and
 * activates it. Update initializes the engine once, jumps to the label if one was given, and runs
 * it every frame until it reports finished. close destroys the engine and resets all of this
 * state.
 */
using UnityEngine;

public class MapAdvManager : SingletonMonoBehaviour<MapAdvManager> {

	Transform gObjTrans;
	AdvEngine Adv;
	string text;
	string tag;
	bool readflg;

	void Awake() {
		// A second instance destroys only this component and leaves its GameObject in place.
		if (SingletonMonoBehaviour<MapAdvManager>.Instance != this) {
			Destroy(this);
			return;
		}

        gObjTrans = base.gameObject.transform;
		close();
	}

	public void set(string script, string _tag=null)
	{
		text = script;
		tag = _tag;
	}

	void Update () {
		if (isPlaying() == false) {
			return;
		}

		// readflg makes initialization happen only on the first running frame after an open.
		if (readflg==false) {
			Adv.init(text);

			if (string.IsNullOrEmpty(tag) == false) {
				Adv.Jump(tag);
			}

			readflg=true;
		}

		Adv.AdvRun();
	}
	
	public bool isPlaying() {
		if (Adv == null) {
			return false;
		}
		if (text == null || text.Equals(string.Empty)) {
			return false;
		}

		return !Adv.IsFinish;
	}

	public void open() {
		if (Adv != null) {
			return;
		}

		// open does nothing before set has supplied a script, or while an engine already exists.
		if (text == null) {
			return ;
		}

		GameObject go = MyUtils.loadResourcePrefab("Adv/AdvObject", "Prefab");

		if (go != null) {
			go.name = "AdvObject";

			var boxCollider = go.GetComponent<BoxCollider>();
			if (boxCollider == null) {
				go.AddComponent<BoxCollider>();
			}

			UIWidget widget = go.GetComponent<UIWidget>();
			if (widget == null) {
				widget = go.AddComponent<UIWidget>();
				widget.autoResizeBoxCollider=true;
			}

			// 自身の子以下のcameraを全て書き換え
			UIAnchor[] anchorList = go.transform.GetComponentsInChildren<UIAnchor>();
			if (anchorList != null) {
				foreach (UIAnchor anchor in anchorList) {
					if (anchor == null) {
						continue;
					}
					anchor.uiCamera = UICamera.mainCamera;
				}
			}

			MyUtils.setRelationShip(gObjTrans, go.transform, true);
			
			Adv = go.GetComponent<AdvEngine>();
			
		}

		base.gameObject.SetActive(true);
	}

	public void close() {
		if (Adv != null) {
			Destroy(Adv.gameObject);
			Adv = null;
		}

		text = null;
		tag = null;
		readflg = false;

		base.gameObject.SetActive(false);
	}
}
