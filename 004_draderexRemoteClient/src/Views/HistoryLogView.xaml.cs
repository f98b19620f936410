/*
 * Builds the view and gives it a new HistoryLogViewModel as its data context.
 */
using draderex.RemoteClient.ViewModels;

namespace draderex.RemoteClient.Views
{
    public partial class HistoryLogView
    {
        public HistoryLogView()
        {
            InitializeComponent();
            this.DataContext = new HistoryLogViewModel();
        }
    }
}
