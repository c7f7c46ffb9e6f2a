/*
 * Runs the map screen's menu panels as modes, each opened and closed by a step function that
 * Update calls once per frame. A step returns itself to keep running or null when done; once it
 * finishes with nextMode set, Update opens that mode. pushMode and popMode keep a stack of earlier
 * modes. While IsSyncWait is true a requested mode is held in syncMode until the flag is cleared.
 * Buttons found among the children in Awake are indexed by their UiNo.
 */
using UnityEngine;
using System.Collections.Generic;


public class MapUIMenuPanel : SingletonMonoBehaviour<MapUIMenuPanel>
{
	/// <summary>
	/// Aliases share values (Roulette is BlackOut, MainMenu is FlickOn, EventAdv is Adv), and
	/// openMode's fade test depends on this order, None 0 through BlackNot 6.
	/// </summary>
	public enum Mode : byte
	{
		None,
		
		Default,
		RouletteOff,
		
		
		BlackOut,
		Roulette = BlackOut,
		
		FlickOn,
		MainMenu = FlickOn,
		Adv,
		EventAdv = Adv,
		
		BlackNot,
	}
	
	protected MapUIFadeManager uiFadeMgr;
	

	private MapMenuObject[] mObjList;
	

	
	public delegate FunctionExecutePanel FunctionExecutePanel();
	
	protected FunctionExecutePanel funcExecutePanel;
	/// <summary>
	/// Step reached by the running step function; changeStatus resets it to 0 only when a different
	/// function is set.
	/// </summary>
	protected int execStep;

	
	private Mode viewMode;
	private Mode nextMode;
	/// <summary>
	/// Mode held back while IsSyncWait is true; None when nothing waits.
	/// </summary>
	private Mode syncMode;
	
	private List<Mode> modeList;
	
	private bool syncOpenWait;
	public bool IsSyncWait
	{
		get { return syncOpenWait; }
		// Clearing the flag opens any mode that was held while it was set.
		set
		{
			syncOpenWait = value;
			if (syncOpenWait == false && syncMode != Mode.None)
			{
				openMode(syncMode);
			}
		}
	}
	
	
	public virtual void Awake()
	{
		// A second panel removes its own component and leaves the existing instance in place.
		if (SingletonMonoBehaviour<MapUIMenuPanel>.Instance != this)
		{
			Destroy (this);
			return;
		}
		
		uiFadeMgr = MapUIFadeManager.Instance;
		funcExecutePanel = null;
		
		// Slots are indexed by MapMenuObject.UiNo; a child numbered outside 0 to 16 is ignored,
		// and with duplicate numbers the last one found wins.
		int arrayNum = 17;
		if (arrayNum > 0)
		{
			mObjList = new MapMenuObject[arrayNum];
			for (int i=0; i<arrayNum; i++)
			{
				mObjList[i] = null;
			}

			MapMenuObject[] pObjList = this.gameObject.GetComponentsInChildren<MapMenuObject>();
			if (pObjList != null)
			{
				foreach (MapMenuObject pObj in pObjList)
				{
					int iNo = (int)pObj.getNo();
					if (iNo >= 0 && iNo < arrayNum)
					{
						mObjList[iNo] = pObj;
					}
				}
				pObjList = null;
			}
		}
		
		viewMode = Mode.Default;
		nextMode = Mode.None;
		syncMode = Mode.None;
		modeList = new List<Mode>();
		syncOpenWait = false;
	}
	

	private void Start()
	{}
	
	private void Update()
	{
		if (funcExecutePanel == null)
		{
			return;
		}
		
		// The step's return value replaces it, so a step ends the transition by returning null.
		funcExecutePanel = funcExecutePanel();
		
		// A mode queued by pushMode, popMode or closeMode opens only after the running step
		// finishes.
		if (funcExecutePanel == null && nextMode != Mode.None)
		{
			openMode(nextMode);
		}
	}
	
	protected override void OnDestroy()
	{
		if (modeList != null)
		{
			modeList.Clear();
			modeList = null;
		}
		base.OnDestroy ();
	}
	

	public bool isExecute()
	{
		return funcExecutePanel != null;
	}
	
	private void changeStatus(FunctionExecutePanel func)
	{
		// Setting the function already running keeps its execStep, so the step is not restarted.
		if (funcExecutePanel == func)
		{
			return;
		}
		
		funcExecutePanel = func;
		execStep = 0;
	}
	

	
	public MapMenuObject getObject(MapMenuObject.UiNo mNo)
	{
		if (mNo == MapMenuObject.UiNo.None)
		{
			return null;
		}
		
		if (mObjList == null)
		{
			return null;
		}
		
		// The UiNo value must be below 17, the size set in Awake.
		return mObjList[(int)(mNo)];
	}
	

	public Mode getMode()
	{
		// While waiting, report the held mode (None if nothing is held) rather than the shown one.
		if (syncOpenWait)
		{
			return syncMode;
		}
		
		return viewMode;
	}
	
	public Mode getNextMode()
	{
		return nextMode;
	}
	
	

	public void pushMode(Mode mode)
	{
		if (viewMode == mode)
		{
			return;
		}
		Log.i("pushMode:" + viewMode + "=>" + mode);
		
		if (modeList != null)
		{
			modeList.Add(viewMode);
		}
		
		// If the current mode has a close step, the new mode waits in nextMode until Update sees
		// that step finish; otherwise it opens now.
		if (closeMode())
		{
			nextMode = mode;
		}
		else
		{
			openMode(mode);
		}
		Log.i("count=" + modeList.Count);
	}
	
	public void popMode()
	{
		// closeMode queues Default, which is then replaced by the popped mode, or by None when the
		// stack is empty.
		closeMode();
		
		Mode mode = Mode.None;
		if (modeList != null && modeList.Count > 0)
		{
			int maxCount = modeList.Count - 1;
			mode = modeList[maxCount];
			modeList.RemoveAt(maxCount);
		}
		nextMode = mode;
		Log.i("popMode:" + mode + ", count=" + modeList.Count);
	}
	

	private bool openMode(Mode mode)
	{
		if (viewMode == mode)
		{
			return false;
		}

		// While opening is held, only remember the mode; setting IsSyncWait to false opens it
		// later.
		if (syncOpenWait)
		{
			syncMode = mode;
			nextMode = Mode.None;
			return false;
		}
		
		viewMode = mode;
		nextMode = Mode.None;
		syncMode = Mode.None;
		
		// Only BlackOut, FlickOn and Adv (values 3 to 5) skip the immediate fade-in; None,
		// Default, RouletteOff and BlackNot clear the forward fade at once.
		if (mode < Mode.BlackOut || Mode.Adv < mode)
		{
			uiFadeMgr.fadeIn(0.0f, MapUIFadeManager.FadeRenderLayer.Forward);
		}
		
		uiFadeMgr.setEnableTouch (true);

		switch (viewMode)
		{
		case Mode.RouletteOff:
			changeStatus (funcRouletteOffOpen);
			break;
		case Mode.BlackOut:
			changeStatus (funcRouletteOpen);
			break;
		case Mode.FlickOn:
			changeStatus (funcMainMenuOpen);
			break;
		case Mode.Adv:
			changeStatus (funcAdvOpen);
			break;
		}
		// True when a step is running afterwards; Default, None and BlackNot start none.
		return funcExecutePanel != null;
	}
	
	private bool closeMode()
	{
		switch (viewMode)
		{
		case Mode.RouletteOff:
			changeStatus (funcRouletteOffClose);
			break;
		case Mode.BlackOut:
			changeStatus (funcRouletteClose);
			break;
		case Mode.FlickOn:
			changeStatus (funcMainMenuClose);
			break;
		case Mode.Adv:
			changeStatus (funcAdvClose);
			break;
		}
		// Default is queued as the mode to show after closing; pushMode and popMode overwrite it.
		viewMode = Mode.None;
		nextMode = Mode.Default;
		syncMode = Mode.None;
		return funcExecutePanel != null;
	}
	
	
	public void OnEvClick(MapMenuObject tObj)
	{
		if (tObj == null)
		{
			return;
		}
		
		// Clicks are ignored while any open or close step runs.
		if (funcExecutePanel != null)
		{
			return;
		}
		
		MapMenuObject.UiNo uiNo = tObj.getNo();
		
		switch (uiNo)
		{
		case MapMenuObject.UiNo.ViewRoulette:
			// IsSyncWait is set right after, so when the close step ends Update's openMode stores
			// the popped mode in syncMode instead of showing it.
			popMode();
			IsSyncWait = true;
			break;
		case MapMenuObject.UiNo.HideRoulette:
			pushMode(Mode.RouletteOff);
			break;
		case MapMenuObject.UiNo.ViewMenu:
			pushMode(Mode.FlickOn);
			break;
		}
	}
	
	public void setButtonActive(bool flag)
	{
		if (mObjList == null)
		{
			return;
		}
		
		foreach (MapMenuObject pObj in mObjList)
		{
			if (pObj == null)
			{
				continue;
			}
			pObj.setEnableTouch(flag);
		}
	}
	
	

	
	private FunctionExecutePanel funcRouletteOffOpen()
	{
		MapMenuObject pMenuObj = getObject(MapMenuObject.UiNo.ViewRoulette);
		if (pMenuObj == null)
		{
			return null;
		}
		
		// Step 0 starts the slide with the collider off so the button can't be touched while
		// moving; step 1 waits for the slide to stop, then enables touch.
		switch (execStep)
		{
		case 0:
			pMenuObj.slideIn();
			pMenuObj.setEnableCollider(false);
			execStep++;
			break;
		case 1:
			if (pMenuObj.isMoving() == false)
			{
				pMenuObj.setEnableCollider(true);
				return null;
			}
			break;
		}
		return funcRouletteOffOpen;
	}
	

	private FunctionExecutePanel funcRouletteOffClose()
	{
		MapMenuObject pMenuObj = getObject(MapMenuObject.UiNo.ViewRoulette);
		if (pMenuObj == null)
		{
			return null;
		}
		
		switch (execStep)
		{
		case 0:
			pMenuObj.setEnableCollider(false);	
			pMenuObj.slideOut();
			execStep++;
			break;
		case 1:
			if (pMenuObj.isMoving() == false)
			{
				return null;
			}
			break;
		}
		return funcRouletteOffClose;
	}
	

	private FunctionExecutePanel funcRouletteOpen()
	{
		MapMenuObject pMenuObj = getObject(MapMenuObject.UiNo.Roulette);
		if (pMenuObj == null)
		{
			return null;
		}
		
		switch (execStep)
		{
		case 0:
			// Step 0 waits while background music is loading, then starts a black fade on the back
			// layer as the roulette slides in.
			if (SoundPlayer.bgmPlayer != null && SoundPlayer.bgmPlayer.isLoading())
			{
				break;
			}
			uiFadeMgr.fadeOut(0.0f, 0.0f, 0.5f, Color.black, MapUIFadeManager.FadeRenderLayer.Back);
			pMenuObj.slideIn();
			pMenuObj.setEnableCollider(false);
			execStep++;
			break;
		case 1:
			// Once on screen the roulette takes touches, the fade layer stops taking them and
			// active skills are unlocked.
			if (pMenuObj.isScreenIn())
			{
				pMenuObj.setEnableCollider(true);
				uiFadeMgr.setEnableTouch(false);
				MapSkillManager.Instance.fLockActiveSkill = false;
				return null;
			}
			break;
		}
		return funcRouletteOpen;
	}
	
	private FunctionExecutePanel funcRouletteClose()
	{
		MapMenuObject pMenuObj = getObject(MapMenuObject.UiNo.Roulette);
		if (pMenuObj == null)
		{
			return null;
		}
		
		switch (execStep)
		{
		case 0:
			// Skills are locked before the roulette leaves and stay locked until funcRouletteOpen
			// finishes again.
			MapSkillManager.Instance.fLockActiveSkill = true;
			pMenuObj.setEnableCollider(false);
			pMenuObj.slideOut();
			execStep++;
			break;
		case 1:
			if (pMenuObj.isScreenOut())
			{
				return null;
			}
			break;
		}
		return funcRouletteClose;
	}
	
	private FunctionExecutePanel funcMainMenuOpen()
	{
		MapMenuObject pMenuObj = getObject(MapMenuObject.UiNo.Menu);
		if (pMenuObj == null)
		{
			return null;
		}
		
		switch (execStep)
		{
		case 0:
			uiFadeMgr.fadeOut(0.0f, 0.0f, 0.5f, Color.black, MapUIFadeManager.FadeRenderLayer.Forward);
			pMenuObj.slideIn();
			execStep++;
			break;
		case 1:
			if (pMenuObj.isMoving() == false)
			{
				return null;
			}
			break;
		}
		return funcMainMenuOpen;
	}
	
	private FunctionExecutePanel funcMainMenuClose()
	{
		MapMenuObject pMenuObj = getObject(MapMenuObject.UiNo.Menu);
		if (pMenuObj == null)
		{
			return null;
		}
		
		switch (execStep)
		{
		case 0:
			pMenuObj.slideOut();
			execStep++;
			break;
		case 1:
			if (pMenuObj.isMoving() == false)
			{
				return null;
			}
			break;
		}
		return funcMainMenuClose;
	}
	
	private FunctionExecutePanel funcAdvOpen()
	{
		// Adv steps finish in one frame; the opening and closing are left to MapAdvManager.
		SingletonMonoBehaviour<MapAdvManager>.Instance.open();
		return null;
	}
	
	private FunctionExecutePanel funcAdvClose()
	{
		SingletonMonoBehaviour<MapAdvManager>.Instance.close();
		return null;
	}
}
