/*
 * Static fake client services: Moq mocks for the session, the MDI parent form and the workspace
 * manager are set up once in the static constructor and handed to PlugIn, and tests steer them
 * through mutable static fields. Config lookups read ConfigParams under "set.param", or just
 * "param" when the set is empty. External messages are recorded in LastMessage and answered from
 * the MessageResult XML. Reset clears this per-test state and leaves the mocks as they are.
 */
using System;
using System.Collections.Generic;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Moq;

namespace DalreRel.Win.MenuApp.PlugIns.Tests
{
	/// <summary>
	/// The client services the plug-ins reach through PlugIn. They can be set only once per process, so all
	/// tests share these and change the config params and the host's answers.
	/// </summary>
	internal static class Services
	{
		public static readonly Mock<IAMSSessionProxy> Session = new Mock<IAMSSessionProxy>();
		public static readonly Mock<IMdiParentForm> MdiParentForm = new Mock<IMdiParentForm>();
		public static readonly Mock<IWorkspaceManager> WorkspaceManager = new Mock<IWorkspaceManager>();
		/// <summary>
		/// Keys are compared without case, so a plug-in reading a param in any casing finds the
		/// test's value.
		/// </summary>
		public static readonly Dictionary<string, string> ConfigParams = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>The host's answer to an external message, as XML (null: the host does not answer).</summary>
		public static string MessageResult;
		public static ExternalEventData LastMessage;
		public static string BackendPath;
		public static bool Development;

		static Services()
		{
			Session.Setup(s => s.Version).Returns(new Version(9, 5, 0, 0));
			Session.Setup(s => s.ExpandSystemEnvironment(It.IsAny<string>())).Returns((string s) => Environment.ExpandEnvironmentVariables(s));
			Session.Setup(s => s.GetConfigParamBool(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<bool>()))
				.Returns((string set, string param, bool defaultValue) => ConfigParams.TryGetValue(Key(set, param), out var value) ? value == "1" : defaultValue);
			Session.Setup(s => s.GetConfigParam(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>()))
				.Returns((string set, string param, string defaultValue) => ConfigParams.TryGetValue(Key(set, param), out var value) ? value : defaultValue);
			Session.Setup(s => s.GetConfigParamArray(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>()))
				.Returns((string set, string param, string defaultValue) => DRADEREX.Win32.DRADEREXSession.ConfigParam.ConvertToArray(ConfigParams.TryGetValue(Key(set, param), out var value) ? value : defaultValue));
			// Only there to fill the out argument of the setup expression.
			ExternalEventData result;
			// A lambda with an out parameter needs an explicitly typed delegate, hence
			// SendWithResult.
			Session.Setup(s => s.SendExternalMessageWithResult(It.IsAny<IntPtr>(), It.IsAny<ExternalEventData>(), out result))
				.Returns(new SendWithResult((IntPtr handle, ExternalEventData message, out ExternalEventData answer) =>
				{
					LastMessage = message;
					answer = null;
					// With no answer set, the call fails and the answer stays null, but the
					// message is still recorded.
					if (MessageResult == null)
						return false;
					var xml = new System.Xml.XmlDocument();
					xml.LoadXml(MessageResult);
					// The answer's event name is the sent event plus ".result"; its content is the
					// whole MessageResult document.
					answer = new ExternalEventData(message.Event + ".result", xml);
					return true;
				}));
			var parameters = new Mock<IAMSSessionParameters>();
			// The lambda form is evaluated on every call, so Development and BackendPath changes
			// made after setup take effect.
			parameters.Setup(p => p.DevelopmentEnabled).Returns(() => Development);
			Session.Setup(s => s.Parameters).Returns(parameters.Object);
			Session.Setup(s => s.Backend).Returns(() => new DalreRel.Tools.LinkHelper.Backend(BackendPath));
			MdiParentForm.Setup(f => f.HomeUrl).Returns("http://127.0.0.1/home");
			PlugIn.DRADEREXSessionProxy = Session.Object;
			PlugIn.DiagnosticsManager = new Mock<IDiagnosticsManager>().Object;
			PlugIn.MdiParentForm = MdiParentForm.Object;
			PlugIn.WorkspaceManager = WorkspaceManager.Object;
			PlugIn.TempFileManager = new Mock<ITempFileManager>().Object;
		}

		private delegate bool SendWithResult(IntPtr handle, ExternalEventData message, out ExternalEventData answer);

		public static void Reset()
		{
			ConfigParams.Clear();
			MessageResult = null;
			Development = false;
			LastMessage = null;
		}

		private static string Key(string set, string param)
		{
			// A set "X" and param "Y" give "X.Y"; a null or empty set gives just "Y".
			return string.IsNullOrEmpty(set) ? param : set + "." + param;
		}
	}
}
