/*
 * Wraps a Backend in a WinForms ListViewGroup. The group header is the backend name, or a
 * formatted "default system" resource string when the group is flagged as default. The group's Tag
 * points back to the wrapper. This lets the implicit conversion from ListViewGroup recover the
 * wrapper from any group a list view hands back. Groups built elsewhere convert to null.
 */
using System;
using System.Windows.Forms;

namespace DalreRel.Tools.LinkHelper
{
    internal class BackendListViewGroup
    {
        private ListViewGroup _listViewGroup;
        private Backend _backend;
        private bool _isDefault;

        public BackendListViewGroup(Backend backend)
            : this(backend, false)
        {
        }

        public BackendListViewGroup(Backend backend, bool isDefault)
        {
            if (backend == null)
            {
                throw new ArgumentNullException("backend");
            }

            _backend = backend;
            _isDefault = isDefault;

            if (_isDefault)
            {
                _listViewGroup = new ListViewGroup(string.Format(Properties.Resources.Default_System___0__, _backend.Name));
            }
            else
            {
                _listViewGroup = new ListViewGroup(_backend.Name);
            }

            // This back-reference is what the ListViewGroup-to-wrapper conversion reads; without
            // it that conversion returns null.
            _listViewGroup.Tag = this;
        }

        public Backend Backend
        {
            get { return _backend; }
        }

        public ListViewGroup ListViewGroup
        {
            get { return _listViewGroup; }
        }

        public bool IsDefault { get { return _isDefault; } }

        public static implicit operator ListViewGroup(BackendListViewGroup backendListViewGroup)
        {
            if (backendListViewGroup != null)
            {
                return backendListViewGroup.ListViewGroup;
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null group and for any group whose Tag holds something other than
        /// this wrapper type.
        /// </summary>
        public static implicit operator BackendListViewGroup(ListViewGroup listViewGroup)
        {
            if (listViewGroup != null && listViewGroup.Tag is BackendListViewGroup)
            {
                return listViewGroup.Tag as BackendListViewGroup;
            }
            return null;
        }
    }
}
