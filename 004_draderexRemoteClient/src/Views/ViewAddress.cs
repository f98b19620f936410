/*
 * Holds the relative URIs of the XAML views used as navigation targets. For example,
 * SettingsViewModel's cancel command navigates to ProvideDocumentsView. Each is one shared
 * read-only instance.
 */
using System;

namespace draderex.RemoteClient.Views
{
    public static class ViewAddress
    {
        public static readonly Uri ProvideDocumentsView = new Uri("/Views/ProvideDocumentsView.xaml", UriKind.Relative);
        public static readonly Uri HistoryLogView = new Uri("/Views/HistoryLogView.xaml", UriKind.Relative);
        public static readonly Uri ServerSettingsView = new Uri("/Views/ServerSettingsView.xaml", UriKind.Relative);
        public static readonly Uri AppearanceView = new Uri("/Views/AppearanceView.xaml", UriKind.Relative);
        public static readonly Uri LanguageView = new Uri("/Views/LanuguageView.xaml", UriKind.Relative);
    }
}
