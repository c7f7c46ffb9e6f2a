using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Evolution
{
	/// <summary>
	/// The evolution rules read from the card master: the medals an evolution costs and whether
	/// the user holds the materials its row asks for.
	/// </summary>
	public class CardEvolutionService
	{
		private IDictionary<int, CardMasterListJSONEntity> masterCardDictionary;

		public CardEvolutionService (IDictionary<int, CardMasterListJSONEntity> masterCardDictionary)
		{
			this.masterCardDictionary = masterCardDictionary;
		}

		/// <summary>
		/// The cost is the sale price (SellMedal) of each material used, times how many are used.
		/// </summary>
		public long CalculateMedalFromCards (UserCardTableEntity baseCard, IDictionary<int, int> necessaryMaterialCardDictionary)
		{
			long medal = 0;
			foreach (KeyValuePair<int, int> pair in necessaryMaterialCardDictionary) {
				CardMasterListJSONEntity master;
				if (this.masterCardDictionary.TryGetValue (pair.Key, out master)) {
					medal += (long)master.SellMedal * pair.Value;
				}
			}
			return medal;
		}

		/// <summary>
		/// True when the card has an evolution and the user holds, besides the base card, each
		/// material card of the row as many times as the row names it.
		/// </summary>
		public bool IsReadyEvolutionWithoutMedal (UserCardTableEntity baseCard, CardEvolutionTableEntity cardEvolution, IDictionary<uint, UserCardTableEntity> userCardDictionary)
		{
			if (baseCard == null || cardEvolution == null) {
				return false;
			}
			Dictionary<int, int> need = new Dictionary<int, int> ();
			int[] ids = { cardEvolution.MaterialCardId1, cardEvolution.MaterialCardId2, cardEvolution.MaterialCardId3, cardEvolution.MaterialCardId4, cardEvolution.MaterialCardId5,
				cardEvolution.MaterialCardId6, cardEvolution.MaterialCardId7, cardEvolution.MaterialCardId8, cardEvolution.MaterialCardId9, cardEvolution.MaterialCardId10 };
			foreach (int id in ids) {
				if (id != 0) {
					need [id] = need.ContainsKey (id) ? need [id] + 1 : 1;
				}
			}
			foreach (UserCardTableEntity card in userCardDictionary.Values) {
				if (card.UniqueCardId != baseCard.UniqueCardId && need.ContainsKey (card.CardId)) {
					need [card.CardId]--;
				}
			}
			foreach (int left in need.Values) {
				if (left > 0) {
					return false;
				}
			}
			return true;
		}
	}
}
