/*
 * Shows a store product's price on its button: real-money products ask the IAP manager for a price
 * string, others show the store's offline price. Without a connection at start, the price is
 * filled in on the first frame that reachability reports a network.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(MyButton))]
public class UIProduct : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI priceText;
    [SerializeField]
    private string productID;
    [SerializeField]
    private Type type;

    /// <summary>
    /// Set when Start found no connection; cleared once the price is written.
    /// </summary>
    private bool waitInternet;

    private void Start()
    {
        if (Utilities.SimpleHasConnection())
        {
            SetPrice();
        }
        else
        {
            waitInternet = true;
        }
    }

    private void LateUpdate()
    {
        if (waitInternet && Application.internetReachability != NetworkReachability.NotReachable)
        {
            SetPrice();
            waitInternet = false;
        }
    }

    public void SetPrice()
    {
        if(type == Type.ForMoney)
        {
            priceText.text = IAPManager.GetProductPrice(productID);
        }
        else
        {
            priceText.text = MonoSingleton<Store>.Instance.GetOfflineProduct(productID).price.ToString();
        }
    }

    private enum Type
    {
        ForMoney,
        ForScores
    }
}
