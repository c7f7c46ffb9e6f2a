/// <summary>
/// 見た Tips を AppSave.TipsViewFlg に記録する時のビット番号。
/// (AppSave の変換で有効なのは 0-7、32-42、64-73。64 以降はカード編成画面の Tips が使う)
/// </summary>
public class TipsIndexManager
{
	public enum eTip
	{
		item_00 = 0,
		item_01 = 1,
		gacha_00 = 2,
		CardGrowing_02 = 32,
		CardGrowing_04 = 34,
	}
}
