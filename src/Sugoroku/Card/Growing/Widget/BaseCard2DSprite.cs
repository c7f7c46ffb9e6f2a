using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Base card2d sprite.
	/// </summary>
	public class BaseCard2DSprite : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card growing context
				CardGrowingContext cardGrowingContext	= GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
				// Get base card
				UserCardTableEntity baseCard			= cardGrowingContext.BaseCard;
				Texture2D baseCardTexture				= CardUtility.LoadThumbnailImage(baseCard.CardId);
				// The sprite covers the whole texture, with its pivot at the bottom-left corner.
				Sprite baseCard2DSprite					= Sprite.Create(baseCardTexture, new Rect(0, 0, baseCardTexture.width, baseCardTexture.height), new Vector2(0.0f, 0.0f));
				UI2DSprite baseCardSprite				= base.gameObject.GetComponent<UI2DSprite>();
				baseCardSprite.sprite2D 				= baseCard2DSprite;

				// This only drops the local reference; the sprite still uses the texture.
				baseCardTexture 						= null;
				}

		// Update is called once per frame
		void Update () {

				}

		//********************************************************************************
		/// <summary>
		/// LongPress confirmation.
		/// </summary>
		//********************************************************************************
		bool isPressed;
		/// <summary>
		/// NGUI calls this with true on press and false on release. A release clears the field,
		/// which ends the running check.
		/// </summary>
		void OnPress (bool isPressed) {
					Debug.Log("Pressed --> " + base.gameObject.name);
					Debug.Log("isPressed --> " + isPressed);

					this.isPressed = isPressed;
					// Each press starts its own check coroutine.
					if (isPressed) StartCoroutine(CheckPressTime());
		}
		
		public IEnumerator CheckPressTime () {
					float startTime = Time.time;
				while(true) {
						// Is press and press time is less than threshold
						if (isPressed && Time.time - startTime < 0.2f){
								yield return null;
						}else{
								// Is a long press
								if (Time.time - startTime >= 0.2f){
											Debug.Log("LongPress !");
											ExecuteLongPressEvent();
										}
								isPressed = false;
								break;
						}
				}
		}
	
		/// <summary>
		/// Opens the card detail for the base card through the application controller.
		/// </summary>
		void ExecuteLongPressEvent(){
					// Get card growing context
					CardGrowingContext cardGrowingContext			= GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
					// Get base card
					UserCardTableEntity baseCard					= cardGrowingContext.BaseCard;
					// Get card application controller
					CardApplicationController cardApplicationController	= GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
					// Load card detail				
					cardApplicationController.LoadCardDetail(baseCard);
		}
		}
}
