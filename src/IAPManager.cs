using System;
using EventSystem;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP for the real-money boosters: initializes the store with the products of productsObject
/// and reports each purchase through its events and "SuccessfullBought" or "FailedBought".
/// </summary>
public class IAPManager : MonoSingleton<IAPManager>, IStoreListener
{
    public static event Action<PurchaseEventArgs> OnPurchaseComplete;
    public static event Action<Product, PurchaseFailureReason> PurchaseFailed;

    [SerializeField]
    private IAPProductsObject productsObject;

    // Kept per instance: each scene load brings its own store.
    private IStoreController storeController;

    #region Start
    void Start()
    {
        if (storeController == null)
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (IAPProductsObject.Product product in productsObject.Products)
            {
                builder.AddProduct(product.id, product.type);
            }
            UnityPurchasing.Initialize(this, builder);
        }
    }
    #endregion Start

    public static bool IsInitialized()
    {
        return Instance.storeController != null;
    }

    /// <summary>
    /// The store's localized price, or "" while the store is not initialized or the id is unknown.
    /// </summary>
    public static string GetProductPrice(string id)
    {
        if (!IsInitialized())
        {
            return "";
        }
        Product product = Instance.storeController.products.WithID(id);
        return product != null ? product.metadata.localizedPriceString : "";
    }

    /// <summary>
    /// The answer comes later, through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyProductID(string id)
    {
        Product product = storeController.products.WithID(id);
        if (product != null && product.availableToPurchase)
        {
            storeController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log(string.Format("Product {0} is not available for purchase", id), this);
        }
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError(string.Format("IAP initialization failed: {0}", error), this);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        OnPurchaseComplete?.Invoke(args);
        EventManager.Notify(new GameEvent("SuccessfullBought"), this);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        PurchaseFailed?.Invoke(product, failureReason);
        EventManager.Notify(new GameEvent("FailedBought"), this);
    }
    #endregion IStoreListener
}
