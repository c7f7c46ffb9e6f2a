namespace Sugoroku.Shop.Stone {
/// <summary>
/// One Google Play purchase kept in the save until the server has added its stones (keyed by
/// OrderId): the store's receipt (OriginalJson, Signature) and the product bought.
/// </summary>
public class GooglePurchaseRecord {
    public string OrderId { get; set; }

    public string OriginalJson { get; set; }

    public string Signature { get; set; }

    public string ProductId { get; set; }

    public uint Amount { get; set; }

    public uint Price { get; set; }
}
}
