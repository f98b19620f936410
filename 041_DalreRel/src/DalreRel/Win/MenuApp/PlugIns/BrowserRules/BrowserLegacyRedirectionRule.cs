/*
 * Turns a legacy redirection rule's leading '+' into RedirectToLegacyBrowser, '-' into
 * DoNotRedirect and any other first character into Undefined.
 */
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.PlugIns.BrowserRules
{
	public class BrowserLegacyRedirectionRule : BrowserRuleBase<BrowserLegacyRedirection>
	{
		protected override BrowserLegacyRedirection Positive => BrowserLegacyRedirection.RedirectToLegacyBrowser;

		protected override BrowserLegacyRedirection Negative => BrowserLegacyRedirection.DoNotRedirect;

		protected override BrowserLegacyRedirection Unknown => BrowserLegacyRedirection.Undefined;
	}
}
