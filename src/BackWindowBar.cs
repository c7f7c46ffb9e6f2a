/*
 * Runs a result window that also owns a user experience bar. Run first reads the user's rank and
 * experience and primes the ExpBar. It then runs the window move, then the bar count, returning
 * true only after both report done. Each stage moves on to the next on a later call.
 */
using UnityEngine;

public class BackWindowBar : BackWindow
{
	GameObject ExpBarObj;
	ExpBar ExpBar;

	void Start ()
	{
		base.Start();
		this.ExpBar			= this.gameObject.GetComponent<ExpBar>();
	}

	public override bool Run()
	{
		switch (step) {
		case 0:
			UserApiBroker     userApiBroker     = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
			UserRankApiBroker userRankApiBroker = GameObject.Find("StageResultApiBroker").GetComponent<UserRankApiBroker>();
			int nowLevel = userApiBroker.userStatusTableEntity.Rank;
			int expNextMax = userRankApiBroker.GetNextLevelExp(nowLevel);
			// Max is raised to the total experience when the next-rank threshold is below it.
			if(expNextMax < userApiBroker.userStatusTableEntity.Exp) {
				expNextMax = (int)userApiBroker.userStatusTableEntity.Exp;
			}
			// Experience inside the current rank is the total minus the threshold for the previous
			// rank, falling back to the total when that difference is negative; SetParameter then
			// clamps it to Max.
			int expLevelMax = (int)userApiBroker.userStatusTableEntity.Exp - userRankApiBroker.GetNextLevelExp( (nowLevel-1) );
			if(expLevelMax < 0) {
				expLevelMax = (int)userApiBroker.userStatusTableEntity.Exp;
			}
			Debug.Log("nowLv["+nowLevel+"], nowExp["+expLevelMax+"], nextExp["+expNextMax+"], GetExp["+SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp+"]");
			this.ExpBar.SetParameter(expLevelMax, expNextMax, SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp);
			this.ExpBar.BarLengthSet();
			step ++;
			break;
		case 1:
			if(move.Run(10,90)) {
				step ++;
			}
			break;
		case 2:
			if(ExpBar.Run()) {
				step ++;
			}
			break;
		default :
			return true;
		}
		return false;
	}
}
