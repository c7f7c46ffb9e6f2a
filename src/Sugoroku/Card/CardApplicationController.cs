/*
 * Drives entry to and exit from the card screens. Each Initialize method starts a service: it
 * records the service, clears the back stack, the view lock and the list selection, and removes
 * the other services' contexts. It then makes sure the service's controller sits on this object
 * and its context on the shared CardApplicationContext object, and prepares that context.
 * PushCardScene and PopCardScene keep the return path and fall back to the card menu.
 * CleanCardApplication undoes a service on leaving, UpdateDeck sends a changed main deck, and the
 * LoadCardDetail overloads fill the detail panel and lock the list buttons while it shows.
 */
using System.Collections.Generic;
using UnityEngine;

using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Deck;
using Sugoroku.Card.Detail.Widget;
using Sugoroku.Card.Evolution;
using Sugoroku.Card.Formation;
using Sugoroku.Card.Growing;
using Sugoroku.Card.Sale;

namespace Sugoroku.Card
{
	/// <summary>
	/// Moves between the card screens, on the "Card Application Controller" object: which card
	/// service is running (growing, evolution, formation, sale), the stack of screens to go back
	/// to, and the card detail panel.
	/// </summary>
	public class CardApplicationController : SingletonMonoBehaviour<CardApplicationController>
	{
		private const string MENU_SCENE = "card_menu";

		public CardServices CurrentCardService { get; set; }

		// 詳細表示中は一覧のボタンを押せない
		public bool isViewButtonLock;

		/// <summary>
		/// Scene names to go back to, newest on top; cleared whenever a service starts or the card
		/// screens are left.
		/// </summary>
		private readonly Stack<string> sceneStack = new Stack<string> ();

		// 一度見たカード画面のチュートリアル(TipsViewFlg のビットにも保存される)
		public static bool isPlayedCardGrowingAdv2;
		public static bool isPlayedCardFormationAdv1;
		public static bool isPlayedCardFormationAdv2;
		public static bool isPlayedCardFormationAdv3;

		void Awake ()
		{
			// Duplicate instances destroy their GameObject, so only the instance that is kept
			// loads the flags.
			if (this != CardApplicationController.Instance) {
				Destroy (this.gameObject);
				return;
			}
			DontDestroyOnLoad (this.gameObject);
			// The flags start from the bits the tip widgets saved.
			AppSave appSave = SingletonMonoBehaviour<AppSave>.Instance;
			// Without AppSave the flags keep their current static values.
			if (appSave != null) {
				uint[] tips = appSave.appsave.TipsViewFlg;
				// These bit indices must match the ones the tip widgets set, or a tip that was
				// already seen would show again.
				isPlayedCardGrowingAdv2 = BitFlag.Get (tips, 65);
				isPlayedCardFormationAdv1 = BitFlag.Get (tips, 67);
				isPlayedCardFormationAdv2 = BitFlag.Get (tips, 68);
				isPlayedCardFormationAdv3 = BitFlag.Get (tips, 69);
			}
		}

		public void InitializeCardGrowing ()
		{
			// StartService comes first because it removes the other contexts; the Use calls after
			// it then find or add the ones this service needs.
			StartService (CardServices.GROWING);
			Use<CardGrowingController> (this.gameObject);
			// SetGrowingStart runs on every entry, even when the context was already there.
			Use<CardGrowingContext> (ContextObject ()).SetGrowingStart ();
		}

		public void InitializeCardEvolution ()
		{
			StartService (CardServices.EVOLUTION);
			Use<CardEvolutionController> (this.gameObject);
			// Both Initialize calls run on every entry, even when the context is kept from before.
			CardEvolutionContext context = Use<CardEvolutionContext> (ContextObject ());
			context.InitializeHavingMaterialCardDictionary ();
			context.InitializeNecessaryMaterialCardDictionary ();
		}

		public void InitializeCardFormation ()
		{
			StartService (CardServices.FORMATION);
			Use<Sugoroku.Card.Formation.CardFormationController> (this.gameObject);
			CardApplicationContext appContext = CardApplicationContext.Instance;
			// The formation edits a copy of the decks made by CloneDeck; UpdateDeck later compares
			// that copy with the saved DeckDictionary and MainDeckId.
			Use<CardFormationContext> (ContextObject ()).CloneDeck (appContext.DeckDictionary, appContext.MainDeckId);
		}

		// キャラ一覧/売却
		public void InitializeCardChara ()
		{
			StartService (CardServices.CHARA);
			// Chara and material share the sale controller and differ here only in
			// CurrentCardService.
			Use<CardSaleController> (this.gameObject);
		}

		// 進化素材一覧/売却
		public void InitializeCardMaterial ()
		{
			StartService (CardServices.MATERIAL);
			Use<CardSaleController> (this.gameObject);
		}

		private void StartService (CardServices service)
		{
			this.CurrentCardService = service;
			this.sceneStack.Clear ();
			this.isViewButtonLock = false;
			// 一覧の選択はサービスの開始で空にする(一覧に入るたびには消さない)
			if (List.CardListController.Instance != null) {
				// The list singleton can be null when no card list exists, and then there is
				// nothing to clear.
				List.CardListController.Instance.InitializeSelectionCardList ();
			}
			// Contexts of the other services are removed so their state is not carried into this
			// one.
			CardApplicationContext.Instance.DestroyOtherContext (service);
		}

		private static GameObject ContextObject ()
		{
			return CardApplicationContext.Instance.gameObject;
		}

		/// <summary>
		/// Adds the component only when it is missing, so a second entry reuses the existing one
		/// along with its state.
		/// </summary>
		private static T Use<T> (GameObject owner) where T : Component
		{
			T component = owner.GetComponent<T> ();
			if (component == null) {
				component = owner.AddComponent<T> ();
			}
			return component;
		}

		// 戻り先の画面を積む
		public void PushCardScene (string sceneName)
		{
			this.sceneStack.Push (sceneName);
		}

		// 戻り先の画面を取り出す(無ければカードメニュー)
		public string PopCardScene ()
		{
			return this.sceneStack.Count > 0 ? this.sceneStack.Pop () : MENU_SCENE;
		}

		public void BackScene ()
		{
			// Pops before loading, so each back step uses up one entry; with an empty stack it
			// goes to the card menu.
			FadeManager.Instance.LoadLevel (PopCardScene (), ConstManager.FADE_INOUT_SPD);
		}

		/// <summary>
		/// Leaves the card screens: the service ends, its controllers and contexts go.
		/// </summary>
		public void CleanCardApplication ()
		{
			// OUT matches none of the services, so DestroyOtherContext below removes all three
			// contexts.
			this.CurrentCardService = CardServices.OUT;
			this.sceneStack.Clear ();
			this.isViewButtonLock = false;
			DestroyComponent (this.gameObject.GetComponent<CardGrowingController> ());
			DestroyComponent (this.gameObject.GetComponent<CardEvolutionController> ());
			DestroyComponent (this.gameObject.GetComponent<Sugoroku.Card.Formation.CardFormationController> ());
			DestroyComponent (this.gameObject.GetComponent<CardSaleController> ());
			// Checked because the context singleton may be missing at this point.
			if (CardApplicationContext.Instance != null) {
				CardApplicationContext.Instance.DestroyOtherContext (CardServices.OUT);
			}
		}

		private static void DestroyComponent (Component component)
		{
			if (component != null) {
				DestroyImmediate (component);
			}
		}

		/// <summary>
		/// Sends the formation's main deck to the server when it differs from the saved one (or
		/// another deck became main). True when a request went out: the strategy then goes on.
		/// </summary>
		public bool UpdateDeck (IDeckUpdateStrategy strategy)
		{
			CardFormationContext formation = CardFormationContext.Instance;
			CardApplicationContext appContext = CardApplicationContext.Instance;
			// Returns false, with no request, when any needed object or the saved decks are
			// missing.
			if (formation == null || appContext == null || appContext.DeckDictionary == null) {
				return false;
			}
			DeckTableEntity deck = formation.GetMainDeck ();
			// The main deck must be among the saved decks so there is something to compare it
			// against.
			if (deck == null || !appContext.DeckDictionary.ContainsKey (deck.DeckId)) {
				return false;
			}
			DeckTableEntity saved = appContext.DeckDictionary [deck.DeckId];
			// Example: with the same positions but the main deck moved from 1 to 2, the decks
			// still count as changed and deck 2 is sent.
			bool changed = formation.MainDeckId != appContext.MainDeckId
				|| deck.Position1 != saved.Position1 || deck.Position2 != saved.Position2 || deck.Position3 != saved.Position3
				|| deck.Position4 != saved.Position4 || deck.Position5 != saved.Position5 || deck.Position6 != saved.Position6;
			if (!changed) {
				return false;
			}
			// Finds the broker by object name, so the scene must hold a "Card Api Broker" object.
			CardApiBroker broker = GameObject.Find ("Card Api Broker").GetComponent<CardApiBroker> ();
			broker.RequestDeckUpdate (strategy, deck);
			return true;
		}

		/// <summary>
		/// Asks whether to leave a deck that has an empty slot: it is rolled back to what it was.
		/// </summary>
		public void OpenRollBackConfirm (bool isMove)
		{
			// The labels are found by name in the loaded scene; "Notice Label" is searched
			// scene-wide.
			CardConfirmationViewHelper helper = GameObject.Find ("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper> ();
			helper.AppearConfirmationPanel ();
			GameObject.Find ("Confirmation Panel/Caption Label").GetComponent<UILabel> ().text = "パーティ編成";
			GameObject.Find ("Notice Label").GetComponent<UILabel> ().text = isMove
				? "空きのあるパーティーは元に戻ります。\nよろしいですか？"
				: "空きのあるパーティーは保存できません。";
			// Only when leaving is the negative button shown; when saving, just the notice
			// appears.
			if (isMove) {
				helper.AppearNegativeButton ();
			}
		}

		/// <summary>
		/// Shows the detail panel for one of the user's cards.
		/// </summary>
		public void LoadCardDetail (UserCardTableEntity userCard)
		{
			CardDetailPanel panel = CardDetailPanel.Instance;
			// Without a panel or a card nothing happens, and the buttons stay unlocked.
			if (panel == null || userCard == null) {
				return;
			}
			// Locks the list buttons while the detail shows; StartService and CleanCardApplication
			// clear the lock.
			this.isViewButtonLock = true;
			// Each widget type is filled on every matching child of the panel, inactive ones
			// included.
			Widget<Detail.Widget.Character2DSprite> (panel, w => w.SetCharacter (userCard));
			Widget<ElementRarity2DSprite> (panel, w => w.SetElementRarity (userCard));
			Widget<Detail.Widget.Background2DSprite> (panel, w => w.SetBackground (userCard));
			Widget<NameLabel> (panel, w => w.SetName (userCard));
			Widget<Detail.Widget.MaxLevelLabel> (panel, w => w.SetMaxLevel (userCard));
			Widget<Detail.Widget.CurrentLevelLabel> (panel, w => w.SetCurrentLevel (userCard));
			Widget<Detail.Widget.BeyondMaxLevelLabel> (panel, w => w.SetBeyondMaxLevel (userCard));
			Widget<Detail.Widget.HpLabel> (panel, w => w.SetHp (userCard));
			Widget<AttackLabel> (panel, w => w.SetAttack (userCard));
			Widget<CostLabel> (panel, w => w.SetCost (userCard));
			Widget<Detail.Widget.NecessaryExpLabel> (panel, w => w.SetNecessaryExp (userCard));
			Widget<CurrentExpLabel> (panel, w => w.SetCurrentExp (userCard));
			Widget<WorldLabel> (panel, w => w.SetWorld (userCard));
			Widget<DescriptionLabel> (panel, w => w.SetDescription (userCard));
			Widget<SkillLevelLabel> (panel, w => w.SetSkillLevel (userCard));
			Widget<LeaderSkillNameLabel> (panel, w => w.SetLeaderSkillName (userCard));
			Widget<LeaderSkillDescriptionLabel> (panel, w => w.SetLeaderSkillDescription (userCard));
			Widget<LeaderSkillCandyLabel> (panel, w => w.SetLeaderSkillCandy (userCard));
			Widget<BattleSkillNameLabel> (panel, w => w.SetBattleSkillName (userCard));
			Widget<BattleSkillDescriptionLabel> (panel, w => w.SetBattleSkillDescription (userCard));
			Widget<BattleSkillCandyLabel> (panel, w => w.SetBattleSkillCandy (userCard));
			Widget<SugorokuSkillNameLabel> (panel, w => w.SetSugorokuSkillName (userCard));
			Widget<SugorokuSkillDescriptionLabel> (panel, w => w.SetSugorokuSkillDescription (userCard));
			Widget<SugorokuSkillCandyLabel> (panel, w => w.SetSugorokuSkillCandy (userCard));
		}

		/// <summary>
		/// Shows the detail panel for a master card (card book, gacha): the panel fills itself.
		/// </summary>
		public void LoadCardDetail (MasterCardTableEntity masterCard)
		{
			CardMasterListJSONEntity card = masterCard as CardMasterListJSONEntity;
			// A plain master entity is swapped for the context's entry with the same card id,
			// which has the skill list; a null argument stays null and the method returns.
			if (card == null && masterCard != null) {
				card = CardApplicationContext.Instance.GetMasterCardWithSkillIdList (masterCard.CardId);
			}
			CardDetailPanel panel = CardDetailPanel.Instance;
			if (panel == null || card == null) {
				return;
			}
			this.isViewButtonLock = true;
			panel.SetCardDetail (card);
		}

		private static void Widget<T> (Component panel, System.Action<T> set) where T : Component
		{
			// Passing true includes inactive children as well as the panel's own object.
			foreach (T widget in panel.GetComponentsInChildren<T> (true)) {
				set (widget);
			}
		}
	}
}
