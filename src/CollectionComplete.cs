/*
 * Plays a collection-complete animation on a prefab placed under "UI Root". Five collection
 * sprites slide in from the right and fade in one after another. An effect object is then shown. A
 * white overlay fades in, the reward icon and caption are switched on, the overlay fades out, and
 * after a one-second hold the phase becomes PHASE_END. The caller gets an instance from
 * createInstance, fills the reward with SetRewardInfo, starts the sequence with Play, and polls
 * GetPhase until it reads PHASE_END; Update advances ProcPhase by one step each frame.
 */
using UnityEngine;

using Sugoroku.Api.Db.Master;

/// <summary>
/// コレクション完成画面.
/// </summary>
public class CollectionComplete : MonoBehaviour
{
	/// <summary>
	/// ProcPhase compares these names by string equality, and GetPhase returns them, so callers
	/// test the returned string against these constants.
	/// </summary>
	public const string PHASE_INIT = "init";					//初期化
	public const string PHASE_COLLECT_IN_INIT = "collect_in_init";	//コレクション回収初期化
	public const string PHASE_COLLECT_IN = "collect_in";		//コレクション回収中
	public const string PHASE_EFFEC_WAIT = "effect_wait";		//エフェクト待機中
	public const string PHASE_REWARD_IN_INIT = "reward_in_init";	//報酬画面初期化
	public const string PHASE_REWARD_IN = "reward_in";			//報酬画面表示中
	public const string PHASE_REWARD_WHITE_IN = "reward_white_in";	//報酬画面（ホワイト）表示中
	public const string PHASE_END_WAIT = "end_wait";			//終了待機中
	public const string PHASE_END = "end";						//終了

	/// <summary>
	/// All durations are in seconds and are measured by adding Time.deltaTime into waitTime.
	/// </summary>
	private const float COLLECT_IN_TIME = 0.1f;		//コレクション回収時間
	private const float EFFECT_WAIT_TIME = 0.3f;	//エフェクト待機時間
	private const float REWARD_IN_TIME = 0.2f;		//報酬画面表示時間
	private const float REWARD_WHITE_IN_TIME = 0.3f;//報酬画面（ホワイト）表示時間
	/// <summary>
	/// Hold time after the white overlay has faded out; when it ends the phase becomes PHASE_END.
	/// </summary>
	private const float END_WAIT_TIME = 1.0f;		//終了待機時間

	private GameObject goCollection; //コレクション（親）
	private GameObject goRewardIcon; //報酬アイコン
	private GameObject goRewardCaption; //報酬キャプション
	private GameObject goRewardWhite; //報酬白
	private GameObject goEffect; //エフェクト

	/// <summary>
	/// Index 0 to 4 holds the children named "1" to "5" under "Collection".
	/// </summary>
	private UISprite[] cCollection; //コレクション
	private ItemIcon cRewardIcon; //報酬アイコン
	private UILabel cRewardCaption; //報酬キャプション
	private UI2DSprite cRewardWhite; //報酬白

	private string phase; //フェーズ
	private float waitTime; //待機時間

	/// <summary>
	/// Index of the next collection sprite to slide in; after it is incremented, nowPosition - 1 is
	/// the sprite currently fading.
	/// </summary>
	private int nowPosition;
	#region MonoBehaviourの機能
	//初期化.
	void Awake()
	{
		//コレクション
		goCollection = this.gameObject.transform.Find("Collection").gameObject;
		// The count of five is a literal here, in Init, and in the PHASE_COLLECT_IN check, so a
		// different number of sprites means changing all three places.
		cCollection = new UISprite[5];
		for( int ii = 0; ii < 5; ++ii)
		{
			// Children are looked up by the names "1" to "5"; Transform.Find returns null for a
			// missing name, and the GetComponent call on it then throws.
			cCollection[ii] = goCollection.transform.Find((ii + 1).ToString()).GetComponent<UISprite>();
		}

		//エフェクト
		goEffect = this.gameObject.transform.Find( "Effect" ).gameObject;

		//報酬アイコン
		goRewardIcon = this.gameObject.transform.Find("RewardIcon").gameObject;
		cRewardIcon = goRewardIcon.GetComponent<ItemIcon>();

		//報酬キャプション
		goRewardCaption = this.gameObject.transform.Find("GetNotice").gameObject;
		cRewardCaption = goRewardCaption.GetComponent<UILabel>();

		//報酬白
		goRewardWhite = this.gameObject.transform.Find("RewardWhite").gameObject;
		cRewardWhite = goRewardWhite.GetComponent<UI2DSprite>();

		// With phase at PHASE_END no branch of ProcPhase matches, so nothing animates until Play
		// is called.
		phase = PHASE_END;
	}

	// Use this for initialization
	void Start()
	{
		// Hides every part so the prefab shows nothing before Play.
		Init();
	}

	// Update is called once per frame
	void Update()
	{
		// Only one phase branch runs per frame, so a phase set in one frame is handled in the
		// next.
		ProcPhase();
	}
	#endregion

	#region publicメソッド
	/// <summary>
	/// インスタンスの生成.
	/// </summary>
	/// <returns></returns>
	public static CollectionComplete createInstance()
	{
		// Returns null when the prefab cannot be loaded, so callers must check the result.
		GameObject go = MyUtils.loadResourcePrefab( "Result/CollectionComplete", "Prefab" );
		if( go == null )
		{
			return null;
		}
		// Needs an object named "UI Root" in the scene; the prefab becomes its child.
		go.transform.parent = GameObject.Find( "UI Root" ).transform;
		// Setting transform.parent keeps the world scale and alters the local scale, so the local
		// scale is reset to 1.
		go.transform.localScale = new Vector3( 1, 1, 1 );

		return go.GetComponent<CollectionComplete>();
	}

	/// <summary>
	/// フェーズ取得.
	/// </summary>
	/// <returns></returns>
	public string GetPhase()
	{
		// Reads PHASE_END both before Play and after the sequence finishes.
		return phase;
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play()
	{
		// On the next frame ProcPhase runs Init and then starts the first sprite; calling Play
		// during playback restarts from sprite "1" because Init resets nowPosition.
		phase = PHASE_INIT;
	}

	//--------------------------------------------------------------------------------
	// @brief: 報酬情報を設定（ResultTransit.cs参照）
	// @type
	// 1: カード付与
	// 2: メダル付与
	// 3: ソウル付与
	// 4: ストーン付与
	// 5: 賭博場券付与
	// 6: フレンドポイント付与
	// @value
	// type==1: カード図鑑No
	// type==2: 枚数
	// type==3: 個数
	// type==4: 個数
	// type==5: カテゴリ(新規1, 共通2, 17ガチャ3)
	// type==6: 枚数
	// @value2
	// type==5: レア度
	// その他: value1と同じ値
	//--------------------------------------------------------------------------------
	public void SetRewardInfo( int type, int value1, int value2 )
	{
		// Each case sets the icon and builds the caption from the item's view name, the amount,
		// and a unit; an unknown type leaves the icon and caption unchanged.
		switch( type )
		{
		case 1: //カード
			// For cards value1 picks both the icon and the name, and no amount is shown.
			cRewardIcon.changeIcon( ItemIcon.Category.Card, value1 );
			cRewardCaption.text = ItemIcon.getIconViewName( ItemIcon.Category.Card, value1 ) + "を獲得！";
			break;

		case 2: //メダル
			cRewardIcon.changeIcon( ItemIcon.Category.Medal, 0 );
			// For example, value1 = 300 gives the medal name followed by "300枚を獲得！".
			cRewardCaption.text = ItemIcon.getIconViewName( ItemIcon.Category.Medal, 0 ) + value1 + "枚を獲得！";
			break;

		case 3: //ソウル
			cRewardIcon.changeIcon( ItemIcon.Category.Soul, 0 );
			cRewardCaption.text = ItemIcon.getIconViewName( ItemIcon.Category.Soul, 0 ) + value1 + "個を獲得！";
			break;

		case 4: //ストーン
			cRewardIcon.changeIcon( ItemIcon.Category.Stone, 0 );
			cRewardCaption.text = ItemIcon.getIconViewName( ItemIcon.Category.Stone, 0 ) + value1 + "個を獲得！";
			break;

		case 5: //賭博場券
			{
				// For tickets value1 selects the icon variant and the name, and value2 supplies
				// the amount shown.
				int categoryValue = value1;
				cRewardIcon.changeIcon( ItemIcon.Category.Ticket, categoryValue );
				int ticketValue = value2;
				cRewardCaption.text =  ItemIcon.getIconViewName( ItemIcon.Category.Ticket, categoryValue ) + ticketValue + "個を獲得！"; // value2に増加した賭博場券の値が格納されているのでそこから取得する
			}
			break;

		case 6: //フレンドポイント
			cRewardIcon.changeIcon( ItemIcon.Category.FrientPt, 0 );
			cRewardCaption.text = ItemIcon.getIconViewName( ItemIcon.Category.FrientPt, 0 ) + value1 + "ptを獲得！";
			break;

		default:
			break;
		}
	}
	#endregion //publicメソッド

	#region privateメソッド
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init()
	{
		// Resets the display: hides the parent, zeroes the alpha of all five sprites, hides the
		// effect, icon, and caption, and clears the overlay alpha.
		goCollection.SetActive( false );
		for( int ii = 0; ii < 5; ++ii )
		{
			cCollection[ii].alpha = 0;
		}

		goEffect.SetActive( false );

		goRewardIcon.SetActive( false );
		goRewardCaption.SetActive( false );
		// The white overlay is hidden through its alpha rather than deactivated, because the
		// reward phases animate that alpha.
		cRewardWhite.alpha = 0;

		nowPosition = 0;
	}

	/// <summary>
	/// フェーズ処理.
	/// </summary>
	private void ProcPhase()
	{
		if( phase == PHASE_INIT )
		{//--------------------------------------------------------------------------------
			//初期化
			Init();
			// Init runs at most once per Play, in the same frame that the phase moves to the first
			// slide-in.
			phase = PHASE_COLLECT_IN_INIT;
		}
		else if( phase == PHASE_COLLECT_IN_INIT )
		{//--------------------------------------------------------------------------------
			//コレクション回収初期化
			//コレクション
			goCollection.SetActive( true );

			// MoveFrom places the sprite 50 units right of its local x and tweens it back to its
			// current position over COLLECT_IN_TIME.
			GameObject go = cCollection[nowPosition].transform.gameObject;
			iTween.MoveFrom( go, iTween.Hash( "x", go.transform.localPosition.x + 50, "time", COLLECT_IN_TIME, "islocal", true ) );

			// Incremented before the fade step, so PHASE_COLLECT_IN reads nowPosition - 1.
			nowPosition++;

			// Reset for each sprite, so every sprite gets its own 0.1 s fade.
			waitTime = 0;

			phase = PHASE_COLLECT_IN;
		}
		else if( phase == PHASE_COLLECT_IN )
		{//--------------------------------------------------------------------------------
			//コレクション回収（フェードはここで）
			waitTime += Time.deltaTime;
			// Alpha ramps from 0 to 1; after 0.05 s it is 0.5, and on the last frame it can pass 1
			// (0.12 / 0.1 = 1.2).
			float alpha = waitTime / COLLECT_IN_TIME;
			cCollection[nowPosition - 1].alpha = alpha;
			if( waitTime >= COLLECT_IN_TIME )
			{
				// After the fifth sprite nowPosition is 5, so the sequence moves to the effect;
				// otherwise it returns to COLLECT_IN_INIT for the next sprite.
				if( nowPosition < 5 )
				{//２つ目以降の回収
					phase = PHASE_COLLECT_IN_INIT;
				}
				else
				{//終了
					// The effect stays active until the next Init.
					goEffect.SetActive( true );
					// Cleared here so the effect wait measures exactly EFFECT_WAIT_TIME.
					waitTime = 0;
					phase = PHASE_EFFEC_WAIT;
				}
			}
		}
		else if( phase == PHASE_EFFEC_WAIT )
		{//--------------------------------------------------------------------------------
			//エフェクト待機
			waitTime += Time.deltaTime;
			// Waits 0.3 s from the moment the effect is activated.
			if( waitTime >= EFFECT_WAIT_TIME )
			{
				phase = PHASE_REWARD_IN_INIT;
			}
		}
		else if( phase == PHASE_REWARD_IN_INIT )
		{//--------------------------------------------------------------------------------
			//報酬画面初期化
			waitTime = 0;
			// Takes one frame; it only clears the timer before the fade-in begins.
			phase = PHASE_REWARD_IN;
		}
		else if( phase == PHASE_REWARD_IN )
		{//--------------------------------------------------------------------------------
			//報酬画面表示（フェードはここで）
			waitTime += Time.deltaTime;
			// The overlay fades in over 0.2 s; on the last frame alpha can go slightly above 1.
			float alpha = waitTime / REWARD_IN_TIME;
			cRewardWhite.alpha = alpha;
			if( waitTime >= REWARD_IN_TIME )
			{
				// The icon and caption are switched on when the overlay reaches full alpha, just
				// before it starts fading out.
				goRewardIcon.SetActive( true );
				goRewardCaption.SetActive( true );
				waitTime = 0;
				phase = PHASE_REWARD_WHITE_IN;
			}
		}
		else if( phase == PHASE_REWARD_WHITE_IN )
		{//--------------------------------------------------------------------------------
			//報酬画面（ホワイト）表示中（フェードはここで）
			waitTime += Time.deltaTime;
			// Fades from 1 down to 0; at 0.15 s alpha is 0.5, and the last frame can go slightly
			// below 0.
			float alpha = 1.0f - (waitTime / REWARD_WHITE_IN_TIME);
			cRewardWhite.alpha = alpha;
			if( waitTime >= REWARD_WHITE_IN_TIME )
			{
				waitTime = 0;
				// Clearing the timer starts the END_WAIT_TIME hold.
				phase = PHASE_END_WAIT;
			}
		}
		else if( phase == PHASE_END_WAIT )
		{//--------------------------------------------------------------------------------
			//終了待機中
			waitTime += Time.deltaTime;
			// After the one-second hold the phase is PHASE_END; ProcPhase then stays idle and the
			// icon and caption remain visible.
			if( waitTime >= END_WAIT_TIME )
			{
				phase = PHASE_END;
			}
		}
	}
	#endregion //privateメソッド
}
