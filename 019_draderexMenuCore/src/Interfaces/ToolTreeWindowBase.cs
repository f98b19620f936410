/*
 * Base tool window that drives a tree supplied by a derived class. Double-click and Enter navigate
 * the node's NavigationTarget through PlugIn.MdiParentForm, with Shift choosing the alternative
 * open action. Escape calls FocusMdiChild. The Apps key or a right-click opens ShowContextMenu.
 * Derived classes must override TreeControl and call RegisterEvents themselves, because the
 * constructor does not call it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using draderex.Menu.Core.Foundation;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// This class is a tool window within an mdi parent wrapping an UltraTree
	/// control.
	/// </summary>
	public class ToolTreeWindowBase : ToolWindowBase, IPlugInManagerRegister
	{
		#region Designer Members
		private IContainer components = null;
		#endregion

		#region Constructor
		public ToolTreeWindowBase()
		{
			InitializeComponent();
		}
		#endregion

		/// <summary>
		/// Calling this twice attaches each handler twice.
		/// </summary>
		protected virtual void RegisterEvents()
		{
			this.TreeControl.KeyDown += Tree_KeyDown;
			this.TreeControl.KeyUp += Tree_KeyUp;
			this.TreeControl.DoubleClick += Tree_DoubleClick;
			this.TreeControl.MouseUp += Tree_MouseUp;
		}

		protected virtual void Tree_DoubleClick(object sender, System.EventArgs e)
		{
			var tree = (UltraTree)sender;
			// DoubleClick carries no coordinates, so the current screen mouse position is mapped
			// into tree client coordinates to find the node.
			Point pos = MousePosition;
			pos = tree.PointToClient(pos);
			UltraTreeNode node = tree.GetNodeFromPoint(pos);
			if ((node != null) && (node.Enabled))
			{
				// Assumes each node's Tag holds a NavigationTarget; SubTree targets are not
				// navigated.
				NavigationTarget target = (NavigationTarget)node.Tag;
				if (target.TargetType != NavigationTargetType.SubTree)
				{
					// ModifierKeys reads the live keyboard state, so Shift must still be held when
					// the event runs.
					if ((ModifierKeys & Keys.Shift) == 0)
					{
						PlugIn.MdiParentForm.BrowserNavigate(target,
							BrowserNavigateFlag.DefaultOpenAction);
					}
					else
					{
						PlugIn.MdiParentForm.BrowserNavigate(target,
							BrowserNavigateFlag.AlternativeOpenAction);
					}
				}
			}
		}

		protected virtual void Tree_KeyDown(object sender, KeyEventArgs e)
		{
			var tree = (UltraTree)sender;
			UltraTreeNode node = tree.ActiveNode;
			// Returns while a node label is being edited, so Enter and Escape reach the editor.
			if ((node != null) && (node.IsEditing)) return;
			switch (e.KeyData)
			{
				case Keys.Enter:
				// KeyData includes modifiers, so Shift+Enter needs its own case label to be
				// caught.
				case Keys.Shift | Keys.Enter:
					if ((node != null) && (node.Enabled))
					{
						NavigationTarget target = (NavigationTarget)node.Tag;
						if (target.TargetType != NavigationTargetType.SubTree)
						{
							if ((ModifierKeys & Keys.Shift) == 0)
							{
								PlugIn.MdiParentForm.BrowserNavigate(target,
									BrowserNavigateFlag.DefaultOpenAction);
							}
							else
							{
								PlugIn.MdiParentForm.BrowserNavigate(target,
									BrowserNavigateFlag.AlternativeOpenAction);
							}
						}
					}
					// Set even when nothing navigates, so Enter is consumed whether or not a
					// navigation happened.
					e.Handled = true;
					break;
				case Keys.Escape:
					PlugIn.MdiManager.FocusMdiChild();
					e.Handled = true;
					break;
			}
		}

		protected virtual void Tree_KeyUp(object sender, KeyEventArgs e)
		{
			var tree = (UltraTree)sender;
			UltraTreeNode node = tree.ActiveNode;
			if ((node != null) && (node.IsEditing)) return;
			switch (e.KeyData)
			{
				case Keys.Apps:
					if (node != null)
					{
						Rectangle r = node.Bounds;
						// The Apps key opens the menu at the active node's bottom-right corner,
						// converted to screen coordinates.
						Point p = ((Control)sender).PointToScreen(new Point(r.Right, r.Bottom));
						if (sender == this.TreeControl)
						{
							this.ShowContextMenu(node, p);
						}
					}
					e.Handled = true;
					break;
			}
		}

		protected virtual void Tree_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// e.X and e.Y are already tree client coordinates, so no conversion is needed
				// here.
				UltraTreeNode node = this.TreeControl.GetNodeFromPoint(new Point(e.X, e.Y));
				if (node != null)
				{
					this.TreeControl.ActiveNode = node;
					node.Selected = true;
				}
				else
				{
					// A right-click on empty space clears the active node and the selection, then
					// opens the menu with a null node.
					this.TreeControl.ActiveNode = null;
					this.TreeControl.SelectedNodes.Clear();
				}
				this.ShowContextMenu(node, Cursor.Position);
			}
		}

		#region TreeControl Property
		[Browsable(false)]
		protected virtual UltraTree TreeControl
		{
			// The base getter always throws, so derived classes must override it before
			// RegisterEvents or Register run.
			get { throw new System.NotImplementedException("ToolTreeWindowBase.TreeControl needs to be overwritten."); }
		}
		#endregion

		#region ContextMenu
		/// <summary>
		/// Empty by default; overrides must handle a null node, which comes from a right-click that
		/// hit no node.
		/// </summary>
		protected virtual void ShowContextMenu(UltraTreeNode node, Point screenPoint)
		{
		}
		#endregion

		#region IPlugInManagerRegister Members

		public virtual void Register(IPlugInManager plugInManager)
		{
			// Gives the tree the tool window manager's shared image list.
			this.TreeControl.ImageList = PlugIn.ToolWindowManager.ImageList;
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
