/*
 * Lays out a three-piece popup frame (top, centre and bottom sprites) from a preset or custom
 * height, and places the close button at its upper right. Awake reroutes the close button's
 * UIButtonMessage through OnPlayCloseSound, which plays a sound and then forwards the original
 * function name to the original target, or to the parent when no target was set. Layout runs once
 * on the first Update and again on each setFrameSize call.
 */
using UnityEngine;
using System;

[Serializable]
public class PopupMenuFrame : MonoBehaviour
{
	public enum SizeType : byte{
		Small = 0,
		Middle,
		Big,
		Custom,		// カスタム
	}

	/// <summary>
	/// The table is static and shared by all frames. refreshSize overwrites entry 3 with the
	/// calling frame's custom size, and a width of -1 means the centre sprite's pixel-perfect width
	/// is used.
	/// </summary>
	static private Vector2[] frameConstSize = new Vector2[]{
		new Vector2( -1, 320),
		new Vector2( -1, 480),
		new Vector2( -1, 730),
		new Vector2( -1,  -1),	// Customの場合は外部から設定する虫
	};
	
	[SerializeField]
	private SizeType			frameSizeType;
	[SerializeField]
	private Vector2				frameCustomSize;
	[SerializeField]
	private UISprite			frameTop;
	[SerializeField]
	private UISprite			frameCenter;
	[SerializeField]
	private UISprite			frameBottom;
	[SerializeField]
	private UIImageButton		closeButton;

	[SerializeField]	// コライダーにフレームを合わせるか？（表示範囲意外で入力させなくする時使います。）
	private bool				fColliderFix;
	
	private bool 				fRefresh;
	[SerializeField]
	private bool				fCloseButtonOn = true;
	
	private GameObject	targetCB;
	private string		closeCB;
	
	void Awake()
	{
		fRefresh = true;
		if( closeButton != null)
		{
			UIButtonMessage btnmsg = closeButton.gameObject.GetComponent<UIButtonMessage>();
			if( btnmsg != null)
			{
				closeCB = btnmsg.functionName;
				btnmsg.functionName = "OnPlayCloseSound";
				targetCB = btnmsg.target;
				if( targetCB == null && gameObject.transform.parent != null)
					targetCB = gameObject.transform.parent.gameObject;
				btnmsg.target = gameObject;
			}
		}
	}

	void Update()
	{
		if( fRefresh)
		{
			refreshSize();
			refreshButton();
			fRefresh = false;
		}
	}

	void OnPlayCloseSound()
	{
		SoundPlayer.playSoundSE( SoundDefine.SE.SE_CMN_MENU_CLOSE, false, false, false);
		if( closeCB != null && targetCB != null)
		{
			targetCB.SendMessage(closeCB, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void refreshSize()
	{
		if( frameCenter == null || frameTop == null || frameBottom == null)
			return;
		
		frameConstSize[3] = frameCustomSize;
		float tHeight = frameTop.height;
		float bHeight = frameBottom.height;
		float width   = frameConstSize[(byte)frameSizeType].x;
		float height  = frameConstSize[(byte)frameSizeType].y;
		if( width <= 0){
			frameCenter.MakePixelPerfect();
			width = frameCenter.width;
		}
		// A height that cannot fit both caps collapses to 0.
		if( height <= tHeight + bHeight){
			height = 0;
		}
		frameCenter.width   = (int)width;
		frameTop.width      = (int)width;
		frameBottom.width   = (int)width;
		// Only half of the two caps' heights is subtracted, so the caps overlap the centre. For
		// Middle (480) with 60-pixel caps, the centre is 420 high, the top cap sits at y = 210 and
		// the bottom cap at y = -210.
		frameCenter.height  = (int)(height - (tHeight+bHeight) * 0.5f);
		Vector3 pos = frameTop.transform.localPosition;
		pos.y = Mathf.FloorToInt((height - tHeight) * 0.5f);
		frameTop.transform.localPosition = pos;
		pos = frameBottom.transform.localPosition;
		pos.y = -Mathf.FloorToInt((height - bHeight) * 0.5f);
		frameBottom.transform.localPosition = pos;
		
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		if( widget != null){
			widget.autoResizeBoxCollider = true;
			// With fColliderFix the widget, and so its collider, matches the frame. Otherwise it
			// spans the whole UI screen.
			if( fColliderFix){
				widget.width  = frameCenter.width;
				widget.height = Mathf.CeilToInt(frameCenter.height + (tHeight + bHeight) * 0.5f);
			}else{
				Vector2 viewSize = MapUIViewPoint.getUIScreenSize();
				widget.width = Mathf.CeilToInt( viewSize.x);
				widget.height = Mathf.CeilToInt( viewSize.y);
			}
			widget.ResizeCollider();
		}
	}
	
	void refreshButton()
	{
		if( closeButton == null)
			return;
		closeButton.gameObject.SetActive(fCloseButtonOn);
		UIWidget widget = closeButton.transform.GetComponentInChildren<UIWidget>();
		if( widget == null)
			return;
		Vector3 pos = closeButton.transform.localPosition;
		pos.x = (frameTop.width - widget.width) * 0.5f;
		// Height comes from the shared table, so for Custom this uses the custom size written most
		// recently by any frame.
		pos.y = frameConstSize[(byte)frameSizeType].y*0.5f - widget.height*0.5f;
		closeButton.transform.localPosition = pos;
	}
	
	// フレームサイズを確認する
	public Vector2 getFrameSize()
	{
		if( frameCenter == null || frameTop == null || frameBottom == null)
			return Vector2.zero;
		if( frameSizeType == SizeType.Custom)
			return new Vector2(frameCenter.width, frameCustomSize.y);
		return new Vector2(frameCenter.width, frameConstSize[(byte)frameSizeType].y);
	}

	// フレームサイズを変える
	public void setFrameSize( SizeType type)
	{
		// Setting the same type does nothing; the first-Update refresh still covers the initial
		// layout.
		if( frameSizeType == type) return;
		frameSizeType = type;
		refreshSize();
		refreshButton();
	}

	public void setFrameSize( Vector2 size)
	{
		frameSizeType = SizeType.Custom;
		frameCustomSize = size;
		refreshSize();
		refreshButton();

	}
}
