// Stand-in for the remote client's WPF UI library (draderex.RemoteClient.UI): links, the content callbacks and the
// property-changed base. Holds only the members draderex.RemoteClient (004) uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace draderex.RemoteClient.UI
{
    public class Link
    {
        public string DisplayName { get; set; }
        public Uri Source { get; set; }
    }

    public class LinkCollection : ObservableCollection<Link>
    {
    }

    public interface IContent
    {
        void OnFragmentNavigation(Navigation.FragmentNavigationEventArgs e);
        void OnNavigatedFrom(Navigation.NavigationEventArgs e);
        void OnNavigatedTo(Navigation.NavigationEventArgs e);
        void OnNavigatingFrom(Navigation.NavigatingCancelEventArgs e);
    }
}

namespace draderex.RemoteClient.UI.Navigation
{
    public class FragmentNavigationEventArgs : EventArgs
    {
    }

    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public bool IsParentFrameNavigating { get; set; }
    }
}

namespace draderex.RemoteClient.UI.ViewModels
{
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
