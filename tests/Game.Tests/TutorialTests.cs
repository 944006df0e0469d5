/*
 * Checks the tutorial. Only the set tutorial tile may move, and only along the full path; any
 * other drag leaves the board as it was. Completing the move scores 3, removes the overlay,
 * re-enables settings and saves the tutorial flag as false.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// The board read top row first, five tiles per row, in the format Rows returns.
    /// </summary>
    private const string Layout = "BCAEB ADBCE CEAEC BCDED ADADB";

    [Fact]
    public void OnlyTheTutorialTileMovesAReleaseShortOfTheTargetRestartsAndTheMoveEndsTheTutorial()
    {
        Play();
        Assert.True(IsOpen("TutorialOverlay"));
        Assert.False(GameObject.Find("SettingsButton").GetComponent<Selectable>().interactable);
        Click("ShuffleBooster");
        // During the tutorial the shuffle booster opens no dialog and does not shuffle.
        Assert.False(IsOpen("dialogue_popup"));
        Assert.Equal(Layout, Rows());

        Drag(1, 3, 2, 3);
        Assert.Equal(Layout, Rows());
        // A release one cell short of the target restores the layout and keeps the overlay open.
        Drag(0, 3, 1, 3);
        Assert.Equal(Layout, Rows());
        Assert.True(IsOpen("TutorialOverlay"));

        Drag(0, 3, 1, 3, 2, 3);
        Assert.Equal("BCBEB DBECE CEBEC BCDED ADADB", Rows());
        Assert.Equal("3", Text("Scores"));
        Assert.False(IsOpen("TutorialOverlay"));
        Assert.True(GameObject.Find("SettingsButton").GetComponent<Selectable>().interactable);
        Assert.Contains("\"isTutorial\":false", File.ReadAllText(Path.Combine(dataPath, "UserData.json")));
    }

    /// <summary>
    /// Reads the board row by row from y = 4 down to 0, writing "." for a tile with no sprite.
    /// </summary>
    private static string Rows()
    {
        return string.Join(" ", Enumerable.Range(0, 5).Select(y => string.Concat(Enumerable.Range(0, 5).Select(x => Scene.TileAt(x, 4 - y).Image.sprite?.name ?? "."))));
    }
}
