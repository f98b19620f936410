/*
 * Loads the appearance view's XAML and gives it a new AppearanceViewModel as data context.
 */
using draderex.RemoteClient.ViewModels;

namespace draderex.RemoteClient.Views
{
    public partial class AppearanceView 
    {
        public AppearanceView()
        {
            InitializeComponent();
            this.DataContext = new AppearanceViewModel();
        }
    }
}
