/*
 * Tool window plug-in with a title and image, menu entry data, a key, a parent control, size
 * limits, a startup visibility value and a title-changed event. IToolWindowEvents is a separate
 * interface with no plug-in base that receives displayed and hidden notifications.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    public interface IToolWindow : IPlugIn
    {
        #region Properties
        string ToolWindowTitle { get; }
        string MenuEntry { get; }
        Image ToolWindowTitleImage { get; }
        int MenuEntryImageIndex { get; }
        int MenuEntryMergeOrder { get; }
        string Key { get; }
        Control Parent { get; }
        #endregion

        /// <summary>
        /// Three sizes are given for the window: the size of a new window, the minimum and the
        /// maximum.
        /// </summary>
        Size NewWindowSize { get; }
        Size MinWindowSize { get; }
        Size MaxWindowSize { get; }

        event EventHandler ToolWindowTitleChanged;

        /// <summary>
        /// Typed as int, not bool.
        /// </summary>
        int StartupVisibility { get; }
    }

    public interface IToolWindowEvents
    {
        void Displayed();

        void Hidden();
    }
}
