/*
 * Holds the world and stage chosen in quest selection in static fields, so later scenes can read
 * them after a scene load. SetSelectStageData first applies the world through SetSelectWorldData.
 * Then, if a stage is given and a MainStageApiBroker exists, it fills the stage index, the master
 * and user stage records and the background file. InitSelectWorldData puts every field back to its
 * default.
 */
using UnityEngine;
using System.Collections;
using Sugoroku;

public class MainQuestMenu : MonoBehaviour {

	/*----------------------------------*/
	//! @Param.
	/*----------------------------------*/
	//! 接続先IDの送り先.
	private const string OBJECT_NAME = "nmlquest_sub";

	private int openworld;
	private int readworld;

	public static int StageIndex = 0; //!< 選択されたステージ.
	public static int WorldIndex = 0; //!< 選択された世界.

	public static int WorldId = 0;
	public static int CategoryId = 0;
	public static int OrderId = 0;

	public static Sugoroku.Api.Db.Master.StageMasterTableEntity StageInfo = null; //! 選択したステージ.
	public static Sugoroku.Api.Db.User.StageUserTableEntity StageTravelInfo = null; //!< 選択したワールド.

	public static MainDefine.CATEGORY CategoryType = MainDefine.CATEGORY.NORMAL; //!< 選んでいるカテゴリータイプ.


    public static AppEventDefine.Category EventCategory = AppEventDefine.Category.None;
    public static uint EventVersion = 0;


	//! 世界の名前.
	public static string WorldName = string.Empty;

	//! メインの背景のファイル名.
	public static string BackGroundFile = string.Empty;

	//! ハッシュテーブル.
	private Hashtable table = new Hashtable();


	//! 選ばれたデータの初期化.
	public static void InitSelectWorldData()
	{
		StageIndex = 0;
		WorldIndex = 0;
		WorldId = 0;
		CategoryId = 0;
		OrderId = 0;
		WorldName = string.Empty;
		BackGroundFile = string.Empty;
        StageInfo = null;
        StageTravelInfo = null;
        CategoryType = MainDefine.CATEGORY.NORMAL;
        EventCategory = AppEventDefine.Category.None;
        EventVersion = 0;
	}


    public static void SetSelectWorldData(Sugoroku.Api.Db.Master.WorldMasterTableEntity select)
    {
        // A null world leaves all fields as they were.
        if (select == null) return;

        // カテゴリー.
        CategoryId = (int)MapStageInfo.convertWorldCategoryToMapDataType(select.Category);
        CategoryType = MainDefine.convertWorldCategoryToMainType(select.Category);

        // 世界ID.
        WorldId = select.WorldId;
        WorldName = select.Name;

        // インスペクターに名前を出力.
        InstManager.WorldName = WorldName;

        // オーダー.
        OrderId = select.OrderId;

        // イベントカテゴリ.
        EventCategory = (AppEventDefine.Category)select.EventCategory;

        // イベントバージョン.
        EventVersion = select.EventVersion;

        // NORMAL, DAYS and any other category take the index from the low three digits of the
        // world id, e.g. WorldId 2003 gives 3 - 1 = 2. EVENT worlds use their order instead, e.g.
        // OrderId 1 gives 0.
        switch (CategoryType)
        {
            // 通常クエスト
            case MainDefine.CATEGORY.NORMAL:
            // 日替わりクエスト
            case MainDefine.CATEGORY.DAYS:
            default:
                WorldIndex = (WorldId % 1000) - 1;
                break;

            // イベント.
            case MainDefine.CATEGORY.EVENT:
                WorldIndex = select.OrderId - 1;
                break;
        }
    }

	public static void SetSelectStageData(Sugoroku.Api.Db.Master.WorldMasterTableEntity select_world, Sugoroku.Api.Db.Master.StageMasterTableEntity select_stage)
	{
		SetSelectWorldData (select_world);

		// Returning here keeps the world values just set and leaves the previous stage fields
		// untouched.
		if (select_stage == null) return;

		// Userテーブル情報取得
		GameObject brokerObject = GameObject.Find ("StageApiBroker");
		MainStageApiBroker MainStageApi =
			brokerObject != null ? brokerObject.GetComponent<MainStageApiBroker> () : null;
		// Without the broker the stage fields also stay unchanged.
		if( MainStageApi == null
		   )
		{
			return;
		}

		// ページ
		StageIndex = select_stage.StageId - 1;

		StageInfo = select_stage;
		StageTravelInfo = MainStageApi.GetStageTravelInfo(select_stage.WorldId, select_stage.StageId);

		// 背景のセレクト
		BackGroundFile = select_stage.BackGround;

		// 読み込みがされていないなら無難な背景を選択
		if( string.IsNullOrEmpty( BackGroundFile ) )
		{
			// An empty background name falls back to this fixed file.
			BackGroundFile = "jail_01";
		}
	}
}
