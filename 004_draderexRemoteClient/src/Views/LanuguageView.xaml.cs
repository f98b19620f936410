namespace draderex.RemoteClient.Views
{
    public partial class LanuguageView { public LanuguageView() { InitializeComponent(); DataContext = new ViewModels.SettingsViewModel(); } }
}
