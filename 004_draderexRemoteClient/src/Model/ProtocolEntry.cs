using System;

namespace draderex.RemoteClient.Model
{
    public class ProtocolEntry
    {
        /// <summary>
        /// Host fügt den Zeitpunkt der beginnenden Kommunikation im empfangenen Record hinzu und verwendet diesen Wert als ReferenceTime.
        /// Wurde bei der Kommunikation mit einem ReferenceTime-Wert erzeugt, der bereits im Protokoll enthalten ist, wird er für diesen Eintrag
        /// inkrementiert. So ist bei einer Kommunikation immer sichergestellt, dass der ReferenceTime-Wert auch als ID im Protkoll verwendet
        /// werden kann. Damit ist es möglich, dem Record5 mitzugeben welche Protokolleinträge im Client anzupassen wären. (Workaround: nicht im
        /// Protokoll enthaltene Individualentstehungen im Host markieren und Client starten neu (wäre aber so als fix zu betrachten))        /// </summary>
        public DateTime ReferenceTime { get; set; }
        /// <summary>
        /// As a protocol key, this value must be unique among all logged entries.
        /// </summary>
        public string RecordDescription { get; set; }
        public string DocumentTitle { get; set; }
        public string DocumentType { get; set; }
        public ProtocolEntryStatus Status { get; set; }
        public string Information { get; set; }
    }
}
