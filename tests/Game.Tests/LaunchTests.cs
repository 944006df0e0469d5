/*
 * Follows a launch in time mode: during the logo, input is blocked and the game is paused;
 * afterwards the start window shows 60 on the timer, and Start enters gameplay.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LogoBlocksInputAndPausesUntilTheFadeThenStartClosesTheStartWindow()
    {
        Saved(settings: s => s.currentMode = 1);
        Scene.Load();
        // One second in, the logo has not yet finished fading.
        Engine.Run(1f);
        Assert.True(MonoSingleton<InputControl>.Instance.IsBlocked);
        Assert.True(Gameplay.IsPaused);

        Scene.Settle();
        Assert.False(MonoSingleton<InputControl>.Instance.IsBlocked);
        Assert.False(Gameplay.IsPaused);
        Assert.Null(GameObject.Find("Logo"));
        Assert.True(IsOpen("start_window"));
        Assert.Equal(GameMod.TimeMod, Gameplay.CurrentGameMod);
        Assert.Equal("60", Text("Time"));

        Click("Start");
        Assert.False(IsOpen("start_window"));
        Assert.True(MonoSingleton<UIControl>.Instance.IsGameplay);
    }
}
