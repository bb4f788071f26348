// Stand-in for PlayerPrefsX (the Unify community's PlayerPrefs extension): a bool kept in PlayerPrefs
// as the int 1 or 0. Not its authors' code.
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        return true;
    }

    public static bool GetBool(string name) { return PlayerPrefs.GetInt(name) == 1; }
}
