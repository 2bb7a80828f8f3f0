using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's texts by key, from the strings file Language/strings. A parameter {name} in a text
/// is replaced by its value; a key with no text shows the key.
/// </summary>
public static class Language
{
    class Strings
    {
        public string language { get; set; }
        public Dictionary<string, string> texts { get; set; }
    }

    static Strings strings;

    static Strings Load()
    {
        if (strings == null)
        {
            strings = JsonSerializer.Deserialize<Strings>(Resources.Load<TextAsset>("Language/strings").text);
        }
        return strings;
    }

    public static string CurrentLanguage()
    {
        return Load().language;
    }

    public static string Get(string key)
    {
        string text;
        return Load().texts.TryGetValue(key, out text) ? text : key;
    }

    public static string Get(string key, Dictionary<string, string> parameters)
    {
        string text = Get(key);
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            text = text.Replace("{" + parameter.Key + "}", parameter.Value);
        }
        return text;
    }
}
