/*
 * Loads the player's settings from a JSON file in persistent data when the object wakes, keeping
 * the Settings defaults where the file is missing, and hands the saved language to
 * LocalizationManager. Each setter changes one field and then writes the whole object back at
 * once, so the file matches memory after the call. SetLanguage also raises LanguageChanged with
 * the language name.
 */
using System.IO;
using EventSystem;
using UnityEngine;

/// <summary>
/// Loads the settings on start; every setter stores the value and saves the file.
/// </summary>
public class SettingsControl : MonoSingleton<SettingsControl>
{
    [SerializeField]
    private string fileName = "Settings.json";

    public Settings Settings { get; private set; }

    private string FilePath => Path.Combine(Application.persistentDataPath, fileName);

    private void Awake()
    {
        Settings = new Settings();
        if (File.Exists(FilePath))
        {
            // FromJsonOverwrite replaces only the fields the file holds, so a file without
            // musicVolume keeps its default of 1.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(FilePath), Settings);
        }
        // Done in Awake so the saved language is in place before the Start of other scene objects
        // asks for a text; the name is the enum's, such as English.
        LocalizationManager.Localization = Settings.language.ToString();
    }

    private void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(Settings));
    }

    #region Setters
    public void SetCurrentMod(int mode)
    {
        Settings.currentMode = mode;
        Save();
    }

    public void SetLanguage(SystemLanguage language)
    {
        Settings.language = language;
        Save();
        EventManager.Notify(new GameEvent("LanguageChanged", language.ToString()), this);
    }

    public void SetMusic(bool value)
    {
        Settings.isMusicOn = value;
        Save();
    }

    public void SetSounds(bool value)
    {
        Settings.isSoundsOn = value;
        Save();
    }

    public void SetSaveDataOnCloud(bool value)
    {
        Settings.saveUserDataOnCloud = value;
        Save();
    }

    public void SetMusicVolume(float value)
    {
        Settings.musicVolume = value;
        Save();
    }

    public void SetSoundsVolume(float value)
    {
        Settings.soundsVolume = value;
        Save();
    }
    #endregion Setters
}
