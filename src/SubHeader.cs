/*
 * Places one sub header bar directly under the main header and forwards title and back button
 * changes. Awake caches the Background child and the SubHeaderTitle and removes any second copy.
 * Start positions the bar using the main header's height. getViewHeight relies on the transform
 * and widget that Start caches, so it needs Start to have run.
 */
using UnityEngine;

public class SubHeader : MonoBehaviour {

	//----------------------------------
	//内部データ

	private Transform	gObjTrans;
	private UIWidget	gObjWidget;

	public	float		mainHeaderOffset;

	private GameObject 	titleBar;
	private SubHeaderTitle 	headerTitle;


	//============================================
	private static SubHeader	instance = null;
	public static SubHeader	Instance
	{
		get{ return instance; }
	}
	//------------------------------------------
	//mono関連
	void	Awake()
	{
		titleBar = gameObject.transform.Find ("Background").gameObject;
		headerTitle = gameObject.GetComponentInChildren<SubHeaderTitle> ();

		if (instance == null) {
			//Cache
			instance = this;
		}
		
		if (instance != this) {
			Destroy(gameObject);
			return;
		}
	}

	void	OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	// Use this for initialization
	void	Start () {
		gObjTrans	= gameObject.transform;
		gObjWidget = gameObject.transform.Find ("Background").GetComponent<UIWidget> ();

		Vector2		size = MapUIViewPoint.getUIScreenSize ();
		var	oTarget = ObjectAccess.getMainHeader ();
		if (oTarget != null) {
			var	widget = oTarget.GetComponent<UIWidget>();
			if( widget != null) {
				// Y is measured from centre: the top edge at +height/2, minus the main header
				// height, half the bar height and the offset. Example: screen 960, main header 80,
				// bar 60 and offset 0 give 480 - 110 = 370.
				gObjTrans.localPosition = new Vector3 (0, (size.y * 0.5f) - (widget.height + (gObjWidget.height * 0.5f) + mainHeaderOffset), 0);
			}
		} else {
			gObjTrans.localPosition = new Vector3 (0, (size.y * 0.5f) - ( (gObjWidget.height * 0.5f) + mainHeaderOffset), 0);
		}
	}

	// Update is called once per frame
	void	Update () {
	}

	//====================================================
	//独自メソッド
	public	void	changeTitle(SubHeaderTitle.SubHeaderType hType)
	{
		if( headerTitle == null) {
			return;
		}
		headerTitle.changeTitle (hType);
	}
	public	void	changeTitle(string text)
	{
		if( headerTitle == null) {
			return;
		}
		headerTitle.changeTitle (text);
	}
	
	public	float	getViewHeight()
	{
		// Distance from the screen top to the bar's bottom edge, e.g. 480 - 370 + 30 = 140 for the
		// example above.
		return (MapUIViewPoint.getUIScreenSize().y * 0.5f) - gObjTrans.localPosition.y + (gObjWidget.height * 0.5f);
	}

	//------------------------------------------------------
	public void HideBackButton(bool hide = true,bool visible=false)
	{
		// hide makes the button inactive; visible keeps it on screen but disabled instead of
		// deactivating its object.
		if(SubHeaderBackButton.Instance!=null)
			SubHeaderBackButton.Instance.setActive(!hide,visible);
		
		// The title is shifted 60 units right, leaving room for the button, unless the button is
		// hidden and not kept visible.
		if (hide && !visible)
			titleBar.transform.localPosition = new Vector3(0f, 0f, 0f);
		else
			titleBar.transform.localPosition = new Vector3(60f, 0f, 0f);
	}
}
