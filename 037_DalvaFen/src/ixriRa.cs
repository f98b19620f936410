/*
 * Holds one configuration entry and shows it as a list row, with long content shortened in the
 * visible column.
 */
using System.Windows.Forms;

namespace DalvaFen {
    public class ixriRa : listableWrapper {
        public string cfgUser;
        public string cfgBereich;
        public string cfgParamName;
        public string cfgContent;


        public ixriRa() { }

        public ixriRa(string cfgUser, string cfgBereich, string cfgParamName, string cfgContent) {
            this.cfgUser = cfgUser;
            this.cfgBereich = cfgBereich;
            this.cfgParamName = cfgParamName;
            this.cfgContent = cfgContent;
        }

        /// <summary>
        /// Content longer than 60 characters shows "..." and keeps the full text in Tag. Shorter
        /// content is shown directly and Tag stays null; for example, 61 characters give "...".
        /// </summary>
        public override ListViewItem ToListViewItem() {
            ListViewItem retEntry = new ListViewItem(new[] { this.displayName(), (this.cfgContent.Length > 60 ? "..." : this.cfgContent) });

            if (this.cfgContent.Length > 60) {
                retEntry.Tag = this.cfgContent;
            }

            return retEntry;
        }
        /// <summary>
        /// For example, cfgBereich "", cfgParamName "P" and cfgUser "u" give "ALL | P (u)"; with an
        /// empty user the suffix is left out.
        /// </summary>
        public string displayName() {
            return (this.cfgBereich == "" ? "ALL" : this.cfgBereich) + " | " + this.cfgParamName + (this.cfgUser != "" ? " (" + this.cfgUser + ")" : "");
        }
    }
}
