using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts of the current language, read from Resources/Localization (language -> key -> text).
/// </summary>
public static class LocalizationManager
{
    // The language name, as SystemLanguage writes it.
    public static string Localization = "English";

    private static Dictionary<string, Dictionary<string, string>> texts;

    /// <summary>
    /// An unknown key is returned as it is.
    /// </summary>
    public static string GetText(string key)
    {
        if (texts == null)
        {
            texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("Localization").text);
        }

        if (texts.TryGetValue(Localization, out Dictionary<string, string> table) && table.TryGetValue(key, out string text))
        {
            return text;
        }
        return key;
    }
}
