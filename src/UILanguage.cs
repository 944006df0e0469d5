/*
 * Language picker window: on start it turns on the toggle for the stored language, then listens to
 * the five toggles and the close button. Choosing a language stores it in settings, passes its
 * name to the localization manager and closes the window; the close button only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILanguage : UIWindow
{
    public Toggle englishToggle;
    public Toggle russianToggle;
    public Toggle germanToggle;
    public Toggle spanishToggle;
    public Toggle frenchToggle;

    public MyButton closeButton;

    protected override void Start()
    {
        base.Start();

        // Init runs before the listeners are added, so turning on the stored language's toggle fires
        // no handler, which would set the language again and close the window.
        Init();

        closeButton.onClick.AddListener(OnCloseButtonClick);
        englishToggle.onValueChanged.AddListener(OnEnglishToggleChanged);
        russianToggle.onValueChanged.AddListener(OnRussianToggleChanged);
        germanToggle.onValueChanged.AddListener(OnGermanToggleChanged);
        spanishToggle.onValueChanged.AddListener(OnSpanishToggleChanged);
        frenchToggle.onValueChanged.AddListener(OnFrenchToggleChanged);
    }

    /// <summary>
    /// Removes every listener Start added.
    /// </summary>
    private void OnDestroy()
    {
        closeButton.onClick.RemoveListener(OnCloseButtonClick);
        englishToggle.onValueChanged.RemoveListener(OnEnglishToggleChanged);
        russianToggle.onValueChanged.RemoveListener(OnRussianToggleChanged);
        germanToggle.onValueChanged.RemoveListener(OnGermanToggleChanged);
        spanishToggle.onValueChanged.RemoveListener(OnSpanishToggleChanged);
        frenchToggle.onValueChanged.RemoveListener(OnFrenchToggleChanged);
    }

    /// <summary>
    /// Any stored language other than the five offered falls back to the English toggle.
    /// </summary>
    private void Init()
    {
        switch (MonoSingleton<SettingsControl>.Instance.Settings.language)
        {
            case SystemLanguage.English:
                englishToggle.isOn = true;
                break;

            case SystemLanguage.Russian:
                russianToggle.isOn = true;
                break;

            case SystemLanguage.Spanish:
                spanishToggle.isOn = true;
                break;

            case SystemLanguage.German:
                germanToggle.isOn = true;
                break;

            case SystemLanguage.French:
                frenchToggle.isOn = true;
                break;

            default:
                englishToggle.isOn = true;
                break;
        }
    }

    private void OnEnglishToggleChanged(bool value)
    {
        // Acting only on true ignores the call a toggle makes when it is switched off, so only the
        // newly chosen language is applied.
        if (value)
        {
            MonoSingleton<SettingsControl>.Instance.SetLanguage(SystemLanguage.English);
            // The language is read back from settings after SetLanguage, so the localization
            // manager gets what was stored, as the enum name such as English.
            LocalizationManager.Localization = MonoSingleton<SettingsControl>.Instance.Settings.language.ToString();
            CloseThisWindow();
        }
    }

    private void OnRussianToggleChanged(bool value)
    {
        if (value)
        {
            // Same steps as the English handler, for Russian.
            MonoSingleton<SettingsControl>.Instance.SetLanguage(SystemLanguage.Russian);
            LocalizationManager.Localization = MonoSingleton<SettingsControl>.Instance.Settings.language.ToString();
            CloseThisWindow();
        }
    }

    private void OnGermanToggleChanged(bool value)
    {
        if (value)
        {
            // Same steps as the English handler, for German.
            MonoSingleton<SettingsControl>.Instance.SetLanguage(SystemLanguage.German);
            LocalizationManager.Localization = MonoSingleton<SettingsControl>.Instance.Settings.language.ToString();
            CloseThisWindow();
        }
    }

    private void OnSpanishToggleChanged(bool value)
    {
        if (value)
        {
            // Same steps as the English handler, for Spanish.
            MonoSingleton<SettingsControl>.Instance.SetLanguage(SystemLanguage.Spanish);
            LocalizationManager.Localization = MonoSingleton<SettingsControl>.Instance.Settings.language.ToString();
            CloseThisWindow();
        }
    }

    private void OnFrenchToggleChanged(bool value)
    {
        if (value)
        {
            // Same steps as the English handler, for French.
            MonoSingleton<SettingsControl>.Instance.SetLanguage(SystemLanguage.French);
            LocalizationManager.Localization = MonoSingleton<SettingsControl>.Instance.Settings.language.ToString();
            CloseThisWindow();
        }
    }

    void OnCloseButtonClick()
    {
        CloseThisWindow();
    }
}
