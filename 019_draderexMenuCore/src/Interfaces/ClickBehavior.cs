/*
 * Three click request kinds, 0 to 2, numbered like OpenNewWindow and UseCurrentWindow in
 * BrowserNavigateFlag; the other names are aliases.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Request type for navigation targets.
	/// </summary>
	public enum ClickBehavior
	{
		Undefined = 0,
		OpenNewWindow = 1,
		UseCurrentWindow = 2,
		None = Undefined,
		Default = Undefined,
		OpenInNewWindow = OpenNewWindow,
		ShowPreview = OpenNewWindow,
		OpenWindow = OpenNewWindow,
		OpenInCurrentWindow = UseCurrentWindow,
		OpenDoc = UseCurrentWindow,
		OpenDocument = UseCurrentWindow
	}
}
