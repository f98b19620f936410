using System;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Tools are IDisposable; dispose those created through IToolbar when they are no longer used.
    /// </summary>
    public interface ITool : IDisposable
    {
        #region Properties
        string Key { get; set; }
        string Caption { get; set; }
        object Tag { get; set; }
        bool Permanent { get; set; }
        int MergeOrder { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        bool ShowInCustomizer { get; set; }
        /// <summary>
        /// These properties are write-only, so a tool's image index, alignment and highlight cannot
        /// be read back.
        /// </summary>
        int SmallImageIndex { set; }
        int LargeImageIndex { set; }
        HAlign SmallTextHAlign { set; }
        HAlign LargeTextHAlign { set; }
        /// <summary>
        /// ImageAndText is the only value declared, as 4; other numbers cast to this enum have no
        /// name.
        /// </summary>
        ToolDisplayStyle DisplayStyle { get; set; }
        bool DisplayHighlighted { set; }
        Shortcut Shortcut { get; set; }
        #endregion
    }

    public enum ToolDisplayStyle
    {
        /// <summary>
        /// The value 4 is kept as it is, so the display style stays fixed when stored or passed on.
        /// </summary>
        ImageAndText = 4
    }
}
