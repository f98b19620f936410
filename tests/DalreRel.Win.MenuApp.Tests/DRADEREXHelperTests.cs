/*
 * Checks three static DRADEREXHelper members against fixed inputs: cutting a scheme prefix off a
 * link, rewriting a link into the single-colon form, and parsing a link into a service name and
 * its parameters.
 */
using DalreRel.Win.MenuApp;
using Xunit;

namespace DalreRel.Win.MenuApp.Tests
{
	/// <summary>
	/// The scheme prefixes the shell cuts from and puts on service links ("draderex:", "draderex://", "amsdoc:").
	/// </summary>
	public class DRADEREXHelperTests
	{
		[Theory]
		[InlineData("draderex:ADRESSEN?id=1", "ADRESSEN?id=1")]
		[InlineData("draderex://DEMO/M1/ADRESSEN", "DEMO/M1/ADRESSEN")]
		[InlineData("amsdoc:ADR/1", "ADR/1")]
		[InlineData("http://127.0.0.1/x", "http://127.0.0.1/x")]
		public void StripDraderexProtocol_CutsExactlyTheScheme(string link, string expected)
		{
			// The last case shows that a link without one of the handled prefixes comes back
			// unchanged.
			Assert.Equal(expected, DRADEREXHelper.StripDraderexProtocol(link));
		}

		[Theory]
		[InlineData("draderex://DEMO/M1/ADRESSEN", "draderex:DEMO/M1/ADRESSEN")]
		[InlineData("draderex:ADRESSEN", "draderex:ADRESSEN")]
		public void AddDraderexProtocol_KeepsTheServicePath(string link, string expected)
		{
			Assert.Equal(expected, DRADEREXHelper.AddDraderexProtocol(link));
		}

		[Fact]
		public void ServiceConfig_OfALinkEndingInAQuestionMark_HasNoParameters()
		{
			var config = new DRADEREXHelper.ServiceConfig("draderex:ADRESSEN?");

			Assert.Empty(config.ServiceParams);
			// A trailing question mark gives an empty parameter set, and ToString yields the
			// service name in lower case, without the scheme.
			Assert.Equal("adressen", config.ToString());
		}
	}
}
