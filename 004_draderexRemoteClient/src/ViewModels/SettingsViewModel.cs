/*
 * Edits two persisted settings, the remote hub address and the UI language, through a copy of the
 * generated Settings class. Changing either property sets SettingsChanged until the values are
 * saved, reloaded or cancelled. Save-and-apply stores the values and then restarts the process so
 * the language takes effect. ApplyLanguage instead saves and switches the language in place.
 * Cancel reloads the stored values and navigates back to the documents view.
 */
using draderex.RemoteClient.Properties;
using System.Globalization;
using System.Windows.Input;
using draderex.RemoteClient.Views;
using System.Windows.Forms;

namespace draderex.RemoteClient.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        private Settings _settings;

        private string _remoteHubAddress;
        public string RemoteHubAddress
        {
            get
            {
                return _remoteHubAddress;
            }
            set
            {
                if (value != _remoteHubAddress)
                {
                    _remoteHubAddress = value;
                    OnPropertyChanged("RemoteHubAddress");
                    SettingsChanged = true;
                }
            }
        }

        private CultureInfo _selectedCulture;
        public CultureInfo SelectedCulture
        {
            get
            {
                return _selectedCulture;
            }
            set
            {
                if (value != _selectedCulture)
                {
                    _selectedCulture = value;
                    OnPropertyChanged("SelectedCulture");
                    SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// These are the only two cultures offered: English and German.
        /// </summary>
        private CultureInfo[] _cultures = new CultureInfo[] { new CultureInfo("en"), new CultureInfo("de") };
        public CultureInfo[] Cultures
        {
            get
            {
                return _cultures;
            }
        }

        public SettingsViewModel()
            : base()
        {
            _LoadSettings();

            SaveAndApplySettingsCommand = new RelayCommand(param => this.OnSaveAndApplySettings());
            CancelSettingsCommand = new RelayCommand(param => this.OnCancelSettings());
            RestoreDefaultSettingsCommand = new RelayCommand(param => this.OnRestoreDefaultSettings());
            ApplyLanguageCommand = new RelayCommand(param => this.OnApplyLanguage((string)param));
        }

        private void _LoadSettings()
        {
            _settings = new Settings();
            _SetSettings(_settings);
        }

        private void _SetSettings(Settings settings)
        {
            // Assigning the properties marks SettingsChanged as true, so it is cleared afterwards
            // to show the loaded values as unchanged.
            RemoteHubAddress = settings.RemoteHubAddress;
            // The stored Language must be a valid culture name, or the CultureInfo constructor
            // throws.
            SelectedCulture = new CultureInfo(settings.Language);
            SettingsChanged = false;
        }

        public void SaveSettings()
        {
            _settings.RemoteHubAddress = RemoteHubAddress;
            // CultureInfo.Name gives the stored form, for example "de" for the German entry.
            _settings.Language = SelectedCulture.Name;
            _settings.Save();
            SettingsChanged = false;
        }

        public ICommand SaveAndApplySettingsCommand { get; private set; }
        private void OnSaveAndApplySettings()
        {
            SaveSettings();
            ApplySettings();
        }

        public void ApplySettings()
        {
            // Application here is the Windows Forms class, whose Restart starts a new instance.
            // The current WPF window and application are then closed down.
            LocalizationManager.SetLanguage(SelectedCulture);
            Application.Restart();
            System.Windows.Application.Current.MainWindow.Close();
            System.Windows.Application.Current.Shutdown();
        }

        public ICommand CancelSettingsCommand { get; private set; }
        private void OnCancelSettings()
        {
            CancelSettings();
            NavigationService.Navigate(ViewAddress.ProvideDocumentsView);
        }

        public void CancelSettings()
        {
            // A fresh Settings instance reads the stored values again, which discards any unsaved
            // edits in this view model.
            _settings = new Settings();
            _SetSettings(_settings);
            SettingsChanged = false;
        }

        public ICommand ApplyLanguageCommand { get; private set; }
        private void OnApplyLanguage(string cultureName)
        {
            // Unlike save-and-apply, this saves both properties, including any edited hub address,
            // and switches the language without a restart.
            SelectedCulture = new CultureInfo(cultureName);
            SaveSettings();
            LocalizationManager.SetLanguage(SelectedCulture);
        }

        public ICommand RestoreDefaultSettingsCommand { get; private set; }
        private void OnRestoreDefaultSettings()
        {
            // The defaults are loaded into the properties, and SettingsChanged ends up false
            // through _SetSettings.
            _settings.Reset();
            _SetSettings(_settings);
        }

        private bool _settingsChanged;
        public bool SettingsChanged
        {
            get
            {
                return _settingsChanged;
            }
            set
            {
                if (value != _settingsChanged)
                {
                    _settingsChanged = value;
                    OnPropertyChanged("SettingsChanged");
                }
            }
        }
    }
}
