/*
 * Converts a world master category number into the UI category enum, mapping any unmatched value
 * to NORMAL.
 */
using Sugoroku.Api.Db.Master;

public class MainDefine {

	// UI表示用カテゴリ
	public enum CATEGORY
	{
		NORMAL,		// 通常
		DAYS,		// 曜日限定
		EVENT,		// イベント
		LEGEND,		// レジェンド
		PICKUP,		// ピックアップ
	}
	
	
	// ワールドマスカテゴリからMainDefineのCATEGORY形式に変換
	public static MainDefine.CATEGORY convertWorldCategoryToMainType(int serverCategory)
	{
		// The cast accepts any int, so a value outside the server enum reaches the NORMAL
		// fallback.
		WorldMasterTableEntity.CATEGORY_ID ctgId = (WorldMasterTableEntity.CATEGORY_ID)serverCategory;

		switch(ctgId)
		{
		case WorldMasterTableEntity.CATEGORY_ID.Normal:
			return MainDefine.CATEGORY.NORMAL;

		case WorldMasterTableEntity.CATEGORY_ID.Events:
			return MainDefine.CATEGORY.EVENT;

		case WorldMasterTableEntity.CATEGORY_ID.Weekly:
			return MainDefine.CATEGORY.DAYS;

		case WorldMasterTableEntity.CATEGORY_ID.Legend:
			return MainDefine.CATEGORY.LEGEND;

		case WorldMasterTableEntity.CATEGORY_ID.PickUp:
			return MainDefine.CATEGORY.PICKUP;
		}

		return MainDefine.CATEGORY.NORMAL;
	}
	

}
