/*
 * Turns drags over empty screen space into horizontal scrolling of the main_bg anchor offset, then
 * on release picks a page through MainYazirushi. While enabled it is UICamera.fallThrough, so it
 * receives presses and drags that hit no other widget. OnDrag moves the offset and keeps up to
 * five recent drag offsets; OnPress on release averages them and, with the time since the last
 * drag, chooses next or previous. Nothing happens until DragOk is set, which MainStageOpen does
 * when more than four worlds are active.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMapMove : MonoBehaviour {

	private Vector2 StartPoint;
	private Vector2 PressPoint;
	private Vector2 LastPoint;
	
	private float NowTime;
	private float adjustRate;
	/// <summary>
	/// Recent values of StartPoint.x minus the current x; appended until five are held, then the
	/// newest goes to index 0 and the oldest is dropped.
	/// </summary>
	private List<float> TotalPoint = new List<float>();
	private bool OldDir;
	private bool FirstTap;

	private MainBgScroll bgScroll;
	
	public bool IsTouch { get; set; }
	public bool DragOk { get; set; }

	void Start()
	{
		bgScroll = GameObject.Find("main_bg").transform.FindChild("bg_image").gameObject.GetComponent<MainBgScroll>();
		DragOk = false;

		//1pxの値を取得
		adjustRate = UIRoot.GetPixelSizeAdjustment(gameObject);
	}

	void OnEnable()
	{
		UICamera.fallThrough = gameObject;
	}
	
	void OnDisable()
	{
		if (UICamera.fallThrough == gameObject) UICamera.fallThrough = null;
	}
	
	void OnPress(bool pressed)
	{
		if(DragOk == false) {
			return;
		}

		IsTouch = false;
		// Captures the background offset at press and at release, so the next drag moves it from
		// where it is now.
		LastPoint = new Vector2(GameObject.Find("main_bg").GetComponent<UIAnchor>().pixelOffset.x , 0);

		float Now = Time.time - NowTime;

		if(pressed == false) {
			if(FirstTap) {
				float Point = 0;
				for(int i = 0 ; i < TotalPoint.Count ; i++) {
					Point += TotalPoint[i];
				}
				Point = TotalPoint.Count > 0 ? Point / TotalPoint.Count : 0;
				
				// A release 0.3 s or more after the last drag event picks by the sign of the
				// average; a quicker one first checks a 10-pixel threshold scaled by adjustRate.
				// Example: adjustRate 1, average 15 gives MapScrollNext, average -15 gives
				// MapScrollPrev.
				if(Now >= 0.3f) {
					TotalPoint.Clear();
					if( Point >= 0 ) {
						GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().MapScrollPrev();
					} else if(Point < 0) {
						GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().MapScrollNext();
					}
				}
				else {
					if(Point > (10 * adjustRate)) {
						GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().MapScrollNext();
					}
					else if(Point < (-10 * adjustRate)) {
						GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().MapScrollPrev();
					}
					else if(Point >= 0) {
						GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().MapScrollPrev();
					} else if(Point < 0) {
						GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().MapScrollNext();
					}
					
				}
			}
		}
		else {
			TotalPoint.Clear();
			NowTime = Time.time;
		}
		FirstTap = false;
	}

	void OnDrag(Vector2 delta)
	{
		Vector2 curPos = UICamera.lastTouchPosition;
		if(DragOk == false) {
			return;
		}
		if(IsTouch == false) {
			StartPoint = curPos;
			IsTouch = true;
			return;
		}
		PressPoint = StartPoint - curPos;
		
		float Pos = LastPoint.x + -PressPoint.x * adjustRate;

		if(Pos > 0) {
			Pos = 0;
		}
		else if(Pos < -((bgScroll.totalWorldPage - 1) * Screen.width)) {
			// Offset stays between -(totalWorldPage-1)*Screen.width and 0: 3 pages on a 1000-pixel
			// screen allow -2000 to 0.
			Pos = -((bgScroll.totalWorldPage - 1) * Screen.width);
		}
		
		GameObject.Find("main_bg").GetComponent<UIAnchor>().pixelOffset.x = Pos;

		bool Dir = delta.x > 0 ? true : false;

		float Now = Time.time - NowTime;
		// History is cleared when the previous drag event was 0.3 s or more ago or the direction
		// flipped.
		if((Now >= 0.3f || OldDir != Dir) && FirstTap) {
			TotalPoint.Clear();
		}
		else if(TotalPoint.Count >= 5) {
			for(int i = 0 ; i < TotalPoint.Count - 1 ; i++) {
				int count = TotalPoint.Count - 1 - i;
				TotalPoint[count] = TotalPoint[count - 1];
			}
			TotalPoint[0] = PressPoint.x;
		}
		else {
			TotalPoint.Add(PressPoint.x);
		}

		NowTime = Time.time;

		OldDir = Dir;
		FirstTap = true;
	}
}
