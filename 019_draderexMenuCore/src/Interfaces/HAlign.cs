/*
 * Horizontal alignment; zero is Default, so an uninitialized field reads as Default, not Left.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Horizontal alignment.
	/// </summary>
	public enum HAlign
	{
		Default = 0,
		Left = 1,
		Center = 2,
		Right = 3
	}
}
