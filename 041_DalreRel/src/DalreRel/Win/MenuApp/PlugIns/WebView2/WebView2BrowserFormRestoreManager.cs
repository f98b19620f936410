/*
 * Restores a persisted child form only when its stored type name exactly matches
 * WebView2BrowserForm, and returns null otherwise. Browsers with a non-empty address report
 * NotSavedAddWarning; all other browsers report NotSaved.
 */
using draderex.Menu.Core.Interfaces;
using System;

namespace DalreRel.Win.MenuApp.PlugIns.WebView2
{
    public class WebView2BrowserFormRestoreManager : IMdiChildFormRestoreManager, IPlugIn, IBrowserFormStoreHandler
    {
        IMdiChildForm IMdiChildFormRestoreManager.Restore(MdiChildPersistInfo persistInfo)
        {
            if (persistInfo == null || persistInfo.Type != typeof(WebView2BrowserForm).FullName)
                return null;

            return WebView2BrowserForm.Restore(persistInfo);
        }

        BrowserFormStoreState IBrowserFormStoreHandler.CanStore(IMdiChildBrowserForm browser)
        {
            if (browser != null && !String.IsNullOrEmpty(browser.Address))
                return BrowserFormStoreState.NotSavedAddWarning;

            return BrowserFormStoreState.NotSaved;
        }
    }
}
