/*
 * Sends the stage or tutorial result request and turns the JSON reply into a
 * StageResultTableEntity. Both request methods clear isFinish and start a GetJSON coroutine whose
 * callback is RespondRecoverGet. Callers poll isFinish, then read ResultTable and getException.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Card;

/// <summary>
/// ステージ結果の送信。結果 (BtlManager / MapBtlGameOverManager が暗号化して渡す) を送り、返り値を ResultTable に持つ。
/// </summary>
public class StageResultApiBroker : ApiBroker
{
	private const string PATH_RESULT = "stage/result";
	private const string PATH_TUTORIAL_RESULT = "tutorial/result";

	// 送る status の値
	public enum RESULT_STATE
	{
		CLEAR = 1,			// クリア
		CONTINUE = 2,		// コンティニュー
		BOSS_BEFORE = 3,	// ボス前で敗北
		BOSS_AFTER = 4,		// ボス戦で敗北
	}

	public StageResultTableEntity ResultTable { get; private set; }

	/// <summary>
	/// Each request resets this to false, and it is set true at the end of RespondRecoverGet even
	/// when nothing was parsed. So true does not mean ResultTable is new.
	/// </summary>
	public bool isFinish;

	public void RequestRecoverGet(IDictionary<string, string> param)
	{
		isFinish = false;
		StartCoroutine(GetJSON(PATH_RESULT, new Action<string>(RespondRecoverGet), param));
	}

	// 初回チュートリアルステージの結果
	public void RequestTutoRecoverGet()
	{
		isFinish = false;
		StartCoroutine(GetJSON(PATH_TUTORIAL_RESULT, new Action<string>(RespondRecoverGet)));
	}

	public ApiException getException()
	{
		return apiException;
	}

	private void RespondRecoverGet(string json)
	{
		// A null body leaves root null. ResultTable then keeps its previous value, which is null
		// before any successful response.
		IDictionary root = json == null ? null : (IDictionary)MiniJSON.Json.Deserialize(json);
		if (root != null)
		{
			StageResultTableEntity table = new StageResultTableEntity();
			DictionaryConverter c = new DictionaryConverter(root);
			if (root["user_status"] is IDictionary)
			{
				table.UserStatus = UserApiBroker.GetUserStatus((IDictionary)root["user_status"]);
			}
			// UserDeck is always a list, and it is empty when user_deck is absent or not an array.
			table.UserDeck = new List<UserCardTableEntity>();
			if (root["user_deck"] is IList)
			{
				foreach (object card in (IList)root["user_deck"])
				{
					table.UserDeck.Add(CardApiBroker.GetUserCard((IDictionary)card));
				}
			}
			table.FirstClear = (sbyte)c.convertInt("first_clear", 0);
			table.SlateComplete = c.convertInt("slate_complete", 0);
			table.WorldOpen = c.convertInt("world_open", 0);
			table.RewardType = c.convertInt("reward_type", 0);
			table.RewardValue1 = c.convertInt("reward_value_1", 0);
			table.RewardValue2 = c.convertInt("reward_value_2", 0);
			table.HelperIsFriend = c.convertInt("helper_is_friend", 0);
			// The helper and event sections are optional: because they are read with as,
			// HelperStatus and EventResult stay unset when the key is missing or is not an object.
			IDictionary helper = root["helper_status"] as IDictionary;
			if (helper != null)
			{
				table.HelperStatus = new HelperStatusTableEntity();
				table.HelperStatus.Status = UserApiBroker.GetUserStatus(helper);
				table.HelperStatus.Leader = CardApiBroker.GetUserCard((IDictionary)helper["card_info"]);
			}
			IDictionary ev = root["event_result"] as IDictionary;
			if (ev != null)
			{
				DictionaryConverter e = new DictionaryConverter(ev);
				table.EventResult = new StageResultTableEntity.EventResultEntity();
				table.EventResult.AddPointResult = e.convertInt("add_point_result", 0);
				// Magnification is read as a float with 1.0 passed as its default, unlike the
				// integer fields, which pass 0.
				table.EventResult.Magnification = e.convertFloat("magnification", 1.0f);
				DictionaryConverter before = new DictionaryConverter((IDictionary)ev["user_info_before"]);
				table.EventResult.UserInfoBefore = new StageResultTableEntity.EventUserInfo();
				table.EventResult.UserInfoBefore.Point = before.convertInt("point", 0);
				table.EventResult.UserInfoBefore.TotalPoint = before.convertInt("total_point", 0);
			}
			// The table is assigned only after it is fully built, so readers never see a
			// half-filled result.
			ResultTable = table;
		}
		isFinish = true;
	}
}
