/*
 * Gathers the documents of the chosen scope from the application and, if set, drops
 * content-library parts. It then runs each ticked check over every remaining document and collects
 * Finding records into a RunResult. Settings supplies the scope, the library skip, the required
 * property names and the disabled check ids, which are the same ids that Finding.CheckId carries.
 * Run works synchronously and calls progress once before each document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventor;

namespace ReleaseCheckExpert;

/// <summary>Runs the ticked checks over the documents of the chosen scope.</summary>
internal sealed class Runner {
    /// <summary>The scopes, named as the window's list names them.</summary>
    private static readonly string[] ScopeNames = { "Active document + its references", "Active document only", "All open documents" };
    private const string LibraryPropertySet = "Content Library Component Properties";

    private readonly Inventor.Application _app;
    private readonly Settings _settings;

    public Runner(Inventor.Application app, Settings settings) {
        _app = app;
        _settings = settings;
    }

    /// <summary>progress(i, n, name) is called before document i of n is checked.</summary>
    public RunResult Run(Action<int, int, string> progress) {
        var docs = new List<Document>();
        // Scope must be 0, 1 or 2, since it also indexes ScopeNames. Scope 2 takes every open
        // document, while 0 and 1 start from the active document, and 0 adds everything that
        // document references.
        if (_settings.Scope == 2) {
            foreach (Document d in _app.Documents) docs.Add(d);
        }
        else {
            docs.Add(_app.ActiveDocument);
            if (_settings.Scope == 0) foreach (Document d in _app.ActiveDocument.AllReferencedDocuments) docs.Add(d);
        }
        // A document counts as a library part when any of its property sets has that exact name.
        if (_settings.SkipLibrary) docs.RemoveAll(d => PropertySetsOf(d).Any(p => p.Name == LibraryPropertySet));

        // Documents is counted after the library filter, so it is the number that the report shows
        // as checked.
        var res = new RunResult { Documents = docs.Count, ScopeText = ScopeNames[_settings.Scope] };
        // For example, " Part Number, ,Description" gives Part Number and Description, while an
        // empty setting gives no names, so the property check reports nothing.
        string[] required = _settings.RequiredProps.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
        for (int i = 0; i < docs.Count; i++) {
            Document d = docs[i];
            progress(i + 1, docs.Count, d.DisplayName);
            if (!_settings.Disabled.Contains(Checks.MissingReferences))
                foreach (FileDescriptor f in d.File.ReferencedFileDescriptors)
                    if (f.ReferenceMissing) Add(res, d, Checks.MissingReferences, Severity.Error, "Missing reference: " + f.FullFileName);
            if (!_settings.Disabled.Contains(Checks.RequiredProperties))
                foreach (string name in required) {
                    // Searches every property set and ignores case, so when two sets hold the same
                    // name, the first one found wins.
                    Property p = PropertySetsOf(d).SelectMany(set => set.Cast<Property>())
                        .FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                    // A property that is absent is an error, and one whose value converts to empty
                    // or white-space text is a warning; Convert.ToString turns a null value into
                    // an empty string.
                    if (p == null) Add(res, d, Checks.RequiredProperties, Severity.Error, "Property \"" + name + "\" is missing");
                    else if (string.IsNullOrWhiteSpace(Convert.ToString(p.Value))) Add(res, d, Checks.RequiredProperties, Severity.Warning, "Property \"" + name + "\" is blank");
                }
        }
        return res;
    }

    private static IEnumerable<PropertySet> PropertySetsOf(Document d) => d.PropertySets.Cast<PropertySet>();

    private static void Add(RunResult res, Document d, string checkId, Severity severity, string message) {
        res.Findings.Add(new Finding { Severity = severity, Document = d.DisplayName, CheckId = checkId, Message = message, FullPath = d.FullFileName });
    }
}
