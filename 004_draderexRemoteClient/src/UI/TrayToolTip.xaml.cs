/*
 * Code-behind for a tray tooltip that runs a background storyboard: applying the template caches
 * and starts the named border's BackgroundAnimation, and theme changes restart it and refresh
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using draderex.RemoteClient.UI.Themes;

namespace draderex.RemoteClient.UI
{
    /// <summary>
    /// Interaction logic for TrayToolTip.xaml
    /// </summary>
    public partial class TrayToolTip
    {
        private Storyboard _backgroundAnimation;

        public TrayToolTip()
        {
            InitializeComponent();

            ThemeManager.Current.PropertyChanged += _OnAppearanceManagerPropertyChanged;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If no Border has this name, the field stays null and later restarts do nothing.
            if (FindName("TrayToolTipBorder") is Border routinesSetBorder)
            {
                _backgroundAnimation = routinesSetBorder.Resources["BackgroundAnimation"] as Storyboard;

                _backgroundAnimation?.Begin();
            }
        }

        private void _OnAppearanceManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a ThemeSource change restarts the animation; every property change still
            // triggers UpdateLayout.
            if (e.PropertyName == "ThemeSource")
            {
                _backgroundAnimation?.Begin();
            }
            
            UpdateLayout();
        }
    }
}
