using UnityEngine;

using Sugoroku.Api.Auth;


/// <summary>
/// UID取得結果に応じてシーンを切り替える処理
/// </summary>
public class SampleGetUidStrategy2 : MonoBehaviour, Sugoroku.Api.Auth.IAuthGetUidStrategy
{
	void Start()
    {
    }

    void Update()
    {
    }

	/// <summary>
	/// IAuthGetUidStrategy.Execute の実装
	/// </summary>
	/// <param name="userId">UID</param>
	public void Execute(int userId)
	{
		// On success it goes to AppInit whatever the uid value is.
		Debug.Log("userId = " + userId);

		//AppInitへ
		SceneTransit.LoadLevel("AppInit");
	}  // end of Execute()

	/// <summary>
	/// IAuthGetUidStrategy.Fail の実装
	/// </summary>
	/// <param name="apiException">通信エラー内容</param>
	public void Fail(Sugoroku.Api.ApiException apiException)
	{
		// Only error code 20106 leads to entry_sample. Any other failure leaves the current scene
		// as it is.
		if(apiException.GetErrorCode() == 20106L) {
			SceneTransit.LoadLevel("entry_sample");
		}
	}  // end of Fail();
}  // end of class
