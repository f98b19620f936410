using System;
using DRADEREX.Win32;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Browser
{
    /// <summary>
    /// Creates the shell's own browser window for the common document protocol.
    /// </summary>
    public class BrowserFormFactory : ICommonDocumentBrowserFactory
    {
        public IMdiChildBrowserForm CreateBrowser(IAMSSession draderexSession, IntPtr parentWindow, bool floating)
        {
            return new BrowserForm(draderexSession, parentWindow, floating);
        }
    }
}
