/*
 * Exposes application services to page script as a COM-visible object with a dual interface,
 * created per browser form by the bridge factory. Calls go through static PlugIn services: the
 * session proxy for service permissions, recently used services, mail counts and client
 * parameters; the menu provider for menu state and popups; and the MDI parent for navigation and
 * external events. Several members catch every exception and answer with a neutral value such as
 * false or 1 instead of letting it reach script.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Plugins
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("811B46C6-04A4-4114-9DF6-57442E972FA7")]
	[ComVisible(true)]
	public class BrowserScriptBridge
	{
		/// <summary>
		/// Prefixes that CanNavigate accepts without consulting plug-ins; they are matched
		/// case-insensitively at the start of the URL.
		/// </summary>
		private readonly string[] _commonProtocols = new string[] { "http://", "https://", "ftp://", "file:" };

		private IMdiChildForm _browser;

		internal BrowserScriptBridge(IMdiChildForm browser)
		{
			_browser = browser;
		}

		public bool IsServiceAllowed(string service)
		{
			// The service name is trimmed and upper-cased with the invariant culture before the
			// session proxy checks it, so " abc " and "ABC" ask the same question.
			return PlugIn.DRADEREXSessionProxy.IsServiceAllowed(service.Trim().ToUpper(CultureInfo.InvariantCulture));
		}

		public bool IsMenuEnabled(string key)
		{
			try
			{
				// Normalizes a menu caption: "&&" becomes a literal "&", every other "&" mnemonic
				// marker is dropped, and the result is lower-cased. Example: "Save && &Exit"
				// becomes "save & exit". Captions below go through the same steps so the two
				// compare equal.
				key = key.Replace("&&", "@_@").Replace("&", string.Empty).Replace("@_@", "&").ToLower();
				var toolbarsManager = PlugIn.MenuProvider.ToolbarsManager;
				// Builds a context tool group and, when an MDI child is active, fills it with the
				// module menu; without an active child the group stays as created.
				var contextPopup = toolbarsManager.Tools.CreateToolGroup("#ContextStartPage", String.Empty, 0, false);

				if (PlugIn.MdiManager.ActiveMdiChildForm != null)
					PlugIn.MenuProvider.RefreshDRADEREXMenu("#AMSMODULE", null, contextPopup.Tools, -1, true, true);

				if (contextPopup != null)
				{
					foreach (ITool t in contextPopup.Tools)
					{
						var group = t as IToolGroup;
						if (group == null || t.Caption == null) continue;
						string actualText = group.Caption.Replace("&&", "@_@").Replace("&", string.Empty).Replace("@_@", "&").ToLower();
						if (actualText != key) continue;

						// A matching group counts as enabled only if it is enabled, visible and
						// holds at least one enabled, visible tool. No match or any exception
						// yields false.
						return group.Enabled && group.Visible && group.Tools.Any(t1 => t1.Enabled && t1.Visible);
					}
				}
			}
			catch
			{
			}

			return false;
		}

		public string Version
		{
			get { return "4.999.999.999"; }
		}

		public string ClientVersion
		{
			get
			{
				return Assembly.GetAssembly(GetType()).GetName().Version.ToString();
			}
		}

		public void ShowContextMenu(string key)
		{
			try
			{
				// The cursor position is read first, so the popup opens where the pointer was when
				// script called in.
				var p = Cursor.Position;
				key = key.Replace("&&", "@_@").Replace("&", string.Empty).Replace("@_@", "&").ToLower();
				var toolbarsManager = PlugIn.MenuProvider.ToolbarsManager;
				var contextPopup = toolbarsManager.Tools.CreateToolGroup("#ContextStartPage", String.Empty, 0, false);

				if (PlugIn.MdiManager.ActiveMdiChildForm != null)
					PlugIn.MenuProvider.RefreshDRADEREXMenu("#AMSMODULE", null, contextPopup.Tools, -1, true, true);

				if (contextPopup != null)
				{
					foreach (ITool t in contextPopup.Tools)
					{
						if (
								!(t is IToolGroup) ||
								t.Caption == null
							)
						{
							continue;
						}
						string actualText = t.Caption.Replace("&&", "@_@").Replace("&", string.Empty).Replace("@_@", "&").ToLower();
						if (actualText == key)
						{
							// Only the first matching group is shown, with the active child form
							// cast to Control as the popup's owner. Failures are shown to the user
							// in a message box instead of reaching script.
							toolbarsManager.ShowPopup(t.Key, p, (Control)PlugIn.MdiManager.ActiveMdiChildForm);
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		public int GetLastRecentUsedServicesCount()
		{
			// Caps the count at the session's maximum; for example, 12 stored entries with a
			// maximum of 10 gives 10.
			if (PlugIn.DRADEREXSessionProxy.LastRecentUsedServices.Length > PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesMaxCount)
				return PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesMaxCount;

			return PlugIn.DRADEREXSessionProxy.LastRecentUsedServices.Length;
		}

		public LRUServiceEntry GetLastRecentUsedServices(int pos)
		{
			// The index is checked against the full stored length, not the capped count.
			// Out-of-range indexes and null entries return null.
			if (pos < 0 || pos >= PlugIn.DRADEREXSessionProxy.LastRecentUsedServices.Length)
				return null;

			var lastRecentUsedServiceEntry = PlugIn.DRADEREXSessionProxy.LastRecentUsedServices[pos];

			LRUServiceEntry pLast = null;
			if (lastRecentUsedServiceEntry != null)
			{
				pLast = new LRUServiceEntry()
				{
					Caption = GetBreakableLastRecentUsedServiceName(lastRecentUsedServiceEntry.Caption),
					LastAccess = lastRecentUsedServiceEntry.LastAccess,
					Url = lastRecentUsedServiceEntry.Url
				};
			}

			return pLast;
		}

		public string GetLocalizedString(string text)
		{
			var localizedString = Resources.BrowserExtension.ResourceManager.GetString(text, Resources.BrowserExtension.Culture);
			// Falls back to the key itself when no resource exists for it.
			return localizedString ?? text;
		}

		public string GetBreakableLastRecentUsedServiceName(string serviceName)
		{
			if (!string.IsNullOrEmpty(serviceName))
			{
				var breakableServiceNames = PlugIn.DRADEREXSessionProxy.BreakableServiceNames;
				if (breakableServiceNames != null)
				{
					// Looks up a display variant of the name. A null or empty result, a missing
					// table or an empty name returns the input unchanged.
					var breakableService = breakableServiceNames.GetString(serviceName);
					if (!string.IsNullOrEmpty(breakableService))
					{
						return breakableService;
					}
				}
			}

			return serviceName;
		}

		public int UnreadMailsCount
		{
			get { return PlugIn.DRADEREXSessionProxy.GetUnreadMailCount(); }
		}

		public void CloseWindow()
		{
			if (PlugIn.MdiManager.ActiveMdiChildForm != null)
				PlugIn.MdiManager.ActiveMdiChildForm.Close();
		}

		public void ShellEx(string command)
		{
			if (string.IsNullOrEmpty(command))
				return;
			Uri uri;
			// Only absolute http, https or ftp URIs are handed to the shell; anything else,
			// including local paths, returns without starting a process.
			if (!Uri.TryCreate(command, UriKind.Absolute, out uri) ||
				(uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeFtp))
				return;
			var info = new System.Diagnostics.ProcessStartInfo();
			info.FileName = command;
			info.UseShellExecute = true;
			using (var process = new System.Diagnostics.Process())
			{
				process.StartInfo = info;
				process.Start();
			}
		}

		public int SendExternalEvent(string eventname, string parameters)
		{
			try
			{
				// If the parent form does not implement the callback interface, the cast yields
				// null and the call throws. That and any other failure are swallowed and reported
				// as 1.
				var cb = PlugIn.MdiParentForm as DRADEREX.Win32.IAMSSessionCallback;
				var ptr = cb.ProcessExternalEvent(eventname, parameters);
				return ptr.ToInt32();
			}
			catch { }
			return 0x1;
		}

		public int BrowserNavigate(string url, bool forceUseCurrentBrowser)
		{
			try
			{
				// The navigate flag is picked from forceUseCurrentBrowser. The method returns 0
				// when a document comes back, and 1 when it is null or navigation throws.
				var navigateFlags = forceUseCurrentBrowser ?
						BrowserNavigateFlag.OpenNewDocument :
						BrowserNavigateFlag.ShowErrorIfUrlInvalid;
				var document = PlugIn.MdiParentForm.BrowserNavigate(url, navigateFlags);
				return document == null ? 1 : 0;
			}
			catch { }
			return 0x1;
		}

		public string GetParam(string key)
		{
			if (String.IsNullOrEmpty(key))
				return null;

			// Keys are case-insensitive, and only "logo" and "background" are known; others return
			// null. Relative paths are resolved against the backend bin path, so "img\logo.png"
			// under "C:\app\bin" becomes "C:\app\bin\img\logo.png".
			switch (key.ToLowerInvariant())
			{
				case "logo":
					var logo = PlugIn.DRADEREXSessionProxy.Client.GetParam("home", "logo", null);
					if (!string.IsNullOrEmpty(logo) && !Path.IsPathRooted(logo))
					{
						logo = Path.GetFullPath(Path.Combine(PlugIn.DRADEREXSessionProxy.Backend.BinPath, logo));
					}
					return logo;
				case "background":
					var background = PlugIn.DRADEREXSessionProxy.Client.GetParam("home", "background", null);
					if (!string.IsNullOrEmpty(background) && !Path.IsPathRooted(background))
					{
						background = Path.GetFullPath(Path.Combine(PlugIn.DRADEREXSessionProxy.Backend.BinPath, background));
					}
					return background;
			}
			return null;
		}

		public bool CanNavigate(string url)
		{
			try
			{
				if (String.IsNullOrEmpty(url))
					return false;

				// Common protocols answer true at once; otherwise any registered protocol handler
				// plug-in may accept the URL. Empty input or an exception gives false.
				if (_commonProtocols.Any(p => url.StartsWith(p, StringComparison.InvariantCultureIgnoreCase)))
					return true;

				if (PlugIn.GetPlugIns<IDocumentProtocolHandler>().Any(p => p.CanNavigate(url)))
					return true;

				return false;
			}
			catch { }
			return false;
		}

		public bool CanAccess(string url)
		{
			try
			{
				// Uses the first plug-in handler that claims the URL's protocol and falls back to
				// the common handler. Any exception yields false.
				var dph = PlugIn.GetPlugIns<IDocumentProtocolHandler>().
					FirstOrDefault(p => p.CanHandleProtocol(url)) ?? (IDocumentProtocolHandlerBase)PlugIn.CommonDocumentProtocolHandler;

				return dph.CanAccess(url);
			}
			catch { }
			return false;
		}

		public WorkspaceBoundsInfo GetClientBounds()
		{
			return _browser.GetClientBounds();
		}
	}


}
