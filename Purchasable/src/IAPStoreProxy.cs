using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Real-money purchases through Unity's purchasing service. The products are the shop items priced
/// in RealMoney (ItemSettings), bought as consumables.
/// </summary>
public class IAPStoreProxy : IStoreListener
{
    private class PendingPurchase
    {
        public Action<Product> OnSuccess;
        public Action OnFail;
    }

    private static readonly IAPStoreProxy s_Listener = new IAPStoreProxy();
    private static IStoreController s_Controller;
    private static bool s_Initializing;

    private readonly Dictionary<string, PendingPurchase> pending = new Dictionary<string, PendingPurchase>();

    /// <summary>
    /// The store, or null while it is not available. While there is none, each use asks the
    /// purchasing service again; it answers through OnInitialized or OnInitializeFailed.
    /// </summary>
    private static IStoreController Controller
    {
        get
        {
            if (s_Controller == null && !s_Initializing)
            {
                s_Initializing = true;
                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                foreach (Item item in ItemSettings.Instance.Items)
                {
                    if (item.PriceType == CurrencyType.RealMoney)
                    {
                        builder.AddProduct(item.ID, ProductType.Consumable);
                    }
                }
                UnityPurchasing.Initialize(s_Listener, builder);
            }
            return s_Controller;
        }
    }

    /// <summary>
    /// The store's product for a shop item, or null while the store is not available.
    /// </summary>
    public static Product GetProduct(string id)
    {
        IStoreController controller = Controller;
        return controller == null ? null : controller.products.WithID(id);
    }

    /// <summary>
    /// Starts a purchase. onSuccess gets the product once the store reports it paid; onFail runs
    /// when the store is not available or the purchase fails or is cancelled.
    /// </summary>
    public static void Purchase(string id, Action<Product> onSuccess, Action onFail)
    {
        if (GetProduct(id) == null)
        {
            onFail();
            return;
        }

        // A later request for the same product replaces the earlier callbacks.
        s_Listener.pending[id] = new PendingPurchase { OnSuccess = onSuccess, OnFail = onFail };
        s_Controller.InitiatePurchase(id);
    }

    private PendingPurchase TakePending(Product product)
    {
        PendingPurchase purchase = null;
        if (product != null && pending.TryGetValue(product.definition.id, out purchase))
        {
            pending.Remove(product.definition.id);
        }
        return purchase;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        s_Initializing = false;
        s_Controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        s_Initializing = false;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        PendingPurchase purchase = TakePending(e.purchasedProduct);
        if (purchase != null)
        {
            purchase.OnSuccess(e.purchasedProduct);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        PendingPurchase purchase = TakePending(product);
        if (purchase != null)
        {
            purchase.OnFail();
        }
    }
}
