/*
 * Settings page that creates its own SettingsViewModel. When the enclosing frame navigates away
 * with unsaved changes, it asks the user to save, discard or stay. Yes saves and then applies the
 * settings, No discards the edits, and Cancel vetoes the navigation. The other navigation
 * callbacks do nothing.
 */
using draderex.RemoteClient.UI;
using draderex.RemoteClient.UI.Controls;
using draderex.RemoteClient.ViewModels;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace draderex.RemoteClient.Views
{
    public partial class ServerSettingsView : IContent
    {
        public ServerSettingsView()
        {
            InitializeComponent();
            this.DataContext = new SettingsViewModel();
        }

        public void OnFragmentNavigation(UI.Navigation.FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(UI.Navigation.NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(UI.Navigation.NavigationEventArgs e)
        {
        }

        public void OnNavigatingFrom(UI.Navigation.NavigatingCancelEventArgs e)
        {
            // Prompts only when the parent frame is navigating and the view model reports changes;
            // every other navigation passes without a dialog.
            if (e.IsParentFrameNavigating && (DataContext as SettingsViewModel).SettingsChanged)
            {
                var confirmation = MetroDialog.ShowMessage(
                    Properties.Resources.SaveSettingsMessage,
                    Properties.Resources.SaveSettingsTitle,
                    System.Windows.MessageBoxButton.YesNoCancel);

                if (confirmation == System.Windows.MessageBoxResult.Yes)
                {
                    // Settings are saved before they are applied.
                    ViewModel.SaveSettings();
                    ViewModel.ApplySettings();
                }
                else if (confirmation == System.Windows.MessageBoxResult.No)
                {
                    ViewModel.CancelSettings();
                }

                // Only Cancel keeps the page open; Yes and No let navigation continue after their
                // action.
                e.Cancel = (confirmation == System.Windows.MessageBoxResult.Cancel);
            }
        }


        /// <summary>
        /// Read-only; returns null if the data context has been replaced by something other than a
        /// SettingsViewModel.
        /// </summary>
        public SettingsViewModel ViewModel
        {
            get { return DataContext as SettingsViewModel; }
        }
    }
}
