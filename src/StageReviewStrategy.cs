/*
 * Turns the stage review API response into per-world lists of viewable scenario entries. Execute
 * first adds three fixed tutorial chapters. It then builds entries for every other world key, one
 * per stage chapter that is flagged and whose script exists on the device. The result lives in
 * scenarioList for the world and episode grids, and Execute ends by messaging its own game object
 * so the list manager builds the world list.
 */
using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.AdvList;
using Sugoroku.Api;

public class StageReviewStrategy : MonoBehaviour, IStageReviewStrategy
{
	
	/// <summary>
	/// シナリオの情報
	/// </summary>
    public struct SCENARIO_INFO
    {
        public int worldId;
        public int worldIdx;
        public int stageId;
        public int chapterId;
        public int chapterIdx;
        public string world;
        public string episode;
        public string script;
        public bool openFlag;
    }
	
	// ワールドIDごとのシナリオリスト
	public Dictionary<int, List<SCENARIO_INFO>> scenarioList;

	/// <summary>
	/// チュートリアルのIDは9001
	/// </summary>
	const int TUTORIAL_WORLD_ID = 9001;
	
	void Start() {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// APIの応答からシナリオリストを生成する
	/// </summary>
	/// <param name="param">Parameter.</param>
	public void Execute(System.Collections.IDictionary param)
	{
		scenarioList = new Dictionary<int, List<SCENARIO_INFO>> ();
		

		// チュートリアルの3つ分はここでデータを初期化してみる。リストに追加
		List<SCENARIO_INFO> va = new List<SCENARIO_INFO> ();

		SCENARIO_INFO i = new SCENARIO_INFO();
		i.worldId = TUTORIAL_WORLD_ID;
		i.worldIdx = 0;
		i.stageId = 0;
		i.world = "チュートリアル";
		i.episode = "チュートリアル";
		for (int j=0;j < 3; ++j) {
			string m_script = "C00_W00_S00_" + string.Format ("{0:D2}", j) + ".txt";
			i.script = m_script;
			i.chapterId = j;
			i.chapterIdx = j;
			// SCENARIO_INFO is a struct, so each Add stores a copy and reusing i gives three
			// distinct entries.
			va.Add (i);
		}
		scenarioList.Add (TUTORIAL_WORLD_ID, va);

		// チュートリアル分が削除されているので、追加して処理を回す
		string worldName;
		
		int count = 0;

		// 個々の情報を再精査して、worldId, stageIdを生成
		foreach (string worldId in param.Keys) {

			int v_worldId = int.Parse(worldId);

			if (v_worldId == TUTORIAL_WORLD_ID) {
				continue;
			}

			// count is the world's sequence number and becomes worldIdx, the save-flag slot; it
			// rises before the empty-stage check, so a world without stages still takes a number.
			count++;



			System.Collections.IDictionary dic1 = (System.Collections.IDictionary)param [worldId];
			worldName = (string)dic1 ["name"];
			// ステージがなくなった場合は離脱
			if (dic1 ["stage"] == null) {
				continue;
			}

			// ステージリスト
			System.Collections.IDictionary sub_stages = (System.Collections.IDictionary)dic1 ["stage"];

			List <SCENARIO_INFO> v_new_va = new List<SCENARIO_INFO> ();




			foreach (string i_stage in sub_stages.Keys) {
				int worldStageId = int.Parse (i_stage);
				SCENARIO_INFO j = new SCENARIO_INFO ();
				System.Collections.IDictionary dic2 = (System.Collections.IDictionary)sub_stages [i_stage];
				j.worldId = v_worldId;
				j.worldIdx = count;
				j.stageId = worldStageId;
				j.world = worldName;
				j.episode = (string)dic2 ["name"];
				int[] chapter = new int[3];
				// A value of 1 in each of these three fields marks that chapter as having a
				// script; any other value skips it.
				chapter [0] = int.Parse (dic2 ["start_scenario"].ToString ());
				chapter [1] = int.Parse (dic2 ["boss_before_scenario"].ToString ());
				chapter [2] = int.Parse (dic2 ["boss_after_scenario"].ToString ());
				int l = 0;
				for (int k=0; k < 3; ++k) {
					// For count 1, stage 3 and chapter 2 this builds C00_W01_S03_02.txt.
					string m_script = "C00_W" + string.Format ("{0:D2}", count) + "_S" + string.Format ("{0:D2}", j.stageId);
					if (chapter [k] == 1) {//there is script
						m_script = m_script + "_" + string.Format ("{0:D2}", k) + ".txt";
						if (System.IO.File.Exists (Application.persistentDataPath + "/AdvScript/" + m_script)) {//and exist on device
							j.script = m_script;
							j.chapterId = k;
							// l counts only chapters actually added, so chapterIdx runs 0, 1, 2
							// without gaps within a stage even when some chapters are skipped.
							j.chapterIdx = l;
							v_new_va.Add (j);
							l++;
						}
					}
				}
			}

			scenarioList.Add (v_worldId, v_new_va);
		}
		gameObject.SendMessage("OnStageReviewReceived");
	}

	public void Fail(ApiException apiException)
	{
		if( apiException.GetErrorCode() == ApiException.ERROR_CODE_NO_USER_ID ){
		}
	}
}
