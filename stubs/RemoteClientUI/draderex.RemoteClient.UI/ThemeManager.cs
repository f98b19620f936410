// Stand-in for the remote client's WPF UI library (draderex.RemoteClient.UI): the theme manager keeps the theme, accent
// colour and font size and reports their changes; the theme's dictionary takes the place of the previous one in the
// application's resources. Holds only the members draderex.RemoteClient (004) uses.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using draderex.RemoteClient.UI.ViewModels;

namespace draderex.RemoteClient.UI.Themes
{
    public enum FontSize
    {
        Large,
        Medium
    }

    public class ThemeManager : NotifyPropertyChanged
    {
        public static readonly Uri DarkThemeSource = new Uri("/draderex.RemoteClient.UI;component/Themes/Metro.Dark.xaml", UriKind.Relative);
        public static readonly Uri LightThemeSource = new Uri("/draderex.RemoteClient.UI;component/Themes/Metro.Light.xaml", UriKind.Relative);

        public static ThemeManager Current { get; } = new ThemeManager();

        private Uri _themeSource = LightThemeSource;
        private ResourceDictionary _themeDictionary;
        private Color _accentColor;
        private FontSize _fontSize = FontSize.Medium;

        public void SetThemeSource(Uri source, bool suspendUpdate)
        {
            _themeSource = source;
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            if (_themeDictionary != null)
                dictionaries.Remove(_themeDictionary);
            _themeDictionary = new ResourceDictionary { Source = source };
            dictionaries.Add(_themeDictionary);
            if (!suspendUpdate)
                OnPropertyChanged("ThemeSource");
        }

        public Uri ThemeSource
        {
            get { return _themeSource; }
            set { SetThemeSource(value, false); }
        }

        public Color AccentColor
        {
            get { return _accentColor; }
            set { _accentColor = value; OnPropertyChanged("AccentColor"); }
        }

        public FontSize FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; OnPropertyChanged("FontSize"); }
        }
    }
}
