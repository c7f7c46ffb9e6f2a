/*
 * Builds the list of helpers to pick from and records the chosen one before moving to the deck
 * scene. Create starts a coroutine that asks MainFriendApiBroker for helpers and waits until its
 * FriendList is filled. It then spawns one button per helper, named by its list index, and starts
 * MemberManager's tutorial. Click reads that index back from the pressed button's name and stores
 * the helper in the static FriendId and FriendData, which outlive the scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Friend;
using Sugoroku.Friend.Broker;
using Sugoroku.Api;

public class FriendMenu : MonoBehaviour
{
	/*----------------------------------*/
	//! @Param.
	/*----------------------------------*/
	public static int FriendId {get; set;} //< 友達のid.
	public static Sugoroku.Api.Db.Master.FriendMasterTableEntity FriendData { get; set; } //!< 友人情報.

	private int FriendMax;


	/*----------------------------------*/
	//! @method.
	/*----------------------------------*/
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		if( GlobalTutorial.IsTutorial )
		{
			FooterConfig.IsEnableTouch = false;
		}
	}

	public void Open()
	{
		FriendMax = 8;
	}

	public void Click()
	{
		//! ボタン押したら全部無効にする.
		for( int i = 0; i < gameObject.transform.childCount; i++ )
		{
			// Every child button is disabled so a second tap cannot start another scene load.
			gameObject.transform.GetChild( i ).GetComponent<UIButton>().isEnabled = false;
		}

		MainFriendApiBroker api = GameObject.Find ("MainFriendApiBroker").GetComponent<MainFriendApiBroker>();
		// The button name is the index set in CreateObjects, e.g. the button named "2" maps to
		// FriendList[2].
		FriendId = api.FriendList[ int.Parse(UIButton.current.name) ].UserId;
		FriendData = api.FriendList[int.Parse(UIButton.current.name)];
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("main_nml_deck", ConstManager.FADE_INOUT_SPD);
	}
	
	//! 友達の作成.
	IEnumerator CreateObjects()
	{
		MainFriendApiBroker api = GameObject.Find( "MainFriendApiBroker" ).GetComponent<MainFriendApiBroker>();
		api.RequestRecoverGet();
		// RequestRecoverGet resets FriendList to null, so this loop waits for the reply; after an
		// API error the broker sets an empty list and no buttons are made.
		while( api.FriendList == null )
		{
			yield return null;
		}
		
		Transform panelTransform = gameObject.transform;

		/**
		 *  タッチイベント.
		 */
		List<EventDelegate> list = new List<EventDelegate>();
		// One delegate list is shared by every button, so each click calls Click on this
		// component.
		EventDelegate myDelegate = new EventDelegate();
		myDelegate.target = this;
		myDelegate.methodName = "Click";
		list.Add( myDelegate );

		Thumb thumb = new Thumb();

		for( int i = 0; i < api.FriendList.Count; i++ )
		{
			Sugoroku.Api.Db.User.UserCardTableEntity card = new Sugoroku.Api.Db.User.UserCardTableEntity();
			card.Copy( api.FriendList[i] );
			GameObject g = FriendUtility.InstantiateFriendButton( gameObject, 
																(uint)api.FriendList[i].UserId, 
																api.FriendList[i].Name, 
																api.FriendList[i].Rank, 
																api.FriendList[i].Point, 
																api.FriendList[i].DateUpdate,
																card);
			
			//! ボタン名.
			g.name = i.ToString();

			// During the tutorial only the first helper button stays enabled.
			if( GlobalTutorial.IsTutorial && i > 0 )
			{
				g.GetComponent<UIButton>().isEnabled = false;
			}

			//! イベント.
			UIButton ub = g.GetComponent<UIButton>();
			ub.onClick = list;
		}

		gameObject.GetComponent<UIGrid>().Reposition();
	
		UIAnchor anchor = gameObject.GetComponent<UIAnchor>();
		anchor.runOnlyOnce = true; 

		GameObject.Find("MemberManager").GetComponent<MemberManager>().MemberTutorial();
	}// CreateObjects

	public void Create()
	{
		StartCoroutine( CreateObjects() );
	}

}
