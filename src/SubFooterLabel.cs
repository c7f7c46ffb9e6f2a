/*
 * Scrolls a label right to left across the screen after a pause, and loops it back to the right
 * edge once it has passed the left one. checkScroll runs on Start and on each setText; it resets
 * the position and timing and sets the fScroll flag that SubFooter reads to show or hide itself.
 */
using UnityEngine;

public class	SubFooterLabel	: MonoBehaviour
{
	private const float	SCROLL_WAIT_TIME = 2.0f;

	//==============================================
	private Transform	gObjTrans;
	private	UILabel		uiLabel;
	public	bool		fScroll{get; private set;}
	private float		startX;
	private float		endX;
	private	float		addX;

	private	float		waitTime;

	void	Awake ()
	{
		if( gObjTrans == null) {
			gObjTrans = gameObject.transform;
		}
		if( uiLabel == null) {
			uiLabel = gameObject.GetComponent<UILabel> ();
		}
		fScroll = false;
	}

	void	Start ()
	{
		checkScroll ();
	}

	void	Update()
	{
		if( fScroll == false) {
			return;
		}

		// Waits SCROLL_WAIT_TIME seconds after each checkScroll before moving.
		if (waitTime > 0) {
			waitTime -= Time.deltaTime;
			if( waitTime > 0) {
				return;
			}
			waitTime = 0;
		}
		Vector3		v = gObjTrans.localPosition;
		// Once the text is past the left edge, it jumps back to just off the right edge.
		if (v.x < endX) {
			v.x = startX;
		}

		v.x += addX * Time.deltaTime;
		gObjTrans.localPosition = v;
	}

	public	void		setText(string text)
	{
		if (uiLabel == null) {
			uiLabel = gameObject.GetComponent<UILabel> ();
		}
		uiLabel.text = text;
		checkScroll ();
	}

	public	void		checkScroll()
	{
		if( uiLabel == null) {
			return;
		}
		if (gObjTrans == null) {
			gObjTrans = gameObject.transform;
		}
		if( string.IsNullOrEmpty( uiLabel.text)) {
			uiLabel.enabled = false;
			fScroll = false;
			return;
		}

		Vector2		size = MapUIViewPoint.getUIScreenSize();
		var		maxX = (int)size.x;

		Vector3		v = gObjTrans.localPosition;
		// A label wider than the screen starts with its left edge at the screen's left, e.g. width
		// 800 on a 640 screen gives x = 80; narrower labels start centred.
		if (maxX < uiLabel.width) {
			v.x = (uiLabel.width - maxX) * 0.5f;
		} else {
			v.x = 0;
		}
		gObjTrans.localPosition = v;

		waitTime = SCROLL_WAIT_TIME;
		// Start and end lie half a screen plus half a label width to each side, so the text is
		// fully out of view at both ends; addX moves it 100 units per second to the left.
		startX = (maxX + uiLabel.width) * 0.5f;
		endX = -((maxX + uiLabel.width) * 0.5f);
		addX = -100f;
		uiLabel.enabled = true;
		fScroll = true;
	}
}
