/*
 * Receives the user ID from the UID request, logs it and writes it into the UILabel on the
 * GameObject named User Id Label, while Fail ignores the error.
 */
using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Auth;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Skill;
using Sugoroku.Api.Db.User;

/// <summary>
/// UID 取得 API を叩いて、レスポンスを受け取るクラスですわ。
/// </summary>
public class DebugAuthGetUidStrategy : IAuthGetUidStrategy
{
    /// <param name="userId">ユーザーID</param>
    public void Execute( int userId )
    {
        Debug.Log( "userId = " + userId );

        UILabel _label = GameObject.Find( "User Id Label" ).GetComponent<UILabel>();
        _label.text = "User ID = " + userId;
    }
    
    public void Fail( ApiException apiException )
    {
        
    }

}
