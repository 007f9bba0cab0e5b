// Stand-in for the in-app billing service that Menus_Script_Handler calls. It answers unpaid: only a
// test's own call may set paying, and then the purchase succeeds.
using UnityEngine;

public interface IGSSInAppPurchases
{
    void PurchaseSuccessful(string id);
    void PurchaseFailed(string id);
}

public class PELDERIXInAppPurchases
{
    public class SKU { public string ID; }

    public static PELDERIXInAppPurchases instance = new PELDERIXInAppPurchases();
    /// <summary>SKUS[0] is remove-ads and SKUS[1] is unlock-all.</summary>
    public SKU[] SKUS = { new SKU { ID = "remove_ads" }, new SKU { ID = "unlock_all" } };
    public bool paying;

    public static void PurchaseItem(string id, IGSSInAppPurchases listener)
    {
        Debug.Log("Purchase requested: " + id);
        if (instance.paying) listener.PurchaseSuccessful(id);
        else listener.PurchaseFailed(id);
    }
}
