/*
 * Shows the current license status in a fixed-size dialog and lets the user open the buy page,
 * activate a pasted key or deactivate. Each button hands off to the static Licensing members, and
 * then RefreshState reads Licensing.Current again so the status line shows the change.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ReleaseCheckExpert;

/// <summary>License window: plan + key activation.</summary>
internal sealed class LicenseForm : Form {
    private readonly TextBox _key = new();
    /// <summary>
    /// AutoSize is off so the label keeps the bounds set later and wraps longer summaries inside
    /// them.
    /// </summary>
    private readonly Label _state = new() { AutoSize = false };
    private readonly Label _msg = new() { AutoSize = false };

    public LicenseForm() {
        Text = "Release Check Expert — License";
        Font = new Font("Segoe UI", 9.5f);
        AutoScaleMode = AutoScaleMode.Font;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(500, 300);

        var title = new Label { Text = "License", Font = new Font("Segoe UI Semibold", 14f), AutoSize = true, Location = new Point(16, 12) };
        _state.SetBounds(18, 46, 464, 44);

        var pricing = new Label { Text = $"Pro: $12 / month   or   $120 / year. Lite includes {Licensing.FreeRuns} free check runs.",
            Location = new Point(18, 94), Size = new Size(464, 24), ForeColor = SystemColors.GrayText };
        var buy = new Button { Text = "Get Pro…", Location = new Point(18, 124), Size = new Size(110, 32) };

        var keyHint = new Label { Text = "Already bought? Paste the license key:", Location = new Point(18, 168), AutoSize = true };
        _key.SetBounds(18, 192, 464, 26);
        var activate = new Button { Text = "Activate", Location = new Point(18, 228), Size = new Size(110, 32) };
        var deactivate = new Button { Text = "Deactivate", Location = new Point(136, 228), Size = new Size(110, 32) };
        // With DialogResult Cancel and CancelButton set, both this button and Escape close the
        // dialog when it is shown modally.
        var close = new Button { Text = "Close", Location = new Point(372, 228), Size = new Size(110, 32), DialogResult = DialogResult.Cancel };
        _msg.SetBounds(18, 266, 464, 30);

        Controls.AddRange(new Control[] { title, _state, pricing, buy, keyHint, _key, activate, deactivate, close, _msg });
        CancelButton = close;

        buy.Click += (_, _) => Licensing.OpenBuyPage();
        activate.Click += (_, _) => {
            // Activate runs on the UI thread, so the wait cursor is the only sign of progress
            // until it returns.
            Cursor = Cursors.WaitCursor;
            string text = Licensing.Activate(_key.Text, out bool ok);
            Cursor = Cursors.Default;
            _msg.Text = text;
            // The ok flag from Activate picks the color: green for success, red otherwise.
            _msg.ForeColor = ok ? Color.SeaGreen : Color.Firebrick;
            RefreshState();
        };
        deactivate.Click += (_, _) => { _msg.Text = Licensing.Deactivate(); _msg.ForeColor = SystemColors.GrayText; RefreshState(); };
        // Fills the status line once before any button is pressed.
        RefreshState();
    }

    private void RefreshState() {
        _state.Text = Licensing.Current.Summary;
        // Only TrialOver is shown in red; every other kind uses the normal text color.
        _state.ForeColor = Licensing.Current.Kind == LicenseKind.TrialOver ? Color.Firebrick : SystemColors.ControlText;
    }
}
