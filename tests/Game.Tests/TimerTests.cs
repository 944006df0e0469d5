/*
 * Checks both clocks. In turns mode a slider limits how long a tile can be held. In time mode a
 * countdown starts with the first drag and stops while a window is open or tiles are clearing.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimerTests : GameTest
{
    [Fact]
    public void TurnsModSliderBoundsEachDragAndEndsItWhenItRunsOut()
    {
        Saved();
        Play();
        var slider = GameObject.Find("TimerSlider").GetComponent<Slider>();
        var tile = Scene.TileAt(0, 0);
        Engine.Press(tile.gameObject);
        Engine.Run(4f);
        // After 4 of the 10 seconds the slider reads about 10 − 4 = 6.
        Assert.InRange(slider.value, 5.8f, 6f);
        Engine.Run(6f);
        Assert.Null(Gameplay.DraggingTile);
        // When time runs out the drag is dropped and the slider resets to full.
        Assert.Equal(10f, slider.value);

        Engine.Move(Scene.TileAt(1, 0).gameObject);
        Engine.Release();
        Scene.Settle();
        Assert.Same(tile, Scene.TileAt(0, 0));
        // Moving and releasing after that does not swap tiles or spend a turn.
        Assert.Equal("10", Text("Turns"));
    }

    [Fact]
    public void TimeModCountsDownFromTheFirstDragAndStopsWhileAWindowIsOpenOrTilesClear()
    {
        Saved(settings: s => s.currentMode = 1);
        Play();
        Board("CDEAB", "DEABC", "EABCD", "BCADE", "AABCD");
        Engine.Run(5f);
        // Before any drag, the clock does not run.
        Assert.Equal("60", Text("Time"));
        Drag(4, 4);
        Engine.Run(10f);
        Assert.Equal("49", Text("Time"));

        Click("SettingsButton");
        Engine.Run(10f);
        Click("SettingsBack");
        // The clock does not run while the settings window is open.
        Assert.Equal("49", Text("Time"));

        var timer = Gameplay.GetComponent<Timer>();
        float left = timer.time;
        Drag(2, 0, 2, 1);
        // The drag and the clearing take 0.76 s; the clock stops while the tiles clear.
        Assert.InRange(left - timer.time, 0.1f, 0.4f);
    }
}
