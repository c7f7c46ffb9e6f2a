/*
 * Back button that either sends a configured message to a target object or fades to a named scene;
 * the Escape key fires it too. Only the first instance is kept. After each setting change,
 * checkBackSetting decides whether the button is usable, which needs fActive plus an event name or
 * a scene name. It then toggles the button's enabled state when fVisible is set, or else activates
 * or deactivates the whole object.
 */
using UnityEngine;

[System.Serializable]
public class	SubHeaderBackButton		: MonoBehaviour {
	//--
	public	string		backSceneName;
	public	GameObject	interuptEventTarget;
	public	string		interuptEventName;

	private	UIButton	cButton;
	private	bool		fVisible;

	//============================================
	[SerializeField] private bool	fActive = true;

	private static SubHeaderBackButton	instance = null;
	public static SubHeaderBackButton	Instance
	{
		get{ return instance; }
	}
	public bool IsLocked{get;set;}

	//------------------------------------------
	//mono関連
	void	Awake()
	{
		if (instance == null) {
			//Cache
			instance = this;
		}
		
		if (instance != this) {
			Destroy(gameObject);
			return;
		}
		cButton = gameObject.GetComponent<UIButton> ();
		checkBackSetting ();
	}

	void Start()
	{
		IsLocked = false;
	}

	// Update is called once per frame
	void	Update ()
	{
		if( !fActive) {
			return;
		}

		// OnClick sets IsLocked, so later Escape presses are ignored until the lock is cleared;
		// Start clears it.
		if (Input.GetKeyUp(KeyCode.Escape)&&!IsLocked)
			OnClick();
	}

	void	OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	//------------------------------------------------
	void	OnPress()
	{
		Debug.Log ("press!!!!!");

		GameObject target = GameObject.Find ("MainFooter");
		if (target != null) {
			SceneTransit.SetFooterCollider (target, false);
		}
	}

	void	OnClick ()
	{
		SoundPlayer.playSoundSE (SoundDefine.SE.SE_028);
		IsLocked = true;

		// Turns off the colliders under the UI root so that no further input reaches the UI before
		// the back action runs.
		GameObject target = GameObject.Find ("UI Root");
		if (target != null) {
			SceneTransit.SetAllCollider (target, false);
		}

		
		BackScene ();
	}

	//=================================================

	public	void	BackScene()
	{
		// An event name takes precedence over a scene name, and with neither set nothing happens.
		// An unset target defaults to this object, and a target with no receiving method is not
		// treated as an error.
		if( interuptEventName != null && !interuptEventName.Equals(string.Empty)) {
			if( interuptEventTarget == null) {
				interuptEventTarget = gameObject;
			}
			Log.i ("BackScene: Interupt " + interuptEventTarget.name + "." + interuptEventName);
			interuptEventTarget.SendMessage (interuptEventName, SendMessageOptions.DontRequireReceiver);
		} else	if( backSceneName != null && !backSceneName.Equals(string.Empty)) {
			//設定されていれば指定シーンに飛ぶ
			Log.i ("BackScene: Scene => " + backSceneName);
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel (backSceneName, ConstManager.FADE_INOUT_SPD);
		}
	}

	public	void	setInteruptBackScene(string method, GameObject target=null)
	{
		// A null target makes the event go to this button's own object.
		interuptEventName = method;
		interuptEventTarget = target;
		checkBackSetting ();
	}

	public	void	setBackScene(string scene)
	{
		backSceneName = scene;
		checkBackSetting ();
	}

	public	void	checkBackSetting()
	{
		//有効判定
		bool	fSw = true;
		if( !fActive) {
			fSw = false;
		} else if ((interuptEventName != null && !interuptEventName.Equals(string.Empty)) ||
		    (backSceneName != null && !backSceneName.Equals(string.Empty))) {
			fSw = true;
		} else {
			fSw = false;
		}
		// Without fVisible the object itself is deactivated, which stops its Update, so Escape is
		// no longer handled.
		if( cButton != null && fVisible) {
			cButton.isEnabled = fSw;
		} else {
			gameObject.SetActive (fSw);
		}
	}

	public	void	setActive(bool flag, bool visible=false)
	{
		fActive = flag;
		fVisible = visible;
		checkBackSetting ();
	}
}
