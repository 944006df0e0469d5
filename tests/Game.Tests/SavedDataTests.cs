/*
 * Checks that user data and settings survive a relaunch through the shared GameTest helpers. They
 * cover the local UserData.json file, cloud saving with the local file removed, and the exit
 * dialog, which writes the file only when confirmed.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SavedDataTests : GameTest
{
    [Fact]
    public void ScoresTopScoreBoostersAndTheTutorialFlagAreLoadedOnTheNextLaunch()
    {
        Play();
        // The tutorial move scores 3 and ends the tutorial. Using the shuffle booster then takes
        // the starting 5 charges down to the 4 checked after the relaunch.
        Drag(0, 3, 1, 3, 2, 3);
        Click("ShuffleBooster");
        Click("DialogueOk");
        Assert.Equal("3", Text("Scores"));

        Engine.Unload();
        Play();
        Assert.Null(GameObject.Find("TutorialOverlay"));
        Assert.Equal("4", Text("ShuffleCountText"));
        // Only the turns-mode top score is 3, because the game was played in turns mode; the
        // time-mode top score stays 0.
        Assert.Equal((false, 3, 3, 0, 4, true), (Data.isTutorial, Data.scores, Data.turnModTopScores, Data.timeModTopScores, Data.shuffleBoosterCount, Data.isShuffleBoosterUsed));
    }

    [Fact]
    public void WithCloudSavingOnTheDataReachesPlayGamesAndIsReadBackWithoutTheLocalFile()
    {
        // Buying the first offline bomb pack costs 100 and adds 5 bombs, so the expected reload is
        // 150 − 100 = 50 scores and 5 + 5 = 10 bombs.
        Saved(u => u.scores = 150, s => s.saveUserDataOnCloud = true);
        Play();
        Click("StoreButton");
        Click("BuyBombOffline1");

        // With the local file gone, the values checked after the relaunch can only come from the
        // cloud copy.
        File.Delete(Path.Combine(dataPath, "UserData.json"));
        Engine.Unload();
        Play();
        Assert.True(MonoSingleton<UserDataControl>.Instance.DataWasLoaded);
        Assert.Equal((false, 50, 10), (Data.isTutorial, Data.scores, Data.bombBoosterCount));
        Assert.Equal("10", Text("BombCountText"));
        Assert.Null(GameObject.Find("TutorialOverlay"));
    }

    [Fact]
    public void BoosterChargesReadFromTheCloudCanBeUsed()
    {
        Saved(u => { u.scores = 100; u.isShuffleBoosterUsed = true; }, s => s.saveUserDataOnCloud = true);
        Play();
        Click("StoreButton");
        Click("BuyShuffleOffline1");
        // The local data now claims zero shuffle charges. The displayed 10 (5 starting plus 5
        // bought) shows that the cloud data is what gets loaded.
        Saved(u => { u.shuffleBoosterCount = 0; u.isShuffleBoosterUsed = true; }, s => s.saveUserDataOnCloud = true);
        Play();
        Assert.Equal("10", Text("ShuffleCountText"));
        Drag(0, 0, 1, 0);
        Click("ShuffleBooster");
        Assert.Equal("9", Text("ShuffleCountText"));
        // After the booster is spent, the game must no longer be in booster mode.
        Assert.False(Gameplay.IsUsingBooster);
    }

    [Fact]
    public void ExitAsksFirstCancelClosesTheDialogAndOkSavesAndQuits()
    {
        Launch();
        Click("Exit");
        Assert.Equal("Quit the game?", Text("DialogueText"));
        Click("DialogueCancel");
        Assert.False(IsOpen("dialogue_popup"));
        Assert.True(IsOpen("start_window"));
        Assert.False(Engine.Quitting);
        // Cancel must neither quit nor save, so no data file exists yet.
        Assert.False(File.Exists(Path.Combine(dataPath, "UserData.json")));

        Click("Exit");
        Click("DialogueOk");
        Assert.True(Engine.Quitting);
        // Confirming saves before quitting; the tutorial flag is still true because no move was
        // made.
        Assert.Contains("\"isTutorial\":true", File.ReadAllText(Path.Combine(dataPath, "UserData.json")));
    }
}
