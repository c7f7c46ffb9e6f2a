/*
 * Plays a reward sequence. It shows a bonus emblem, then for non-Normal bonuses it grows and fades
 * a stock-soul panel, plays a fire burst and spawns soul particles, with random fireworks the
 * whole time. Callers first use createInstance, then SetGetSoul and SetBonusType, then Play. The
 * first Update after Play reads that state in the "init" step. After that, ProcPhase moves through
 * the PHASE_* strings one step per frame, mostly on timers in waitTime. Callers poll IsEffectEnd
 * and GetPhase. Update runs the fire-effect and fireworks timers on their own, apart from the
 * phase chain.
 */
using UnityEngine;

public class GetStockSoulEffect : MonoBehaviour
{
	public enum BonusType
	{
		Normal,
		Hyper,
		Super
	}

	public const string PHASE_INIT = "init";

	public const string PHASE_EMBLEM_WAIT = "emblem_wait";

	public const string PHASE_STOCK_SOUL_IN_INIT = "stock_soul_in_init";

	public const string PHASE_STOCK_SOUL_IN = "stock_soul_in";

	public const string PHASE_STOCK_SOUL_OUT_INIT = "stock_soul_out_init";

	public const string PHASE_STOCK_SOUL_OUT = "stock_soul_out";

	public const string PHASE_SOUL_INIT = "soul_init";

	public const string PHASE_SOUL = "soul";

	public const string PHASE_END = "end";

	private const float EMBLEM_IN_TIME = 0.5f;

	private const float STOCK_SOUL_IN_TIME = 0.5f;

	private const float SOUL_INTERVAL = 0.1f;

	private const float FIRE_EFFECT_TIME = 1.5f;

	private GameObject goFireEffect;

	private GameObject goSBEmblem;

	private GameObject goHBEmblem;

	private GameObject goNBEmblem;

	private GameObject goStockSoul;

	private GameObject goSoulIcon;

	private GameObject goSoulGet;

	private GameObject goSoulValue;

	private CFX_ShurikenThreadFix bgEffect;

	private BonusEmblem cSBEmblem;

	private BonusEmblem cHBEmblem;

	private BonusEmblem cNBEmblem;

	private UI2DSprite cStockSoul;

	private UI2DSprite cStockSoulWhite;

	private UI2DSprite cSoulIcon;

	private UI2DSprite cSoulIconWhite;

	private UI2DSprite cSoulGet;

	private UI2DSprite cSoulGetWhite;

	private UILabel cSoulValue;

	private UILabel cSoulValueWhite;

	private string phase;

	private float waitTime;

	private bool isEffectEnd;

	private BonusType bonusType;

	/// <summary>
	/// Set when the fire burst starts in "stock_soul_out_init". Update then counts fireEffectWait
	/// until the burst stops.
	/// </summary>
	private bool isFireEffect;

	private float fireEffectWait;

	/// <summary>
	/// Length of the "soul" phase in seconds, set by SetGetSoul as count times SOUL_INTERVAL.
	/// </summary>
	private float soulMoveEndTime;

	private float soulMoveTime;

	private int getSoulCount;

	/// <summary>
	/// Turned on in "init". While on, Update spawns a firework every hanabiInterval seconds.
	/// </summary>
	private bool isHanabi;

	private float hanabiWait;

	private float hanabiInterval;

	/// <summary>
	/// Looks up every child by its hierarchy path, caches the components and hides them. Setting
	/// phase to "end" keeps ProcPhase idle until Play is called.
	/// </summary>
	private void Awake()
	{
		bgEffect = base.gameObject.transform.Find("BgEffect").GetComponent<CFX_ShurikenThreadFix>();
		bgEffect.enabled = false;
		goFireEffect = base.gameObject.transform.Find("SoulFire").gameObject;
		PlayFireEffect(false);
		goSBEmblem = base.gameObject.transform.Find("SBEmblem").gameObject;
		cSBEmblem = goSBEmblem.GetComponent<BonusEmblem>();
		goSBEmblem.SetActive(false);
		goHBEmblem = base.gameObject.transform.Find("HBEmblem").gameObject;
		cHBEmblem = goHBEmblem.GetComponent<BonusEmblem>();
		goHBEmblem.SetActive(false);
		goNBEmblem = base.gameObject.transform.Find("NBEmblem").gameObject;
		cNBEmblem = goNBEmblem.GetComponent<BonusEmblem>();
		goNBEmblem.SetActive(false);
		goStockSoul = base.gameObject.transform.Find("StockSoul").gameObject;
		cStockSoul = goStockSoul.GetComponent<UI2DSprite>();
		cStockSoulWhite = base.gameObject.transform.Find("StockSoul/White").GetComponent<UI2DSprite>();
		goStockSoul.SetActive(false);
		goSoulIcon = base.gameObject.transform.Find("SoulIcon").gameObject;
		cSoulIcon = goSoulIcon.GetComponent<UI2DSprite>();
		cSoulIconWhite = base.gameObject.transform.Find("SoulIcon/White").GetComponent<UI2DSprite>();
		goSoulIcon.SetActive(false);
		goSoulGet = base.gameObject.transform.Find("StockSoulGet").gameObject;
		cSoulGet = goSoulGet.GetComponent<UI2DSprite>();
		cSoulGetWhite = base.gameObject.transform.Find("StockSoulGet/White").GetComponent<UI2DSprite>();
		goSoulGet.SetActive(false);
		goSoulValue = base.gameObject.transform.Find("SoulValue").gameObject;
		cSoulValue = goSoulValue.GetComponent<UILabel>();
		cSoulValueWhite = base.gameObject.transform.Find("SoulValue/White").GetComponent<UILabel>();
		goSoulValue.SetActive(false);
		phase = "end";
		waitTime = 0f;
	}

	private void Start()
	{
	}

	private void Update()
	{
		// Emission stops after FIRE_EFFECT_TIME (1.5 s), or at once if the phase chain has already
		// reached "end". isEffectEnd turns true at 1.2 s, so callers are released slightly before
		// the fire stops.
		if (isFireEffect)
		{
			fireEffectWait += Time.deltaTime;
			if (1.2f <= fireEffectWait)
			{
				isEffectEnd = true;
			}
			if (FIRE_EFFECT_TIME <= fireEffectWait || phase == "end")
			{
				isEffectEnd = true;
				isFireEffect = false;
				PlayFireEffect(false);
			}
		}
		if (isHanabi)
		{
			hanabiWait += Time.deltaTime;
			if (hanabiInterval <= hanabiWait)
			{
				// Integer Random.Range excludes its maximum. The next interval is 200–499 ms, and
				// num works out to 1, 2 or 3, choosing one of the coloured prefabs.
				hanabiInterval = Random.Range(200, 500) / 1000f;
				int num = Random.Range(100, 400) / 100;
				GameObject gameObject = null;
				switch (num)
				{
				case 1:
					gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/WorldOpen/hanabi_b"));
					break;
				case 2:
					gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/WorldOpen/hanabi_g"));
					break;
				case 3:
					gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/WorldOpen/hanabi_p"));
					break;
				default:
					gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/WorldOpen/hanabi"));
					break;
				}
				gameObject.transform.parent = GameObject.Find("UI Root").transform;
				// A random point within a 300-unit sphere, raised by 100 and pushed to z 100 under
				// UI Root. For example, (50,-80,…) becomes (50,20,100).
				Vector3 vector = Random.insideUnitSphere * 300f;
				gameObject.transform.localPosition = new Vector3(vector.x, vector.y + 100f, 100f);
				hanabiWait = 0f;
			}
		}
		ProcPhase();
	}

	public static GetStockSoulEffect createInstance()
	{
		GameObject gameObject = MyUtils.loadResourcePrefab("Map/EffBonus/GetStockSoulEffect", "Prefab");
		if (gameObject == null)
		{
			return null;
		}
		// Assigning transform.parent keeps the world transform. The scale is reset afterwards so
		// the effect has unit scale relative to UI Root.
		gameObject.transform.parent = GameObject.Find("UI Root").transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		return gameObject.GetComponent<GetStockSoulEffect>();
	}

	public void Play()
	{
		phase = "init";
	}

	public string GetPhase()
	{
		return phase;
	}

	/// <summary>
	/// Must be called before Play's "init" step runs. That step writes the count into the label,
	/// and the count also fixes how long the "soul" phase lasts. For example, 12 gives
	/// soulMoveEndTime 1.2 s.
	/// </summary>
	public void SetGetSoul(int value)
	{
		getSoulCount = value;
		soulMoveEndTime = (float)value * SOUL_INTERVAL;
	}

	public void SetBonusType(BonusType type)
	{
		bonusType = type;
	}

	public bool IsEffectEnd()
	{
		return isEffectEnd;
	}

	/// <summary>
	/// Turns emission on or off on every legacy ParticleEmitter under the fire object. Null entries
	/// in the array are skipped.
	/// </summary>
	private void PlayFireEffect(bool play = true)
	{
		ParticleEmitter[] componentsInChildren = goFireEffect.GetComponentsInChildren<ParticleEmitter>();
		if (componentsInChildren == null)
		{
			return;
		}
		foreach (ParticleEmitter particleEmitter in componentsInChildren)
		{
			if (!(particleEmitter == null))
			{
				particleEmitter.emit = play;
			}
		}
	}

	private void ProcPhase()
	{
		// Runs once per Play. Only non-Normal bonuses enable the background effect; Normal
		// deactivates its object instead. Every path shows exactly one emblem that matches
		// bonusType.
		if (phase == "init")
		{
			isEffectEnd = false;
			if (bonusType != BonusType.Normal)
			{
				bgEffect.enabled = true;
			}
			else
			{
				bgEffect.transform.gameObject.SetActive(false);
			}
			if (bonusType == BonusType.Normal)
			{
				goNBEmblem.SetActive(true);
				cNBEmblem.Play();
			}
			else if (bonusType == BonusType.Super)
			{
				goSBEmblem.SetActive(true);
				cSBEmblem.Play();
			}
			else if (bonusType == BonusType.Hyper)
			{
				goHBEmblem.SetActive(true);
				cHBEmblem.Play();
			}
			isFireEffect = false;
			PlayFireEffect(false);
			isHanabi = true;
			hanabiWait = 0f;
			hanabiInterval = 0f;
			cSoulValue.text = "x" + getSoulCount;
			waitTime = 0f;
			phase = "emblem_wait";
		}
		else if (phase == "emblem_wait")
		{
			// Polls the matching emblem until its own phase reads "end".
			bool flag = false;
			if (bonusType == BonusType.Normal)
			{
				if (cNBEmblem.GetPhase() == "end")
				{
					flag = true;
				}
			}
			else if (bonusType == BonusType.Super)
			{
				if (cSBEmblem.GetPhase() == "end")
				{
					flag = true;
				}
			}
			else if (bonusType == BonusType.Hyper && cHBEmblem.GetPhase() == "end")
			{
				flag = true;
			}
			if (flag)
			{
				phase = "stock_soul_in_init";
				// Normal bonuses finish here and skip the stock-soul, fire and particle steps
				// entirely.
				if (bonusType == BonusType.Normal)
				{
					isEffectEnd = true;
					phase = "end";
				}
			}
		}
		else if (phase == "stock_soul_in_init")
		{
			// All four parts start at zero scale. Staggered tweens (0, 0.3, 0.3 and 0.6 s delays,
			// 0.5 s each) grow them through the OnScaleUpdate* callbacks.
			goStockSoul.SetActive(true);
			goSoulIcon.SetActive(true);
			goSoulGet.SetActive(true);
			goSoulValue.SetActive(true);
			goStockSoul.transform.localScale = new Vector3(0f, 0f, 0f);
			goSoulIcon.transform.localScale = new Vector3(0f, 0f, 0f);
			goSoulGet.transform.localScale = new Vector3(0f, 0f, 0f);
			goSoulValue.transform.localScale = new Vector3(0f, 0f, 0f);
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "OnScaleUpdateStockSoul"));
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "OnScaleUpdateSoulIcon"));
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "OnScaleUpdateSoulValue"));
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "delay", 0.6f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "OnScaleUpdateSoulGet"));
			waitTime = 0f;
			phase = "stock_soul_in";
		}
		else if (phase == "stock_soul_in")
		{
			waitTime += Time.deltaTime;
			// Two seconds covers the last tween, which ends at 1.1 s, plus a hold before fading
			// out.
			if (2f <= waitTime)
			{
				phase = "stock_soul_out_init";
			}
		}
		else if (phase == "stock_soul_out_init")
		{
			isFireEffect = true;
			fireEffectWait = 0f;
			PlayFireEffect();
			waitTime = 0f;
			phase = "stock_soul_out";
		}
		else if (phase == "stock_soul_out")
		{
			waitTime += Time.deltaTime;
			// Alpha falls linearly from 1 to 0 over 0.5 s. For example, at 0.25 s every part is at
			// 0.5.
			float num = 1f - waitTime / 0.5f;
			cStockSoul.alpha = num;
			cSoulIcon.alpha = num;
			cSoulValue.alpha = num;
			cSoulGet.alpha = num;
			if (0.5f <= waitTime)
			{
				phase = "soul_init";
			}
		}
		else if (phase == "soul_init")
		{
			soulMoveTime = 0f;
			waitTime = 0f;
			phase = "soul";
		}
		else if (phase == "soul")
		{
			waitTime += Time.deltaTime;
			// Every 0.1 s, five particles spawn at once. A 1.2 s phase gives about 12 bursts, or
			// about 60 particles, depending on frame timing.
			if (SOUL_INTERVAL <= waitTime)
			{
				waitTime = 0f;
				SoulParticle.createInstance(base.gameObject);
				SoulParticle.createInstance(base.gameObject);
				SoulParticle.createInstance(base.gameObject);
				SoulParticle.createInstance(base.gameObject);
				SoulParticle.createInstance(base.gameObject);
			}
			soulMoveTime += Time.deltaTime;
			if (soulMoveEndTime <= soulMoveTime)
			{
				phase = "end";
			}
		}
	}

	/// <summary>
	/// value runs 0→1 from the tween. Up to 0.8 the scale grows linearly to an overshoot of 1.5.
	/// After that it settles back to 1.0, while the white overlay fades from 1 to 0. For example,
	/// value 0.9 gives scale 1.25 and white alpha 0.5.
	/// </summary>
	private void OnScaleUpdateStockSoul(float value)
	{
		float num;
		if (value < 0.8f)
		{
			num = 1.5f * (value / 0.8f);
		}
		else
		{
			num = 1.5f - 0.5f * ((value - 0.8f) / 0.2f);
			cStockSoulWhite.alpha = 1f - 1f * ((value - 0.8f) / 0.2f);
		}
		goStockSoul.transform.localScale = new Vector3(num, num, num);
	}

	/// <summary>
	/// Same curve as the other scale callbacks, but it peaks at 1.1 and settles to 0.6 at value 1.
	/// </summary>
	private void OnScaleUpdateSoulIcon(float value)
	{
		float num;
		if (value < 0.8f)
		{
			num = 1.1f * (value / 0.8f);
		}
		else
		{
			num = 1.1f - 0.5f * ((value - 0.8f) / 0.2f);
			cSoulIconWhite.alpha = 1f - 1f * ((value - 0.8f) / 0.2f);
		}
		goSoulIcon.transform.localScale = new Vector3(num, num, num);
	}

	private void OnScaleUpdateSoulValue(float value)
	{
		float num;
		if (value < 0.8f)
		{
			num = 1.5f * (value / 0.8f);
		}
		else
		{
			num = 1.5f - 0.5f * ((value - 0.8f) / 0.2f);
			cSoulValueWhite.alpha = 1f - 1f * ((value - 0.8f) / 0.2f);
		}
		goSoulValue.transform.localScale = new Vector3(num, num, num);
	}

	private void OnScaleUpdateSoulGet(float value)
	{
		float num;
		if (value < 0.8f)
		{
			num = 1.5f * (value / 0.8f);
		}
		else
		{
			num = 1.5f - 0.5f * ((value - 0.8f) / 0.2f);
			cSoulGetWhite.alpha = 1f - 1f * ((value - 0.8f) / 0.2f);
		}
		goSoulGet.transform.localScale = new Vector3(num, num, num);
	}
}
