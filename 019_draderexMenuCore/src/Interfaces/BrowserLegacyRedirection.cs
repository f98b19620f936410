#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Result of the check which browser a navigation target is redirected to.
	/// </summary>
	public enum BrowserLegacyRedirection
	{
		/// <summary>
		/// Unknown means this filter makes no decision for the target.
		/// </summary>
		Unknown = 0,
		LegacyBrowser = 1,
		NewBrowser = 2,
		Undefined = Unknown,
		NotApplicable = Unknown,
		None = Unknown,
		Yes = LegacyBrowser,
		RedirectToLegacyBrowser = LegacyBrowser,
		Allowed = LegacyBrowser,
		No = NewBrowser,
		DoNotRedirect = NewBrowser,
		Ok = NewBrowser
	}
}
