/*
 * Static properties carry the URL, title and return scene across the scene load, because the
 * instance that reads them lives in the new scene. On Start it sets the title label, reuses or
 * adds a WebViewObject, loads the page and shows it. OnClick hides the view and fades back to
 * ReturnScene.
 */
using UnityEngine;

/// <summary>
/// 単純なWebView画面: openSimpleWebViewScene で URL・タイトル・戻り先シーンを預けて "simple_webview"
/// シーンへ移り、そのシーンの本コンポーネントが WebViewObject にページを開く。戻ると預けたシーンへ帰る。
/// </summary>
public class SimpleWebView : MonoBehaviour
{
	public const string SCENE_NAME = "simple_webview";

	public static string Url { get; private set; }
	public static string Title { get; private set; }
	public static string ReturnScene { get; private set; }

	public static void openSimpleWebViewScene(string url, string title, string returnScene)
	{
		Url = url;
		Title = title;
		ReturnScene = returnScene;
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(SCENE_NAME, ConstManager.FADE_INOUT_SPD);
	}

	void Start()
	{
		GameObject title = GameObject.Find("TitleLabel");
		if (title != null && title.GetComponent<UILabel>() != null) title.GetComponent<UILabel>().text = Title;
		WebViewObject webView = gameObject.GetComponent<WebViewObject>();
		if (webView == null) webView = gameObject.AddComponent<WebViewObject>();
		webView.Init(null);
		// The four app IDs are URL-escaped and appended to the stored URL as query parameters, in
		// this order.
		webView.LoadURL(Url + "?app_id_1=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId1()) + "&app_id_2=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId2()) + "&app_id_3=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId3()) + "&app_id_4=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId4()));
		webView.SetVisibility(true);
	}

	// 戻るボタン: WebViewを閉じて元のシーンへ
	void OnClick()
	{
		WebViewObject webView = gameObject.GetComponent<WebViewObject>();
		if (webView != null) webView.SetVisibility(false);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(ReturnScene, ConstManager.FADE_INOUT_SPD);
	}
}
