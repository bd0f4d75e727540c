// Stand-in for the host's (Inventor's) own objects, which can't be had here: its documents and
// command-bar controls. They implement types of src/Inventor, embedded interop types that no other
// assembly may name, so they are compiled into the add-in beside them; the stand-in Inventor
// (stubs/InventorHost) uses them. A stand-in document is a text file: a [References] section lists
// referenced files, one a line, relative to the document's folder; every other [Set name] section
// is a property set of "Name = Value" lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Inventor;

namespace InventorHost;

/// <summary>The open documents; opening one also opens, unseen, each referenced document that exists.</summary>
public sealed class Docs : Documents {
    private readonly List<Doc> _docs = new();
    private Doc _active;
    public Document Active => _active;
    public event Action ActiveChanged;

    /// <summary>Opens the document, or finds it open, and makes it the active one when visible.</summary>
    public Document Open(string fullFileName, bool openVisible) {
        Doc d = Load(Path.GetFullPath(fullFileName));
        if (openVisible) d.Activate();
        return d;
    }

    public IEnumerator GetEnumerator() => _docs.GetEnumerator();

    internal Doc Find(string path) => _docs.Find(d => string.Equals(d.FullFileName, path, StringComparison.OrdinalIgnoreCase));

    private Doc Load(string path) {
        Doc d = Find(path);
        if (d != null) return d;
        _docs.Add(d = new Doc(this, path));
        foreach (Ref r in d.Refs) if (!r.ReferenceMissing) Load(r.FullFileName);
        return d;
    }

    internal void SetActive(Doc d) {
        _active = d;
        ActiveChanged?.Invoke();
    }
}

/// <summary>A stand-in document, read from its text file when opened.</summary>
public sealed class Doc : Document, Inventor.File {
    private readonly Docs _docs;
    internal readonly Items<FileDescriptor> Refs = new();
    private readonly Items<PropertySet> _sets = new();

    internal Doc(Docs docs, string path) {
        _docs = docs;
        FullFileName = path;
        PropSet set = null;
        foreach (string raw in System.IO.File.ReadAllLines(path)) {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.StartsWith("[") && line.EndsWith("]")) {
                string name = line.Substring(1, line.Length - 2).Trim();
                set = name == "References" ? null : new PropSet(name);
                if (set != null) _sets.Add(set);
            }
            else if (line.Length == 0) continue;
            else if (set == null) Refs.Add(new Ref(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), line))));
            else if (eq > 0) set.Add(new Prop(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
        }
    }

    public string FullFileName { get; }
    public string DisplayName => Path.GetFileName(FullFileName);
    public void Activate() => _docs.SetActive(this);
    public Inventor.File File => this;
    public PropertySets PropertySets => _sets;
    public FileDescriptorsEnumerator ReferencedFileDescriptors => Refs;

    /// <summary>Every open document that this one references, directly or through others.</summary>
    public DocumentsEnumerator AllReferencedDocuments {
        get {
            var all = new Items<Document>();
            Collect(this, all);
            all.Remove(this);
            return all;
        }
    }

    private void Collect(Doc d, Items<Document> all) {
        foreach (Ref r in d.Refs) {
            Doc x = _docs.Find(r.FullFileName);
            if (x != null && !all.Contains(x)) { all.Add(x); Collect(x, all); }
        }
    }
}

/// <summary>One list class for the host's collections.</summary>
public class Items<T> : List<T>, DocumentsEnumerator, FileDescriptorsEnumerator, PropertySets {
    IEnumerator DocumentsEnumerator.GetEnumerator() => GetEnumerator();
    IEnumerator FileDescriptorsEnumerator.GetEnumerator() => GetEnumerator();
}

internal sealed class PropSet : Items<Property>, PropertySet {
    public PropSet(string name) { Name = name; }
    public string Name { get; }
}

internal sealed class Prop : Property {
    public Prop(string name, object value) { Name = name; Value = value; }
    public string Name { get; }
    public object Value { get; }
}

internal sealed class Ref : FileDescriptor {
    public Ref(string path) { FullFileName = path; }
    public string FullFileName { get; }
    public bool ReferenceMissing => !System.IO.File.Exists(FullFileName);
}

/// <summary>A menu bar, a tab in it, or a button: each holds controls, the 1-based way.</summary>
public sealed class Ctl : CommandBar, CommandBarControl, ButtonDefinition, CommandBarControls {
    private readonly List<CommandBarControl> _controls = new();

    public Ctl(string internalName, string displayName, params CommandBarControl[] controls) {
        InternalName = internalName;
        DisplayName = displayName;
        _controls.AddRange(controls);
    }

    public string InternalName { get; }
    public string DisplayName { get; }
    public CommandBarTypeEnum Type => CommandBarTypeEnum.kMenuBarType;
    public CommandBarControls Controls => this;
    public int Count => _controls.Count;
    public CommandBarControl this[int index] => _controls[index - 1];
    public IEnumerator GetEnumerator() => _controls.GetEnumerator();

    public CommandBarControl AddButton(ButtonDefinition button, object before, object after, string groupId, bool beginGroup, CommandBarButtonSizeEnum size) {
        _controls.Add((Ctl)button);
        return (Ctl)button;
    }

    public event ButtonExecuteHandler OnExecute;
    public event ButtonHelpHandler OnHelp;
    public void Execute() => OnExecute?.Invoke(null);

    /// <summary>Raised when the add-in deletes this button definition; the host then drops it.</summary>
    public event Action Deleted;
    public void Delete() => Deleted?.Invoke();
    public bool Remove(CommandBarControl control) => _controls.Remove(control);

    /// <summary>Raises OnHelp and gives back the handling code that the add-in set, as text.</summary>
    public string Help() {
        HandlingCodeEnum code = HandlingCodeEnum.kEventNotHandled;
        OnHelp?.Invoke(null, out code);
        return code.ToString();
    }
}
