/*
 * Fetches and holds the current user's status row and sends rename requests, both through the
 * ApiBroker base's GetJSON coroutine. RequestGet clears IsUserStatusFinish and starts the fetch.
 * RespondGet parses the JSON, converts it through GetUserStatus into the userStatusTableEntity
 * property, and raises the flag again, so callers poll the flag rather than wait for a callback.
 * RequestRename sends the new name; RespondRename re-enables the name button, shows a popup for
 * one error code, and otherwise notifies its own GameObject.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

public class UserApiBroker : Sugoroku.Api.ApiBroker
{
	private const String PATH_USER_STATUS = "user/status";
    private const String PATH_USER_RENAME = "user/rename";

    public UserApiBroker()
    {
    }

	public UserStatusTableEntity userStatusTableEntity
    {
        get;
        set;
    }

	/// <summary>
	/// False while a status request is pending and true once its reply has been handled, whether or
	/// not the reply parsed.
	/// </summary>
	public Boolean IsUserStatusFinish
	{
		get;
		set;
	}

    private void RespondGet(String json)
    {
		IDictionary jsonRoot = ( IDictionary )MiniJSON.Json.Deserialize(json);
		if((jsonRoot != null))
        {
			SetUserStatus(jsonRoot);
		}
		
		// Raised even when the JSON did not parse; in that case userStatusTableEntity keeps its
		// previous value.
		this.IsUserStatusFinish = true;
	}

    public void RequestGet()
    {
		IsUserStatusFinish = false;
        StartCoroutine(GetJSON(PATH_USER_STATUS, new Action<string>(RespondGet), (IDictionary<string, string>)null));
    }

    public void RequestRename(String name)
    {
        IDictionary<string, string> param = new Dictionary<string, string>();
        param.Add("name", name);
        StartCoroutine(GetJSON(PATH_USER_RENAME, new Action<string>(RespondRename), param));
    }

    private void RespondRename(String json)
    {
        UnityEngine.Debug.Log("RespondRename json = " + json);
        // The button is re-enabled before any error check, so it comes back on every reply.
        // GameObject.Find returns null when no object matches that path, and the GetComponent call
        // then throws.
        UnityEngine.GameObject.Find("ChangeName/Button").GetComponent<UIButton>().isEnabled = true;
        if(apiException != null){
            // Only error code 50101 is shown to the player, as a popup saying the name cannot be
            // registered; other errors return with no message and no OnUserRenameReceived.
            if(apiException.GetErrorCode() == 50101L)
            {
                var popup = PopupOkMenu.createInstance();
                popup.gameObject.name = "PopupOkMenu";
                // The popup is placed under the object named UI Root, and its scale is set back to
                // one after reparenting.
                popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
                popup.gameObject.transform.localScale = new Vector3(1, 1, 1);
                popup.setBodyText("登録できない名前です");
                popup.setButtonText("OK", 0);
                popup.SetPriority(100); // シーン上で最前面に表示する
            }
            return;
        }
        // DontRequireReceiver lets the reply finish quietly when no component on this GameObject
        // handles OnUserRenameReceived.
        this.gameObject.SendMessage("OnUserRenameReceived", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Every value is cast to String before conversion, so a value of another type makes the cast
    /// throw. A null string converts to 0 for numbers and to DateTime.MinValue for dates. The dates
    /// go through Convert.ToDateTime, which follows the current culture's format rules. Any failure
    /// aborts the whole parse, so no partly filled entity is returned.
    /// </summary>
    public static UserStatusTableEntity GetUserStatus(IDictionary userStatusDictionary)
    {
		UserStatusTableEntity userStatusTableEntity = new UserStatusTableEntity();

        String userIdCode =(String)userStatusDictionary["user_id"];
		userStatusTableEntity.UserId = System.Convert.ToInt32(userIdCode);
		Log.i("User status user id = " +userStatusTableEntity.UserId);
		
        String expCode = (String)userStatusDictionary["exp"];
		userStatusTableEntity.Exp = System.Convert.ToInt64(expCode);
		Log.i("User status exp = " +userStatusTableEntity.Exp);

        String staminaCode = (String)userStatusDictionary["stamina"];
		userStatusTableEntity.Stamina = System.Convert.ToInt32(staminaCode);
		Log.i("User status stamina = " +userStatusTableEntity.Stamina);

        String dateRecoveryString = (String)userStatusDictionary["date_recovery"];
		userStatusTableEntity.DateRecovery = System.Convert.ToDateTime(dateRecoveryString);
		Log.i("User status date recovery = " +userStatusTableEntity.DateRecovery);

        String dateLoginString = (String)userStatusDictionary["date_login"];
		userStatusTableEntity.DateLogin = System.Convert.ToDateTime(dateLoginString);
		Log.i("User status date login = " +userStatusTableEntity.DateLogin);

        String scoreCode = (String)userStatusDictionary["score"];
		userStatusTableEntity.Score = System.Convert.ToInt32(scoreCode);
		Log.i("User status score = " +userStatusTableEntity.Score);

        String orbCode = (String)userStatusDictionary["orb"];
		// Orb is a Byte, so a value above 255 makes Convert.ToByte throw OverflowException.
		userStatusTableEntity.Orb = System.Convert.ToByte(orbCode);
		Log.i("User status orb = " +userStatusTableEntity.Orb);

        String medalCode = (String)userStatusDictionary["medal"];
		userStatusTableEntity.Medal = System.Convert.ToInt64(medalCode);
		Log.i("User status medal = " +userStatusTableEntity.Medal);

        String ringCode = (String)userStatusDictionary["ring"];
		userStatusTableEntity.Ring = System.Convert.ToInt32(ringCode);
		Log.i("User status ring = " +userStatusTableEntity.Ring);

		String gachapointCode = (String)userStatusDictionary["gacha_point"];
		userStatusTableEntity.GachaPoint = System.Convert.ToInt32(gachapointCode);
		Log.i("User status gacha point = " +userStatusTableEntity.GachaPoint);

        String dateInsertString = (String)userStatusDictionary["date_insert"];
		userStatusTableEntity.DateInsert = System.Convert.ToDateTime(dateInsertString);
		Log.i("User status date insert = " +userStatusTableEntity.DateInsert);

        String dateUpdateString = (String)userStatusDictionary["date_update"];
		userStatusTableEntity.DateUpdate = System.Convert.ToDateTime(dateUpdateString);
		Log.i("User status date update = " +userStatusTableEntity.DateUpdate);

        String name = (String)userStatusDictionary["name"];
        userStatusTableEntity.Name = name;
        Log.i("User status name = " + userStatusTableEntity.Name);

        String rank = (String)userStatusDictionary["rank"];
        userStatusTableEntity.Rank = System.Convert.ToInt32(rank);
        Log.i("User status date rank = " + userStatusTableEntity.Rank);

        String maxcard = (String)userStatusDictionary["max_card"];
        userStatusTableEntity.MaxCard = System.Convert.ToInt32(maxcard);
        Log.i("User status date maxcard = " + userStatusTableEntity.MaxCard);

		String staminaMax = (String)userStatusDictionary["stamina_max"];
        userStatusTableEntity.StaminaMax = System.Convert.ToInt32(staminaMax);
		Log.i("User status date staminamax = " + userStatusTableEntity.StaminaMax);

		String friendMax = (String)userStatusDictionary["friend_max"];
		userStatusTableEntity.FriendMax = System.Convert.ToInt32(friendMax);
		Log.i("User status date friend = " + userStatusTableEntity.FriendMax);

		String costMax = (String)userStatusDictionary["cost_max"];
		userStatusTableEntity.CostMax = System.Convert.ToInt32(costMax);
		Log.i("User status date costmax = " + userStatusTableEntity.CostMax);
		return userStatusTableEntity;
    }

	/// <summary>
	/// A null dictionary leaves the stored status untouched; otherwise the whole entity is
	/// replaced, not updated field by field.
	/// </summary>
	public void SetUserStatus(IDictionary userStatusDictionary)
	{
		if((userStatusDictionary == null))
		{
			return;
		}

		this.userStatusTableEntity = GetUserStatus(userStatusDictionary);
	}

	/// <summary>
	/// Stores the given instance itself, not a copy, so later changes to it show through
	/// userStatusTableEntity; null is ignored.
	/// </summary>
	public void SetUserStatus(UserStatusTableEntity userStatus)
	{
		if(userStatus == null)
		{
			return;
		}
		this.userStatusTableEntity = userStatus;
	}
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
