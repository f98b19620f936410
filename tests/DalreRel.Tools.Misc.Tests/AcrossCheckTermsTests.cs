/*
 * Checks term screening through AcrossCheckTermsVO and AcrossCheckTerms against the servers shared
 * by the StandIns collection; one test instead serves a single reply from its own HttpListener. A
 * plain SearchTerms address is used as a service, and one with a term=%TERM% query as a REST call.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace DalreRel.Tools.Misc.Tests
{
	[Collection("StandIns")]
	public class AcrossCheckTermsTests
	{
		const string Text = "Das KFZ und die Email vom Rechner";
		readonly StandInServers m_servers;

		public AcrossCheckTermsTests(StandInServers servers)
		{
			m_servers = servers;
		}

		[Fact]
		public void CheckTerm_WithoutHits_ReturnsTheTermWithoutDialog()
		{
			// Without hits CheckTerm returns three strings: 1, an empty message and the term
			// unchanged; the unreachable case at the end returns 0 and a message instead.
			Assert.Equal(new[] { "1", "", "Der Wagen" },
				new AcrossCheckTermsVO().CheckTerm(m_servers.ScreeningUrl + "SearchTerms", "http://127.0.0.1/term/%TERMID%", "DoNotUse;Synonym", "Der Wagen", 1031, 1033));
		}

		[Fact]
		public void SetTerm_Service_FindsTheTermsOfTheRequestedTypes()
		{
			// SetTerm returns the number of hits for the requested term types: both types give 3,
			// DoNotUse alone gives 2, and swapping the two numeric arguments gives 0.
			using (var check = new AcrossCheckTerms(m_servers.ScreeningUrl + "SearchTerms", "", new[] { "DoNotUse", "Synonym" }))
				Assert.Equal(3, check.SetTerm(Text, 1031, 1033));
			using (var check = new AcrossCheckTerms(m_servers.ScreeningUrl + "SearchTerms", "", new[] { "DoNotUse" }))
			{
				Assert.Equal(2, check.SetTerm(Text, 1031, 1033));
				Assert.Equal(Text, check.GetTerm());
			}
			using (var check = new AcrossCheckTerms(m_servers.ScreeningUrl + "SearchTerms", "", new[] { "DoNotUse" }))
				Assert.Equal(0, check.SetTerm(Text, 1033, 1031));
		}

		[Fact]
		public void SetTerm_Rest_FindsTheForbiddenTerms()
		{
			using (var check = new AcrossCheckTerms(m_servers.ScreeningUrl + "SearchTerms/rest?term=%TERM%", "", new[] { "DoNotUse" }))
				Assert.Equal(3, check.SetTerm("KFZ oder kfz, Email", 1031, 1033));
		}

		[Fact]
		public void SetTerm_Rest_SkipsAResultWithAnEmptyTerm()
		{
			// Port 0 lets the system choose a free port, which is read and then released so
			// HttpListener can bind it.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			string strUrl = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(strUrl);
				listener.Start();
				// Answers exactly one request with two results, the first with an empty term;
				// SetTerm still returns 2, so the empty result adds no hit.
				listener.BeginGetContext(ar =>
				{
					var context = listener.EndGetContext(ar);
					byte[] answer = Encoding.UTF8.GetBytes("<ArrayOfSearchResult xmlns=\"http://schemas.datacontract.org/2004/07/SearchTermsServiceLib\">" +
						"<SearchResult><DoNotUseTerm></DoNotUseTerm><StandardSynonyms/></SearchResult>" +
						"<SearchResult><DoNotUseTerm>KFZ</DoNotUseTerm><StandardSynonyms/></SearchResult></ArrayOfSearchResult>");
					context.Response.ContentType = "application/xml; charset=utf-8";
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
				}, null);
				// SetTerm runs on a pool thread and gets 20 seconds, so a hang fails the test
				// instead of blocking it.
				var check = Task.Run(() =>
				{
					using (var dialog = new AcrossCheckTerms(strUrl + "rest?term=%TERM%", "", new[] { "DoNotUse" }))
						return dialog.SetTerm("KFZ oder kfz", 1031, 1033);
				});
				Assert.True(check.Wait(20000));
				Assert.Equal(2, check.Result);
			}
		}

		[Fact]
		public void CheckTerm_ServiceUnreachable_ReturnsError()
		{
			// Nothing listens on port 1, so CheckTerm returns 0 with a non-empty message instead
			// of throwing.
			var result = new AcrossCheckTermsVO().CheckTerm("http://127.0.0.1:1/SearchTerms", "", "DoNotUse", Text, 1031, 1033);
			Assert.Equal("0", result[0]);
			Assert.NotEmpty(result[1]);
		}
	}
}
