/*
 * Mirrors ProtocolService's static protocol into an ObservableCollection for binding. The
 * constructor copies the existing entries, then subscribes to EntryAdded, and new entries are
 * appended on the UI thread. CurrentEntry always follows the most recently added entry. Its setter
 * also raises a notification for SelectedEntryStatus, which is derived from CurrentEntry.
 */
using System;
using System.Collections.ObjectModel;
using draderex.RemoteClient.Model;
using draderex.RemoteClient.Services;
using System.Threading.Tasks;

namespace draderex.RemoteClient.ViewModels
{
    public class HistoryLogViewModel : ViewModelBase
    {
        public ObservableCollection<ProtocolEntry> Protocol
        {
            get
            {
                return _protocol;
            }
        }

        private System.Threading.Tasks.TaskFactory _uiFactory;


        private ObservableCollection<ProtocolEntry> _protocol = new ObservableCollection<ProtocolEntry>();
        private ProtocolEntry _currentEntry;

        public HistoryLogViewModel()
        {
            // The scheduler is taken from the synchronization context of the constructing thread.
            // The object must therefore be created on the UI thread for later adds to reach the
            // bound collection there.
            _uiFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
            ProtocolService.EntryAdded += ProtocolService_EntryAdded;

            // After the loop, CurrentEntry is the last existing entry, or stays null if the
            // protocol is empty.
            foreach (ProtocolEntry entry in ProtocolService.Protocol)
            {
                _protocol.Add(entry);
                CurrentEntry = entry;
            }
        }

        private void ProtocolService_EntryAdded(object sender, ProtocolEntry e)
        {
            // The Contains check runs on whichever thread raises EntryAdded. Only the add and the
            // selection are posted to the UI scheduler.
            if (!Protocol.Contains(e))
            {
                _uiFactory.StartNew(() =>
                {
                    Protocol.Add(e);
                    CurrentEntry = e;
                });
            }
        }
        public ProtocolEntry CurrentEntry
        {
            get
            {
                return _currentEntry;
            }
            set
            {
                if (value != _currentEntry)
                {
                    _currentEntry = value;
                    OnPropertyChanged("CurrentEntry");
                    OnPropertyChanged("SelectedEntryStatus");
                }
            }
        }

        public string SelectedEntryStatus
        {
            get
            {
                // With no current entry, this returns an empty string rather than null.
                if (CurrentEntry != null)
                    return CurrentEntry.Information;
                else
                    return "";
            }
        }

    }
}
