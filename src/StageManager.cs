/*
 * Starts the stage selection scene: it opens, fills and moves StageQuestMenu, then creates the sub
 * footer for the chosen category. PICKUP worlds pass their OrderId as the event id and EVENT
 * worlds pass 0. Other categories use scene id 10 plus the category value, e.g. value 2 gives 12.
 */
using UnityEngine;
using Sugoroku.Card;
using Sugoroku.Friend;

/**
 * ステージ選択画面のメニュー.
 * タイトルの色とステージ選択ボタンの生成を行う.
 */
public class StageManager : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{	
		StageQuestMenu menu = GameObject.Find( "StageMenu" ).GetComponent<StageQuestMenu>();
		menu.Open();
		menu.Create();
		menu.Move();


		if (MainQuestMenu.CategoryType == MainDefine.CATEGORY.PICKUP || MainQuestMenu.CategoryType == MainDefine.CATEGORY.EVENT) {
			int eventId = 0;
			if (MainQuestMenu.CategoryType == MainDefine.CATEGORY.PICKUP) {
				eventId = MainQuestMenu.OrderId;
			}
			SubFooter.createInstance (DataMarqueeStrategy.SceneId.StageSelectEvent, eventId);

		} else {
			SubFooter.createInstance ((DataMarqueeStrategy.SceneId)(10 + (int)MainQuestMenu.CategoryType), -1);
		}
		
	}//Start
	
	void Update()
	{
		// チュートリアル時はフッター無効.
		if(GlobalTutorial.IsTutorial)
		{
			FooterConfig.IsEnableTouch = false;
		}
	}
}
