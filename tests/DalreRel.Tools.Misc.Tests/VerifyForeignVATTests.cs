/*
 * Checks the foreign VAT-number verifiers against the local VIES and German XML-RPC servers shared
 * through the StandIns collection fixture. One entry point is a handle-based object whose Create,
 * SetBaseUrl, Verify and Destroy return string arrays. The other two are direct classes whose
 * Verify returns a dictionary. Results carry an ErrorCode, the answering service as Source, and
 * match letters for name, city, postcode and street.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace DalreRel.Tools.Misc.Tests
{
	[Collection("StandIns")]
	public class VerifyForeignVATTests
	{
		/// <summary>
		/// The fixture is created once for the whole collection, so every test here talks to the
		/// same server processes.
		/// </summary>
		readonly StandInServers m_servers;

		public VerifyForeignVATTests(StandInServers servers)
		{
			m_servers = servers;
		}

		/// <summary>
		/// Turns an array result into a dictionary. Slot 0 must be '1', slot 2 gives the pair
		/// count, and keys and values alternate from slot 3 on; slot 1 is not read. For example, a
		/// 7-slot array yields two pairs and needs slot 2 to be '2'.
		/// </summary>
		static Dictionary<string, string> Pairs(string[] ares)
		{
			Assert.Equal("1", ares[0]);
			var dict = new Dictionary<string, string>();
			for (int i = 3; i < ares.Length; i += 2)
				dict[ares[i]] = ares[i + 1];
			Assert.Equal(int.Parse(ares[2]), dict.Count);
			return dict;
		}

		[Fact]
		public void Vies_KnownIdThroughHandle_IsValidWithAllFieldsMatching()
		{
			var vo = new VerifyForeignVATFromDEVO();
			string h = vo.Create()[0];
			// The VIES endpoint path is appended to the server root address from the fixture.
			Assert.Equal("1", vo.SetBaseUrl(int.Parse(h), m_servers.VatUrl + "checkVatService")[0]);

			// Lower case, dots, spaces and a trailing blank in the inputs are expected to be
			// normalized before comparing, as UstId_1 shows for the requester number.
			var result = Pairs(vo.Verify(int.Parse(h), "de 123.456.789", "ATU 123 456 78", "firma wien ag ", "Wien", "1010", "Ring 1", false, 5000));

			Assert.Equal("200", result["ErrorCode"]);
			Assert.Equal("VIES", result["Source"]);
			Assert.Equal("DE123456789", result["UstId_1"]);
			Assert.Equal("Ring 1, 1010 Wien", result["FullAddress"]);
			// the street stands at the start of the address: it still counts as a match
			Assert.Equal("A", result["Erg_Str"]);
			Assert.Equal("A", result["Erg_Name"]);
			Assert.Equal("A", result["Erg_PLZ"]);
			Assert.Equal("A", result["Erg_Ort"]);
			Assert.Null(result["KENN_LAND"]);
			// A second Destroy of the same handle gives '0', so a destroyed handle is no longer
			// known.
			Assert.Equal("1", vo.Destroy(int.Parse(h))[0]);
			Assert.Equal("0", vo.Destroy(int.Parse(h))[0]);
		}

		[Fact]
		public void Vies_MatchCodes_UnknownIdAndFaults()
		{
			var eu = new VerifyForeignVATFromEU();
			eu.SetBaseUrl(m_servers.VatUrl);

			// A stands for a match and B for a mismatch; here only the postcode agrees.
			var mismatch = eu.Verify("DE123456789", "FR12345678901", "Andere SARL", "Lyon", "75002", "Rue X", false, 5000);
			Assert.Equal("200", mismatch["ErrorCode"]);
			Assert.Equal("B", mismatch["Erg_Name"]);
			Assert.Equal("B", mismatch["Erg_Ort"]);
			Assert.Equal("A", mismatch["Erg_PLZ"]);
			Assert.Equal("B", mismatch["Erg_Str"]);

			// This requested number yields D for the name while the call still succeeds with 200.
			var withheld = eu.Verify("DE123456789", "NL123456789B01", "X", "Y", "1", "Z", false, 5000);
			Assert.Equal("200", withheld["ErrorCode"]);
			Assert.Equal("D", withheld["Erg_Name"]);

			// Different requested or requester numbers map to distinct error codes. For invalid
			// input, the fault name is also reported under Exception.
			Assert.Equal("201", eu.Verify("DE123456789", "ATU99999999", "X", "Y", "1", "Z", false, 5000)["ErrorCode"]);
			Assert.Equal("205", eu.Verify("DE123456789", "ESX1234567X", "X", "Y", "1", "Z", false, 5000)["ErrorCode"]);
			Assert.Equal("206", eu.Verify("DE000000000", "ATU12345678", "X", "Y", "1", "Z", false, 5000)["ErrorCode"]);
			var invalid = eu.Verify("DE123456789", "A1", "X", "Y", "1", "Z", false, 5000);
			Assert.Equal("211", invalid["ErrorCode"]);
			Assert.Equal("INVALID_INPUT", invalid["Exception"]);
		}

		[Fact]
		public void Vies_NoAnswerWithinTimeout_GivesErrorCode999()
		{
			// Port 0 lets the system pick a free port. The listener takes connections but never
			// answers, so the 500 ms timeout expires and the resulting WebException is reported as
			// 999.
			var silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			try
			{
				var eu = new VerifyForeignVATFromEU();
				eu.SetBaseUrl("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
				var result = eu.Verify("DE123456789", "ATU12345678", "X", "Y", "1", "Z", false, 500);
				Assert.Equal("999", result["ErrorCode"]);
				Assert.Equal(typeof(WebException).FullName, result["ExceptionType"]);
			}
			finally
			{
				// Stopping in finally frees the port even when an assertion fails.
				silent.Stop();
			}
		}

		[Fact]
		public void Vies_ProxySettingIsUsed()
		{
			// the stand-in answers a proxied request as well, so a request to an unresolvable host arrives
			var eu = new VerifyForeignVATFromEU();
			// Names under .invalid never resolve, so a 200 shows the request went through the
			// proxy.
			eu.SetBaseUrl("http://vies.invalid/taxation_customs/vies/services/checkVatService");
			eu.SetProxy(m_servers.VatUrl, false, "", "", "", "");

			Assert.Equal("200", eu.Verify("DE123456789", "ATU12345678", "Firma Wien AG", "Wien", "1010", "Ring 1", false, 5000)["ErrorCode"]);
		}

		[Fact]
		public void Evatr_DebugRequesterWithKennLand_SwitchesHandleToGermanServiceForGood()
		{
			var vo = new VerifyForeignVATFromDEVO();
			int h = int.Parse(vo.Create()[0]);

			// The result comes from the German service (Source XML-RPC) and echoes the extra last
			// argument as KENN_LAND.
			var result = Pairs(vo.Verify(h, "DEDEBUG200ABCD", "ATU12345678", "Firma", "Wien", "1010", "Ring 1", false, 5000, "E"));

			Assert.Equal("XML-RPC", result["Source"]);
			Assert.Equal("200", result["ErrorCode"]);
			Assert.Equal("A", result["Erg_Name"]);
			Assert.Equal("B", result["Erg_Ort"]);
			Assert.Equal("C", result["Erg_PLZ"]);
			Assert.Equal("D", result["Erg_Str"]);
			Assert.Equal("15.02.2008", result["Datum"]);
			Assert.Equal("E", result["KENN_LAND"]);

			// without KENN_LAND the handle stays with the German service
			Assert.Equal("XML-RPC", Pairs(vo.Verify(h, "DEDEBUG201BBBB", "ATU12345678", "F", "W", "1", "R", false, 5000))["Source"]);
			vo.Destroy(h);
		}

		[Fact]
		public void Evatr_QueryAgainstService_KnownAndUnknownId()
		{
			var de = new VerifyForeignVATFromDE();
			de.SetBaseUrl(m_servers.VatUrl + "evatrRPC");

			// With the flag before the timeout set to true, Druck comes back as 'ja'.
			var known = de.Verify("DE123456789", "ATU12345678", "Firma Wien AG", "Wien", "1010", "Falsche Gasse 2", true, 5000);
			Assert.Equal("200", known["ErrorCode"]);
			Assert.Equal("A", known["Erg_Name"]);
			Assert.Equal("B", known["Erg_Str"]);
			Assert.Equal("ja", known["Druck"]);
			Assert.Equal("XML-RPC", known["Source"]);

			Assert.Equal("201", de.Verify("DE123456789", "ATU99999999", "X", "Y", "1", "Z", false, 5000)["ErrorCode"]);
		}
	}
}
