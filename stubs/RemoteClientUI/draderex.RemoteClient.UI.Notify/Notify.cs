// The remote client's tray icon element and drop control (draderex.RemoteClient.UI.Notify), written from their callers
// in draderex.RemoteClient (004): the element shows a Windows Forms tray icon from its initialisation until it is
// unloaded or the application ends, and hands on its clicks. Holds only the members 004 uses.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace draderex.RemoteClient.UI.Notify
{
    public class NotifyIcon : FrameworkElement
    {
        private System.Windows.Forms.NotifyIcon _trayIcon;

        public UIElement CustomToolTip { get; set; }

        /// <summary>Raised when the tray icon is clicked, with the tray icon's own arguments.</summary>
        public event System.Windows.Forms.MouseEventHandler MouseClick;

        public NotifyIcon()
        {
            Loaded += (s, e) => _ShowTrayIcon();
            Unloaded += (s, e) => _RemoveTrayIcon();
            Dispatcher.ShutdownStarted += (s, e) => _RemoveTrayIcon();
        }

        /// <summary>
        /// The client's window stays hidden until it is asked for, and its tray menu is the way to show it, so
        /// the icon is there as soon as the window has built the element, not only once the window is shown.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            _ShowTrayIcon();
        }

        private void _ShowTrayIcon()
        {
            if (_trayIcon != null)
                return;
            _trayIcon = new System.Windows.Forms.NotifyIcon();
            _trayIcon.MouseClick += (s, args) => MouseClick?.Invoke(this, args);
            Invalidate();
            _trayIcon.Visible = true;
        }

        private void _RemoveTrayIcon()
        {
            if (_trayIcon == null)
                return;
            _trayIcon.Visible = false;
            _trayIcon.Dispose();
            _trayIcon = null;
        }

        /// <summary>Shows the application's icon and the window's title again in the tray.</summary>
        public void Invalidate()
        {
            InvalidateVisual();
            if (_trayIcon == null)
                return;
            _trayIcon.Icon = Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location);
            _trayIcon.Text = Window.GetWindow(this)?.Title ?? "";
        }
    }

    public class DropFilesControl : ContentControl
    {
    }
}
