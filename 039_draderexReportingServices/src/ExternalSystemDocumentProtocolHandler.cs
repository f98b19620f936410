using System;
using System.Diagnostics;
using System.Drawing;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;
using draderex.ReportingServices.Properties;
using DpiHelper = draderex.Menu.Core.Foundation.DpiHelper;
using DraderexUrl = DalreRel.Tools.LinkHelper.DraderexUrl;
using DraderexUrlFormat = DalreRel.Tools.LinkHelper.DraderexUrlFormat;

// ReSharper disable CheckNamespace

namespace draderex.ReportingServices
{
    /// <summary>
    ///     Handler für Berichts-Verknüpfungen, die auf andere Systeme verweisen.
    /// </summary>
    public class ExternalSystemDocumentProtocolHandler : IPlugIn, IDocumentProtocolHandler, IDocumentProtocolHandlerBase, IDocumentProtocolCaptionHandler, IDocumentProtocolCaptionHandlerBase
    {
        private string _baseAddress;
        private Bitmap _shortcutImage;

        public bool CanAccess(string url)
        {
            return CanNavigate(url);
        }

        #region IDocumentProtocolHandler Member

        /// <summary>
        ///     Liefert true, wenn der Protokoll-Handler für eine URL zuständig ist.
        /// </summary>
        /// <param name="url">Eine für diesen Protokoll-Handler gültige URL.</param>
        /// <returns>Gibt true zurück, wenn der Protokoll-Handler für eine URL zuständig ist, anderenfalls false.</returns>
        public bool CanHandleProtocol(string url)
        {
            // The own-system prefix is built on first use and kept, so later changes to the
            // environment aliases are not picked up.
            if (string.IsNullOrEmpty(_baseAddress))
                _baseAddress = DRADEREXSessionProxy.ExpandSystemEnvironment("amsrpt://%BackendAlias%/%ClientAlias%/");
            // A "." host means the current system, so those links are left to another handler.
            if (!string.IsNullOrEmpty(url) && url.StartsWith("amsrpt://./", StringComparison.OrdinalIgnoreCase))
                return false;
            // Environment placeholders are expanded before the check, so a link written with the
            // aliases that resolves to this backend and client matches the base address.
            url = DRADEREXSessionProxy.ExpandSystemEnvironment(url);
            // Handles only amsrpt links that are not under this system's backend/client prefix,
            // meaning links into other systems.
            return (!string.IsNullOrWhiteSpace(url) && url.StartsWith("amsrpt://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith(_baseAddress, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        ///     Liefert true, wenn der Protokoll-Handler für eine URL zuständig ist.
        /// </summary>
        /// <remarks>
        ///     Alias für CanHandleProtocol(string url).
        /// </remarks>
        /// <param name="url">Eine für diesen Protokoll-Handler gültige URL.</param>
        /// <returns>Gibt true zurück, wenn der Protokoll-Handler für eine URL zuständig ist, anderenfalls false.</returns>
        public bool CanNavigate(string url)
        {
            return CanHandleProtocol(url);
        }

        /// <summary>
        ///     Liefert das Shortcut-Icon für eine für diesen Protokoll-Handler gültige URL.
        /// </summary>
        /// <param name="url">Eine für diesen DocumentProtocolHandler gültige URL.</param>
        /// <returns>Das Shortcut-Icon.</returns>
        public Image GetImage(string url)
        {
            // The image is chosen once and cached; later DPI changes are not picked up.
            if (_shortcutImage == null)
                if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                    switch (DpiHelper.GetImagePixelsByScaleFactor(DpiHelper.GetDisplayScaleFactor()))
                    {
                        case DpiHelper.ImagePixelsEnum._16:
                            _shortcutImage = Resources.Dashboard_16;
                            break;
                        case DpiHelper.ImagePixelsEnum._24:
                            _shortcutImage = Resources.Dashboard_24;
                            break;
                        case DpiHelper.ImagePixelsEnum._32:
                            _shortcutImage = Resources.Dashboard_32;
                            break;
                    }
                else
                    _shortcutImage = Resources.DashboardIcon;
            return _shortcutImage;
        }

        /// <summary>
        ///     Öffnet die Ziel-URL über die Shell des Betriebssystems.
        /// </summary>
        /// <param name="url">Die Ziel-Adresse des Dokumentes.</param>
        /// <param name="flags">Ergänzende BrowserNavigateFlag-Flags.</param>
        /// <param name="hwndParent">Das Handle des übergeordneten Fensters.</param>
        /// <returns>Immer null.</returns>
        public IMdiChildForm Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // This check rejects links into the current system before anything starts.
            if (!CanNavigate(url)) throw new InvalidOperationException($"Can not navigate to {url}.");

            try
            {
                // UseShellExecute lets Windows open the amsrpt link with the program registered
                // for that scheme.
                ProcessStartInfo procStartInfo = new ProcessStartInfo
                {
                    FileName = url,
                    Verb = "open",
                    UseShellExecute = true
                };
                Process proc = new Process { StartInfo = procStartInfo };
                proc.Start();
            }
            catch
            {
                // ignored
            }

            return null;
        }

        #endregion

        #region IDocumentProtocolCaptionHandler Member

        /// <summary>
        ///     Liefert die Beschriftung einer Adresse, ergänzt um die Kurzform der URL.
        /// </summary>
        /// <param name="caption">Die Beschriftung.</param>
        /// <param name="url">Die Adresse.</param>
        /// <param name="mode">Definiert die Formatierung.</param>
        /// <returns>Angepasste Beschriftung.</returns>
        public string PrettyPrintAddressCaption(string caption, string url, PrettyPrintMode mode)
        {
            DraderexUrl draderexUrl = DraderexUrl.CreateEx(url);
            // The ForLinks mode leaves out the Dashboard label; every other mode puts it in front
            // of the short URL.
            if (mode == PrettyPrintMode.ForLinks)
                return $"{caption} ({draderexUrl.ToString(DraderexUrlFormat.Backend | DraderexUrlFormat.Client | DraderexUrlFormat.Id)})";
            return $"{caption} ({Resources.Dashboard} / {draderexUrl.ToString(DraderexUrlFormat.Backend | DraderexUrlFormat.Client | DraderexUrlFormat.Id)})";
        }

        #endregion
    }
}
