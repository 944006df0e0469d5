/*
 * Checks the shuffle and bomb boosters through their buttons: the first-use confirmation, the
 * charge count on screen and in saved data, the store offer once no charge is left, and cancelling
 * an armed bomb.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterTests : GameTest
{
    /// <summary>
    /// Rows from y = 4 to y = 0, with no three alike in a line and four A in all.
    /// </summary>
    private static readonly string[] Layout = { "EBCDE", "BCDEA", "CDEAB", "DEABC", "EABCD" };

    [Fact]
    public void ShuffleAsksFirstThenReshufflesTakesAChargeAndWithoutChargesOffersTheStore()
    {
        Start(u => u.shuffleBoosterCount = 2);
        var board = Snapshot();
        // isShuffleBoosterUsed starts false, so the first press only asks, and the board stays
        // untouched until Ok.
        Click("ShuffleBooster");
        Assert.Equal("Shuffle: mix up all the tiles on the board?", Text("DialogueText"));
        Assert.Equal(board, Snapshot());
        Click("DialogueOk");
        Assert.NotEqual(board, Snapshot());
        Assert.DoesNotContain('.', Snapshot());
        Assert.Equal("1", Text("ShuffleCountText"));
        Assert.True(Data.isShuffleBoosterUsed);

        board = Snapshot();
        // With the used flag now set, a press shuffles at once, with no dialogue.
        Click("ShuffleBooster");
        Assert.False(IsOpen("dialogue_popup"));
        Assert.NotEqual(board, Snapshot());
        Assert.Equal("0", Text("ShuffleCountText"));

        Click("ShuffleBooster");
        Assert.Equal("No boosters left. Go to the store?", Text("DialogueText"));
        Click("DialogueOk");
        Assert.False(IsOpen("dialogue_popup"));
        Assert.True(IsOpen("store_window"));
        Assert.Equal(0, Data.shuffleBoosterCount);
    }

    [Fact]
    public void BombClearsEveryTileOfTheTappedKindTakesAChargeAndWithoutChargesOffersTheStore()
    {
        // The used flag is preset, so no confirmation is clicked before the tap.
        Start(u => { u.bombBoosterCount = 1; u.isBombBoosterUsed = true; });
        Click("BombBooster");
        Scene.Tap(1, 0);
        Scene.Settle();

        // (1, 0) holds an A; the four A on the board clear, scoring 4 and leaving 1 of the 5
        // required.
        Assert.Equal("A:1 B:5 C:5 D:5 E:5", Required());
        Assert.Equal("4", Text("Scores"));
        Assert.DoesNotContain('.', Snapshot());
        Assert.Equal("0", Text("BombCountText"));
        Assert.Equal(0, Data.bombBoosterCount);

        Click("BombBooster");
        Assert.Equal("No boosters left. Go to the store?", Text("DialogueText"));
        Click("DialogueOk");
        Assert.True(IsOpen("store_window"));
    }

    [Fact]
    public void BombPressThenATapOffTheBoardCancelsLeavesTheChargeAndFreesTheShuffle()
    {
        Start(u => { u.bombBoosterCount = 1; u.isBombBoosterUsed = true; });
        Click("BombBooster");
        Assert.False(GameObject.Find("BombBooster").GetComponent<MyButton>().interactable);
        // A tap at (-1, -1), outside the 5 by 5 board, cancels the armed bomb.
        Scene.Tap(-1, -1);
        Scene.Settle();
        Assert.False(Gameplay.IsUsingBooster);
        Assert.True(GameObject.Find("BombBooster").GetComponent<MyButton>().interactable);

        Scene.Tap(1, 0);
        Scene.Settle();
        Assert.Equal("A:5 B:5 C:5 D:5 E:5", Required());
        // With no bomb armed the tap changes nothing; Snapshot lists y = 0 first, so it matches
        // the reversed layout.
        Assert.Equal(string.Concat(Layout.Reverse()), Snapshot());
        Assert.Equal("1", Text("BombCountText"));
        Assert.Equal(1, Data.bombBoosterCount);

        Click("ShuffleBooster");
        Assert.True(IsOpen("dialogue_popup"));
    }

    // A first move ends a turn, which enables the boosters; then the board is laid out.
    private void Start(System.Action<UserData> user)
    {
        Saved(user);
        Play();
        Board(Layout);
        // E and A swap into AEBCD, which forms no line, so no tile is cleared before the layout is
        // laid again.
        Drag(0, 0, 1, 0);
        Board(Layout);
    }

    private static string Snapshot()
    {
        // Index i maps to x = i % 5 and y = i / 5, so i = 7 is (2, 1) and the string runs from the
        // bottom row up.
        return string.Concat(Enumerable.Range(0, 25).Select(i => Scene.TileAt(i % 5, i / 5).Image.sprite?.name ?? "."));
    }

    private static string Required()
    {
        return string.Join(" ", GameObject.Find("RequiredTiles").GetComponentsInChildren<UIRequiredTile>().Select(r => $"{r.tileImage.sprite.name}:{r.countText.text}"));
    }
}
