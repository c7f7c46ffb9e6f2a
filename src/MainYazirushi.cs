/*
 * Pages the main map background and manages the next and previous arrows. The x pixelOffset of the
 * UIAnchor on main_bg marks the page, at -Screen.width per page. MapScrollNext and MapScrollPrev
 * act only when the arrow is visible and MainMapMove allows dragging. They hide both arrows and
 * run an eased 0.3-second move. At the end, MainBgScroll changes page, the offset snaps to that
 * page, and each arrow reappears if MainBgScroll allows scrolling that way.
 */
using UnityEngine;
using System.Collections;

public class MainYazirushi : MonoBehaviour {

	private int sin;
	UIAnchor Anchor;

	GameObject next;
	GameObject prev;
	MainBgScroll bgScroll;

	public void SetDistance(int totalPage) {
		// Starts on the last page; 3 pages on a 1280-wide screen gives an offset of -2560.
		Anchor.pixelOffset.x = -Screen.width * (totalPage - 1);
		if (bgScroll != null) {
			bgScroll.initialize(totalPage);
		}
	}

	//移動系------------------------------------------------------------
	IEnumerator NextMove(float interval = 1f) {
		float time = 0;
		float offx = Anchor.pixelOffset.x;
		float vx = -Screen.width;
		float endx = -bgScroll.getNextPageNum() * Screen.width;
		while(time <= interval) {
			//Time.deltaTimeを加算していき、コルーチンの処理時間を判定
			float val = Util.Instance.sin((int)Mathf.Lerp(0, 90, time/interval));
			Anchor.pixelOffset.x = offx + val * vx;
			if (Anchor.pixelOffset.x <= endx) {
				break;
			}
			time += Time.deltaTime;
			yield return 0;
		}

		//位置補正
		bgScroll.nextPage();
		// Snapping to endx corrects any shortfall or overshoot left by the last frame.
		Anchor.pixelOffset.x = endx;
		SetActive(true);
	}

	IEnumerator PrevMove(float interval = 1f) {
		float time = 0;
		float offx = Anchor.pixelOffset.x;
		float vx = Screen.width;
		float endx = -bgScroll.getPrevPageNum() * Screen.width;
		while(time <=interval) {
			//Time.deltaTimeを加算していき、コルーチンの処理時間を判定
			float val = Util.Instance.sin((int)Mathf.Lerp(0, 90, time/interval));
			Anchor.pixelOffset.x = offx + val * vx;
			if (Anchor.pixelOffset.x >= endx) {
				break;
			}
			time += Time.deltaTime;
			yield return 0;
		}

		//位置補正
		bgScroll.prevPage();
		Anchor.pixelOffset.x = endx;
		SetActive(true);
	}

	public void MapScrollNext() {
		// Ignored while the arrow is hidden, which also covers a move in progress, because
		// SetActive(false) hides both arrows.
		if (!next.activeSelf) { return; }

		if (!GameObject.Find("Main Camera").GetComponent<MainMapMove>().DragOk) { return; }

		//移動
		SetActive(false);
		StartCoroutine(NextMove(0.3f));
	}

	public void MapScrollPrev() {
		if (!prev.activeSelf) { return; }
		if (!GameObject.Find("Main Camera").GetComponent<MainMapMove>().DragOk) { return; }

		//移動
		SetActive(false);
		StartCoroutine(PrevMove(0.3f));
	}

	public void SetActive(bool val) {
		next.SetActive(val && bgScroll.isEnableNextScroll());
		prev.SetActive(val && bgScroll.isEnablePrevScroll());
	}

	// Use this for initialization
	void Start () {
		//コンポーネント取得
		bgScroll = GameObject.Find("main_bg").transform.FindChild("bg_image").gameObject.GetComponent<MainBgScroll>();
		next = GameObject.Find("Yazirushi").transform.FindChild("Next").gameObject;
		prev = GameObject.Find("Yazirushi").transform.FindChild("Prev").gameObject;
		SetActive(false);

		Anchor = GameObject.Find("main_bg").GetComponent<UIAnchor>();
	}
}
