#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Level of an error shown in the error dialog.
	/// </summary>
	public enum ErrorDialogLevel
	{
		/// <summary>
		/// Levels are ordered by severity, so a numeric comparison ranks them.
		/// </summary>
		Information = 0,
		Warning = 1,
		Error = 2,
		FatalError = 3
	}
}
