using System;
using System.Collections.Generic;
using System.IO;

namespace ReleaseCheckExpert;

/// <summary>The window's options, kept as Name=Value lines in a text file beside the log.</summary>
internal sealed class Settings {
    /// <summary>Index into the window's scope list: 0 active + references, 1 active only, 2 all open.</summary>
    public int Scope;
    public bool SkipLibrary;
    public string RequiredProps = "";
    /// <summary>Ids of the checks that are unticked.</summary>
    public HashSet<string> Disabled = new();

    private static string FilePath => Path.Combine(Log.Folder, "settings.txt");

    /// <summary>A missing or unreadable file gives the defaults.</summary>
    public static Settings Load() {
        var s = new Settings();
        try {
            foreach (string line in File.ReadAllLines(FilePath)) {
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string v = line.Substring(eq + 1);
                switch (line.Substring(0, eq)) {
                    case "Scope": int.TryParse(v, out s.Scope); break;
                    case "SkipLibrary": bool.TryParse(v, out s.SkipLibrary); break;
                    case "RequiredProps": s.RequiredProps = v; break;
                    case "Disabled": s.Disabled.UnionWith(v.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)); break;
                }
            }
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { }
        return s;
    }

    public void Save() {
        Directory.CreateDirectory(Log.Folder);
        File.WriteAllLines(FilePath, new[] {
            "Scope=" + Scope, "SkipLibrary=" + SkipLibrary, "RequiredProps=" + RequiredProps, "Disabled=" + string.Join(",", Disabled)
        });
    }
}
