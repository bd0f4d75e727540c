using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace ReleaseCheckExpert;

internal enum LicenseKind { Licensed, Trial, TrialOver }

/// <summary>The plan as both windows show it.</summary>
internal sealed class LicenseInfo {
    public LicenseKind Kind;
    public string Summary = "";
}

/// <summary>
/// Lite counts free check runs; Pro needs a key that the license server accepts. The run count and
/// the accepted key are kept in a file beside the log.
/// </summary>
internal static class Licensing {
    public const int FreeRuns = 10;
    /// <summary>Points the license server elsewhere, for example at a stand-in on this machine.</summary>
    private const string ServerVariable = "RELEASECHECK_LICENSE_SERVER";
    private const string DefaultServer = "https://license.releasecheck.example";
    private const string BuyPage = "https://buy.releasecheck.example";

    private static readonly object Gate = new();
    private static string FilePath => Path.Combine(Log.Folder, "license.txt");
    private static string Server => Environment.GetEnvironmentVariable(ServerVariable) ?? DefaultServer;

    /// <summary>May be raised off the UI thread.</summary>
    public static event Action Changed;

    public static LicenseInfo Current {
        get {
            var (runs, key) = Read();
            int left = Math.Max(0, FreeRuns - runs);
            if (key.Length > 0) return new LicenseInfo { Kind = LicenseKind.Licensed, Summary = "Pro license active." };
            return left > 0
                ? new LicenseInfo { Kind = LicenseKind.Trial, Summary = "Lite: " + left + " of " + FreeRuns + " free check runs left." }
                : new LicenseInfo { Kind = LicenseKind.TrialOver, Summary = "Lite: all " + FreeRuns + " free check runs are used up." };
        }
    }

    public static bool CanRun => Current.Kind != LicenseKind.TrialOver;

    /// <summary>Counts one completed run, unless licensed.</summary>
    public static void RecordRun() {
        lock (Gate) {
            var (runs, key) = Read();
            if (key.Length > 0) return;
            Write(runs + 1, key);
        }
        Changed?.Invoke();
    }

    /// <summary>Only the license server's acceptance stores the key.</summary>
    public static string Activate(string key, out bool ok) {
        ok = false;
        key = (key ?? "").Trim();
        if (key.Length == 0) return "Enter a license key first.";
        bool? accepted = Ask(key, out string reply);
        if (accepted != true) return (accepted == false ? "The license server refused this key: " : "Could not reach the license server: ") + reply;
        lock (Gate) Write(Read().runs, key);
        ok = true;
        Changed?.Invoke();
        return "Pro license activated.";
    }

    public static string Deactivate() {
        lock (Gate) Write(Read().runs, "");
        Changed?.Invoke();
        return "The license key is removed from this computer.";
    }

    /// <summary>Asks the server about a stored key in the background; a refusal drops the key.</summary>
    public static Task RefreshOnlineAsync() => Task.Run(() => {
        string key = Read().key;
        if (key.Length == 0) return;
        if (Ask(key, out _) == false) lock (Gate) Write(Read().runs, "");
        Changed?.Invoke();
    });

    public static void OpenBuyPage() {
        try { Process.Start(new ProcessStartInfo { FileName = BuyPage, UseShellExecute = true }); }
        catch { }
    }

    /// <summary>True when the server accepts the key, false when it refuses it, null when it can't be reached.</summary>
    private static bool? Ask(string key, out string reply) {
        try {
            using var web = new WebClient { Encoding = Encoding.UTF8 };
            reply = web.UploadString(Server + "/activate", key);
            return true;
        }
        catch (WebException ex) when (ex.Response is HttpWebResponse r) {
            using var sr = new StreamReader(r.GetResponseStream());
            reply = sr.ReadToEnd();
            return false;
        }
        catch (WebException ex) {
            reply = ex.Message;
            return null;
        }
    }

    /// <summary>Line 1 is the number of runs used, line 2 the accepted key; a missing file is a new Lite.</summary>
    private static (int runs, string key) Read() {
        try {
            string[] lines = File.ReadAllLines(FilePath);
            return (int.Parse(lines[0]), lines.Length > 1 ? lines[1].Trim() : "");
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { return (0, ""); }
    }

    private static void Write(int runs, string key) {
        Directory.CreateDirectory(Log.Folder);
        File.WriteAllLines(FilePath, new[] { runs.ToString(), key });
    }
}
