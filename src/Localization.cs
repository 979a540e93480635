/*
 * Each language file is parsed on its first request and cached by name, a missing one included, so
 * Resources is searched once per name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/Localization/{language}, one "key=value" a line. An unknown
/// language reads English, an unknown key gives the key itself.
/// </summary>
public static class Localization
{
    static Dictionary<string, Dictionary<string, string>> languages = new Dictionary<string, Dictionary<string, string>>();

    public static string GetString(string language, string key)
    {
        Dictionary<string, string> texts = Load(language) ?? Load("English");
        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    static Dictionary<string, string> Load(string language)
    {
        Dictionary<string, string> texts;
        if (!languages.TryGetValue(language, out texts))
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
            if (asset != null)
            {
                texts = new Dictionary<string, string>();
                foreach (string line in asset.text.Split('\n'))
                {
                    int split = line.IndexOf('=');
                    // split > 0 skips lines without '=' or starting with it; only the first '='
                    // splits, so a value may hold more, and a repeated key keeps its last value.
                    if (split > 0)
                    {
                        // Trim also drops the \r that a CRLF file leaves on each line after the
                        // split on '\n'.
                        texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
            }
            languages[language] = texts;
        }
        return texts;
    }
}
