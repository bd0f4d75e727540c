using System.Linq;
using InventorHost;
using Xunit;

namespace ReleaseCheckExpert.Tests;

public class AddInTests {
    [Fact]
    public void ButtonIsPlacedOnceInTheAddInsTab_AlsoAfterASecondActivate() {
        using var host = new Host(new string[0]);
        // The tab's indexer is 1-based, so [1] is its first button.
        Assert.Equal("ReleaseCheckExpert_Run", ((Ctl)host.AddInsTab[1]).InternalName);
        host.AddIn.Activate(host, false);
        Assert.Equal(1, host.AddInsTab.Count);
    }

    [Fact]
    public void ButtonOpensOneWindow_AndHelpIsHandled() {
        using var host = new Host(new string[0]);
        host.Show();
        var button = (Ctl)host.AddInsTab[1];
        button.Execute();
        MainForm form = System.Windows.Forms.Application.OpenForms.OfType<MainForm>().Single();
        button.Execute();
        // A second Execute must reuse the open window rather than add another.
        Assert.Same(form, System.Windows.Forms.Application.OpenForms.OfType<MainForm>().Single());
        Assert.Equal("kEventHandled", button.Help());
        form.Close();
    }

    [Fact]
    public void Unloading_ClosesTheWindowAndDeletesTheButton_SoLoadingAgainWorks() {
        using var host = new Host(new string[0]);
        host.Show();
        var old = (Ctl)host.AddInsTab[1];
        old.Execute();
        host.AddIn.Deactivate();
        Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<MainForm>());
        Assert.Equal(0, host.AddInsTab.Count);
        // The old button object can still be executed after Deactivate, but no window may open
        // from it.
        old.Execute();
        Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<MainForm>());

        // Activating again after an unload must place a fresh button.
        host.AddIn.Activate(host, false);
        ((Ctl)host.AddInsTab[1]).Execute();
        System.Windows.Forms.Application.OpenForms.OfType<MainForm>().Single().Close();
    }
}
