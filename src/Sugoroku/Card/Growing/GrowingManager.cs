using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

using Sugoroku.Api.Data;

namespace Sugoroku.Card.Growing{
	/// <summary>
	/// Card growing manager.
	/// </summary>
	public class GrowingManager : MonoBehaviour {

		/// <summary>
		/// Hidden for the whole growth effect and switched back on only just before the scene
		/// change.
		/// </summary>
		GameObject		unDestroyObj;
	GrowingEffect 	growEffect;			// growing effect
	Growing3DEffect	camEffect;				// growing 3d effect
	bool			isEffectPlay;			// effect play flag
	bool 			IsPush;

	// Use this for initialization
	void Awake () {
		// Awake runs before any Start, so these objects are hidden before the effects are built.
		// If no object has this name, Find returns null and SetActive throws.
		unDestroyObj = GameObject.Find("UnDestroyObjects");
		unDestroyObj.SetActive(false);
		}
	void Start () {
				// Get card application context
				CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Get card growing context
				CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
				// Initialize card growing service
				CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);
				// Get grow exp
				float addExp = cardGrowingService.CalculateRelativeCurrentExp(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);

				// Get material
				List<GrowingEffect.CARD_INFO> cardInfo = new List<GrowingEffect.CARD_INFO>();
				// Only the card id of each material is passed to the effect. An empty material
				// list gives the effect no material icons.
				for(int count=0; count<cardGrowingContext.MaterialCardList.Count; count++){
						GrowingEffect.CARD_INFO info;
						info		= new GrowingEffect.CARD_INFO();
						info.Id	= cardGrowingContext.MaterialCardList[count].CardId;

						cardInfo.Add(info);
						}

				camEffect = Growing3DEffect.createInstance();
				camEffect.SetBaseInfo(cardGrowingContext.BaseCard.CardId);
				camEffect.Play();

				//Create growing effect object.
				growEffect = GrowingEffect.createInstance();
				growEffect.Set3DEffect(camEffect.gameObject.transform.gameObject);
				// The cast truncates the experience toward zero, e.g. 12.7 becomes 12.
				growEffect.SetBaseInfo(cardGrowingContext.BaseCard, cardGrowingContext.GrowingCard.Level, (int)addExp, cardGrowingContext.BoostHpAdd, cardGrowingContext.BoostAtkAdd, cardGrowingContext.BoostSameSyncAdd);
				growEffect.SetMaterialInfo(cardInfo);

		}

		// Update is called once per frame
		void Update () {
		// The growth effect starts on the first frame the 3D effect reports "wall_in". The flag
		// stops Play from being called again on later frames of that phase.
		if(camEffect.GetPhase() == "wall_in"){
						// Wall In.
						if(isEffectPlay == false){
										isEffectPlay = true;

										growEffect.Play();
										}
						}

		//Get growing effect phase.
		if(growEffect.GetPhase() == "end" || growEffect.IsSkip == true){

						//Get touch end.
						if(Input.GetMouseButtonDown(0) || growEffect.IsSkip == true){
										// The end phase or skip flag stays true on every later
										// frame; IsPush makes the scene load happen only once.
										if(IsPush == false){
                        				unDestroyObj.SetActive(true);
                        				IsPush = true;
                        				// Change scene with fade effect //
										SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("card_improvement", ConstManager.FADE_INOUT_SPD);
										}
										}
						}
		}
	}
}
