/*
 * Rebuilds the episode list for one world from the scenario lists held by StageReviewStrategy. Old
 * rows are destroyed and one AdvListButton per scenario is stacked downward 120 units apart, each
 * with its read state taken from the saved review flags. The next Update then switches the grid's
 * box collider off once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sugoroku.AdvList.Widget
{
	public class AdvGrid : MonoBehaviour {

		const float INIT_POS_Y = -60;

		const int ITEM_TOP = 0;

		const int ITEM_HEIGHT = 120;

		private bool isListUpdate = false;

		// Use this for initialization
		void Start () {
		
		}

		// Update is called once per frame
		void Update () {
			if( isListUpdate ){

				BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
				boxCollider.enabled = false;

				isListUpdate = false;
			}
		}

		/// <summary>
		/// ワールドごとのエピソードリストを作る
		/// </summary>
		/// <param name="worldId">World identifier.</param>
		public void CreateList( int worldId ) {
			//全て消してからグリッド生成
			UIScrollView sv = GameObject.Find ("UI Root/AdvList/Adv Scroll View").GetComponent<UIScrollView> ();
			// Scrolls back to the start so a new list is not shown at the previous offset.
			sv.SetDragAmount (0f,0f,false);

			StageReviewStrategy stageReview = GameObject.Find("AdvListManager").GetComponent<StageReviewStrategy>();
			Dictionary<int, List<StageReviewStrategy.SCENARIO_INFO>> scenarioList = stageReview.scenarioList;
		
			int y = 0;
			// 選択されたワールドのシナリオに絞り込む
			List<StageReviewStrategy.SCENARIO_INFO> v_scenario = scenarioList[worldId];
			
			foreach(Transform item in gameObject.transform){
				Destroy(item.gameObject);
			}
			
			//ストーリーのリストをループ
			for(int i=0; i< v_scenario.Count; ++i) {
				
				GameObject advButtonObj = AdvListButton.createInstance();
				advButtonObj.transform.localPosition = new Vector3(0f, y,0f);
				
				AdvListButton advButton = advButtonObj.GetComponent<AdvListButton>();
				advButton.worldIdx = v_scenario [i].worldIdx;
				advButton.stageId = v_scenario [i].stageId;
				advButton.world = v_scenario [i].world;
				advButton.episode = v_scenario [i].episode;
				advButton.fileName = v_scenario [i].script;
				advButton.chapterId = v_scenario [i].chapterId;
				advButton.chapterIdx = v_scenario [i].chapterIdx;
				
				long flag = SingletonMonoBehaviour<AppSave>.Instance.appsave.ReviewFlag [v_scenario [i].worldIdx];
				
				// Each stage takes three bits of the world's flag, one per chapter: stageId 2,
				// chapterId 1 gives bit 7, mask 128. AdvListButton.OnClick sets the same bit.
				long cp_flag = ( 1L << ((v_scenario [i].stageId*3) + v_scenario [i].chapterId));
				advButton.isRead = ((flag & cp_flag) != 0 ? true : false);
				
				
				y -= ITEM_HEIGHT;
			}

			isListUpdate = true;

			UIAnchor ui_anchor = gameObject.GetComponent<UIAnchor>();
			ui_anchor.runOnlyOnce = true;
		}

	}
}
