using UnityEngine;
using Store;

/// <summary>
/// Buys a product from the app store and hands the outcome to the skin shop, whose waiting window
/// then hides and ends the purchase (ShopPurchaseEnd). Nothing is granted here.
/// </summary>
public class Purchaser : MonoBehaviour
{
    public void BuyMethod(string productId)
    {
        AppStore.Purchase(productId, OnPurchaseDone);
    }

    private void OnPurchaseDone(string productId, bool isPaid)
    {
        Debug.Log("[Purchaser] " + productId + " paid " + isPaid);
        GameObject windowShopskin = GameObject.Find("window_shopskin");
        if (windowShopskin != null)
        {
            WindowShopSkin shop = windowShopskin.GetComponent<WindowShopSkin>();
            shop.isPurchaseDone = isPaid;
            shop.WindowShopskinWaitingHide();
        }
    }
}
