/*
 * Writes one finding full of commas, quotes, a newline and HTML tags through both report writers,
 * then checks that the CSV parses back to the same fields and that the HTML shows the values as
 * escaped text.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using Xunit;

namespace ReleaseCheckExpert.Tests;

public class ReportsTests {
    private static readonly List<Finding> Awkward = new() {
        new() { Severity = Severity.Warning, Document = "Plate, \"A\".ipt", CheckId = Checks.RequiredProperties, Message = "<b>two\nlines</b>", FullPath = "/p/Plate, \"A\".ipt" },
    };

    [Fact]
    public void CsvReadsBackIntoTheSameFields() {
        string path = Path.Combine(Temp.Folder(), "r.csv");
        Reports.WriteCsv(path, Awkward);
        // Quote handling lets the comma, doubled quotes and newline come back as single fields,
        // and no trimming keeps them exact.
        using var csv = new TextFieldParser(path) { TextFieldType = FieldType.Delimited, Delimiters = new[] { "," }, HasFieldsEnclosedInQuotes = true, TrimWhiteSpace = false };
        Assert.Equal(new[] { "Severity", "Document", "Check", "Problem", "Path" }, csv.ReadFields());
        // The check id comes back as its display name, "Required properties".
        Assert.Equal(new[] { "Warning", "Plate, \"A\".ipt", "Required properties", "<b>two\nlines</b>", "/p/Plate, \"A\".ipt" }, csv.ReadFields());
        Assert.True(csv.EndOfData);
    }

    [Fact]
    public void HtmlReportShowsScopeCountsAndEncodedValues() {
        string path = Path.Combine(Temp.Folder(), "r.html");
        Reports.WriteHtml(path, Awkward, "Active document only", 3);
        string html = File.ReadAllText(path);
        // The single warning gives zero errors and notes, while the document count is just the 3
        // passed in.
        Assert.Contains("Scope: Active document only<br>Documents checked: 3<br>Errors: 0, warnings: 1, notes: 0", html);
        Assert.Contains("<td>Plate, &quot;A&quot;.ipt</td>", html);
        Assert.Contains("&lt;b&gt;two", html);
        Assert.DoesNotContain("<b>", html);
    }
}
