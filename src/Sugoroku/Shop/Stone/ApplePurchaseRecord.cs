/*
 * Plain data holder for one store purchase: product and transaction identifiers, a Base64 receipt,
 * quantity and download count, plus product id, amount and price.
 */
using Sugoroku.Api.Db;

using UnityEngine;

namespace Sugoroku.Shop.Stone {
public class ApplePurchaseRecord {
    public string ProductIdentifier { get; set; }

    public string TransactionIdentifier { get; set; }

    public string Base64EncodedTransactionReceipt { get; set; }

    // 購入数量
    public int Quantity { get; set; }

    // アプリ再ダウンロード回数
    public int Downloads { get; set; }

    public string ProductId { get; set; }

    public uint Amount { get; set; }

    public uint Price { get; set; }
}
}
