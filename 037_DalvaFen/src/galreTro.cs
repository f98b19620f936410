/*
 * Holds a name, version, type and details, and renders them as a two-column list row.
 */
using System;
using DalvaFen.Properties;
using System.Windows.Forms;

namespace DalvaFen {
    public class galreTro : listableWrapper {
        public galreTro() { }
        public galreTro(string name, string version, string type, string details) { 
            this.Name = name;
            this.Version = version;
            this.Type = type;
            this.Details = details;
    }
        public string Name;
        public string Version;
        public string Type;
        public string Details;

        /// <summary>
        /// For example, Name "X", Version "2.1", Type "T" and Details "D" give "X 2.1" and "T / D";
        /// a null field formats as empty text.
        /// </summary>
        public override ListViewItem ToListViewItem() {
            return new ListViewItem(new[] { string.Format("{0} {1}", this.Name, this.Version), string.Format("{0} / {1}", this.Type, this.Details) });
        }
    }
}
