using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Interface implemented by all tools.
	/// </summary>
	public interface ITool : IDisposable
	{
		/// <summary>
		/// Checks if the tool is an instance (a tool that was merged in the menu or a toolbar) or an internal tool (directly instantiated and not yet merged in the menu or a toolbar)
		/// </summary>
		bool IsInstance { get; }

    /// <summary>
    /// Checks if the tool is a menu instance.
    /// </summary>
    bool IsMenuTool { get; }

    /// <summary>
    /// Checks if the tool is a toolbar instance.
    /// </summary>
    bool IsToolbarTool { get; }

    /// <summary>
    /// Checks if the tool is owned directly by the toolbars manager.
    /// </summary>
    bool IsShortcutTool { get; }

    /// <summary>
    /// Gets or sets a 'key' used to identify the toolbar.
    /// </summary>
    string Key { get; set; }

    /// <summary>
    /// Gets or sets the caption displayed for the tool.
    /// </summary>
    string Caption { get; set; }

    object Tag { get; set; }

    bool Permanent { get; set; }

    /// <summary>
    /// Gets or sets the order in which items exist in the merged menu or toolbar.
    /// </summary>
    /// <remarks>
    /// Tools with smaller merge order values appear before tools with larger 
    /// merge order values.
    /// </remarks>
    int MergeOrder { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the tool is enabled.
    /// </summary>
    bool Enabled { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the tool is visible.
    /// </summary>
    bool Visible { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the tools shows up in the UI customizer.
    /// </summary>
    bool ShowInCustomizer { get; set; }

    /// <summary>
    /// Sets the <see cref="int"/> index of the image displayed for the tool when on a toolbar.
    /// </summary>
    int SmallImageIndex { set; }

    /// <summary>
    /// Sets the <see cref="int"/> index of the image displayed for the tool when on a menu.
    /// </summary>
    int LargeImageIndex { set; }

    /// <summary>
    /// Sets the horizontal alignment of the small button drawn next to the label.
    /// </summary>
    HAlign SmallTextHAlign { set; }

    /// <summary>
    /// Sets the horizontal alignment of the large button drawn next to the label.
    /// </summary>
    HAlign LargeTextHAlign { set; }

    /// <summary>
    /// Gets or sets the ToolDisplayStyle to control whether an image, the caption text, or both are shown for the tool when shown on a toolbar.
    /// </summary>
    ToolDisplayStyle DisplayStyle { get; set; }

    /// <summary>
    /// Sets whether to display the tool as highlighted (bold).
    /// </summary>
    bool DisplayHighlighted { set; }

    /// <summary>
    /// Gets or sets the shortcut for the tool.
    /// </summary>
    Shortcut Shortcut { get; set; }
	}
}
