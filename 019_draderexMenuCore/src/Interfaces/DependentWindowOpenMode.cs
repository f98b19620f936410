/*
 * Flags for how a dependent window opens; Floating is zero, so it means no bits are set and
 * HasFlag(Floating) is always true.
 */
using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Specifies how a dependent window is opened.
	/// </summary>
	[Flags()]
	public enum DependentWindowOpenMode
	{
		Floating = 0,
		Docked = 1,
		Horizontal = 2,
		Vertical = 4,
		/// <summary>
		/// Combined values: Docked | Horizontal is 3, and Docked | Vertical is 5.
		/// </summary>
		DockedHorizontal = 3,
		DockedVertical = 5,
		Automatic = Floating,
		ShowTabbed = Docked,
		OpenFormsInCurrentTabGroup = Docked,
		DockedAtRight = Horizontal,
		DockedNewTabGroupHorizontal = DockedHorizontal,
		OpenFormsInNewTabGroup = DockedHorizontal,
		DockedNewTabGroupVertical = DockedVertical,
		OpenFormsDocked = DockedVertical
	}
}
