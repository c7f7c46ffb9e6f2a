/*
 * Plays a game-over effect as a small step machine driven from Update. After half a second it
 * starts every child character animation, stops the background music and plays a sound effect. It
 * then waits until no character is still playing, plays the tips display, waits for that to end
 * and holds for two more seconds before going idle. One instance is kept in a static field: it is
 * loaded from a prefab on first access, claimed in Awake and cleared on destroy. Callers poll
 * isPlaying to learn when the sequence has ended.
 */
using System;
using UnityEngine;

public class MapBtlEffGameOver : MonoBehaviour
{
	private const float WAIT_START_TIME = 0.5f;

	private const float WAIT_NEXT_TIME = 2f;

	private MapBtlEffGameOverChar[] chars;

	private MapBtlEffGameOverTips tips;

	public MapBtlEffGameOverTips.TipsType tipsType;

	[SerializeField]
	private UITexture texFade;

	private float waitTime;

	/// <summary>
	/// -1 means idle and 0 to 3 are the steps of the sequence; initialize sets it to 0 and step 3
	/// sets it back to -1.
	/// </summary>
	private int execStep = -1;

	private static MapBtlEffGameOver instance = null;

	public static MapBtlEffGameOver Instance
	{
		get
		{
			return MapBtlEffGameOver.createInstance();
		}
	}

	public static MapBtlEffGameOver createInstance()
	{
		// A prefab is loaded only when no instance is registered; if the load or the component
		// lookup yields null, the instance stays null and null is returned.
		if (MapBtlEffGameOver.instance == null)
		{
			GameObject gameObject = MyUtils.loadResourcePrefab("MapBtlCommon/MapBtlEffGameOver", "Prefab");
			if (gameObject != null)
			{
				MapBtlEffGameOver.instance = gameObject.GetComponent<MapBtlEffGameOver>();
			}
		}
		return MapBtlEffGameOver.instance;
	}

	public static void deleteInstance()
	{
		if (MapBtlEffGameOver.instance != null)
		{
			UnityEngine.Object.Destroy(MapBtlEffGameOver.instance.gameObject);
			MapBtlEffGameOver.instance = null;
		}
	}

	private void Awake()
	{
		// The first object to wake claims the static slot, and any later copy destroys itself, so
		// only one effect exists at a time.
		if (MapBtlEffGameOver.instance == null)
		{
			MapBtlEffGameOver.instance = this;
		}
		if (MapBtlEffGameOver.instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// The panel is given depth 99 so the effect draws above panels with a lower depth.
		UIPanel uIPanel = base.gameObject.AddComponent<UIPanel>();
		if (uIPanel != null)
		{
			uIPanel.depth = 99;
		}
		this.chars = base.gameObject.GetComponentsInChildren<MapBtlEffGameOverChar>();
		this.tips = base.gameObject.GetComponentInChildren<MapBtlEffGameOverTips>();
	}

	private void OnDestroy()
	{
		if (MapBtlEffGameOver.instance == this)
		{
			MapBtlEffGameOver.instance = null;
		}
	}

	private void Start()
	{
		if (this.texFade != null)
		{
			// The fade texture is sized to 1.5 times the UI screen so it covers it with margin,
			// e.g. 960x640 becomes 1440x960.
			Vector2 uIScreenSize = MapUIViewPoint.getUIScreenSize();
			uIScreenSize *= 1.5f;
			this.texFade.width = Mathf.CeilToInt(uIScreenSize.x);
			this.texFade.height = Mathf.CeilToInt(uIScreenSize.y);
		}
		// The sequence starts automatically as soon as the object becomes live.
		this.initialize();
	}

	private void Update()
	{
		switch (this.execStep)
		{
		case 0:
			this.waitTime += Time.deltaTime;
			if (this.waitTime >= WAIT_START_TIME)
			{
				if (this.chars != null)
				{
					foreach (MapBtlEffGameOverChar mapBtlEffGameOverChar in this.chars)
					{
						if (!(mapBtlEffGameOverChar == null))
						{
							mapBtlEffGameOverChar.play();
						}
					}
				}
				SoundPlayer.stopBGM();
				SoundPlayer.playSoundSE(SoundDefine.SE.SE_060, false, false, false);
				this.execStep++;
			}
			break;
		case 1:
		{
			// flag stays true only when no non-null character is still playing.
			bool flag = true;
			foreach (MapBtlEffGameOverChar mapBtlEffGameOverChar2 in this.chars)
			{
				if (!(mapBtlEffGameOverChar2 == null))
				{
					if (mapBtlEffGameOverChar2.isPlaying())
					{
						flag = false;
						break;
					}
				}
			}
			if (flag)
			{
				this.tips.play(this.tipsType);
				this.execStep++;
			}
			break;
		}
		case 2:
			if (!this.tips.isPlaying())
			{
				// The timer is reset here so step 3 measures its two seconds from the end of the
				// tips.
				this.waitTime = 0f;
				this.execStep++;
			}
			break;
		case 3:
			this.waitTime += Time.deltaTime;
			if (this.waitTime >= WAIT_NEXT_TIME)
			{
				this.execStep = -1;
			}
			break;
		}
	}

	/// <summary>
	/// Restarts the sequence from step 0 and resets the tips, so the effect can be replayed.
	/// </summary>
	public void initialize()
	{
		if (this.tips != null)
		{
			this.tips.initialize();
		}
		this.waitTime = 0f;
		this.execStep = 0;
	}

	public bool isPlaying()
	{
		return this.execStep >= 0;
	}
}
