/*
 * Runs the footer menu, where each button under the Base child maps by name to a scene. A click
 * first sends any pending friend favorite changes. It then either hands off to a card deck update,
 * or tears down card and friend objects and fades to the mapped scene. Footer buttons are disabled
 * during the fade and re-enabled when it ends. Start must fill the name-to-scene table before
 * clicks can transition.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Api.Friend;
using Sugoroku.Api.Db.Master;
using System.Collections.Generic;
using System.Linq;
using Sugoroku.Friend;
using Sugoroku.Friend.List;
using Sugoroku.Card;
using Sugoroku.AppCommon.Footer;

public class FooterConfig : MonoBehaviour {
	private GameObject BaseObject;
	private string transitSceneName = null;

	/// <summary>
	/// Maps button object names to scene names and is filled in Start. A name not in the table
	/// yields null, which makes FooterClick skip the transition.
	/// </summary>
	private System.Collections.Hashtable ht = new System.Collections.Hashtable ();

	/// <summary>
	/// Static so any code can lock or unlock the footer. It looks up the persistent main footer and
	/// does nothing if that footer is absent.
	/// </summary>
	public static bool IsEnableTouch{
		set {
			FooterConfig conf = ObjectAccess.getMainFooterConfig();
			if(conf != null ){
				conf.SetCollider( value );
			}
		}
	}

	public IEnumerator Transit( string name ){
		// Touch stays off from the LoadLevel call until FadeManager reports the fade is over, so a
		// second footer tap cannot start another load mid-fade.
		IsEnableTouch = false;

		//シーン移動
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(name,ConstManager.FADE_INOUT_SPD);
		//FadeOut完了待ち
		while(SingletonMonoBehaviour<FadeManager>.Instance.isFading){
			yield return null;
		}
		IsEnableTouch = true;
	}

	public void FooterClick() {
		SoundPlayer.playSoundSE( SoundDefine.SE.BUTTON , true ,false , false);

		GameObject friendAppContextObj = GameObject.Find("Friend Application Context");
		if(friendAppContextObj != null){
			string favoriteIdString = string.Empty;
			string unFavoriteIdString = string.Empty;

			FriendListContext friendListCtx = friendAppContextObj.GetComponent<FriendListContext>();
			if(friendListCtx != null){
				IDictionary<uint, bool> sendFavoriteDictionary = friendListCtx.FavoriteDictionary;
				if(null != sendFavoriteDictionary && 0 < sendFavoriteDictionary.Count){
					// Builds comma-separated id lists. For example, {5: true, 9: true, 7: false}
					// gives "5,9" and "7" once the trailing commas are cut below.
					foreach(uint friendCode in sendFavoriteDictionary.Keys){
						bool fFavorite = sendFavoriteDictionary[friendCode];
						if(fFavorite){
							favoriteIdString += friendCode + ",";
						}
						else{
							unFavoriteIdString += friendCode + ",";
						}
					}
					if (favoriteIdString.Length > 0) favoriteIdString = favoriteIdString.Substring(0, favoriteIdString.Length - 1);
					if (unFavoriteIdString.Length > 0) unFavoriteIdString = unFavoriteIdString.Substring(0, unFavoriteIdString.Length - 1);
					Debug.Log(favoriteIdString + "::" + unFavoriteIdString );

					// The broker and strategy components are reused if they are already on this
					// object; otherwise they are added once.
					FriendApiBroker friendApiBroker = this.gameObject.GetComponent<FriendApiBroker>();
					if(friendApiBroker == null){
						friendApiBroker = this.gameObject.AddComponent<FriendApiBroker>();
					}

					IFriendFavoriteStrategy apiStrategy = this.gameObject.GetComponent<FriendFavoriteStrategy>();
					if(apiStrategy == null){
						apiStrategy = this.gameObject.AddComponent<FriendFavoriteStrategy>();
					}
					friendApiBroker.RequestFriendFavorite(favoriteIdString, unFavoriteIdString, apiStrategy);
				}
			}
		}

		// UIButton.current is the button whose click is being dispatched, so this reads the scene
		// mapped to the pressed footer button.
		transitSceneName = (string)ht[ UIButton.current.name ];
		if( transitSceneName != null ){
			CardApplicationController cardAppCtrl = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
			// In formation mode the whole UI is locked and a deck update is tried first. When
			// UpdateDeck returns true, this method returns with the colliders still off and no
			// transition started.
			if(cardAppCtrl.CurrentCardService == CardServices.FORMATION){
				SetCollider(false);
				GameObject uiRootObj = GameObject.Find("UI Root");
				if(uiRootObj != null){
					SceneTransit.SetAllCollider(uiRootObj, false);
				}

				Sugoroku.Api.Deck.IDeckUpdateStrategy strategy =  this.gameObject.GetComponent<DeckUpdateStrategy>();
				if(strategy == null){
					strategy = this.gameObject.AddComponent<DeckUpdateStrategy>();
				}
				if(cardAppCtrl.UpdateDeck(strategy)){
					return;
				}
			}
			// Card state is cleaned, and the friend controller and context objects are destroyed,
			// before the scene changes.
			cardAppCtrl.CleanCardApplication();
			GameObject friendAppCntrllObj = GameObject.Find("Friend Application Controller");
			if(friendAppCntrllObj != null){
				Destroy(friendAppCntrllObj);
			}
			GameObject friendAppCntxtObj = GameObject.Find("Friend Application Context");
			if(friendAppCntxtObj != null){
				Destroy(friendAppCntxtObj);
			}

			if( transitSceneName == "main" ){
                MainApiBroker broker = GameObject.Find("MainApiBroker").GetComponent<MainApiBroker> ();
                broker.RequestRecoverGet ();
			}

			if( transitSceneName == "gacha" ){
				//デフォルトで通常ガチャ画面を開けるようにしておく。
				int type = 1;
				SceneTransit.SetNextTransit(type.ToString());
				SceneTransit.SetSceneParam(type.ToString());
			}

			StartCoroutine( Transit(transitSceneName) );
		}
	}

	// Use this for initialization
	void Awake () {
		BaseObject = this.gameObject.transform.FindChild ("Base").gameObject;
	}

	void Start(){
		ht.Add( "Quest"  , "main" );
		ht.Add( "Chara"  , "card_menu" );
		ht.Add( "Gacha"  , "gacha" );
		ht.Add( "Shop"   , "shop_menu" );
		ht.Add( "Friend" , "friend_menu" );
		ht.Add( "Option" , "etc_menu" );
		SetCollider( true );
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetActive( bool val ){
		BaseObject.SetActive( val );
	}

	/// <summary>
	/// Enables or disables every direct child of Base that carries a UIButton; children without one
	/// are left alone.
	/// </summary>
	protected void SetCollider( bool val ){
		for(int i = 0 ; i < BaseObject.transform.childCount ;i++ ){
			UIButton btn = BaseObject.transform.GetChild(i).GetComponent<UIButton>();
			if( btn != null ){
				btn.isEnabled = val;
			}
		}
	}

	public string GetTransitSceneName(){
		return transitSceneName;
	}
}
