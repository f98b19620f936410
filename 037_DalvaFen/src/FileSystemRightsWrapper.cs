using System;
using System.Collections.Generic;
using System.Resources;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace DalvaFen {
    /// <summary>
    /// One access rule of a file: the identity and its rights as the text of the
    /// FileSystemRights flags, listed one translated right per row.
    /// </summary>
    public class FileSystemRightsWrapper {
        public string identity;
        public string rightsString;

        public FileSystemRightsWrapper() { }
        public FileSystemRightsWrapper(string identity, string rightsString) {
            this.identity = identity;
            this.rightsString = rightsString;
        }

        public ListViewItem[] ToListViewItems() {
            List<ListViewItem> items = new List<ListViewItem>();
            ResourceManager rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);

            foreach (string right in rightsString.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries)) {
                FileSystemRights fsRight;
                // Rights without a name (plain numbers) are shown as they are.
                string text = Enum.TryParse(right, out fsRight) ? rm.GetString("FileSystemRights_" + fsRight.ToString()) : null;
                items.Add(new ListViewItem(new[] { identity, text ?? right }));
            }

            return items.ToArray();
        }
    }
}
