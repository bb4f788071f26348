// Stand-in for the localization plug-in's Language class: no language files ship with the project, so
// Get(key[, sheet]) gives the key back, as the plug-in does for a key it lacks. Not the plug-in maker's code.
public static class Language
{
    public static string Get(string key) { return key; }
    public static string Get(string key, string sheetTitle) { return key; }
}
