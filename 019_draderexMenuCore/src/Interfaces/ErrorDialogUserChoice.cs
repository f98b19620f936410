using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Choices offered to the user in the error dialog.
	/// </summary>
	[Flags()]
	public enum ErrorDialogUserChoice
	{
		/// <summary>
		/// Choices combine as bits, for example Ok|Retry is 5; there is no zero value.
		/// </summary>
		Ok = 1,
		Abort = 2,
		Retry = 4,
		Ignore = 8
	}
}
