#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Result of the check how a page can be refreshed.
	/// </summary>
	public enum BrowserRefreshState
	{
		/// <summary>
		/// Unknown means this processor makes no decision for the page.
		/// </summary>
		Unknown = 0,
		CanRefresh = 1,
		MustNavigate = 2,
		None = Unknown,
		Default = Unknown,
		Document = MustNavigate,
		Custom = MustNavigate
	}
}
