using draderex.RemoteClient.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace draderex.RemoteClient.Services
{
    public class ProtocolService
    {
        private static readonly ProtocolService _instance = new ProtocolService();

        /// <summary>
        /// Entries are keyed and ordered by ReferenceTime; an entry whose time is already taken is
        /// moved to the next free tick (see ProtocolEntry.ReferenceTime).
        /// </summary>
        private static readonly SortedList<DateTime, ProtocolEntry> _protocol = new SortedList<DateTime, ProtocolEntry>();

        #region Properties
        /// <summary>
        /// Ermöglicht den Zugriff auf das vollständige Protokoll
        /// </summary>
        public static ReadOnlyCollection<ProtocolEntry> Protocol
        {
            // Returns a snapshot copy in time order; entries added later do not show up in a list
            // already handed out.
            get { return _protocol.Values.ToList().AsReadOnly(); }
        }
        #endregion

        #region Konstruktion
        /// <summary>
        /// Privater Standardkonstruktor
        /// </summary>
        private ProtocolService()
        {
        }
        #endregion

        #region Public Methoden

        /// <summary>
        /// Speichert einen Protokolleintrag
        /// </summary>
        public static void WriteEntry(ProtocolEntry entry)
        {
            // All writes go through the single private instance, which is also passed as the
            // sender of EntryAdded.
            _instance._Log(entry);
        }

        /// <summary>
        /// Speichert einen Protokolleintrag
        /// </summary>
        public static void WriteEntry(DateTime referenceTime, string recordDescription, string documentTitle, string documentType, string info, bool success = true)
        {
            ProtocolEntry entry = new ProtocolEntry 
                {
                    ReferenceTime = referenceTime,
                    RecordDescription = recordDescription,
                    DocumentTitle = documentTitle,
                    DocumentType = documentType,
                    Status = success ? ProtocolEntryStatus.Success : ProtocolEntryStatus.Error,
                    Information = info,
                };

            _instance._Log(entry);
        }

        /// <summary>
        /// Fügt den Eintrag dem Protokoll hinzu
        /// </summary>
        private void _Log(ProtocolEntry entry)
        {
            while (_protocol.ContainsKey(entry.ReferenceTime))
                entry.ReferenceTime = entry.ReferenceTime.AddTicks(1);
            _protocol.Add(entry.ReferenceTime, entry);
            OnEntryAdded(entry);
        }
        #endregion

        #region Events und Event Raiser
        /// <summary>
        /// Ein Protokolleintrag wurde hinzugefügt
        /// </summary>
        public static event EventHandler<ProtocolEntry> EntryAdded;

        /// <summary>
        /// Löst das Event EntryAdded aus
        /// </summary>
        protected virtual void OnEntryAdded(ProtocolEntry entry)
        {
            // Copying the handler first keeps it from turning null between the check and the call.
            var handler = EntryAdded;
            if (handler != null)
                handler(_instance, entry);
        }
        #endregion
    }
}
