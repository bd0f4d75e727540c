using System.Linq;

namespace ReleaseCheckExpert;

/// <summary>In the image order of MainForm.MakeIcons: red, orange, blue.</summary>
internal enum Severity { Error, Warning, Info }

/// <summary>One problem that a check found in one document.</summary>
internal sealed class Finding {
    public Severity Severity;
    /// <summary>The document's display name.</summary>
    public string Document = "";
    public string CheckId = "";
    public string Message = "";
    /// <summary>The document's full file name, which double-click opens.</summary>
    public string FullPath = "";
}

internal sealed class CheckDef {
    public string Id = "", Title = "", Hint = "";
}

/// <summary>The checks that the window lists, in its order.</summary>
internal static class Checks {
    public const string MissingReferences = "missing-references";
    public const string RequiredProperties = "required-properties";

    public static readonly CheckDef[] All = {
        new() { Id = MissingReferences, Title = "Missing references", Hint = "Every file that a document references must be found." },
        new() { Id = RequiredProperties, Title = "Required properties", Hint = "Each property named under Options must exist and not be blank." },
    };

    public static CheckDef Get(string id) => All.First(c => c.Id == id);
}
