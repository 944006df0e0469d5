/*
 * Settings window that copies stored settings into its controls, writes control changes back
 * through SettingsControl, and restarts play when a different game mode is picked. Start fills the
 * controls from saved values first and only then attaches listeners; it also subscribes to
 * "LanguageChanged" to keep the language label current. OnDestroy detaches the same set of
 * listeners and subscriptions. Opening the window pauses the game and reaching the inactive state
 * unpauses it. Most toggle changes also post a "UITapped" event through EventManager.
 */
using System;
using EventSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISettings : UIWindow
{
    [SerializeField] private MyButton backButton;
    [SerializeField] private MyDropDown languageDropdown;
    [SerializeField] private Toggle offMusicToggle;
    [SerializeField] private Toggle offSoundsToggle;
    [SerializeField] private Toggle saveUserDataOnCloudToggle;
    [SerializeField] private Toggle turnsModToggle;
    [SerializeField] private Toggle timeModToggle;
    [SerializeField] private Toggle dzenModToggle;
    [SerializeField] private TextMeshProUGUI langButtonText;
    /// <summary>
    /// Init must run before the AddListener calls. Assigning isOn to a Unity Toggle raises
    /// onValueChanged when the value changes, and because no listeners are attached yet, restoring
    /// the saved mode does not restart the game or post "UITapped".
    /// </summary>
    protected override void Start()
    {
        Init();
        
        // EventManager keeps one set of handlers per event name, so subscribing the same method
        // again is ignored, and the Unsubscribe in OnDestroy removes it.
        EventManager.Subscribe("LanguageChanged", UpdateLangButtonText);
        
        turnsModToggle.onValueChanged.AddListener(OnTurnModToggleValueChanged);
        timeModToggle.onValueChanged.AddListener(OnTimeModToggleValueChanged);
        dzenModToggle.onValueChanged.AddListener(OnDzenModToggleValueChanged);
        
        backButton.onClick.AddListener(BackButton_Handler);
        offMusicToggle.onValueChanged.AddListener(OffMusicToggle_Handler);
        offSoundsToggle.onValueChanged.AddListener(OffSoundsToggle_Handler);
        languageDropdown.onValueChanged.AddListener(LanguageDropdown_Handler);
        saveUserDataOnCloudToggle.onValueChanged.AddListener(SaveDataOnCloudToggle_Handler);
        
        base.Start();
    }

    private void OnDestroy()
    {
        EventManager.Unsubscribe("LanguageChanged", UpdateLangButtonText);
        
        turnsModToggle.onValueChanged.RemoveListener(OnTurnModToggleValueChanged);
        timeModToggle.onValueChanged.RemoveListener(OnTimeModToggleValueChanged);
        dzenModToggle.onValueChanged.RemoveListener(OnDzenModToggleValueChanged);
        
        backButton.onClick.RemoveListener(BackButton_Handler);
        offMusicToggle.onValueChanged.RemoveListener(OffMusicToggle_Handler);
        offSoundsToggle.onValueChanged.RemoveListener(OffSoundsToggle_Handler);
        languageDropdown.onValueChanged.RemoveListener(LanguageDropdown_Handler);
        saveUserDataOnCloudToggle.onValueChanged.RemoveListener(SaveDataOnCloudToggle_Handler);
    }

    private void Init()
    {
        // Stored mode indexes 0, 1 and 2 map to the turns, time and dzen toggles, the same numbers
        // the toggle handlers pass to SetCurrentMod. Any other value leaves the toggles as they
        // are.
        switch (SettingsControl.Instance.Settings.currentMode)
        {
            case 0:
                turnsModToggle.isOn = true;
                timeModToggle.isOn = false;
                dzenModToggle.isOn = false;
                break;
            case 1:
                turnsModToggle.isOn = false;
                timeModToggle.isOn = true;
                dzenModToggle.isOn = false;
                break;
            case 2:
                turnsModToggle.isOn = false;
                timeModToggle.isOn = false;
                dzenModToggle.isOn = true;
                break;
        }
        
        // Maps the stored language to a two-letter label; any language outside these five shows
        // "EN".
        switch (SettingsControl.Instance.Settings.language)
        {
            case SystemLanguage.English:
                langButtonText.text = "EN";
                break;
            case SystemLanguage.Russian:
                langButtonText.text = "RU";
                break;
            case SystemLanguage.Spanish:
                langButtonText.text = "ES";
                break;
            case SystemLanguage.German:
                langButtonText.text = "DE";
                break;
            case SystemLanguage.French:
                langButtonText.text = "FR";
                break;
            default:
                langButtonText.text = "EN";
                break;
        }

        offMusicToggle.isOn = SettingsControl.Instance.Settings.isMusicOn;
        offSoundsToggle.isOn = SettingsControl.Instance.Settings.isSoundsOn;
        saveUserDataOnCloudToggle.isOn = SettingsControl.Instance.Settings.saveUserDataOnCloud;
    }

    /// <summary>
    /// Gameplay stays paused from the start of the opening animation until the window enters its
    /// inactive state.
    /// </summary>
    protected override void OpenAnimationStateInitHandler()
    {
        base.OpenAnimationStateInitHandler();

        GameplayManager.Instance.PauseGame();
    }

    protected override void InactiveStateInitHandler()
    {
        base.InactiveStateInitHandler();

        GameplayManager.Instance.UnpauseGame();
    }

    private void BackButton_Handler()
    {
        CloseThisWindow();
    }

    /// <summary>
    /// The music, sound and cloud-save toggles pass the new value straight to SettingsControl and
    /// then post "UITapped", whether the toggle turns on or off.
    /// </summary>
    private void OffMusicToggle_Handler(bool value)
    {
        SettingsControl.Instance.SetMusic(value);
        EventManager.Notify(new GameEvent("UITapped"), this);
    }

    private void OffSoundsToggle_Handler(bool value)
    {
        SettingsControl.Instance.SetSounds(value);
        EventManager.Notify(new GameEvent("UITapped"), this);
    }
    
    private void SaveDataOnCloudToggle_Handler(bool value)
    {
        SettingsControl.Instance.SetSaveDataOnCloud(value);
        EventManager.Notify(new GameEvent("UITapped"), this);

    }

    private void MusicVolumeSlider_Handler(float value)
    {
        SettingsControl.Instance.SetMusicVolume(value);
    }

    private void SoundsVolumeSlider_Handler(float value)
    {
        SettingsControl.Instance.SetSoundsVolume(value);
    }

    /// <summary>
    /// The selected option's visible text must be a SystemLanguage member name. For example, an
    /// option reading "French" parses to SystemLanguage.French, which is stored, and the
    /// localization is then set to the stored value's name, "French".
    /// </summary>
    private void LanguageDropdown_Handler(int value)
    {
        SettingsControl.Instance.SetLanguage((SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), languageDropdown.options[value].text));
        LocalizationManager.Localization = SettingsControl.Instance.Settings.language.ToString();
    }

    /// <summary>
    /// Acts only when this toggle turns on; a toggle turning off does nothing. Picking it stores
    /// mode 0, posts "UITapped", stops the current game, starts a new one in turns mode and closes
    /// the window, so changing mode always begins a fresh game.
    /// </summary>
    private void OnTurnModToggleValueChanged(bool value)
    {
        if (value)
        {
            SettingsControl.Instance.SetCurrentMod(0);
            EventManager.Notify(new GameEvent("UITapped"), this);

            GameplayManager.Instance.StopGame();
            GameplayManager.Instance.StartGame(GameMod.TurnsMod);
            CloseThisWindow();
        }
    }

    /// <summary>
    /// Same sequence as the turns toggle, with mode index 1 and the time mode.
    /// </summary>
    private void OnTimeModToggleValueChanged(bool value)
    {
        if (value)
        {
            SettingsControl.Instance.SetCurrentMod(1);
            EventManager.Notify(new GameEvent("UITapped"), this);

            GameplayManager.Instance.StopGame();
            GameplayManager.Instance.StartGame(GameMod.TimeMod);
            CloseThisWindow();
        }
    }
    
    /// <summary>
    /// Same sequence, with mode index 2 and the dzen mode.
    /// </summary>
    private void OnDzenModToggleValueChanged(bool value)
    {
        if (value)
        {
            SettingsControl.Instance.SetCurrentMod(2);
            EventManager.Notify(new GameEvent("UITapped"), this);

            GameplayManager.Instance.StopGame();
            GameplayManager.Instance.StartGame(GameMod.DzenMod);
            CloseThisWindow();
        }
    }
    
    /// <summary>
    /// Handler for "LanguageChanged": the event's textParam is parsed as a SystemLanguage name and
    /// run through the same label mapping as Init.
    /// </summary>
    private void UpdateLangButtonText(GameEvent gameEvent, System.Object sender)
    {
        SystemLanguage language = 0;
        // A failed parse leaves the enum's zero value, which the switch then matches like any
        // parsed value.
        Enum.TryParse<SystemLanguage>(gameEvent.textParam, out language);
        
        switch (language)
        {
            case SystemLanguage.English:
                langButtonText.text = "EN";
                break;
            case SystemLanguage.Russian:
                langButtonText.text = "RU";
                break;
            case SystemLanguage.Spanish:
                langButtonText.text = "ES";
                break;
            case SystemLanguage.German:
                langButtonText.text = "DE";
                break;
            case SystemLanguage.French:
                langButtonText.text = "FR";
                break;
            default:
                langButtonText.text = "EN";
                break;
        }
    }
}
