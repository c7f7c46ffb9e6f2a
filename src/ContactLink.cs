/*
 * Opens a URL in a popup web view on click and disables the sub-header back button while the popup
 * is open. fOpen marks that this component opened the popup. While it is set, Update closes the
 * popup on an Escape key release. OnCloseWebView, registered as the close callback, destroys the
 * popup, re-enables the back button and clears the flag.
 */
using UnityEngine;
using Sugoroku.Api;

public class ContactLink : MonoBehaviour
{
	public enum LinkType
	{
		Free,  // 自由記入
		AgreeMent, //  一言チェック(同意する系)
	}
	
	[SerializeField] private string url;  // URL文字列
	[SerializeField] private LinkType linkType;  // リンクの種別

	private bool fOpen;

	void Awake()
	{
		this.fOpen = false;
	}

	void Update()
	{
		// 開いていないとき
		if (!fOpen) { return; }

		// インスタンスが存在しないか開いていないとき
		if(PopupWebView.Instance == null || PopupWebView.IsOpen == false) { return; }

		// 閉じる
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// 閉じる
			PopupWebView.Instance.close();
			fOpen = false;
		}
	}

	void OnClick()
	{
		// URLが無い場合
		if (string.IsNullOrEmpty(this.url))
		{
			return;
		}

		// すでに表示中であるならなにもしない
		if (PopupWebView.Instance != null)
		{
			return;
		}

		// PopupWebView用に UI Rootの子として空のものをセッティング。
		PopupWebView.createInstance(GameObject.Find("UI Root").transform, null, 200);

		// 対象 URLを開く
		PopupWebView.Instance.open(ApiBroker.getAccessURL(this.url));
		// 閉じる際のコールバック
		PopupWebView.Instance.callBackClose.set(this.gameObject, "OnCloseWebView");
		fOpen = true;

		// 戻るボタン無効化
        SubHeaderBackButton.Instance.setActive(false, true);

		// SE サウンドを鳴らす
		SoundPlayer.playSoundSE(SoundDefine.SE.DECIDE_SOUND, true);
	}

	/* 利用規約を閉じる
	 */
	void OnCloseWebView()
	{
		// 表示削除対象があるならば削除
		if (PopupWebView.Instance != null)
		{
			// 表示削除 
			Destroy(PopupWebView.Instance.gameObject);

			// 戻るボタン有効化
			SubHeaderBackButton.Instance.setActive(true,true);
		}
		fOpen = false;
	}
}
