/*
 * Loads the map's slot master data from the server in a fixed order and, unless told otherwise,
 * refreshes the user's ticket items. One instance lives on its own GameObject. connection sends
 * the jackpot item request at once, sets connectStep to 0 and starts the base class's OnConnect
 * coroutine. execConnection then moves connectStep from 0 to 3, and each step waits while fConnect
 * is true before sending the next request. Each response handler rebuilds one static lottery
 * table, and step 3 ends the sequence by setting connectStep back to -1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

public class MapNeedInfomationApi : ExApiBroker {
	
	// パス.
	private const string PATH_STAGE_MJPI = "stage/mjpi";
	private const string PATH_STAGE_MJPM = "stage/mjpm";
	private const string PATH_STAGE_MSCUTIN = "stage/mslotcutin";
    
    // ハイスコアと所持ゴールドの情報を取得した直後か
    private bool fExistSaveData = false;
	
	// 接続ステップ.
	int connectStep = -1;
	
    #region Singleton

    private static MapNeedInfomationApi instance = null;
    public static MapNeedInfomationApi Instance
    {
        get{
            return createInstance();
        }
    }

    /// <summary>
    /// Creates the instance on first use, on a new unnamed GameObject; later calls return that same
    /// instance.
    /// </summary>
    public static MapNeedInfomationApi createInstance()
    {
        if( instance == null )
        {
            GameObject obj = new GameObject();
            instance = obj.AddComponent<MapNeedInfomationApi>();
        }
        return instance;
    }

    public static void deleteInstance()
    {
        if( instance != null )
        {
            // Stopping first resets connectStep, so isConnect reports false before the object is
            // destroyed.
            instance.stopConnection();
            GameObject.DestroyObject( instance.gameObject );
            instance = null;
        }
    }
    #endregion
	
	/**
	 *  接続.
	 */
	public void connection( bool _fExistSaveData)
	{
        fExistSaveData = _fExistSaveData;
		// Stopping any earlier sequence here means a repeated call starts over from the jackpot
		// item request instead of resuming at its old step.
		stopConnection();
		
		// ジャックポット情報取得.
        RequestJackPotItem();
		
		// 進捗状況を保持.
		connectStep = 0;
		StartCoroutine( "OnConnect" );
	}
	
	/**
	 *  切断.
	 */
	public override void stopConnection()
	{
		// 進捗状況を初期化.
		connectStep = -1;
		base.stopConnection();
	}
	
	/**
	 *  接続中チェック.
	 */
	public override bool isConnect()
	{
		// -1 means idle; 0 to 3 are the steps of the sequence.
		return( this.connectStep >= 0 );
	}
	
	/**
	 *  APIの実行毎に実行される.
	 */
	protected override void execConnection()
	{
		switch( this.connectStep )
		{
		case 0:
			// ジャックポット情報取得後.
			if( fConnect )
			{
				break;
			}
			// ジャックポット前抽選情報の取得.
			RequestJackPotMagni();
			// 次の処理へ.
			this.connectStep++;
			break;
		case 1:
			// ジャックポット前抽選情報取得後.
			if( fConnect )
			{
				break;
			}
            Log.i(" >>>> MapNeedInformation Item >>>> " + fExistSaveData );

            // ハイスコアと所持ゴールドの情報を取得直後は、取得しない.
            if ( !fExistSaveData ) 
            {
                // An existing strategy component is reused, so repeated sequences don't stack
                // components on this object.
                ItemUListStrategy uitem = gameObject.GetComponent<ItemUListStrategy>();
                if ( uitem == null ) uitem = gameObject.AddComponent<ItemUListStrategy>();

                // ユーザーアイテム情報.
                Sugoroku.Api.Item.ItemApiBroker.Instance.RequestItemUList(uitem);

                // fConnect is set here by hand and cleared only in OnUserItemListReceived, which
                // holds step 2 until the item list has been handled. When fExistSaveData is true,
                // this step sends nothing and moves straight on.
                fConnect = true;
            }
            // 次の処理へ.
			this.connectStep++;
			break;
		
		case 2:
			// スロット演出情報取得.
			if( fConnect )
			{
				break;
			}
			// スロットカットイン発生率情報の取得.
			RequestSlotCutinMagni();
			// 次の処理へ.
			this.connectStep++;
			break;
		
		case 3:
			if( fConnect )
			{
				break;
			}
			else
			{
				// All three table requests are done, so the step returns to -1 and isConnect turns
				// false.
				stopConnection();
			}
			break;
		}
	}
	
	/**
	 *  ジャックポット情報取得.
	 */
	void RequestJackPotItem()
	{
        Request(PATH_STAGE_MJPI, null, null, new FuncResponse(ResponseJackPotItem) );
	}
	void ResponseJackPotItem( object result )
	{
		if( result == null )
		{
			return;
		}
		
		// 抽選テーブルを再作成.
		SlotProbabilityTableEntity.delete();
		IDictionary ret = (IDictionary)result;
		DictionaryConverter converter = new DictionaryConverter( ret );
		if( !DictionaryConverter.isExistKey( ret, "jackpot_item" )	)
		{
			// NG.
			return;
		}
		IList items = (IList)ret[ "jackpot_item" ];
		SlotProbabilityTableEntity.create( items );
	}
	
	/**
	 *  ジャックポット前抽選情報取得.
	 */
	void RequestJackPotMagni()
	{
        Request(PATH_STAGE_MJPM, null, null, new FuncResponse(ResponseJackPotMagni) );
	}
	void ResponseJackPotMagni( object result )
	{
		if( result == null )
		{
			return;
		}
		
		SlotMagnificationTableEntity.delete();
		IDictionary ret = (IDictionary)result;
		DictionaryConverter converter = new DictionaryConverter( ret );
		if( !DictionaryConverter.isExistKey( ret, "jackpot_magnification" )	)
		{
			// NG.
			return;
		}
		IList items = (IList)ret[ "jackpot_magnification" ];
		SlotMagnificationTableEntity.create( items );
	}
	
	/**
	 *  スロットカットイン発生率情報取得.
	 */
	void RequestSlotCutinMagni()
	{
        Request(PATH_STAGE_MSCUTIN, null, null, new FuncResponse(ResponseSlotCutinMagni) );
	}
	void ResponseSlotCutinMagni( object result )
	{
		if( result == null )
		{
			return;
		}
		
		CutinTypeProbabilityTableEntity.delete();
		// Unlike the other two responses, this result is used directly as the row list rather than
		// as a dictionary that holds one.
		CutinTypeProbabilityTableEntity.create( (IList)result );
	}
	
	void OnUserItemListReceived()
	{
		Log.i(" +++++ OnUserItemListReceived("+this.fExistSaveData+")" );
		
		// Tickets change only when the strategy component is found, but fConnect is cleared below
		// in every case, which releases the wait in step 2.
		ItemUListStrategy uitem = gameObject.GetComponent<ItemUListStrategy>();
		if( uitem != null )
		{
			SaveManager.SugorokuData data = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
			// Tickets are cleared first, so the save data ends up holding exactly the received
			// list; each entry adds its num under its item_id.
			data.data.Item.ClearTicket();
			foreach( ItemUListStrategy.ITEM_INFO item in uitem.itemList )
			{
				 // 取得したのは player_item テーブルを利用したものなので が確定アイテム増加に必要な情報はこれしかない
				data.data.Item.AddTicket( item.item_id, item.num );
			}        
		}
		
		// API接続成功.
		fConnect = false;
	}
}
