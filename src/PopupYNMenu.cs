/*
 * A two-button popup. Awake sets the frame size, puts Yes and No at the same height near the
 * bottom, and fills in the text. It then gives the buttons PopupYNMenuAnswerType ids, which each
 * button sends to its parent object on click so the chosen answer can be read back.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupYNMenu :PopupMenu
{
	[SerializeField]
	protected PopupButton			btnYes;
	[SerializeField]
	protected PopupButton			btnNo;
	protected int					btnTextSize;	// 0の時は指定しない。

	[SerializeField]
	protected UILabel				lblBody;

	[SerializeField]
	protected PopupMenuFrame		menuFrame;
	[SerializeField]
	protected PopupMenuFrame.SizeType	frameSizeType;

	[SerializeField]
	protected string			btnYesText = "はい";

	[SerializeField]
	protected string			btnNoText  = "いいえ";
	
	[SerializeField]
	protected string			lblBodyText = "本文";

	protected virtual void Awake()
	{
		btnTextSize = 0;	// 指定が無いときはサイズはいじらない。
		refreshMenu();
		if( btnYes != null)
			btnYes.setButtonId( (int)PopupYNMenuAnswerType.Anw_Yes);
		if( btnNo != null)
			btnNo.setButtonId( (int)PopupYNMenuAnswerType.Anw_No);
	}

	public void setButtonText( string yesText, string noText, int size = 0)
	{
		if(!string.IsNullOrEmpty(yesText))
			btnYesText = yesText;
		if(!string.IsNullOrEmpty(noText))
			btnNoText = noText;
		// Unlike the texts, the size is always replaced, even when both texts are empty.
		btnTextSize = size;
		refreshButtonText();
	}

	public void setBodyText( string text)
	{
		lblBodyText = text;
		refreshBodyText();
	}

	public void setCallBackYes( string method, GameObject target = null)
	{
		if( btnYes == null) return;
		btnYes.setButtonCallBackEvent(method, target);
	}

	public void setCallBackNo( string method, GameObject target = null)
	{
		if( btnNo == null) return;
		btnNo.setButtonCallBackEvent(method, target);
	}
	
	public void setCallBack( string yesMethod,string noMethod, GameObject target = null)
	{
		// A null target makes each button its own target. An empty method is ignored, keeping the
		// earlier callback, which is closing by default.
		setCallBackYes( yesMethod, target);
		setCallBackNo(  noMethod,  target);
	}

	private void refreshMenu()
	{
		if( menuFrame == null) return;
		menuFrame.setFrameSize(frameSizeType);
		// Both buttons must exist, or neither is moved. A 480-high frame with 80-high buttons
		// gives y = 144, so both sit at y = -144.
		if( btnYes != null && btnNo != null)
		{
			float y = (menuFrame.getFrameSize().y - btnYes.getSize().y)*0.5f - 56;
			Vector3 pos = btnYes.transform.localPosition;
			pos.y = -y;
			btnYes.transform.localPosition = pos;

			pos = btnNo.transform.localPosition;
			pos.y = -y;
			btnNo.transform.localPosition = pos;
		}
		refreshButtonText();
		refreshBodyText();
	}

	private void refreshButtonText()
	{
		// If either button is missing, neither button's text is updated.
		if( btnYes == null || btnNo == null) return;
		btnYes.setTextSize(btnTextSize);
		btnYes.setText(btnYesText);
		btnNo.setTextSize(btnTextSize);
		btnNo.setText(btnNoText);
	}

	private void refreshBodyText()
	{
		if( lblBody == null) return;
		lblBody.text = lblBodyText;
	}

	public override void setFrameSize( PopupMenuFrame.SizeType sizeType)
	{
		frameSizeType = sizeType;
		refreshMenu();
	}

	public static PopupYNMenu createInstance()
	{
		GameObject obj = MyUtils.loadResourcePrefab("AppCommon/PopupYNMenu");
		if( obj == null){
			return null;
		}
		return obj.GetComponent<PopupYNMenu>();
	}
}
