/*
 * Keeps formation-screen state across scene loads: working copies of all decks, the main deck id,
 * a backup of the main deck, the card and position chosen for swapping, and two placeholder
 * textures. CloneDeck must run first; until then the deck methods see no dictionary and return
 * null, false or nothing. Edits go into the working copies. RollBackDeck copies the backup over
 * the main deck's copy, and ChangeMainDeck calls it for the old main deck before switching and
 * backing up the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card.Formation
{
// 画面遷移で渡したいパラメーターを設定
public class CardFormationContext : SingletonMonoBehaviour<CardFormationContext>
{
		public enum COSTOVER_TYPE {
			NORMAL_OK,		// 通常発動がパーティーコストを超えており、切り替え後の状態では使用可能
			NORMAL_ERROR,	// 通常スキルが使用不可能
			SKILL_OK,		// 特殊スキルがパーティーコストを超えており、切り替え後の状態では使用可能
			SKILL_ERROR		// 特殊スキルが使用不可能
		}
		
		/// <summary>
		/// Snapshot of the main deck taken by CloneDeck or ChangeMainDeck, which RollBackDeck
		/// restores from.
		/// </summary>
		private DeckTableEntity BackUpDeckTable;
		
		// ユーザーデッキ情報
		protected IDictionary<int, DeckTableEntity> DeckDictionary{ get; set; }
		
		public IDictionary<int, DeckTableEntity> FormationDeckDictionary { 
		get { 
			return DeckDictionary;
		} 
		} 
		
		public sbyte MainDeckId {get; private set;}
		
		/// <summary>
		/// Card currently in the slot being replaced. The confirmation panel shows a CardId of 0 as
		/// the blank card.
		/// </summary>
		public UserCardTableEntity ChangeUserCard { get; set; }
		
		/// <summary>
		/// Deck slot that receives the selected card in the after-swap preview built by the
		/// controller.
		/// </summary>
		public int Position { get; set; }
		
		public Texture2D PlusCharaCard { get; private set; }
		
		public Texture2D BlankCharaCard { get; private set; }

		void Awake ()
		{
				// A second instance destroys its whole GameObject, so only the first context
				// survives across scenes.
				if (this != SingletonMonoBehaviour<CardFormationContext>.Instance) {
						Destroy (this.gameObject);
						return;
				}
				DontDestroyOnLoad (this.gameObject);
				PlusCharaCard = Resources.Load<Texture2D> ("Image/Card/CardPlus");
				BlankCharaCard = Resources.Load<Texture2D> ("Image/Card/CardBlank");
		}	

		void Update ()
		{

		}
		
		// 編成用にデッキを複製し、メインデッキを控える
		public void CloneDeck (IDictionary<int, DeckTableEntity> deckDictionary, sbyte mainDeckId)
		{
				this.DeckDictionary = new Dictionary<int, DeckTableEntity> ();
				foreach (KeyValuePair<int, DeckTableEntity> deck in deckDictionary) {
						this.DeckDictionary [deck.Key] = CardFormationService.CloneDeck (deck.Value);
				}
				this.MainDeckId = mainDeckId;
				// The dictionary indexer throws KeyNotFoundException when mainDeckId is not among
				// the given decks.
				this.BackUpDeckTable = CardFormationService.CloneDeck (this.DeckDictionary [mainDeckId]);
		}

		// メインのデッキを取得する
		public DeckTableEntity GetMainDeck ()
		{
				return GetDeck (MainDeckId);
		}
		
		// デッキを取得する
		public DeckTableEntity GetDeck (sbyte deckId)
		{
				if (this.DeckDictionary == null || !this.DeckDictionary.ContainsKey (deckId)) {
						return null;
				}
				return this.DeckDictionary [deckId];
		}

		public void SetMainDeck (DeckTableEntity deck)
		{
				SetMainDeck (MainDeckId, deck);
		}
		
		public void SetMainDeck (sbyte deckId, DeckTableEntity deck)
		{
				// Unknown ids, or a dictionary not yet cloned, are ignored silently. Otherwise the
				// entry object is replaced outright.
				if (this.DeckDictionary == null || !this.DeckDictionary.ContainsKey (deckId)) {
						return;
				}
				this.DeckDictionary [deckId] = deck;
		}
		
		public sbyte ChangeMainDeck (sbyte mainDeckId)
		{
				sbyte result = -1;
				// Returns -1 when asked for the current main deck while a backup exists. Otherwise
				// it returns the old id only if its rollback succeeded. Example: main 1 switching
				// to 2 with a restorable deck 1 returns 1, and the backup is now of deck 2.
				if(MainDeckId == mainDeckId && this.BackUpDeckTable != null) {
					return result;
				}
				
				if (RollBackDeck ()) {
						result = MainDeckId;						
				}

				MainDeckId = mainDeckId;					

				// Throws when the new id is not in the dictionary or CloneDeck has not run.
				this.BackUpDeckTable = CardFormationService.CloneDeck(DeckDictionary[MainDeckId]);

				return result;
		}

		public bool IsExistOutputPosition ()
		{
			if (this.DeckDictionary == null) {
				return false;
			}
			
			DeckTableEntity cloneDeckTable = this.DeckDictionary [MainDeckId];
			
			// Position1 is not checked. A zero in any of positions 2 to 6 counts as an open slot.
			if (cloneDeckTable.Position2 == 0) {
				return true;
			}
			if (cloneDeckTable.Position3 == 0) {
				return true;
			}
			if (cloneDeckTable.Position4 == 0) {
				return true;
			}
			if (cloneDeckTable.Position5 == 0) {
				return true;
			}
			if (cloneDeckTable.Position6 == 0) {
				return true;
			}
			
			return false;
		}

		// 編成画面で編成したものを戻す(非破棄)
		public bool RollBackDeck ()
		{
				if (this.DeckDictionary == null) {
						return false;
				}

				// Rollback only happens while the main deck copy has an open slot among positions
				// 2 to 6. A full deck keeps its edits and returns false.
				if (!IsExistOutputPosition()) {
					return false;
				}

				if (this.BackUpDeckTable == null) {
						return false;
				}

				Log.i (" =================>>>>> RollBackDeck <<<<<================= ");

				// Restores in place through Copy rather than replacing the dictionary entry, and
				// keeps the backup for later rollbacks.
				this.DeckDictionary [MainDeckId].Copy (BackUpDeckTable);
				
				return true;
		}
}
}
