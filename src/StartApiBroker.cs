/*
 * Starts a stage on the server and applies the reply. It stores the returned instance code and
 * scenario status in StartTable, hands the user_status object to UserApiBroker and refreshes the
 * MainHeader display. The broker is a scene singleton found with FindObjectOfType; Start destroys
 * any other copy and keeps the survivor across scene loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;
using Sugoroku.Api.Db.Master;

public class StartApiBroker : Sugoroku.Api.ApiBroker
{
    private const string PATH_STAGE_START = "stage/start";

	static StartApiBroker instance;
	public static StartApiBroker Instance
	{
		get
		{
			if (instance == null) {
				instance = (StartApiBroker)FindObjectOfType (typeof(StartApiBroker));
				if (instance == null) {
					// Only logs an error; the getter then returns null.
					Debug.LogError (typeof(StartApiBroker) + "is nothing");
				}
			}
			return instance;
		}
	}

	public StartTableEntity StartTable;

    void RespondGet(string json)
    {
        Debug.Log("Stage Start JSON = " + json);

        IDictionary dict = (IDictionary)Json.Deserialize(json);

        if (dict != null)
        {
            // StartTable is replaced only when the reply parses to an object; otherwise the
            // previous value stays.
            StartTable = new StartTableEntity();
            StartTable.InstanceCode = Convert.ToString(dict["instance_code"]);
            StartTable.ScenarioStatus = Convert.ToByte(dict["scenario_status"]);

            // UserStatus取得
            IDictionary userDict = (IDictionary)dict["user_status"];

            UserApiBroker userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
            userApiBroker.SetUserStatus(userDict);

            //--- Header Parameter Set
            HeaderConfig headerParameter = GameObject.Find("MainHeader").GetComponent<HeaderConfig>();
            headerParameter.SetParameter();
        }
    }

    public void RequestRecoverGet()
    {
        IDictionary<string, string> query = new Dictionary<string, string>();
        query.Add("world_id", MainQuestMenu.WorldId.ToString());
        // Stage and deck are sent as one-based numbers built from zero-based indexes, so
        // StageIndex 0 goes out as stage_id 1.
        query.Add("stage_id", (MainQuestMenu.StageIndex + 1).ToString());
        query.Add("deck_id", (MainDeckManager.DeckIdx + 1).ToString());
        query.Add("helper_id", FriendMenu.FriendData.UserId.ToString());

        StartCoroutine(GetJSON(PATH_STAGE_START,
            new System.Action<string>(RespondGet),
            query
        ));
    }

	void Start()
	{
		if (this != Instance) {
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
	}

	void Update () {
	
	}
}
