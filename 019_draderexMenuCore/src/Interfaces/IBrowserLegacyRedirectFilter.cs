using System;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that support redirecting between legacy browser and new browser.
	/// </summary>
	public interface IBrowserLegacyRedirectFilter : IPlugIn
	{
		/// <summary>
		/// Check if draderex should redirect the destination to the legacy browser or to the new browser.
		/// </summary>
		/// <param name="uri">Uri of the navigation target.</param>
		/// <param name="rawUrl">raw url of the navigation target.</param>
		/// <returns>Result of the redirection check
		/// <list type="bullet">
		///		<item><term>Unknown</term></item>
		///		<item><term>LegacyBrowser</term></item>
		///		<item><term>NewBrowser</term></item>
		///	</list>
		/// </returns>
		BrowserLegacyRedirection CheckRedirection(Uri uri, string rawUrl);
	}
}
