using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using draderex.Menu.Core.Interfaces;

using Infragistics;

namespace draderex.Menu.Core.Foundation
{
	/// <summary>
	/// Concrete tool that marks where MDI child tools are merged.
	/// </summary>
	public class ToolMdiMergePlaceholder : Tool, IToolMdiMergePlaceholder
	{
	  internal ToolMdiMergePlaceholder(ToolBase tool, bool instance) 
      : base(tool, instance)
    {
      ;
  }
  }

  /// <summary>
  /// Overrides Caption because the base version casts to ButtonTool, which an MDI window list tool
  /// is not.
  /// </summary>
  public class ToolMdiWindowList : Tool
  {
    internal ToolMdiWindowList(ToolBase tool, bool instance)
      : base(tool, instance)
    {
      ;
    }

    public override string Caption
    {
      set { ((MdiWindowListTool)this.ToolBase).SharedProps.Caption = value; }
      get { return ((MdiWindowListTool)this.ToolBase).SharedProps.Caption; }
    }
  }

  /// <summary>
  /// Fallback for tool types with no dedicated wrapper; the caption goes through SharedProps
  /// without any cast.
  /// </summary>
  public class ToolUnknownInternal : Tool
  {
    internal ToolUnknownInternal (ToolBase tool, bool instance)
      : base(tool, instance)
    {
      ;
    }

    public override string Caption
    {
      set { this.ToolBase.SharedProps.Caption = value; }
      get { return this.ToolBase.SharedProps.Caption; }
    }
  }

  /// <summary>
  /// Overrides Caption so a label tool does not hit the ButtonTool cast in the base.
  /// </summary>
  public class ToolLabel : Tool
  {
    internal ToolLabel(ToolBase tool, bool instance)
      : base(tool, instance)
    {
      ;
    }

    public override string Caption
    {
      set { ((LabelTool)this.ToolBase).SharedProps.Caption = value; }
      get { return ((LabelTool)this.ToolBase).SharedProps.Caption; }
    }
  }

  public class ToolContainerControl : Tool, IToolContainerControl
  {
    internal ToolContainerControl(ToolBase tool, bool instance)
      : base(tool, instance)
    {
      ;
    }

    /// <summary>
    /// Gets or sets the caption displayed for the tool.
    /// </summary>
    public override string Caption
    {
      set { ((ControlContainerTool)this.ToolBase).SharedProps.Caption = value; }
      get { return ((ControlContainerTool)this.ToolBase).SharedProps.Caption; }
    }

    /// <summary>
    /// Gets or sets the Spring property in order to calculate the toolbar item's size
    /// within a single row of tools
    /// </summary>
    public bool Spring
    {
      // Spring is written to both the shared and the instance properties so the instance cannot
      // keep a different setting; the getter reads only the shared value.
      set 
      { 
        ((ControlContainerTool)this.ToolBase).SharedProps.Spring = value;
        ((ControlContainerTool)this.ToolBase).InstanceProps.Spring =
            value ? Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;
      }
      get { return ((ControlContainerTool)this.ToolBase).SharedProps.Spring; }
    }

    /// <summary>
    /// This will add a control to the control container tool.  If the control is larger
    /// then the control container tool then it wont be added.
    /// </summary>
    public Control Control
    {
      // The cast throws if the wrapped tool is not a control container, which the factory never
      // produces for this wrapper.
      set { ((ControlContainerTool)this.ToolBase).Control = value; }
      get { return ((ControlContainerTool)this.ToolBase).Control; }
    }
  }

  /// <summary>
  /// Concrete tool instance that has an 'state'.
  /// </summary>
  public class ToolState : Tool, IToolState
  {
    internal ToolState(ToolBase tool, bool instance)
      : base(tool, instance)
    {
      ;
    }

    #region IToolState Members

    /// <summary>
    /// Gets or sets a value indicating whether the tool is 'pressed'.
    /// </summary>
    public bool Checked
    {
      // Checked and StateDisplayStyle depend on the factory routing only StateButtonTool here;
      // another tool type would make the cast throw.
      set { ((StateButtonTool)this.ToolBase).Checked = value; }
      get { return ((StateButtonTool)this.ToolBase).Checked; }
    }

    /// <summary>
    /// Gets or sets how the state of the tool is displayed on a menu.
    /// </summary>
    public ToolStateDisplayStyle StateDisplayStyle
    {
      set { ((StateButtonTool)this.ToolBase).MenuDisplayStyle = (StateButtonMenuDisplayStyle)value; }
      get { return (ToolStateDisplayStyle)((StateButtonTool)this.ToolBase).MenuDisplayStyle; }
    }
    #endregion

  }

  /// <summary>
  /// Concrete tool instance that groups other tools.
  /// </summary>
  public class ToolGroup : Tool, IToolGroup
  {
    /// <summary>
    /// Built on first access and cached, so the group's key is captured when Tools is first read; a
    /// later Key change is not passed on.
    /// </summary>
    IToolbar _tools;

    internal ToolGroup(ToolBase tool, bool instance)
      : base(tool, instance)
    {
      ;
    }

    #region Overrides

    /// <summary>
    /// Gets or sets the caption displayed for the tool.
    /// </summary>
    public override string Caption
    {
      set { ((PopupMenuTool)this.ToolBase).SharedProps.Caption = value; }
      get { return ((PopupMenuTool)this.ToolBase).SharedProps.Caption; }
    }

    #endregion

    #region IToolGroup Members

    /// <summary>
    /// Gets the tools that exist under this group tool.
    /// </summary>
    public IToolbar Tools
    {
      get
      {
        if (_tools == null)
        {
          // The key passed is the group tool's key, not a toolbar key.
          _tools = new Toolbar(Key, ((PopupMenuTool)this.ToolBase).Tools);
        }
        return _tools;
      }
    }

    #endregion
  }

  /// <summary>
  /// Concrete class that wraps the toolbar.
  /// </summary>
  public class ToolbarContainer : IToolbarContainer
  {
    /// <summary>
    /// Wraps an UltraToolbar; the constructor rejects null so every member can use the field
    /// without checks.
    /// </summary>
    UltraToolbar _toolbar;
    IToolbar _tools;

    internal UltraToolbar Toolbar
    {
      get { return _toolbar; }
    }


    internal ToolbarContainer(UltraToolbar toolbar)
    {
      if (toolbar == null)
        throw new ArgumentNullException("toolbar");

      _toolbar = toolbar;
    }

    #region IToolbarContainer Members

    /// <summary>
    /// Gets or sets a 'key' used to identify the toolbar.
    /// </summary>
    public string Key
    {
      set { _toolbar.Key = value; }
      get { return _toolbar.Key; }
    }

    /// <summary>
    /// Gets the tools that exist within the toolbar.
    /// </summary>
    public IToolbar Tools
    {
      get
      {
        if (_tools == null)
        {
          // Cached after first access; renaming the toolbar later does not update the key given to
          // the tools wrapper.
          _tools = new Toolbar(_toolbar.Key, _toolbar.Tools);
        }
        return _tools;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the tool is visible.
    /// </summary>
    public bool Visible
    {
      set { _toolbar.Visible = value; }
      get { return _toolbar.Visible; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether an end user can change the
    /// layout of the related toolbar.
    /// </summary>
    public bool AllowCustomize
    {
      set
      {
        _toolbar.Settings.AllowCustomize = value ?
        Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;
      }
      get
      {
        // Only an explicit True reads as allowed; Default and False both read as false, so a value
        // inherited from wider settings is reported as false.
        return _toolbar.Settings.AllowCustomize == Infragistics.Win.DefaultableBoolean.True;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether an end user can float the
    /// related toolbar.
    /// </summary>
    public bool AllowFloating
    {
      set
      {
        _toolbar.Settings.AllowFloating = value ?
        Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;
      }
      get
      {
        // Default reads as false, as with AllowCustomize.
        return _toolbar.Settings.AllowFloating == Infragistics.Win.DefaultableBoolean.True;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether an end user can hide the
    /// related toolbar.
    /// </summary>
    public bool AllowHiding
    {
      set
      {
        _toolbar.Settings.AllowHiding = value ?
        Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;
      }
      get
      {
        // Default reads as false, as with AllowCustomize.
        return _toolbar.Settings.AllowHiding == Infragistics.Win.DefaultableBoolean.True;
      }
    }

    /// <summary>
    /// Gets or sets the value indicating whether the tools on the toolbar can be expanded to fill the entire width of the toolbar.
    /// </summary>
    public bool FillEntireRow
    {
      set
      {
        _toolbar.Settings.FillEntireRow = value ?
        Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;
      }
      get
      {
        // Default reads as false, as with AllowCustomize.
        return _toolbar.Settings.FillEntireRow == Infragistics.Win.DefaultableBoolean.True;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the toolbar is included
    /// in the toolbar list displayed as part of the toolbar customization
    /// popup menu.
    /// </summary>
    public bool ShowInToolbarList
    {
      set { _toolbar.ShowInToolbarList = value; }
      get { return _toolbar.ShowInToolbarList; }
    }


    /// <summary>
    /// Gets or sets a value specifying the row the toolbar is located at when it is docked/anchored 
    /// to a row.
    /// </summary>
    public int DockedRow
    {
      set { _toolbar.DockedRow = value; }
      get { return _toolbar.DockedRow; }
    }

    /// <summary>
    /// Gets or sets a value specifying the column the toolbar is located at when it is docked/anchored 
    /// to a column.
    /// </summary>
    public int DockedColumn
    {
      set { _toolbar.DockedColumn = value; }
      get { return _toolbar.DockedColumn; }
    }

    #endregion
  }
}
