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
			Assert.Equal(new[] { "1", "", "Der Wagen" },
				new AcrossCheckTermsVO().CheckTerm(m_servers.ScreeningUrl + "SearchTerms", "http://127.0.0.1/term/%TERMID%", "DoNotUse;Synonym", "Der Wagen", 1031, 1033));
		}

		[Fact]
		public void SetTerm_Service_FindsTheTermsOfTheRequestedTypes()
		{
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
		public void CheckTerm_ServiceUnreachable_ReturnsError()
		{
			var result = new AcrossCheckTermsVO().CheckTerm("http://127.0.0.1:1/SearchTerms", "", "DoNotUse", Text, 1031, 1033);
			Assert.Equal("0", result[0]);
			Assert.NotEmpty(result[1]);
		}
	}
}
