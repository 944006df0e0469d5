using UnityEngine;

/// <summary>
/// The player's settings as saved in Settings.json; currentMode is 0 turns, 1 time, 2 dzen.
/// </summary>
[System.Serializable]
public class Settings
{
    public int currentMode;
    public SystemLanguage language = SystemLanguage.English;
    public bool isMusicOn = true;
    public bool isSoundsOn = true;
    public bool saveUserDataOnCloud;
    public float musicVolume = 1f;
    public float soundsVolume = 1f;
}
