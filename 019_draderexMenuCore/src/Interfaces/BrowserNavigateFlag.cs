/*
 * Flags for a navigation request: the open mode sits in the low ten bits, and the parameter flags
 * start at 1024.
 */
using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Options for a navigation request.
	/// </summary>
	[Flags()]
	public enum BrowserNavigateFlag
	{
		Undefined = 0,
		/// <summary>
		/// Masking example: OpenNewWindow | HideMenu is 8193; ANDed with OpenModeMask it gives 1,
		/// and ANDed with OpenParametersMask it gives 8192.
		/// </summary>
		OpenModeMask = 0x3FF,
		OpenParametersMask = ~0x3FF,
		OpenNewWindow = 1,
		UseCurrentWindow = 2,
		DefaultOpenAction = 4,
		AlternativeOpenAction = 8,
		HideNewBrowser = 1024,
		AlwaysFloating = 2048,
		NoUserResize = 4096,
		HideMenu = 8192,
		DoForceNavigation = 16384,
		OpenInactive = 32768,
		ShowErrorIfUrlInvalid = 65536,
		navProtocolDraderex = 131072,
		ForceForeground = 262144,
		DoNotAppearInMenuHistory = 524288,
		NavigateFlagsMask = OpenModeMask,
		/// <summary>
		/// These aliases reuse the values above, so NewTab and Reload compare equal to
		/// OpenNewWindow and UseCurrentWindow.
		/// </summary>
		None = Undefined,
		NewWindow = OpenNewWindow,
		NewTab = OpenNewWindow,
		NewForegroundTab = OpenNewWindow,
		OpenNewDocument = OpenNewWindow,
		UseNewBrowser = OpenNewWindow,
		NoNewWindow = UseCurrentWindow,
		CurrentWindow = UseCurrentWindow,
		UseCurrentBrowser = UseCurrentWindow,
		MainWindow = UseCurrentWindow,
		Replace = UseCurrentWindow,
		Reload = UseCurrentWindow,
		LoadLocationInCurrentView = UseCurrentWindow
	}
}
