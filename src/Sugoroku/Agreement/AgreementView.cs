/*
 * Shows the terms of use in a native web view on start, loading the terms page through ApiBroker's
 * access URL with the four app ids as escaped query parameters.
 */
using UnityEngine;
using Sugoroku;
using Sugoroku.Api;

namespace Sugoroku.Agreement
{
	/// <summary>
	/// 利用規約表示スクリプト
	/// </summary>
	public class AgreementView : MonoBehaviour
	{
		public const string URL = "webview/terms/view/useragreement";
		
		// Use this for initialization
		void Start () {
			Vector2 p = MapUIViewPoint.getUIScreenSize();
			
			float scale_x = Screen.width / p.x;
			float scale_y = Screen.height / p.y;
			
			
			string url = URL + 
				"?app_id_1=" + WWW.EscapeURL(ApiBroker.GetAppId1()) +
				"&app_id_2=" + WWW.EscapeURL(ApiBroker.GetAppId2()) +
				"&app_id_3=" + WWW.EscapeURL(ApiBroker.GetAppId3()) +
				"&app_id_4=" + WWW.EscapeURL(ApiBroker.GetAppId4());

			WebViewObject webViewObject = gameObject.GetComponent<WebViewObject>();
			webViewObject.Init(null);
			webViewObject.LoadURL(ApiBroker.getAccessURL(url));
			// Margins are given in design units and scaled to pixels, in left, top, right, bottom
			// order: with a UI width of 640 on a 1280-pixel screen scale_x is 2, so the left
			// margin becomes 20.
			webViewObject.SetMargins ((int)(10f * scale_x), (int)(230f * scale_y), (int)(10f * scale_x), (int)(110f * scale_y));
			webViewObject.SetVisibility (true);
		}
	
		// Update is called once per frame
		void Update () {
		
		}
	}
}
