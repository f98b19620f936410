using System;

namespace draderex.Menu.Core.Foundation
{
	/// <summary>
	/// Specifies drop lines positions relative to a node in a <b>Infragistics.Win.UltraWinTree.UltraTree</b> control.
	/// </summary>
	[Flags()]
	public enum DropLinePositions
	{
		/// <summary>
		/// No drop lines are displayed.
		/// </summary>
		None = 0, // no drop lines should be displayed
		/// <summary>
		/// A drop line is displayed on the node.
		/// </summary>
		OnNode = 1, // display a dropline on the node with respect to the NodeControlCenter
		/// <summary>
		/// A drop line is displayed above the node.
		/// </summary>
		AboveNode = 2, // display a dropline above the node with respect to the NodeEdgeTop
		/// <summary>
		/// A drop line is displayed below the node.
		/// </summary>
		BelowNode = 4, // display a dropline below with respect the NodeEdgeBottom

		/// <summary>
		/// All is OnNode|AboveNode|BelowNode, which is 1|2|4.
		/// </summary>
		All = 7
	}
}
