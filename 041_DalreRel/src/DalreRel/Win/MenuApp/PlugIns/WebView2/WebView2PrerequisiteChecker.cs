/*
 * Checks at plug-in registration whether the WebView2 runtime is installed, but only when the
 * BROWSER_ENABLE_NEW_BROWSER configuration parameter is true. If no runtime version is found, it
 * shows a warning and unregisters itself, the WebView2 factory, and the WebView2 menu extension,
 * protocol handler, restore manager, settings provider and legacy redirect filter. Each plug-in is
 * located through the plug-in manager lookups by its exact type.
 */
using Microsoft.Web.WebView2.Core;
using System.Linq;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.PlugIns.WebView2
{
    /// <summary>
    /// 预先检查WebView2运行时环境是否有安装
    /// </summary>
    public class WebView2PrerequisiteChecker : IPlugIn, IPlugInManagerRegister
    {
        public void Register(IPlugInManager plugInManager)
        {
            // 是否启用新浏览器
            var enbaleNewBrowserParam = PlugIn.DRADEREXSessionProxy.GetConfigParamBool("", "BROWSER_ENABLE_NEW_BROWSER", false);
            // The parameter defaults to false, so when it is not configured the runtime is not
            // checked and nothing is removed.
            if (enbaleNewBrowserParam)
            {
                string runtimeVersion = null;
                try
                {
                    // A missing runtime can surface either as this exception or as an empty
                    // result; both end in the same warning path below.
                    runtimeVersion = CoreWebView2Environment.GetAvailableBrowserVersionString();
                }
                catch (WebView2RuntimeNotFoundException) { }

                if (string.IsNullOrEmpty(runtimeVersion))
                {
                    System.Windows.MessageBox.Show(Properties.Resources.WebView2NotFound, Properties.Resources.Error, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    this._UnregisterWebView2PlugIns();
                }
            }
        }

        /// <summary>
        /// 移除WebView2浏览器窗口相关的插件
        /// </summary>
        private void _UnregisterWebView2PlugIns()
        {
            var plugInManager = draderex.Menu.Core.Foundation.PlugIn.GetPlugIn<draderex.Menu.Core.Interfaces.IPlugInManager>();

            plugInManager.UnregisterPlugIn(this);
            // The "as" cast yields null when another factory is registered, so a non-WebView2
            // common factory is never passed in.
            plugInManager.UnregisterPlugIn(PlugIn.GetPlugIn<draderex.Menu.Core.Interfaces.ICommonDocumentBrowserFactory>() as WebView2BrowserFormFactory);
            plugInManager.UnregisterPlugIn((IPlugIn)PlugIn.GetPlugIns<IMenuExtension>().FirstOrDefault(p => p.GetType() == typeof(WebView2BrowserFormMenuExtension)));
            // The comparison uses GetType equality, so only instances of exactly this class match,
            // not subclasses.
            plugInManager.UnregisterPlugIn((IPlugIn)PlugIn.GetPlugIns<IDocumentProtocolHandler>().FirstOrDefault(p => p.GetType() == typeof(WebView2BrowserFormProtocolHandler)));
            plugInManager.UnregisterPlugIn((IPlugIn)PlugIn.GetPlugIns<IMdiChildFormRestoreManager>().FirstOrDefault(p => p.GetType() == typeof(WebView2BrowserFormRestoreManager)));
            plugInManager.UnregisterPlugIn((IPlugIn)PlugIn.GetPlugIns<ISettingsSupported>().FirstOrDefault(p => p.GetType() == typeof(WebView2BrowserFormSettingsProvider)));
            plugInManager.UnregisterPlugIn((IPlugIn)PlugIn.GetPlugIns<IBrowserLegacyRedirectFilter>().FirstOrDefault(p => p.GetType() == typeof(BrowserRules.BrowserLegacyRedirectFilter)));
        }
    }
}
