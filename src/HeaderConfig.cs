/*
 * Keeps one persistent header that shows the player's rank, medal, ring and stone counts, orbs,
 * name, stamina and experience. LoadData waits for other API traffic to end, then fetches user
 * status and then stones, plus rank data when a result broker exists. It writes all of these to
 * labels and bars. Other code calls SetHeaderData to ask for a refresh, which Update starts only
 * when no load is running. The SetParameter overloads push new entities in directly.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Api;
using Sugoroku.Api.Db.User;
using Sugoroku.Widget.Stone;

public class HeaderConfig : SingletonMonoBehaviour<HeaderConfig> {

	private UserApiBroker UserApi;
	private UserStoneApiBroker UserStoneApi;
	private UserRankApiBroker UserRankApi;
	
    private GameObject BaseObject;

	private bool fUpdateUserData;
	/// <summary>
	/// True while LoadData runs; Update checks it so that loads never overlap.
	/// </summary>
	private bool fConnecting;

	#region unity function

    IEnumerator LoadData()
    {
        Log.i(" ====================>>>>> Header Config >>>>> ");
		fUpdateUserData = false;
		fConnecting = true;
		//通信が終わるまで待つ
		while(ApiBroker.IsAnyConnecting){
			yield return null;
		}
        UserApi = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
        //ユーザー情報の取得
        UserApi.RequestGet();
        while (!UserApi.IsUserStatusFinish)
        {
            yield return null;
        }
        UserStoneApi = GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>();
        //石情報の取得
        UserStoneApi.RequestGet();
        while (!UserStoneApi.IsStoneFinish)
        {
            yield return null;
        }
		//StageResultApiBroker があり、ランク情報が無い場合は取得
		GameObject resultApiObject = GameObject.Find ("StageResultApiBroker");
		// Rank data is fetched only if the result broker object exists and has no rank table yet.
		// Otherwise SetParameter falls back to a fixed exp bar.
		if(resultApiObject != null) {
			UserRankApi = resultApiObject.GetComponent<UserRankApiBroker> ();
			if (UserRankApi.RankTable == null) {
				UserRankApi.RequestRecoverGet ();
				while (!UserRankApi.isFinish) {
					yield return null;
				}
			}
		}
		SetName(string.Empty);
        //値の設定
        SetParameter();
		fConnecting = false;
    }

    void Awake() {
		// Any instance other than the singleton destroys itself and stops here, so only one header
		// survives scene loads.
		if (this != SingletonMonoBehaviour<HeaderConfig>.Instance) {
			Destroy(this.gameObject);
			return;
		}
        BaseObject = this.gameObject.transform.FindChild("Base").gameObject;
        // StartCoroutine runs LoadData up to its first yield at once, so fConnecting is already
        // true when Awake returns.
        StartCoroutine(LoadData());

		DontDestroyOnLoad( gameObject );
		fUpdateUserData = false;
    }

	public void Update(){
		// A request made while a load is running is not dropped. The flag stays set, and the
		// reload starts on the first frame after fConnecting clears.
		if( !fUpdateUserData ){ return; }
		if( fConnecting ){ return; }
		fUpdateUserData = false;
        StartCoroutine(LoadData());
	}

	#endregion

	public void SetHeaderData(){
		fUpdateUserData = true;
	}

	public void SetName( string name = "" ){
		// Fills the user name label from the cached user status entity, which LoadData must
		// already have fetched.
		this.gameObject.transform.FindChild ("Base").FindChild ("UserName").GetComponent<UILabel> ().text = UserApi.userStatusTableEntity.Name;
	}

    public void SetParameter( UserStatusTableEntity param )
    {
        UserApi.userStatusTableEntity = param;
        SetParameter();
    }

    public void SetParameter(UserStoneTableEntity param )
    {
        UserStoneApi.userStoneTableEntity = param;
        SetParameter();
    }

	/// <summary>
	/// Requires UserApi and UserStoneApi to have been assigned by LoadData. Counts use the "#,0"
	/// format, so 1234567 shows as "1,234,567".
	/// </summary>
	public void SetParameter(){
		this.gameObject.transform.FindChild("Base").FindChild("Level" ).GetComponent<UILabel> ().text = UserApi.userStatusTableEntity.Rank.ToString();
		this.gameObject.transform.FindChild("Base").FindChild("Medal" ).GetComponent<UILabel> ().text = UserApi.userStatusTableEntity.Medal.ToString("#,0");
		this.gameObject.transform.FindChild("Base").FindChild("Soul" ).GetComponent<UILabel> ().text = UserApi.userStatusTableEntity.Ring.ToString("#,0");

        this.gameObject.transform.FindChild("Base").FindChild("Stone").GetComponent<UILabel>().text = UserStoneApi.userStoneTableEntity.StoneNum.ToString("#,0");

		this.gameObject.transform.FindChild ("Base").FindChild ("Orb" ).GetComponent<HeaderOrb>().Set( UserApi.userStatusTableEntity.Orb );
		this.gameObject.transform.FindChild("Base").FindChild("UserName").GetComponent<UILabel>().text = UserApi.userStatusTableEntity.Name;
		HeaderStamina staminaBar = this.gameObject.transform.FindChild("Base").FindChild ("StaminaBar").GetComponent<HeaderStamina>();
		staminaBar.SetParameter( UserApi.userStatusTableEntity.Stamina , UserApi.userStatusTableEntity.StaminaMax );
		staminaBar.BarLengthSet ();

		HeaderExp userExpBar = this.gameObject.transform.FindChild("Base").FindChild ("ExpBar").GetComponent<HeaderExp>();
		if (userExpBar != null) {
			if (UserRankApi != null && UserRankApi.RankTable != null) {
				userExpBar.SetParameter (
					UserRankApi.GetNowExp (UserApi.userStatusTableEntity.Rank, UserApi.userStatusTableEntity.Exp),
					UserRankApi.GetNextLevelExp (UserApi.userStatusTableEntity.Rank)
				);
				userExpBar.BarLengthSet ();
			}
			else {
				// Without rank data the bar shows 0 of 99999, so the label reads 99999 to the next
				// level and the fill is not updated.
				userExpBar.SetParameter (0 , 99999);
				userExpBar.BarLengthSet ();
			}
		}

        StoneNum.updateStoneNum();
	}

    public void SetActive( bool val ){
        BaseObject.SetActive(val);
    }
}
