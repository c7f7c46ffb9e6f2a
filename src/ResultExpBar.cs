/*
 * Drives the bar by the phase string. Play and PlayCount only reset the timer and set the phase,
 * and Update advances whichever phase is current once per frame. SetParam must run before
 * PlayCount, because it fixes the starting rank and experience and finds the rank broker that
 * NextExp and View read. Callers poll GetPhase for PHASE_END after each step.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;

/// <summary>
/// リザルトのランク経験値バー。クリア前のランクと経験値から始め、SetParam で獲得経験値を受け取り、Play で現れ、PlayCount で経験値を数え上げて
/// バーを伸ばす (次のランクの必要経験値に届くたびにランクアップ)。終わると PHASE_END になる。
/// クリア前のステータスは Awake の時の "User Api Broker" のもの: バーは ResultManager.Start の中でリザルト画面と一緒に作られ、
/// そのあとで ResultManager がヘッダーをクリア後の ResultTable.UserStatus に替える。
/// 子の "Bar" (UISprite) がランク内の進み、"Rank" (UILabel) がランク、"Next" (UILabel) が次までの経験値を表す。
/// </summary>
public class ResultExpBar : MonoBehaviour
{
	public const string PHASE_IN = "in";
	public const string PHASE_COUNT = "count";
	public const string PHASE_END = "end";

	const float IN_TIME = 0.3f;
	const float COUNT_TIME = 1f;

	/// <summary>
	/// Starts at PHASE_END, so Update does nothing until Play or PlayCount is called.
	/// </summary>
	string phase = PHASE_END;
	float waitTime;
	int rank;
	long startExp;
	int addExp;
	long exp;
	UserRankApiBroker rankBroker;
	UserStatusTableEntity before;

	void Awake()
	{
		// The bar starts flattened to zero height, and PHASE_IN grows the y scale back to 1.
		transform.localScale = new Vector3(1f, 0f, 1f);
		GameObject user = GameObject.Find("User Api Broker");
		before = user == null ? null : user.GetComponent<UserApiBroker>().userStatusTableEntity;
	}

	public void SetParam(int rank, int addExp)
	{
		this.rank = before == null ? rank : before.Rank;
		this.addExp = addExp;
		startExp = before == null ? 0 : before.Exp;
		GameObject result = GameObject.Find("StageResultApiBroker");
		rankBroker = result == null ? null : result.GetComponent<UserRankApiBroker>();
		exp = startExp;
		View();
	}

	public void Play()
	{
		waitTime = 0f;
		phase = PHASE_IN;
	}

	public void PlayCount()
	{
		waitTime = 0f;
		phase = PHASE_COUNT;
	}

	public string GetPhase()
	{
		return phase;
	}

	void Update()
	{
		if (phase == PHASE_IN) {
			waitTime += Time.deltaTime;
			transform.localScale = new Vector3(1f, Mathf.Clamp01(waitTime / IN_TIME), 1f);
			if (IN_TIME <= waitTime) {
				phase = PHASE_END;
			}
		} else if (phase == PHASE_COUNT) {
			waitTime += Time.deltaTime;
			float rate = Mathf.Clamp01(waitTime / COUNT_TIME);
			// Example: startExp 1000, addExp 500 and 0.4 s elapsed give rate 0.4 and exp 1200.
			// Because rate is clamped, exp stops at startExp + addExp.
			exp = startExp + (long)(addExp * rate);
			// 次のランクの必要経験値 (累計) に届いたらランクアップ。マスタに無いランクは上限
			while (NextExp() > 0 && NextExp() <= exp) {
				rank++;
			}
			View();
			if (1f <= rate) {
				phase = PHASE_END;
			}
		}
	}

	int NextExp()
	{
		return rankBroker == null ? 0 : rankBroker.GetNextLevelExp(rank);
	}

	void View()
	{
		int next = NextExp();
		int prev = rankBroker == null ? 0 : rankBroker.GetNextLevelExp(rank - 1);
		Transform bar = transform.Find("Bar");
		if (bar != null && bar.GetComponent<UISprite>() != null) {
			// Fill is the progress within the current rank: prev 100, next 300 and exp 200 give
			// 0.5. When next is not above prev, including when there is no broker, the bar shows
			// full.
			bar.GetComponent<UISprite>().fillAmount = next <= prev ? 1f : Mathf.Clamp01((float)(exp - prev) / (next - prev));
		}
		Transform rankLabel = transform.Find("Rank");
		if (rankLabel != null && rankLabel.GetComponent<UILabel>() != null) {
			rankLabel.GetComponent<UILabel>().text = rank.ToString();
		}
		Transform nextLabel = transform.Find("Next");
		if (nextLabel != null && nextLabel.GetComponent<UILabel>() != null) {
			nextLabel.GetComponent<UILabel>().text = next <= 0 ? "0" : (next - exp).ToString("#,0");
		}
	}
}
