/*
 * Turns purchases into booster grants. From Start until OnDestroy it listens to IAPManager's
 * purchase events and maps each real-money product id to a number of bomb or shuffle boosters.
 * BuyOfflineProduct takes the price of an offline id from the offlineProducts list set in the
 * inspector. It then spends that many scores through UserDataControl before granting the same
 * tiers of boosters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class Store : MonoSingleton<Store>
{
    [System.Serializable]
    public class OfflineProduct
    {
        public string id;
        public int price;
    }

    /// <summary>
    /// Holds id and price pairs. Lookups use List.Find, which returns the first entry whose id
    /// matches, so a repeated id further down the list is never reached.
    /// </summary>
    [SerializeField]
    private List<OfflineProduct> offlineProducts = new List<OfflineProduct>();

    #region Start&Destroy
    void Start()
    {
        IAPManager.OnPurchaseComplete += SuccessPurchaseCallback;
        IAPManager.PurchaseFailed += FailedPurchaseCallback;
    }

    protected override void OnDestroy()
    {
        IAPManager.OnPurchaseComplete -= SuccessPurchaseCallback;
        IAPManager.PurchaseFailed -= FailedPurchaseCallback;
        base.OnDestroy();
    }
    #endregion Start&Destroy

    /// <summary>
    /// The tiers are 1, 2 and 3, granting 5, 20 and 50 boosters. An id outside these cases
    /// completes the callback without granting anything.
    /// </summary>
    void SuccessPurchaseCallback(PurchaseEventArgs args)
    {
        switch(args.purchasedProduct.definition.id)
        {
            case ("boom_booster_1"):
                MonoSingleton<UserDataControl>.Instance.AddBombBooster(5);
                break;
            case ("shuffle_booster_1"):
                MonoSingleton<UserDataControl>.Instance.AddShuffleBooster(5);
                break;
            case ("boom_booster_2"):
                MonoSingleton<UserDataControl>.Instance.AddBombBooster(20);
                break;
            case ("shuffle_booster_2"):
                MonoSingleton<UserDataControl>.Instance.AddShuffleBooster(20);
                break;
            case ("boom_booster_3"):
                MonoSingleton<UserDataControl>.Instance.AddBombBooster(50);
                break;
            case ("shuffle_booster_3"):
                MonoSingleton<UserDataControl>.Instance.AddShuffleBooster(50);
                break;
        }
    }

    void FailedPurchaseCallback(Product product, PurchaseFailureReason failureReason)
    {
    }

    /// <summary>
    /// The id needs both a list entry, which gives the price, and a switch case, which gives the
    /// grant. For example, "offline_shuffle_booster_3" priced at 30 spends 30 scores and then adds
    /// 50 shuffle boosters.
    /// </summary>
    public void BuyOfflineProduct(string id)
    {
        OfflineProduct product = offlineProducts.Find(x => x.id == id);
        if (product != null)
        {
            MonoSingleton<UserDataControl>.Instance.SpendScores(product.price);
            switch (id)
            {
                case ("offline_boom_booster_1"):
                    MonoSingleton<UserDataControl>.Instance.AddBombBooster(5);
                    break;
                case ("offline_shuffle_booster_1"):
                    MonoSingleton<UserDataControl>.Instance.AddShuffleBooster(5);
                    break;
                case ("offline_boom_booster_2"):
                    MonoSingleton<UserDataControl>.Instance.AddBombBooster(20);
                    break;
                case ("offline_shuffle_booster_2"):
                    MonoSingleton<UserDataControl>.Instance.AddShuffleBooster(20);
                    break;
                case ("offline_boom_booster_3"):
                    MonoSingleton<UserDataControl>.Instance.AddBombBooster(50);
                    break;
                case ("offline_shuffle_booster_3"):
                    MonoSingleton<UserDataControl>.Instance.AddShuffleBooster(50);
                    break;
            }
        }
        else
        {
            // An unknown id spends nothing and grants nothing; it is only logged.
            Debug.Log(string.Format("Product {0} was not found!", id), this);
        }
    }

    /// <summary>
    /// Returns the first entry whose id matches, or null when no entry has that id.
    /// </summary>
    public OfflineProduct GetOfflineProduct(string id)
    {
        if (offlineProducts == null)
        {
            Debug.LogError("offlineProducts == null");
        }
        return offlineProducts.Find(x => x.id == id);
    }
}
