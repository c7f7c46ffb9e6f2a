using UnityEngine;

using Sugoroku.Api.Auth;

/// <summary>
/// 認証情報をチェックするクラス
/// </summary>
public class CheckAuth : MonoBehaviour, Sugoroku.Api.Auth.IAuthGetUidStrategy
{
    bool      fFinish;
    int       userId = 0;


    /// <summary>
    /// One shared instance, created lazily on its own GameObject. It is cleared in OnDestroy, so
    /// the next access creates a new one.
    /// </summary>
    static CheckAuth instance = null;

    /// <summary>
    /// インスタンスを取得（取得時にインスタンスがなければ生成）
    /// </summary>
    public static CheckAuth Instance
    {
        get { return createInstance(); }
    }

    /// <summary>
    /// 認証チェックをキャンセル
    /// </summary>
    public static void cancel()
    {
        if(instance == null) { return; }

        // Marks the check finished without a result, so waiting loops stop and UserId keeps its
        // current value.
        instance.fFinish = true;
    }



    /// <summary>
    /// インスタンスを生成
    /// </summary>
    static CheckAuth createInstance()
    {
        if(instance == null) {
            GameObject go = new GameObject("CheckAuth");

            instance = go.AddComponent<CheckAuth>();
        }  // end of if()

        return instance;
    }  // end of createInstance()


    #region MonoBehaviour methods
    /// <summary>
    /// Dispose
    /// </summary>
    void OnDestroy()
    {
        if(instance == this) {
            instance = null;
        }
    }  // end of OnDestroy()
    #endregion


    #region 公開用 properties
    /// <summary>
    /// 認証処理終了確認フラグ
    /// </summary>
    public bool IsFinish
    {
        get { return fFinish; }
    }

    /// <summary>
    /// 認証したユーザIDの取得
    /// </summary>
    public int UserId
    {
        get { return userId; }
    }
    #endregion

    #region 公開用 methods
    public void SimpleRequest(AuthApiBroker authApiBroker)
    {
        userId = 0;
        // A null broker finishes at once with user ID 0.
        fFinish = (authApiBroker == null);

        if(fFinish) { return; }

        authApiBroker.RequestAuthGetUid(this, new long[] {
            20106L
        });
    }  // end of SimpleRequest()
    #endregion

    #region API連携用形式メソッド
    /// <summary>
    /// IAuthGetUidStrategy.Execute の実装
    /// </summary>
    /// <param name="uid">UID</param>
    public void Execute(int uid)
    {
        fFinish = true;
        userId = uid;
    }  // end of Execute()

    /// <summary>
    /// IAuthGetUidStrategy.Fail の実装
    /// </summary>
    /// <param name="apiException">通信エラー内容</param>
    public void Fail(Sugoroku.Api.ApiException apiException)
    {
        fFinish = true;
        // Failure also counts as finished. A user ID of 0 means no signed-in user, and callers
        // test UserId > 0.
        userId  = 0;
    }  // end of Fail();
    #endregion
}  // end of class
