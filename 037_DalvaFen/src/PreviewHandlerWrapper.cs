/*
 * Holds a preview handler's name and id, both passed through NormalizeAnsi, plus its extensions.
 * It turns them into a tree node with one row per extension.
 */
using System.Collections.Generic;
using System.Linq;
using DalvaFen.Properties;
using System.Windows.Forms;

namespace DalvaFen {
    public class PreviewHandlerWrapper {
        public string handlerName;
        public string handlerID;
        public List<string> assocExtensions;

        public PreviewHandlerWrapper() { }
        /// <summary>
        /// Only this constructor creates assocExtensions. An object built with the parameterless
        /// constructor needs the list assigned before ToTreeNode is called.
        /// </summary>
        public PreviewHandlerWrapper(string handlerName, string handlerID) {
            this.handlerName = handlerName.NormalizeAnsi();
            this.handlerID = handlerID.NormalizeAnsi();
            this.assocExtensions = new List<string>();
        }

        /// <summary>
        /// List&lt;string&gt; does not override GetHashCode, so the list contributes its object
        /// identity, not its contents.
        /// </summary>
        public override int GetHashCode() {
            return 0 ^
                this.handlerName.GetHashCode() ^
                this.handlerID.GetHashCode() ^
                this.assocExtensions.GetHashCode();
        }

        public TreeNodeEx ToTreeNode() {
            return new TreeNodeEx(this.handlerName, 0, this.ToListViewItems());
        }
        private ListViewItem[] ToListViewItems() {
            List<ListViewItem> items = new List<ListViewItem>();

            // Adds one row per extension in list order; an empty list gives a node with no rows.
            this.assocExtensions.ForEach(delegate (string ae) {
                items.Add(new ListViewItem(new[] { Strings.Filetype, ae.ToString() }));
            });

            return items.ToArray();
        }
    }
}
