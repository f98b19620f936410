/*
 * Holds one error log entry: a type, date and user from a header array, and the log text stored
 * Base64-encoded. The text is decoded again for the tree node and the list row.
 */
using System;
using System.Text;
using DalvaFen.Properties;
using System.Windows.Forms;

namespace DalvaFen {
    public class zentaRex : listableWrapper {
        public string errType;
        public string errUser;
        public string errDate;
        public string errCont;

        public zentaRex() { }
        public zentaRex(string[] errInfo, string errCont) {
            // "E" maps to "Backend"; any other value maps to ".NET".
            this.errType = (errInfo[0] == "E" ? "Backend" : ".NET");

            DateTime DTtemp;
            // The return value is ignored, so a date that fails to parse leaves DTtemp at
            // DateTime.MinValue, and its short date is shown.
            DateTime.TryParseExact(errInfo[1].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out DTtemp);

            this.errDate = DTtemp.ToShortDateString();
            this.errUser = errInfo[2];
            // The text is encoded with Encoding.Default here and decoded with the same encoding in
            // ToTreeNode and ToListViewItem; both sides must keep using the same encoding.
            this.errCont = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(errCont));
        }

        public TreeNodeEx ToTreeNode() {
            return new TreeNodeEx(this.displayName(), 3, Encoding.Default.GetString(Convert.FromBase64String(this.errCont)));
        }
        public override ListViewItem ToListViewItem() {
            // The log text is kept in full in Tag.
            return new ListViewItem(new[] { this.displayName(), "..." }) { Tag = Encoding.Default.GetString(Convert.FromBase64String(this.errCont)) };
        }
        /// <summary>
        /// Produces, for example, "&lt;date&gt;, User u, Backend".
        /// </summary>
        public string displayName() {
            return this.errDate + ", User " + this.errUser + ", " + this.errType;
        }
    }
}
