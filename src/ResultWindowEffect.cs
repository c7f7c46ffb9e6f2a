/*
 * Runs the result screen as a phase machine advanced in Update. The order is: the stage name
 * banner, then exp, coin and the exp bar started 0.05 seconds apart, then their counts, then five
 * character cards started 0.05 seconds apart, then the cards' counts, and finally the OK button
 * scaling in. Awake locates the child components and creates the cards, Start fills them from save
 * data and API broker objects, and Play begins the sequence. Each waiting phase polls a child's
 * GetPhase. OnOKButtonClicked copies the returned user status and deck cards into the header and
 * card context and sets PHASE_END for callers watching GetPhase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ResultWindowEffect : MonoBehaviour
{
	// フェイズ
	public const string PHASE_INIT				= "init";
	public const string PHASE_STAGE_NAME_INIT	= "stage_name_init";
	public const string PHASE_STAGE_NAME		= "stage_name";
	public const string PHASE_REWARD_INIT		= "reward_init";
	public const string PHASE_REWARD			= "reward";
	public const string PHASE_REWARD_WAIT		= "reward_wait";
	public const string PHASE_COUNT_INIT		= "count_init";
	public const string PHASE_COUNT				= "count";
	public const string PHASE_CARD_IN_INIT		= "card_in_init";
	public const string PHASE_CARD_IN			= "card_in";
	public const string PHASE_CARD_IN_WAIT		= "card_in_wait";
	public const string PHASE_CARD_COUNT_INIT	= "card_count_init";
	public const string PHASE_CARD_COUNT		= "card_count";
	public const string PHASE_WAIT				= "wait";
	public const string PHASE_END				= "end";

	private const float REWARD_INTERVAL = 0.05f;
	private const float CARD_INTERVAL = 0.05f;

	GameObject goOkButton;
	ResultStageName cStageName;
	ResultReward cGetCoin;
	ResultReward cGetExp;
	ResultExpBar cGetExpBar;
	ResultCharaCard[] cCard;

	string phase;
	float waitTime;
	int rewardCount;
	int cardCount;

	void Awake()
	{
		cStageName = gameObject.transform.Find("StageName").GetComponent<ResultStageName>();
		cGetCoin = gameObject.transform.Find("Coin").GetComponent<ResultReward>();
		cGetExp = gameObject.transform.Find("Exp").GetComponent<ResultReward>();
		cGetExpBar = gameObject.transform.Find("ExpBar").GetComponent<ResultExpBar>();
		cCard = new ResultCharaCard[5];
		// Five cards in a row 100 units apart, at x -200, -100, 0, 100 and 200 and y -150.
		for (int i = 0; i < 5; i++) {
			cCard[i] = ResultCharaCard.createInstance(gameObject);
			cCard[i].transform.localPosition = new Vector3(-200 + (100 * i), -150f, 0f);
		}
		goOkButton = gameObject.transform.Find("OKButton").gameObject;
		Init();
	}

	// Use this for initialization
	void Start()
	{
		UserApiBroker userAPi = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
		UserRankApiBroker apibroker = GameObject.Find("StageResultApiBroker").GetComponent<UserRankApiBroker>();
		StageResultApiBroker stageresultbroker = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>();
		Sugoroku.Card.CardApplicationController cardapController = GameObject.Find("Card Application Controller").GetComponent<Sugoroku.Card.CardApplicationController>();
		Sugoroku.Card.CardApplicationContext cardContext = GameObject.Find ("Card Application Context").GetComponent<Sugoroku.Card.CardApplicationContext> ();
		
		// 現在のステージ名表示
		bool tutorial = (MainQuestMenu.WorldId==9001) ? true : false;
		cStageName.SetStageInfo(MainQuestMenu.WorldName,MainQuestMenu.StageInfo.Name ,MainQuestMenu.StageInfo.StageId, tutorial);

		// 獲得金
		cGetCoin.SetRewardValue(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Medal);
		// 獲得経験値
		cGetExp.SetRewardValue(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp);
		// リザルトのEXPバー制御
		cGetExpBar.SetParam(userAPi.userStatusTableEntity.Rank,SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp);
		
	    // 結果表示するカードの情報をセット
		IList<Sugoroku.Api.Db.User.UserCardTableEntity> userCardListInDeck;
		// Early in the tutorial the party list is used and slot 0 is skipped, so deck slot i fills
		// card i-1.
		if (GlobalTutorial.IsTutorial && GlobalTutorial.Progress < 50) {
			userCardListInDeck = EnterProceedManager.getPartyCardList();
			for (int i=0, index=0;i<Sugoroku.Card.CardApplicationContext.DECK_MEMBER_MAX;i++){
				if (i==0) {
					continue;
				}
				cCard[index].SetCardInfo(userCardListInDeck[i], SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp);
				index++;
			}
		} else {
			// The saved deck index is offset by one to key the dictionary, e.g. saved index 0
			// reads deck 1.
			Sugoroku.Api.Db.User.DeckTableEntity deckentity = cardContext.DeckDictionary [SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.DeckIndex + 1];
			var appService = new Sugoroku.Card.CardApplicationService (cardContext.MasterCardDictionary);
			userCardListInDeck = cardContext.GetUserCardListInDeckAddingFriend (deckentity);
			// Slots with CardId 0 are empty and skipped, so filled cards pack to the left;
			// index<cCard.Length stops after five.
			for (int i=0, index=0;i<Sugoroku.Card.CardApplicationContext.DECK_MEMBER_MAX && index<cCard.Length;i++){
				if (userCardListInDeck [i].CardId == 0) {
					continue;
				}
				cCard[index].SetCardInfo(userCardListInDeck[i], SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp);
				index++;
			}
		}
		Debug.Log ("coin["+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Medal+"], exp["+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp+"], nowlv["+userAPi.userStatusTableEntity.Rank+"]");
	}
	
	// Update is called once per frame
	void Update()
	{
		ProcPhase();
	}

	public static ResultWindowEffect createInstance()
	{
		// Returns null when the prefab fails to load; otherwise the prefab is parented under "UI
		// Root".
		GameObject go = MyUtils.loadResourcePrefab("Result/ResultWindow/ResultWindowEffect", "Prefab");
		if (go == null)
			return null;
		go.transform.parent = GameObject.Find("UI Root").transform;
		// Setting parent keeps the world scale, so local scale is reset to 1 afterwards.
		go.transform.localScale = new Vector3(1, 1, 1);
		return go.GetComponent<ResultWindowEffect>();
	}
	
	public void Play()
	{
		phase = PHASE_INIT;
	}

	/// <summary>
	/// フェイズ取得
	/// </summary>
	public string GetPhase()
	{
		return phase;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Init()
	{
		rewardCount = 0;
		cardCount = 0;
		// The OK button starts flattened to zero height and is scaled back to 1 once every card
		// has finished.
		goOkButton.transform.localScale = new Vector3(1f, 0f, 1f);
		waitTime = 0f;
		phase = PHASE_END;
	}

	/// <summary>
	/// フェイズ処理
	/// </summary>
	void ProcPhase()
	{
		if (phase == PHASE_INIT) {
			Init();
			phase = PHASE_STAGE_NAME_INIT;
		} else if (phase == PHASE_STAGE_NAME_INIT) {
			cStageName.Play();
			phase = PHASE_STAGE_NAME;
		} else if (phase == PHASE_STAGE_NAME) {
			if (cStageName.GetPhase() == ResultStageName.PHASE_END) {
				phase = PHASE_REWARD_INIT;
			}
		} else if (phase == PHASE_REWARD_INIT) {
			// rewardCount picks the element to start: 0 is exp, 1 is coin and 2 is the exp bar.
			// After each start the machine waits REWARD_INTERVAL before the next.
			switch (rewardCount) {
			case 0:
				cGetExp.Play();
				break;
			case 1:
				cGetCoin.Play();
				break;
			case 2:
				cGetExpBar.Play();
				break;
			}
			waitTime = 0f;
			phase = PHASE_REWARD;
		}else if (phase == PHASE_REWARD) {
			waitTime += Time.deltaTime;
			if (REWARD_INTERVAL <= waitTime) {
				rewardCount++;
				if (rewardCount < 3) {
					phase = PHASE_REWARD_INIT;
				} else {
					phase = PHASE_REWARD_WAIT;
				}
			}
		} else if (phase == PHASE_REWARD_WAIT) {
			// Only the exp bar's phase is checked before counting starts.
			if (cGetExpBar.GetPhase() == ResultReward.PHASE_END) {
				phase = PHASE_COUNT_INIT;
			}
		} else if (phase == PHASE_COUNT_INIT) {
			// All three counts start together; only the exp bar gates the next phase, so the
			// 1-second coin and exp countdowns run alongside it.
			cGetCoin.PlayCountDown();
			cGetExp.PlayCountDown();
			cGetExpBar.PlayCount();
			phase = PHASE_COUNT;
		} else if (phase == PHASE_COUNT) {
			if (cGetExpBar.GetPhase() == ResultExpBar.PHASE_END) {
				phase = PHASE_CARD_IN_INIT;
			}
		} else if (phase == PHASE_CARD_IN_INIT) {
			// cardCount runs 0 to 4, starting one card every CARD_INTERVAL.
			cCard[cardCount].Play();
			waitTime = 0f;
			phase = PHASE_CARD_IN;
		} else if (phase == PHASE_CARD_IN) {
			waitTime += Time.deltaTime;
			if (CARD_INTERVAL <= waitTime) {
				cardCount++;
				if (cardCount < 5) {
					phase = PHASE_CARD_IN_INIT;
				} else {
					phase = PHASE_CARD_IN_WAIT;
				}
			}
		} else if (phase == PHASE_CARD_IN_WAIT) {
			// Only the fifth card is awaited, since it was started last.
			if (cCard[4].GetPhase() == ResultCharaCard.PHASE_END) {
				phase = PHASE_CARD_COUNT_INIT;
			}
		} else if (phase == PHASE_CARD_COUNT_INIT) {
			for (int i = 0; i < 5; i++) {
				cCard[i].PlayCount();
			}
			phase = PHASE_CARD_COUNT;
		} else if (phase == PHASE_CARD_COUNT) {
			// Stays true only if all five cards have reached PHASE_END.
			bool isCardActive = true;
			for (int i = 0; i < 5; i++) {
				if (cCard[i].GetPhase() != ResultCharaCard.PHASE_END) {
					isCardActive = false;
				}
			}
			if (isCardActive) {
				// The button grows to full height over 0.5 seconds; PHASE_WAIT has no branch, so
				// the machine idles there until OnOKButtonClicked.
				iTween.ScaleTo(goOkButton, iTween.Hash("y", 1f, "time", 0.5f));
				phase = PHASE_WAIT;
			}
		}
	}
	
	/// <summary>
	/// OKボタンクリック時
	/// </summary>
	public void OnOKButtonClicked()
	{
    	StageResultApiBroker resultApiBroker = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>();
		// The header is refreshed only when the result table and its user status both exist.
		if (resultApiBroker.ResultTable != null && resultApiBroker.ResultTable.UserStatus != null) {
			HeaderConfig header = GameObject.Find ("MainHeader").GetComponent<HeaderConfig>();
			header.SetParameter(resultApiBroker.ResultTable.UserStatus);
		}
		Sugoroku.Card.CardApplicationContext cardContext = GameObject.Find ("Card Application Context").GetComponent<Sugoroku.Card.CardApplicationContext> ();
    	if (resultApiBroker.ResultTable != null && resultApiBroker.ResultTable.UserDeck != null) {
			for(int i=0; i<resultApiBroker.ResultTable.UserDeck.Count; i++) {
				// Deck entries with CardId 0 are empty slots; every other entry replaces the
				// matching user card held by the card context.
				if  (resultApiBroker.ResultTable.UserDeck[i].CardId == 0){
					continue;
				}
				cardContext.ReplaceUserCard(resultApiBroker.ResultTable.UserDeck[i]);
			}
		}
		phase = PHASE_END;
	}
}
