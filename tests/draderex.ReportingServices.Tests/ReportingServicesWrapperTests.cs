/*
 * Calls the ReportingServicesWrapper entry points against the shared report server and checks the
 * flat string arrays they return. Each array starts with a header of count, status text, numeric
 * code and message. Next comes the payload: the output file path after rendering, records after a
 * listing, or error entries after a failure. Success carries code 0. Server-side failures are
 * expected as Failed with -1, and requests the wrapper rejects itself as Error with -2.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using draderex.ReportingServices;
using Xunit;

[Collection("ReportServer")]
public class ReportingServicesWrapperTests
{
	readonly ReportingServicesWrapper wrapper = new ReportingServicesWrapper();

	[Fact]
	public void RenderReportToFile_WritesTheServersPage()
	{
		// Parameters alternate name and value. The format name is matched case-insensitively,
		// since pdf here and PDF in the error test both render.
		var result = wrapper.RenderReportToFile(ReportServerFixture.Url, "/UMSATZ", new[] { "ADR", "2", "JAHR", "2025" }, "pdf", null);

		Assert.Equal(new[] { "1", "Success", "0", "Generating report was successful." }, result.Take(4));
		Assert.EndsWith(".pdf", result[4]);
		var text = Encoding.ASCII.GetString(File.ReadAllBytes(result[4]));
		// The file is deleted right after reading, before the assertions, so a failing check does
		// not leave it behind.
		File.Delete(result[4]);
		Assert.StartsWith("%PDF", text);
		Assert.Contains("(UMSATZ) Tj", text);
		Assert.Contains("(ADR = 2) Tj T* (JAHR = 2025)", text);
	}

	[Fact]
	public void Lists_FormatsReportsAndParameters()
	{
		Assert.Equal(new[] { "1", "Success", "0", "Getting output formats was successful.", "3", "1", "Format", "0", "PDF", "PDF",
			"1", "Format", "0", "IMAGE", "TIFF file", "1", "Format", "0", "CSV", "CSV (comma delimited)" }, wrapper.GetOutputFormats(ReportServerFixture.Url));
		// The filter auftrag is expected to find AUFTRAGSEINGANG case-insensitively within
		// /Vertrieb/.
		Assert.Equal(new[] { "1", "Success", "0", "Getting reports was successful.", "1", "1", "Report", "0", "AUFTRAGSEINGANG", "/Vertrieb/AUFTRAGSEINGANG" },
			wrapper.GetReports(ReportServerFixture.Url, "/Vertrieb/", "auftrag"));
		Assert.Equal(new[] { "1", "Success", "0", "Getting report parameters was successful.", "2", "1", "Parameter", "0", "MONAT", "Integer", "1", "Parameter", "1", "REGION", "String" },
			wrapper.GetReportParameters(ReportServerFixture.Url, "/Vertrieb/AUFTRAGSEINGANG"));
	}

	[Fact]
	public void Errors_ComeBackAsHeaderAndMessages()
	{
		var result = wrapper.RenderReportToFile(ReportServerFixture.Url, "/UMSATZ", new[] { "ADR", "9" }, "PDF", null);
		Assert.Equal(new[] { "1", "Failed", "-1" }, result.Take(3));
		Assert.Equal("Error", result[5]);
		Assert.Contains("rsInvalidReportParameter", result[7]);

		// An unknown format is rejected before the server is contacted, with the message of an
		// argument exception for format.
		Assert.Equal(new[] { "1", "Error", "-2", "Unknown output format.\nParameter name: format" }, wrapper.RenderReportToFile(ReportServerFixture.Url, "/UMSATZ", null, "DOCX", null).Take(4));
		// A name without a value is rejected by the wrapper itself with -2.
		Assert.Equal(new[] { "1", "Error", "-2" }, wrapper.RenderReportToFile(ReportServerFixture.Url, "/UMSATZ", new[] { "ADR" }, "PDF", null).Take(3));
		// A required parameter left unset is reported by the server, and its error text sits at
		// index 7.
		Assert.Contains("rsReportParameterValueNotSet", wrapper.RenderReportToFile(ReportServerFixture.Url, "/Vertrieb/AUFTRAGSEINGANG", null, "PDF", null)[7]);

		result = wrapper.GetReports(ReportServerFixture.Url, "/Nix", null);
		Assert.Equal(new[] { "1", "Failed", "-1" }, result.Take(3));
		Assert.Contains("rsItemNotFound", result[7]);
		Assert.Equal("Failed", wrapper.GetReportParameters(ReportServerFixture.Url, "/NIX")[1]);
		// A server that cannot be reached also yields Failed rather than an exception.
		Assert.Equal("Failed", wrapper.GetOutputFormats("http://127.0.0.1:1/ReportServer/")[1]);
	}
}
