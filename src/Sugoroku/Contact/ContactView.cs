/*
 * Runs the support inquiry form. Awake adds the API broker. Start requests the category list,
 * fills both mail-domain popups, sets the default labels and hides the confirm panel. The send
 * button checks the form and copies its values into the confirm panel; the Yes button reads them
 * back and sends them through the broker. Replies arrive by SendMessage from strategy components
 * on this object. Categories fill the category popup. A send result opens either an error dialog
 * or a two-step inquiry-number dialog, which repeats until the user confirms and then returns to
 * etc_menu.
 */
using UnityEngine;
using System;

using Sugoroku.Api;
using Sugoroku.Api.Support;

namespace Sugoroku.Contact
{
	public class ContactView : MonoBehaviour
	{
		public const string DOMAIN_TYPE_1 = "@ezweb.ne.jp";
		public const string DOMAIN_TYPE_2 = "@docomo.ne.jp";
		public const string DOMAIN_TYPE_3 = "@softbank.ne.jp";
		public const string DOMAIN_TYPE_4 = "@i.softbank.ne.jp";
		public const string DOMAIN_TYPE_5 = "@disney.ne.jp";
		public const string DOMAIN_TYPE_6 = "その他ドメイン";
		public const string MAIL_DEFAULT = "メールアドレスを入力";
		public const string CONTENTS_DEFAULT = "お問い合わせ内容を入力";

		private const string INQUIRY_NUMBER_WARNING_1 = "送信しました。\nお問い合わせ番号は[{0:D}]です。\n[ff0000]お問い合わせ番号をメモしておくか、\n画面キャプチャーを撮り、\n保存しておいてください。";
		private const string INQUIRY_NUMBER_WARNING_2 = "お問い合わせ番号の\n[ff0000]メモ（または画面キャプチャー）[-]は\nしましたか？\n問題なければ「はい」を押してください。";

		private PopupMenu popup;
		private GameObject goConfirm;

		private SupportApiBroker apiBroker;
		private SupportCategoryStrategy categoryList;
		private SupportSendStrategy send;

		/// <summary>
		/// -1 means no inquiry number has been received yet. OpenCompleteDialog stores the server's
		/// id here for the dialog text.
		/// </summary>
		private int inquiryNumber = -1;

	    void Awake()
		{
			// Added in Awake so the broker exists before Start uses it to request categories.
			this.apiBroker = this.gameObject.AddComponent<SupportApiBroker>();
		}

		// Use this for initialization
	    void Start()
	    {
			this.categoryList = this.gameObject.AddComponent<SupportCategoryStrategy>();
			// The reply comes back through SupportCategoryStrategy.Execute, which calls
			// OnSupportCategoryReceived on this object.
			this.apiBroker.RequestCategoryList(this.categoryList);

	        UIPopupList domainList = this.gameObject.transform.Find("Mail/DomainList").GetComponent<UIPopupList>();
	        domainList.items.Add(DOMAIN_TYPE_1);
			domainList.items.Add(DOMAIN_TYPE_2);
			domainList.items.Add(DOMAIN_TYPE_3);
			domainList.items.Add(DOMAIN_TYPE_4);
			domainList.items.Add(DOMAIN_TYPE_5);
			domainList.items.Add(DOMAIN_TYPE_6);
			// Both lists start on the first domain, so a user who never touches them passes the
			// domain match check in OnSendButtonClicked.
			domainList.value = DOMAIN_TYPE_1;

			UIPopupList domainConfirmList = this.gameObject.transform.Find("MailConfirm/DomainList").GetComponent<UIPopupList>();
	        domainConfirmList.items.Add(DOMAIN_TYPE_1);
			domainConfirmList.items.Add(DOMAIN_TYPE_2);
			domainConfirmList.items.Add(DOMAIN_TYPE_3);
			domainConfirmList.items.Add(DOMAIN_TYPE_4);
			domainConfirmList.items.Add(DOMAIN_TYPE_5);
			domainConfirmList.items.Add(DOMAIN_TYPE_6);
			domainConfirmList.value = DOMAIN_TYPE_1;

	        UILabel mailInput = this.gameObject.transform.Find("Mail/Input/Label").GetComponent<UILabel>();
			mailInput.text = MAIL_DEFAULT;

			UILabel mailConfirmInput = this.gameObject.transform.Find("MailConfirm/Input/Label").GetComponent<UILabel>();
			mailConfirmInput.text = MAIL_DEFAULT;

			UILabel contentsInput = this.gameObject.transform.Find("Contents/Scroll/Input/Label").GetComponent<UILabel>();
			contentsInput.text = CONTENTS_DEFAULT;

			// Transform.Find also finds inactive children, unlike GameObject.Find. The panel is
			// hidden here and shown only after the form passes its checks.
			this.goConfirm = GameObject.Find("UI Root").transform.Find("Confirm").gameObject;
			this.goConfirm.SetActive(false);

			this.inquiryNumber = -1;
	    }

	    // Update is called once per frame
	    void Update()
	    {

	    }

		/*
		 * API通信のコールバック
		 */
		public void OnSupportCategoryReceived()
		{
			UIPopupList categoryList = this.gameObject.transform.Find("Category/CategoryList").GetComponent<UIPopupList>();
			for(int i = 0; i < this.categoryList.categoryList.Count; ++i)
			{
				categoryList.items.Add(this.categoryList.categoryList[i]);
			}
			// Element 0 becomes the initial selection, which OnSendButtonClicked treats as no
			// category chosen. An empty list throws at this index.
			categoryList.value = this.categoryList.categoryList[0];
		}
		public void OnSupportSendReceived()
		{
			// 送信失敗
			if(this.send.supportId == -1)
			{
				// お問い合わせ確認非表示
				this.goConfirm.SetActive(false);

				// エラーダイアログ
				this.OpenErrorDialog(this.send.result);
			}
			// 送信成功
			else
			{
				// 完了ダイアログ
				this.OpenCompleteDialog(this.send.supportId);
			}
		}
		/*
		 * ボタン押下時
		 */
		public void OnSendButtonClicked()
		{
			// 効果音(１度でも消音にされていたらSE鳴らさない)
			SoundPlayer.playSoundSE(SoundDefine.SE.DECIDE_SOUND, true);

			// エラーチェック
			UIInput mailInput = this.gameObject.transform.Find("Mail/Input").GetComponent<UIInput>();
			UIInput mailConfirmInput = this.gameObject.transform.Find("MailConfirm/Input").GetComponent<UIInput>();
			UIPopupList domainList = this.gameObject.transform.Find("Mail/DomainList").GetComponent<UIPopupList>();
			UIPopupList domainConfirmList = this.gameObject.transform.Find("MailConfirm/DomainList").GetComponent<UIPopupList>();
			// Both inputs must be non-empty and identical, and both domain selections must match.
			// Otherwise an error dialog opens and nothing is sent.
			if(mailInput.text == string.Empty || mailConfirmInput.text == string.Empty)
			{
				this.OpenErrorDialog("メールアドレスが入力されていません");
				return;
			}
			if(mailInput.text != mailConfirmInput.text || domainList.value != domainConfirmList.value)
			{
				this.OpenErrorDialog("入力されたメールアドレスが\n一致していません");
				return;
			}

			UIPopupList categoryList = this.gameObject.transform.Find("Category/CategoryList").GetComponent<UIPopupList>();
			// The first category is the default selection, so leaving it selected counts as
			// choosing no category.
			if(categoryList.value == this.categoryList.categoryList[0])
			{
				this.OpenErrorDialog("カテゴリが選択されていません");
				return;
			}

			UILabel contentsInput = this.gameObject.transform.Find("Contents/Scroll/Input/Label").GetComponent<UILabel>();
			// A label that still shows the default prompt text also counts as empty input.
			if(contentsInput.text.Length == 0 || contentsInput.text == CONTENTS_DEFAULT)
			{
				this.OpenErrorDialog("お問い合わせ内容が\n入力されていません");
				return;
			}

			// 入力値確認画面を開く
			UILabel mailConfirm = this.goConfirm.transform.Find("Mail/Value").GetComponent<UILabel>();

			// ドメインがあるならば連結する
			if( domainList.value != DOMAIN_TYPE_6)
			{
				mailConfirm.text = mailInput.text + domainList.value;
			}
			else
			{
				mailConfirm.text = mailInput.text;
			}

			UILabel categoryConfirm = this.goConfirm.transform.Find("Category/Value").GetComponent<UILabel>();
			categoryConfirm.text = categoryList.value;

			UILabel contentsConfirm = this.goConfirm.transform.Find("Contents/Scroll/Value").GetComponent<UILabel>();
			contentsConfirm.text = contentsInput.text;

			this.goConfirm.SetActive(true);
		}

		public void OnConfirmYesButton()
		{
			// 効果音
			SoundPlayer.playSoundSE(SoundDefine.SE.DECIDE_SOUND, true);

			// 送信処理
			string mail = this.goConfirm.transform.Find("Mail/Value").GetComponent<UILabel>().text;

			string categoryText = this.goConfirm.transform.Find("Category/Value").GetComponent<UILabel>().text;
			// The category sent is its index in categoryList; if the text matches no entry, 0 is
			// sent.
			int category = 0;
			for(int i = 0; i < this.categoryList.categoryList.Count; ++i)
			{
				if(categoryText == this.categoryList.categoryList[i])
				{
					category = i;
					break;
				}
			}

			string contents = this.goConfirm.transform.Find("Contents/Scroll/Value").GetComponent<UILabel>().text;
			string model = SystemInfo.deviceModel;

			// An existing send strategy component is reused, so repeated sends share one component
			// and one callback target.
			this.send = this.gameObject.GetComponent<SupportSendStrategy>();
			if(this.send == null)
			{
				this.send = this.gameObject.AddComponent<SupportSendStrategy>();
			}
			// The result comes back through SupportSendStrategy.Execute, which calls
			// OnSupportSendReceived on this object.
			this.apiBroker.RequestSend(this.send, mail, category, contents, model);
		}
		public void OnConfirmNoButton()
		{
			// 効果音(１度でも消音にされていたらSE鳴らさない)
			SoundPlayer.playSoundSE(SoundDefine.SE.CANCEL_SOUND, true);

			// お問い合わせ確認非表示
			this.goConfirm.SetActive(false);
		}

		private void OpenCompleteDialog(int id)
		{
			this.inquiryNumber = id;
			this.popupWarningMemoDialog();
		}

		private void popupWarningMemoDialog()
		{
#region ダイアログ作成
			// Only one completion dialog is kept. The previous one is destroyed before its
			// replacement is created, which lets this dialog and popupConfirmMemoDialog open each
			// other repeatedly.
			if (this.popup != null) {
				Destroy(this.popup.gameObject);
				this.popup = null;
			}

			// {0:D} prints the inquiry number as a plain decimal integer, e.g. 1234.
			string bodyText = String.Format(INQUIRY_NUMBER_WARNING_1, this.inquiryNumber);

			var popup = PopupOkMenu.createInstance();
			popup.gameObject.name = "CompleteDialog";
			popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			popup.setFrameSize(PopupMenuFrame.SizeType.Middle);
			popup.setBodyText(bodyText);
			popup.setButtonText("OK");
			// Both OK and the close button lead to the second dialog, which asks whether the
			// number was saved.
			popup.setCallBack("popupConfirmMemoDialog", this.gameObject);
			// Closeボタン
			popup.callBackClose.set(this.gameObject, "popupConfirmMemoDialog");
			popup.SetPriority(30);
			this.popup = popup;
#endregion
		}
		
		private void popupConfirmMemoDialog()
		{
#region ダイアログ作成
			if (this.popup != null) {
				Destroy(this.popup.gameObject);
				this.popup = null;
			}

			string bodyText = INQUIRY_NUMBER_WARNING_2;

			var popup = PopupYNMenu.createInstance();
			popup.gameObject.name = "CompleteDialog";
			popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			popup.setBodyText(bodyText);
			// Yes goes on to OnCompleteDialogClose and leaves the screen, while No reopens the
			// number dialog. The user can leave only through Yes or close.
			popup.setCallBack("OnCompleteDialogClose", "popupWarningMemoDialog" ,this.gameObject);
			// Closeボタン
			popup.callBackClose.set(this.gameObject, "OnCompleteDialogClose");
			popup.SetPriority(30);
			this.popup = popup;
#endregion
		}

		public void OnCompleteDialogClose()
		{
			// お知らせに戻る
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("etc_menu", ConstManager.FADE_INOUT_SPD);
		}

		private void OpenErrorDialog(string message)
		{
			// Error dialogs are not kept in popup; OnErrorDialogClose finds one by its name and
			// destroys it.
			var popup = PopupOkMenu.createInstance();
			popup.gameObject.name = "ErrorDialog";
			popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			popup.setBodyText(message);
			popup.setButtonText("OK");
			popup.setCallBack("OnErrorDialogClose", this.gameObject);
			// Closeボタン
			popup.callBackClose.set(this.gameObject, "OnErrorDialogClose");
			popup.SetPriority(30);
		}
		
		public void OnErrorDialogClose()
		{
			// ErrorDialogを閉じる
			Destroy(GameObject.Find("ErrorDialog"));
		}
	}
}
