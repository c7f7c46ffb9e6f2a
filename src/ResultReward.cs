/*
 * Animates one reward readout with a string-keyed phase machine that ProcPhase advances once per
 * frame from Update: a background bar that opens, or a number label that counts down to zero or up
 * by an added amount. Play, PlayCountUp and PlayCountDown only set the starting phase, and every
 * sequence ends in PHASE_END. SetRewardValue supplies the base number used by both counts, and
 * SetRewardValueUp supplies the amount added during a count-up. Awake finds the "Background" and
 * "Value" children and resets to a collapsed, hidden state.
 */
using UnityEngine;

public class ResultReward : MonoBehaviour
{
	// フェイズ
	public const string PHASE_INIT				= "init";
	public const string PHASE_BG_IN_INIT		= "bg_in_init";
	public const string PHASE_BG_IN				= "bg_in";
	public const string PHASE_BG_SCALE_DOWN_INIT	= "bg_scale_down_init";
	public const string PHASE_BG_SCALE_DOWN		= "bg_scale_down";
	public const string PHASE_COUNT_DOWN_INIT	= "count_down_init";
	public const string PHASE_COUNT_DOWN		= "count_down";
	public const string PHASE_COUNT_UP_INIT		= "count_up_init";
	public const string PHASE_COUNT_UP			= "count_up";
	public const string PHASE_END				= "end";

	private const float BG_IN_TIME = 0.3f;
	private const float BG_SCALE_DOWN_TIME = 0.4f;
	private const float COUNT_DOWN_TIME = 1f;

	// 背景
	GameObject goBack;
	// 値
	GameObject goValue;
	UILabel cValue;

	// フェイズ
	string phase;
	float waitTime;
	int rewardValue;
	int rewardAddValue;

	void Awake()
	{
		// 背景
		goBack = gameObject.transform.Find("Background").gameObject;
		// 値
		goValue = gameObject.transform.Find("Value").gameObject;
		cValue = goValue.GetComponent<UILabel>();
		Init();
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		ProcPhase();
	}

	public void Play()
	{
		phase = PHASE_INIT;
	}

	public void PlayCountUp()
	{
		phase = PHASE_COUNT_UP_INIT;
	}

	public void PlayCountDown()
	{
		phase = PHASE_COUNT_DOWN_INIT;
	}

	/// <summary>
	/// 報酬値セット
	/// </summary>
	public void SetRewardValueUp(int value)
	{
		rewardAddValue = value;
	}

	/// <summary>
	/// 報酬値セット
	/// </summary>
	public void SetRewardValue(int value)
	{
		rewardValue = value;
		// The "#,0" format groups thousands in the current culture, so 12345 shows as "12,345"
		// with a comma separator.
		cValue.text = rewardValue.ToString("#,0");
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Init()
	{
		goBack.transform.localScale = new Vector3(1f, 0f, 1f);
		goValue.SetActive(false);
		waitTime = 0f;
		// Init parks the phase at PHASE_END, so nothing animates until one of the Play methods is
		// called.
		phase = PHASE_END;
	}

	/// <summary>
	/// フェイズ処理
	/// </summary>
	void ProcPhase()
	{
		if (phase == PHASE_INIT) {
			Init();
			phase = PHASE_BG_IN_INIT;
		}else if (phase == PHASE_BG_IN_INIT) {
			waitTime = 0f;
			phase = PHASE_BG_IN;
		}else if (phase == PHASE_BG_IN) {
			waitTime += Time.deltaTime;
			// Width grows from 1 toward 1.2 while height grows from 0 toward 1.2; at waitTime 0.15
			// of 0.3 this gives 1.1 by 0.6, overshooting so the next phase can settle back to 1.
			float width = 1f + (0.2f * (waitTime / BG_IN_TIME));
			float height = (1.2f * (waitTime / BG_IN_TIME));
			goBack.transform.localScale = new Vector3(width, height, 1f);
			if (BG_IN_TIME <= waitTime) {
				phase = PHASE_BG_SCALE_DOWN_INIT;
			}
		}else if (phase == PHASE_BG_SCALE_DOWN_INIT) {
			waitTime = 0f;
			phase = PHASE_BG_SCALE_DOWN;
		}else if (phase == PHASE_BG_SCALE_DOWN) {
			waitTime += Time.deltaTime;
			float scale = 1.2f - (0.2f * (waitTime / BG_SCALE_DOWN_TIME));
			goBack.transform.localScale = new Vector3(scale, scale, 1f);
			if (BG_SCALE_DOWN_TIME <= waitTime) {
				// The number label is revealed only once the background has shrunk back to normal
				// size.
				goValue.SetActive(true);
				phase = PHASE_END;
			}
		}else if (phase == PHASE_COUNT_DOWN_INIT) {
			waitTime = 0f;
			phase = PHASE_COUNT_DOWN;
		}else if (phase == PHASE_COUNT_DOWN) {
			waitTime += Time.deltaTime;
			// Linear drop from rewardValue to 0 over one second, truncated by the cast; 1000 at
			// waitTime 0.25 gives 750.
			int num = (int)(rewardValue * (1f-(waitTime / COUNT_DOWN_TIME)));
			cValue.text = num.ToString("#,0");
			if (COUNT_DOWN_TIME <= waitTime){
				// The last frame's waitTime usually overshoots, so the label is forced to "0"
				// rather than showing the computed value.
				cValue.text = "0";
				phase = PHASE_END;
			}
		}else if (phase == PHASE_COUNT_UP_INIT) {
			waitTime = 0f;
			phase = PHASE_COUNT_UP;
		}else if (phase == PHASE_COUNT_UP) {
			waitTime += Time.deltaTime;
			// Duration depends on the digit count: 50 has 2 digits, giving exponent -1 and 1
			// second; 12345 has 5 digits, giving exponent 2 and 3 seconds.
			float exponent = rewardAddValue.ToString().Length - 3;
			float time = (exponent > 0) ? (exponent + 1) : 1;
			// Works out to rewardAddValue * waitTime / time; adding 12345 over 3 seconds gives
			// 6172 at 1.5 seconds, shown as rewardValue plus that.
			int num = (int)(rewardAddValue - (rewardAddValue * (1f - (waitTime / time))));
			cValue.text = (rewardValue + num).ToString("#,0");
			if (time <= waitTime){
				// The final frame writes the exact total so truncation and overshoot don't leave
				// an off value.
				cValue.text = (rewardValue + rewardAddValue).ToString("#,0");
				phase = PHASE_END;
			}
		}
	}
}
