/*
 * Fetches the user's stone balance. RequestGet clears IsStoneFinish and starts the GetJSON
 * coroutine, and RespondGet parses the reply. SetUserStone converts the reply into a
 * UserStoneTableEntity, stores it in userStoneTableEntity, and then calls the StoneNum widget's
 * updateStoneNum. Callers poll IsStoneFinish to learn when the reply has been handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

public class UserStoneApiBroker : Sugoroku.Api.ApiBroker
{
	private const String PATH_USER_STONE = "stone/status";

    public UserStoneApiBroker()
    {
    }

	public UserStoneTableEntity userStoneTableEntity
    {
        get;
        set;
    }

	public Boolean IsStoneFinish
	{
		get;
		set;
	}

    /// <summary>
    /// As with the user status reply, a null parse result keeps the last balance, and
    /// IsStoneFinish is set either way.
    /// </summary>
    private void RespondGet(String json)
    {
		IDictionary jsonRoot = ( IDictionary )MiniJSON.Json.Deserialize(json);
		if((jsonRoot != null))
        {
			SetUserStone(jsonRoot);
		}

		this.IsStoneFinish = true;
	}

    public void RequestGet()
    {
		IsStoneFinish = false;
        StartCoroutine(GetJSON(PATH_USER_STONE, new Action<string>(RespondGet), (IDictionary<string, string>)null));
    }

    public static UserStoneTableEntity GetUserStone(IDictionary userStoneDictionary)
    {
		UserStoneTableEntity userStoneTableEntity = new UserStoneTableEntity();

        // The first four keys are cast to String, so each must hold a string or null; a null
        // converts to 0 or DateTime.MinValue.
        String userIdCode =(String)userStoneDictionary["user_id"];
		userStoneTableEntity.UserId = System.Convert.ToInt32(userIdCode);

		String ageVerificationCode =(String)userStoneDictionary["age_verification"];
		userStoneTableEntity.AgeVerification = System.Convert.ToInt32(ageVerificationCode);
		
        String monthlyTotalCode = (String)userStoneDictionary["monthly_total"];
		userStoneTableEntity.MonthlyTotal = System.Convert.ToInt32(monthlyTotalCode);

        String lastPurchaseDateString = (String)userStoneDictionary["last_purchase_date"];
		userStoneTableEntity.LastPurchaseDate = System.Convert.ToDateTime(lastPurchaseDateString);

		// The three stone counts are optional and go through Convert.ToInt32(object), which
		// accepts numbers as well as strings; an absent key leaves that count at its default of 0.
		if(userStoneDictionary.Contains("stone_num") == true)
		{
			userStoneTableEntity.StoneNum = System.Convert.ToInt32(userStoneDictionary["stone_num"]);
		}

		if(userStoneDictionary.Contains("stone_paid") == true)
		{
			userStoneTableEntity.PaidStoneNum = System.Convert.ToInt32(userStoneDictionary["stone_paid"]);
		}

		if(userStoneDictionary.Contains("stone_free") == true)
		{
			userStoneTableEntity.FreeStoneNum = System.Convert.ToInt32(userStoneDictionary["stone_free"]);
		}
		
		return userStoneTableEntity;
    }

	public void SetUserStone(IDictionary userStoneDictionary)
	{
		// Expects a non-null dictionary, because GetUserStone indexes it directly; RespondGet
		// passes only a root that parsed.
		this.userStoneTableEntity = GetUserStone(userStoneDictionary);
        Log.i(" ==========>>>> SetUserStone(" + userStoneTableEntity.FreeStoneNum + "/" + userStoneTableEntity.PaidStoneNum + "/" + userStoneTableEntity.StoneNum );
		// Runs after the new entity is stored, so anything it reads from this broker already sees
		// the new counts.
		Sugoroku.Widget.Stone.StoneNum.updateStoneNum();
	}

	// Use this for initialization
	void Start ()
    {
	}
}
