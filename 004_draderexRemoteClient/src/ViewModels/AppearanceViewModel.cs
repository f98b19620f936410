/*
 * Offers three theme links, two font size names and a fixed palette of ten accent colors, and
 * keeps the selected values in step with ThemeManager.Current. Choosing a theme or an accent color
 * pushes it to ThemeManager and saves it in the application settings. A font size is pushed to
 * ThemeManager but not saved. When ThemeManager reports a change to ThemeSource or AccentColor,
 * the handler runs SyncThemeAndColor, so changes made elsewhere show up here as well.
 */
using System;
using System.Linq;
using System.Windows.Media;
using draderex.RemoteClient.UI;
using draderex.RemoteClient.UI.Themes;
using System.ComponentModel;
using draderex.RemoteClient.UI.ViewModels;

namespace draderex.RemoteClient.ViewModels
{
    public class AppearanceViewModel : NotifyPropertyChanged
    {
        const string FontSmall = "small";
        const string FontLarge = "large";

        /// <summary>
        /// SelectedAccentColor matches incoming colors against this palette. Every entry has alpha
        /// 255, because Color.FromRgb makes colors fully opaque.
        /// </summary>
        Color[] accentColors = new Color[] {
            Color.FromRgb(0x00, 0x51, 0x9E),
            Color.FromRgb(0x33, 0x99, 0xFF),
            Color.FromRgb(0x00, 0xAB, 0xA9),
            Color.FromRgb(0x33, 0x99, 0x33),
            Color.FromRgb(0x8C, 0xBF, 0x26),
            Color.FromRgb(0xF0, 0x96, 0x09),
            Color.FromRgb(0xFF, 0x45, 0x00),
            Color.FromRgb(0xE5, 0x14, 0x00),
            Color.FromRgb(0xFF, 0x00, 0x97),
            Color.FromRgb(0xA2, 0x00, 0xFF)
        };

        LinkCollection themes = new LinkCollection();
        Color selectedAccentColor;
        Link selectedTheme;
        string selectedFontSize;
        Properties.Settings _settings;

        public AppearanceViewModel()
        {
            _settings = new Properties.Settings();
            themes.Add(new Link { DisplayName = "dunkel", Source = ThemeManager.DarkThemeSource });
            themes.Add(new Link { DisplayName = "hell", Source = ThemeManager.LightThemeSource });
            themes.Add(new Link { DisplayName = "bing", Source = new Uri("/draderex.RemoteClient;component/Themes/Bing.xaml", UriKind.Relative) });

            // Only FontSize.Large is shown as "large". Every other size ThemeManager holds is
            // shown as "small".
            SelectedFontSize = ThemeManager.Current.FontSize == FontSize.Large ? FontLarge : FontSmall;
            SyncThemeAndColor();

            // Subscribing after the initial sync means the constructor's own assignments do not
            // run through this handler.
            ThemeManager.Current.PropertyChanged += OnThemeManagerPropertyChanged;
        }

        void SyncThemeAndColor()
        {
            // FirstOrDefault yields null when the current theme source matches none of the three
            // links. Because the property setters run here, any value that differs from the held
            // selection is also written back to ThemeManager and saved.
            SelectedTheme = themes.FirstOrDefault(l => l.Source.Equals(ThemeManager.Current.ThemeSource));
            SelectedAccentColor = ThemeManager.Current.AccentColor;
        }

        void OnThemeManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ThemeSource" || e.PropertyName == "AccentColor")
            {
                SyncThemeAndColor();
            }
        }

        public LinkCollection Themes
        {
            get { return themes; }
        }

        public string[] FontSizes
        {
            get { return new[] { FontSmall, FontLarge }; }
        }

        public Color[] AccentColors
        {
            get { return accentColors; }
        }

        public Link SelectedTheme
        {
            get
            {
                return selectedTheme;
            }
            set
            {
                // The comparison is by reference, so a different Link object with an equal Source
                // still counts as a change.
                if (!object.ReferenceEquals(selectedTheme, value))
                {
                    selectedTheme = value;
                    OnPropertyChanged("SelectedTheme");

                    // A null value only clears the selection; the theme and settings stay as they are.
                    if (value != null)
                    {
                        ThemeManager.Current.ThemeSource = value.Source;
                        _settings.ThemeSource = value.Source;
                        _settings.Save();
                    }
                }
            }
        }

        public string SelectedFontSize
        {
            get
            {
                return selectedFontSize;
            }
            set
            {
                if (selectedFontSize != value)
                {
                    selectedFontSize = value;
                    OnPropertyChanged("SelectedFontSize");

                    // Any value other than "large", including null, selects FontSize.Medium. The
                    // "small" label therefore maps to Medium.
                    ThemeManager.Current.FontSize = value == FontLarge ? FontSize.Large : FontSize.Medium;
                }
            }
        }

        public Color SelectedAccentColor
        {
            get
            {
                return selectedAccentColor;
            }
            set
            {
                if (selectedAccentColor != value)
                {
                    // Stores the palette entry whose A, R, G and B all equal the value, or
                    // default(Color) if the value is not in the palette. For example, 0x3399FF at
                    // alpha 255 stores the second entry. ThemeManager and the settings below still
                    // receive the value itself.
                    selectedAccentColor = AccentColors.Where(c => c.A == value.A)
                                                       .Where(c => c.R == value.R)
                                                       .Where(c => c.G == value.G)
                                                       .Where(c => c.B == value.B).FirstOrDefault();

                    OnPropertyChanged("SelectedAccentColor");

                    ThemeManager.Current.AccentColor = value;
                    _settings.AccentColor = value;
                    _settings.Save();
                }
            }
        }
    }
}
