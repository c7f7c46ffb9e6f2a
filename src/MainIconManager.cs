/*
 * Handles a click on a world icon. The clicked button's name is parsed as an index and turned into
 * a world id, which is looked up and stored as the selected world. All child buttons are then
 * disabled and the main stage scene is loaded.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;

public class MainIconManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	public void Click()
	{
		Debug.Log(UIButton.current.name);
		// The clicked button must be named with an integer, or int.Parse throws.
		int clickArea = int.Parse(UIButton.current.name);

		// For example, the button named "0" maps to world id 1001 and "4" maps to 1005.
		int id = 1000 + (clickArea + 1);

		WorldMasterTableEntity data = GameObject.Find("MainApiBroker").GetComponent<MainApiBroker>().GetWorldMasterTable(id);

		if (data == null)
		{
			return;
		}

		MainQuestMenu.SetSelectWorldData(data);

		// Disabling every child button blocks further clicks during the fade.
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			gameObject.transform.GetChild(i).gameObject.GetComponent<UIButton>().isEnabled = false;
		}

		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "main_nml_stage", ConstManager.FADE_INOUT_SPD );
	}
}
