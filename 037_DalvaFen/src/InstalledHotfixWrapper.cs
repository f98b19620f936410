/*
 * Holds one installed update's properties and turns them into a tree node labelled "HotFixID
 * (Description)". The node carries five label/value rows for a list view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen {
    public class InstalledHotfixWrapper {
        public string Caption { get; set; }
        public string CSName { get; set; }
        public string Description { get; set; }
        public string FixComments { get; set; }
        public string HotFixID { get; set; }
        public DateTime InstallDate { get; set; }
        public string InstalledBy { get; set; }
        public DateTime InstalledOn { get; set; }
        public string Name { get; set; }
        public string ServicePackInEffect { get; set; }
        public string Status { get; set; }

        public InstalledHotfixWrapper() {
        }

        public TreeNodeEx ToTreeNode() {
            return new TreeNodeEx(this.HotFixID + " (" + this.Description + ")", this.ToListViewItems());
        }

        /// <summary>
        /// Only five properties appear: HotFixID, Description, InstalledBy, InstalledOn as a short
        /// date in the current culture, and Caption under the "URL" label. The other properties are
        /// not displayed. An InstalledOn that was never set shows DateTime.MinValue.
        /// </summary>
        public ListViewItem[] ToListViewItems() {
            System.Collections.Generic.List<ListViewItem> retList = new System.Collections.Generic.List<ListViewItem>();

            retList.Add(new ListViewItem(new[] { "Hotfix ID", this.HotFixID }));
            retList.Add(new ListViewItem(new[] { Strings.Description, this.Description }));
            retList.Add(new ListViewItem(new[] { Strings.Installed_By, this.InstalledBy }));
            retList.Add(new ListViewItem(new[] { Strings.Installed_On, this.InstalledOn.ToShortDateString() }));
            retList.Add(new ListViewItem(new[] { "URL", this.Caption }));

            return retList.ToArray();
        }
    }
}
