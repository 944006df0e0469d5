/*
 * Lays out the board with sprites, drags between cells and checks what follows: the swap, clearing
 * and refill, the score, the turns, the required counters and the stored best score.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
    /// <summary>
    /// Bottom row AABCD: moving the B at (2, 0) up to (2, 1) brings an A down and makes AAACD.
    /// </summary>
    private static readonly string[] Plain = { "CDEAB", "DEABC", "EABCD", "BCADE", "AABCD" };

    [Fact]
    public void DraggingOverANeighbourSwapsAndALineOfThreeIsClearedRefilledAndScored()
    {
        Saved();
        Play();
        Board(Plain);
        var moved = Scene.TileAt(2, 0);
        Drag(2, 0, 2, 1);

        Assert.Same(moved, Scene.TileAt(2, 1));
        // Only rows y = 4 to 1 are compared, since the cleared bottom row is refilled; the swap
        // turned BCADE into BCBDE.
        Assert.Equal("CDEAB DEABC EABCD BCBDE", Rows()[..23]);
        Assert.False(Gaps());
        Assert.Equal("3", Text("Scores"));
        Assert.Equal("9", Text("Turns"));
        Assert.Equal("A:2 B:5 C:5 D:5 E:5", Required());

        // A drag that stays on one cell and one to a cell two away take no turn.
        Drag(3, 3);
        Drag(0, 0, 2, 0);
        Assert.Equal("9", Text("Turns"));
    }

    [Fact]
    public void LinesAcrossAndDownClearTogetherNoLineNoClearAndOnlyRequiredTilesScore()
    {
        Saved();
        Play();
        // Swapping the A at (2, 1) with the C at (2, 2) makes AAADE across and three A down column
        // 2, so five tiles clear at once.
        Board("CDAEB", "EBACD", "AACDE", "DEABC", "BCDAE");
        Drag(2, 1, 2, 2);
        Assert.Equal("5", Text("Scores"));
        Assert.Equal("A:0 B:5 C:5 D:5 E:5", Required());
        Assert.False(Gaps());

        Board(Plain);
        Drag(2, 0, 2, 1);
        Assert.Equal("5", Text("Scores"));
        Assert.False(Gaps());

        Board(Plain);
        // CDEAC and DEABB form no line, yet the swap stays on the board and costs a turn, leaving
        // 7.
        Drag(4, 4, 4, 3);
        Assert.Equal("CDEAC DEABB EABCD BCADE AABCD", Rows());
        Assert.Equal("5", Text("Scores"));
        Assert.Equal("7", Text("Turns"));
    }

    [Fact]
    public void EachModeKeepsItsHighestScore()
    {
        Saved(u => u.timeModTopScores = 4, s => s.currentMode = 1);
        Play();
        Board(Plain);
        Drag(2, 0, 2, 1);
        // The first clear scores 3, below the stored 4; the second adds only the 2 A still
        // required, so 5 replaces it.
        Assert.Equal(4, Data.timeModTopScores);
        Board(Plain);
        Drag(2, 0, 2, 1);
        Assert.Equal(5, Data.timeModTopScores);
        Assert.Equal(0, Data.turnModTopScores);
        Assert.Contains("\"timeModTopScores\":5", System.IO.File.ReadAllText(System.IO.Path.Combine(dataPath, "UserData.json")));
    }

    private static string Rows()
    {
        return string.Join(" ", Enumerable.Range(0, 5).Select(y => string.Concat(Enumerable.Range(0, 5).Select(x => Scene.TileAt(x, 4 - y).Image.sprite?.name ?? "."))));
    }

    private static string Required()
    {
        return string.Join(" ", GameObject.Find("RequiredTiles").GetComponentsInChildren<UIRequiredTile>().Select(r => $"{r.tileImage.sprite.name}:{r.countText.text}"));
    }

    // An empty cell or a line of three alike left on the board.
    private static bool Gaps()
    {
        var r = Rows().Split(' ');
        bool Same(int x, int y, int dx, int dy) => r[y][x] == r[y + dy][x + dx] && r[y][x] == r[y + 2 * dy][x + 2 * dx];
        // i from 0 to 14 covers every three-long window: (i % 3, i / 3) across the rows and (i /
        // 3, i % 3) down the columns.
        return Rows().Contains('.') || Enumerable.Range(0, 15).Any(i => Same(i % 3, i / 3, 1, 0) || Same(i / 3, i % 3, 0, 1));
    }
}
