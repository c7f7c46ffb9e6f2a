/*
 * Plays a win banner by sequencing child animations from a phase machine keyed by strings and
 * advanced each Update. Play starts the chain, in which the ribbon, emblem, text and ring each get
 * Play called in turn with timed waits between them. After that a looping sparkle cross-fade
 * starts and, after a final hold, the phase reaches end. Callers create the effect with
 * createInstance, call Play, poll GetPhase until it reads end, then call Exit to destroy it. The
 * sparkle keeps running after end until Exit.
 */
using System;
using UnityEngine;

public class WinEffect : MonoBehaviour
{
	/// <summary>
	/// If the prefab lacks any of these named children, Find returns null and the chained
	/// GetComponent call throws. The phase starts at end, so the effect stays idle with sparkles
	/// hidden until Play.
	/// </summary>
	private void Awake()
	{
		this.cRibbonBase = base.gameObject.transform.Find("RibbonBase").GetComponent<RibbonBase>();
		this.cWinEmblem = base.gameObject.transform.Find("WinEmblem").GetComponent<WinEmblem>();
		this.cWinString = base.gameObject.transform.Find("WinString").GetComponent<WinString>();
		this.cWinRing = base.gameObject.transform.Find("Ring").GetComponent<WinRing>();
		this.goKira = base.gameObject.transform.Find("Kira").gameObject;
		this.cKira = new UI2DSprite[2];
		this.cKira[0] = this.goKira.transform.Find("1").GetComponent<UI2DSprite>();
		this.cKira[0].alpha = 0f;
		this.cKira[1] = this.goKira.transform.Find("2").GetComponent<UI2DSprite>();
		this.cKira[1].alpha = 0f;
		this.goKira.SetActive(false);
		this.phase = "end";
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.isKira)
		{
			this.kiraTime += Time.deltaTime;
			// Cross-fades the two sparkle sprites over KIRA_EFFECT_TIME; at kiraTime 0.25, sprite
			// 0 has alpha 0.25 and sprite 1 has 0.75, and the pairing reverses each time the timer
			// wraps.
			if (!this.kiraTurn)
			{
				float value = this.kiraTime / KIRA_EFFECT_TIME;
				this.cKira[0].alpha = value;
				this.cKira[1].alpha = 1f - value;
			}
			else
			{
				float value2 = this.kiraTime / KIRA_EFFECT_TIME;
				this.cKira[0].alpha = 1f - value2;
				this.cKira[1].alpha = value2;
			}
			if (KIRA_EFFECT_TIME <= this.kiraTime)
			{
				this.kiraTime = 0f;
				this.kiraTurn = (!this.kiraTurn);
			}
		}
		this.ProcPhase();
	}

	public static WinEffect createInstance()
	{
		GameObject gameObject = MyUtils.loadResourcePrefab("Btl/WinEffect", "Prefab");
		// Returns null when the prefab cannot be loaded, so callers must check the result before
		// calling Play.
		if (gameObject == null)
		{
			return null;
		}
		gameObject.transform.parent = GameObject.Find("UI Root").transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		return gameObject.GetComponent<WinEffect>();
	}

	public string GetPhase()
	{
		return this.phase;
	}

	public void Play()
	{
		this.phase = "init";
	}

	public void Exit()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Each *_init phase lasts exactly one frame, calling a child's Play and zeroing the timer, and
	/// the phase after it waits its delay. Because WAIT_TIME and WIN_EMBLEM_WAIT_TIME are zero,
	/// those waits clear on their first frame. So the emblem starts at least 0.1s after the ribbon,
	/// the text a few frames later, and the ring 0.25s after the text.
	/// </summary>
	private void ProcPhase()
	{
		if (this.phase == "init")
		{
			this.isKira = false;
			this.waitTime = 0f;
			this.phase = "wait";
		}
		else if (this.phase == "wait")
		{
			this.waitTime += Time.deltaTime;
			if (WAIT_TIME <= this.waitTime)
			{
				this.phase = "ribbon_base_init";
			}
		}
		else if (this.phase == "ribbon_base_init")
		{
			this.cRibbonBase.Play();
			this.waitTime = 0f;
			this.phase = "ribbon_base";
		}
		else if (this.phase == "ribbon_base")
		{
			this.waitTime += Time.deltaTime;
			if (RIBBON_BASE_WAIT_TIME <= this.waitTime)
			{
				this.phase = "win_emblem_init";
			}
		}
		else if (this.phase == "win_emblem_init")
		{
			this.cWinEmblem.Play();
			this.waitTime = 0f;
			this.phase = "win_emblem";
		}
		else if (this.phase == "win_emblem")
		{
			this.waitTime += Time.deltaTime;
			if (WIN_EMBLEM_WAIT_TIME <= this.waitTime)
			{
				this.phase = "win_string_init";
			}
		}
		else if (this.phase == "win_string_init")
		{
			this.cWinString.Play();
			this.waitTime = 0f;
			this.phase = "win_string";
		}
		else if (this.phase == "win_string")
		{
			this.waitTime += Time.deltaTime;
			if (WIN_STRING_WAIT_TIME <= this.waitTime)
			{
				this.phase = "win_ring_init";
			}
		}
		else if (this.phase == "win_ring_init")
		{
			this.cWinRing.Play();
			this.waitTime = 0f;
			this.phase = "win_ring";
		}
		else if (this.phase == "win_ring")
		{
			this.waitTime += Time.deltaTime;
			if (WIN_RING_WAIT_TIME <= this.waitTime)
			{
				// Sparkles begin 0.5s after the ring, and end follows 2s later; the timer is
				// zeroed here because end_wait has no init phase of its own.
				this.goKira.SetActive(true);
				this.isKira = true;
				this.kiraTurn = false;
				this.kiraTime = 0f;
				this.waitTime = 0f;
				this.phase = "end_wait";
			}
		}
		else if (this.phase == "end_wait")
		{
			this.waitTime += Time.deltaTime;
			if (END_WAIT_TIME <= this.waitTime)
			{
				this.phase = "end";
			}
		}
	}

	/// <summary>
	/// ProcPhase uses literal strings, so these values must match them exactly for anything
	/// comparing the result of GetPhase.
	/// </summary>
	public const string PHASE_INIT = "init";

	public const string PHASE_WAIT = "wait";

	public const string PHASE_RIBBON_BASE_INIT = "ribbon_base_init";

	public const string PHASE_RIBBON_BASE = "ribbon_base";

	public const string PHASE_WIN_EMBLEM_INIT = "win_emblem_init";

	public const string PHASE_WIN_EMBLEM = "win_emblem";

	public const string PHASE_WIN_STRING_INIT = "win_string_init";

	public const string PHASE_WIN_STRING = "win_string";

	public const string PHASE_WIN_RING_INIT = "win_ring_init";

	public const string PHASE_WIN_RING = "win_ring";

	public const string PHASE_END_WAIT = "end_wait";

	public const string PHASE_END = "end";

	private const float WAIT_TIME = 0f;

	private const float RIBBON_BASE_WAIT_TIME = 0.1f;

	private const float WIN_EMBLEM_WAIT_TIME = 0f;

	private const float WIN_STRING_WAIT_TIME = 0.25f;

	private const float WIN_RING_WAIT_TIME = 0.5f;

	private const float END_WAIT_TIME = 2f;

	private const float KIRA_EFFECT_TIME = 1f;

	private GameObject goKira;

	private RibbonBase cRibbonBase;

	private WinEmblem cWinEmblem;

	private WinString cWinString;

	private WinRing cWinRing;

	private UI2DSprite[] cKira;

	private string phase;

	private float waitTime;

	private bool isKira;

	private float kiraTime;

	private bool kiraTurn;
}
