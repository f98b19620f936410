/*
 * Supplies the menu's common document browser factory by building a WebView2BrowserForm from the
 * given parent window handle and floating flag. The protocol handler and the prerequisite checker
 * both test whether the registered factory is this exact type.
 */
using System;
using System.Windows.Forms;

using draderex.Menu.Core.Interfaces;
using DRADEREX.Win32;

namespace DalreRel.Win.MenuApp.PlugIns.WebView2
{
    /// <summary>
    /// 创建WebView2浏览器窗口
    /// </summary>
    public class WebView2BrowserFormFactory : ICommonDocumentBrowserFactory
    {
        #region ICommonDocumentBrowserFactory Members

        /// <summary>
        /// 创建一个WebView2浏览器窗口
        /// </summary>
        /// <param name="draderexSession">AMS安全会话</param>
        /// <param name="parentWindow">父窗口，可以是该浏览器窗口的Owner或者Parent</param>
        /// <param name="floating">是否是悬浮，如果悬浮则parentWindow为该浏览器窗口的Owner</param>
        /// <returns>一个浏览器窗口IMdiChildForm接口，IMdiChildForm用于和菜单进行集成交互</returns>
        public IMdiChildBrowserForm CreateBrowser(IAMSSession draderexSession, IntPtr parentWindow, bool floating)
        {
            // A new form is built on every call and nothing is cached, so each caller gets its own
            // window; the session argument is not passed on.
            return new WebView2BrowserForm(parentWindow, floating);
        }
        #endregion
    }
}
