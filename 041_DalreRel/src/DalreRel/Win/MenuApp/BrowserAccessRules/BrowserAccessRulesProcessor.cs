/*
 * Feeds the BROWSER_ACCESS_RULES config param to the shared rule-processing base class and exposes
 * its rule check as a browser access filter. CheckRules in the base turns a URI and its raw URL
 * into a BrowserAccessCredential, and DefaultResult gives the base None as its default.
 */
using System;

using DalreRel.Win.MenuApp.PlugIns.BrowserRules;

using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.BrowserAccessRules
{
    /// <summary>
    /// Processes the contents of the BROWSER_ACCESS_RULES config param.
    /// </summary>
    public class BrowserAccessRulesProcessor : BrowserRulesProcessorBase<BrowserAccessRule, BrowserAccessCredential>, IBrowserAccessFilter
    {
        #region BrowserRulesProcessorBase Overrides

        protected override string TracePrefix
        {
            get { return "BrowserAccessRules"; }
        }

        protected override BrowserAccessCredential DefaultResult
        {
            get { return BrowserAccessCredential.None; }
        }

        protected override string[] GetConfigParams()
        {
            // The rule lines are read from the session proxy on every call the base makes to this
            // method.
            return DRADEREXSessionProxy.GetConfigParamArray("", "BROWSER_ACCESS_RULES", "+*");
        }

        #endregion BrowserRulesProcessorBase Overrides

        #region IBrowserAccessFilter Implementation

        BrowserAccessCredential IBrowserAccessFilter.CheckAccessPermission(Uri uri, string rawUrl)
        {
            return CheckRules(uri, rawUrl);
        }

        int IBrowserAccessFilter.Order
        {
            // int.MaxValue is the highest Order value any filter can report.
            get { return int.MaxValue; }
        }

        #endregion IBrowserAccessFilter Implementation
    }
}
