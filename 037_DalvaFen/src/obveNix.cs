/*
 * Holds an entry's four header fields and its valsaRex entries. It renders a summary row, and a
 * tree node with one row per entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalvaFen {
    public class obveNix : listableWrapper {
        public string proBereich;
        public string proBezeich;
        public string proDate;
        public string proErfolg;

        public List<valsaRex> proEntries = new List<valsaRex>();

        public obveNix() { }
        /// <summary>
        /// Requires at least four elements, in the order proBereich, proBezeich, proDate,
        /// proErfolg.
        /// </summary>
        public obveNix(string[] proInfo) {
            this.proBereich = proInfo[0];
            this.proBezeich = proInfo[1];
            this.proDate = proInfo[2];
            this.proErfolg = proInfo[3];
        }

        public ListViewItem[] ToListViewItems() {
            List<ListViewItem> retList = new List<ListViewItem>();
            this.proEntries.ForEach(delegate (valsaRex thisEntry) {
                retList.Add(thisEntry.ToListViewItem());
            });

            return retList.ToArray();
        }
        public override ListViewItem ToListViewItem() {
            return new ListViewItem(new[] { this.displayName(), this.proErfolg });
        }
        public TreeNodeEx ToTreeNode() {
            // The second argument is 2 when proErfolg is "0" and 0 otherwise.
            return new TreeNodeEx(this.displayName(), this.proErfolg == "0" ? 2 : 0, this.ToListViewItems());
        }
        /// <summary>
        /// For example, proBereich "", proBezeich "B" and proDate "d" give "ALL | B (d)".
        /// </summary>
        public string displayName() {
            return (this.proBereich == "" ? "ALL" : proBereich) + " | " + this.proBezeich + " (" + this.proDate + ")";
        }
    }
}
