/*
 * Builds the check window by hand, with the checks, scope and options on the left and the findings
 * list with export buttons on the right. The constructor loads Settings, fills the controls from
 * it and wires their events. SaveSettings writes the controls back when the window closes and
 * before each run, because Runner reads its options from that same Settings object. RunChecks runs
 * Runner on the UI thread and pumps messages from its progress callback, then keeps the result in
 * _last and shows it through Fill. Copy, CSV, HTML and opening a document work from _last or from
 * the Finding stored on each row. Licensing decides whether a run may start and keeps the license
 * label current.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ReleaseCheckExpert
{
    /// <summary>
    /// The Release Check Expert window.
    /// </summary>
    internal sealed class MainForm : Form
    {
        private readonly Inventor.Application _app;
        /// <summary>
        /// Loaded at field initialization, so it is ready before the constructor body fills the
        /// controls from it.
        /// </summary>
        private readonly Settings _settings = Settings.Load();

        /// <summary>
        /// Items are added in Checks.All order, and the tooltip handler and SaveSettings rely on
        /// item i being Checks.All[i].
        /// </summary>
        private readonly CheckedListBox _checks = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None, IntegralHeight = false };
        private readonly ComboBox _scope = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox _skipLib = new CheckBox { Text = "Skip Content Center / library parts" };
        private readonly TextBox _required = new TextBox();
        private readonly ListView _list = new ListView
        {
            View = View.Details, FullRowSelect = true, GridLines = false, HideSelection = false,
            BorderStyle = BorderStyle.FixedSingle
        };
        private readonly Label _summary = new Label { AutoSize = false };
        private readonly Label _license = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleRight };
        private readonly Button _run = new Button { Text = "Run checks" };
        private readonly Button _csv = new Button { Text = "Save CSV…" };
        private readonly Button _html = new Button { Text = "HTML report…" };
        private readonly Button _copy = new Button { Text = "Copy" };
        private readonly Button _licBtn = new Button { Text = "License…" };
        private readonly ProgressBar _bar = new ProgressBar { Style = ProgressBarStyle.Continuous, Visible = false };
        private readonly Label _status = new Label { AutoSize = false, ForeColor = SystemColors.GrayText };

        /// <summary>
        /// The result of the last successful run, or null before any run; copy and export read it.
        /// </summary>
        private RunResult _last;

        public MainForm(Inventor.Application app)
        {
            _app = app;

            Text = "Release Check Expert";
            Font = new Font("Segoe UI", 9.5f);
            AutoScaleMode = AutoScaleMode.Font;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(1000, 640);
            MinimumSize = new Size(820, 520);
            try { Icon = Branding.MakeWindowIcon(); } catch { }

            Label title = new Label { Text = "Release Check Expert", Font = new Font("Segoe UI Semibold", 15f), AutoSize = true, Location = new Point(14, 10) };
            Label sub = new Label { Text = "Find problems in parts, assemblies and drawings before you release them.", ForeColor = SystemColors.GrayText, AutoSize = true, Location = new Point(16, 42) };
            _license.SetBounds(560, 14, 426, 24);
            _license.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _licBtn.SetBounds(886, 40, 100, 28);
            _licBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            // Left column — what to check, and how.
            GroupBox left = new GroupBox { Text = "Checks", Location = new Point(14, 76), Size = new Size(290, 262), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom };
            _checks.SetBounds(10, 22, 270, 232);
            _checks.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            left.Controls.Add(_checks);

            GroupBox scopeBox = new GroupBox { Text = "What to check", Location = new Point(14, 346), Size = new Size(290, 70), Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
            _scope.SetBounds(10, 24, 270, 26);
            // The order of these entries matters: Scope stores the selected index, and RunChecks
            // treats index 2 as the one scope that needs no active document.
            _scope.Items.AddRange(new object[] { "Active document + its references", "Active document only", "All open documents" });
            scopeBox.Controls.Add(_scope);

            GroupBox opt = new GroupBox { Text = "Options", Location = new Point(14, 424), Size = new Size(290, 150), Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
            _skipLib.SetBounds(10, 22, 270, 24);
            Label req = new Label { Text = "Required properties (comma separated):", Location = new Point(10, 52), AutoSize = true };
            _required.SetBounds(10, 74, 270, 26);
            Label reqHint = new Label { Text = "e.g. Project, Drawn By, Stock Number. Each must exist and not be blank.", Location = new Point(10, 104), Size = new Size(270, 40), ForeColor = SystemColors.GrayText };
            opt.Controls.AddRange(new Control[] { _skipLib, req, _required, reqHint });

            // Right column — the results.
            _summary.SetBounds(318, 78, 668, 24);
            _summary.Font = new Font("Segoe UI Semibold", 10.5f);
            _summary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            _list.SetBounds(318, 106, 668, 468);
            _list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The untitled first column shows only the severity icon from SmallImageList.
            _list.Columns.Add("", 26);
            _list.Columns.Add("Document", 190);
            _list.Columns.Add("Check", 170);
            _list.Columns.Add("Problem", 270);
            // Fill uses (int)f.Severity as the image index, so each severity's number picks one of
            // the three coloured dots.
            _list.SmallImageList = MakeIcons();
            _list.Resize += delegate { FitColumns(); };
            _list.DoubleClick += delegate { OpenSelected(); };
            _list.KeyDown += delegate(object s, KeyEventArgs e) { if (e.Control && e.KeyCode == Keys.C) CopyRows(); };

            // Buttons.
            _run.SetBounds(14, 586, 130, 38);
            _run.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _run.Font = new Font("Segoe UI Semibold", 10f);
            _run.BackColor = Color.FromArgb(36, 99, 190);
            _run.ForeColor = Color.White;
            _run.FlatStyle = FlatStyle.Flat;
            _run.FlatAppearance.BorderSize = 0;
            _bar.SetBounds(154, 596, 150, 18);
            _bar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _status.SetBounds(318, 592, 330, 24);
            _status.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _csv.SetBounds(656, 586, 100, 38);
            _html.SetBounds(762, 586, 120, 38);
            _copy.SetBounds(888, 586, 98, 38);
            foreach (Button b in new[] { _csv, _html, _copy }) b.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _csv.Enabled = _html.Enabled = _copy.Enabled = false;

            Controls.AddRange(new Control[] { title, sub, _license, _licBtn, left, scopeBox, opt, _summary, _list, _run, _bar, _status, _csv, _html, _copy });

            // Load state.
            foreach (CheckDef c in Checks.All) _checks.Items.Add(c.Title, !_settings.Disabled.Contains(c.Id));
            _scope.SelectedIndex = _settings.Scope;
            _skipLib.Checked = _settings.SkipLibrary;
            _required.Text = _settings.RequiredProps;

            ToolTip tip = new ToolTip { AutoPopDelay = 12000 };
            _checks.MouseMove += delegate(object s, MouseEventArgs e)
            {
                int i = _checks.IndexFromPoint(e.Location);
                // IndexFromPoint returns -1 when the pointer is not over an item, and the range
                // test skips the tooltip in that case.
                if (i >= 0 && i < Checks.All.Length) tip.SetToolTip(_checks, Checks.All[i].Hint);
            };

            _run.Click += delegate { RunChecks(); };
            _csv.Click += delegate { SaveCsv(); };
            _html.Click += delegate { SaveHtml(); };
            _copy.Click += delegate { CopyRows(); };
            _licBtn.Click += delegate { new LicenseForm().ShowDialog(this); UpdateLicense(); };
            FormClosing += delegate { SaveSettings(); };
            Licensing.Changed += UpdateLicense;
            // The handler is removed when the form is disposed, so the Licensing event no longer
            // calls into a closed window.
            Disposed += delegate { Licensing.Changed -= UpdateLicense; };

            // The online refresh is not awaited; UpdateLicense shows the current state straight
            // away, and Changed may call it again later.
            Licensing.RefreshOnlineAsync();
            UpdateLicense();
            FitColumns();
            ShowIdle();
        }

        // ----- UI bits -----

        private void UpdateLicense()
        {
            // When it is called from another thread, the update is posted to the UI thread;
            // posting errors, such as a window whose handle is gone, are ignored.
            if (InvokeRequired) { try { BeginInvoke(new Action(UpdateLicense)); } catch { } return; }
            LicenseInfo i = Licensing.Current;
            // Any kind other than Licensed or Trial falls through to the finished text; the colour
            // is red only for TrialOver, green for Licensed and grey otherwise.
            _license.Text = i.Kind == LicenseKind.Licensed ? "Pro license active"
                          : i.Kind == LicenseKind.Trial ? i.Summary
                          : "Lite finished — a Pro license is needed";
            _license.ForeColor = i.Kind == LicenseKind.TrialOver ? Color.Firebrick
                               : i.Kind == LicenseKind.Licensed ? Color.SeaGreen
                               : SystemColors.GrayText;
        }

        private void ShowIdle()
        {
            _summary.Text = "Press “Run checks”.";
            _summary.ForeColor = SystemColors.GrayText;
            _status.Text = _app.ActiveDocument == null ? "Open a part, assembly or drawing first." : "Active document: " + _app.ActiveDocument.DisplayName;
        }

        private static ImageList MakeIcons()
        {
            ImageList il = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
            Color[] cols = { Color.FromArgb(200, 40, 40), Color.FromArgb(225, 150, 20), Color.FromArgb(60, 120, 210) };
            foreach (Color c in cols)
            {
                Bitmap b = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    using (Brush br = new SolidBrush(c)) { g.FillEllipse(br, 3, 3, 10, 10); }
                }
                il.Images.Add(b);
            }
            return il;
        }

        private void FitColumns()
        {
            // Returns early until all four columns exist.
            if (_list.Columns.Count < 4) return;
            // For example, with an 800-pixel client width and a 17-pixel scroll bar, total is 779,
            // which gives columns of 26, 132, 218 and 403 (the rest). Each minimum takes over on
            // narrow lists.
            int total = _list.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4;
            _list.Columns[0].Width = 26;
            _list.Columns[1].Width = Math.Max(110, (int)(total * 0.17));
            _list.Columns[2].Width = Math.Max(190, (int)(total * 0.28));
            _list.Columns[3].Width = Math.Max(160, total - _list.Columns[0].Width - _list.Columns[1].Width - _list.Columns[2].Width);
        }

        private void SaveSettings()
        {
            // A combo with nothing selected reports -1, and it is stored as 0.
            _settings.Scope = Math.Max(0, _scope.SelectedIndex);
            _settings.SkipLibrary = _skipLib.Checked;
            _settings.RequiredProps = _required.Text;
            // Disabled is rebuilt from scratch from the unticked items, matched to check ids by
            // index.
            _settings.Disabled.Clear();
            for (int i = 0; i < Checks.All.Length; i++) if (!_checks.GetItemChecked(i)) _settings.Disabled.Add(Checks.All[i].Id);
            _settings.Save();
        }

        // ----- Running -----

        private void RunChecks()
        {
            // A missing active document blocks the run unless "All open documents" is chosen.
            if (_app.ActiveDocument == null && _scope.SelectedIndex != 2)
            { Say("Open a part, assembly or drawing first.", true); return; }
            if (!Licensing.CanRun)
            {
                Say("The free checks are used up. A Pro license is needed to continue.", true);
                // The license is checked again after the dialog, so a license entered there lets
                // this same run go ahead.
                new LicenseForm().ShowDialog(this); UpdateLicense();
                if (!Licensing.CanRun) return;
            }
            // Settings are saved before the run because Runner receives _settings and reads the current
            // options from it.
            SaveSettings();

            // Disabling the button stops a second run from starting while DoEvents below handles
            // clicks.
            _run.Enabled = false;
            _bar.Visible = true;
            _bar.Value = 0;
            Cursor = Cursors.WaitCursor;
            try
            {
                Runner r = new Runner(_app, _settings);
                // Runner reports progress as (i, n, name). Maximum is kept at 1 or more and Value
                // is clamped to it, so n = 0 or i > n cannot throw. DoEvents lets the window
                // repaint during the blocking run.
                RunResult res = r.Run(delegate(int i, int n, string name)
                {
                    _bar.Maximum = Math.Max(1, n);
                    _bar.Value = Math.Min(i, _bar.Maximum);
                    _status.Text = "Checking " + name + " (" + i + "/" + n + ")";
                    System.Windows.Forms.Application.DoEvents();
                });
                _last = res;
                // A run is recorded only after Run has returned without throwing, so a failed run
                // is not counted.
                Licensing.RecordRun();
                Fill(res);
            }
            catch (Exception ex)
            {
                Log.Write("run failed: " + ex);
                Say("Something went wrong while checking: " + ex.Message, true);
            }
            finally
            {
                // The cursor, bar and button are restored whether the run succeeded or threw.
                Cursor = Cursors.Default;
                _bar.Visible = false;
                _run.Enabled = true;
            }
        }

        private void Fill(RunResult res)
        {
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (Finding f in res.Findings)
            {
                // The Finding is stored in Tag, so OpenSelected and CopyRows can get it back from
                // a row.
                ListViewItem li = new ListViewItem("", (int)f.Severity) { Tag = f };
                li.SubItems.Add(f.Document);
                li.SubItems.Add(Checks.Get(f.CheckId).Title);
                li.SubItems.Add(f.Message);
                li.ToolTipText = f.FullPath;
                _list.Items.Add(li);
            }
            _list.EndUpdate();

            int errors = res.Findings.Count(f => f.Severity == Severity.Error);
            int warns = res.Findings.Count(f => f.Severity == Severity.Warning);
            int infos = res.Findings.Count(f => f.Severity == Severity.Info);
            // For example, 2 errors, 1 warning and no notes in 5 documents read "2 errors, 1
            // warning  —  5 documents checked" in red; with no errors the text is orange.
            if (res.Findings.Count == 0)
            {
                _summary.Text = "No problems found in " + res.Documents + " document" + (res.Documents == 1 ? "" : "s") + ". Ready to release.";
                _summary.ForeColor = Color.SeaGreen;
            }
            else
            {
                _summary.Text = errors + " error" + (errors == 1 ? "" : "s") + ", " + warns + " warning" + (warns == 1 ? "" : "s")
                              + (infos > 0 ? ", " + infos + " note" + (infos == 1 ? "" : "s") : "")
                              + "  —  " + res.Documents + " documents checked";
                _summary.ForeColor = errors > 0 ? Color.Firebrick : Color.DarkOrange;
            }
            _status.Text = "Double-click a row to open that document.";
            // The export and copy buttons are enabled only when the run found something.
            _csv.Enabled = _html.Enabled = _copy.Enabled = res.Findings.Count > 0;
        }

        private void Say(string text, bool error)
        {
            _status.Text = text;
            _status.ForeColor = error ? Color.Firebrick : SystemColors.GrayText;
        }

        private void OpenSelected()
        {
            if (_list.SelectedItems.Count == 0) return;
            Finding f = _list.SelectedItems[0].Tag as Finding;
            if (f == null || string.IsNullOrEmpty(f.FullPath)) return;
            try
            {
                // A document already open with the same path, compared without regard to case, is
                // activated; otherwise the file is opened visibly if it still exists on disk.
                foreach (Inventor.Document d in _app.Documents)
                    if (string.Equals(d.FullFileName, f.FullPath, StringComparison.OrdinalIgnoreCase))
                    { d.Activate(); return; }
                if (System.IO.File.Exists(f.FullPath)) _app.Documents.Open(f.FullPath, true);
                else Say("File not found: " + f.FullPath, true);
            }
            catch (Exception ex) { Say("Could not open it: " + ex.Message, true); }
        }

        private void CopyRows()
        {
            if (_last == null || _last.Findings.Count == 0) return;
            // The selected rows are copied in list order; with no selection, every finding of the
            // last run is copied.
            List<Finding> sel = _list.SelectedItems.Count > 0
                ? _list.SelectedItems.Cast<ListViewItem>().Select(i => (Finding)i.Tag).ToList()
                : _last.Findings;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each finding becomes one tab-separated line ending in CRLF.
            foreach (Finding f in sel)
                sb.Append(Reports.SeverityText(f.Severity)).Append('\t').Append(f.Document).Append('\t')
                  .Append(Checks.Get(f.CheckId).Title).Append('\t').Append(f.Message).Append("\r\n");
            // A clipboard failure is ignored and no status is shown.
            try { Clipboard.SetText(sb.ToString()); Say("Copied " + sel.Count + " row(s).", false); } catch { }
        }

        private void SaveCsv()
        {
            if (_last == null) return;
            using (SaveFileDialog d = new SaveFileDialog { Filter = "CSV (Excel)|*.csv", FileName = "release-check.csv" })
            {
                if (d.ShowDialog(this) != DialogResult.OK) return;
                // Writing the file happens inside the try, so an I/O error shows in the status
                // line instead of escaping.
                try { Reports.WriteCsv(d.FileName, _last.Findings); Say("Saved " + d.FileName, false); }
                catch (Exception ex) { Say("Could not save: " + ex.Message, true); }
            }
        }

        private void SaveHtml()
        {
            if (_last == null) return;
            using (SaveFileDialog d = new SaveFileDialog { Filter = "HTML report|*.html", FileName = "release-check.html" })
            {
                if (d.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    Reports.WriteHtml(d.FileName, _last.Findings, _last.ScopeText, _last.Documents);
                    Say("Saved " + d.FileName, false);
                    // After saving, the report is opened with the shell's default handler; if that
                    // fails, the save still counts as done.
                    try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = d.FileName, UseShellExecute = true }); } catch { }
                }
                catch (Exception ex) { Say("Could not save: " + ex.Message, true); }
            }
        }
    }
}
