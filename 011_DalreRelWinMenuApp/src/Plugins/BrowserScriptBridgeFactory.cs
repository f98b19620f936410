/*
 * Plug-in factory that builds a new BrowserScriptBridge, bound to the given child form, on each
 * call.
 */
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Plugins
{
	internal class BrowserScriptBridgeFactory : IBrowserScriptBridgeFactory, IPlugIn
	{
		public object CreateBrowserScriptBridge(IMdiChildForm child)
		{
			return new BrowserScriptBridge(child);
		}
	}
}
