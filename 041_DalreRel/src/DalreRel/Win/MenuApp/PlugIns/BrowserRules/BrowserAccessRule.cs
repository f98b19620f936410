/*
 * Turns a browser access rule's leading '+' into Allow, '-' into Deny and any other first
 * character into Unknown; parsing and matching stay in BrowserRuleBase.
 */
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.PlugIns.BrowserRules
{
	public class BrowserAccessRule : BrowserRuleBase<BrowserAccessCredential>
	{
		protected override BrowserAccessCredential Positive => BrowserAccessCredential.Allow;

		protected override BrowserAccessCredential Negative => BrowserAccessCredential.Deny;

		protected override BrowserAccessCredential Unknown => BrowserAccessCredential.Unknown;
	}
}
