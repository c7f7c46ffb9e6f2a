/*
 * Experience bar for the user's rank on the result screen. It reuses ResultCharaOne's counting but
 * looks up its own sprite under Bar/Center. Each time the count passes Max, it spawns a level-up
 * prefab showing stamina, deck cost and friend values, raises its own rank counter and loads the
 * next threshold as Max.
 */
using UnityEngine;

/// <summary>
/// リザルトの経験値バー
/// </summary>
public class ExpBar : ResultCharaOne
{
	UserApiBroker userApiBroker;
	UserRankApiBroker userRankApiBroker;
	int NowLevel = 0;

	protected override void Start ()
	{
		Barobj = gameObject.transform.FindChild("Bar").transform.FindChild("Center").gameObject;
		Sprt = Barobj.GetComponent<UISprite>();
		userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
		userRankApiBroker = GameObject.Find("StageResultApiBroker").GetComponent<UserRankApiBroker>();
		NowLevel = userApiBroker.userStatusTableEntity.Rank;
	}

	public int GetNextNum()
	{
		// Experience still missing to reach Max at the current point of the count.
		return Max - Now;
	}

	protected override void SetMaxEvent()
	{
		NowLevel++;
		Max = userRankApiBroker.GetNextLevelExp(NowLevel);
	}
	
	protected override void CreatePerticle()
	{
		GameObject l = (GameObject)Instantiate(Resources.Load("Prefab/Result/ResultWindow/UserLevelUp"));
		l.transform.parent = this.gameObject.transform;
		l.transform.localPosition = new Vector3(210f, 30f, 0f);
		
		UserLevelUp userLevelUp = l.GetComponent<UserLevelUp>();
		// In Run this is called before SetMaxEvent, so NowLevel here is still the rank before the
		// increment.
		Sugoroku.Api.Db.Master.RankTableEntity rankTableEntity = userRankApiBroker.GetNextLevelInfo (NowLevel);
		Debug.Log("staminaUp["+ rankTableEntity.stamina_max +"], costUp["+ rankTableEntity.deck_cost +"], friendUp["+ rankTableEntity.friend_num +"]");
		userLevelUp.SetParam(rankTableEntity.stamina_max.ToString(), rankTableEntity.deck_cost.ToString(), rankTableEntity.friend_num.ToString());
	}

}
