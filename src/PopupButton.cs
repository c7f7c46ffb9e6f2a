/*
 * A popup button that picks its sprite and tint from its colour type, enabled state and hover, and
 * forwards clicks. If no callback is set, Awake walks from itself up through every parent and
 * points the callback at "close" on each PopupMenu it finds, so the outermost one wins. A click
 * plays a sound, sends the stored callback message, then sends the button id to the direct parent
 * object, where a PopupMenu records it as the answer.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupButton : MonoBehaviour
{
	public enum ButtonType : byte
	{
		Blue,
		Red,
		Orange,
		White,
		squarered,
	}
	
	[SerializeField]
	protected UISprite target;
	
	[SerializeField]
	private UILabel		label;
	
	[SerializeField]
	private int viewWidth;
	
	[SerializeField]
	private int viewHeight;
	
	private BoxCollider bCollider;
	
	[SerializeField]
	private ButtonType	bType;
	
	private int buttonId;
	private string normalSprite = "btn_01b";
	private string disabledSprite = "btn_01g";
	[SerializeField]
	private Color normalColor = new Color(225f/255, 255f/255, 255f/255);
	[SerializeField]
	private Color hoverColor  = new Color(225f/255, 200f/255, 150f/255);
	private Color nowColor;
	private int priority = -1;
	
	protected PopupMenuCallBackEvent callBackEvent;
	
	private static Color OUT_WHITE = new Color( 103f/255, 69f/255, 69f/255 );

	/// <summary>
	/// The enabled state lives in the BoxCollider's enabled flag. Without a collider it reads false
	/// and setting it does nothing; the image is redrawn only when the value actually changes.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider col = bCollider;
			return col && col.enabled;
		}
		set
		{
			Collider col = bCollider;
			if (!col ) return;
			if (col.enabled != value )
			{
				col.enabled = value;
				UpdateImage();
			}
		}
	}
	
	void Awake()
	{
		Initialize();
		if( callBackEvent.callBackMethod == null){
			for(Transform tr = gameObject.transform; tr != null; tr = tr.parent){
				PopupMenu pmenu = tr.GetComponent<PopupMenu>();
				if( pmenu != null){
					setButtonCallBackEvent("close", pmenu.gameObject);
				}
			}
		}
		refreshButtonImage();
	}
	
	void OnDestroy()
	{
	}
	
	private void Initialize()
	{
		if( bCollider == null)
			bCollider = this.gameObject.GetComponent<BoxCollider>();
		if( target == null)
			target = this.gameObject.GetComponentInChildren<UISprite>();
		// A priority of -1 means not yet set, so the sprite's own depth is adopted. setPriority
		// then puts the label one depth above the sprite.
		if( priority < 0 && target != null)
			priority = target.depth;
		setPriority(priority);
	
		// Removes any UIImageButton, leaving sprite changes to UpdateImage.
		UIImageButton imgbtn = this.gameObject.GetComponent<UIImageButton>();
		if( imgbtn != null)
			UnityEngine.Object.Destroy(imgbtn);
		nowColor = normalColor;
		// This redraws only if the collider was disabled, because the setter skips unchanged
		// values.
		isEnabled = true;
	}
	
	void OnClick()
	{
		SoundPlayer.playSoundSE( SoundDefine.SE.SE_CMN_MENU_ON, false, false, false);
		// This checks the component's enabled flag, not isEnabled. The sound plays even when no
		// callback runs.
		if( enabled){
			callBackEvent.callback();
			transform.parent.SendMessage("setClickButtonId", buttonId, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnHover(bool isOver)
	{
		if( isEnabled && target != null){
			nowColor = isOver ? hoverColor : normalColor;
			UpdateImage();
		}
	}
	
	public void setButtonCallBackEvent( string method, GameObject target = null)
	{
		if( string.IsNullOrEmpty(method)) return;
		if( target == null) target = this.gameObject;
		callBackEvent.set(target, method);
	}
	
	public Vector2 getSize()
	{
		if( bCollider == null){
			bCollider = this.gameObject.GetComponent<BoxCollider>();
			if( bCollider == null) return new Vector2( 0,0);
		}
		return new Vector2( bCollider.size.x, bCollider.size.y);
	}
	
	public void setTextSize(int size)
	{
		if( size <= 0) return;
		if( label == null) return;
		label.fontSize = size;
	}
	
	public void setText(string text)
	{
		if( label == null) return;
		label.text = text;
	}
	
	public void setButtonId( int _id)
	{
		buttonId = _id;
	}
	
	public void setPriority( int prio)
	{
		priority = prio;
		if( target != null)
			target.depth = priority;
		if( label != null)
			label.depth  = priority + 1;
	}
	
	public void setButtonType( ButtonType type)
	{
		bType = type;
		refreshButtonImage();
	}
	
	private void refreshButtonImage()
	{
		if( target == null) return;
		// Label outlines become black for every type except White, whose label effect is left
		// untouched.
		Color col = Color.black;
		switch(bType){
		case ButtonType.Blue:
			normalSprite = "btn_01b";
			break;
		case ButtonType.Red:
			normalSprite = "btn_01r";
			break;
		case ButtonType.Orange:
			normalSprite = "btn_01o";
			break;
		case ButtonType.White:
			normalSprite = "btn_02";
			col = OUT_WHITE;
			break;
		case ButtonType.squarered:
			normalSprite = "btn_06";
			break;
		}
		if( label != null && bType != ButtonType.White){
			if( label.effectStyle != UILabel.Effect.Outline)
				label.effectStyle = UILabel.Effect.Outline;
			label.effectColor = col;
		}
		UpdateImage();
	}

	private void UpdateImage()
	{
		if( target == null) return;
		// Disabled buttons switch to the grey sprite, except White and squarered, which keep their
		// normal sprite. In every case the hover tint is dropped.
		if( isEnabled){
			target.spriteName = normalSprite;
			target.color = nowColor;
		}else{
			nowColor = normalColor;
			if( bType != ButtonType.White && bType != ButtonType.squarered)
			{
				target.spriteName = disabledSprite;
			}
			target.color = normalColor;
		}
		// MakePixelPerfect resets the sprite to its native size. A positive viewWidth or
		// viewHeight then overrides that axis.
		target.MakePixelPerfect();
		if( viewWidth > 0 )
			target.width = viewWidth;
		if(viewHeight > 0)
			target.height = viewHeight;

		if( bCollider != null){
			bCollider.size = getSize();
		}
	}
}
