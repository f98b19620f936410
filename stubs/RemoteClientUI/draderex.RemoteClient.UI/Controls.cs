// Stand-in for the remote client's WPF UI library (draderex.RemoteClient.UI): a plain window, frame and message dialog.
// Holds only the members draderex.RemoteClient (004) uses.
using System;
using System.Windows;
using System.Windows.Controls;

namespace draderex.RemoteClient.UI.Controls
{
    public class MetroWindow : Window
    {
    }

    /// <summary>Shows the page its Source names.</summary>
    public class MetroFrame : ContentControl
    {
        private Uri _source;

        public Uri Source
        {
            get { return _source; }
            set
            {
                _source = value;
                Content = value == null ? null : Application.LoadComponent(value);
            }
        }
    }

    public static class MetroDialog
    {
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button)
        {
            return MessageBox.Show(text, title, button);
        }
    }
}
