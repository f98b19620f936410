/*
 * Routes http, https and ftp addresses to WebView2 browser windows, but only while some other
 * factory is the registered common document browser factory. CanAccess and CanNavigate both return
 * whatever CanHandleProtocol decides. Navigate creates a non-floating WebView2BrowserForm under
 * the given parent handle, shows it unless the flags say otherwise, and then loads the address.
 * The attribute lists the WebView2 plug-ins this handler is created with, and the prerequisite
 * checker removes most of the same set by type.
 */
using System;
using System.Windows.Forms;

using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;
using System.Drawing;

namespace DalreRel.Win.MenuApp.PlugIns.WebView2
{
    /// <summary>
    /// WebView2浏览器窗口协议处理器
    /// </summary>
    [PlugInCreateDepending(typeof(WebView2PrerequisiteChecker), typeof(WebView2BrowserFormRestoreManager), 
                            typeof(WebView2BrowserFormSettingsProvider), typeof(WebView2BrowserFormMenuExtension),
                            typeof(BrowserRules.BrowserLegacyRedirectFilter))]
    public class WebView2BrowserFormProtocolHandler : IDocumentProtocolHandler
    {
        #region IDocumentProtocolHandler Members

        /// <summary>
        /// 是否可访问
        /// </summary>
        /// <param name="url">某个地址</param>
        /// <returns>true表示可以访问; false表示不可以</returns>
        public bool CanAccess(string url)
        {
            return this.CanHandleProtocol(url);
        }

        /// <summary>
        /// 是否可处理这个协议
        /// </summary>
        /// <param name="url">URI</param>
        /// <returns>true/false</returns>
        public bool CanHandleProtocol(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            if (PlugIn.GetPlugIn<ICommonDocumentBrowserFactory>() is WebView2BrowserFormFactory)
                return false;
            if (url.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase) ||
                url.StartsWith("http:", StringComparison.InvariantCultureIgnoreCase) ||
                url.StartsWith("ftp:", StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// 是否可以导航
        /// </summary>
        /// <param name="url">某个地址</param>
        /// <returns>true表示可以导航; false/表示不可以</returns>
        public bool CanNavigate(string url)
        {
            return this.CanHandleProtocol(url);
        }

        /// <summary>
        /// 得到一个Image用于表示当前的导航地址
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns>一个Image对象</returns>
        public Image GetImage(string url)
        {
            // The url argument is not consulted; every address gets image index 2 of the tool
            // window image list.
            return PlugIn.ToolWindowManager.ImageList.Images[2];
        }

        #region --navigate()--
        /// <summary>
        /// 导航到某个地址
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="flags">导航时所使用的创建标识</param>
        /// <param name="hwndParent">父窗口的句柄</param>
        /// <returns>IMdiChildForm接口，窗口本身</returns>
        public IMdiChildForm Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // The form is always non-floating, so hwndParent is used as its parent rather than its
            // owner.
            WebView2BrowserForm target = new WebView2BrowserForm(hwndParent, false);
            // With DoNotAppearInMenuHistory set, the form is not shown here, yet it still
            // navigates and is returned to the caller.
            if ((flags & BrowserNavigateFlag.DoNotAppearInMenuHistory) == 0)
                target.Show();
            // 导航
            target.Navigate(url);
            return target;
        }
        #endregion
        #endregion
    }
}
