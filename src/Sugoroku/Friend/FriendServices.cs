namespace Sugoroku.Friend
{
	/// <summary>
	/// OUT is 0, so an unset FriendServices field reads as OUT.
	/// </summary>
	public enum FriendServices : int
	{
		OUT,			//	アウト
		LIST,			//	リスト
		ACCEPTATION,	//	承認
		SEARCH,			//	検索
		INVITATION,		//	招待
		SENDMAIL		//	メール送信
	};
}
