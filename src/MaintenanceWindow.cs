/*
 * Shows a web page inside a prefab window placed under "UI Root". On OK it clears the current
 * world and stage names and fades to the "title_sample" scene. createInstance builds the window,
 * and Start then loads the page and sizes the web view over it.
 */
using UnityEngine;

public class MaintenanceWindow : MonoBehaviour
{
	private const string URL = "webview/maintenance/index";
	void Start ()
	{
		// Margins are worked out in UI units and then scaled to pixels by the screen-to-UI ratio
		// on each axis. For a UI height of 960, the top is (960-600)/2+20 = 200 and the bottom is
		// 260 before scaling.
		Vector2 size = MapUIViewPoint.getUIScreenSize();
		float ratio_width = Screen.width / size.x;
		float ratio_height = Screen.height / size.y;
		WebViewObject obj = this.gameObject.GetComponent<WebViewObject>();
		obj.Init(null);
		obj.LoadURL(Sugoroku.Api.ApiBroker.getAccessURL(URL));
		float t = (size.y - 600) / 2 + 20;
		float b = (size.y - 600) / 2 + 100;
		obj.SetMargins((int)(20 * ratio_width),(int)(t * ratio_height),
		               (int)(20 * ratio_width),(int)(b * ratio_height));
		obj.SetVisibility(true);
	}
	
	void Update ()
	{
	}
	
	public static MaintenanceWindow createInstance()
	{
		GameObject obj = MyUtils.loadResourcePrefab("AppCommon/MaintenanceWindow");
		if (obj == null) {
			return null;
		}
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = new Vector3 (1f, 1f, 1f);
		return obj.GetComponent<MaintenanceWindow>();
	}
	
	public void OnOkButtonClicked ()
	{
		if (GameObject.Find ("MainFooter")) {
			GameObject.Find ("MainFooter").transform.Find ("Base").gameObject.SetActive (false);
		}
		if (GameObject.Find ("MainHeader")) {
			GameObject.Find ("MainHeader").transform.Find ("Base").gameObject.SetActive (false);
		}
		InstManager.WorldName = string.Empty;
		InstManager.StageName = string.Empty;
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("title_sample", ConstManager.FADE_INOUT_SPD);
	}
}
