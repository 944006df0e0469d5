/*
 * Plays each mode to the end of a level or of the game: a met goal opens the bonus popup and
 * raises the next goal, running out of turns or time opens a lose popup whose Ok restarts, and
 * mode 2 has neither.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    private static readonly string[] Plain = { "CDEAB", "DEABC", "EABCD", "BCADE", "AABCD" };

    [Fact]
    public void TheGoalShowsWellDoneAndOkAddsTheBonusRaisesTheGoalAndPlacesAFixedTile()
    {
        Saved();
        Play();
        Board(Plain);
        Goal(3);
        Drag(2, 0, 2, 1);
        Assert.True(IsOpen("image_info_popup"));
        Assert.Equal("Well done!", Text("ImageInfoTitle"));
        Assert.Equal("Moves bonus", Text("ImageInfoText"));
        Assert.Equal("100", Text("ImageInfoValue"));
        Assert.Equal("10", Text("Turns"));
        string Layout() => string.Concat(Enumerable.Range(0, 25).Select(i => Scene.TileAt(i % 5, i / 5).Image.sprite.name));
        var layout = Layout();

        // The seed is set just before Ok, so the new layout and the fixed tile's place repeat on
        // each run; the checks below expect it at (2, 2).
        Random.InitState(6);
        Click("ImageInfoOk");
        // Index 12 is (2, 2), left out because that cell now holds the fixed tile.
        Assert.NotEqual(layout.Remove(12, 1), Layout().Remove(12, 1));
        Assert.False(IsOpen("image_info_popup"));
        // 3 points from the clear plus the 100 bonus; the next level gives 20 turns.
        Assert.Equal("103", Text("Scores"));
        Assert.Equal("20", Text("Turns"));
        Assert.All(Gameplay.RequiredTiles, r => Assert.True(r.count == r.baseCount && r.count >= 5));
        Assert.Contains(Gameplay.RequiredTiles, r => r.count > 5);
        Assert.Equal(string.Join(" ", Gameplay.RequiredTiles.Select(r => r.count)), Required());
        var fixedTile = Scene.TileAt(2, 2);
        Assert.Equal("#", fixedTile.Image.sprite.name);

        // Row y = 2 is BC#AA: if the A from (2, 3) could land on (2, 2) it would make BCAAA and
        // score, so an unchanged score shows that neither drag moved the fixed tile.
        Lay("CDBEA", "EBACD", "BC#AA", "DECBC", "ABDEB");
        Drag(2, 2, 1, 2);
        Drag(2, 3, 2, 2);
        Assert.Same(fixedTile, Scene.TileAt(2, 2));
        Assert.Equal("A", Scene.TileAt(2, 3).Image.sprite.name);
        Assert.Equal("103", Text("Scores"));
        Assert.Equal("20", Text("Turns"));
    }

    [Fact]
    public void TimeModGoalGrowsByTheTimeLeft()
    {
        Saved(settings: s => s.currentMode = 1);
        Play();
        Board(Plain);
        Goal(3);
        Drag(4, 4);
        // 60 seconds less 56 leaves 4 when the goal is met, and the bonus shown is 20.
        Engine.Run(56);
        Drag(2, 0, 2, 1);
        Assert.Equal("20", Text("ImageInfoValue"));
        Click("ImageInfoOk");
        Assert.Equal(3, Gameplay.RequiredTiles.Count(r => r.baseCount > 5));
    }

    [Fact]
    public void OutOfTurnsShowsTheLosePopupWithTheScoreAndOkRestartsTurnsMod()
    {
        Saved();
        Play();
        Board(Plain);
        Drag(2, 0, 2, 1);
        Board(Plain);
        // The earlier clear left 9 turns; eight swaps with no line bring that to 1, and the ninth
        // brings it to 0.
        for (int i = 0; i < 8; i++)
            Drag(4, 4, 4, 3);
        Assert.False(IsOpen("info_popup"));
        Drag(4, 4, 4, 3);
        Assert.True(IsOpen("info_popup"));
        Assert.Equal("Game over!", Text("InfoText"));
        Assert.Equal("3", Text("InfoValue"));

        Click("InfoOk");
        Assert.False(IsOpen("info_popup"));
        Assert.Equal("10", Text("Turns"));
        Assert.Equal("0", Text("Scores"));
        Assert.Equal("5 5 5 5 5", Required());
        // The score of 3 stays as the turns-mode best after the restart.
        Assert.Equal(3, Data.turnModTopScores);
    }

    [Fact]
    public void OutOfTimeShowsTheLosePopupAndOkRestartsTimeMod()
    {
        Saved(settings: s => s.currentMode = 1);
        Play();
        Drag(0, 0);
        // 59.5 of the 60 seconds pass without the popup; one more second runs past the limit.
        Engine.Run(59.5f);
        Assert.False(IsOpen("info_popup"));
        Engine.Run(1f);
        Scene.Settle();
        Assert.Equal("Game over!", Text("InfoText"));
        Assert.Equal("0", Text("InfoValue"));

        Click("InfoOk");
        Assert.Equal(GameMod.TimeMod, Gameplay.CurrentGameMod);
        Assert.Equal("60", Text("Time"));
        Assert.False(IsOpen("info_popup"));
    }

    [Fact]
    public void DzenHasNoLimitsAndAFinishedGoalRaisesTheLevelWithoutAPopup()
    {
        Saved(settings: s => s.currentMode = 2);
        Play();
        Board(Plain);
        Goal(3);
        // Eleven moves and 70 seconds go past the 10 turns and 60 seconds of the other modes, yet
        // no lose popup opens.
        for (int i = 0; i < 11; i++)
            Drag(4, 4, 4, 3);
        Engine.Run(70);
        Scene.Settle();
        Assert.False(IsOpen("info_popup"));

        // An odd number of swaps left the top rows swapped, but the bottom rows still give three
        // A; the score is 3 with no bonus.
        Drag(2, 0, 2, 1);
        Assert.False(IsOpen("image_info_popup"));
        Assert.Equal("3", Text("Scores"));
        Assert.Contains(Gameplay.RequiredTiles, r => r.count > 5);
        Assert.Equal(string.Join(" ", Gameplay.RequiredTiles.Select(r => r.count)), Required());
    }

    // Leaves only a tiles of A to collect.
    private static void Goal(int a)
    {
        foreach (var required in Gameplay.RequiredTiles)
            required.count = required.sprite.name == "A" ? a : 0;
    }

    // Like Board, but a '#' leaves that cell's tile as it is.
    private static void Lay(params string[] rows)
    {
        var sprites = MonoSingleton<ResourceManager>.Instance.TileSprites;
        for (int i = 0; i < 25; i++)
            if (rows[4 - i / 5][i % 5] != '#')
                Scene.TileAt(i % 5, i / 5).SetSprite(sprites[rows[4 - i / 5][i % 5] - 'A']);
    }

    private static string Required()
    {
        return string.Join(" ", GameObject.Find("RequiredTiles").GetComponentsInChildren<UIRequiredTile>().Select(r => r.countText.text));
    }
}
