using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card.Evolution.Widget
{
		/// <summary>
		/// The card the base card evolves into ("Evolution Card 2D Sprite"). Start asks the server
		/// for the album; AlbumGetStrategy hands it to SetEvolutionCard, which shows the card, as a
		/// black silhouette while the user has never owned it.
		/// </summary>
		public class EvolutionCard2DSprite : MonoBehaviour
		{
				void Start ()
				{
						CardBookApiBroker broker = GameObject.Find ("CardBookApiBroker").GetComponent<CardBookApiBroker> ();
						broker.RequestAlbumGet (new AlbumGetStrategy ());
				}

				public void SetEvolutionCard (Dictionary<int, AlbumGetStrategy.AlbumInfo> albumDictionary)
				{
						CardApplicationContext cardApplicationContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
						CardEvolutionContext context = cardApplicationContext.GetComponent<CardEvolutionContext> ();

						// 進化情報(進化先の無いカードは何も出さない)
						CardEvolutionTableEntity cardEvolution = cardApplicationContext.GetCardEvolution (context.BaseCard.CardId);
						if (cardEvolution == null) {
								return;
						}
						int cardId = cardEvolution.EvolutionCardId;

						Texture2D texture = CardUtility.LoadThumbnailImage (cardId);
						UI2DSprite ui2dSprite = this.gameObject.GetComponent<UI2DSprite> ();
						ui2dSprite.sprite2D = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0f, 0f), 100f);

						// 未入手のカードはシルエット
						ui2dSprite.color = albumDictionary.ContainsKey (cardId) ? Color.white : Color.black;
				}
		}
}
