/*
 * Sends the product list, Apple and Google purchase, and Apple and Google purchase-check requests.
 * Each request stores its strategy and starts GetJSON with its query pairs, and the matching
 * Respond method deserializes the body with MiniJSON. The list response becomes products keyed by
 * id. The check responses reduce to a status string. Only the Google purchase response looks at
 * apiException and catches exceptions.
 */
namespace Sugoroku.Api.Purchase
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using MiniJSON;
    using Sugoroku.Api;
    using Db.Master;
    using UnityEngine;

    /// <summary>
	/// 課金通信
	/// </summary>
    public class PurchaseApiBroker : ApiBroker
    {
        /// <summary>アプリ内課金チェック結果 ステータス</summary>
        public const string CHECK_APPLE_STATUS_UNPROCESSED = null;      // 未処理
        public const string CHECK_APPLE_STATUS_ABORT = "0";             // 異常終了
        public const string CHECK_APPLE_STATUS_COMPLETED = "1";         // 正常終了

        public const string CHECK_GOOGLE_STATUS_UNPROCESSED = null;     // 未処理
        public const string CHECK_GOOGLE_STATUS_ABORT = "0";            // 異常終了
        public const string CHECK_GOOGLE_STATUS_COMPLETED = "1";        // 正常終了

        private const string PATH_LIST = "purchase/mlist";
        private const string PATH_APPLE = "purchase/apple";
        private const string PATH_GOOGLE = "purchase/google";
        private const string PATH_CHECK_GOOGLE = "purchase/checkgoogle";
        private const string PATH_CHECK_APPLE = "purchase/checkapple";

        private const string QUERY_AGE_VERIFICATION = "age_verification";
        private const string QUERY_RECEIPT = "receipt";
        private const string QUERY_SIGNATURE = "signature";
        private const string QUERY_ORDER_ID = "orderId";
        private const string QUERY_TRANSACTION_ID = "transaction_id";


        private IPurchaseListStrategy purchaseListStrategy;
        private IPurchaseAppleStrategy purchaseAppleStrategy;
        private IPurchaseGoogleStrategy purchaseGoogleStrategy;
        private IPurchaseCheckAppleStrategy purchaseCheckAppleStrategy;
        private IPurchaseCheckGoogleStrategy purchaseCheckGoogleStrategy;

        public PurchaseApiBroker()
        {
        }

        void Start()
        {

        }

        void Update()
        {

        }



        /// <summary>
        /// 課金一覧リクエスト
        /// </summary>
        /// <param name="purchaseListStrategy"></param>
        public void RequestPurchaseList(IPurchaseListStrategy purchaseListStrategy)
        {
            this.purchaseListStrategy = purchaseListStrategy;

            StartCoroutine(GetJSON(PATH_LIST, this.RespondPurchaseList));
        }

        /// <summary>
        /// アップルアプリ内課金リクエスト
        /// </summary>
        /// <param name="purchaseAppleStrategy"></param>
        public void RequestPurchaseApple(IPurchaseAppleStrategy purchaseAppleStrategy, string ageVerification, string receipt)
        {
            this.purchaseAppleStrategy = purchaseAppleStrategy;

            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add(QUERY_AGE_VERIFICATION, ageVerification);
            queryDictionary.Add(QUERY_RECEIPT, receipt);

            // The Apple request sends age_verification and receipt; the Google one below also
            // sends signature.
            StartCoroutine(GetJSON(PATH_APPLE, this.RespondPurchaseApple, queryDictionary));
        }

        /// <summary>
        /// グーグルアプリ内課金リクエスト
        /// </summary>
        /// <param name="purchaseGoogleStrategy"></param>
        public void RequestPurchaseGoogle(IPurchaseGoogleStrategy purchaseGoogleStrategy, string ageVerification, string receipt, string signature)
        {
            this.purchaseGoogleStrategy = purchaseGoogleStrategy;

            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add(QUERY_AGE_VERIFICATION, ageVerification);
            queryDictionary.Add(QUERY_RECEIPT, receipt);
            queryDictionary.Add(QUERY_SIGNATURE, signature);

            StartCoroutine(GetJSON(PATH_GOOGLE, this.RespondPurchaseGoogle, queryDictionary));
        }

        /// <summary>
        /// アップルアプリ内課金結果リクエスト
        /// </summary>
        /// <param name="purchaseCheckAppleStrategy"></param>
        public void RequestPurchaseCheckApple(IPurchaseCheckAppleStrategy purchaseCheckAppleStrategy, string transaction_id)
        {
            this.purchaseCheckAppleStrategy = purchaseCheckAppleStrategy;

            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add(QUERY_TRANSACTION_ID, transaction_id);

            StartCoroutine(GetJSON(PATH_CHECK_APPLE, this.RespondPurchaseCheckApple, queryDictionary));
        }

        /// <summary>
        /// グーグル内課金結果リクエスト
        /// </summary>
        /// <param name="purchaseCheckGoogleStrategy"></param>
        public void RequestPurchaseCheckGoogle(IPurchaseCheckGoogleStrategy purchaseCheckGoogleStrategy, string orderId)
        {
            this.purchaseCheckGoogleStrategy = purchaseCheckGoogleStrategy;

            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add(QUERY_ORDER_ID, orderId);

            StartCoroutine(GetJSON(PATH_CHECK_GOOGLE, this.RespondPurchaseCheckGoogle, queryDictionary));
        }



        /// <summary>
        /// 課金表レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondPurchaseList(string json)
        {
            Debug.Log("RespondPurchaseList JSON = " + json);

            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);

            IDictionary<int, PurchaseProductTableEntity> purchaseProductTableEntityIDictionary = new Dictionary<int, PurchaseProductTableEntity>();

            // The outer object's keys are ignored, and every value must itself be an object,
            // because the foreach casts each one to IDictionary.
            foreach (IDictionary jsonIDictionaryValue in jsonIDictionary.Values)
            {
                PurchaseProductTableEntity purchaseProductTableEntity = GetPurchaseProduct(jsonIDictionaryValue);
                // Keyed by the parsed product_id, so a duplicate id keeps the product read last.
                purchaseProductTableEntityIDictionary[purchaseProductTableEntity.ProductId] = purchaseProductTableEntity;
            }

            purchaseListStrategy.Execute(purchaseProductTableEntityIDictionary);
        }

        /// <summary>
        /// アップルアプリ内課金レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondPurchaseApple(string json)
        {
            Debug.Log("RespondPurchaseApple JSON = " + json);

            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);

            purchaseAppleStrategy.Execute(jsonIDictionary);
        }

        /// <summary>
        /// グーグル内課金決済レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondPurchaseGoogle(string json)
        {
            if (apiException != default(ApiException))
            {
                purchaseGoogleStrategy.Fail(apiException);
                return;
            }

            Debug.Log("RespondPurchaseGoogle JSON = " + json);

            // Any exception from deserializing or from Execute is caught and logged, and then
            // neither Execute nor Fail reaches the strategy.
            try
            {
                IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);
                purchaseGoogleStrategy.Execute(jsonIDictionary);
            }
            catch
            {
                Debug.Log("RespondPurchaseGoogle error");
            }
        }

        /// <summary>
        /// アップルアプリ内課金結果レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondPurchaseCheckApple(string json)
        {
            Debug.Log("RespondPurchaseCheckApple JSON = " + json);

            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);
            // status must be a JSON string or null for this cast. Both a JSON null and the text
            // "null" end up as null.
            string status = (string)jsonIDictionary["status"];
            if (status == "null") status = null;

            purchaseCheckAppleStrategy.Execute(status);
        }

        /// <summary>
        /// グーグル内課金結果レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondPurchaseCheckGoogle(string json)
        {
            Debug.Log("RespondPurchaseCheckGoogle JSON = " + json);

            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);
            string status = (string)jsonIDictionary["status"];
            // Same status rule as the Apple check: the text "null" becomes null before the
            // strategy sees it.
            if (status == "null") status = null;

            purchaseCheckGoogleStrategy.Execute(status);
        }



        // 課金プロダクトの取得
        private PurchaseProductTableEntity GetPurchaseProduct(IDictionary purchaseProductDictionary)
        {
            PurchaseProductTableEntity purchaseGoodsTableEntity = new PurchaseProductTableEntity();

            string productId = (string)purchaseProductDictionary["product_id"];
            // Each field is expected as a JSON string. For example, "12" gives ProductId 12, and a
            // non-numeric value throws FormatException.
            purchaseGoodsTableEntity.ProductId = int.Parse(productId);
            Debug.Log("Purchase product product id = " + purchaseGoodsTableEntity.ProductId);

            string productIdApple = (string)purchaseProductDictionary["product_id_apple"];
            purchaseGoodsTableEntity.ProductIdApple = productIdApple;
            Debug.Log("Purchase product product id apple = " + purchaseGoodsTableEntity.ProductIdApple);

            string productIdGoogle = (string)purchaseProductDictionary["product_id_google"];
            purchaseGoodsTableEntity.ProductIdGoogle = productIdGoogle;
            Debug.Log("Purchase product product id google = " + purchaseGoodsTableEntity.ProductIdGoogle);

            string cost = (string)purchaseProductDictionary["price"];
            // uint.Parse rejects negative values, so a price of "-1" throws OverflowException.
            purchaseGoodsTableEntity.Price = uint.Parse(cost);
            Debug.Log("Purchase product price = " + purchaseGoodsTableEntity.Price);

            string stonePaid = (string)purchaseProductDictionary["stone_paid"];
            purchaseGoodsTableEntity.StonePaid = uint.Parse(stonePaid);
            Debug.Log("Purchase product stone paid = " + purchaseGoodsTableEntity.StonePaid);

            string stoneFree = (string)purchaseProductDictionary["stone_free"];
            purchaseGoodsTableEntity.StoneFree = uint.Parse(stoneFree);
            Debug.Log("Purchase product stone free = " + purchaseGoodsTableEntity.StoneFree);

            string dateInsert = (string)purchaseProductDictionary["date_insert"];
            // Dates must match DATE_FORMAT exactly. The null provider makes ParseExact use the
            // current culture.
            purchaseGoodsTableEntity.DateInsert = DateTime.ParseExact(dateInsert, DATE_FORMAT, null);
            Debug.Log("Deck date insert = " + purchaseGoodsTableEntity.DateInsert);

            string dateUpdate = (string)purchaseProductDictionary["date_update"];
            purchaseGoodsTableEntity.DateUpdate = DateTime.ParseExact(dateUpdate, DATE_FORMAT, null);
            Debug.Log("Decks date update = " + purchaseGoodsTableEntity.DateUpdate);

            return purchaseGoodsTableEntity;
        }
    }
}
