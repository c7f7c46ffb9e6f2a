/// <summary>
/// 認証エラーのエラーコード
/// </summary>
public static class AUTH_ERROR_CODE
{
	/// <summary>ユーザー ID が無い (認証されていない)</summary>
	public const long NO_AUTH = Sugoroku.Api.ApiException.ERROR_CODE_NO_USER_ID;
}
