using DalreRel.Tools.LinkHelper;
using DRADEREX.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace DalreRel.Win.MenuApp.Plugins
{
    /// <summary>
    /// CanAccess and CanNavigate both forward to CanHandleProtocol, so all three give the same
    /// answer for a URL.
    /// </summary>
    class DRADEREXExternalDocumentProtocolHandler : draderex.Menu.Core.Interfaces.IDocumentProtocolHandler, draderex.Menu.Core.Interfaces.IDocumentProtocolCaptionHandler
    {
        #region IDocumentProtocolHandler Members

        public bool CanAccess(string url)
        {
            return CanNavigate(url);
        }

        public bool CanHandleProtocol(string url)
        {
            // An existing local file or folder is no link, though DraderexUrl reads a colon-less "/a/b/c" as backend a, client b.
            if (string.IsNullOrWhiteSpace(url) || url.StartsWith("draderex://./", StringComparison.OrdinalIgnoreCase)
                || System.IO.File.Exists(url) || System.IO.Directory.Exists(url))
                return false;
            var uri = DraderexUrl.Create(url);
            // Only system-qualified URLs can pass; every other form reaches the final false.
            if (uri.IsSystemQualified)
            {
                // some other plugin wants it
                if (draderex.Menu.Core.Foundation.PlugIn.GetPlugIns<draderex.Menu.Core.Interfaces.IDocumentProtocolHandler>()
                        .Where(p => p != (draderex.Menu.Core.Interfaces.IDocumentProtocolHandler)this)
                        .Any(p => p.CanHandleProtocol(url)))
                    return false;
                // it points to another backend or client
                if (!draderex.Menu.Core.Foundation.PlugIn.DRADEREXSessionProxy.Backend.Alias
                        .Equals(uri.BackendAlias, StringComparison.InvariantCultureIgnoreCase)
                    || (uri.ClientId == 0
                            ? !draderex.Menu.Core.Foundation.PlugIn.DRADEREXSessionProxy.Client.Alias
                                .Equals(uri.ClientAlias, StringComparison.InvariantCultureIgnoreCase)
                            : draderex.Menu.Core.Foundation.PlugIn.DRADEREXSessionProxy.Client.Id != uri.ClientId))
                    return true;
            }
            return false;
        }

        public bool CanNavigate(string url)
        {
            return CanHandleProtocol(url);
        }

        public draderex.Menu.Core.Interfaces.IMdiChildForm Navigate(string url, draderex.Menu.Core.Interfaces.BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // Callers should check CanNavigate first, since a rejected URL throws here.
            if (!CanNavigate(url))
                throw new InvalidOperationException($"Can not navigate to {url}.");

            try
            {
                // The shell opens the URL with the "open" verb, so whatever program is registered
                // for its scheme starts. Start failures are swallowed, and null is returned in
                // every case because no child window is made.
                Process process = new Process();
                var si = new ProcessStartInfo();
                si.FileName = url;
                si.Verb = "open";
                si.UseShellExecute = true;
                process.StartInfo = si;
                process.Start();
            }
            catch { }
            return null;
        }

        public Image GetImage(string url)
        {
            return Properties.Resources.Tree_DRADEREX;
        }

        public string PrettyPrintAddressCaption(string caption, string url, draderex.Menu.Core.Interfaces.PrettyPrintMode mode)
        {
            var uri = DraderexUrl.Create(url);
            // OnlyCaption gives "caption (plainUrl)". Any other mode also puts the service first:
            // "caption (service / plainUrl)".
            if (mode == draderex.Menu.Core.Interfaces.PrettyPrintMode.OnlyCaption)
                return $"{caption} ({uri.ToString(DraderexUrlFormat.PlainUrl)})";
            else
                return $"{caption} ({uri.Service} / {uri.ToString(DraderexUrlFormat.PlainUrl)})";
        }

        #endregion
    }

    class DRADEREXHelpProtocolHandler : draderex.Menu.Core.Interfaces.IDocumentProtocolHandler
    {
        /// <summary>
        /// Session that receives the help calls made from Navigate.
        /// </summary>
        private DRADEREX.Win32.IAMSSession _draderexSession;
        /// <summary>
        /// Icon built on the first GetImage call and returned on later calls.
        /// </summary>
        private Bitmap _image;

        public DRADEREXHelpProtocolHandler(DRADEREX.Win32.IAMSSession draderexSession)
        {
            this._draderexSession = draderexSession;
        }

        public bool CanAccess(string url)
        {
            return CanHandleProtocol(url);
        }

        public bool CanHandleProtocol(string url)
        {
            return url != null && url.StartsWith("amshelp://", StringComparison.OrdinalIgnoreCase);
        }

        public bool CanNavigate(string url)
        {
            return CanHandleProtocol(url);
        }

        public Image GetImage(string url)
        {
            if (_image == null)
            {
                // From session version 9.5.0, a help icon is chosen to fit the display's scale. If
                // the pixel size matches none of the three cases, _image stays null and the next
                // call tries again.
                if (draderex.Menu.Core.Foundation.PlugIn.DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                {
                    var factor = draderex.Menu.Core.Foundation.DpiHelper.GetDisplayScaleFactor(IntPtr.Zero);
                    switch (draderex.Menu.Core.Foundation.DpiHelper.GetImagePixelsByScaleFactor(factor))
                    {
                        case draderex.Menu.Core.Foundation.DpiHelper.ImagePixelsEnum.Pixels16:
                            _image = Properties.Resources.Help_16;
                            break;
                        case draderex.Menu.Core.Foundation.DpiHelper.ImagePixelsEnum.Pixels24:
                            _image = Properties.Resources.Help_24;
                            break;
                        case draderex.Menu.Core.Foundation.DpiHelper.ImagePixelsEnum.Pixels32:
                            _image = Properties.Resources.Help_32;
                            break;
                    }
                }
                else
                {
                    // Clone gives a separate bitmap for MakeTransparent to change. Magenta pixels
                    // become transparent.
                    _image = (Bitmap)Properties.Resources.Tree_Help.Clone();
                    _image.MakeTransparent(Color.Magenta);
                }
            }
            return _image;
        }

        public draderex.Menu.Core.Interfaces.IMdiChildForm Navigate(string url, draderex.Menu.Core.Interfaces.BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            if (CanHandleProtocol(url))
            {
                url = url.Substring(10);
                var parms = url.Split(new char[] { '?' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parms.Length == 2 && string.Equals(parms[0], "link", StringComparison.OrdinalIgnoreCase))
                {
                    // Takes the first '&'-separated part that starts with "path=" and splits it
                    // only at its first '=', so a value containing '=' stays whole. "path=" with
                    // an empty value gives a single element, and then nothing is shown.
                    parms = parms[1].Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(part => part.StartsWith("path=", StringComparison.InvariantCultureIgnoreCase))
                    .Select(part => part.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries))
                    .FirstOrDefault();
                    if (parms != null && parms.Length == 2)
                    {
                        _draderexSession.ShowHelpURL(hwndParent, parms[1]);
                    }
                }
                else if (parms.Length > 0 && string.Equals(parms[0], "about", StringComparison.OrdinalIgnoreCase))
                {
                    // "about" opens a modal about dialog, with or without a query.
                    var dlg = new AboutDialog();
                    dlg.ShowDialog();
                }
                else if (parms.Length == 0 || string.Equals(parms[0], "contents", StringComparison.OrdinalIgnoreCase))
                {
                    _draderexSession.ShowHelpContents(hwndParent);
                }
            }
            return null;
        }
    }

    class AMSpp32SessionFactory : draderex.Menu.Core.Interfaces.ISessionFactory
    {
        /// <summary>
        /// Shared by all callers of Initialize.
        /// </summary>
        private static draderex.Menu.Core.Interfaces.ISessionFactory _current;
        private DRADEREX.Win32.IAMSSession _session;
        private draderex.Menu.Core.Interfaces.IAMSSessionProxy _sessionProxy;
        private draderex.Menu.Core.Interfaces.IMenuProvider _menuProvider;

        public static draderex.Menu.Core.Interfaces.ISessionFactory Initialize()
        {
            // Created on the first call only; later calls return the same factory.
            if (_current == null)
                _current = new AMSpp32SessionFactory();
            return _current;
        }

        public DRADEREX.Win32.IAMSSession CreateSession()
        {
            // One session per factory. Later calls return the same object.
            if (_session == null)
                _session = new DRADEREX.Win32.DRADEREXSession();
            return _session;
        }

        public draderex.Menu.Core.Interfaces.IAMSSessionProxy CreateSessionProxy(draderex.Menu.Core.Interfaces.IAMSSessionParameters sessionParameters)
        {
            // Once a proxy exists, sessionParameters from later calls are ignored.
            if (_sessionProxy == null)
                _sessionProxy = new DRADEREXSessionProxy(_session, sessionParameters);
            return _sessionProxy;
        }

        public draderex.Menu.Core.Interfaces.IMenuProvider CreateMenuProvider(draderex.Menu.Core.Interfaces.IToolbarsManager toolbarsManager)
        {
            // Only the toolbarsManager from the first call is used. Later calls return the cached
            // provider.
            if (_menuProvider == null)
                _menuProvider = new MenuProvider(_session, toolbarsManager);
            return _menuProvider;
        }
    }
}
