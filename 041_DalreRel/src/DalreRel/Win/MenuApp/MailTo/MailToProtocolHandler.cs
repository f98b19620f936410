/*
 * Handles "mailto:" links by passing them to the Windows shell, which opens the registered mail
 * client, instead of opening a window inside the application. The access and navigation checks use
 * the same case-insensitive prefix test, and no icon is supplied.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.MailTo
{
    /// <summary>
    /// 
    /// </summary>
    public class MailToProtocolHandler : IDocumentProtocolHandler, IPlugIn
    {
        #region IDocumentProtocolHandler/IDocumentProtocolHandlerBase Member

        /// <summary>
        /// 
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool CanAccess(string url)
        {
            // Null or empty urls are rejected before StartsWith, so "MAILTO:x@y" passes and null
            // returns false without throwing.
            return !string.IsNullOrEmpty(url) && url.StartsWith("mailto:", StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool CanHandleProtocol(string url)
        {
            // Delegates to CanNavigate, so the protocol check and the navigation check always
            // agree.
            return this.CanNavigate(url);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool CanNavigate(string url)
        {
            return !string.IsNullOrEmpty(url) && url.StartsWith("mailto:", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public Image GetImage(string url)
        {
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="url"></param>
        /// <param name="flags"></param>
        /// <param name="hwndParent"></param>
        /// <returns></returns>
        public IMdiChildForm Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // UseShellExecute must be true for the "open" verb to apply; the shell then resolves
            // the mailto: scheme to the default mail handler.
            ProcessStartInfo psi = new ProcessStartInfo(url);
            psi.Verb = "open";
            psi.UseShellExecute = true;
            Process.Start(psi);
            // mailto:* is not handled through MdiChildForms
            return null;
        }

        #endregion
    }
}
