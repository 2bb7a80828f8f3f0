using UnityEngine;

public enum PrefType
{
    INT,
    BOOL,
    STRING,
    STRING_ARRAY
}

/// <summary>
/// Typed values over PlayerPrefs; GetPref returns them boxed (an int for INT, a bool for BOOL, a
/// string, a string[]). BOOL is kept as 0/1, STRING_ARRAY as its items joined by a separator.
/// </summary>
public static class MHPlayerPrefs
{
    const string ArraySeparator = "\u001f";

    public static object GetPref(PrefType type, string key, object defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        switch (type)
        {
            case PrefType.INT:
                return PlayerPrefs.GetInt(key);
            case PrefType.BOOL:
                return PlayerPrefs.GetInt(key) != 0;
            case PrefType.STRING_ARRAY:
                string joined = PlayerPrefs.GetString(key);
                return joined.Length == 0 ? new string[0] : joined.Split(ArraySeparator);
            default:
                return PlayerPrefs.GetString(key);
        }
    }

    public static void SetPref(PrefType type, string key, object value)
    {
        switch (type)
        {
            case PrefType.INT:
                PlayerPrefs.SetInt(key, (int)value);
                break;
            case PrefType.BOOL:
                PlayerPrefs.SetInt(key, (bool)value ? 1 : 0);
                break;
            case PrefType.STRING_ARRAY:
                PlayerPrefs.SetString(key, string.Join(ArraySeparator, (string[])value));
                break;
            default:
                PlayerPrefs.SetString(key, (string)value);
                break;
        }
        PlayerPrefs.Save();
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
