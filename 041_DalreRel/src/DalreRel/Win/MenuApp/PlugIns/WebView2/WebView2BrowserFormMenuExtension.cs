/*
 * Adds browser developer tools entries to the menu and handles their clicks. Register finds the
 * WebView2 settings provider plug-in and reads the development flag. First throws if no such
 * provider is registered. ExtendMenu adds an auto-open toggle to the Development menu in
 * development mode, or to Tools otherwise, but only when dev tools are enabled. A direct open
 * entry is added only for a WebView2BrowserForm child.
 */
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using System.Linq;

namespace DalreRel.Win.MenuApp.PlugIns.WebView2
{
    public class WebView2BrowserFormMenuExtension : IMenuExtension, IPlugIn, IPlugInManagerRegister
    {
        private const string AutoOpenBrowserDevToolsWindow = "WebView2BrowserForm_AutoOpenBrowserDevToolsWindow";
        private const string OpenBrowserDevToolsWindow = "WebView2BrowserForm_OpenBrowserDevToolsWindow";

        private WebView2BrowserFormSettingsProvider _settingsProvider;

        public void Register(IPlugInManager plugInManager)
        {
            _settingsProvider = PlugIn.GetPlugIns<ISettingsSupported>().OfType<WebView2BrowserFormSettingsProvider>().First();

            _isDevelopment = DRADEREXSessionProxy.Parameters.DevelopmentEnabled;
        }

        /// <summary>
        /// Set only while ExtendMenu creates tools.
        /// </summary>
        private bool _isInExtendMenu;
        private bool _isDevelopment;

        public bool ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            if (_settingsProvider.EnableDevToolsWindow)
            {
                if ((menuName == "Development" && _isDevelopment) || (menuName == "Tools" && !_isDevelopment))
                {
                    try
                    {
                        // The flag is cleared in finally, so a failing tool creation cannot leave
                        // clicks ignored.
                        _isInExtendMenu = true;

                        tools.CreateToolState(AutoOpenBrowserDevToolsWindow, "Auto Open Browser Dev Tools Window",
                            _settingsProvider.AutoOpenDevToolsWindow,
                            1000, false);
                        tools[AutoOpenBrowserDevToolsWindow].IsFirstInGroup = true;

                        if (child is WebView2BrowserForm)
                        {
                            tools.CreateTool(OpenBrowserDevToolsWindow, "Open Browser Dev Tools Window...", 1000, false);
                        }
                    }
                    finally
                    {
                        _isInExtendMenu = false;
                    }
                }
            }
            return true;
        }

        public bool ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            // Any click processed while tools are being created is ignored and reported as true.
            if (_isInExtendMenu)
                return true;
            var browserChild = child as WebView2BrowserForm;

            if (tool != null)
            {
                switch (tool.Key)
                {
                    case AutoOpenBrowserDevToolsWindow:
                        _settingsProvider.AutoOpenDevToolsWindow = !_settingsProvider.AutoOpenDevToolsWindow;
                        // Returns false for the two own keys and true for every other tool.
                        return false;
                    case OpenBrowserDevToolsWindow:
                        browserChild?.OpenBrowserDevToolsWindow();
                        return false;
                }
            }
            return true;
        }
    }
}
