using System;
using System.IO;

namespace ReleaseCheckExpert;

/// <summary>A time-stamped log in ReleaseCheckExpert/ under the user's application-data folder.</summary>
internal static class Log {
    /// <summary>The add-in's folder; the settings and the license file live here too.</summary>
    public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ReleaseCheckExpert");

    /// <summary>Writing the log never throws, since it is called from catch blocks.</summary>
    public static void Write(string text) {
        try {
            Directory.CreateDirectory(Folder);
            File.AppendAllText(Path.Combine(Folder, "log.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + text + Environment.NewLine);
        }
        catch { }
    }
}
