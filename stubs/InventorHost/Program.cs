// Stand-in for Inventor, the CAD host, which can't be had here: a plain window that opens stand-in
// documents (see stubs/Inventor/StandIn.cs), loads the Release Check Expert add-in and shows the
// buttons that it places in the Add-Ins tab, with a help entry for each.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Inventor;
using ReleaseCheckExpert;

namespace InventorHost;

public static class Program {
    [STAThread]
    public static void Main(string[] args) {
        LicenseServer.Start();
        System.Windows.Forms.Application.Run(new Host(args));
    }
}

/// <summary>The main window, which is also the application and its user interface.</summary>
public sealed class Host : Form, Inventor.Application, ApplicationAddInSite, CommandManager, ControlDefinitions, UserInterfaceManager {
    public readonly Ctl AddInsTab = new("AddInsTab", "Add-Ins");
    public readonly AddInServer AddIn = new();
    public readonly Docs Docs = new();
    private readonly Bars _bars = new();
    private readonly Label _status = new() { Dock = DockStyle.Bottom, Height = 28 };

    /// <summary>Opens each document given, the first as the active one, then loads the add-in.</summary>
    public Host(string[] paths) {
        Text = "Inventor (stand-in)";
        ClientSize = new Size(900, 560);
        Docs.ActiveChanged += () => Text = "Inventor (stand-in) — " + Docs.Active.DisplayName;
        _bars.Add(new Ctl("MenuBar", "Menu", AddInsTab));
        for (int i = 0; i < paths.Length; i++) Docs.Open(paths[i], i == 0);

        AddIn.Activate(this, true);
        var menu = new MenuStrip();
        var addIns = new ToolStripMenuItem("Add-Ins");
        var help = new ToolStripMenuItem("Help");
        foreach (Ctl b in AddInsTab.Controls) {
            addIns.DropDownItems.Add(b.DisplayName, null, (_, _) => b.Execute());
            help.DropDownItems.Add(b.DisplayName + " help", null, (_, _) => _status.Text = "Help on " + b.DisplayName + ": " + b.Help());
        }
        menu.Items.AddRange(new ToolStripItem[] { addIns, help });
        Controls.AddRange(new Control[] { _status, menu });
        MainMenuStrip = menu;
        FormClosed += (_, _) => AddIn.Deactivate();
    }

    Inventor.Application ApplicationAddInSite.Application => this;
    public CommandManager CommandManager => this;
    public UserInterfaceManager UserInterfaceManager => this;
    public int MainFrameHWND => Handle.ToInt32();
    public Document ActiveDocument => Docs.Active;
    public Documents Documents => Docs;
    public ControlDefinitions ControlDefinitions => this;
    public CommandBars CommandBars => _bars;

    public ButtonDefinition AddButtonDefinition(string displayName, string internalName, CommandTypesEnum classification, string clientId,
        string descriptionText, string toolTipText, stdole.IPictureDisp standardIcon, stdole.IPictureDisp largeIcon, ButtonDisplayEnum buttonDisplay)
    {
        var button = new Ctl(internalName, displayName);
        button.Deleted += () => AddInsTab.Remove(button);
        return button;
    }

    private sealed class Bars : List<CommandBar>, CommandBars { }
}
