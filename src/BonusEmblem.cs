/*
 * Plays a staged entrance animation for an emblem built from the child sprites Base, Back and Kel,
 * plus WingLeft and WingRight for non-Normal types. Play only sets the phase to init. Each Update
 * then advances a string-keyed state machine in ProcPhase: Base and Back scale in through iTween
 * and start counter-rotating, Kel slides down and fades in while the BonusString plays, and for
 * Hyper or Super the wings unfold and fade in. Callers poll GetPhase until it reads end. bonusType
 * must be set before Awake, because the wing objects are looked up only there.
 */
using UnityEngine;
using System.Collections;

public class BonusEmblem : MonoBehaviour
{
	public enum BonusType
	{
		Normal,
		Hyper,
		Super
	}
	
	public const string PHASE_INIT = "init";
	public const string PHASE_EMBLEM_IN_INIT = "emblem_in_init";
	public const string PHASE_EMBLEM_IN = "emblem_in";
	public const string PHASE_KEL_IN_INIT = "kel_in_init";
	public const string PHASE_KEL_IN = "kel_in";
	public const string PHASE_WING_IN_INIT = "wing_in_init";
	public const string PHASE_WING_IN = "wing_in";
	public const string PHASE_END = "end";
	
	private const float EMBLEM_IN_TIME = 0.5f;
	private const float KEL_IN_TIME = 0.8f;
	private const float WING_IN_TIME = 0.4f;
	private const float ROTATE_TIME = 10.0f;

	private GameObject goBase = null;
	private GameObject goBack = null;
	private GameObject goKel = null;
	private GameObject goWingLeft = null;
	private GameObject goWingRight = null;

	private UISprite cBase = null;
	private UISprite cBack = null;
	private UISprite cKel = null;
	private UISprite cWingLeft = null;
	private UISprite cWingRight = null;
	private BonusString cString = null;

	/// <summary>
	/// Read in Awake, Init and ProcPhase to decide whether the wing objects are looked up, hidden
	/// and animated, so it must be fixed before Awake runs.
	/// </summary>
	public BonusEmblem.BonusType bonusType;
	private string phase;
	/// <summary>
	/// Seconds elapsed in the current timed phase, reset to zero whenever a phase starts its tween.
	/// </summary>
	private float waitTime = 0.0f;
	private bool isRotation = false;
	/// <summary>
	/// Seconds into the current ROTATE_TIME rotation cycle, wrapped back to zero once it reaches
	/// that time.
	/// </summary>
	private float rotationTime = 0.0f;

	private void Awake()
	{
		goBase = gameObject.transform.Find("Base").gameObject;
		cBase = goBase.GetComponent<UISprite>();
		goBack = gameObject.transform.Find("Back").gameObject;
		cBack = goBack.GetComponent<UISprite>();
		goKel = gameObject.transform.Find("Kel").gameObject;
		cKel = goKel.GetComponent<UISprite>();

		if (bonusType != BonusEmblem.BonusType.Normal)
		{
			goWingLeft = gameObject.transform.Find("WingLeft").gameObject;
			cWingLeft = goWingLeft.GetComponent<UISprite>();
			goWingRight = gameObject.transform.Find("WingRight").gameObject;
			cWingRight = goWingRight.GetComponent<UISprite>();
		}

		cString = gameObject.transform.Find("String").GetComponent<BonusString>();

		// Init hides every part, and setting the phase to end afterwards keeps the emblem idle and
		// hidden until Play is called.
		Init();

		waitTime = 0.0f;
		phase = PHASE_END;
	}

	void Start()
	{
	
	}

	void Update()
	{
		// Base turns clockwise and Back counterclockwise at one revolution per ROTATE_TIME, so
		// rotationTime 2.5 gives 90 degrees. This runs before ProcPhase, so spinning continues
		// after the phase reaches end.
		if (isRotation)
		{
			rotationTime += Time.deltaTime;
			float angle = (360.0f * (rotationTime / ROTATE_TIME));
			goBase.transform.rotation = Quaternion.Euler(0,0, -angle);
			goBack.transform.rotation = Quaternion.Euler(0,0, angle);
			if (ROTATE_TIME <= rotationTime)
			{
				// Wrapping keeps the angle within one turn; the part of a frame past ten seconds
				// is discarded.
				rotationTime = 0.0f;
			}
		}
		ProcPhase();
	}

	public void Play()
	{
		// The reset and the first tween happen on the next Update, through ProcPhase.
		phase = PHASE_INIT;
	}

	public string GetPhase()
	{
		return phase;
	}

	void Init()
	{
		goBase.SetActive(false);
		goBack.SetActive(false);
		goKel.SetActive(false);
		if (bonusType != BonusEmblem.BonusType.Normal)
		{
			goWingLeft.SetActive(false);
			goWingRight.SetActive(false);
		}

		isRotation = false;
		rotationTime = 0.0f;
	}

	void ProcPhase()
	{
		if (phase == PHASE_INIT)
		{
			// Hides all parts and stops rotation, so a replay started from any phase begins from a
			// blank emblem.
			Init();
			phase = PHASE_EMBLEM_IN_INIT;
		}
		else if (phase == PHASE_EMBLEM_IN_INIT)
		{
			goBase.SetActive(true);
			goBack.SetActive(true);
			// Starting from zero scale lets ScaleTo grow both sprites to full size over
			// EMBLEM_IN_TIME.
			goBase.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			goBack.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

			Hashtable arg = new Hashtable();
			arg.Add("x", 1.0f);
			arg.Add("y", 1.0f);
			arg.Add("z", 1.0f);
			arg.Add("time", BonusEmblem.EMBLEM_IN_TIME);
			iTween.ScaleTo(goBase, arg);
			iTween.ScaleTo(goBack, arg);
			
			waitTime = 0.0f;
			phase = PHASE_EMBLEM_IN;
		}
		else if (phase == PHASE_EMBLEM_IN)
		{
			waitTime += Time.deltaTime;
			// The wait equals the tween time, so rotation starts only after the scale-in has had
			// its full duration.
			if (BonusEmblem.EMBLEM_IN_TIME <= waitTime)
			{
				isRotation = true;
				phase = PHASE_KEL_IN_INIT;
			}
		}
		else if (phase == PHASE_KEL_IN_INIT)
		{
			cString.Play();
			goKel.SetActive(true);
			// Kel starts 80 units above its resting local y of 150 and moves down while fading in.
			goKel.transform.localPosition = new Vector3(0.0f, 230.0f, 0.0f);
			cKel.alpha = 0.0f;

			iTween.MoveTo(goKel, iTween.Hash(
				"y", 150.0f, 
				"time", BonusEmblem.KEL_IN_TIME, 
				"islocal", true));
			
			waitTime = 0.0f;
			phase = PHASE_KEL_IN;
		}
		else if (phase == PHASE_KEL_IN)
		{
			waitTime += Time.deltaTime;
			// Alpha rises linearly with elapsed time: 0.4 s into the 0.8 s phase gives 0.5.
			float alpha = waitTime / BonusEmblem.KEL_IN_TIME;
			cKel.alpha = alpha;
			if (BonusEmblem.KEL_IN_TIME <= waitTime)
			{
				// Normal emblems have no wings, so they finish right after Kel.
				if (this.bonusType != BonusEmblem.BonusType.Normal)
				{
					phase = PHASE_WING_IN_INIT;
				}
				else
				{
					phase = PHASE_END;
				}
			}
		}
		else if (phase == PHASE_WING_IN_INIT)
		{
			goWingLeft.SetActive(true);
			goWingRight.SetActive(true);
			// The wings start collapsed only on x, so they unfold sideways while keeping full
			// height.
			goWingLeft.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
			goWingRight.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);

			iTween.ScaleTo(goWingLeft, iTween.Hash(
				"x", 1.0f,
				"time", BonusEmblem.WING_IN_TIME));
			iTween.ScaleTo(goWingRight, iTween.Hash(
				"x", 1.0f,
				"time", BonusEmblem.WING_IN_TIME));

			cWingLeft.alpha = 0.0f;
			cWingRight.alpha = 0.0f;

			waitTime = 0.0f;
			phase = PHASE_WING_IN;
		}
		else if (phase == PHASE_WING_IN)
		{
			waitTime += Time.deltaTime;
			// Uses the same linear fade as Kel over WING_IN_TIME, so 0.2 s gives 0.5.
			float alpha = waitTime / BonusEmblem.WING_IN_TIME;
			cWingLeft.alpha = alpha;
			cWingRight.alpha = alpha;
			
			if (BonusEmblem.WING_IN_TIME <= waitTime)
			{
				phase = PHASE_END;
			}
		}
	}
}
