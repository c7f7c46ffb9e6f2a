/*
 * Animates a ribbon as a phase machine keyed by strings and driven from Update. After Play it
 * stretches past full width, then settles back while its White overlay fades and it drops, then
 * widens its Back child. It sits idle in the end phase, which Awake sets, until Play is called
 * again.
 */
using UnityEngine;

public class RibbonBase : MonoBehaviour
{
	private void Awake()
	{
		this.goWhite = base.gameObject.transform.Find("White").gameObject;
		this.cWhite = this.goWhite.GetComponent<UI2DSprite>();
		this.goBack = base.gameObject.transform.Find("Back").gameObject;
		this.phase = "end";
	}

	private void Start()
	{
		this.Init();
	}

	private void Update()
	{
		this.ProcPhase();
	}

	public void Play()
	{
		this.phase = "init";
	}

	/// <summary>
	/// A zero x scale keeps the ribbon collapsed until scale_up widens it; Start applies this so
	/// the ribbon is hidden before the first Play.
	/// </summary>
	private void Init()
	{
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		base.gameObject.transform.localScale = new Vector3(0f, 1f, 1f);
		this.cWhite.alpha = 1f;
		this.goBack.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
	}

	private void ProcPhase()
	{
		// Play only sets the flag, so the reset happens here on the next Update and the animation
		// begins the frame after.
		if (this.phase == "init")
		{
			this.Init();
			this.waitTime = 0f;
			this.phase = "scale_up";
			return;
		}
		if (this.phase == "scale_up")
		{
			this.waitTime += Time.deltaTime;
			// Widens from 0 to 1.2 over SCALE_UP_TIME; for example, waitTime 0.1 gives x 0.6.
			float x = 1.2f * (this.waitTime / SCALE_UP_TIME);
			base.gameObject.transform.localScale = new Vector3(x, 1f, 1f);
			if (SCALE_UP_TIME <= this.waitTime)
			{
				this.waitTime = 0f;
				this.phase = "scale_down";
				return;
			}
		}
		else if (this.phase == "scale_down")
		{
			this.waitTime += Time.deltaTime;
			// Over SCALE_DOWN_TIME, x eases from 1.2 to 1.0, White alpha goes from 1 to 0 and y
			// goes from 0 to -50; at 0.1s these are 1.1, 0.5 and -25.
			float x2 = 1.2f - 0.2f * (this.waitTime / SCALE_DOWN_TIME);
			base.gameObject.transform.localScale = new Vector3(x2, 1f, 1f);
			float alpha = 1f - this.waitTime / SCALE_DOWN_TIME;
			this.cWhite.alpha = alpha;
			float y = -50f * (this.waitTime / SCALE_DOWN_TIME);
			base.gameObject.transform.localPosition = new Vector3(0f, y, 0f);
			if (SCALE_DOWN_TIME <= this.waitTime)
			{
				this.waitTime = 0f;
				this.phase = "scale_back";
				return;
			}
		}
		else if (this.phase == "scale_back")
		{
			this.waitTime += Time.deltaTime;
			// Only x is interpolated, from 0.65 to 1.0; y and z, which Init left at 0.65, become 1
			// from this phase's first frame.
			float x3 = 0.65f + 0.35f * this.waitTime / SCALE_BACK_TIME;
			this.goBack.transform.localScale = new Vector3(x3, 1f, 1f);
			if (SCALE_BACK_TIME <= this.waitTime)
			{
				this.phase = "end";
			}
		}
	}

	/// <summary>
	/// ProcPhase compares against literal strings, so these values must match those literals
	/// exactly.
	/// </summary>
	public const string PHASE_INIT = "init";

	public const string PHASE_SCALE_UP = "scale_up";

	public const string PHASE_SCALE_DOWN = "scale_down";

	public const string PHASE_SCALE_BACK = "scale_back";

	public const string PHASE_END = "end";

	private const float SCALE_UP_TIME = 0.2f;

	private const float SCALE_DOWN_TIME = 0.2f;

	private const float SCALE_BACK_TIME = 0.2f;

	private GameObject goWhite;

	private GameObject goBack;

	private UI2DSprite cWhite;

	private string phase;

	private float waitTime;
}
