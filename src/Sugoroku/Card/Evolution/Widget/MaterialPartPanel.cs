/*
 * Fills up to five material-card slots on the evolution screen from the required-material counts
 * held in CardEvolutionContext, then disables the having panels of slots left unused. For each
 * required card id, in the dictionary's key order, it finds the slot named "Material Card Panel"
 * plus a one-based index and sets the card id on that slot's sprite child. It then shows the
 * thumbnail, writes the required count and the held count, and dims the sprite when fewer are held
 * than required. Everything runs once in Start and reads the dictionaries the context holds at
 * that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card.Evolution.Widget
{
		public class MaterialPartPanel : MonoBehaviour
		{
				protected const int MATERIAL_MAX = 5;

				void Start ()
				{
						// CardApplicationContextの取得
			CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			
						CardEvolutionContext context = cardApplicationContext.GetComponent<CardEvolutionContext> ();
			
						// 必要素材が設定情報を取得
			IDictionary<int ,int> necessaryMaterialCardDictionary = context.NecessaryMaterialCardDictionary;
			
						// 所持素材を取得
			IDictionary<int /* card id */, List<UserCardTableEntity>> havingMaterialCardDictionary = context.HavingMaterialCardDictionary;

						// One-based slot index, raised before each slot is handled, so after the
						// loop it is the last slot index reached and the hiding loop starts just
						// past it.
						int num = 0;
						foreach (int cardId in necessaryMaterialCardDictionary.Keys) {
								
								num += 1;
								
								// With six or more required ids, the sixth raises num to 6 and
								// stops here, so the hiding loop starts at 7 and does nothing.
								if (num > MATERIAL_MAX) {
										break;
								}
								
								GameObject materialPanel = GameObject.Find ("Material Card Panel" + num);

								if (materialPanel == null) {
										break;
								}
			
				GameObject spriteObject = GameObject.Find ("Material Card Panel" + num + "/Card 2D Sprite");
			
				EvolutionMaterialCardPanel materialCardPanel = spriteObject.GetComponent<EvolutionMaterialCardPanel> ();
			
				materialCardPanel.CardId = cardId;
			
				// Material Card
								MaterialCard materialCard = materialPanel.GetComponent<MaterialCard> ();
			
								// A slot without a MaterialCard component still has its CardId set
								// above, but gets no image, counts or dimming.
								if (materialCard == null) {
										// 素材が設定されていない
										continue;
			
								}
			
								Texture2D texture = CardUtility.LoadThumbnailImage (cardId);
			
								Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0f, 0f), 100f, 1, SpriteMeshType.FullRect);
			
								if (materialCard.CardSprite != null) {
										materialCard.CardSprite.sprite2D = sprite;
								}
			
								texture = null;
			
								if (materialCard.NecessaryLabel != null) {
										materialCard.NecessaryLabel.text = necessaryMaterialCardDictionary [cardId].ToString ();
								}
			
								if (materialCard.CurrentLabel != null) {
				
										// An id missing from the held dictionary shows 0 and is
										// always dimmed.
										if (!havingMaterialCardDictionary.ContainsKey (cardId)) {
												materialCard.CurrentLabel.text = 0.ToString ();
					
												// 不足していたら色を変える
												materialCard.CardSprite.alpha = 0.5f;
				
										} else {
												materialCard.CurrentLabel.text = havingMaterialCardDictionary [cardId].Count.ToString ();
					
												// 不足していたら色を変える
												if (necessaryMaterialCardDictionary [cardId] > havingMaterialCardDictionary [cardId].Count) {
														materialCard.CardSprite.alpha = 0.5f;
												}
				
										}
								}
						}

			
						// 空白のPanelを隠す
			for (int i = (num + 1); i <= MATERIAL_MAX; i++) {
				// Example: two required ids leave num at 2, so slots 3, 4 and 5 get only their
				// "Having Panel" child's UIPanel disabled.
				UIPanel materialPanel = GameObject.Find ("Material Card Panel" + i + "/Having Panel").GetComponent<UIPanel> ();
				materialPanel.enabled = false;
			}
				}
		}
}
