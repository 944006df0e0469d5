/*
 * Checks the store. Offline packs are paid with scores, and each pack button is enabled only while
 * the balance covers its price. Money packs take their prices from billing and, while a purchase
 * is pending, disable every money button. They add boosters only for a purchase marked as paid.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// The six money product buttons, whose price labels are named with a "Price" suffix.
    /// </summary>
    private static readonly string[] Money = { "BuyBomb1", "BuyShuffle1", "BuyBomb2", "BuyShuffle2", "BuyBomb3", "BuyShuffle3" };

    [Fact]
    public void EachOfflineProductSpendsItsPriceAndAddsBoostersWhileTheBalanceEnablesTheButtons()
    {
        Saved(u => u.scores = 2500);
        Play();
        Click("StoreButton");
        Assert.Equal("2500", Text("StoreScores"));
        Assert.Equal("800", Text("BuyBombOffline3Price"));
        // Both booster counts start at 5.
        int bomb = 5, shuffle = 5, scores = 2500;
        // The purchases in order bring the balance to 2500 − 800 − 800 − 350 − 350 − 100 − 100 =
        // 0. Each booster count becomes 5 + 50 + 20 + 5 = 80.
        foreach (var (name, price, count) in new[] { ("BuyBombOffline3", 800, 50), ("BuyShuffleOffline3", 800, 50), ("BuyBombOffline2", 350, 20), ("BuyShuffleOffline2", 350, 20), ("BuyBombOffline1", 100, 5), ("BuyShuffleOffline1", 100, 5) })
        {
            Assert.True(Enabled(name), name);
            Click(name);
            scores -= price;
            if (name.Contains("Bomb")) bomb += count; else shuffle += count;
            Assert.Equal(scores.ToString(), Text("StoreScores"));
            Assert.Equal($"{bomb} {shuffle}", $"{Text("BombCountText")} {Text("ShuffleCountText")}");
            // Each tier's button is enabled exactly when the balance covers its price, e.g. 2500 −
            // 800 = 1700 still enables the 800 pack.
            Assert.Equal(scores >= 800, Enabled("BuyShuffleOffline3"));
            Assert.Equal(scores >= 350, Enabled("BuyBombOffline2"));
            Assert.Equal(scores >= 100, Enabled("BuyBombOffline1"));
        }
        // With a balance of 0 the 100 pack is disabled, so this click changes no data.
        Click("BuyShuffleOffline1");
        Assert.Equal((0, 80, 80), (Data.scores, Data.bombBoosterCount, Data.shuffleBoosterCount));
    }

    [Fact]
    public void MoneyPricesComeFromBillingAndAPurchaseBlocksUntilAnsweredAddingBoostersOnlyWhenPaid()
    {
        Saved();
        Play();
        Click("StoreButton");
        Assert.Equal("$0.99 $0.99 $2.99 $2.99 $5.99 $5.99", string.Join(" ", Money.Select(m => Text(m + "Price"))));

        Assert.True(Scene.Click("BuyBomb1"));
        // Until the store answers, every money button is disabled.
        Assert.DoesNotContain(Money, Enabled);
        Engine.Frame();
        Assert.All(Money, m => Assert.True(Enabled(m)));
        Scene.Settle();
        // The purchase was not marked as paid, so the bomb count stays 5.
        Assert.Equal("5", Text("BombCountText"));

        // Only the next purchase is paid: the first BuyShuffle2 adds 20 (5 → 25), and the second
        // adds nothing.
        StoreConsole.PayNextPurchase();
        Click("BuyShuffle2");
        Assert.All(Money, m => Assert.True(Enabled(m)));
        Assert.Equal("25", Text("ShuffleCountText"));
        Assert.Equal(25, Data.shuffleBoosterCount);
        Click("BuyShuffle2");
        Assert.Equal("25", Text("ShuffleCountText"));
    }

    /// <summary>
    /// Reads whether the named MyButton accepts clicks.
    /// </summary>
    private static bool Enabled(string name)
    {
        return GameObject.Find(name).GetComponent<MyButton>().interactable;
    }
}
