/*
 * Store window with two purchase paths for bomb and shuffle boosters, each in three tiers.
 * Real-money buttons hand a product ID to IAPManager and lock all six real-money buttons until a
 * "FailedBought" or "SuccessfullBought" event arrives through EventManager. Offline buttons spend
 * through Store, and each is enabled only while the player's scores cover its price. Each time the
 * window becomes active it refreshes the score label, the offline buttons and the price shown by
 * each UIProduct. Opening pauses the game and going inactive unpauses it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using EventSystem;

public class UIStore : UIWindow
{
    /// <summary>
    /// Real-money buttons, one per booster kind and tier; these are the buttons BlockStoreButtons
    /// locks.
    /// </summary>
    [SerializeField] private MyButton buyBombBoosterButton1;
    [SerializeField] private MyButton buyShuffleBoosterButton1;
    [SerializeField] private MyButton buyBombBoosterButton2;
    [SerializeField] private MyButton buyShuffleBoosterButton2;
    [SerializeField] private MyButton buyBombBoosterButton3;
    [SerializeField] private MyButton buyShuffleBoosterButton3;
    [SerializeField] private MyButton closeWindowButton;
    /// <summary>
    /// Offline buttons paid with scores; their interactable state is set only by UpdateButtons.
    /// </summary>
    [SerializeField] private MyButton buyBombBoosterOfflineButton1;
    [SerializeField] private MyButton buyShuffleBoosterOfflineButton1;
    [SerializeField] private MyButton buyBombBoosterOfflineButton2;
    [SerializeField] private MyButton buyShuffleBoosterOfflineButton2;
    [SerializeField] private MyButton buyBombBoosterOfflineButton3;
    [SerializeField] private MyButton buyShuffleBoosterOfflineButton3;
    [SerializeField] private TextMeshProUGUI scoresText;
    /// <summary>
    /// Product entries whose displayed prices are refreshed with SetPrice on each activation.
    /// </summary>
    [SerializeField] private List<UIProduct> products;

    /// <summary>
    /// base.Start runs first, then the offline buttons and the score label are set from current
    /// data before any listener is attached.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        UpdateButtons();
        scoresText.text = UserDataControl.Instance.UserData.scores.ToString();
        
        // Both purchase outcomes go to the same handler, so the buttons unlock whether or not the
        // purchase succeeded.
        EventManager.Subscribe("FailedBought", UnblockStoreButtons);
        EventManager.Subscribe("SuccessfullBought", UnblockStoreButtons);
        
        buyBombBoosterButton1.onClick.AddListener(BuyBombBoosterButton1Click);
        buyShuffleBoosterButton1.onClick.AddListener(BuyShuffleBoosterButton1Click);
        buyBombBoosterButton2.onClick.AddListener(BuyBombBoosterButton2Click);
        buyShuffleBoosterButton2.onClick.AddListener(BuyShuffleBoosterButton2Click);
        buyBombBoosterButton3.onClick.AddListener(BuyBombBoosterButton3Click);
        buyShuffleBoosterButton3.onClick.AddListener(BuyShuffleBoosterButton3Click);
        
        closeWindowButton.onClick.AddListener(CloseWindowButtonClick);
        
        buyBombBoosterOfflineButton1.onClick.AddListener(BuyBombBusterOffline1);
        buyShuffleBoosterOfflineButton1.onClick.AddListener(BuyShuffleBusterOffline1);
        buyBombBoosterOfflineButton2.onClick.AddListener(BuyBombBusterOffline2);
        buyShuffleBoosterOfflineButton2.onClick.AddListener(BuyShuffleBusterOffline2);
        buyBombBoosterOfflineButton3.onClick.AddListener(BuyBombBusterOffline3);
        buyShuffleBoosterOfflineButton3.onClick.AddListener(BuyShuffleBusterOffline3);
    }

    /// <summary>
    /// Removes exactly the subscriptions and listeners that Start added, so no handler of a
    /// destroyed window stays in EventManager's static table.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.Unsubscribe("FailedBought", UnblockStoreButtons);
        EventManager.Unsubscribe("SuccessfullBought", UnblockStoreButtons);
        
        buyBombBoosterButton1.onClick.RemoveListener(BuyBombBoosterButton1Click);
        buyShuffleBoosterButton1.onClick.RemoveListener(BuyShuffleBoosterButton1Click);
        buyBombBoosterButton2.onClick.RemoveListener(BuyBombBoosterButton2Click);
        buyShuffleBoosterButton2.onClick.RemoveListener(BuyShuffleBoosterButton2Click);
        buyBombBoosterButton3.onClick.RemoveListener(BuyBombBoosterButton3Click);
        buyShuffleBoosterButton3.onClick.RemoveListener(BuyShuffleBoosterButton3Click);
        
        closeWindowButton.onClick.RemoveListener(CloseWindowButtonClick);
        
        buyBombBoosterOfflineButton1.onClick.RemoveListener(BuyBombBusterOffline1);
        buyShuffleBoosterOfflineButton1.onClick.RemoveListener(BuyShuffleBusterOffline1);
        buyBombBoosterOfflineButton2.onClick.RemoveListener(BuyBombBusterOffline2);
        buyShuffleBoosterOfflineButton2.onClick.RemoveListener(BuyShuffleBusterOffline2);
        buyBombBoosterOfflineButton3.onClick.RemoveListener(BuyBombBusterOffline3);
        buyShuffleBoosterOfflineButton3.onClick.RemoveListener(BuyShuffleBusterOffline3);
    }

    /// <summary>
    /// Runs each time the window becomes active, so scores or prices that changed while it was
    /// closed are shown again.
    /// </summary>
    protected override void ActiveStateInitHandler()
    {
        base.ActiveStateInitHandler();

        UpdateScoresText();
        UpdateButtons();
        foreach (var p in products)
        {
            p.SetPrice();
        }
    }
    
    /// <summary>
    /// Gameplay stays paused from the start of the opening animation until the window enters its
    /// inactive state.
    /// </summary>
    protected override void OpenAnimationStateInitHandler()
    {
        base.OpenAnimationStateInitHandler();

        GameplayManager.Instance.PauseGame();
    }

    protected override void InactiveStateInitHandler()
    {
        base.InactiveStateInitHandler();

        GameplayManager.Instance.UnpauseGame();
    }

    /// <summary>
    /// Only the six real-money buttons are locked; the offline and close buttons stay usable while
    /// a purchase is pending.
    /// </summary>
    private void BlockStoreButtons()
    {
        buyBombBoosterButton1.interactable = false;
        buyBombBoosterButton2.interactable = false;
        buyBombBoosterButton3.interactable = false;
        buyShuffleBoosterButton1.interactable = false;
        buyShuffleBoosterButton2.interactable = false;
        buyShuffleBoosterButton3.interactable = false;
    }

    /// <summary>
    /// The event arguments and sender are ignored: any outcome event unlocks every real-money
    /// button at once.
    /// </summary>
    private void UnblockStoreButtons(GameEvent gameEvent, System.Object sender)
    {
        buyBombBoosterButton1.interactable = true;
        buyBombBoosterButton2.interactable = true;
        buyBombBoosterButton3.interactable = true;
        buyShuffleBoosterButton1.interactable = true;
        buyShuffleBoosterButton2.interactable = true;
        buyShuffleBoosterButton3.interactable = true;
    }

    /// <summary>
    /// Each offline button is enabled when scores are at least the product's price, equality
    /// included. With 200 scores, a product priced 200 is enabled and one priced 250 is disabled.
    /// </summary>
    private void UpdateButtons()
    {
        if (Store.Instance == null)
        {
            Debug.LogError($"Store Instance IS NULL!!!");
        } else if (Store.Instance.GetOfflineProduct("offline_boom_booster_1") == null)
        {
            Debug.LogError($"GetOfflineProduct IS NULL!!!");
        }

        if (UserDataControl.Instance.UserData.scores >= Store.Instance.GetOfflineProduct("offline_boom_booster_1").price)
        {
            buyBombBoosterOfflineButton1.interactable = true;
        }
        else
        {
            buyBombBoosterOfflineButton1.interactable = false;
        }

        if (UserDataControl.Instance.UserData.scores >= Store.Instance.GetOfflineProduct("offline_shuffle_booster_1").price)
        {
            buyShuffleBoosterOfflineButton1.interactable = true;
        }
        else
        {
            buyShuffleBoosterOfflineButton1.interactable = false;
        }
        
        if (UserDataControl.Instance.UserData.scores >= Store.Instance.GetOfflineProduct("offline_boom_booster_2").price)
        {
            buyBombBoosterOfflineButton2.interactable = true;
        }
        else
        {
            buyBombBoosterOfflineButton2.interactable = false;
        }

        if (UserDataControl.Instance.UserData.scores >= Store.Instance.GetOfflineProduct("offline_shuffle_booster_2").price)
        {
            buyShuffleBoosterOfflineButton2.interactable = true;
        }
        else
        {
            buyShuffleBoosterOfflineButton2.interactable = false;
        }
        
        if (UserDataControl.Instance.UserData.scores >= Store.Instance.GetOfflineProduct("offline_boom_booster_3").price)
        {
            buyBombBoosterOfflineButton3.interactable = true;
        }
        else
        {
            buyBombBoosterOfflineButton3.interactable = false;
        }

        if (UserDataControl.Instance.UserData.scores >= Store.Instance.GetOfflineProduct("offline_shuffle_booster_3").price)
        {
            buyShuffleBoosterOfflineButton3.interactable = true;
        }
        else
        {
            buyShuffleBoosterOfflineButton3.interactable = false;
        }
    }

    private void BuyBombBoosterButton1Click()
    {
        // The request is sent only when there is a connection and IAPManager is initialized;
        // otherwise the tap does nothing and the buttons stay unlocked. Locking right after the
        // request stops further taps from starting another purchase until an outcome event
        // arrives.
        if (Utilities.SimpleHasConnection() && IAPManager.IsInitialized())
        {
            IAPManager.Instance.BuyProductID("boom_booster_1");
            BlockStoreButtons();
        }
    }

    /// <summary>
    /// The other five real-money handlers follow the same check, request and lock order and differ
    /// only in the product ID.
    /// </summary>
    private void BuyShuffleBoosterButton1Click()
    {
        if (Utilities.SimpleHasConnection() && IAPManager.IsInitialized())
        {
            IAPManager.Instance.BuyProductID("shuffle_booster_1");
            BlockStoreButtons();
        }
    }
    
    private void BuyBombBoosterButton2Click()
    {
        if (Utilities.SimpleHasConnection() && IAPManager.IsInitialized())
        {
            IAPManager.Instance.BuyProductID("boom_booster_2");
            BlockStoreButtons();
        }
    }

    private void BuyShuffleBoosterButton2Click()
    {
        if (Utilities.SimpleHasConnection() && IAPManager.IsInitialized())
        {
            IAPManager.Instance.BuyProductID("shuffle_booster_2");
            BlockStoreButtons();
        }
    }
    
    private void BuyBombBoosterButton3Click()
    {
        if (Utilities.SimpleHasConnection() && IAPManager.IsInitialized())
        {
            IAPManager.Instance.BuyProductID("boom_booster_3");
            BlockStoreButtons();
        }
    }

    private void BuyShuffleBoosterButton3Click()
    {
        if (Utilities.SimpleHasConnection() && IAPManager.IsInitialized())
        {
            IAPManager.Instance.BuyProductID("shuffle_booster_3");
            BlockStoreButtons();
        }
    }

    /// <summary>
    /// After the Store purchase call, the score label and offline buttons are read again from user
    /// data, so a changed balance at once enables or disables offline products. For example,
    /// dropping from 300 to 100 scores disables any product priced above 100.
    /// </summary>
    private void BuyBombBusterOffline1()
    {
        Store.Instance.BuyOfflineProduct("offline_boom_booster_1");
        UpdateScoresText();
        UpdateButtons();
    }

    /// <summary>
    /// The remaining offline handlers repeat this buy-then-refresh order with their own product
    /// IDs.
    /// </summary>
    private void BuyShuffleBusterOffline1()
    {
        Store.Instance.BuyOfflineProduct("offline_shuffle_booster_1");
        UpdateScoresText();
        UpdateButtons();
    }
    
    private void BuyBombBusterOffline2()
    {
        Store.Instance.BuyOfflineProduct("offline_boom_booster_2");
        UpdateScoresText();
        UpdateButtons();
    }

    private void BuyShuffleBusterOffline2()
    {
        Store.Instance.BuyOfflineProduct("offline_shuffle_booster_2");
        UpdateScoresText();
        UpdateButtons();
    }
    
    private void BuyBombBusterOffline3()
    {
        Store.Instance.BuyOfflineProduct("offline_boom_booster_3");
        UpdateScoresText();
        UpdateButtons();
    }

    private void BuyShuffleBusterOffline3()
    {
        Store.Instance.BuyOfflineProduct("offline_shuffle_booster_3");
        UpdateScoresText();
        UpdateButtons();
    }

    /// <summary>
    /// Used on activation and after each offline purchase, reading the score straight from
    /// UserDataControl.
    /// </summary>
    private void UpdateScoresText()
    {
        scoresText.text = UserDataControl.Instance.UserData.scores.ToString();
    }

    private void CloseWindowButtonClick()
    {
        CloseThisWindow();
    }
}
