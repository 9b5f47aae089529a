using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The texts of the loaded language, by key; a language file is a JSON object of key and text in
/// Resources "Languages/&lt;Language&gt;".
/// </summary>
public static class LanguageManager
{
    static Dictionary<string, string> texts = new Dictionary<string, string>();

    public static string GetText(string key)
    {
        string text;
        // A key without a text shows itself, so a missing entry is seen, not hidden.
        return texts.TryGetValue(key, out text) ? text : key;
    }

    public static void LoadLanguageFile(Language language)
    {
        TextAsset file = Resources.Load("Languages/" + language, typeof(TextAsset)) as TextAsset;
        texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(file.ToString());
    }
}
