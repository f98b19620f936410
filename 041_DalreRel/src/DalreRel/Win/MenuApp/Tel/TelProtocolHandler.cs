using System;
using System.Diagnostics;

using draderex.Menu.Core.Interfaces;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp.Tel
{
    /// <summary>
    /// Implements the MenuApp tel protocol handler, which sends a tel: URL to the desktop.
    /// </summary>
    /// <remarks>
    /// The MenuApp configuration file should map the tel range of URL space in the
    /// configured range of URL patterns in the Url/PlugIns/HyperLinkProcessors
    /// config params:
    /// e.g.: <range start="tel:" startInclude="true" end="tel:^" endInclude="false"/>
    /// </remarks>
    public class TelProtocolHandler : IDocumentProtocolHandler
    {
        #region IDocumentProtocolHandlerBase Members

        /// <summary>
        /// CanAccess, CanHandleProtocol and CanNavigate use the same test: a non-null URL that
        /// starts with "tel:" in any letter case.
        /// </summary>
        public bool CanAccess(string url)
        {
            return !string.IsNullOrEmpty(url) && url.StartsWith("tel:", StringComparison.InvariantCultureIgnoreCase);
        }

        public bool CanHandleProtocol(string url)
        {
            return !string.IsNullOrEmpty(url) && url.StartsWith("tel:", StringComparison.InvariantCultureIgnoreCase);
        }

        public bool CanNavigate(string url)
        {
            return !string.IsNullOrEmpty(url) && url.StartsWith("tel:", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// No icon is supplied for tel: links.
        /// </summary>
        public System.Drawing.Image GetImage(string url)
        {
            return null;
        }

        /// <summary>
        /// Sends the tel: URL to the desktop.
        /// </summary>
        /// <param name="url">The URL to navigate to.</param>
        /// <param name="flags">The navigation flags.</param>
        /// <param name="hwndParent">The window handle of the parent to create the Mdi child window.</param>
        /// <returns>Always null, as no Mdi child window is created.</returns>
        public IMdiChildForm Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // Send the tel: URL to the desktop
            var startInfo = new ProcessStartInfo(url);
            // UseShellExecute is required for the shell to pick the application registered for the
            // tel: scheme; without it the URL would be treated as a file to run.
            startInfo.Verb = "open";
            startInfo.UseShellExecute = true;
            // An exception from Process.Start, for example when no application handles tel:, is
            // not caught here and reaches the caller.
            Process.Start(startInfo);

            // We didn't create an Mdi child
            return null;
        }

        #endregion IDocumentProtocolHandlerBase Members
    }
}
