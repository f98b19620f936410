/*
 * Holds one installed-program entry, with the name, version and publisher passed through
 * StringHelper.NormalizeAnsi, and turns it into a tree node whose rows list those fields, the
 * install date and the registry key. The GetHashCode XOR leaves out the publisher. It throws when
 * any of its four fields is null, as it is after the parameterless constructor.
 */
using System;

namespace DalvaFen
{
    public class InstalledProgramsEntryWrapper
    {
        public string productName;
        public string productVersion;
        public string publisher;
        public DateTime installDate;
        public string regKey;

        public InstalledProgramsEntryWrapper()
        { }

        public InstalledProgramsEntryWrapper(string pName, string pVer, string publisher, DateTime instDate, string regKey)
        {
            productName = StringHelper.NormalizeAnsi(pName);
            productVersion = StringHelper.NormalizeAnsi(pVer);
            this.publisher = StringHelper.NormalizeAnsi(publisher);
            this.installDate = instDate;
            this.regKey = regKey;
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= productName.GetHashCode();
            hash ^= productVersion.GetHashCode();
            hash ^= installDate.GetHashCode();
            hash ^= regKey.GetHashCode();
            return hash;
        }

        public TreeNodeEx ToTreeNode()
        {
            return new TreeNodeEx(productName, 0, ToListViewItems());
        }

        private System.Windows.Forms.ListViewItem[] ToListViewItems()
        {
            return new System.Windows.Forms.ListViewItem[]{
                    new System.Windows.Forms.ListViewItem(new string[]{ Properties.Strings.Product_name,productName }),
					new System.Windows.Forms.ListViewItem(new string[]{ Properties.Strings.Version,productVersion }),
					new System.Windows.Forms.ListViewItem(new string[]{ Properties.Strings.Publisher,publisher }),
					new System.Windows.Forms.ListViewItem(new string[]{ Properties.Strings.Install_Date,installDate==new DateTime(1970,1,1)?"N/A":installDate.ToShortDateString()}),
					new System.Windows.Forms.ListViewItem(new string[]{ Properties.Strings.Registry_key,regKey })
                    };
        }
    }
}
