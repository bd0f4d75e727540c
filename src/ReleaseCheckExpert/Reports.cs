/*
 * Turns a list of findings into output. SeverityText gives each severity its label, which both
 * writers use as the first column, and which the HTML page also uses as the CSS class that colours
 * the cell. WriteCsv writes one row per finding, quoting a field only where it needs it. WriteHtml
 * writes a single page with a summary of counts, then a table. Both look up each finding's check
 * title through Checks.Get, whose First throws when no check has that id, so every finding must
 * carry one of the Checks id constants.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace ReleaseCheckExpert;

/// <summary>The findings as copied rows, a CSV file and an HTML report.</summary>
internal static class Reports {
    /// <summary>
    /// Info is labelled Note, not Info, and the style sheet below has a .Note rule to match, so
    /// renaming a label means renaming its CSS class too.
    /// </summary>
    public static string SeverityText(Severity s) => s == Severity.Error ? "Error" : s == Severity.Warning ? "Warning" : "Note";

    /// <summary>UTF-8 with a byte order mark, so that Excel reads it as UTF-8.</summary>
    public static void WriteCsv(string path, List<Finding> findings) {
        var sb = new StringBuilder("Severity,Document,Check,Problem,Path\r\n");
        // Each row passes its five fields through Csv. For example, the message Property "Part
        // Number" is missing becomes "Property ""Part Number"" is missing", with its inner quotes
        // doubled and the whole field quoted.
        foreach (Finding f in findings)
            sb.Append(string.Join(",", new[] { SeverityText(f.Severity), f.Document, Checks.Get(f.CheckId).Title, f.Message, f.FullPath }.Select(Csv))).Append("\r\n");
        File.WriteAllText(path, sb.ToString(), new UTF8Encoding(true));
    }

    /// <summary>A field with a comma, a quote or a line break is quoted, its quotes doubled.</summary>
    private static string Csv(string v) => v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"";

    /// <summary>One self-contained page; every value is HTML-encoded.</summary>
    public static void WriteHtml(string path, List<Finding> findings, string scopeText, int documents) {
        string E(string v) => WebUtility.HtmlEncode(v);
        // Counts one severity over the whole list, so the summary makes three passes over the
        // findings.
        int Count(Severity s) => findings.Count(f => f.Severity == s);
        var sb = new StringBuilder();
        sb.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Release check report</title><style>")
          .Append("body{font-family:Segoe UI,sans-serif;margin:24px}table{border-collapse:collapse}td,th{border:1px solid #ccc;padding:4px 8px;text-align:left}")
          .Append(".Error{color:#c82828}.Warning{color:#e19614}.Note{color:#3c78d2}</style></head><body>\n<h1>Release check report</h1>\n")
          .Append("<p>Scope: ").Append(E(scopeText)).Append("<br>Documents checked: ").Append(documents)
          .Append("<br>Errors: ").Append(Count(Severity.Error)).Append(", warnings: ").Append(Count(Severity.Warning)).Append(", notes: ").Append(Count(Severity.Info)).Append("</p>\n")
          .Append("<table><tr><th>Severity</th><th>Document</th><th>Check</th><th>Problem</th><th>Path</th></tr>\n");
        foreach (Finding f in findings) {
            string sev = SeverityText(f.Severity);
            // The cell's class is the label itself, so Error, Warning or Note picks the matching
            // colour rule from the style sheet.
            sb.Append("<tr><td class=\"").Append(sev).Append("\">").Append(sev).Append("</td><td>").Append(E(f.Document)).Append("</td><td>")
              .Append(E(Checks.Get(f.CheckId).Title)).Append("</td><td>").Append(E(f.Message)).Append("</td><td>").Append(E(f.FullPath)).Append("</td></tr>\n");
        }
        // No byte order mark is written here, since the page names its charset in the meta tag.
        File.WriteAllText(path, sb.Append("</table>\n</body></html>\n").ToString(), new UTF8Encoding(false));
    }
}
