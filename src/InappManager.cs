/*
 * Init registers two consumables and one non-consumable with Unity IAP. When the store answers,
 * OnInitialized keeps the controller and has the shop refresh its prices. A purchase starts in
 * InappPurchase, which maps a PURCHASE_KIND to a store id through UIShop._info. It ends in
 * ProcessPurchase, which maps the id back to a kind, then grants coins or removes ads, saves play
 * data, logs the sale to analytics and refreshes the shop. Until OnInitialized runs, _controller
 * is null, and listing products or buying does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// In-app billing: asks the store for the shop's products and grants what a paid purchase buys.
/// </summary>
public class InappManager : SingletonMonoBehaviour<InappManager>, IStoreListener
{
    /// <summary>
    /// Null until the store finishes initializing; InappPurchase and LogMetaData check it before
    /// use.
    /// </summary>
    private IStoreController _controller;

    public void Init()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("coin1", ProductType.Consumable);
        builder.AddProduct("coin2", ProductType.Consumable);
        builder.AddProduct("noads", ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        SingletonMonoBehaviour<UIShop>.Instance.RefreshPrice();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Inapp init failed = " + error);
    }

    /// <summary>
    /// The store's products in the store's order, each with no PURCHASE_KIND yet.
    /// </summary>
    public List<PRODUCT_INFO> LogMetaData()
    {
        List<PRODUCT_INFO> list = new List<PRODUCT_INFO>();
        // Before initialization this gives an empty list, not null.
        if (_controller == null)
            return list;
        foreach (Product product in _controller.products.all)
        {
            list.Add(new PRODUCT_INFO(product.metadata.localizedPrice, product.metadata.localizedPriceString, product.definition.id, product.hasReceipt));
        }
        return list;
    }

    public void InappPurchase(PURCHASE_KIND kind)
    {
        if (_controller == null)
            return;
        // The first entry whose kind matches is bought, so UIShop._info must already carry each
        // product's kind. A kind with no entry buys nothing and raises no failure.
        foreach (PRODUCT_INFO info in SingletonMonoBehaviour<UIShop>.Instance._info)
        {
            if (info._purchaseKind == kind)
            {
                _controller.InitiatePurchase(info._id);
                return;
            }
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        PURCHASE_KIND kind = PURCHASE_KIND.NONE;
        foreach (PRODUCT_INFO info in SingletonMonoBehaviour<UIShop>.Instance._info)
        {
            // There is no break, so if two entries share an id, the last one's kind wins. An id
            // not in the list leaves the kind NONE.
            if (info._id.Equals(product.definition.id))
                kind = info._purchaseKind;
        }

        switch (kind)
        {
            case PURCHASE_KIND.COIN1:
            case PURCHASE_KIND.COIN2:
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetCoin(SingletonMonoBehaviour<UIShop>.Instance.GetPresentCount(kind));
                break;
            case PURCHASE_KIND.NOADS:
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetNoBanner(true);
                SingletonMonoBehaviour<AdmobManager>.Instance.SetBanner(false);
                SingletonMonoBehaviour<UIShop>.Instance.RefreshNoAds();
                break;
            // An unknown product is still answered Complete, so the store treats it as delivered,
            // but nothing is granted, saved or logged for it.
            default:
                return PurchaseProcessingResult.Complete;
        }

        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
        SingletonMonoBehaviour<FireBaseAnalyticsManager>.Instance.SetPurchaseLog(product.definition.id, (double)product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.transactionID);
        SingletonMonoBehaviour<UIShop>.Instance.RefreshCoin();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Inapp purchase failed = " + product.definition.id + " " + reason);
    }
}
