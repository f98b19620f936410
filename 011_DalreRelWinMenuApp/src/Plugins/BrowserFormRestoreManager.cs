/*
 * Restores and vets persisted browser forms. Restore only accepts info whose type name is
 * BrowserForm's full name and returns null otherwise, and CanStore marks forms showing a
 * recognized DRADEREX link as never storable.
 */
using DalreRel.Win.MenuApp.Browser;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Plugins
{
	public class BrowserFormRestoreManager : IMdiChildFormRestoreManager, IPlugIn, IBrowserFormStoreHandler
	{
		IMdiChildForm IMdiChildFormRestoreManager.Restore(MdiChildPersistInfo persistInfo)
		{
			if (persistInfo == null || persistInfo.Type != typeof(BrowserForm).FullName)
				return null;

			return BrowserForm.Restore(persistInfo);
		}

		BrowserFormStoreState IBrowserFormStoreHandler.CanStore(IMdiChildBrowserForm browser)
		{
			if (browser != null && DRADEREXHelper.IsDRADEREXLink(browser.Address))
				return BrowserFormStoreState.Never;

			return BrowserFormStoreState.DontCare;
		}
	}
}
