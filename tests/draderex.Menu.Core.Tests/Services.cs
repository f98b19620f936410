/*
 * Builds one mocked session proxy and, in the static constructor, hands it to PlugIn together with
 * mocked diagnostics and MDI parent; the constructor runs once, on first use of Services. The
 * mocked calls read Version and ConfigParams at call time. A test therefore changes the session by
 * assigning or filling them, and Reset restores the defaults.
 */
using System;
using System.Collections.Generic;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Moq;

namespace draderex.Menu.Core.Tests
{
	/// <summary>
	/// The client services the code reaches through PlugIn. They can be set only once per process,
	/// so all tests share these and change the session's version and config params.
	/// </summary>
	internal static class Services
	{
		public static readonly Mock<IAMSSessionProxy> Session = new Mock<IAMSSessionProxy>();
		/// <summary>
		/// Keys are "set.param", or just the param when the set is null or empty; lookups ignore
		/// case.
		/// </summary>
		public static readonly Dictionary<string, string> ConfigParams = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		public static Version Version = new Version(9, 0, 0, 0);

		static Services()
		{
			Session.Setup(s => s.Version).Returns(() => Version);
			Session.Setup(s => s.GetClientVersion()).Returns(() => Version);
			Session.Setup(s => s.ExpandSystemEnvironment(It.IsAny<string>())).Returns((string s) => Environment.ExpandEnvironmentVariables(s));
			Session.Setup(s => s.IsServiceAllowed(It.IsAny<string>())).Returns(true);
			// Only the stored text "1" reads as true; a missing key gives the caller's default.
			Session.Setup(s => s.GetConfigParamBool(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<bool>()))
				.Returns((string set, string param, bool defaultValue) => ConfigParams.TryGetValue(Key(set, param), out var value) ? value == "1" : defaultValue);
			Session.Setup(s => s.GetConfigParam(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>()))
				.Returns((string set, string param, string defaultValue) => ConfigParams.TryGetValue(Key(set, param), out var value) ? value : defaultValue);
			PlugIn.DRADEREXSessionProxy = Session.Object;
			PlugIn.DiagnosticsManager = new Mock<IDiagnosticsManager>().Object;
			PlugIn.MdiParentForm = new Mock<IMdiParentForm>().Object;
		}

		public static void Reset()
		{
			Version = new Version(9, 0, 0, 0);
			ConfigParams.Clear();
		}

		private static string Key(string set, string param)
		{
			return string.IsNullOrEmpty(set) ? param : set + "." + param;
		}
	}
}
