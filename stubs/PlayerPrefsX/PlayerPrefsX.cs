// Small replacement for PlayerPrefsX, written for this game: bools kept as PlayerPrefs ints.
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        return true;
    }

    public static bool GetBool(string name) => PlayerPrefs.GetInt(name) == 1;
}
