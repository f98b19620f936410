/*
 * Base for browser child windows that decides, before each navigation, what happens to the URL. It
 * is handed to a protocol handler, allowed, redirected to the other browser kind, opened
 * externally or denied. Subclasses call BeforeNavigate from their browser's navigation event and
 * pass a callback that cancels it. Restore recreates a persisted browser window through the MDI
 * parent, then lets AfterRestore apply the saved floating bounds.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using draderex.Menu.Core.Foundation;

namespace draderex.Menu.Core.Interfaces
{
	public abstract class MdiChildBrowserFormBase : MdiChildFormBase
	{
		public MdiChildBrowserFormBase(IntPtr parentWindow, bool floating) : base(parentWindow, floating)
		{
		}

		public abstract void Navigate(string url);

		/// <summary>
		/// Checks run in a fixed order: protocol handlers, the fixed allow list, access filters,
		/// then legacy redirect filters. A null URL skips all of them, keeps the state Unknown and
		/// is therefore denied.
		/// </summary>
		protected void BeforeNavigate(string rawUrl, string targetFrameName, BrowserLegacyRedirection redirectionMode, bool openDeniedExternal, Action cancelNavigation)
		{
			string url = rawUrl;
			BrowserAccessCredential browserAccessCredential = BrowserAccessCredential.Unknown;
			if (url != null) {
				// The first handler that claims the URL opens it itself, and the browser
				// navigation is cancelled.
				IDocumentProtocolHandler documentProtocolHandler = PlugIn.GetPlugIns<IDocumentProtocolHandler>().FirstOrDefault((IDocumentProtocolHandler p) => p.CanHandleProtocol(url));
				if (documentProtocolHandler != null) {
					documentProtocolHandler.Navigate(url, BrowserNavigateFlag.DefaultOpenAction, IntPtr.Zero);
					cancelNavigation();
					return;
				}
				// draderex: and amsdoc: are allowed only when this browser runs in legacy mode.
				if (redirectionMode == BrowserLegacyRedirection.LegacyBrowser && (url.ToLower().StartsWith("draderex:") || url.ToLower().StartsWith("amsdoc:"))) {
					browserAccessCredential = BrowserAccessCredential.Allowed;
				} else if (url.ToLower().StartsWith("about:")) {
					browserAccessCredential = BrowserAccessCredential.Allowed;
				} else if (url.ToLower().StartsWith("res:")) {
					browserAccessCredential = BrowserAccessCredential.Allowed;
				} else if (url.ToLower().StartsWith("javascript:")) {
					browserAccessCredential = BrowserAccessCredential.Allowed;
				} else if (UrlHelper.UrlEquals(url, PlugIn.MdiParentForm.HomeUrl, true)) {
					browserAccessCredential = BrowserAccessCredential.Allowed;
				} else if (UrlHelper.UrlEquals(url, PlugIn.MdiParentForm.AccessDeniedUrl, true)) {
					browserAccessCredential = BrowserAccessCredential.Allowed;
				} else {
					int queryIndex;
					if ((queryIndex = url.IndexOf('?')) > -1) {
						url = url.Substring(0, queryIndex);
					}
					Uri uri = new Uri(url);
					try {
						// Filters run in ascending Order, and the first result other than Unknown
						// wins. If none decides, the state stays Unknown.
						foreach (IBrowserAccessFilter item in PlugIn.GetPlugIns<IBrowserAccessFilter>().OrderBy((IBrowserAccessFilter baf) => baf.Order)) {
							browserAccessCredential = item.CheckAccessPermission(uri, url);
							if (browserAccessCredential != BrowserAccessCredential.Unknown) {
								Trace.TraceInformation($"BrowserAccessRules: Setting permission state for url '{url}' to '{browserAccessCredential}' due to rule result.");
								break;
							}
						}
					} catch (Exception ex) {
						// A filter exception denies the URL rather than letting it through.
						PlugIn.DiagnosticsManager.LogError(ex);
						browserAccessCredential = BrowserAccessCredential.Denied;
						Trace.TraceInformation($"BrowserAccessRules: Setting permission state for url '{url}' to '{browserAccessCredential}' due to previous errors.");
					}
					// Runs whatever the access result was. A filter naming the current mode ends
					// the check, and Undefined passes on to the next filter. Any other mode opens
					// rawUrl in a new window of the other browser and returns before the denial
					// handling below.
					foreach (IBrowserLegacyRedirectFilter plugIn in PlugIn.GetPlugIns<IBrowserLegacyRedirectFilter>()) {
						BrowserLegacyRedirection browserLegacyRedirection = plugIn.CheckRedirection(uri, url);
						if (browserLegacyRedirection == redirectionMode) {
							break;
						}
						if (browserLegacyRedirection != redirectionMode && browserLegacyRedirection != BrowserLegacyRedirection.Undefined) {
							Trace.TraceInformation("BrowserLegacyRedirection: Navagation to url '" + url + "' redirected to alternate browser.");
							cancelNavigation();
							PlugIn.GetPlugIn<ICommonDocumentProtocolHandler>().Navigate(rawUrl, BrowserNavigateFlag.OpenNewWindow, ParentWindow);
							return;
						}
					}
				}
			}
			// Unknown is treated as denied. The home and access-denied URLs are allowed above, so
			// navigating to AccessDeniedUrl here does not land back in this branch.
			if (browserAccessCredential == BrowserAccessCredential.Denied || browserAccessCredential == BrowserAccessCredential.Unknown) {
				cancelNavigation();
				// While the MDI manager is restoring windows, denied URLs go to the access-denied
				// page instead of starting external processes.
				if (openDeniedExternal && !PlugIn.MdiManager.IsRestoring) {
					Trace.TraceInformation($"BrowserAccessRules: Access to url '{url}' denied due to permission state '{browserAccessCredential}'. Opening in external browser.");
					OpenExternal(rawUrl);
				} else {
					Trace.TraceInformation($"BrowserAccessRules: Access to url '{url}' denied due to permission state '{browserAccessCredential}'.");
					Navigate(PlugIn.MdiParentForm.AccessDeniedUrl);
				}
			} else if ("_draderexOpenBrowserless".Equals(targetFrameName, StringComparison.InvariantCultureIgnoreCase)) {
				cancelNavigation();
				OpenExternal(rawUrl);
			} else if (!CloseDependingForms()) {
				cancelNavigation();
			} else {
				ToolbarsManager.Tools["ViewStop"].Enabled = true;
				// OnBeforeNavigate is raised only for docked windows.
				if (!Floating) {
					OnBeforeNavigate(rawUrl);
				}
			}
		}

		/// <summary>
		/// Opens the URL through the shell's default handler, then queues Close on the message loop
		/// so the window closes after the current event returns. If starting fails, the error is
		/// logged and the window stays open.
		/// </summary>
		protected virtual void OpenExternal(string url)
		{
			try {
				using (Process.Start(new ProcessStartInfo(url) {
					UseShellExecute = true
				})) {
				}
				this.BeginInvoke((Action)base.Close);
			} catch (Exception ex) {
				PlugIn.DiagnosticsManager.LogError(ex);
			}
		}

		/// <summary>
		/// Resolves an alias in the saved Address before beforeRestore sees it. That callback can
		/// edit the info, or return false to skip the window. A floating window is shown but null
		/// is returned, so only docked windows come back to the caller. IsFloating must parse as a
		/// bool, otherwise bool.Parse throws.
		/// </summary>
		public static IMdiChildForm Restore(MdiChildPersistInfo persistInfo, Func<MdiChildPersistInfo, bool> beforeRestore)
		{
			IAddressAliasDirectory plugIn = PlugIn.GetPlugIn<IAddressAliasDirectory>();
			if (plugIn.CanGetAddress(persistInfo["Address"])) {
				persistInfo["Address"] = plugIn.GetAddress(persistInfo["Address"]);
			}
			if (beforeRestore != null && !beforeRestore(persistInfo)) {
				return null;
			}
			IMdiChildForm mdiChildForm = PlugIn.MdiParentForm.BrowserNavigate(persistInfo["Address"], BrowserNavigateFlag.OpenNewWindow | BrowserNavigateFlag.HideNewBrowser);
			if (mdiChildForm is MdiChildBrowserFormBase mdiChildBrowserFormBase) {
				mdiChildBrowserFormBase.AfterRestore(persistInfo);
			}
			if (bool.Parse(persistInfo["IsFloating"])) {
				mdiChildForm.Floating = true;
				mdiChildForm.Show();
				return null;
			}
			mdiChildForm.Show();
			return mdiChildForm;
		}

		/// <summary>
		/// Each of the four Floating entries must hold an integer, since int.Parse throws on a
		/// missing or non-numeric value.
		/// </summary>
		public virtual void AfterRestore(MdiChildPersistInfo persistInfo)
		{
			base.FloatingBounds = new Rectangle(int.Parse(persistInfo["FloatingLeft"]), int.Parse(persistInfo["FloatingTop"]), int.Parse(persistInfo["FloatingWidth"]), int.Parse(persistInfo["FloatingHeight"]));
		}
	}
}
