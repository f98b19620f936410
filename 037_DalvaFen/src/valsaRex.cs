/*
 * Holds one entry built from a string array and shows it as a list row, with long text kept in
 * Tag.
 */
using System.Windows.Forms;

namespace DalvaFen {
    public class valsaRex {
        public string proType;
        public string proShort;
        public string proLong;
        public string proDate;

        public valsaRex() { }

        /// <summary>
        /// Requires at least four elements, in the order type, short text, long text, date.
        /// </summary>
        public valsaRex(string[] proEntries) {
            this.proType = proEntries[0];
            this.proShort = proEntries[1];
            this.proLong = proEntries[2];
            this.proDate = proEntries[3];
        }

        public string displayName() {
            return "(" + this.proDate + ", " + this.proType + ") " + proShort;
        }

        /// <summary>
        /// proLong longer than 60 characters shows "..." and goes to Tag in full; otherwise it is
        /// shown and Tag stays null.
        /// </summary>
        public ListViewItem ToListViewItem() {
            ListViewItem retEntry = new ListViewItem(new[] { this.displayName(), (this.proLong.Length > 60 ? "..." : this.proLong) });

            if (this.proLong.Length > 60) {
                retEntry.Tag = this.proLong;
            }

            return retEntry;
        }
    }
}
