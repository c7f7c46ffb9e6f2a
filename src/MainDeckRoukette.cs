/*
 * Builds the pieces of a deck roulette from a saved card image and swaps that image when the deck
 * changes. CreatePiece loads Piece{index}.png from the persistent data folder, then adds one part
 * per card in the deck, including the friend slot. Slots with no card id use the selected helper's
 * card from FriendMenu.FriendData; the rest share the loaded deck texture. Each slot's child
 * button is wired to MainDeckManager.PushBtn. ChangeTexture replaces the shared texture and
 * destroys the previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Card;
using Sugoroku.Api;
using Sugoroku.Api.Db.User;
using System.IO;
using Sugoroku.Friend;

public class MainDeckRoukette : RouletteTouchEventManager
{
	/*----------------------------------*/
	//! define.
	/*----------------------------------*/
    public bool Isidle { get; set; }

	/*----------------------------------*/
	//! @Param.
	//---------------------------------
	//Variables.
	private bool IsRotate;
	private bool Finish;
	public int hitValue = -1;


	private BoxCollider button;

	private Texture2D CurrentTex2d;

	/*------------------------------------------------------*
	 *  properties
	 *------------------------------------------------------*/
	//---------------------------------
	//Getter.
	public bool GetIsRotate { get { return IsRotate; } }

	/**
	 * ルーレットが止まるイベント
	 */
	private void RouletteBegin()
	{	
		startTouch();
	}

	public override void Awake ()
	{
		base.Awake();
	}

	/**
	* デリゲート作成 */
	List<EventDelegate> SetDelegate(MonoBehaviour Mono, string Name)
	{
		// Returns a new one-entry list that names the target method by string, ready to assign to
		// UIButton.onClick.
		List<EventDelegate> list = new List<EventDelegate>();
		EventDelegate myDelegate = new EventDelegate();
		myDelegate.target = Mono;
		myDelegate.methodName = Name;
		list.Add( myDelegate );
		return list;
	}

	/**
	* パーツの作成 */
	public void CreatePiece( int index )
	{
		List<EventDelegate> list = SetDelegate( GameObject.Find( "MainDeckManager" ).GetComponent<MainDeckManager>(), "PushBtn" );
		if (draw != null)
		{
			byte[] byteData;
			// The path comes from the deck index, e.g. index 2 reads ".../Card/Piece2.png"; if the
			// file is missing, FileStream throws.
			using (FileStream fs = new System.IO.FileStream( Application.persistentDataPath + "/Card/Piece" + index.ToString() + ".png",
																				    FileMode.Open,
																					FileAccess.Read))
			{
				using (BinaryReader bin = new BinaryReader(fs))
				{
					byteData = bin.ReadBytes((int)bin.BaseStream.Length);
				}
			}

			// LoadImage resizes the texture to the size of the PNG data, so the 1024x1024 here is
			// only a starting size.
			CurrentTex2d = new Texture2D( 1024, 1024, TextureFormat.ARGB32, false);

			CurrentTex2d.LoadImage(byteData);

			var cardApp = GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();
			var cardAppService = new CardApplicationService( cardApp.MasterCardDictionary );
			DeckTableEntity deckTable = cardApp.DeckDictionary[ index ];
			IList<UserCardTableEntity> userCardList = cardApp.GetUserCardListInDeckAddingFriend( deckTable );
 
 			for(int i = 0; i < userCardList.Count; i++)
 			{
				// A slot whose card id is zero or less is filled with the helper's card image.
				if (userCardList[i].CardId <= 0)
				{
					Piece piece = new Piece();
					var data = piece.GetBuff2Index(FriendMenu.FriendData.CardId);
					Texture2D t = new Texture2D(256,256,TextureFormat.ARGB32, false);
					t.filterMode = FilterMode.Bilinear;
					t.LoadImage(data);
 
					draw.AddParts(new RouletteParts(t, i, 0/*Player Texture*/, 1, 1));

					piece.Close();
					GameObject o = gameObject.transform.Find("FriendIcon").gameObject;
					// The friend icon is turned to the slot's angle out of seven equal sectors,
					// e.g. slot 2 sits at -360/7*2, about -102.9 degrees.
					o.transform.rotation = Quaternion.Euler(0f, 0f, -360f / 7f * i);
				}
				else
				{
					draw.AddParts(new RouletteParts(CurrentTex2d, i, i, 2, 4));

				}



				(gameObject.transform.FindChild(i.ToString() ).gameObject.GetComponent(typeof(UIButton)) as UIButton).onClick = list;
 			}
 		}

		if( action != null )
		{
			action.setDevisionCount( draw.getPartsNum() );
		}
	}

	/**
	* パーツの全消去 */
	public void ClearAllParts()
	{
		draw.clearAllParts();
	}

	/**
	* テクスチャの変更 */
	public void ChangeTexture(int index )
	{
		if( draw != null )
		{
			byte[] byteData;
			using (FileStream fs = new System.IO.FileStream( Application.persistentDataPath + "/Card/Piece" + index.ToString() + ".png",
																				    FileMode.Open,
																					FileAccess.Read))
			{
				using (BinaryReader bin = new BinaryReader(fs))
				{
					byteData = bin.ReadBytes((int)bin.BaseStream.Length);
				}
			}

			// The new texture is loaded before changeTexture receives both the old and the new
			// one. Only then is the old texture destroyed, and CurrentTex2d is pointed at the
			// replacement.
			Texture2D tex = new Texture2D(1024,1024);

			tex.LoadImage(byteData);
			draw.changeTexture( CurrentTex2d, tex );
			if( CurrentTex2d != null )
			{
				Destroy( CurrentTex2d );
			}
			CurrentTex2d = tex;
		}
	}

	public override void Update()
	{
		base.Update();
	}
}
