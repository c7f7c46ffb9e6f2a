/*
 * Runs the stone purchase flow on Google Play billing and keeps each paid order in AppSave, keyed
 * by its order id, with save helpers for Apple records too. A buy button and the age popup buttons
 * fill the static ProductId, Amount, Price and AgeVerification, then call RequestProductData. Its
 * StartPurchase coroutine checks the monthly cap and opens the store purchase. Store events come
 * back through OnPurchaseSucceeded and OnPurchaseFailed, and a success is saved and then sent to
 * the server through PurchaseApiBroker. CheckPurchase asks the server about a saved order, and
 * RequestPurchase4UnprocessedStone resends one. Each notice popup except the age popup is tracked
 * in popupMenu, which clearPopupMenu destroys while restoring input.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Purchase;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sugoroku.Shop.Stone
{
	/// <summary>
	/// Most state is static, so every instance and the buttons that set it share one product,
	/// price, age band and order, and it outlives scene loads; other objects reach the controller
	/// with GameObject.Find on "Shop Stone Controller".
	/// </summary>
	public class ShopStoneController : MonoBehaviour
	{
		public const string ANDROID_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		/// <summary>
		/// Only the most recently shown notice popup; each Show* method other than
		/// ShowAgeVerification overwrites it, and clearPopupMenu destroys the one held here and
		/// sets it back to null.
		/// </summary>
		public static PopupMenu popupMenu = null;

		/// <summary>
		/// Panel depth for the age popup; the default -1, or any negative value, leaves the
		/// prefab's own depth in place.
		/// </summary>
		public short AgeVerificationPopupPriority = -1;

		/// <summary>
		/// Store product id for the current purchase, set by BuyButton from its Apple or Google id
		/// depending on platform; PurchaseProduct and ConsumeProduct both use it.
		/// </summary>
		public static string ProductId { get; set; }

		/// <summary>
		/// Stone count and price of the product being bought or resent; they are copied into the
		/// saved record and shown in the done popups.
		/// </summary>
		public static uint Amount { get; set; }

		public static uint Price { get; set; }

		/// <summary>
		/// Age band code from ShopStoneService: 1 and 2 get monthly caps in StartPurchase, and 3
		/// gets none; it is also sent to the server as a string, and it stays 0, the int default,
		/// until something assigns it.
		/// </summary>
		public static int AgeVerification { get; set; }

		/// <summary>
		/// Order id of the Google purchase in progress or being resent;
		/// RequestPurchase4UnprocessedStone uses it as the key into the saved maps.
		/// </summary>
		public static string OrderId { get; set; }

		/// <summary>
		/// Apple transaction id last picked by CheckNotAddedApplePurchase.
		/// </summary>
		public static string TransactionId { get; set; }

		/// <summary>
		/// Product master entries whose ProductIdGoogle values CheckNotConsumedPurchase queries; it
		/// must be assigned before that call.
		/// </summary>
		public IDictionary<int, PurchaseProductTableEntity> PurchaseProductDictionary { get; set; }

		// The store's answer to PurchaseProduct: a paid purchase is kept in the save and sent to the
		// server, whose answer PurchaseGoogleStrategy applies; a failed (unpaid) one shows the cancel notice.
		void OnEnable ()
		{
			// Unity pairs OnEnable with OnDisable, so an enabled controller holds one subscription
			// per store event, and the removals in OnDisable stop a disabled or destroyed
			// controller from getting store callbacks.
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		}

		void OnDisable ()
		{
			GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		}

		void OnPurchaseSucceeded (GooglePurchase purchase)
		{
			// The record joins the store's order data with the static Amount and Price set at
			// click time; for example, a product bought as 100 stones at price 120 is saved with
			// those two numbers under its order id.
			GooglePurchaseRecord record = new GooglePurchaseRecord ();
			record.OrderId = purchase.orderId;
			record.OriginalJson = purchase.originalJson;
			record.Signature = purchase.signature;
			record.ProductId = purchase.productId;
			record.Amount = ShopStoneController.Amount;
			record.Price = ShopStoneController.Price;
			// Saving comes before the server request, so the order stays in AppSave until
			// DeleteGooglePurchase removes it, and CheckPurchase can still find it on a later run
			// if the request never completes.
			WriteGooglePurchase (record);
			ShopStoneController.OrderId = purchase.orderId;

			PurchaseApiBroker purchaseApiBroker = GameObject.Find ("Purchase Api Broker").GetComponent<PurchaseApiBroker> ();
			// AgeVerification goes out as its decimal string, so 2 becomes "2"; the raw store JSON
			// and signature are passed unchanged.
			purchaseApiBroker.RequestPurchaseGoogle (new PurchaseGoogleStrategy (), ShopStoneController.AgeVerification.ToString (), purchase.originalJson, purchase.signature);
		}

		void OnPurchaseFailed (string error)
		{
			// Every store failure, whatever its error text, ends in the same cancel popup; the
			// text only reaches the log.
			Debug.Log ("Purchase failed: " + error);
			ShowCancel ();
		}

		public void OnApplicationQuit()
		{
			// Releases the billing service binding when the app quits.
			GoogleIAB.unbindService ();
			Debug.Log ("GoogleIAB.unbindService called!!");
		}

		public void clearPopupMenu ()
		{
			// Reverses the input lock BuyButton sets: footer touch and every collider under "UI
			// Root" are enabled again, even when no popup is tracked.
			FooterConfig.IsEnableTouch = true;
			GameObject uiroot = GameObject.Find ("UI Root");
			if (uiroot != null)
			{
				SceneTransit.SetAllCollider (uiroot, true);
			}
			
			// With nothing tracked the method stops here, so a repeated call only re-enables
			// input.
			if (ShopStoneController.popupMenu == null) {
				return;
			}
			UnityEngine.Object.Destroy (ShopStoneController.popupMenu.gameObject);
			ShopStoneController.popupMenu = null;
		}

		public void ShowAgeVerification()
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Prefab/Shop/Stone/PopupAgeVerification"));
			// CloseButton and the age buttons find this popup by this exact name to destroy it.
			gameObject.name = "PopupAgeVerification";
			// Parented under "UI Root" so it renders in the UI; assigning parent keeps the world
			// transform, so the local scale is reset to 1 afterwards.
			gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);

			// Depth is overridden only for a non-negative priority, and only when the popup root
			// carries a UIPanel.
			if (AgeVerificationPopupPriority >= 0)
			{
				var panel = gameObject.GetComponent<UIPanel> ();
				if (panel != null)
				{		
					panel.depth = AgeVerificationPopupPriority;
				}
			}
		}

		public void ShowParentalConsentCaution ()
		{
			// Shown for the under-16 and under-20 bands; its button calls RequestProductData by
			// name on this object, and closing calls clearPopupMenu, so the purchase goes on only
			// through the button.
			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("購入する際は、必ず保護者の方の同意を\n得てください。");
			popup.setButtonText ("購入画面へ進む", 26);
			popup.setCallBack ("RequestProductData", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			popup.setButtonType (PopupButton.ButtonType.Red);
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			// Depth 255 lifts this NGUI panel above panels of lower depth; every notice popup here
			// uses the same value.
			panel.depth = 255;
		}

		public void ShowOverLimitCaution ()
		{
			// Reached from StartPurchase when the monthly total meets the band's cap; both its
			// button and close only call clearPopupMenu, which ends the attempt.
			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("今月の利用限度額を超えているため、購入することは出来ません。");
			popup.setButtonText ("戻る", 0);
			popup.setCallBack ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void ShowPaymentsCaution ()
		{
			// A notice that in-app payments are restricted; the button and close both just call
			// clearPopupMenu.
			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("アプリ内課金が制限されています。");
			popup.setButtonText ("OK", 0);
			popup.setCallBack ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void ShowProductCaution ()
		{
			// A notice that the item does not exist; it leads only back to clearPopupMenu.
			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("アイテムが存在しません。");
			popup.setButtonText ("OK", 0);
			popup.setCallBack ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void ShowDone ()
		{
			// Consumes the current ProductId with the store before showing thanks, so the same
			// product can be bought again; the text uses the static Amount, so an Amount of 50
			// reads as 50 stones.
			ConsumeProduct ();

			uint amount = ShopStoneController.Amount;
			uint price = ShopStoneController.Price;

			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("ご購入ありがとうございます。\n異空石" + amount + "個お送りしました。");
			popup.setButtonText ("OK", 0);
			popup.setCallBack ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void ShowCancel ()
		{
			// Shown by OnPurchaseFailed; both the button and close clear the popup and restore
			// input.
			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("キャンセルされました。");
			popup.setButtonText ("OK", 0);
			popup.setCallBack ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void ShowPurchaseFailure (string errorMessage)
		{
			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			// The big frame leaves room for the support text plus errorMessage appended on its own
			// line.
			popup.setFrameSize (PopupMenuFrame.SizeType.Big);
			popup.setBodyText ("「その他」の「お問い合わせ」から、\n運営までお問い合わせください。\n" + errorMessage);
			popup.setButtonText ("OK", 0);
			popup.setCallBack ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void ShowUnprocessedStoneInfo ()
		{
			var popup = PopupYNMenu.createInstance ();
			// A yes/no popup named "PopupOkMenu" like the OK popups, so a GameObject.Find on that
			// name can return it too; Yes resends the saved order, and No or close only clears it.
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("ゲームサーバーから付与されていない\n異空石が存在します。\n異空石の受け取りを開始しますか？。");
			popup.setCallBackYes ("RequestPurchase4UnprocessedStone", base.gameObject);
			popup.setCallBackNo ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void ShowDone4UnprocessedStone ()
		{
			// Queries the inventory for every master product id instead of consuming one ProductId
			// as ShowDone does; the text shows the Amount that RequestPurchase4UnprocessedStone
			// restored from the save.
			CheckNotConsumedPurchase ();

			uint amount = ShopStoneController.Amount;
			uint price = ShopStoneController.Price;

			var popup = PopupOkMenu.createInstance ();
			popup.gameObject.name = "PopupOkMenu";
			popup.gameObject.transform.parent = GameObject.Find ("UI Root").transform;
			popup.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			popup.setBodyText ("異空石" + amount + "個お送りしました。");
			popup.setButtonText ("OK", 0);
			popup.setCallBack ("clearPopupMenu", base.gameObject);
			popup.callBackClose.set (base.gameObject, "clearPopupMenu");
			ShopStoneController.popupMenu = popup;

			UIPanel panel = popup.GetComponent<UIPanel>();
			panel.depth = 255;
		}

		public void RequestProductData ()
		{
			Debug.Log ("Request product data !");

			// Destroys the object named "PopupOkMenu", which is the parental-consent popup when
			// coming from it; on the over-20 path from BuyButton or Over20Button no such popup was
			// opened.
			GameObject popup = GameObject.Find ("PopupOkMenu");
			UnityEngine.Object.Destroy (popup);

			// Everything in StartPurchase before its first yield runs inside this call.
			StartCoroutine (StartPurchase ());
		}

		private IEnumerator StartPurchase ()
		{
			// Reads the user's stone record held by the broker on "User Api Stone"; its
			// MonthlyTotal is compared with the band's cap.
			UserStoneApiBroker userStoneApiBroker = GameObject.Find ("User Api Stone").GetComponent<UserStoneApiBroker> ();
			UserStoneTableEntity stone = userStoneApiBroker.userStoneTableEntity;

			Debug.Log ("Monthly total --> " + stone.MonthlyTotal);
			Debug.Log ("Age verification --> " + ShopStoneController.AgeVerification);

			// Band 1 stops at a monthly total of 5000 or more and band 2 at 20000 or more, the
			// same numbers as ShopStoneService's limits; band 3 and any other value pass. For
			// example, band 1 with a total of 4999 buys, while 5000 sees the over-limit popup.
			switch (ShopStoneController.AgeVerification) {
			case 1:
				if (stone.MonthlyTotal >= 5000) {
					ShowOverLimitCaution ();
					yield break;
				}
				break;
			case 2:	
				if (stone.MonthlyTotal >= 20000) {
					ShowOverLimitCaution ();
					yield break;
				}
				break;
			}

			// Opens the store purchase; the result comes back as a store event to
			// OnPurchaseSucceeded or OnPurchaseFailed.
			PurchaseProduct ();
			yield return null;
		}

		public void PurchaseProduct ()
		{
			Debug.Log ("ProductId -> " + ShopStoneController.ProductId);

			GoogleIAB.purchaseProduct (ShopStoneController.ProductId);
		}

		public void ConsumeProduct ()
		{
			GoogleIAB.consumeProduct (ShopStoneController.ProductId);
		}

		public void CheckPurchase ()
		{
			Debug.Log ("Check Purchase !");

			// Attaches the AppSave save object by name before its order map is read.
			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");

			// Runs on the controller found by name, which need not be this instance.
			ShopStoneController shopStoneController = GameObject.Find ("Shop Stone Controller").GetComponent<ShopStoneController> ();
			shopStoneController.CheckNotConsumedPurchase ();

			int googlePurchaseCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Count;

			Debug.Log ("Google Purchase Count = " + googlePurchaseCount);

			// Only one saved order is checked per call, and with none, nothing is sent to the
			// server.
			if (googlePurchaseCount >= 1) {

				shopStoneController.CheckNotAddedGooglePurchase ();
			}
		}

		public void CheckNotAddedApplePurchase ()
		{
			Debug.Log ("Check Not Added Apple Purchase !");

			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");

			int applePurchaseCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary.Count;

			// Needs at least one saved transaction, because with an empty map index 0 throws
			// ArgumentOutOfRangeException; the pick is whichever value the map enumerates first.
			List<string> transactionIdentifiers = new List<string> (SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary.Values);

			string transactionId = transactionIdentifiers [0];

			ShopStoneController.TransactionId = transactionId;

			PurchaseApiBroker purchaseApiBroker = GameObject.Find ("Purchase Api Broker").GetComponent<PurchaseApiBroker> ();
			IPurchaseCheckAppleStrategy purchaseCheckAppleStrategy = new PurchaseCheckAppleStrategy ();
			purchaseApiBroker.RequestPurchaseCheckApple (purchaseCheckAppleStrategy, transactionId);
		}

		public void CheckNotAddedGooglePurchase ()
		{
			Debug.Log ("Check Not Added Google Purchase !");

			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");

			int googlePurchaseCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Count;

			// Same rule as for Apple: an empty map makes index 0 throw, and the chosen id goes to
			// OrderId, which RequestPurchase4UnprocessedStone later uses as its key.
			List<string> orderIds = new List<string> (SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Values);

			string orderId = orderIds [0];

			ShopStoneController.OrderId = orderId;

			PurchaseApiBroker purchaseApiBroker = GameObject.Find ("Purchase Api Broker").GetComponent<PurchaseApiBroker> ();
			IPurchaseCheckGoogleStrategy purchaseCheckGoogleStrategy = new PurchaseCheckGoogleStrategy ();
			purchaseApiBroker.RequestPurchaseCheckGoogle (purchaseCheckGoogleStrategy, orderId);
		}

		public void CheckNotConsumedPurchase ()
		{
			Debug.Log ("Check Not Consumed Purchase !");

			// PurchaseProductDictionary must not be null, since its Count is read first; the slots
			// are filled in enumeration order, so three products give a three-element array of
			// their Google ids.
			string[] productIds = new string[PurchaseProductDictionary.Count];

			int count = 0;

			foreach (PurchaseProductTableEntity purchaseProduct in PurchaseProductDictionary.Values) {

				productIds [count] = purchaseProduct.ProductIdGoogle;
				count++;
			}

			Debug.Log ("productIds Count = " + productIds.Length);

			// An empty master skips the query entirely.
			if (productIds.Length >= 1) {
				
				GoogleIAB.queryInventory (productIds);
			}
		}

		public void WriteApplePurchase (ApplePurchaseRecord applePurchaseRecord)
		{			
			Debug.Log ("Write Apple Purchase Start !");

			int transactionIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary.Count;
			Debug.Log ("Transaction Id Count = " + transactionIdCount);

			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
			// Every map is keyed by the transaction id, and indexer assignment replaces an
			// existing entry, so writing the same transaction twice keeps one set of values.
			SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.TransactionIdentifier;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.productIdentifierDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.ProductIdentifier;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.base64EncodedTransactionReceiptDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.Base64EncodedTransactionReceipt;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.quantityDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.Quantity;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.downloadsDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.Downloads;
			// productIdDictionary, amountDictionary and priceDictionary are shared with Google
			// records, which use order ids as keys in the same maps.
			SingletonMonoBehaviour<AppSave>.Instance.appsave.productIdDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.ProductId;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.amountDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.Amount;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.priceDictionary [applePurchaseRecord.TransactionIdentifier] = applePurchaseRecord.Price;
			// Persists the save once all maps are updated.
			SingletonMonoBehaviour<AppSave>.Instance.Write();

			Debug.Log ("Write Apple Purchase End !");

			transactionIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary.Count;
			Debug.Log ("Order Id Count = " + transactionIdCount);
		}

		public void WriteGooglePurchase (GooglePurchaseRecord googlePurchaseRecord)
		{			
			Debug.Log ("Write Google Purchase Start !");

			int orderIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Count;
			Debug.Log ("Order Id Count = " + orderIdCount);

			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
			// Keyed by order id; the orderIdDictionary value is the id itself, so its Values are
			// the pending orders that CheckNotAddedGooglePurchase reads.
			SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary[googlePurchaseRecord.OrderId] = googlePurchaseRecord.OrderId;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.originalJsonDictionary [googlePurchaseRecord.OrderId] = googlePurchaseRecord.OriginalJson;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.signatureDictionary [googlePurchaseRecord.OrderId] = googlePurchaseRecord.Signature;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.productIdDictionary[googlePurchaseRecord.OrderId] = googlePurchaseRecord.ProductId;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.amountDictionary [googlePurchaseRecord.OrderId] = googlePurchaseRecord.Amount;
			SingletonMonoBehaviour<AppSave>.Instance.appsave.priceDictionary [googlePurchaseRecord.OrderId] = googlePurchaseRecord.Price;
			SingletonMonoBehaviour<AppSave>.Instance.Write();

			Debug.Log ("Write Google Purchase End !");

			orderIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Count;
			Debug.Log ("Order Id Count = " + orderIdCount);
		}

		public void DeleteApplePurchase (string transactionId)
		{
			Debug.Log ("Delete Apple Purchase Start !");

			int transactionIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary.Count;
			Debug.Log ("TransactionI Id Count = " + transactionIdCount);

			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
			// Removes the transaction from the same eight maps WriteApplePurchase fills, then
			// persists.
			SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary.Remove(transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.productIdentifierDictionary.Remove (transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.base64EncodedTransactionReceiptDictionary.Remove (transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.quantityDictionary.Remove (transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.downloadsDictionary.Remove (transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.productIdDictionary.Remove (transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.amountDictionary.Remove (transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.priceDictionary.Remove (transactionId);
			SingletonMonoBehaviour<AppSave>.Instance.Write();

			Debug.Log ("Delete Apple Purchase End !");

			transactionIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.transactionIdentifierDictionary.Count;
			Debug.Log ("TransactionI Id Count = " + transactionIdCount);
		}

		public void DeleteGooglePurchase (string orderId)
		{	
			Debug.Log ("Delete Google Purchase Start !");

			int orderIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Count;
			Debug.Log ("Order Id Count = " + orderIdCount);

			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
			// Removes the order from the six maps WriteGooglePurchase fills, then persists, after
			// which CheckPurchase no longer finds it.
			SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Remove(orderId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.originalJsonDictionary.Remove (orderId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.signatureDictionary.Remove (orderId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.productIdDictionary.Remove (orderId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.amountDictionary.Remove (orderId);
			SingletonMonoBehaviour<AppSave>.Instance.appsave.priceDictionary.Remove (orderId);
			SingletonMonoBehaviour<AppSave>.Instance.Write();

			Debug.Log ("Delete Google Purchase End !");

			orderIdCount = SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary.Count;
			Debug.Log ("Order Id Count = " + orderIdCount);
		}

		public void RequestPurchase4UnprocessedStone ()
		{
			Debug.Log ("Request Purchase 4 Unprocessed Stone !");

			// Closes the yes/no popup and restores input before resending.
			clearPopupMenu ();	

			// OrderId must be a key saved by WriteGooglePurchase, such as the one
			// CheckNotAddedGooglePurchase picked; these lookups read the stored JSON, signature,
			// amount and price.
			string originalJson = SingletonMonoBehaviour<AppSave>.Instance.appsave.originalJsonDictionary [ShopStoneController.OrderId];
			string signature = SingletonMonoBehaviour<AppSave>.Instance.appsave.signatureDictionary [ShopStoneController.OrderId];
			string orderId = SingletonMonoBehaviour<AppSave>.Instance.appsave.orderIdDictionary[ShopStoneController.OrderId];
			uint amount = SingletonMonoBehaviour<AppSave>.Instance.appsave.amountDictionary [ShopStoneController.OrderId];
			uint price = SingletonMonoBehaviour<AppSave>.Instance.appsave.priceDictionary [ShopStoneController.OrderId];

			Debug.Log ("signature --> " + signature);
			Debug.Log ("originalJson --> " + originalJson);

			// Restores Amount and Price from the save, so the done popup reports the stones of
			// this order and not of the last button clicked.
			ShopStoneController.Amount = amount;
			ShopStoneController.Price = price;
			ShopStoneController.OrderId = orderId;

			PurchaseApiBroker purchaseApiBroker = GameObject.Find ("Purchase Api Broker").GetComponent<PurchaseApiBroker> ();
			// Passes the unprocessed-stone strategy instead of the one OnPurchaseSucceeded uses;
			// AgeVerification is whatever the static holds, which is 0 if nothing set it since
			// launch.
			IPurchaseGoogleStrategy purchaseGoogleStrategy = new PurchaseGoogleStrategy4UnprocessedStone ();
			purchaseApiBroker.RequestPurchaseGoogle (purchaseGoogleStrategy, ShopStoneController.AgeVerification.ToString (), originalJson, signature);
		}


		public void RequestPurchaseList ()
		{
			PurchaseApiBroker purchaseApiBroker = GameObject.Find ("Purchase Api Broker").GetComponent<PurchaseApiBroker> ();
			// Like the other requests here, this one gets a freshly created strategy object.
			IPurchaseListStrategy purchaseListStrategy = new PurchaseListStrategy ();
			purchaseApiBroker.RequestPurchaseList (purchaseListStrategy);
		}
	}
}
