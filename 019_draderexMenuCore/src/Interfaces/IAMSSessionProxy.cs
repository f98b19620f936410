using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Resources;
using draderex.Menu.Core.Foundation;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// interface holding informations about the current session
	/// </summary>
	[PlugInSingleInstance]
	public interface IAMSSessionProxy : IPlugIn
	{
		/// <summary>
		/// Version of the draderex session object
		/// </summary>
		Version Version { get; }

		/// <summary>
		/// complete local path to the executable and bin directory
		/// </summary>
		string LocalBinPath { get; }

		/// <summary>
		/// base url of the draderex service structure
		/// </summary>
		string ServiceStructureBaseUrl { get; }

		/// <summary>
		/// base url of the draderex service structure
		/// </summary>
		string ServiceStructureExtensionsUrl { get; }

		/// <summary>
		/// draderex service structure xml document
		/// </summary>
		[Obsolete]
		XmlDocument ServiceStructure { get; }

		/// <summary>
		/// xml shema for the service structure xml document
		/// </summary>
		[Obsolete]
		XmlNamespaceManager ServiceStructureNamespace { get; }

		/// <summary>
		/// defaultValue is returned when the requested session information is not available.
		/// </summary>
		string GetSessionInfo(string type, string name, string id, string defaultValue);

		string GetDisplayName(string url);

		bool IsServiceAllowed(string service);

		string[] StartableServices { get; }

		LRUServiceEntry[] LastRecentUsedServices { get; }

		/// <summary>
		/// Caps how many entries LastRecentUsedServices holds.
		/// </summary>
		int LastRecentUsedServicesMaxCount { get; set; }

		void LastRecentUsedServicesRemove(LRUServiceEntry entry);

		/// <summary>
		/// Inserts at a position in the recent-service list rather than appending.
		/// </summary>
		void LastRecentUsedServicesInsert(int index, LRUServiceEntry entry);

		ResourceManager BreakableServiceNames { get; }

		int GetUnreadMailCount();

		/// <summary>
		/// defaultValue is returned when the parameter is not configured.
		/// </summary>
		string GetConfigParam(string section, string param, string defaultValue);

		bool GetConfigParamBool(string section, string param, bool defaultValue);

		string[] GetConfigParamArray(string section, string param, string defaultValue);

		string GetUserConfigParamRaw(string section, string param);

		/// <summary>
		/// Returns the stored value decrypted, or defaultValue when it is not set.
		/// </summary>
		string GetConfigParamCrypted(string section, string param, string defaultValue);

		/// <summary>
		/// The set methods return false when the value could not be stored.
		/// </summary>
		bool SetConfigParam(string section, string param, string value);

		bool SetConfigParamBool(string section, string param, bool value);

		bool SetConfigParamArray(string section, string param, string[] value);

		bool SetUserConfigParamRaw(string section, string param, string value, string descript);

		bool IsExiting { get; set; }

		/// <summary>
		/// Set between an exit request and its confirmation, while IsExiting is still false.
		/// </summary>
		bool ApplicationExitRequestedButNotYetConfirmed { get; set; }

		bool SendExternalMessage(IntPtr pHandle, ExternalEventData message);

		/// <summary>
		/// The reply message is returned through result; the return value reports whether sending
		/// succeeded.
		/// </summary>
		bool SendExternalMessageWithResult(IntPtr pHandle, ExternalEventData message, out ExternalEventData result);

		CultureInfo Culture { get; }

		void SaveWindowPlacement(string ident, IntPtr windowHandle);

		bool SaveWindowCoordinates(string ident, int left, int top, int right, int bottom);

		/// <summary>
		/// The ref arguments keep their input values when nothing is saved for ident, and the
		/// method returns false.
		/// </summary>
		bool GetSavedWindowCoordinates(string ident, ref int left, ref int top, ref int right, ref int bottom);

		#region OO Wrapper Methods

		IAMSSessionParameters Parameters { get; }

		string ApplicationName { get; }

		string Project { get; }

		DalreRel.Tools.LinkHelper.Backend Backend { get; }

		DalreRel.Tools.LinkHelper.Client Client { get; }

		int Lcid { get; }

		string UserName { get; }

		bool SystemLogon { get; }

		string DashboardUserName { get; }

		string DashboardDomain { get; }

		/// <summary>
		/// Holds a credential in plain text; do not write it to logs.
		/// </summary>
		string DashboardPassword { get; }

		/// <summary>
		/// Searches all known services for the provided string.
		/// </summary>
		/// <param name="serviceNameFragment">Case-insensitive string.</param>
		/// <returns>List of found service that contains the provided string; empty list otherwise.</returns>
		List<NavigationTarget> CompleteServiceName(string serviceNameFragment);

		System.Windows.Forms.AutoCompleteStringCollection ServiceNames { get; }

		string GetSetupVersion();

		Version GetClientVersion();
		string GetStackTrace();

		/// <summary>
		/// Expands environment variable references in the given string.
		/// </summary>
		string ExpandSystemEnvironment(string unexpanded);
		#endregion
	}
}
