using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen {
    public class InstalledUpdatesWrapper {
        public DateTime releaseDate;
        public DateTime installDate;

        /// <summary>
        /// The update installed before this one; it is not saved with the detection.
        /// </summary>
        [XmlIgnore]
        public InstalledUpdatesWrapper previous;

        public InstalledUpdatesWrapper() { }
        public InstalledUpdatesWrapper(DateTime releaseDate, DateTime installDate, InstalledUpdatesWrapper previous) {
            this.releaseDate = releaseDate;
            this.installDate = installDate;
            this.previous = previous;
        }

        /// <summary>
        /// 2 when this update was released before the update installed ahead of it, otherwise 0.
        /// </summary>
        public int GetDisplayState() {
            return (previous != null && releaseDate < previous.releaseDate) ? 2 : 0;
        }

        public TreeNodeEx ToTreeNode() {
            ListViewItem[] items = new ListViewItem[] {
                new ListViewItem(new[] { Strings.Update_Release_Date, releaseDate.ToShortDateString() }),
                new ListViewItem(new[] { Strings.Update_Install_Date_Time, installDate.ToString() })
            };
            if (GetDisplayState() == 2) {
                items = new ListViewItem[] { items[0], items[1], new ListViewItem(new[] { Strings.Warning, Strings.Updates_installed_in_wrong_order }) };
            }
            return new TreeNodeEx(releaseDate.ToShortDateString(), GetDisplayState(), items);
        }
    }
}
