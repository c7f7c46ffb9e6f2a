/*
 * Animates a result bar counting up gained points. SetParameter stores Now, Max and Get. Each Run
 * call then moves a slice of Get into Now, turns passing Max into a level-up with a particle
 * prefab and a new Max from SetMaxEvent, and resizes the bar sprite. Start finds the sprite;
 * without it, BarLengthSet does nothing.
 */
using UnityEngine;

public class ResultCharaOne : MonoBehaviour
{
	protected Sugoroku.Api.Db.User.UserCardTableEntity card = null;
	protected GameObject Barobj;
	protected UISprite Sprt;

	/// <summary>
	/// 現在値
	/// </summary>
	protected int Now;

	/// <summary>
	/// 獲得値
	/// </summary>
	protected int Get;

	/// <summary>
	/// 最大値
	/// </summary>
	protected int Max;

	/// <summary>
	/// レベルが上がるまでの最大
	/// </summary>
	public int BAR_WIDTH = 72;

	/// <summary>
	/// カードの情報を設定
	/// </summary>
	/// <param name="card">Card.</param>
	public void SetCard(Sugoroku.Api.Db.User.UserCardTableEntity card) {
		this.card = card;
	}

	/// <summary>
	/// バーの設定
	/// </summary>
	/// <param name="Now">現在のレベル</param>
	/// <param name="Max">次のレベルに上がる為の最大値</param>
	/// <param name="Get">使用して獲得できるパラメータ</param>
	public void SetParameter(int Now, int Max, int Get = 0)
	{
		// Now is clamped so the starting width never exceeds BAR_WIDTH.
		if (Now > Max) {
			Now = Max;
		}

		this.Now = Now;
		this.Max = Max;
		this.Get = Get;
	}


	public virtual void BarLengthSet()
	{
		if ( Sprt == null )
		{
			return;
		}

		if ( Now == 0 && Max == 0 )
		{
			return;
		}
		
		// Width is the Now/Max fraction of BAR_WIDTH, truncated, e.g. 30 of 120 with 72 gives 18.
		Sprt.width = (int)((float)Now / (float)Max * BAR_WIDTH);
	}

	protected virtual void CreatePerticle()
	{
		GameObject l = (GameObject)Instantiate(Resources.Load("Prefab/Result/ResultWindow/CardLevelUp"));
		l.transform.parent = this.gameObject.transform;
		l.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		l.transform.localPosition = new Vector3(0f, 60f, 0f);
	}
	
	protected void SetMax(int Max)
	{
		this.Max = Max;
	}

	protected virtual void SetMaxEvent()
	{

		Sugoroku.Card.CardApplicationController cardController = GameObject.Find("Card Application Controller").GetComponent<Sugoroku.Card.CardApplicationController>();
		Sugoroku.Card.CardApplicationContext    cardContext    = GameObject.Find("Card Application Context").GetComponent<Sugoroku.Card.CardApplicationContext>();
		
		Sugoroku.Api.Db.User.DeckTableEntity deckEntity = cardContext.DeckDictionary[ SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.DeckIndex + 1 ];
		
		Sugoroku.Card.CardApplicationService cardAppService = new Sugoroku.Card.CardApplicationService(cardContext.MasterCardDictionary);
		// Max becomes the absolute necessary experience computed for the card before its level is
		// raised; the Lv label then shows the new level.
		Max = (int)cardAppService.CalculateAbsoluteNecessaryExp(card);
		++card.Level;
		// オブジェクト更新
		UILabel l = this.gameObject.transform.Find("Lv").GetComponent<UILabel>();
		l.text = "LV." + card.Level;
	}

	public bool Run()
	{
		// The step is an eighth of the remaining Get, kept between 1 and 15, e.g. Get 100 gives
		// 12, Get 4 gives 1 and Get 200 gives 15.
		int add = Get / 8;
		if ( add <= 1 ){
			add = 1;
		}
		if ( add >= 15 ){
			add = 15;
		}
		
		bool ret = false;
		int tmp = Get;
		tmp -= add;
		// When the step is larger than what is left, only the remainder is added and true is
		// returned. When the step equals what is left, Get reaches 0 and true comes on the next
		// call, which adds 0. A finished bar keeps returning true.
		if ( tmp < 0 )
		{
			add = Get;
			tmp = 0;
			ret = true;
		}
		Get = tmp;
		Now += add;
		
		if ( Now >= Max )
		{
			// CreatePerticle runs before SetMaxEvent, so overrides of it see the state before the
			// level-up.
			CreatePerticle();
			Now = Now - Max;
			SetMaxEvent();
		}
		BarLengthSet();

		return ret;
	}

	protected virtual void Start ()
	{
		Barobj = this.gameObject.transform.FindChild("Bar").transform.FindChild("Inner").FindChild("Center").gameObject;
        Sprt = Barobj.GetComponent<UISprite>();
	}
	
	protected virtual void Update ()
	{
	}
}
