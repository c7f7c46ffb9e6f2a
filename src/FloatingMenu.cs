/*
 * Fades a UIPanel in and out in four stages, each a delegate in MenuRuns that Update calls once
 * per frame until it returns true. The Warming stage passes while IsPreWarmflg is true. Fadein
 * raises alpha by Fadespd up to 1. Wait holds until WaitFinish is called. Fadeout lowers alpha to
 * 0. After the last stage, Finish and then finishevent run, and the panel is reset by init.
 */
using UnityEngine;

public class FloatingMenu : MonoBehaviour {

	const int METHODMAX = 4;
	const float FADEMAX = 1.0f;
	private delegate bool States();

	private bool WaitFinishflg;

    public int Priotity;

	/// <summary>
	/// このメニューのプリウォームが終わっているかどうか
	/// </summary>
	public bool IsPreWarmflg = true;
	
	/// <summary>
	/// フェードイン・フェードアウトの速さ
	/// </summary>
	public float Fadespd = 0.2f;

	/// <summary>
	/// 演出が終わった後の処理
	/// </summary>
	public FinishEvent finishevent = delegate() { };

	/// <summary>
	/// フリーズ回避用( 強制トップからの時などに演出が途中でストップしてしまう。。
	/// </summary>
	private int cnt;
	private struct iArray
	{
		public States State;
	}
	private iArray[] MenuRuns;

	/// <summary>
	/// 演出が終わった後実行する処理用のデリゲートイベント
	/// </summary>
	public delegate void FinishEvent();
	
    /// <summary>
    /// 優先順位の設定
    /// </summary>
    /// <param name='val'></param>
    public virtual void SetPriority(int val)
    {

        this.Priotity = val;
        this.gameObject.GetComponent<UIPanel>().depth = Priotity;
    }

	protected UIPanel panel;
    private static FinishEvent jq;
	/// <summary>
	/// 初期暗転処理
	/// </summary>
	private void init()
	{
		WaitFinishflg = false;
        this.cnt = 0;
        panel = GetComponent<UIPanel>();
        panel.alpha = 0;
	}

	/// <summary>
	/// 各メニュー用イニシャライザ
	/// </summary>
	protected virtual void Initialize(){}

    void Start () {
		// The order in the array is the order Update runs the stages, using cnt as the index.
		this.MenuRuns = new iArray[METHODMAX] ; 
		this.MenuRuns[0].State = Warming;
		this.MenuRuns[1].State = Fadein;
		this.MenuRuns[2].State = Wait;
		this.MenuRuns[3].State = Fadeout;

		init ();
		Initialize ();
	}

	public void WaitFinish()
	{
		this.WaitFinishflg = true;
	}

	public bool Warming()
	{
		return IsPreWarmflg;
	}

	public virtual bool Fadein()
	{
		this.panel.alpha += Fadespd;
		if (this.panel.alpha >= FADEMAX)
		{			
			// The clamp holds alpha at exactly 1 when the last step overshoots, for example a step
			// of 0.3 going from 0.9 to 1.2.
			this.panel.alpha = FADEMAX;
			return true;
		}
		return false;
	}

	public virtual bool Wait()
	{

		return WaitFinishflg;
	}

	public virtual bool Fadeout()
	{
		this.panel.alpha -= Fadespd;
		if (this.panel.alpha <= 0)
		{			
            this.panel.alpha = 0;
			return true;
		}
		return false;
	}

	public virtual void Finish()
	{
		
	}

    void Update()
	{

		if (this.cnt >= METHODMAX)
		{
			return;
		}

		if (this.MenuRuns[this.cnt].State())
		{
			this.cnt++;
			if (this.cnt >= METHODMAX)
			{
				this.cnt = METHODMAX;
				IsPreWarmflg = false;
				// init also resets cnt to 0, so the cycle returns to Warming. IsPreWarmflg was
				// just cleared, so the cycle waits there until it is set true again.
				init ();
				this.Finish ();
				this.finishevent ();
			}
		}
	}
}
