/*
 * Shows a reward popup. createInstance loads the window prefab and attaches it under the "UI Root"
 * object, Awake caches the caption label, notice label and item icon, and SetRewardInfo then fills
 * them in. SetRewardInfo must run after createInstance so those cached components exist. The
 * window stays until OnOkButtonClicked destroys its own game object.
 */
using UnityEngine;

/// <summary>
/// ミッションの報酬情報を提示するウィンドウ
/// </summary>
public class MissionRewardWindow : MonoBehaviour
{
	private UILabel cCaption;
	private UILabel cNotice;
	private ItemIcon cIcon;

	/// <summary>
	/// オブジェクトが確定した時点で呼ばれる
	/// </summary>
	void Awake ()
	{
		cCaption = transform.Find("Caption").GetComponent<UILabel>();
		cNotice = transform.Find("Notice").GetComponent<UILabel>();
		cIcon = transform.Find("RewardIcon").GetComponent<ItemIcon>();
	}

	/// <summary>
	/// 更新される前に初回呼ばれる
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Returns null when the prefab cannot be loaded; otherwise returns the MissionRewardWindow
	/// component on the new instance.
	/// </summary>
	public static MissionRewardWindow createInstance()
	{
		GameObject obj = MyUtils.loadResourcePrefab("Mission/MissionRewardWindow", "Prefab");
		if(null == obj)
		{
			return null;
		}
		obj.transform.parent = GameObject.Find("UI Root").transform;
		// Setting the parent keeps the world transform, so the local scale is reset to follow the
		// UI root's scale.
		obj.transform.localScale = new Vector3(1, 1, 1);
		return obj.GetComponent<MissionRewardWindow>();
	}
	
	/// <summary>
	/// 報酬の情報を入力する
	/// </summary>
	public void SetRewardInfo(int type, int value1, int value2, int missionId, bool clear)
    {
		//名称と個数
		string rewardName = SetRewardIconInfo(type, value1, value2);
		// A cleared mission announces that the reward was sent; otherwise only the reward name is
		// shown.
		if(clear)
		{
			cCaption.text = "ミッション" + missionId.ToString() + "クリア！";
			cNotice.text = "報酬アイテム「" + rewardName + "」を\nプレゼントボックスに送りました。";
		}
		else
		{
			cCaption.text = "ミッション" + missionId.ToString() + "報酬";
			cNotice.text = "報酬アイテム「" + rewardName + "」";
		}
		// Mission id 0 replaces whichever caption was set with the completion-bonus caption, and
		// the notice text is left as set.
		if(0 == missionId)
		{
			cCaption.text = "コンプリートボーナス";
		}
    }
	
	public void OnOkButtonClicked()
	{
		GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 報酬の情報を入力する
	/// </summary>
	private string SetRewardIconInfo(int type, int value1, int value2)
    {
		// An unknown type leaves the icon unchanged and yields an empty name.
		string name = string.Empty;
        switch(type)
        {
        case 1:		//カード
			cIcon.changeIcon(ItemIcon.Category.Card, value1);
			name =  ItemIcon.getIconViewName(ItemIcon.Category.Card, value1);
            break;
        case 2:		//メダル
			cIcon.changeIcon(ItemIcon.Category.Medal, 0);
			name =  ItemIcon.getIconViewName(ItemIcon.Category.Medal, 0) + value1 + "枚";
            break;
        case 3:		//スキルシェアストーン
			cIcon.changeIcon(ItemIcon.Category.Soul, 0);
			name =  ItemIcon.getIconViewName(ItemIcon.Category.Soul, 0) + value1 + "個";
            break;
        case 4:		//限界突破ストーン
			cIcon.changeIcon(ItemIcon.Category.Stone, 0);
			name =  ItemIcon.getIconViewName(ItemIcon.Category.Stone, 0) + value1 + "個";
            break;
        case 5:		//チケット
			// Tickets use value1 as the ticket id and value2 as the count, while medals, stones
			// and friend points take their count from value1; e.g. type 2 with value1 5 gives the
			// medal name followed by "5枚".
			cIcon.changeIcon(ItemIcon.Category.Ticket, value1);
			name =  ItemIcon.getIconViewName(ItemIcon.Category.Ticket, value1) + value2 + "個";
            break;
        case 6:		//フレンドpt
			cIcon.changeIcon(ItemIcon.Category.FrientPt, 0);
			name =  ItemIcon.getIconViewName(ItemIcon.Category.FrientPt, 0) + value1 + "pt";
            break;
        }
		return name;
    }
}
