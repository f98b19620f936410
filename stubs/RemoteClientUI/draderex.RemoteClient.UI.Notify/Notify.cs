// Stand-in for the remote client's tray icon and drop control (draderex.RemoteClient.UI.Notify): plain elements that
// show no tray icon. Holds only the members draderex.RemoteClient (004) uses.
using System.Windows;
using System.Windows.Controls;

namespace draderex.RemoteClient.UI.Notify
{
    public class NotifyIcon : FrameworkElement
    {
        public UIElement CustomToolTip { get; set; }

        /// <summary>Raised by the real tray icon when it is clicked; the stand-in shows no icon and never raises it.</summary>
        public event System.Windows.Forms.MouseEventHandler MouseClick;

        public void Invalidate()
        {
            InvalidateVisual();
        }
    }

    public class DropFilesControl : ContentControl
    {
    }
}
