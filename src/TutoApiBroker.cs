/*
 * Requests the tutorial status, tutorial start and tutorial finish endpoints. Each Request method
 * clears its own completion flag and sends with no query. Each response copies user_id and status
 * into TutoTable and GlobalTutorial.Progress and then sets its flag. The status reply carries
 * these fields at the top level, while the start and finish replies nest them under
 * user_tutorial_info.
 */
using Sugoroku.Api.Db.Master;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutoApiBroker : Sugoroku.Api.ApiBroker
{
    private const string PATH_TUTO_STATUS = "tutorial/status";
    private const string PATH_TUTO_START = "tutorial/start";
    private const string PATH_TUTO_FINISH = "tutorial/finish";

    public enum TUTOSTATUS
    {
        NAME    = 1,
        TUTO_1  = 10,
        PRESENT = 20,
        GACHA  = 30,
        DECK     = 40,
        FORCE   = 50,
        FINISH  = 100,

    };

    /// <summary>
    /// All three responses write into this one table, so the reply that arrives last wins.
    /// </summary>
    public TutoTableEntity TutoTable = new TutoTableEntity();

    public bool IsStatusFinish { get; set; }
    public bool IsStartFinish { get; set; }
    public bool IsFinishFinish { get; set; }

    private void RespondStatusGet(string json)
    {
        IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

        if (jsonDictionary != null)
        {
            // Convert.ToInt32 accepts whichever numeric type the deserializer produced.
            TutoTable.UserId = System.Convert.ToInt32(jsonDictionary["user_id"]);
            TutoTable.Status = System.Convert.ToInt32(jsonDictionary["status"]);
            GlobalTutorial.Progress = TutoTable.Status;
        }

        // The flag is set even when deserialization failed, so it marks that the reply arrived,
        // not that it succeeded.
        IsStatusFinish = true;
    }

    private void RespondStartGet(string json)
    {
        IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

        if (jsonDictionary != null)
        {
            // Start and finish replies nest the user fields under user_tutorial_info; a missing
            // entry makes the cast null and the next lookup throws.
            IDictionary dic = (IDictionary)jsonDictionary["user_tutorial_info"];
            TutoTable.UserId = System.Convert.ToInt32(dic["user_id"]);
            TutoTable.Status = System.Convert.ToInt32(dic["status"]);
            GlobalTutorial.Progress = TutoTable.Status;
        }

        IsStartFinish = true;
    }

    private void RespondFinishGet(string json)
    {
        IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

        if (jsonDictionary != null)
        {
            IDictionary dic = (IDictionary)jsonDictionary["user_tutorial_info"];
            TutoTable.UserId = System.Convert.ToInt32(dic["user_id"]);
            TutoTable.Status = System.Convert.ToInt32(dic["status"]);
            GlobalTutorial.Progress = TutoTable.Status;
        }

        IsFinishFinish = true;
    }

    /**
	 * チュートリアルステータスを取得
     */
    public void RequestStatus()
    {
        // Clearing the flag before sending makes a poller wait for this reply rather than an
        // earlier one.
        IsStatusFinish = false;

        StartCoroutine(GetJSON(
            PATH_TUTO_STATUS,
            RespondStatusGet,
            (IDictionary<string, string>)null
            ));
    }

    /**
	 * チュートリアル開始情報取得
     */
    public void RequestStart()
    {
        // Cleared before sending so only this start reply sets it again.
        IsStartFinish = false;

        StartCoroutine(GetJSON(
            PATH_TUTO_START,
            RespondStartGet,
            (IDictionary<string, string>)null
            ));
    }

    /**
	 * チュートリアル終了情報取得
     */
    public void RequestFinish()
    {
        // Cleared before sending so only this finish reply sets it again.
        IsFinishFinish = false;

        StartCoroutine(GetJSON(
            PATH_TUTO_FINISH,
            RespondFinishGet,
            (IDictionary<string, string>)null
            ));
    }

}
