using System;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that support custom authorization or authentization.
	/// </summary>
	public interface IBrowserAccessFilter : IPlugIn
	{
		/// <summary>
		/// Check if the user is permitted to navigate to a site.
		/// </summary>
		/// <param name="uri">Uri of the navigation target.</param>
		/// <param name="rawUrl">raw url of the navigation target.</param>
		/// <returns>Result of the authorization/authentication
		/// <list type="bullet">
		///		<item><term>Unknown</term></item>
		///		<item><term>Allowed</term></item>
		///		<item><term>Denied</term></item>
		///	</list>
		/// </returns>
		BrowserAccessCredential CheckAccessPermission(Uri uri, string rawUrl);

		/// <summary>	
		/// Specifies the precedence of evaluation. [0-999] is used for internal or standard implementations.
		/// Custom implementations should use values in [1000-9999].
		/// </summary>
		int Order
		{
			// Lower values are evaluated first; 0 to 999 is reserved for built-in filters and
			// custom filters use 1000 to 9999.
			get;
		}
	}
}
