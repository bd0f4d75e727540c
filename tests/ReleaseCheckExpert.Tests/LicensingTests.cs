/*
 * Checks the Lite run count and key activation, each test starting from Temp.FreshLicense.
 */
using InventorHost;
using Xunit;

namespace ReleaseCheckExpert.Tests;

public class LicensingTests {
    [Fact]
    public void FreeRunsCountDownToTrialOver() {
        Temp.FreshLicense();
        // With FreeRuns at 10, CanRun holds before each of the ten recorded runs, and after the
        // tenth, 10 minus 10 leaves none.
        for (int i = 0; i < Licensing.FreeRuns; i++) {
            Assert.True(Licensing.CanRun);
            Licensing.RecordRun();
        }
        Assert.Equal(LicenseKind.TrialOver, Licensing.Current.Kind);
        Assert.False(Licensing.CanRun);
    }

    [Fact]
    public void ActivateRefusesABlankKeyAndAKeyTheServerRefuses() {
        Temp.FreshLicense();
        Licensing.RecordRun();
        string before = Licensing.Current.Summary;

        Assert.Equal("Enter a license key first.", Licensing.Activate("  ", out bool ok));
        Assert.False(ok);
        // Points the server setting at a local listener that answers 403, so Ask returns false and
        // the refusal text is shown.
        LicenseServer.Start();
        Assert.StartsWith("The license server refused this key", Licensing.Activate("ABCD-1234", out ok));
        Assert.False(ok);
        Assert.Equal(LicenseKind.Trial, Licensing.Current.Kind);
        // A refused key leaves the run count, and so the summary, unchanged.
        Assert.Equal(before, Licensing.Current.Summary);
    }
}
