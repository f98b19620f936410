/*
 * Checks address screening through Z3AdressScreeningVO and the internal FormatCheckBlacklistVO
 * against the StandIns servers. Both return string arrays whose element 0 is 1 or 0 and element 1
 * an error message; Z3 then adds a count followed by that many name and value pairs.
 */
using System;
using System.Linq;
using Xunit;

namespace DalreRel.Tools.Misc.Tests
{
	[Collection("StandIns")]
	public class ScreeningTests
	{
		readonly StandInServers m_servers;

		public ScreeningTests(StandInServers servers)
		{
			m_servers = servers;
		}

		[Fact]
		public void Z3_AddressOnAndOffTheWatchList()
		{
			var vo = new Z3AdressScreeningVO();
			// Create returns the handle as text in element 0; every later call takes that handle,
			// and Destroy releases it.
			int h = int.Parse(vo.Create()[0]);
			Assert.Equal("1", vo.SetAuthentification(h, m_servers.ScreeningHttpsUrl + "z3", "screening", "secret", "M1", "Standard")[0]);

			var hit = vo.Verify(h, "Evil Trading", "IR", "11369", "Teheran", "Ferdowsi Ave 10", "R1", 5000);
			Assert.Equal(new[] { "1", "", "9", "state", "OK", "hitType", "ADDRESS_HIT", "addressHits", "1", "name", "Evil Trading Ltd" }, hit.Take(11));
			Assert.Equal("Sanctions list entry 4711", hit.Last());

			var clean = vo.Verify(h, "Good GmbH", "DE", "10115", "Berlin", "Weg 1", "R2", 5000);
			// Here the count 3 is followed by exactly three name and value pairs, six strings in
			// all.
			Assert.Equal(new[] { "1", "", "3", "state", "OK", "hitType", "NO_HIT", "addressHits", "0" }, clean);
			vo.Destroy(h);
		}

		[Fact]
		public void Z3_ErrorPaths()
		{
			var vo = new Z3AdressScreeningVO();
			int h = int.Parse(vo.Create()[0]);

			// Verify before SetAuthentification
			Assert.Equal("0", vo.Verify(h, "A", "DE", "1", "B", "C", "R", 5000)[0]);

			vo.SetAuthentification(h, m_servers.ScreeningHttpsUrl + "z3", "screening", "secret", "", "Standard");
			// A missing mandator still gives a successful call (1) whose two pairs carry state
			// ERROR, while a wrong password fails the call itself (0) with the HTTP status 401 in
			// the message.
			Assert.Equal(new[] { "1", "", "2", "state", "ERROR", "message", "mandator and searchProfileName are required" },
				vo.Verify(h, "A", "DE", "1", "B", "C", "R", 5000));

			vo.SetAuthentification(h, m_servers.ScreeningHttpsUrl + "z3", "screening", "wrong", "M1", "Standard");
			var denied = vo.Verify(h, "A", "DE", "1", "B", "C", "R", 5000);
			Assert.Equal("0", denied[0]);
			Assert.Contains("401", denied[1]);

			vo.Destroy(h);
		}

		/// <summary>
		/// Reaches the non-public type by reflection: passing true to Activator.CreateInstance
		/// allows a non-public constructor, and Check gets the URL, credentials, two numbers, the
		/// name, a fixed address line and the country.
		/// </summary>
		static string[] CheckBlacklist(string url, string user, string password, string name, string country)
		{
			// internal class: the host reaches it by its exact name
			var type = typeof(Z3AdressScreeningVO).Assembly.GetType("DalreRel.Tools.Misc.FormatCheckBlacklistVO");
			var vo = Activator.CreateInstance(type, true);
			return (string[])type.GetMethod("Check").Invoke(vo, new object[] { url, user, password, 1, 65536, name, "Street 1, 12345 City", country });
		}

		[Fact]
		public void Sam_BlacklistHitAndNoHit()
		{
			// The third element is the number of hits: 3 and 2 for the first two names with their
			// countries, and 0 when the first name comes with another country.
			Assert.Equal(new[] { "1", "", "3" }, CheckBlacklist(m_servers.ScreeningUrl + "SAMServiceHost", "screening", "secret", "Evil Trading Ltd", "IR"));
			Assert.Equal(new[] { "1", "", "2" }, CheckBlacklist(m_servers.ScreeningUrl + "SAMServiceHost", "screening", "secret", "Rogue Shipping Company", "KP"));
			Assert.Equal(new[] { "1", "", "0" }, CheckBlacklist(m_servers.ScreeningUrl + "SAMServiceHost", "screening", "secret", "Evil Trading Ltd", "DE"));
		}

		[Fact]
		public void Sam_LoginRefused_ReturnsTheFault()
		{
			var result = CheckBlacklist(m_servers.ScreeningUrl + "SAMServiceHost", "screening", "wrong", "Evil Trading Ltd", "IR");
			Assert.Equal("0", result[0]);
			Assert.Contains("Login failed", result[1]);
		}
	}
}
