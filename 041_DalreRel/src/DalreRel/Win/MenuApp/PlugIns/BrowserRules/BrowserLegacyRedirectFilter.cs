/*
 * Decides whether a navigated URL goes to the legacy browser, using rules from the
 * BROWSER_LEGACY_REDIRECT_RULES configuration array and answering Undefined when none matches.
 */
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;
using static syneNor.Win32.Interop.Mpr;
using System;

namespace DalreRel.Win.MenuApp.PlugIns.BrowserRules
{
	public class BrowserLegacyRedirectFilter : BrowserRulesProcessorBase<BrowserLegacyRedirectionRule, BrowserLegacyRedirection>, IBrowserLegacyRedirectFilter, IPlugIn
	{
		protected override string TracePrefix => "BrowserLegacyRedirection";

		protected override BrowserLegacyRedirection DefaultResult => BrowserLegacyRedirection.Undefined;

		protected override string[] GetConfigParams()
		{
			// A null array from configuration becomes an empty one, so no rules load and every
			// check yields Undefined instead of failing.
			return DRADEREXSessionProxy.GetConfigParamArray("", "BROWSER_LEGACY_REDIRECT_RULES", "") ?? new string[0];
		}

		public BrowserLegacyRedirection CheckRedirection(Uri uri, string rawUrl)
		{
			return CheckRules(uri, rawUrl);
		}
	}
}
