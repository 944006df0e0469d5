/*
 * Holds the single event-type string for a language change.
 */
namespace EventSystem
{
    public class SettingsEvents
    {
        public const string LANGUAGE_CHANGED = "LanguageChanged";
    }
}
