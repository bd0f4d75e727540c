/*
 * Runs the add-in against a temporary assembly, once through its window and once through Runner
 * directly, checking which documents are visited and what each one yields.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using InventorHost;
using Xunit;

namespace ReleaseCheckExpert.Tests;

public class RunTests {
    /// <summary>
    /// Top.iam references Bracket.ipt, Screw.ipt and Gone.ipt, which is never written and so is
    /// missing. Bracket.ipt has blank properties, Screw.ipt carries a content-library section, and
    /// Other.ipt is not referenced.
    /// </summary>
    private static string Assembly() => Temp.Docs(
        "Top.iam", "[References]\nBracket.ipt\nGone.ipt\nScrew.ipt\n[Design Tracking Properties]\nProject = P1\n",
        "Bracket.ipt", "[Design Tracking Properties]\nProject =\nStock Number =\n",
        "Screw.ipt", "[Content Library Component Properties]\nFamily = Screws\n",
        "Other.ipt", "[Design Tracking Properties]\nproject = P2\n");

    [Fact]
    public void RunChecksButtonListsTheFindings_AndTheOptionsComeBack() {
        // Deleting the license file restores the free runs, so this run is not refused.
        Temp.FreshLicense();
        string dir = Assembly();
        using var host = new Host(new[] { Path.Combine(dir, "Top.iam") });
        host.Show();
        ((Ctl)host.AddInsTab[1]).Execute();
        MainForm form = System.Windows.Forms.Application.OpenForms.OfType<MainForm>().Single();
        Temp.All<TextBox>(form).Single().Text = "Project, Stock Number";
        Temp.All<Button>(form).Single(b => b.Text == "Run checks").PerformClick();

        // Sub-item 1 holds the document and sub-item 3 holds the problem.
        string[] rows = Temp.All<ListView>(form).Single().Items.Cast<ListViewItem>()
            .Select(i => i.SubItems[1].Text + ": " + i.SubItems[3].Text).ToArray();
        Assert.Equal(new[] {
            "Top.iam: Missing reference: " + Path.Combine(dir, "Gone.ipt"),
            "Top.iam: Property \"Stock Number\" is missing",
            "Bracket.ipt: Property \"Project\" is blank",
            "Bracket.ipt: Property \"Stock Number\" is blank",
            "Screw.ipt: Property \"Project\" is missing",
            "Screw.ipt: Property \"Stock Number\" is missing",
        }, rows);
        // Missing references and missing properties count as errors (Top 2 + Screw 2 = 4), and
        // blank ones count as warnings (Bracket 2). Gone.ipt is not among the 3 documents checked.
        Assert.Contains(form.Controls.OfType<Label>(), l => l.Text == "4 errors, 2 warnings  —  3 documents checked");
        Temp.All<Button>(form).Single(b => b.Text == "Copy").PerformClick();
        Assert.StartsWith("Error\tTop.iam\tMissing references\tMissing reference: ", Clipboard.GetText());
        // Six lines for six findings, so the copied text has no header row.
        Assert.Equal(6, Clipboard.GetText().Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries).Length);

        // Reopening after a close must show the typed property list again, so the options are kept
        // between runs.
        form.Close();
        ((Ctl)host.AddInsTab[1]).Execute();
        form = System.Windows.Forms.Application.OpenForms.OfType<MainForm>().Single();
        Assert.Equal("Project, Stock Number", Temp.All<TextBox>(form).Single().Text);
        form.Close();
    }

    /// <summary>
    /// Scope 0 visits the active document and its references, scope 1 visits only the active one,
    /// and scope 2 with nothing active visits every open document plus their references.
    /// </summary>
    [Theory]
    [InlineData(0, false, null, "Top.iam", "Top.iam Bracket.ipt Screw.ipt", "Top.iam:E Bracket.ipt:W Screw.ipt:E")]
    [InlineData(1, false, null, "Top.iam", "Top.iam", "Top.iam:E")]
    [InlineData(0, true, null, "Top.iam", "Top.iam Bracket.ipt", "Top.iam:E Bracket.ipt:W")]
    [InlineData(0, false, Checks.MissingReferences, "Top.iam", "Top.iam Bracket.ipt Screw.ipt", "Bracket.ipt:W Screw.ipt:E")]
    [InlineData(2, false, Checks.RequiredProperties, null, "Top.iam Bracket.ipt Screw.ipt Other.ipt", "Top.iam:E")]
    public void RunnerChecksTheScopeLeavingOutLibraryPartsAndDisabledChecks(int scope, bool skipLibrary, string disabled, string active, string checkedDocs, string findings) {
        string dir = Assembly();
        using var host = new Host(new string[0]);
        // Only the document named by active is opened as active. With null, neither is.
        foreach (string name in new[] { "Top.iam", "Other.ipt" }) host.Docs.Open(Path.Combine(dir, name), name == active);
        // The spaces and empty entry are dropped, leaving only Project required. Bracket gets one
        // warning and Screw one error; Top has Project, so its only finding is the missing
        // reference.
        var s = new Settings { Scope = scope, SkipLibrary = skipLibrary, RequiredProps = " Project ,, " };
        if (disabled != null) s.Disabled.Add(disabled);
        string progress = "";

        // The callback gets a 1-based index, so names after the first are prefixed with a space.
        RunResult res = new Runner(host, s).Run((i, n, name) => progress += (i > 1 ? " " : "") + name);

        Assert.Equal(checkedDocs, progress);
        Assert.Equal(checkedDocs.Split(' ').Length, res.Documents);
        // Each finding is reduced to its document and the first letter of its severity.
        Assert.Equal(findings, string.Join(" ", res.Findings.Select(f => f.Document + ":" + f.Severity.ToString()[0])));
    }
}
