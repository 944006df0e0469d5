/*
 * Checks the settings window. Picking a mode restarts the game in that mode and closes the window.
 * The music, sound, cloud and language choices are stored and shown again after a new session.
 * Choosing from the language window applies the language at once and keeps it across launches.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void AModeToggleRestartsInThatModeAndClosesAndTheOtherControlsAreStoredAndShownOnReopening()
    {
        // Music and sounds start off so that clicking their toggles turns them on.
        Saved(settings: s => { s.isMusicOn = false; s.isSoundsOn = false; });
        Play();
        Click("SettingsButton");
        Assert.True(On("SettingsTurnsMod"));
        Click("SettingsTimeMod");
        Assert.False(IsOpen("settings_window"));
        Assert.Equal(GameMod.TimeMod, Gameplay.CurrentGameMod);
        // Time mode starts with a 60-second clock, and the game must not stay paused after the
        // window closes.
        Assert.Equal("60", Text("Time"));
        Assert.False(Gameplay.IsPaused);

        Click("SettingsButton");
        Click("MusicToggle");
        Click("SoundsToggle");
        Click("CloudToggle");
        // The dropdown value is set inside a frame callback and uses the enum's integer value.
        Engine.Frame(() => GameObject.Find("LanguageDropdown").GetComponent<TMP_Dropdown>().value = (int)SystemLanguage.German);
        Assert.Equal("German", LocalizationManager.Localization);
        Assert.Equal("DE", Text("LanguageButtonText"));

        Play();
        Assert.Equal(GameMod.TimeMod, Gameplay.CurrentGameMod);
        Click("SettingsButton");
        // The mode toggles come back in the state set earlier, and the three controls clicked
        // earlier now read as on.
        Assert.Equal((true, false, true, true, true), (On("SettingsTimeMod"), On("SettingsTurnsMod"), On("MusicToggle"), On("SoundsToggle"), On("CloudToggle")));
        Assert.Equal("DE", Text("LanguageButtonText"));
    }

    [Fact]
    public void ChoosingALanguageStoresAndAppliesItUpdatesTheSettingsButtonAndCloses()
    {
        Saved();
        Launch();
        Click("SettingsButton");
        Click("LanguageButton");
        Assert.True(IsOpen("language_window"));
        Click("Russian");
        Assert.False(IsOpen("language_window"));
        Assert.Equal("RU", Text("LanguageButtonText"));
        Assert.Equal("Russian", LocalizationManager.Localization);
        Assert.Equal(SystemLanguage.Russian, MonoSingleton<SettingsControl>.Instance.Settings.language);

        Click("SettingsBack");
        Click("Exit");
        // The exit dialog text shows that the Russian translation is used by windows opened later.
        Assert.Equal("Выйти из игры?", Text("DialogueText"));

        Launch();
        Assert.Equal("Russian", LocalizationManager.Localization);
    }

    /// <summary>
    /// Reads the on state of the Toggle on the named object.
    /// </summary>
    private static bool On(string name)
    {
        return GameObject.Find(name).GetComponent<Toggle>().isOn;
    }
}
