/*
 * Drives a result window step by step: each public method is meant to be called repeatedly and
 * returns true once its part has finished, while Start fills the medal and exp labels from save
 * data.
 */
using UnityEngine;

public class WindowOpen : MonoBehaviour
{
	private float scale;
	private BackWindow MedalBack;
	private BackWindow ExpBack;
	private BackWindowBar ExpBackBar;
	private int NextLevelExp;

	// Use this for initialization
	void Start ()
	{
		MedalBack = this.gameObject.transform.FindChild("GetMedal").GetComponent<BackWindow>();
		ExpBack = this.gameObject.transform.FindChild("GetExp").GetComponent<BackWindow>();
		ExpBackBar = this.gameObject.transform.FindChild("NextLevel").GetComponent<BackWindowBar>();
		// "#,0" adds group separators and drops decimals, so 12345 shows as 12,345 under an
		// English culture.
		this.gameObject.transform.FindChild("GetMedal").FindChild("Num").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Medal.ToString ("#,0");
		this.gameObject.transform.FindChild("GetExp").FindChild("Num").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp.ToString ("#,0");
	}

	public bool Open()
	{
		bool end = false;
		// Each call adds 0.2 to the Y scale starting from 0, clamps at 1, and reports the end on
		// the call that reaches it, about five calls depending on float rounding.
		scale += 0.2f;
		if(scale >= 1.0f)
		{
			scale = 1.0f;
            end = true;
		}
		this.gameObject.transform.localScale = new Vector3(1, scale, 1);

		return end;
	}

	public bool MedalRun()
	{
		if (MedalBack.Run())
		{
			return true;
		}
		
		return false;
	}

	public bool ExpRun()
	{
		if (ExpBack.Run() )
		{
			return true;
		}
		return false;
	}

	public bool BarRun()
	{
		bool end = false;
		if (ExpBackBar.Run() )
		{
			end = true;
		}

		// Refreshes the next-level number on every call, including the finishing one.
		this.gameObject.transform.FindChild("NextLevel").FindChild("Num").GetComponent<UILabel>().text = this.gameObject.transform.FindChild("NextLevel").GetComponent<ExpBar>().GetNextNum().ToString ("#,0");
		return end;
	}
}
