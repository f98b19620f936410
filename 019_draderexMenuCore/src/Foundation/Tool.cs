using System;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using draderex.Menu.Core.Interfaces;

using Infragistics.Win.Misc;

namespace draderex.Menu.Core.Foundation
{
  /// <summary>
  /// Wraps a toolbar tool.
  /// </summary>
  public class Tool : IToolInstance
  {
    /// <summary>
    /// Checks if the tool is an instance (a tool that was merged in the menu or a toolbar) or an internal tool (directly instantiated and not yet merged in the menu or a toolbar)
    /// </summary>
    public bool IsInstance { get; private set; }

    /// <summary>
    /// Checks if the tool is a menu instance.
    /// </summary>
    public bool IsMenuTool
    {
      get
      {
        return this.ToolBase.OwnerIsMenu;
      }
    }

    /// <summary>
    /// Checks if the tool is a toolbar instance.
    /// </summary>
    public bool IsToolbarTool
    {
      get
      {
        return this.ToolBase.OwnerIsToolbar;
      }
    }

    /// <summary>
    /// Checks if the tool is owned directly by the toolbars manager.
    /// </summary>
    public bool IsShortcutTool
    {
      get
      {
        return this.ToolBase.OwnerIsToolbarsManager;
      }
    }

    internal ToolBase ToolBase { get; private set; }

    /// <summary>
    /// The instance flag records whether the wrapper stands for a placed tool; IsFirstInGroup
    /// depends on it.
    /// </summary>
    internal Tool(ToolBase tool, bool instance)
    {
      this.ToolBase = tool;
      this.IsInstance = instance;
    }

    /// <summary>
    /// Creates a tool wrapper.
    /// </summary>
    /// <param name="tool"></param>
    /// <returns></returns>
    public static ITool Create(ToolBase tool)
    {
      return (ITool)_CreateInternal(tool, false);
    }

    internal static IToolInstance CreateInstance(ToolBase tool)
    {
      return _CreateInternal(tool, true);
    }

    /// <summary>
    /// Order matters: StateButtonTool is tested before ButtonTool so state buttons get the
    /// ToolState wrapper rather than the plain one. Any type not listed falls back to
    /// ToolUnknownInternal.
    /// </summary>
    private static IToolInstance _CreateInternal(ToolBase tool, bool instance)
    {
      if (tool == null)
        throw new ArgumentNullException("tool");

      if (tool is PopupMenuTool)
        return new ToolGroup(tool, instance);
      if (tool is StateButtonTool)
        return  new ToolState(tool, instance);
      if (tool is ButtonTool)
        return new Tool(tool, instance);
      if (tool is LabelTool)
        return new ToolLabel(tool, instance);
      if (tool is ControlContainerTool)
        return new ToolContainerControl(tool, instance);
      if (tool is MdiMergePlaceholderTool)
        return new ToolMdiMergePlaceholder(tool, instance);
      if (tool is MdiWindowListTool)
        return new ToolMdiWindowList(tool, instance);

      return new ToolUnknownInternal (tool, instance);
    }

    #region ITool Members

    /// <summary>
    /// Gets or sets a 'key' used to identify the toolbar.
    /// </summary>
    public string Key
    {
      set { this.ToolBase.Key = value; }
      get { return this.ToolBase.Key; }
    }

    /// <summary>
    /// Gets or sets the caption displayed for the tool.
    /// </summary>
    public virtual string Caption
    {
      // The base caption casts to ButtonTool, so every subclass wrapping another tool type must
      // override Caption or this cast throws.
      set { ((ButtonTool)this.ToolBase).SharedProps.Caption = value; }
      get { return ((ButtonTool)this.ToolBase).SharedProps.Caption; }
    }

    /// <summary>
    /// Gets or sets a user data associated with the tool.
    /// </summary>
    public object Tag
    {
      set
      {
        // Tag and Permanent share one ToolTagWrapper in SharedProps.Tag; a foreign object already
        // stored there is replaced, not kept.
        ToolTagWrapper toolTagWrapper = this.ToolBase.SharedProps.Tag as ToolTagWrapper;
        if(toolTagWrapper != null)
        {
          toolTagWrapper.Tag = value;
        }
        else
        {
          // Creating the wrapper here leaves Permanent at its default of true.
          this.ToolBase.SharedProps.Tag = new ToolTagWrapper(value);
        }
      }
      get
      {
        ToolTagWrapper toolTagWrapper = this.ToolBase.SharedProps.Tag as ToolTagWrapper;
        if(toolTagWrapper != null)
        {
          return toolTagWrapper.Tag;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets or sets a flag indicating whether the toolbar needs to be persisted.
    /// </summary>
    public bool Permanent
    {
      set
      {
        ToolTagWrapper toolTagWrapper = this.ToolBase.SharedProps.Tag as ToolTagWrapper;
        if(toolTagWrapper != null)
        {
          toolTagWrapper.Permanent = value;
        }
        else
        {
          // Creating the wrapper here leaves Tag null.
          this.ToolBase.SharedProps.Tag = new ToolTagWrapper(value);
        }
      }
      get
      {
        ToolTagWrapper toolTagWrapper = this.ToolBase.SharedProps.Tag as ToolTagWrapper;
        if(toolTagWrapper != null)
        {
          return toolTagWrapper.Permanent;
        }
        // A tool without a wrapper is treated as permanent, matching the wrapper's own default of
        // true.
        return true;
      }
    }

    /// <summary>
    /// Gets or sets the order in which items exist in the merged menu or toolbar.
    /// </summary>
    /// <remarks>
    /// Tools with smaller merge order values appear before tools with larger 
    /// merge order values.
    /// </remarks>
    public int MergeOrder
    {
      set { this.ToolBase.SharedProps.MergeOrder = value; }
      get { return this.ToolBase.SharedProps.MergeOrder; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the tool is enabled.
    /// </summary>
    public bool Enabled
    {
      set { this.ToolBase.SharedProps.Enabled = value; }
      get { return this.ToolBase.SharedProps.Enabled; }
    }


    /// <summary>
    /// Gets or sets a value indicating whether the tool is visible.
    /// </summary>
    public bool Visible
    {
      set { this.ToolBase.SharedProps.Visible = value; }
      get { return this.ToolBase.SharedProps.Visible; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the tools shows up in the UI customizer.
    /// </summary>
    public bool ShowInCustomizer
    {
      set { this.ToolBase.SharedProps.ShowInCustomizer = value; }
      get { return this.ToolBase.SharedProps.ShowInCustomizer; }
    }

    /// <summary>
    /// Sets the <see cref="int"/> index of the image displayed for the tool when on a toolbar.
    /// </summary>
    public int SmallImageIndex
    {
      // The int goes into the appearance's Image property, which the toolbars component treats as
      // an index into its image list.
      set { this.ToolBase.SharedProps.AppearancesSmall.Appearance.Image = value; }
    }

    /// <summary>
    /// Setsthe <see cref="int"/> index of the image displayed for the tool when on a menu.
    /// </summary>
    public int LargeImageIndex
    {
      set { this.ToolBase.SharedProps.AppearancesLarge.Appearance.Image = value; }
    }

    /// <summary>
    /// Sets the horizontal alignment of the button drawn next to the label.
    /// </summary>
    public HAlign SmallTextHAlign
    {
      set { this.ToolBase.SharedProps.AppearancesSmall.Appearance.TextHAlign = value; }
    }

    /// <summary>
    /// Sets the horizontal alignment of the button drawn next to the label.
    /// </summary>
    public HAlign LargeTextHAlign
    {
      set { this.ToolBase.SharedProps.AppearancesLarge.Appearance.TextHAlign = value; }
    }

    /// <summary>
    /// Gets the ToolDisplayStyle to control whether an image, the caption text, or both are shown for the tool when shown on a toolbar.
    /// </summary>
    public ToolDisplayStyle DisplayStyle
    {
      set { this.ToolBase.SharedProps.DisplayStyle = value; }
      get { return this.ToolBase.SharedProps.DisplayStyle; }
    }

    /// <summary>
    /// Sets whether to display the tool as higlighted (bold).
    /// </summary>
    public bool DisplayHighlighted
    {
      set
      {
        // Only the on-menu appearances are set bold, so the highlight does not apply to the tool
        // when it sits on a toolbar.
        this.ToolBase.SharedProps.AppearancesLarge.AppearanceOnMenu.FontData.Bold = value ? DefaultableBoolean.True : DefaultableBoolean.False;
        this.ToolBase.SharedProps.AppearancesSmall.AppearanceOnMenu.FontData.Bold = value ? DefaultableBoolean.True : DefaultableBoolean.False;
      }
    }

    /// <summary>
    /// Gets or sets the shortcut for the tool.
    /// </summary>
    public Shortcut Shortcut
    {
      set { this.ToolBase.SharedProps.Shortcut = value; }
      get { return this.ToolBase.SharedProps.Shortcut; }
    }
    /// <summary>
    /// Gets or sets a flag indicating whether the tool is first in a group.
    /// </summary>
    public bool IsFirstInGroup
    {
      set 
      {
        // Instance properties exist only on tools placed in a menu or toolbar, so both accessors
        // refuse wrappers built through Create.
        if (!this.IsInstance)
          throw new InvalidOperationException("This is not an instance on a tool.");
        this.ToolBase.InstanceProps.IsFirstInGroup = value; 
      }
      get 
      {
        if (!this.IsInstance)
          throw new InvalidOperationException("This is not an instance on a tool.");
        return this.ToolBase.InstanceProps.IsFirstInGroup; 
      }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Disposing the wrapper disposes the underlying tool as well; the wrapper does not own a
    /// separate copy.
    /// </summary>
    public void Dispose()
    {
      if (this.ToolBase != null)
      {
        this.ToolBase.Dispose ();
      }
    }

    #endregion

  }

  /// <summary>
  /// Holds the caller's tag and the persistence flag together in the tool's single Tag slot.
  /// </summary>
  class ToolTagWrapper
  {
    internal ToolTagWrapper()
    {
    }
    internal ToolTagWrapper(object tag)
    {
      this.Tag = tag;
    }
    internal ToolTagWrapper(bool permanent)
    {
      this.Permanent = permanent;
    }
    internal ToolTagWrapper(object tag, bool permanent)
    {
      this.Tag = tag;
      this.Permanent = permanent;
    }
    internal object Tag;
    /// <summary>
    /// Defaults to true so wrappers created only to hold a tag keep tools persisted.
    /// </summary>
    internal bool Permanent = true;
  }
}
