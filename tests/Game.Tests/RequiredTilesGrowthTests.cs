/*
 * Checks that finishing the level with four turns left raises the base count of three required
 * tiles above five and adds turns. It sets up a fixed board, and only tile A still needs clearing.
 */
using System.Linq;
using Xunit;

public class RequiredTilesGrowthTests : GameTest
{
    [Fact]
    public void LevelUpWithFourTurnsLeftRaisesThreeRequiredTiles()
    {
        Saved();
        Play();
        Board("CDEAB",
              "DEABC",
              "EABCD",
              "BCADE",
              "AABCD");
        foreach (var required in Gameplay.RequiredTiles)
            required.count = required.sprite.name == "A" ? 3 : 0;
        // Six drags of the same tile each spend a turn, taking the count down to 4.
        for (int i = 0; i < 6; i++)
            Drag(4, 4, 4, 3);
        Assert.Equal(4, Gameplay.Turns);

        Drag(2, 0, 2, 1);
        Assert.Equal("40", Text("ImageInfoValue"));
        Click("ImageInfoOk");

        Assert.Equal(3, Gameplay.RequiredTiles.Count(r => r.baseCount > 5));
        // The level-up adds ten turns to the remaining four, giving 14.
        Assert.Equal(14, Gameplay.Turns);
    }
}
