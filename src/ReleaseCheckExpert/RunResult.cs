using System.Collections.Generic;

namespace ReleaseCheckExpert;

/// <summary>What a run returns: what was checked, and how many documents.</summary>
internal sealed class RunResult {
    /// <summary>
    /// Count of documents checked, set independently of Findings.
    /// </summary>
    public int Documents;
    public List<Finding> Findings = new();
    /// <summary>
    /// Empty until a run sets it.
    /// </summary>
    public string ScopeText = "";
}
