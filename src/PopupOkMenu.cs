/*
 * A single-button popup. Awake applies the serialized frame size, moves the OK button near the
 * frame's bottom, and writes the button and body text. The setters store the text and refresh at
 * once. setCallBack passes through to the PopupButton, which otherwise defaults to closing the
 * enclosing PopupMenu.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupOkMenu :PopupMenu
{
	[SerializeField]
	private PopupButton			btnOk;
	private int					btnTextSize;	// 0の時は指定しない。

	[SerializeField]
	private UILabel				lblBody;

	[SerializeField]
	private PopupMenuFrame		menuFrame;
	[SerializeField]
	private PopupMenuFrame.SizeType	frameSizeType;

	[SerializeField]
	private string			btnOkText = "OK";

	[SerializeField]
	private string			lblBodyText = "本文";

	void Awake()
	{
		btnTextSize = 0;	// 指定が無いときはサイズはいじらない。
		refreshMenu();
	}

	public void setButtonText( string text, int size = 0)
	{
		// Null or empty text keeps both the previous text and the previous size. A size of 0
		// leaves the font alone, because setTextSize ignores values of 0 or less.
		if(!string.IsNullOrEmpty(text))
		{
			btnOkText = text;
			btnTextSize = size;
		}
		refreshButtonText();
	}

	public void setBodyText( string text)
	{
		lblBodyText = text;
		refreshBodyText();
	}

	public void setCallBack( string method, GameObject target = null)
	{
		if( btnOk == null) return;
		btnOk.setButtonCallBackEvent(method, target);
	}

	public void setButtonType( PopupButton.ButtonType type)
	{
		btnOk.setButtonType(type);
	}

	private void refreshMenu()
	{
		if( menuFrame == null) return;
		menuFrame.setFrameSize(frameSizeType);
		if(  btnOk != null)
		{
			// With a 320-high frame and an 80-high button, y = (320-80)/2-56 = 64, so the button
			// sits at y = -64.
			float y = (menuFrame.getFrameSize().y - btnOk.getSize().y)*0.5f - 56;
			Vector3 pos = btnOk.transform.localPosition;
			pos.y = -y;
			btnOk.transform.localPosition = pos;
		}
		refreshButtonText();
		refreshBodyText();
	}

	private void refreshButtonText()
	{
		if( btnOk == null) return;
	
		btnOk.setTextSize(btnTextSize);
		btnOk.setText(btnOkText);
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

	public static PopupOkMenu createInstance()
	{
		// Returns null when the prefab fails to load.
		GameObject obj = MyUtils.loadResourcePrefab("AppCommon/PopupOkMenu");
		if( obj == null){
			return null;
		}
		return obj.GetComponent<PopupOkMenu>();
	}
}
