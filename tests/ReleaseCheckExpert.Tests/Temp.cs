using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The windows and the license file are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReleaseCheckExpert.Tests;

internal static class Temp {
    /// <summary>The add-in's folder goes to a temporary application-data folder, away from the user's.</summary>
    static Temp() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder());

    public static string Folder() {
        string dir = Path.Combine(Path.GetTempPath(), "rce-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A new Lite license with all its free runs.</summary>
    public static void FreshLicense() => File.Delete(Path.Combine(Log.Folder, "license.txt"));

    /// <summary>Writes stand-in documents, given as name, text, name, text…, and returns their folder.</summary>
    public static string Docs(params string[] nameThenText) {
        string dir = Folder();
        for (int i = 0; i < nameThenText.Length; i += 2) File.WriteAllText(Path.Combine(dir, nameThenText[i]), nameThenText[i + 1]);
        return dir;
    }

    public static IEnumerable<T> All<T>(Control root) =>
        root.Controls.Cast<Control>().SelectMany(c => (c is T t ? new[] { t } : new T[0]).Concat(All<T>(c)));
}
