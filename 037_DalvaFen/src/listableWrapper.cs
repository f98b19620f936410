/*
 * Base class for types that each render as one list row.
 */
using System.Windows.Forms;

namespace DalvaFen {
    public class listableWrapper {
        protected listableWrapper() { }

        /// <summary>
        /// The default returns null; subclasses override it.
        /// </summary>
        public virtual ListViewItem ToListViewItem() {
            return null;
        }
    }
}
