/*
 * A ListView row for one Client, placed in the group given to the constructor. The row text is the
 * client name. Sub-items follow in this order: URI, backend bin path, version, state text and
 * local path. When the backend's State is NotFound, the URI cell is left empty and the tooltip
 * reports the missing system instead of path and version. An implicit conversion returns the
 * wrapped Client, or null for a null item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalreRel.Tools.LinkHelper
{
    internal class ClientListViewItem : ListViewItem
    {
        private Client _client;

        public ClientListViewItem(Client client, ListViewGroup group)
            :base(group)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            _client = client;
            Text = client.Name;

            var backend = _client.Backend;
            // Only NotFound counts as missing here, so any other state still gets a URI and the
            // path/version tooltip.
            var backendExists = backend.State != BackendState.NotFound;

            // The URI uses the same format as Client.Uri and is left null when the backend was not
            // found.
            SubItems.Add(
                backendExists
                    ? $"draderex://{_client.Backend.Alias}/{_client.Alias}/"
                    : null);
            SubItems.Add(_client.Backend.BinPath);
            SubItems.Add(_client.Backend.Version);
            SubItems.Add(_GetBackendStateText(_client.Backend.State));
            // A null LocalPath is shown as the "not defined" resource text.
            SubItems.Add(_client.Backend.LocalPath ?? Properties.Resources._not_defined_);

            // The backend name is shown separately only when it differs from BinPath, so the path
            // is not printed twice.
            ToolTipText = backendExists
                ? (backend.Name != backend.BinPath)
                    ? string.Format(Properties.Resources._0___Path___1___Version___2_, backend.Name, backend.BinPath, backend.Version)
                    : string.Format(Properties.Resources.Path___0___Version___1_, backend.BinPath, backend.Version)
                : string.Format(Properties.Resources.The_system__0__could_not_be_found_, 
                    (backend.Name != backend.BinPath)
                        ? $"{backend.Name} ({backend.BinPath})" 
                        : backend.BinPath);
        }

        public Client Client
        {
            get { return _client; }
        }

        public Bitmap Image
        {
            get { return _client.Image; }
        }

        public static implicit operator Client(ClientListViewItem item)
        {
            if (item != null)
            {
                return item.Client;
            }
            return null;
        }

        /// <summary>
        /// Every state other than Existing, not only NotFound, is shown with the not-found text.
        /// </summary>
        private string _GetBackendStateText(BackendState state)
        {
            return state == BackendState.Existing
                ? Properties.Resources.BackendState_Existing
                : Properties.Resources.BackendState_NotFound;
        }
    }
}
