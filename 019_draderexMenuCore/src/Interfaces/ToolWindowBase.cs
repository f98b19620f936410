/*
 * Base UserControl implementing IToolWindow with overridable defaults: no title image, merge order
 * 1000, image index -1, a 250 by 300 initial size, and empty minimum and maximum sizes.
 * ToolWindowTitle and MenuEntry throw until a derived class overrides them. Derived classes raise
 * ToolWindowTitleChanged through OnToolWindowTitleChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using draderex.Menu.Core.Properties;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// This class is a tool window within an mdi parent.
	/// </summary>
	public class ToolWindowBase : UserControl, IToolWindow
	{
		#region Constructor
		public ToolWindowBase()
			: base()
		{
		}
		#endregion

		#region Attribute Properties
		[System.ComponentModel.Browsable(false)]
		public virtual Image ToolWindowTitleImage
		{
			get { return null; }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual string ToolWindowTitle
		{
			get { throw new System.NotImplementedException("ToolWindowTitle"); }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual string MenuEntry
		{
			get { throw new System.NotImplementedException("MenuEntry"); }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual int MenuEntryMergeOrder
		{
			get { return 1000; }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual int MenuEntryImageIndex
		{
			get { return -1; }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual Size NewWindowSize
		{
			get { return new Size(250, 300); }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual Size MinWindowSize
		{
			get { return Size.Empty; }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual Size MaxWindowSize
		{
			get { return Size.Empty; }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual string Key
		{
			// Uses the runtime type's simple name, so every instance of one derived class shares
			// the same key.
			get { return GetType().Name; }
		}
		#endregion

		#region ToolWindowTitleChanged Event
		public event System.EventHandler ToolWindowTitleChanged;

		/// <summary>
		/// Raise ToolWindowTitleChanged Event.
		/// </summary>
		protected void OnToolWindowTitleChanged()
		{
			// Skips raising when there are no subscribers; the sender is this control, with empty
			// event args.
			if (ToolWindowTitleChanged != null)
			{
				ToolWindowTitleChanged(this, new System.EventArgs());
			}
		}
		#endregion

		#region StartupVisibility Property
		[System.ComponentModel.Browsable(false)]
		public virtual int StartupVisibility
		{
			get { return 0; }
		}
		#endregion

		#region IToolWindow Explicit Members

		Control IToolWindow.Parent
		{
			// Explicit implementation that forwards to Control.Parent, so IToolWindow callers get
			// the control's container.
			get { return this.Parent; }
		}
		#endregion
	}
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
