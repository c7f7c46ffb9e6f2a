/*
 * Builds the world list once the review data arrives. For every world in
 * StageReviewStrategy.scenarioList with at least one scenario, it adds a WorldListButton 120 units
 * below the previous one. The next Update switches the grid's box collider off once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sugoroku.AdvList.Widget
{
	public class WorldGrid : MonoBehaviour {

		const int ITEM_TOP = 0;

		const int ITEM_HEIGHT = 120;

		private bool isListUpdate = false;

		// Use this for initialization
		void Start () {
		
		}

		// Update is called once per frame
		void Update () {
		
			if (isListUpdate) {
				BoxCollider boxCollider = gameObject.GetComponent<BoxCollider> ();
				boxCollider.enabled = false;

				isListUpdate = false;
			}
		}

		/// <summary>
		/// ワールドリストを生成する
		/// </summary>
		public void CreateList() {
			
			StageReviewStrategy stageReview = GameObject.Find("AdvListManager").GetComponent<StageReviewStrategy>();
			Dictionary<int, List<StageReviewStrategy.SCENARIO_INFO>> scenarioList = stageReview.scenarioList;


			int y = 0;
			
			foreach(int key in scenarioList.Keys){
			

				if (scenarioList[key].Count == 0) {
					continue;
				}

				// Every entry in a world's list carries the same worldId and world name, so the
				// first one stands for the world.
				StageReviewStrategy.SCENARIO_INFO v_scenario = scenarioList[key][0];

				GameObject worldButtonObj = WorldListButton.createInstance();
				worldButtonObj.transform.localPosition = new Vector3(0f, y,0f);
				
				WorldListButton worldButton = worldButtonObj.GetComponent<WorldListButton>();
				worldButton.worldId = v_scenario.worldId;
				worldButton.world = v_scenario.world;
				
				y -= ITEM_HEIGHT;
			}

			isListUpdate = true;

			UIAnchor ui_anchor = gameObject.GetComponent<UIAnchor>();
			ui_anchor.runOnlyOnce = true;
		}
	}
}
