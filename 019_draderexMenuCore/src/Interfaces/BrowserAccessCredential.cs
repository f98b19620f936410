#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Result of an access permission check.
	/// </summary>
	public enum BrowserAccessCredential
	{
		/// <summary>
		/// Unknown means this filter has no opinion on the target.
		/// </summary>
		Unknown = 0,
		Allowed = 1,
		Denied = 2,
		None = Unknown,
		Inherited = Unknown,
		Defer = Unknown,
		Allow = Allowed,
		FullAccess = Allowed,
		Deny = Denied
	}
}
