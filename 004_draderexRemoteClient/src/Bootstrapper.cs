/*
 * Applies the saved language, theme source and accent color before building the shell view model
 * and view, so texts and theme resources are in place when the view loads. Exceptions are rethrown
 * unchanged to the handler in App.OnStartup.
 */
using draderex.RemoteClient.UI.Themes;
using draderex.RemoteClient.ViewModels;
using draderex.RemoteClient.Views;
using System;

namespace draderex.RemoteClient
{
    public class Bootstrapper
    {
        private ShellView _shell;

        public void Run()
        {
            try
            {
                var Settings = new Properties.Settings();

                LocalizationManager.SetLanguage(Settings.Language);
                ThemeManager.Current.SetThemeSource(Settings.ThemeSource, suspendUpdate: false);
                ThemeManager.Current.AccentColor = Settings.AccentColor;

                var vm = new ShellViewModel();
                _shell = new ShellView {ViewModel = vm};
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
