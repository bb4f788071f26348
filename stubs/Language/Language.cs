// Stand-in for the localization plug-in's Language class: Get(key[, sheet]) reads the language files
// under the Resources roots, else gives the key back. A sheet is Languages/<code>/<SHEET> or
// Languages/<SHEET>, with .txt (KEY=value lines, '#' comments, \n for a new line) or .json (an object of
// strings); <code> is "es" for a Spanish system, else "en". Get without a sheet looks in every sheet
// there. Not the plug-in maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class Language
{
    private static readonly Dictionary<string, Dictionary<string, string>> _sheets = new Dictionary<string, Dictionary<string, string>>();

    static Language() { Host.resetting += () => _sheets.Clear(); }

    private static string Code { get { return Application.systemLanguage == SystemLanguage.Spanish ? "es" : "en"; } }

    public static string Get(string key)
    {
        if (key == null) return null;
        foreach (var sheet in SheetNames())
            if (Sheet(sheet).TryGetValue(key, out var text)) return text;
        return key;
    }

    public static string Get(string key, string sheetTitle)
    {
        if (key == null) return null;
        return Sheet(sheetTitle).TryGetValue(key, out var text) ? text : key;
    }

    private static IEnumerable<string> SheetNames()
    {
        var names = new SortedSet<string>(StringComparer.Ordinal);
        foreach (var root in Resources.roots)
            foreach (var dir in new[] { Path.Combine(root, "Languages", Code), Path.Combine(root, "Languages") })
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir))
                        if (file.EndsWith(".txt") || file.EndsWith(".json")) names.Add(Path.GetFileNameWithoutExtension(file));
        return names;
    }

    private static Dictionary<string, string> Sheet(string title)
    {
        string code = Code;
        if (_sheets.TryGetValue(code + "/" + title, out var cached)) return cached;
        var sheet = new Dictionary<string, string>();
        var file = Resources.FindFile("Languages/" + code + "/" + title, ".txt", ".json") ?? Resources.FindFile("Languages/" + title, ".txt", ".json");
        if (file != null)
        {
            if (file.EndsWith(".json")) sheet = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? sheet;
            else
                foreach (var raw in File.ReadAllLines(file))
                {
                    var line = raw.TrimStart();
                    int eq = line.IndexOf('=');
                    if (line.StartsWith("#") || eq <= 0) continue;
                    sheet[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
                }
        }
        _sheets[code + "/" + title] = sheet;
        return sheet;
    }
}
