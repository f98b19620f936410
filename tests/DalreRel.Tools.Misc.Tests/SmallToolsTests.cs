/*
 * Tests three small tools. The first is a daily currency-rate reader, fed XML written to temp
 * files and passed to it as file URIs. The second is a Base64 encoder. The third is a selection
 * dialog, driven by a WinForms timer that clicks its buttons while the modal call blocks. Result
 * arrays hold a status in slot 0: '1' for success, '0' for an error followed by its text, and '2'
 * after Cancel.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DalreRel.Tools.Misc.Tests
{
	public class SmallToolsTests
	{
		static string RatesFile(string strCube)
		{
			string strPath = Path.GetTempFileName();
			// Only the inner Cube part varies. The envelope declares the default namespace around
			// it, so an empty strCube gives an envelope with no Cube element at all.
			File.WriteAllText(strPath, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><gesmes:Envelope xmlns:gesmes=\"http://www.gesmes.org/xml/2002-08-01\" " +
				"xmlns=\"http://www.ecb.int/vocabulary/2002-08-01/eurofxref\"><gesmes:subject>Reference rates</gesmes:subject>" + strCube + "</gesmes:Envelope>");
			// A file URI lets GetCurrencyRates load the temp file through the same URL argument it
			// uses for a web address.
			return new Uri(strPath).AbsoluteUri;
		}

		[Fact]
		public void GetCurrencyRates_ReadsDateAndRates()
		{
			string strUrl = RatesFile("<Cube><Cube time=\"2026-12-11\"><Cube currency=\"USD\" rate=\"1.0842\"/><Cube currency=\"JPY\" rate=\"162.15\"/></Cube></Cube>");
			// Expected layout: status, then the date without separators, then the count of the
			// entries that follow (4 = two currencies times code and rate), then code/rate pairs
			// in document order.
			Assert.Equal(new[] { "1", "20261211", "4", "USD", "1.0842", "JPY", "162.15" }, new DailyCurrencyRates().GetCurrencyRates(strUrl));
		}

		[Fact]
		public void GetCurrencyRates_EmptyMissingOrUnreachable_ReturnsError()
		{
			Assert.Equal(new[] { "0", "No currency rates found in xml file" }, new DailyCurrencyRates().GetCurrencyRates(RatesFile("<Cube><Cube time=\"2026-12-11\"/></Cube>")));
			Assert.StartsWith("Exception occured: System.NullReferenceException", new DailyCurrencyRates().GetCurrencyRates(RatesFile(""))[1]);
			// Port 1 on loopback does not accept connections, so the download fails and only the
			// status '0' is checked.
			Assert.Equal("0", new DailyCurrencyRates().GetCurrencyRates("http://127.0.0.1:1/eurofxref-daily.xml")[0]);
		}

		[Fact]
		public void Base64_RoundTrip()
		{
			var base64 = new Base64Encoding();
			Assert.Equal("YWJj", base64.Encode("abc"));
			Assert.Equal("Hällo Wörld", base64.Decode(base64.Encode("Hällo Wörld")));
			// A single character is not a valid Base64 length, so Decode throws instead of
			// returning an error array.
			Assert.Throws<FormatException>(() => base64.Decode("a"));
		}

		/// <summary>Runs a dialog call and clicks the given button of the dialog once it shows.</summary>
		static string[] WithDialog(Func<string[]> call, params string[] astrButtons)
		{
			// A WinForms timer ticks through the message loop of the thread that created it. Here
			// that is the loop the modal dialog runs, so the clicks happen while call() is still
			// blocked.
			var timer = new Timer { Interval = 200 };
			int nClick = 0;
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.OfType<DocumentTypeSelectionDialog>().FirstOrDefault();
				if (dialog != null && nClick < astrButtons.Length)
					((Button)dialog.Controls.Find(astrButtons[nClick++], true)[0]).PerformClick();
			};
			timer.Start();
			try
			{
				return call();
			}
			finally
			{
				// Disposing stops the timer, so no further tick reaches a later dialog.
				timer.Dispose();
			}
		}

		[Fact]
		public void ShowSelectionDialog_OkReturnsTheSelectedKey()
		{
			var result = WithDialog(() => new DocumentTypeSelectionDialog().ShowSelectionDialog("Typ", "Bitte wählen", "OK", "Abbrechen", "k1@_@Rechnung@_@k2@_@Lieferschein", "k2", false), "bttnOk");
			// Slot 1 is empty on success, and slot 2 holds the key of the confirmed entry, here
			// the preselected one.
			Assert.Equal(new[] { "1", "", "k2" }, result);
		}

		[Fact]
		public void SelectionDialogRules_CheckStateInvalidEntryCancelAndBadItems()
		{
			var check = WithDialog(() => new DocumentTypeSelectionDialog().ShowSelectionDialogWithCheck("Typ", "M", "OK", "Abbrechen", "k1@_@Rechnung@_@1", "k1", false, "Merken", true), "bttnOk");
			// The extra fourth slot reports the check box: '1' here, with its initial state passed
			// as true.
			Assert.Equal(new[] { "1", "", "k1", "1" }, check);

			// an entry that is not valid cannot be confirmed: OK does nothing, Cancel ends the dialog
			var invalid = WithDialog(() => new DocumentTypeSelectionDialog().ShowSelectionDialogValidate("Typ", "M", "OK", "Abbrechen", "k1@_@Rechnung@_@0", "k1", true), "bttnOk", "bttnCancel");
			Assert.Equal(new[] { "2", "", "" }, invalid);

			// No button is scheduled, so the test relies on the call returning its error without
			// showing a dialog. Items alternate key and text, and here the last key has no text.
			var bad = new DocumentTypeSelectionDialog().ShowSelectionDialog("Typ", "M", "OK", "Abbrechen", "k1@_@Rechnung@_@k2", "k1", false);
			Assert.Equal("0", bad[0]);
			Assert.Contains("ArgumentException", bad[1]);
		}
	}
}
