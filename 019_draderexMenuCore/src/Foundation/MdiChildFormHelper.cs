/*
 * Walks up the ParentBrowser chain from a form until one has ParentBrowserControlled false and
 * returns it; a null form or a null parent along the way ends the walk with null.
 */
using draderex.Menu.Core.Interfaces;

namespace draderex.Menu.Core.Foundation
{
    public static class MdiChildFormHelper
    {
        #region Methods
        public static IMdiChildForm GetSelfOrManagingParent(IMdiChildForm browser)
        {
            if (browser != null)
            {
                if (!browser.ParentBrowserControlled)
                {
                    return browser;
                }

                return GetSelfOrManagingParent(browser.ParentBrowser);
            }
            return null;
        }
        #endregion
    }
}
