/*
 * Shows the configured backends and their clients in a grouped list, lets the user pick one client
 * to start or select, and edits the shared Configuration: adding, removing and reordering systems,
 * setting defaults, importing and exporting, and creating links. The constructor builds the
 * controls, applies the mode, localizes texts and restores stored view settings. It then
 * initializes all backends in parallel and fills the list, preselecting a client found from
 * binPath and clientId or the default client. Menus, toolbar, context menu, start button and
 * double-click all reach ToolStripMenuItem_Click, which switches on the sender's string Tag. After
 * each refill or selection change the _Can* properties are re-evaluated and the _Set*Enabled
 * helpers keep every copy of a command in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace DalreRel.Tools.LinkHelper
{
    internal class SelectSystemDialog : Form
    {
        /// <summary>
        /// Set once in the constructor. It decides which start controls _SetMode shows, the caption
        /// of buttonStart, and whether File|Start does anything: in Edit mode it returns at once.
        /// </summary>
        private SelectSystemDialogMode _mode;
        /// <summary>
        /// Shared state for the whole dialog: every _Can* property reads it and the command
        /// handlers change it. Its IsDirty flag drives the Save controls and the unsaved-changes
        /// prompt in FormClosing.
        /// </summary>
        private Configuration _configuration;

        /// <summary>
        /// These headers are created in the constructor rather than in InitializeComponent, so the
        /// same objects, and their widths, can be swapped in and out. Details view shows the other
        /// six, and every other view shows only this one. All seven widths are written by
        /// _StoreSettings.
        /// </summary>
        private ColumnHeader _columnCommon;
        private ColumnHeader _columnDescription;
        private ColumnHeader _columnAlias;
        private ColumnHeader _columnPath;
        private ColumnHeader _columnVersion;
        private ColumnHeader _columnState;
        private ColumnHeader _columnLocalPath;
        /// <summary>
        /// Owns components created with it, such as contextMenuStrip, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its Tag is "File|Start" and its DoubleClick is wired to ToolStripMenuItem_Click, so
        /// double-clicking an item runs the same start command as the Start button.
        /// </summary>
        private ListView listViewConfiguration;
        private MenuStrip menuStripMenu;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem largeIconsToolStripMenuItem;
        private ToolStripMenuItem tileToolStripMenuItem;
        private ToolStripMenuItem listToolStripMenuItem;
        private ToolStripMenuItem detailsToolStripMenuItem;
        private ToolStripMenuItem smallIconsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolTipsToolStripMenuItem;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Button buttonStart;
        private ToolStripMenuItem startSelectedSystemToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private PictureBox pictureBoxSelectedSystem;
        private Label labelSelectedSystem;
        private Label labelSelectedSystemDetails1;
        private Label labelHelp;
        private ToolStripMenuItem showNonExistingSystemsToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem removeSelectedSystemToolStripMenuItem;
        private ToolStripMenuItem saveConfigurationToolStripMenuItem;
        private ToolStripMenuItem addSystemToolStripMenuItem;
        private ToolStrip toolStripToolBar;
        private ToolStripButton startSelectedSystemToolStripButton;
        private ToolStripButton saveConfigurationToolStripButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton addSystemToolStripButton;
        private ToolStripButton removeSelectedSystemToolStripButton;
        private ToolStripMenuItem setAsDefaultSystemToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton setAsDefaultSystemToolStripButton;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem toolbarToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem startSelectedSystemContextToolStripMenuItem;
        private ToolStripSeparator startContextToolStripSeparator;
        private ToolStripMenuItem removeSelectedSystemContextToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem setAsDefaultSystemContextToolStripMenuItem;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem upToolStripMenuItem;
        private ToolStripMenuItem downToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripButton upToolStripButton;
        private ToolStripButton downToolStripButton;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem upContextToolStripMenuItem;
        private ToolStripMenuItem downContextToolStripMenuItem;
        private Panel panelInfo;
        private ToolStripMenuItem createLinkToolStripMenuItem;
        private ToolStripMenuItem createLinkContextToolStripMenuItem;
        private ToolStripButton createLinkToolStripButton;
        private ToolStripMenuItem setAsDefaultSystemWithClientSelectionToolStripMenuItem;
        private ToolStripMenuItem openInExplorerToolStrip;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem runCleanUpWizardToolStripMenuItem;
        private ToolStripMenuItem checkForDuplicateAliasesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem importConfigurationToolStripMenuItem;
        private ToolStripMenuItem exportConfigurationToolStripMenuItem;
        private ToolStripMenuItem validateSystemManifestToolStripMenuItem;
        private ToolStripMenuItem copyLinkToolStripMenuItem;
        private ToolStripButton copyLinkToolStripButton;
        private ToolStripMenuItem copyLinkContextToolStripMenuItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem showDefaultBackendOnlyInJumplistMenuItem;
        private ToolStripMenuItem removeLocalStartDirectoryContextToolStripMenuItem;
        private ToolStripMenuItem removeLocalStartDirectoryToolStripMenuItem;

        /// <summary>
        /// Chains to the full constructor in Start mode with a null bin path.
        /// Directory.Exists(null) is false, so the list opens on the default client.
        /// </summary>
        public SelectSystemDialog()
            : this(SelectSystemDialogMode.Start)
        {
        }

        /// <summary>
        /// Passes client id 0 to the full constructor. If GetClient returns null for it, every
        /// client of the matching backend is selected instead.
        /// </summary>
        public SelectSystemDialog(string binPath)
            : this(SelectSystemDialogMode.Start, binPath, 0)
        {
        }

        public SelectSystemDialog(string binPath, int clientId)
            : this(SelectSystemDialogMode.Start, binPath, clientId)
        {
        }

        public SelectSystemDialog(SelectSystemDialogMode mode, string binPath)
            : this(mode, binPath, 0)
        {
        }

        /// <summary>
        /// With no bin path, no backend lookup happens, and the selection falls back to the default
        /// client, if any.
        /// </summary>
        public SelectSystemDialog(SelectSystemDialogMode mode)
            : this(mode, null, 0)
        {
        }

        /// <summary>
        /// Mirrors the toolbar's visibility so _SetToolbarVisible acts only on a real change. It
        /// starts true, matching the Toolbar menu item, which InitializeComponent leaves checked.
        /// </summary>
        private bool _toolbarVisible = true;

        /// <summary>
        /// Order matters. InitializeComponent must create the controls before anything touches
        /// them, and the column headers must exist before _LocalizeUI and _RestoreSettings set
        /// their text and widths. _LocalizeUI runs after _SetMode, so the button caption it sets is
        /// the one that stays.
        /// </summary>
        public SelectSystemDialog(SelectSystemDialogMode mode, string binPath, int clientId)
        {
            _mode = mode;

            // Everything below reads or writes controls, so this call must come first.
            this.InitializeComponent();
            // icon
            Icon = Properties.Resources.DRADEREX;

            // analyzed to display cancel button in start dialog
            DialogResult = DialogResult.Cancel;

            // All seven headers are built up front, but only _columnCommon is attached, which
            // matches the initial Tile view. View_CheckedChanged swaps the set later.
            _columnCommon = new ColumnHeader();
            _columnDescription = new ColumnHeader();
            _columnAlias = new ColumnHeader();
            _columnPath = new ColumnHeader();
            _columnVersion = new ColumnHeader();
            _columnState = new ColumnHeader();
            _columnLocalPath = new ColumnHeader();

            listViewConfiguration.Columns.Add(_columnCommon);

            _configuration = new Configuration();

            // _SetMode decides which start controls are visible, and _LocalizeUI then gives the
            // button its final caption.
            _SetMode();
            _LocalizeUI();
            // Restoring a checked Show Non-Existing Systems item raises its CheckStateChanged
            // handler, which fills the list once here, before the backends are initialized. The
            // list is filled again at the end of the constructor.
            _RestoreSettings();

            // Each Initialize call runs on a thread-pool thread, so it must not touch the form's
            // controls. Parallel.ForEach returns only after every call has finished, so the
            // matching code below sees initialized backends.
            Parallel.ForEach(_configuration.Backends, (backend) => { backend.Initialize(); });

            bool found = false;

            // A null or non-existing directory skips the lookup entirely. Trailing backslashes are
            // trimmed first, so "C:\sys\" and "C:\sys" build the same probe backend.
            if (System.IO.Directory.Exists(binPath))
            {
                binPath = binPath.TrimEnd('\\');
                // This backend is built only to be compared with the configured backends through
                // Backend's == operator. It is never added to the configuration.
                Backend dummyBackend = new Backend(binPath);

                foreach (Backend backend in _configuration.Backends)
                {
                    if (backend == dummyBackend)
                    {
                        // If GetClient finds the requested client, only that client is selected.
                        // Otherwise every client of the backend is selected, with the default
                        // group skipped so the selection lands in the backend's own group.
                        Client client = backend.GetClient(clientId);
                        if (client != null)
                        {
                            _SetListViewData(client);
                        }
                        else
                        {
                            _SetListViewData(true, backend.Clients);
                        }
                        // The loop does not break. If several backends compare equal, each one
                        // refills the list, and the last one's selection is what remains.
                        found = true;
                    }
                }
            }

            // This item uses CheckOnClick. Syncing it to the configuration here gives the Tools
            // handler a known starting point to compare against.
            showDefaultBackendOnlyInJumplistMenuItem.Checked = _configuration.DefaultBackendOnlyInJumplist;

            // Nothing matched the bin path, so the list shows the default client selected, or no
            // selection.
            if (!found)
            {
                _SetListViewData();
            }
        }

        // return selected Client if only one is selected
        public Client SelectedClient
        {
            get
            {
                // Returns null for zero or for several selected items, so a caller reading this
                // after ShowDialog must handle null even when the result is OK.
                if (listViewConfiguration.SelectedItems.Count == 1)
                {
                    return listViewConfiguration.SelectedItems[0] as ClientListViewItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Refills the list and selects the configured default client. With no default client, an
        /// empty array refills the list without selecting anything.
        /// </summary>
        private void _SetListViewData()
        {
            if (_configuration.DefaultClient != null)
            {
                _SetListViewData(_configuration.DefaultClient);
            }
            else
            {
                _SetListViewData(new Client[] { });
            }
        }

        /// <summary>
        /// Normal refill: matching clients are selected in every group, including the group marked
        /// IsDefault.
        /// </summary>
        private void _SetListViewData(params Client[] selectedClients)
        {
            _SetListViewData(false, selectedClients);
        }

        /// <summary>
        /// Rebuilds all groups, items and image lists from the configuration through
        /// SelectSystemHelper.GenerateListViewItems. The items are new objects, so the previous
        /// selection is restored by matching clients. Afterwards every command's enabled state is
        /// recomputed from the new selection. ignoreSelectDefault keeps items in the IsDefault
        /// group from being selected.
        /// </summary>
        private void _SetListViewData(bool ignoreSelectDefault, params Client[] selectedClients)
        {
            // The copy lets matched clients be removed as they are found, so each requested client
            // selects at most its first matching item.
            List<Client> selectedItems = new List<Client>(selectedClients);

            // BeginUpdate suppresses repainting while the list is cleared and rebuilt. EndUpdate
            // below repaints once.
            listViewConfiguration.BeginUpdate();
            listViewConfiguration.Items.Clear();
            listViewConfiguration.Groups.Clear();

            ListViewGroup[] groups;
            ListViewItem[] items;
            ImageList largeImageList, smallImageList;

            // The helper is told whether NotFound backends should appear. The image lists are
            // replaced on every refill, together with the items that index into them.
            SelectSystemHelper.GenerateListViewItems(_configuration, showNonExistingSystemsToolStripMenuItem.Checked, out groups, out items, out largeImageList, out smallImageList);

            listViewConfiguration.LargeImageList = largeImageList;
            listViewConfiguration.SmallImageList = smallImageList;

            listViewConfiguration.Groups.AddRange(groups);
            listViewConfiguration.Items.AddRange(items);

            listViewConfiguration.EndUpdate();

            // check for selected items
            if (selectedItems.Count > 0)
            {
                foreach (ListViewItem item in listViewConfiguration.Items)
                {
                    if (ignoreSelectDefault)
                    {
                        // Assumes every generated item belongs to a group. An item whose group Tag
                        // is not a BackendListViewGroup is never skipped here.
                        BackendListViewGroup backendGroup = item.Group.Tag as BackendListViewGroup;
                        if (backendGroup != null && backendGroup.IsDefault)
                        {
                            continue;
                        }
                    }

                    // Matching compares the item, taken as a Client, with the requested clients,
                    // so a selection survives the rebuild as long as the same clients still exist.
                    if (selectedItems.Contains(item as ClientListViewItem))
                    {
                        item.Selected = true;
                        // Removing the match keeps a client that appears in two groups from being
                        // selected twice.
                        selectedItems.Remove(item as ClientListViewItem);
                    }

                    // scroll to first selected item
                    if (listViewConfiguration.SelectedIndices.Count > 0)
                    {
                        // This runs on every iteration once anything is selected, and it scrolls
                        // to the lowest selected index, which is the first selected item.
                        listViewConfiguration.EnsureVisible(listViewConfiguration.SelectedIndices[0]);
                    }
                }
            }

            // The _Can* getters read the selection just restored, so these calls must follow the
            // selection loop.
            _SetStartEnabled(_CanStart);
            _SetRemoveEnabled(_CanRemove);
            _SetRemoveLocalStartDirectoryEnabled(_CanRemoveLocalStartDirectory);
            _SetSetDefaultEnabled(_CanSetDefault);
            _SetSetDefaultBackendEnabled(_CanSetDefaultBackend);
            _SetSelectAllEnabled(_CanSelectAll);
            _SetCopyLinkEnabled(_CanCopyLink);
            _SetCreateLinkEnabled(_CanCreateLink);
            _SetOpenInExplorerEnabled(_CanOpenInExplorer);
            _SetUpEnabled(_CanUp);
            _SetDownEnabled(_CanDown);
            // Save follows the configuration's dirty flag, and Export needs at least one backend.
            _SetSaveEnabled(_configuration != null && _configuration.IsDirty);
            _SetExportEnabled(_configuration != null && _configuration.Backends != null && _configuration.Backends.Length > 0);
            _SetValidateSystemManifestEnabled(_CanValidateSystemManifest);
        }

        /// <summary>
        /// Central dispatcher for every command control. The Tag string of the sender selects the
        /// case, so these Tags and the case labels must stay identical. ToolStripItem covers menus
        /// and toolbar buttons, and Control covers buttonStart and the list's double-click. A
        /// sender without a matching Tag, such as the Edit menu header, falls through the switch
        /// and nothing happens.
        /// </summary>
        private void ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string tag = null;
            if (sender is ToolStripItem)
            {
                tag = ((ToolStripItem)sender).Tag as string;
            }
            if (sender is Control)
            {
                tag = ((Control)sender).Tag as string;
            }

            switch (tag)
            {
                // File

                case "File|Start":

                    if (_mode == SelectSystemDialogMode.Edit)
                    {
                        return;
                    }

                    // Start requires exactly one selected client whose backend is Existing.
                    // Closing then still runs FormClosing, which may prompt to save unsaved
                    // changes.
                    if (listViewConfiguration.SelectedItems.Count == 1)
                    {
                        Client client = listViewConfiguration.SelectedItems[0] as ClientListViewItem;
                        if (client.Backend.State == BackendState.Existing)
                        {
                            DialogResult = DialogResult.OK;
                            Close();
                        }
                    }
                    break;

                case "File|Save":
                    // A network-based configuration only triggers a warning. The save still
                    // happens.
                    if (_configuration.IsNetworkConfig)
                    {
                        MessageBox.Show(Properties.Resources.There_is_a_network_based_configuration_existing_for_this_workstation_or_user___The_saved_changes_might_be_overwritten_by_the_network_based_configuration_when_restarting_the_application_, Properties.Resources.Save_Changes, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }

                    _configuration.Save();
                    _SetSaveEnabled(false);
                    break;

                case "File|Import":

                    // Unsaved edits: Yes saves before importing, No imports without saving, and
                    // Cancel aborts.
                    if (_configuration.IsDirty)
                    {
                        DialogResult saveResult = MessageBox.Show(
                            Properties.Resources.You_have_unsaved_changes_in_your_configuration__Do_you_want_to_save_changes_now_,
                            Properties.Resources.Save_Changes, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        if (saveResult == DialogResult.Yes)
                        {
                            _configuration.Save();
                        }
                        else if (saveResult == DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.AddExtension = true;
                    openFileDialog.CheckFileExists = true;
                    openFileDialog.CheckPathExists = true;
                    openFileDialog.DefaultExt = "xml";
                    openFileDialog.DereferenceLinks = true;
                    openFileDialog.DereferenceLinks = true;
                    openFileDialog.Filter = "*.xml|*.xml";
                    openFileDialog.FilterIndex = 0;
                    openFileDialog.Multiselect = false;
                    openFileDialog.RestoreDirectory = true;
                    // Resource texts carry '&' mnemonic markers, which are stripped for window
                    // titles.
                    openFileDialog.Title = Properties.Resources.Import_Configuration.Replace("&", "");

                    if (openFileDialog.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    // Marking the configuration dirty enables Save and makes closing prompt, so
                    // imported systems are not lost silently.
                    _configuration.Import(openFileDialog.FileName);
                    _configuration.MakeDirty();

                    // The selection is captured before the rebuild so the same clients can be
                    // reselected afterwards.
                    List<Client> selectedClients = new List<Client>();
                    foreach (ListViewItem item in listViewConfiguration.SelectedItems)
                    {
                        selectedClients.Add(item as ClientListViewItem);
                    }
                    _SetListViewData(selectedClients.ToArray());
                    break;

                case "File|Export":

                    // result stays No when no backend has a LocalPath, so local start directories
                    // are left out without asking. Yes includes them, and the default button is
                    // No.
                    DialogResult result = DialogResult.No;

                    if (_configuration.Backends.Any(backend => !string.IsNullOrEmpty(backend.LocalPath)))
                    {
                        result = MessageBox.Show(this,
                            Properties.Resources.This_configuration_contains_systems_with_local_start_directories_defined__r_n_r_nShould_the_local_start_directories_be_included_in_the_exported_configuration_,
                            Properties.Resources.Export_Configuration.Replace("&", ""), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    }
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }

                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.AddExtension = true;
                    saveFileDialog.CheckFileExists = false;
                    saveFileDialog.CheckPathExists = true;
                    saveFileDialog.DefaultExt = "xml";
                    saveFileDialog.DereferenceLinks = true;
                    saveFileDialog.DereferenceLinks = true;
                    saveFileDialog.Filter = "*.xml|*.xml";
                    saveFileDialog.FilterIndex = 0;
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.Title = Properties.Resources.Export_Configuration.Replace("&", "");

                    if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }
                    // IsDirty is captured before exporting and reapplied with MakeDirty
                    // afterwards, so edits not yet saved still count as unsaved after an export.
                    var isDirty = _configuration.IsDirty;
                    _configuration.Export(saveFileDialog.FileName, false, result == DialogResult.Yes);
                    if (isDirty) _configuration.MakeDirty();
                    break;

                case "File|Exit":
                    // Close raises FormClosing, which prompts about unsaved changes.
                    Close();
                    break;

                // Edit

                case "Edit|SetDefault":
                    // Needs exactly one selected item, and selecting the client that is already
                    // the default does nothing.
                    if (listViewConfiguration.SelectedItems.Count != 1)
                    {
                        break;
                    }

                    Client newDefaultClient = listViewConfiguration.SelectedItems[0] as ClientListViewItem;
                    if (newDefaultClient == _configuration.DefaultClient)
                    {
                        break;
                    }

                    _configuration.DefaultClient = newDefaultClient;

                    // Assigning DefaultClient is expected to dirty the configuration, so Save is
                    // re-enabled from IsDirty rather than set directly.
                    _SetSaveEnabled(_configuration.IsDirty);

                    // The default-client and default-backend toggles are set as a mutually
                    // exclusive pair: the client is now the default, so the backend option becomes
                    // available again.
                    _SetSetDefaultEnabled(false);
                    _SetSetDefaultChecked(true);
                    _SetSetDefaultBackendEnabled(true);
                    _SetSetDefaultBackendChecked(false);

                    _SetListViewData(newDefaultClient);
                    break;

                // Makes the selected client's backend the default and clears any default client.
                // Nothing happens when that backend is already the default and no default client
                // is set.
                case "Edit|SetDefaultBackend":
                    if (listViewConfiguration.SelectedItems.Count != 1)
                    {
                        break;
                    }

                    Client selectedClient = listViewConfiguration.SelectedItems[0] as ClientListViewItem;
                    if (selectedClient == null)
                    {
                        break;
                    }

                    Backend newDefaultBackend = selectedClient.Backend;
                    if (newDefaultBackend == _configuration.DefaultBackend && _configuration.DefaultClient == null)
                    {
                        break;
                    }

                    _configuration.DefaultClient = null;
                    _configuration.DefaultBackend = newDefaultBackend;

                    _SetSaveEnabled(_configuration.IsDirty);

                    _SetSetDefaultEnabled(true);
                    _SetSetDefaultChecked(false);
                    _SetSetDefaultBackendEnabled(false);
                    _SetSetDefaultBackendChecked(true);

                    _SetListViewData(selectedClient);
                    break;

                // Opens the backend's BinPath with the shell "open" verb. Only the first selected
                // item is used; _CanOpenInExplorer enables the command only when all selected
                // items share one backend.
                case "Edit|OpenInExplorer":
                    if (listViewConfiguration.SelectedItems.Count <= 0)
                    {
                        break;
                    }

                    Client clientToOpen = listViewConfiguration.SelectedItems[0] as ClientListViewItem;
                    if (clientToOpen == null)
                    {
                        break;
                    }

                    ProcessStartInfo psi = new ProcessStartInfo();

                    psi.FileName = clientToOpen.Backend.BinPath;
                    psi.Verb = "open";
                    psi.UseShellExecute = true;

                    Process.Start(psi);
                    break;

                // Lets the user pick the backend's executable, builds a Backend from that file
                // path and initializes it on the UI thread. A null Clients array aborts without
                // adding anything. An empty array still adds the backend, but the list then falls
                // back to the default selection.
                case "Edit|Add":
                    OpenFileDialog openDraderexExeFileDialog = new OpenFileDialog();
                    openDraderexExeFileDialog.AddExtension = false;
                    openDraderexExeFileDialog.CheckFileExists = true;
                    openDraderexExeFileDialog.CheckPathExists = true;
                    openDraderexExeFileDialog.DereferenceLinks = true;
                    openDraderexExeFileDialog.Filter = "draderex.Backend (draderex.exe)|draderex.exe";
                    openDraderexExeFileDialog.FilterIndex = 0;
                    openDraderexExeFileDialog.Multiselect = false;
                    openDraderexExeFileDialog.RestoreDirectory = true;
                    openDraderexExeFileDialog.Title = Properties.Resources.Add_System;

                    // result is the variable declared in the File|Export section. All switch
                    // sections share one scope, so it is reused here and in later sections, as are
                    // backends, names and selectedClients.
                    result = openDraderexExeFileDialog.ShowDialog();
                    if (result != DialogResult.OK || !File.Exists(openDraderexExeFileDialog.FileName))
                    {
                        break;
                    }

                    Backend newBackend = new Backend(openDraderexExeFileDialog.FileName);

                    newBackend.Initialize();

                    //  in case of invalid exe without valid clients !!
                    if (newBackend.Clients == null)
                    {
                        break;
                    }

                    _configuration.Add(newBackend);

                    if (newBackend.Clients.Length > 0)
                    {
                        _SetListViewData(newBackend.Clients);
                    }
                    else
                    {
                        _SetListViewData();
                    }
                    break;

                case "Edit|Remove":
                    // Several selected clients may belong to one backend, so backends are
                    // collected without duplicates before asking. A display name differing from
                    // the path is shown as "Name (BinPath)", for example "Test (C:\test)".
                    List<Backend> backends = new List<Backend>();
                    List<string> names = new List<string>();

                    foreach (var item in listViewConfiguration.SelectedItems)
                    {
                        Client client = item as ClientListViewItem;
                        if (client == null)
                        {
                            continue;
                        }

                        Backend backend = client.Backend;

                        if (!backends.Contains(backend))
                        {
                            backends.Add(backend);
                            if (backend.Name != backend.BinPath)
                            {
                                names.Add(string.Format("{0} ({1})", backend.Name, backend.BinPath));
                            }
                            else
                            {
                                names.Add(backend.Name);
                            }
                        }
                    }

                    if (backends.Count <= 0)
                    {
                        break;
                    }

                    result = MessageBox.Show(string.Format(Properties.Resources.Do_you_really_want_to_remove_the_selected_systems__0_, string.Join("\r\n", names.ToArray())),
                        Properties.Resources.Remove_System, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (result != DialogResult.Yes)
                    {
                        break;
                    }

                    // No explicit Save toggle is needed: the refill enables Save from IsDirty.
                    _configuration.Remove(backends.ToArray());

                    _SetListViewData();
                    break;

                case "Edit|RemoveLocalStartDirectory":
                    // Only backends with a non-empty LocalPath are collected. Selecting clients of
                    // backends without one adds nothing, and the command stops when none remain.
                    backends = new List<Backend>();
                    names = new List<string>();

                    foreach (var item in listViewConfiguration.SelectedItems)
                    {
                        Client client = item as ClientListViewItem;
                        if (client == null)
                        {
                            continue;
                        }

                        Backend backend = client.Backend;

                        if (!backends.Contains(backend) && !string.IsNullOrEmpty(backend.LocalPath))
                        {
                            backends.Add(backend);
                            if (backend.Name != backend.BinPath)
                            {
                                names.Add(string.Format("{0} ({1})", backend.Name, backend.BinPath));
                            }
                            else
                            {
                                names.Add(backend.Name);
                            }
                        }
                    }

                    if (backends.Count <= 0)
                    {
                        break;
                    }

                    result = MessageBox.Show(string.Format(Properties.Resources.Do_you_really_want_to_remove_local_start_directories_of_the_selected_systems__0_, string.Join("\r\n", names.ToArray())),
                        Properties.Resources.Remove_System, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (result != DialogResult.Yes)
                    {
                        break;
                    }

                    foreach (var backend in backends)
                    {
                        // Clearing the path does not dirty the configuration by itself, so
                        // MakeDirty follows explicitly.
                        backend.LocalPath = null;
                    }
                    _configuration.MakeDirty();
                    _SetListViewData();
                    break;

                case "Edit|Down":
                case "Edit|Up":
                    // Re-applies the same rule that enables the Up and Down controls before moving
                    // anything.
                    if ((tag == "Edit|Up" && !_CanUp) || (tag == "Edit|Down" && !_CanDown))
                    {
                        break;
                    }

                    List<Client> moveClients = new List<Client>();
                    backends = new List<Backend>();

                    foreach (var item in listViewConfiguration.SelectedItems)
                    {
                        // A selection that touches the default group cancels the move entirely;
                        // the default group has no place in the backend order.
                        BackendListViewGroup group = ((ListViewItem)item).Group.Tag as BackendListViewGroup;
                        if (group != null && group.IsDefault)
                        {
                            return;
                        }

                        Client client = item as ClientListViewItem;

                        if (client != null && !backends.Contains(client.Backend))
                        {
                            backends.Add(client.Backend);
                            // All clients of each moved backend are collected so the whole moved
                            // group is reselected after the refill.
                            moveClients.AddRange(client.Backend.Clients);
                        }
                    }

                    if (backends.Count == 0)
                    {
                        return;
                    }

                    if (tag == "Edit|Up")
                    {
                        // The flag tells the configuration whether non-existing systems are
                        // hidden, matching how _CanUp and _CanDown compute positions over the
                        // visible backends only.
                        _configuration.Up(!showNonExistingSystemsToolStripMenuItem.Checked, backends.ToArray());
                    }

                    if (tag == "Edit|Down")
                    {
                        _configuration.Down(!showNonExistingSystemsToolStripMenuItem.Checked, backends.ToArray());
                    }

                    // ignoreSelectDefault is true, so the reselection lands in the moved backends'
                    // groups rather than in the default group.
                    _SetListViewData(true, moveClients.ToArray());
                    _SetSaveEnabled(_configuration.IsDirty);
                    break;

                case "Edit|SelectAll":
                    if (listViewConfiguration.SelectedItems == null || listViewConfiguration.Items.Count < 1)
                    {
                        break;
                    }

                    foreach (ListViewItem item in listViewConfiguration.Items)
                    {
                        // Selects every item outside the default group and deselects items inside
                        // it. The direct cast assumes every group Tag is a BackendListViewGroup.
                        item.Selected = !((BackendListViewGroup)item.Group.Tag).IsDefault;
                    }
                    break;
                case "Edit|CopyLink":
                    if (listViewConfiguration.SelectedItems == null || listViewConfiguration.SelectedItems.Count != 1)
                    {
                        break;
                    }

                    // Copies the client's Uri string to the clipboard. A missing Uri does nothing.
                    ClientListViewItem clientcopylinkitem = listViewConfiguration.SelectedItems[0] as ClientListViewItem;
                    if (clientcopylinkitem == null ||
                        clientcopylinkitem.Client.Uri == null)
                    {
                        break;
                    }

                    Clipboard.SetText(clientcopylinkitem.Client.Uri);
                    break;

                case "Edit|CreateLink":
                    if (listViewConfiguration.SelectedItems == null || listViewConfiguration.SelectedItems.Count == 0)
                    {
                        break;
                    }

                    result = MessageBox.Show(Properties.Resources.Do_you_really_want_to_create_links_on_your_Desktop_to_the_selected_clients_, Properties.Resources.Create_Link,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (result != DialogResult.Yes)
                    {
                        break;
                    }

                    // Each selected client gets its own desktop shortcut. A failure for one client
                    // shows an error and continues with the rest.
                    foreach (ListViewItem item in listViewConfiguration.SelectedItems)
                    {
                        ClientListViewItem clientLinkItem = item as ClientListViewItem;
                        try
                        {
                            if (clientLinkItem == null)
                            {
                                continue;
                            }

                            string targetPath = clientLinkItem.Client.Uri;
                            // Invalid file-name characters are removed by splitting on them and
                            // joining with "_". For example, client "A/B" of backend "Sys" gives
                            // "A_B (Sys).lnk".
                            string name = string.Join("_", string.Format("{0} ({1}).lnk", clientLinkItem.Client.Name, clientLinkItem.Client.Backend.Name).Split(Path.GetInvalidFileNameChars()));
                            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), name);
                            string description = string.Format(Properties.Resources.Backend___0____1___r_nClient____2____3_, clientLinkItem.Client.Backend.Name, clientLinkItem.Client.Backend.BinPath, clientLinkItem.Client.Id, clientLinkItem.Client.Name);

                            Helper.CreateShortcut(targetPath, path, description, clientLinkItem.Client.ImagePath);
                        }
                        catch
                        {
                            MessageBox.Show(string.Format(Properties.Resources.An_error_occured__A_link_for_client__0____1___could_not_be_created_, clientLinkItem.Client.Name, clientLinkItem.Client.Backend.Name), Properties.Resources.Create_Link, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    break;

                case "Tools|ShowDefaultBackendOnlyInJumplist":

                    // CheckOnClick has already toggled Checked before Click runs, so a mismatch
                    // with the configuration means the user flipped it. The item is then re-synced
                    // to the configuration's value.
                    if (_configuration.DefaultBackendOnlyInJumplist != showDefaultBackendOnlyInJumplistMenuItem.Checked)
                    {
                        _configuration.DefaultBackendOnlyInJumplist = !_configuration.DefaultBackendOnlyInJumplist;
                        _configuration.MakeDirty();
                        _SetSaveEnabled(true);
                    }
                    showDefaultBackendOnlyInJumplistMenuItem.Checked = _configuration.DefaultBackendOnlyInJumplist;
                    break;

                case "Tools|RunCleanUpWizard":
                    bool showWizard = false;

                    foreach (Backend backend in _configuration.Backends)
                    {
                        // The wizard is offered when any backend is NotFound, took longer than 5
                        // seconds to detect, or has a non-null Encoding other than
                        // Encoding.Default. The loop stops at the first such backend.
                        if ((backend.State == BackendState.NotFound)
                            || (backend.DetectionTime > new TimeSpan(0, 0, 5))
                            || (backend.Encoding != null && backend.Encoding != Encoding.Default))
                        {
                            showWizard = true;
                            break;
                        }
                    }

                    if (showWizard)
                    {
                        // The list is refilled only when the wizard ends with OK.
                        StartUpWizardDialog suWizard = new StartUpWizardDialog(_configuration, true);
                        result = suWizard.ShowDialog();
                        if (result != DialogResult.OK)
                        {
                            break;
                        }

                        _SetListViewData();
                    }
                    else
                    {
                        MessageBox.Show(this, Properties.Resources.The_current_configuration_does_not_contain_systems_with_known_errors_or_problems_, Properties.Resources.draderex___Start_CleanUp_Wizard, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    break;
                case "Tools|CheckForDuplicateAliases":
                    Backend[] duplicateSystemBackends;
                    Backend[] duplicateBackendClients;
                    // Two out arrays separate backends with duplicate system aliases from backends
                    // with duplicate client aliases. Each non-empty group adds a blank line, a
                    // heading and one BinPath per line.
                    var dup = _configuration.CheckDuplicateAliases(out duplicateSystemBackends,
                        out duplicateBackendClients);
                    if (dup)
                    {
                        string dupMessage = string.Empty;
                        dupMessage = Properties.Resources.Duplicate_Aliases_Message;
                        if (duplicateSystemBackends.Length > 0)
                        {
                            dupMessage += Environment.NewLine + Environment.NewLine;
                            dupMessage += Properties.Resources.Systems_with_duplicate_system_aliases_;
                            dupMessage += Environment.NewLine;
                            dupMessage += string.Join(Environment.NewLine, duplicateSystemBackends.Select(b => b.BinPath));
                        }
                        if (duplicateBackendClients.Length > 0)
                        {
                            dupMessage += Environment.NewLine + Environment.NewLine;
                            dupMessage += Properties.Resources.Systems_with_duplicate_client_aliases_;
                            dupMessage += Environment.NewLine;
                            dupMessage += string.Join(Environment.NewLine, duplicateBackendClients.Select(b => b.BinPath));
                        }
                        MessageBox.Show(this, dupMessage, Properties.Resources.Check_For_Duplicate_Aliases, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show(this, Properties.Resources.No_duplicate_system_or_client_alias_found_, Properties.Resources.Check_For_Duplicate_Aliases, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                case "Tools|ValidateSystemManifest":
                    if (listViewConfiguration.SelectedItems.Count != 1)
                    {
                        break;
                    }

                    Client clientToValidate = listViewConfiguration.SelectedItems[0] as ClientListViewItem;
                    if (clientToValidate == null)
                    {
                        break;
                    }

                    Backend backendToValidate = clientToValidate.Backend;

                    // Validates the selected client's backend. A null or empty issue collection
                    // counts as success, and the issues are otherwise joined one per line into the
                    // warning.
                    var manifestValidatationIssues = backendToValidate.CheckNetworkDirectoryManifest();

                    string manifestValidatationIssue;
                    if (manifestValidatationIssues != null && manifestValidatationIssues.Count > 0)
                    {
                        manifestValidatationIssue =
                            string.Format(Properties.Resources.An_error_occured_while_validating_the_system___0____Directory____1_____The_following_issues_were_found______2_,
                            backendToValidate.Name, backendToValidate.BinPath, string.Join(Environment.NewLine, manifestValidatationIssues));
                        MessageBox.Show(manifestValidatationIssue, Properties.Resources.draderex___Validate_Manifest, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        manifestValidatationIssue = string.Format(Properties.Resources.The_manifest_of_system___0___was_validated_without_any_error_, backendToValidate.Name);
                        MessageBox.Show(manifestValidatationIssue, Properties.Resources.draderex___Validate_Manifest, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                // View

                case "View|Refresh":

                    // Same unsaved-changes prompt as Import. Choosing No reloads without saving
                    // first.
                    if (_configuration.IsDirty)
                    {
                        DialogResult saveResult = MessageBox.Show(
                            Properties.Resources.You_have_unsaved_changes_in_your_configuration__Do_you_want_to_save_changes_now_,
                            Properties.Resources.Save_Changes, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        if (saveResult == DialogResult.Yes)
                        {
                            _configuration.Save();
                        }
                        else if (saveResult == DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    _configuration.Load();

                    // The selection is captured from the old items and restored by client after
                    // the reload.
                    selectedClients = new List<Client>();
                    foreach (ListViewItem item in listViewConfiguration.SelectedItems)
                    {
                        selectedClients.Add(item as ClientListViewItem);
                    }
                    _SetListViewData(selectedClients.ToArray());
                    break;

                case "View|Tile":
                case "View|List":
                case "View|LargeIcons":
                case "View|SmallIcons":
                case "View|Details":
                    // The view items are not CheckOnClick. Click only ever sets Checked to true,
                    // which raises CheckedChanged; View_CheckedChanged then unchecks the others.
                    // Clicking the already checked view does nothing.
                    ToolStripMenuItem menu = sender as ToolStripMenuItem;
                    if (menu != null && !menu.Checked)
                    {
                        menu.Checked = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Exactly one item selected, and its backend must be Existing. The direct cast assumes
        /// every list item is a ClientListViewItem.
        /// </summary>
        private bool _CanStart
        {
            get
            {
                return listViewConfiguration.SelectedIndices != null
                    && listViewConfiguration.SelectedIndices.Count == 1
                    && ((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client.Backend.State == BackendState.Existing;
            }
        }

        /// <summary>
        /// Unlike _CanStart, which requires Existing, this accepts any backend state except
        /// NotFound. It also requires that the selected client is not already the default.
        /// </summary>
        private bool _CanSetDefault
        {
            get
            {
                return _configuration != null && (listViewConfiguration.SelectedIndices != null
                    && listViewConfiguration.SelectedIndices.Count == 1
                    && ((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client != _configuration.DefaultClient
                    && ((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client.Backend.State != BackendState.NotFound);
            }
        }

        /// <summary>
        /// Enabled when the selected backend is not the default backend, or when a default client
        /// is set, since choosing the backend option then switches away from the client default.
        /// </summary>
        private bool _CanSetDefaultBackend
        {
            get
            {
                return _configuration != null && (listViewConfiguration.SelectedIndices != null
                    && listViewConfiguration.SelectedIndices.Count == 1
                    && (((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client.Backend != _configuration.DefaultBackend
                        || _configuration.DefaultClient != null));
            }
        }

        /// <summary>
        /// The All(...) part is true when every item already matches what Select All would produce:
        /// items outside the default group selected, items inside it unselected. For example, with
        /// two backend-group items selected and one default-group item unselected, All is true and
        /// the command is disabled.
        /// </summary>
        private bool _CanSelectAll
        {
            get
            {
                return _configuration != null && listViewConfiguration.Items != null && listViewConfiguration.Items.Count > 0
                       && !listViewConfiguration.Items.OfType<ListViewItem>().All(i => (i.Selected != (((BackendListViewGroup)i.Group.Tag).IsDefault)));
            }
        }

        private bool _CanCopyLink
        {
            get
            {
                return _configuration != null
                       && listViewConfiguration.SelectedIndices != null
                       && listViewConfiguration.SelectedIndices.Count == 1
                       && ((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client.Backend.State != BackendState.NotFound;
            }
        }

        /// <summary>
        /// Allows several selected items but checks only the first one's backend state.
        /// </summary>
        private bool _CanCreateLink
        {
            get
            {
                return _configuration != null
                       && listViewConfiguration.SelectedIndices != null && listViewConfiguration.SelectedIndices.Count > 0
                       && ((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client.Backend.State != BackendState.NotFound;
            }
        }

        /// <summary>
        /// Needs the first selected item's backend to be Existing and no selected item from a
        /// different backend, because the command opens a single folder.
        /// </summary>
        private bool _CanOpenInExplorer
        {
            get
            {
                return _configuration != null
                    && listViewConfiguration.SelectedIndices != null && listViewConfiguration.SelectedIndices.Count > 0
                    && ((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client.Backend.State == BackendState.Existing
                    && !listViewConfiguration.SelectedItems.Cast<ClientListViewItem>().Where(item => item.Client.Backend != ((ClientListViewItem)(listViewConfiguration.SelectedItems[0])).Client.Backend).Any();
            }
        }

        /// <summary>
        /// Any selected item in the default group disables Remove.
        /// </summary>
        private bool _CanRemove
        {
            get
            {
                if (_configuration == null || listViewConfiguration.SelectedIndices.Count == 0)
                {
                    return false;
                }

                foreach (ListViewItem item in listViewConfiguration.SelectedItems)
                {
                    BackendListViewGroup group = item.Group.Tag as BackendListViewGroup;
                    if (group != null && group.IsDefault)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Enabled as soon as one selected item's group backend has a LocalPath. Note that it reads
        /// the group's Backend, not the client's.
        /// </summary>
        private bool _CanRemoveLocalStartDirectory
        {
            get
            {
                if (_configuration == null || listViewConfiguration.SelectedIndices.Count == 0)
                {
                    return false;
                }

                foreach (ListViewItem item in listViewConfiguration.SelectedItems)
                {
                    BackendListViewGroup group = item.Group.Tag as BackendListViewGroup;
                    if (group != null && !string.IsNullOrEmpty(group.Backend.LocalPath))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Measures positions over the backend order, leaving out NotFound backends when they are
        /// hidden so positions match what is displayed. Up is disabled when the topmost selected
        /// backend is already first. For example, with [A,B,C] and B and C selected, the minimum is
        /// 1, so Up is enabled; including A gives 0.
        /// </summary>
        private bool _CanUp
        {
            get
            {
                if (_configuration == null || listViewConfiguration.SelectedItems.Count == 0)
                {
                    return false;
                }

                List<Backend> backends = new List<Backend>(_configuration.Backends);
                // Starts at Int32.MaxValue so Math.Min picks the first real position. If no client
                // item is selected, it stays there and Up counts as allowed.
                int index = Int32.MaxValue;

                if (!showNonExistingSystemsToolStripMenuItem.Checked)
                {
                    for (int i = backends.Count - 1; i >= 0; i--)
                    {
                        if (backends[i].State == BackendState.NotFound)
                        {
                            backends.RemoveAt(i);
                        }
                    }
                }

                foreach (ListViewItem item in listViewConfiguration.SelectedItems)
                {
                    BackendListViewGroup group = item.Group.Tag as BackendListViewGroup;
                    if (group != null && group.IsDefault)
                    {
                        return false;
                    }

                    Client client = item as ClientListViewItem;
                    if (client != null)
                    {
                        index = Math.Min(index, backends.IndexOf(client.Backend));
                    }
                }

                return index != 0;
            }
        }

        /// <summary>
        /// Mirror of _CanUp using the largest position. For example, with [A,B,C] and B selected, 1
        /// is not 2, so Down is enabled; selecting C gives 2 and disables it.
        /// </summary>
        private bool _CanDown
        {
            get
            {
                if (_configuration == null || listViewConfiguration.SelectedItems.Count == 0)
                {
                    return false;
                }

                List<Backend> backends = new List<Backend>(_configuration.Backends);
                int index = 0;

                if (!showNonExistingSystemsToolStripMenuItem.Checked)
                {
                    for (int i = backends.Count - 1; i >= 0; i--)
                    {
                        if (backends[i].State == BackendState.NotFound)
                        {
                            backends.RemoveAt(i);
                        }
                    }
                }

                foreach (ListViewItem item in listViewConfiguration.SelectedItems)
                {
                    BackendListViewGroup group = item.Group.Tag as BackendListViewGroup;
                    if (group != null && group.IsDefault)
                    {
                        return false;
                    }

                    Client client = item as ClientListViewItem;
                    if (client != null)
                    {
                        index = Math.Max(index, backends.IndexOf(client.Backend));
                    }
                }

                return index != backends.Count - 1;
            }
        }

        /// <summary>
        /// Needs exactly one selected item; the backend state is not checked.
        /// </summary>
        private bool _CanValidateSystemManifest
        {
            get
            {
                return _configuration != null
                    && listViewConfiguration.SelectedIndices != null && listViewConfiguration.SelectedIndices.Count == 1;
            }
        }

        /// <summary>
        /// Makes the five view items act as a radio group. Only a newly checked item does work: it
        /// unchecks the other four, which re-enter this handler unchecked and do nothing, then sets
        /// the ListView view and its columns.
        /// </summary>
        private void View_CheckedChanged(object sender, EventArgs e)
        {
            string tag = null;
            bool isChecked = false;

            if (sender is ToolStripMenuItem)
            {
                tag = ((ToolStripMenuItem)sender).Tag as string;
                isChecked = ((ToolStripMenuItem)sender).Checked;
            }

            if (isChecked)
            {
                listViewConfiguration.BeginUpdate();

                switch (tag)
                {
                    case "View|Tile":
                        largeIconsToolStripMenuItem.Checked = false;
                        smallIconsToolStripMenuItem.Checked = false;
                        listToolStripMenuItem.Checked = false;
                        detailsToolStripMenuItem.Checked = false;

                        listViewConfiguration.View = View.Tile;
                        _ClearColumnHeaders();
                        break;

                    case "View|LargeIcons":
                        tileToolStripMenuItem.Checked = false;
                        smallIconsToolStripMenuItem.Checked = false;
                        listToolStripMenuItem.Checked = false;
                        detailsToolStripMenuItem.Checked = false;

                        listViewConfiguration.View = View.LargeIcon;
                        _ClearColumnHeaders();
                        break;

                    case "View|SmallIcons":
                        tileToolStripMenuItem.Checked = false;
                        largeIconsToolStripMenuItem.Checked = false;
                        listToolStripMenuItem.Checked = false;
                        detailsToolStripMenuItem.Checked = false;

                        listViewConfiguration.View = View.SmallIcon;
                        _ClearColumnHeaders();
                        break;

                    case "View|List":
                        tileToolStripMenuItem.Checked = false;
                        largeIconsToolStripMenuItem.Checked = false;
                        smallIconsToolStripMenuItem.Checked = false;
                        detailsToolStripMenuItem.Checked = false;

                        listViewConfiguration.View = View.List;
                        _ClearColumnHeaders();
                        break;

                    case "View|Details":
                        tileToolStripMenuItem.Checked = false;
                        largeIconsToolStripMenuItem.Checked = false;
                        smallIconsToolStripMenuItem.Checked = false;
                        listToolStripMenuItem.Checked = false;

                        listViewConfiguration.View = View.Details;
                        _SetColumnHeaders();
                        break;
                }

                listViewConfiguration.EndUpdate();
            }
        }

        /// <summary>
        /// Views other than Details show a single column, so only the shared common header is kept.
        /// </summary>
        private void _ClearColumnHeaders()
        {
            listViewConfiguration.Columns.Clear();
            listViewConfiguration.Columns.Add(_columnCommon);
        }

        /// <summary>
        /// The same header objects are reattached each time, so widths set by the user or by
        /// _RestoreSettings carry over between views.
        /// </summary>
        private void _SetColumnHeaders()
        {
            listViewConfiguration.Columns.Clear();
            listViewConfiguration.Columns.AddRange(new[] { _columnDescription, _columnAlias, _columnPath, _columnVersion, _columnState, _columnLocalPath });
        }

        /// <summary>
        /// With anything but exactly one selection the info panel shows the help icon and text.
        /// Otherwise it shows the client's image and name plus a line of backend name, path and
        /// version. It then recomputes every command state and attaches or detaches the context
        /// menu.
        /// </summary>
        private void listViewSystems_SelectedIndexChanged(object sender, EventArgs e)
        {
            SuspendLayout();

            if (listViewConfiguration.SelectedIndices == null || listViewConfiguration.SelectedIndices.Count != 1)
            {
                pictureBoxSelectedSystem.Image = SelectSystemHelper.GetBitmapFromIcon(Properties.Resources.Help);

                labelHelp.Text = string.Format(Properties.Resources.HelpText, Properties.Resources.Start.Replace("&", ""));
                labelHelp.Visible = true;
                labelSelectedSystem.Visible = false;
                labelSelectedSystemDetails1.Visible = false;

                _SetSetDefaultChecked(false);
            }
            else
            {
                Client selectedClient = listViewConfiguration.SelectedItems[0] as ClientListViewItem;

                pictureBoxSelectedSystem.Image = selectedClient.Image;

                labelHelp.Visible = false;

                labelSelectedSystem.Text = selectedClient.Name;
                labelSelectedSystem.Visible = true;

                // The path is not repeated when the name equals it. For example, name "C:\sys"
                // shows just "C:\sys", while "Test" shows "Test (C:\sys)".
                string nameAndPath = (selectedClient.Backend.Name == selectedClient.Backend.BinPath) ?
                    selectedClient.Backend.BinPath :
                    string.Format("{0} ({1})", selectedClient.Backend.Name, selectedClient.Backend.BinPath);

                // An empty Version is treated as a missing system, so the not-found text replaces
                // the version.
                string version = !string.IsNullOrEmpty(selectedClient.Backend.Version) ?
                    string.Format(Properties.Resources.Version___0_, selectedClient.Backend.Version) :
                    Properties.Resources.System_not_found;

                labelSelectedSystemDetails1.Text = string.Format("{0} - {1}", nameAndPath, version);
                labelSelectedSystemDetails1.Visible = true;

                // The Set As Default check mark follows whether the selected client is the
                // configured default.
                _SetSetDefaultChecked(selectedClient == _configuration.DefaultClient);

                listViewConfiguration.EnsureVisible(listViewConfiguration.SelectedIndices[0]);
            }


            _SetStartEnabled(_CanStart);

            _SetSaveEnabled(_configuration != null && _configuration.IsDirty);
            _SetSetDefaultEnabled(_CanSetDefault);
            _SetSetDefaultBackendEnabled(_CanSetDefaultBackend);
            _SetSelectAllEnabled(_CanSelectAll);
            _SetCopyLinkEnabled(_CanCopyLink);
            _SetCreateLinkEnabled(_CanCreateLink);
            _SetOpenInExplorerEnabled(_CanOpenInExplorer);
            _SetRemoveEnabled(_CanRemove);
            _SetRemoveLocalStartDirectoryEnabled(_CanRemoveLocalStartDirectory);
            _SetUpEnabled(_CanUp);
            _SetDownEnabled(_CanDown);
            _SetValidateSystemManifestEnabled(_CanValidateSystemManifest);

            if (listViewConfiguration.SelectedIndices.Count == 0)
            {
                // Clearing both menu properties means right-clicking with nothing selected shows
                // no menu.
                listViewConfiguration.ContextMenu = null;
                listViewConfiguration.ContextMenuStrip = null;
            }
            else
            {
                // Set ContextMenu before showing, because it can be null due to selection changes.
                listViewConfiguration.ContextMenuStrip = contextMenuStrip;
            }

            ResumeLayout();
        }

        private void toolTipsToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            _SetToolTipsEnabled(toolTipsToolStripMenuItem.Checked);
        }

        /// <summary>
        /// One switch controls tooltips on the list items, the toolbar and the menu.
        /// </summary>
        private void _SetToolTipsEnabled(bool enabled)
        {
            listViewConfiguration.ShowItemToolTips = enabled;
            toolStripToolBar.ShowItemToolTips = enabled;
            menuStripMenu.ShowItemToolTips = enabled;
        }

        /// <summary>
        /// Toggling non-existing systems changes which items the helper generates, so the list is
        /// rebuilt around the default client.
        /// </summary>
        private void showNonExistingSystemsToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            _SetListViewData();
        }

        /// <summary>
        /// Yes saves and closes, No closes without saving, and Cancel sets e.Cancel so the form
        /// stays open and FormClosed, which stores settings, does not run.
        /// </summary>
        private void SelectSystemDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_configuration != null && _configuration.IsDirty)
            {
                DialogResult result = MessageBox.Show(
                    Properties.Resources.You_have_unsaved_changes_in_your_configuration__Do_you_want_to_save_changes_now_,
                    Properties.Resources.Save_Changes, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                if (result == DialogResult.Yes)
                {
                    _configuration.Save();
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Each of these setters keeps every copy of one command, in the menu, context menu and
        /// toolbar, in the same enabled state. buttonStart is included here.
        /// </summary>
        private void _SetStartEnabled(bool enabled)
        {
            startSelectedSystemToolStripMenuItem.Enabled = enabled;
            startSelectedSystemContextToolStripMenuItem.Enabled = enabled;
            startSelectedSystemToolStripButton.Enabled = enabled;
            buttonStart.Enabled = enabled;
        }

        private void _SetExportEnabled(bool enabled)
        {
            exportConfigurationToolStripMenuItem.Enabled = enabled;
        }

        private void _SetSaveEnabled(bool enabled)
        {
            saveConfigurationToolStripMenuItem.Enabled = enabled;
            saveConfigurationToolStripButton.Enabled = enabled;
        }

        private void _SetSetDefaultEnabled(bool enabled)
        {
            setAsDefaultSystemToolStripMenuItem.Enabled = enabled;
            setAsDefaultSystemContextToolStripMenuItem.Enabled = enabled;
            setAsDefaultSystemToolStripButton.Enabled = enabled;
        }

        /// <summary>
        /// Sets the check mark, not the enabled state, on all three Set As Default controls.
        /// </summary>
        private void _SetSetDefaultChecked(bool isChecked)
        {
            setAsDefaultSystemToolStripMenuItem.Checked = isChecked;
            setAsDefaultSystemContextToolStripMenuItem.Checked = isChecked;
            setAsDefaultSystemToolStripButton.Checked = isChecked;
        }

        /// <summary>
        /// The backend-default command exists only as one menu item, so only it is updated.
        /// </summary>
        private void _SetSetDefaultBackendEnabled(bool enabled)
        {
            setAsDefaultSystemWithClientSelectionToolStripMenuItem.Enabled = enabled;
        }

        private void _SetSetDefaultBackendChecked(bool isChecked)
        {
            setAsDefaultSystemWithClientSelectionToolStripMenuItem.Checked = isChecked;
        }

        private void _SetSelectAllEnabled(bool enabled)
        {
            selectAllToolStripMenuItem.Enabled = enabled;
        }

        private void _SetCopyLinkEnabled(bool enabled)
        {
            copyLinkToolStripMenuItem.Enabled = enabled;
            copyLinkContextToolStripMenuItem.Enabled = enabled;
            copyLinkToolStripButton.Enabled = enabled;
        }

        private void _SetCreateLinkEnabled(bool enabled)
        {
            createLinkToolStripMenuItem.Enabled = enabled;
            createLinkContextToolStripMenuItem.Enabled = enabled;
            createLinkToolStripButton.Enabled = enabled;
        }

        private void _SetOpenInExplorerEnabled(bool enabled)
        {
            openInExplorerToolStrip.Enabled = enabled;
        }

        private void _SetRemoveEnabled(bool enabled)
        {
            removeSelectedSystemToolStripMenuItem.Enabled = enabled;
            removeSelectedSystemContextToolStripMenuItem.Enabled = enabled;
            removeSelectedSystemToolStripButton.Enabled = enabled;
        }

        private void _SetRemoveLocalStartDirectoryEnabled(bool enabled)
        {
            removeLocalStartDirectoryToolStripMenuItem.Enabled = enabled;
            removeLocalStartDirectoryContextToolStripMenuItem.Enabled = enabled;
        }

        private void _SetUpEnabled(bool enabled)
        {
            upToolStripMenuItem.Enabled = enabled;
            upContextToolStripMenuItem.Enabled = enabled;
            upToolStripButton.Enabled = enabled;
        }

        private void _SetDownEnabled(bool enabled)
        {
            downToolStripMenuItem.Enabled = enabled;
            downContextToolStripMenuItem.Enabled = enabled;
            downToolStripButton.Enabled = enabled;
        }

        private void _SetValidateSystemManifestEnabled(bool enabled)
        {
            validateSystemManifestToolStripMenuItem.Enabled = enabled;
        }

        private void toolbarToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            SuspendLayout();
            _SetToolbarVisible(toolbarToolStripMenuItem.Checked);
            ResumeLayout();
        }

        /// <summary>
        /// Docking runs from the back of the z-order to the front. Bringing the toolbar and then
        /// the list to the front puts the toolbar below the menu and leaves the Fill-docked list to
        /// take the remaining space.
        /// </summary>
        private void _SetToolbarVisible(bool visible)
        {
            if (visible)
            {
                if (!_toolbarVisible)
                {
                    toolStripToolBar.Visible = true;
                    toolStripToolBar.BringToFront();
                    listViewConfiguration.BringToFront();
                    _toolbarVisible = true;
                }
            }
            else
            {
                if (_toolbarVisible)
                {
                    toolStripToolBar.Visible = false;
                    _toolbarVisible = false;
                }
            }
        }

        /// <summary>
        /// Writes window bounds, column widths, toolbar, tooltip and non-existing flags and the
        /// chosen view into one XML root element. SelectSystemHelper saves it under the settings
        /// storage path.
        /// </summary>
        private void _StoreSettings()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("amsstartsettings");
            doc.AppendChild(root);

            // When the window is maximized or minimized, RestoreBounds is stored instead, so the
            // next start reopens at the normal size.
            if (WindowState == FormWindowState.Normal)
            {
                // bounds
                SelectSystemHelper.AppendInt(root, "Left", Left);
                SelectSystemHelper.AppendInt(root, "Top", Top);
                SelectSystemHelper.AppendInt(root, "Width", Width);
                SelectSystemHelper.AppendInt(root, "Height", Height);
            }
            else
            {
                // restrore bounds
                SelectSystemHelper.AppendInt(root, "Left", RestoreBounds.Left);
                SelectSystemHelper.AppendInt(root, "Top", RestoreBounds.Top);
                SelectSystemHelper.AppendInt(root, "Width", RestoreBounds.Width);
                SelectSystemHelper.AppendInt(root, "Height", RestoreBounds.Height);
            }

            // columns width
            SelectSystemHelper.AppendInt(root, "ColumnCommon", _columnCommon.Width);
            SelectSystemHelper.AppendInt(root, "ColumnDescription", _columnDescription.Width);
            SelectSystemHelper.AppendInt(root, "ColumnAlias", _columnAlias.Width);
            SelectSystemHelper.AppendInt(root, "ColumnPath", _columnPath.Width);
            SelectSystemHelper.AppendInt(root, "ColumnVersion", _columnVersion.Width);
            SelectSystemHelper.AppendInt(root, "ColumnState", _columnState.Width);
            SelectSystemHelper.AppendInt(root, "ColumnLocalPath", _columnLocalPath.Width);

            // toolbar and tooltips
            SelectSystemHelper.AppendBool(root, "Toolbar", toolbarToolStripMenuItem.Checked);
            SelectSystemHelper.AppendBool(root, "ToolTips", toolTipsToolStripMenuItem.Checked);

            // show non existing
            SelectSystemHelper.AppendBool(root, "ShowNonExistingSystems", showNonExistingSystemsToolStripMenuItem.Checked);

            // view type
            SelectSystemHelper.AppendBool(root, "ShowTile", tileToolStripMenuItem.Checked);
            SelectSystemHelper.AppendBool(root, "ShowSmallIcons", smallIconsToolStripMenuItem.Checked);
            SelectSystemHelper.AppendBool(root, "ShowLargeIcons", largeIconsToolStripMenuItem.Checked);
            SelectSystemHelper.AppendBool(root, "ShowList", listToolStripMenuItem.Checked);
            SelectSystemHelper.AppendBool(root, "ShowDetails", detailsToolStripMenuItem.Checked);


            SelectSystemHelper.SaveStore(doc, Path.Combine(TelraTix.SettingsStoragePath, "amsstartsettings.xml"));
        }

        /// <summary>
        /// Reads the file written by _StoreSettings. A missing file or root element is replaced by
        /// an empty element, so every Get* call below returns its default value.
        /// </summary>
        private void _RestoreSettings()
        {
            bool found = false;
            XmlDocument doc = SelectSystemHelper.LoadStore(Path.Combine(TelraTix.SettingsStoragePath, "amsstartsettings.xml"));
            XmlElement settingsElement = null;

            if (doc != null)
            {
                settingsElement = doc["amsstartsettings"];
                found = (settingsElement != null);
            }

            // create empty xml for easier access
            if (!found)
            {
                settingsElement = new XmlDocument().CreateElement("amsstartsettings");
            }

            SuspendLayout();

            // Stored bounds are applied only when a settings file was found; otherwise the form
            // keeps the centered start position set in InitializeComponent.
            if (found)
            {
                // restore bounds
                StartPosition = FormStartPosition.Manual;
                Left = SelectSystemHelper.GetInt(settingsElement, "Left", Left);
                Top = SelectSystemHelper.GetInt(settingsElement, "Top", Top);
                Width = SelectSystemHelper.GetInt(settingsElement, "Width", Width);
                Height = SelectSystemHelper.GetInt(settingsElement, "Height", Height);

                // check if window is visible on any screen with at least one pixel
                bool canSeeWindow = false;
                // Keeps the stored bounds if at least one pixel overlaps any screen. A window left
                // on a disconnected monitor is instead centered at its minimum size.
                foreach (var screen in Screen.AllScreens)
                {
                    if (!Rectangle.Intersect(screen.Bounds, Bounds).IsEmpty)
                    {
                        canSeeWindow = true;
                        break;
                    }
                }

                if (!canSeeWindow)
                {
                    StartPosition = FormStartPosition.CenterScreen;
                    Size = MinimumSize; //.width/.height not working cause of StartPosition = FormStartPosition.CenterScreen;
                }
            }

            // -2 and -1 are the ListView's special widths: -2 sizes the column to its header and
            // -1 to the longest item. They are used only when no width was stored.
            _columnCommon.Width = SelectSystemHelper.GetInt(settingsElement, "ColumnCommon", -2);
            _columnDescription.Width = SelectSystemHelper.GetInt(settingsElement, "ColumnDescription", -1);
            _columnAlias.Width = SelectSystemHelper.GetInt(settingsElement, "ColumnAlias", 75);
            _columnPath.Width = SelectSystemHelper.GetInt(settingsElement, "ColumnPath", 150);
            _columnVersion.Width = SelectSystemHelper.GetInt(settingsElement, "ColumnVersion", 100);
            _columnState.Width = SelectSystemHelper.GetInt(settingsElement, "ColumnState", 100);
            _columnLocalPath.Width = SelectSystemHelper.GetInt(settingsElement, "ColumnLocalPath", 150);

            // With no stored value the toolbar starts hidden while tooltips start on. Setting
            // Checked raises the CheckStateChanged handlers that apply these states.
            toolbarToolStripMenuItem.Checked = SelectSystemHelper.GetBool(settingsElement, "Toolbar", false);
            toolTipsToolStripMenuItem.Checked = SelectSystemHelper.GetBool(settingsElement, "ToolTips", true);

            // Flags are only ever set to true, and each assignment raises View_CheckedChanged,
            // which unchecks the rest. For example, a stored Details view leaves Tile checked from
            // InitializeComponent until Details is checked and clears it.
            if (SelectSystemHelper.GetBool(settingsElement, "ShowTile", true))
                tileToolStripMenuItem.Checked = true;
            if (SelectSystemHelper.GetBool(settingsElement, "ShowSmallIcons", false))
                smallIconsToolStripMenuItem.Checked = true;
            if (SelectSystemHelper.GetBool(settingsElement, "ShowLargeIcons", false))
                largeIconsToolStripMenuItem.Checked = true;
            if (SelectSystemHelper.GetBool(settingsElement, "ShowList", false))
                listToolStripMenuItem.Checked = true;
            if (SelectSystemHelper.GetBool(settingsElement, "ShowDetails", false))
                detailsToolStripMenuItem.Checked = true;

            showNonExistingSystemsToolStripMenuItem.Checked = SelectSystemHelper.GetBool(settingsElement, "ShowNonExistingSystems", false);

            ResumeLayout();
        }

        /// <summary>
        /// Replaces the built-in English texts with resource strings. Tooltips strip '&amp;' and,
        /// for import and export, trailing dots, so a resource like "&amp;Import..." becomes
        /// "Import".
        /// </summary>
        private void _LocalizeUI()
        {
            // common
            Text = Properties.Resources.draderex___Select_System;

            // File
            this.fileToolStripMenuItem.Text = Properties.Resources.File;
            this.fileToolStripMenuItem.ToolTipText = Properties.Resources.File.Replace("&", "");
            this.startSelectedSystemToolStripMenuItem.Text = Properties.Resources.Start_Selected_System___;
            this.startSelectedSystemContextToolStripMenuItem.Text = Properties.Resources.Start_Selected_System___;
            this.startSelectedSystemToolStripButton.Text = Properties.Resources.Start_Selected_System___;
            this.startSelectedSystemToolStripButton.ToolTipText = Properties.Resources.Start_Selected_System___.Replace("&", "");
            this.saveConfigurationToolStripMenuItem.Text = Properties.Resources.Save_Configuration;
            this.saveConfigurationToolStripButton.Text = Properties.Resources.Save_Configuration;
            this.saveConfigurationToolStripButton.ToolTipText = Properties.Resources.Save_Configuration.Replace("&", "");
            this.importConfigurationToolStripMenuItem.Text = Properties.Resources.Import_Configuration;
            this.importConfigurationToolStripMenuItem.ToolTipText = Properties.Resources.Import_Configuration.Replace("&", "").TrimEnd('.');
            this.exportConfigurationToolStripMenuItem.Text = Properties.Resources.Export_Configuration;
            this.exportConfigurationToolStripMenuItem.ToolTipText = Properties.Resources.Export_Configuration.Replace("&", "").TrimEnd('.');
            this.exitToolStripMenuItem.Text = Properties.Resources.Exit;
            this.exitToolStripMenuItem.ToolTipText = Properties.Resources.Exit.Replace("&", "");
            // Edit
            this.editToolStripMenuItem.Text = Properties.Resources.Edit;
            this.editToolStripMenuItem.ToolTipText = Properties.Resources.Edit.Replace("&", "");
            this.addSystemToolStripMenuItem.Text = Properties.Resources.Add_System___;
            this.addSystemToolStripButton.Text = Properties.Resources.Add_System___;
            this.addSystemToolStripButton.ToolTipText = Properties.Resources.Add_System___.Replace("&", "");
            this.removeSelectedSystemToolStripMenuItem.Text = Properties.Resources.Remove_Selected_System___;
            this.removeSelectedSystemContextToolStripMenuItem.Text = Properties.Resources.Remove_Selected_System___;
            this.removeSelectedSystemToolStripButton.Text = Properties.Resources.Remove_Selected_System___;
            this.removeSelectedSystemToolStripButton.ToolTipText = Properties.Resources.Remove_Selected_System___.Replace("&", "");
            this.removeLocalStartDirectoryToolStripMenuItem.Text = Properties.Resources.Remove_Local_Start_Directory___;
            this.removeLocalStartDirectoryContextToolStripMenuItem.Text = Properties.Resources.Remove_Local_Start_Directory___;
            this.upToolStripMenuItem.Text = Properties.Resources.Up;
            this.upContextToolStripMenuItem.Text = Properties.Resources.Up;
            this.upToolStripButton.Text = Properties.Resources.Up;
            this.upToolStripButton.ToolTipText = Properties.Resources.Up.Replace("&", "");
            this.downToolStripMenuItem.Text = Properties.Resources.Down;
            this.downContextToolStripMenuItem.Text = Properties.Resources.Down;
            this.downToolStripButton.Text = Properties.Resources.Down;
            this.downToolStripButton.ToolTipText = Properties.Resources.Down.Replace("&", "");
            this.setAsDefaultSystemToolStripMenuItem.Text = Properties.Resources.Set_As_Default_System;
            this.setAsDefaultSystemContextToolStripMenuItem.Text = Properties.Resources.Set_As_Default_System;
            this.setAsDefaultSystemToolStripButton.Text = Properties.Resources.Set_As_Default_System;
            this.setAsDefaultSystemToolStripButton.ToolTipText = Properties.Resources.Set_As_Default_System.Replace("&", "");
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem.Text = Properties.Resources.Set_As_Default_System_With_Client_Selection;
            this.selectAllToolStripMenuItem.Text = Properties.Resources.Select_All;
            this.copyLinkToolStripMenuItem.Text = Properties.Resources.Copy_Link;
            this.copyLinkContextToolStripMenuItem.Text = Properties.Resources.Copy_Link;
            this.copyLinkToolStripButton.Text = Properties.Resources.Copy_Link;
            this.copyLinkToolStripButton.ToolTipText = Properties.Resources.Copy_Link.Replace("&", "");
            this.createLinkToolStripMenuItem.Text = Properties.Resources.Create_Link_On_Desktop___;
            this.createLinkContextToolStripMenuItem.Text = Properties.Resources.Create_Link_On_Desktop___;
            this.createLinkToolStripButton.Text = Properties.Resources.Create_Link_On_Desktop___;
            this.createLinkToolStripButton.ToolTipText = Properties.Resources.Create_Link_On_Desktop___.Replace("&", "");
            this.openInExplorerToolStrip.Text = Properties.Resources.Open_System_Folder_In_Windows_Explorer___;

            // Tools
            this.toolsToolStripMenuItem.Text = Properties.Resources.Tools;
            this.showDefaultBackendOnlyInJumplistMenuItem.Text = Properties.Resources.Show_Default_System_Only_In_Jumplist;
            this.runCleanUpWizardToolStripMenuItem.Text = Properties.Resources.Run_Start_CleanUp_Wizard___;
            checkForDuplicateAliasesToolStripMenuItem.Text = Properties.Resources.Check_For_Duplicate_Aliases___;
            this.validateSystemManifestToolStripMenuItem.Text = Properties.Resources.Validate_System_Manifest___;

            //View
            this.viewToolStripMenuItem.Text = Properties.Resources.View;
            this.refreshToolStripMenuItem.Text = Properties.Resources.Refresh;
            this.toolbarToolStripMenuItem.Text = Properties.Resources.Toolbar;
            this.toolTipsToolStripMenuItem.Text = Properties.Resources.Tool_Tips;
            this.tileToolStripMenuItem.Text = Properties.Resources.Tile;
            this.smallIconsToolStripMenuItem.Text = Properties.Resources.Small_Icons;
            this.largeIconsToolStripMenuItem.Text = Properties.Resources.Large_Icons;
            this.listToolStripMenuItem.Text = Properties.Resources.List;
            this.detailsToolStripMenuItem.Text = Properties.Resources.Details;
            this.showNonExistingSystemsToolStripMenuItem.Text = Properties.Resources.Show_Non_Existing_Systems;

            // Headers
            _columnCommon.Text = Properties.Resources.Description;
            _columnDescription.Text = Properties.Resources.Description;
            _columnAlias.Text = Properties.Resources.Alias;
            _columnPath.Text = Properties.Resources.Path;
            _columnVersion.Text = Properties.Resources.Version;
            _columnState.Text = Properties.Resources.State;
            _columnLocalPath.Text = Properties.Resources.Local_Start_Directory;

            // Overrides the caption set by _SetMode. Edit mode also gets OK here, although
            // _SetMode hides the panel that holds the button.
            buttonStart.Text = (_mode == SelectSystemDialogMode.Start) ? Properties.Resources.Start : Properties.Resources.OK;
        }

        private void SelectSystemDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs only after a close that FormClosing did not cancel.
            _StoreSettings();
        }

        /// <summary>
        /// Start shows all start controls and the info panel. Select hides the start menu, context
        /// and toolbar entries but keeps the panel, with buttonStart as the OK button. Edit hides
        /// the panel too. Any other value changes nothing.
        /// </summary>
        private void _SetMode()
        {
            switch (_mode)
            {
                default:
                    break;

                case SelectSystemDialogMode.Start:
                    startSelectedSystemToolStripMenuItem.Visible = true;
                    startSelectedSystemContextToolStripMenuItem.Visible = true;
                    startContextToolStripSeparator.Visible = true;
                    startSelectedSystemToolStripButton.Visible = true;
                    panelInfo.Visible = true;

                    buttonStart.Text = Properties.Resources.Start;
                    break;

                case SelectSystemDialogMode.Select:
                    startSelectedSystemToolStripMenuItem.Visible = false;
                    startSelectedSystemContextToolStripMenuItem.Visible = false;
                    startContextToolStripSeparator.Visible = false;
                    startSelectedSystemToolStripButton.Visible = false;
                    panelInfo.Visible = true;

                    buttonStart.Text = Properties.Resources.OK.Replace("&", "");
                    break;

                case SelectSystemDialogMode.Edit:
                    startSelectedSystemToolStripMenuItem.Visible = false;
                    startSelectedSystemContextToolStripMenuItem.Visible = false;
                    startContextToolStripSeparator.Visible = false;
                    startSelectedSystemToolStripButton.Visible = false;
                    panelInfo.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Disposes the components container along with the form; controls added to the form are
        /// disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out all controls. Every command item is wired to
        /// ToolStripMenuItem_Click and carries a Tag string that must match a case label there; the
        /// five view items are also wired to View_CheckedChanged. The list is the Fill-docked
        /// control, placed between the menu and toolbar at the top and the info panel at the
        /// bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listViewConfiguration = new System.Windows.Forms.ListView();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.startSelectedSystemContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startContextToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.removeSelectedSystemContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeLocalStartDirectoryContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.upContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.copyLinkContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createLinkContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsDefaultSystemContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStripMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startSelectedSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.importConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.addSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeSelectedSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeLocalStartDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.upToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.copyLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openInExplorerToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.setAsDefaultSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDefaultBackendOnlyInJumplistMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runCleanUpWizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForDuplicateAliasesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.validateSystemManifestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolbarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smallIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.showNonExistingSystemsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonStart = new System.Windows.Forms.Button();
            this.pictureBoxSelectedSystem = new System.Windows.Forms.PictureBox();
            this.labelSelectedSystem = new System.Windows.Forms.Label();
            this.labelSelectedSystemDetails1 = new System.Windows.Forms.Label();
            this.labelHelp = new System.Windows.Forms.Label();
            this.toolStripToolBar = new System.Windows.Forms.ToolStrip();
            this.startSelectedSystemToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveConfigurationToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.addSystemToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.removeSelectedSystemToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.upToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.downToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copyLinkToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.createLinkToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.setAsDefaultSystemToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.contextMenuStrip.SuspendLayout();
            this.menuStripMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSelectedSystem)).BeginInit();
            this.toolStripToolBar.SuspendLayout();
            this.panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewConfiguration
            // 
            this.listViewConfiguration.ContextMenuStrip = this.contextMenuStrip;
            this.listViewConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewConfiguration.Location = new System.Drawing.Point(0, 49);
            this.listViewConfiguration.Name = "listViewConfiguration";
            this.listViewConfiguration.ShowItemToolTips = true;
            this.listViewConfiguration.Size = new System.Drawing.Size(632, 345);
            this.listViewConfiguration.TabIndex = 2;
            this.listViewConfiguration.Tag = "File|Start";
            this.listViewConfiguration.TileSize = new System.Drawing.Size(168, 34);
            this.listViewConfiguration.UseCompatibleStateImageBehavior = false;
            this.listViewConfiguration.View = System.Windows.Forms.View.Tile;
            this.listViewConfiguration.SelectedIndexChanged += new System.EventHandler(this.listViewSystems_SelectedIndexChanged);
            this.listViewConfiguration.DoubleClick += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startSelectedSystemContextToolStripMenuItem,
            this.startContextToolStripSeparator,
            this.removeSelectedSystemContextToolStripMenuItem,
            this.removeLocalStartDirectoryContextToolStripMenuItem,
            this.toolStripSeparator12,
            this.upContextToolStripMenuItem,
            this.downContextToolStripMenuItem,
            this.toolStripSeparator8,
            this.copyLinkContextToolStripMenuItem,
            this.createLinkContextToolStripMenuItem,
            this.setAsDefaultSystemContextToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(236, 220);
            // 
            // startSelectedSystemContextToolStripMenuItem
            // 
            this.startSelectedSystemContextToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.FormRun;
            this.startSelectedSystemContextToolStripMenuItem.Name = "startSelectedSystemContextToolStripMenuItem";
            this.startSelectedSystemContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.startSelectedSystemContextToolStripMenuItem.Tag = "File|Start";
            this.startSelectedSystemContextToolStripMenuItem.Text = "Start Selected System...";
            this.startSelectedSystemContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // startContextToolStripSeparator
            // 
            this.startContextToolStripSeparator.Name = "startContextToolStripSeparator";
            this.startContextToolStripSeparator.Size = new System.Drawing.Size(232, 6);
            // 
            // removeSelectedSystemContextToolStripMenuItem
            // 
            this.removeSelectedSystemContextToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Delete;
            this.removeSelectedSystemContextToolStripMenuItem.Name = "removeSelectedSystemContextToolStripMenuItem";
            this.removeSelectedSystemContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.removeSelectedSystemContextToolStripMenuItem.Tag = "Edit|Remove";
            this.removeSelectedSystemContextToolStripMenuItem.Text = "Remove Selected Systems...";
            this.removeSelectedSystemContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // removeLocalStartDirectoryContextToolStripMenuItem
            // 
            this.removeLocalStartDirectoryContextToolStripMenuItem.Name = "removeLocalStartDirectoryContextToolStripMenuItem";
            this.removeLocalStartDirectoryContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.removeLocalStartDirectoryContextToolStripMenuItem.Tag = "Edit|RemoveLocalStartDirectory";
            this.removeLocalStartDirectoryContextToolStripMenuItem.Text = "Remove Local Start Directory...";
            this.removeLocalStartDirectoryContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(232, 6);
            // 
            // upContextToolStripMenuItem
            // 
            this.upContextToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.GoUp;
            this.upContextToolStripMenuItem.Name = "upContextToolStripMenuItem";
            this.upContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.upContextToolStripMenuItem.Tag = "Edit|Up";
            this.upContextToolStripMenuItem.Text = "Up";
            this.upContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // downContextToolStripMenuItem
            // 
            this.downContextToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.GoDown;
            this.downContextToolStripMenuItem.Name = "downContextToolStripMenuItem";
            this.downContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.downContextToolStripMenuItem.Tag = "Edit|Down";
            this.downContextToolStripMenuItem.Text = "Down";
            this.downContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(232, 6);
            // 
            // copyLinkContextToolStripMenuItem
            // 
            this.copyLinkContextToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Copy;
            this.copyLinkContextToolStripMenuItem.Name = "copyLinkContextToolStripMenuItem";
            this.copyLinkContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.copyLinkContextToolStripMenuItem.Tag = "Edit|CopyLink";
            this.copyLinkContextToolStripMenuItem.Text = "Copy Link";
            this.copyLinkContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // createLinkContextToolStripMenuItem
            // 
            this.createLinkContextToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Link;
            this.createLinkContextToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.createLinkContextToolStripMenuItem.Name = "createLinkContextToolStripMenuItem";
            this.createLinkContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.createLinkContextToolStripMenuItem.Tag = "Edit|CreateLink";
            this.createLinkContextToolStripMenuItem.Text = "Create Link...";
            this.createLinkContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // setAsDefaultSystemContextToolStripMenuItem
            // 
            this.setAsDefaultSystemContextToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Favorites;
            this.setAsDefaultSystemContextToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.setAsDefaultSystemContextToolStripMenuItem.Name = "setAsDefaultSystemContextToolStripMenuItem";
            this.setAsDefaultSystemContextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.setAsDefaultSystemContextToolStripMenuItem.Tag = "Edit|SetDefault";
            this.setAsDefaultSystemContextToolStripMenuItem.Text = "Set As Default System";
            this.setAsDefaultSystemContextToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // menuStripMenu
            // 
            this.menuStripMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStripMenu.Location = new System.Drawing.Point(0, 0);
            this.menuStripMenu.Name = "menuStripMenu";
            this.menuStripMenu.Size = new System.Drawing.Size(632, 24);
            this.menuStripMenu.TabIndex = 0;
            this.menuStripMenu.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startSelectedSystemToolStripMenuItem,
            this.saveConfigurationToolStripMenuItem,
            this.toolStripSeparator13,
            this.importConfigurationToolStripMenuItem,
            this.exportConfigurationToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // startSelectedSystemToolStripMenuItem
            // 
            this.startSelectedSystemToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.FormRun;
            this.startSelectedSystemToolStripMenuItem.Name = "startSelectedSystemToolStripMenuItem";
            this.startSelectedSystemToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.startSelectedSystemToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.startSelectedSystemToolStripMenuItem.Tag = "File|Start";
            this.startSelectedSystemToolStripMenuItem.Text = "Start Selected System...";
            this.startSelectedSystemToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // saveConfigurationToolStripMenuItem
            // 
            this.saveConfigurationToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Save;
            this.saveConfigurationToolStripMenuItem.Name = "saveConfigurationToolStripMenuItem";
            this.saveConfigurationToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveConfigurationToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.saveConfigurationToolStripMenuItem.Tag = "File|Save";
            this.saveConfigurationToolStripMenuItem.Text = "Save Configuration";
            this.saveConfigurationToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(233, 6);
            // 
            // importConfigurationToolStripMenuItem
            // 
            this.importConfigurationToolStripMenuItem.Name = "importConfigurationToolStripMenuItem";
            this.importConfigurationToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.importConfigurationToolStripMenuItem.Tag = "File|Import";
            this.importConfigurationToolStripMenuItem.Text = "Import Configuration...";
            this.importConfigurationToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // exportConfigurationToolStripMenuItem
            // 
            this.exportConfigurationToolStripMenuItem.Name = "exportConfigurationToolStripMenuItem";
            this.exportConfigurationToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.exportConfigurationToolStripMenuItem.Tag = "File|Export";
            this.exportConfigurationToolStripMenuItem.Text = "Export Configuration...";
            this.exportConfigurationToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(233, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.exitToolStripMenuItem.Tag = "File|Exit";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator14,
            this.addSystemToolStripMenuItem,
            this.removeSelectedSystemToolStripMenuItem,
            this.removeLocalStartDirectoryToolStripMenuItem,
            this.toolStripSeparator10,
            this.upToolStripMenuItem,
            this.downToolStripMenuItem,
            this.toolStripSeparator4,
            this.copyLinkToolStripMenuItem,
            this.createLinkToolStripMenuItem,
            this.openInExplorerToolStrip,
            this.toolStripSeparator7,
            this.setAsDefaultSystemToolStripMenuItem,
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.selectAllToolStripMenuItem.Tag = "Edit|SelectAll";
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(298, 6);
            // 
            // addSystemToolStripMenuItem
            // 
            this.addSystemToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.AddToFavorites;
            this.addSystemToolStripMenuItem.Name = "addSystemToolStripMenuItem";
            this.addSystemToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.addSystemToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.addSystemToolStripMenuItem.Tag = "Edit|Add";
            this.addSystemToolStripMenuItem.Text = "Add System...";
            this.addSystemToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // removeSelectedSystemToolStripMenuItem
            // 
            this.removeSelectedSystemToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Delete;
            this.removeSelectedSystemToolStripMenuItem.Name = "removeSelectedSystemToolStripMenuItem";
            this.removeSelectedSystemToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.removeSelectedSystemToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.removeSelectedSystemToolStripMenuItem.Tag = "Edit|Remove";
            this.removeSelectedSystemToolStripMenuItem.Text = "Remove Selected Systems...";
            this.removeSelectedSystemToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // removeLocalStartDirectoryToolStripMenuItem
            // 
            this.removeLocalStartDirectoryToolStripMenuItem.Name = "removeLocalStartDirectoryToolStripMenuItem";
            this.removeLocalStartDirectoryToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.removeLocalStartDirectoryToolStripMenuItem.Tag = "Edit|RemoveLocalStartDirectory";
            this.removeLocalStartDirectoryToolStripMenuItem.Text = "Remove Local Start Directory...";
            this.removeLocalStartDirectoryToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(298, 6);
            // 
            // upToolStripMenuItem
            // 
            this.upToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.GoUp;
            this.upToolStripMenuItem.Name = "upToolStripMenuItem";
            this.upToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Control)));
            this.upToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.upToolStripMenuItem.Tag = "Edit|Up";
            this.upToolStripMenuItem.Text = "Up";
            this.upToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // downToolStripMenuItem
            // 
            this.downToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.GoDown;
            this.downToolStripMenuItem.Name = "downToolStripMenuItem";
            this.downToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Control)));
            this.downToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.downToolStripMenuItem.Tag = "Edit|Down";
            this.downToolStripMenuItem.Text = "Down";
            this.downToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(298, 6);
            // 
            // copyLinkToolStripMenuItem
            // 
            this.copyLinkToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Copy;
            this.copyLinkToolStripMenuItem.Name = "copyLinkToolStripMenuItem";
            this.copyLinkToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyLinkToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.copyLinkToolStripMenuItem.Tag = "Edit|CopyLink";
            this.copyLinkToolStripMenuItem.Text = "Copy Link";
            this.copyLinkToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // createLinkToolStripMenuItem
            // 
            this.createLinkToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Link;
            this.createLinkToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.createLinkToolStripMenuItem.Name = "createLinkToolStripMenuItem";
            this.createLinkToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.createLinkToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.createLinkToolStripMenuItem.Tag = "Edit|CreateLink";
            this.createLinkToolStripMenuItem.Text = "Create Link...";
            this.createLinkToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // openInExplorerToolStrip
            // 
            this.openInExplorerToolStrip.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.openfolderHS;
            this.openInExplorerToolStrip.Name = "openInExplorerToolStrip";
            this.openInExplorerToolStrip.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.openInExplorerToolStrip.Size = new System.Drawing.Size(301, 22);
            this.openInExplorerToolStrip.Tag = "Edit|OpenInExplorer";
            this.openInExplorerToolStrip.Text = "Open System-Folder In Explorer...";
            this.openInExplorerToolStrip.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(298, 6);
            // 
            // setAsDefaultSystemToolStripMenuItem
            // 
            this.setAsDefaultSystemToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Favorites;
            this.setAsDefaultSystemToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.setAsDefaultSystemToolStripMenuItem.Name = "setAsDefaultSystemToolStripMenuItem";
            this.setAsDefaultSystemToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B)));
            this.setAsDefaultSystemToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.setAsDefaultSystemToolStripMenuItem.Tag = "Edit|SetDefault";
            this.setAsDefaultSystemToolStripMenuItem.Text = "Set As Default System";
            this.setAsDefaultSystemToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // setAsDefaultSystemWithClientSelectionToolStripMenuItem
            // 
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem.Name = "setAsDefaultSystemWithClientSelectionToolStripMenuItem";
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem.Tag = "Edit|SetDefaultBackend";
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem.Text = "Set As Default System With Client Selection";
            this.setAsDefaultSystemWithClientSelectionToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showDefaultBackendOnlyInJumplistMenuItem,
            this.runCleanUpWizardToolStripMenuItem,
            this.checkForDuplicateAliasesToolStripMenuItem,
            this.validateSystemManifestToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // showDefaultBackendOnlyInJumplistMenuItem
            // 
            this.showDefaultBackendOnlyInJumplistMenuItem.Checked = true;
            this.showDefaultBackendOnlyInJumplistMenuItem.CheckOnClick = true;
            this.showDefaultBackendOnlyInJumplistMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showDefaultBackendOnlyInJumplistMenuItem.Name = "showDefaultBackendOnlyInJumplistMenuItem";
            this.showDefaultBackendOnlyInJumplistMenuItem.Size = new System.Drawing.Size(273, 22);
            this.showDefaultBackendOnlyInJumplistMenuItem.Tag = "Tools|ShowDefaultBackendOnlyInJumplist";
            this.showDefaultBackendOnlyInJumplistMenuItem.Text = "Show Default System Only In Jumplist";
            this.showDefaultBackendOnlyInJumplistMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // runCleanUpWizardToolStripMenuItem
            // 
            this.runCleanUpWizardToolStripMenuItem.Name = "runCleanUpWizardToolStripMenuItem";
            this.runCleanUpWizardToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.runCleanUpWizardToolStripMenuItem.Tag = "Tools|RunCleanUpWizard";
            this.runCleanUpWizardToolStripMenuItem.Text = "Run Start CleanUp-Wizard...";
            this.runCleanUpWizardToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // checkForDuplicateAliasesToolStripMenuItem
            // 
            this.checkForDuplicateAliasesToolStripMenuItem.Name = "checkForDuplicateAliasesToolStripMenuItem";
            this.checkForDuplicateAliasesToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.checkForDuplicateAliasesToolStripMenuItem.Tag = "Tools|CheckForDuplicateAliases";
            this.checkForDuplicateAliasesToolStripMenuItem.Text = "Check For Duplicate Aliases...";
            this.checkForDuplicateAliasesToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // validateSystemManifestToolStripMenuItem
            // 
            this.validateSystemManifestToolStripMenuItem.Name = "validateSystemManifestToolStripMenuItem";
            this.validateSystemManifestToolStripMenuItem.Size = new System.Drawing.Size(273, 22);
            this.validateSystemManifestToolStripMenuItem.Tag = "Tools|ValidateSystemManifest";
            this.validateSystemManifestToolStripMenuItem.Text = "Validate System Manifest...";
            this.validateSystemManifestToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem,
            this.toolStripSeparator9,
            this.toolbarToolStripMenuItem,
            this.toolTipsToolStripMenuItem,
            this.toolStripSeparator1,
            this.tileToolStripMenuItem,
            this.largeIconsToolStripMenuItem,
            this.smallIconsToolStripMenuItem,
            this.listToolStripMenuItem,
            this.detailsToolStripMenuItem,
            this.toolStripSeparator6,
            this.showNonExistingSystemsToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.RefreshBmp;
            this.refreshToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.refreshToolStripMenuItem.Tag = "View|Refresh";
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(217, 6);
            // 
            // toolbarToolStripMenuItem
            // 
            this.toolbarToolStripMenuItem.Checked = true;
            this.toolbarToolStripMenuItem.CheckOnClick = true;
            this.toolbarToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolbarToolStripMenuItem.Name = "toolbarToolStripMenuItem";
            this.toolbarToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.toolbarToolStripMenuItem.Text = "Toolbar";
            this.toolbarToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.toolbarToolStripMenuItem_CheckStateChanged);
            // 
            // toolTipsToolStripMenuItem
            // 
            this.toolTipsToolStripMenuItem.Checked = true;
            this.toolTipsToolStripMenuItem.CheckOnClick = true;
            this.toolTipsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolTipsToolStripMenuItem.Name = "toolTipsToolStripMenuItem";
            this.toolTipsToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.toolTipsToolStripMenuItem.Text = "Tool Tips";
            this.toolTipsToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.toolTipsToolStripMenuItem_CheckStateChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(217, 6);
            // 
            // tileToolStripMenuItem
            // 
            this.tileToolStripMenuItem.Checked = true;
            this.tileToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tileToolStripMenuItem.Name = "tileToolStripMenuItem";
            this.tileToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.tileToolStripMenuItem.Tag = "View|Tile";
            this.tileToolStripMenuItem.Text = "Tile";
            this.tileToolStripMenuItem.CheckedChanged += new System.EventHandler(this.View_CheckedChanged);
            this.tileToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // largeIconsToolStripMenuItem
            // 
            this.largeIconsToolStripMenuItem.Name = "largeIconsToolStripMenuItem";
            this.largeIconsToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.largeIconsToolStripMenuItem.Tag = "View|LargeIcons";
            this.largeIconsToolStripMenuItem.Text = "Large Icons";
            this.largeIconsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.View_CheckedChanged);
            this.largeIconsToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // smallIconsToolStripMenuItem
            // 
            this.smallIconsToolStripMenuItem.Name = "smallIconsToolStripMenuItem";
            this.smallIconsToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.smallIconsToolStripMenuItem.Tag = "View|SmallIcons";
            this.smallIconsToolStripMenuItem.Text = "Small Icons";
            this.smallIconsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.View_CheckedChanged);
            this.smallIconsToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // listToolStripMenuItem
            // 
            this.listToolStripMenuItem.Name = "listToolStripMenuItem";
            this.listToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.listToolStripMenuItem.Tag = "View|List";
            this.listToolStripMenuItem.Text = "List";
            this.listToolStripMenuItem.CheckedChanged += new System.EventHandler(this.View_CheckedChanged);
            this.listToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            this.detailsToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.detailsToolStripMenuItem.Tag = "View|Details";
            this.detailsToolStripMenuItem.Text = "Details";
            this.detailsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.View_CheckedChanged);
            this.detailsToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(217, 6);
            // 
            // showNonExistingSystemsToolStripMenuItem
            // 
            this.showNonExistingSystemsToolStripMenuItem.CheckOnClick = true;
            this.showNonExistingSystemsToolStripMenuItem.Name = "showNonExistingSystemsToolStripMenuItem";
            this.showNonExistingSystemsToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.showNonExistingSystemsToolStripMenuItem.Text = "Show Non-Existing Systems";
            this.showNonExistingSystemsToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.showNonExistingSystemsToolStripMenuItem_CheckStateChanged);
            // 
            // buttonStart
            // 
            this.buttonStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonStart.Location = new System.Drawing.Point(518, 20);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(99, 23);
            this.buttonStart.TabIndex = 3;
            this.buttonStart.Tag = "File|Start";
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // pictureBoxSelectedSystem
            // 
            this.pictureBoxSelectedSystem.Location = new System.Drawing.Point(13, 11);
            this.pictureBoxSelectedSystem.Name = "pictureBoxSelectedSystem";
            this.pictureBoxSelectedSystem.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxSelectedSystem.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxSelectedSystem.TabIndex = 4;
            this.pictureBoxSelectedSystem.TabStop = false;
            // 
            // labelSelectedSystem
            // 
            this.labelSelectedSystem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSelectedSystem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSelectedSystem.Location = new System.Drawing.Point(51, 11);
            this.labelSelectedSystem.Name = "labelSelectedSystem";
            this.labelSelectedSystem.Size = new System.Drawing.Size(461, 18);
            this.labelSelectedSystem.TabIndex = 5;
            // 
            // labelSelectedSystemDetails1
            // 
            this.labelSelectedSystemDetails1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSelectedSystemDetails1.Location = new System.Drawing.Point(51, 29);
            this.labelSelectedSystemDetails1.Name = "labelSelectedSystemDetails1";
            this.labelSelectedSystemDetails1.Size = new System.Drawing.Size(461, 18);
            this.labelSelectedSystemDetails1.TabIndex = 6;
            // 
            // labelHelp
            // 
            this.labelHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelHelp.Location = new System.Drawing.Point(51, 11);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Size = new System.Drawing.Size(461, 32);
            this.labelHelp.TabIndex = 7;
            // 
            // toolStripToolBar
            // 
            this.toolStripToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startSelectedSystemToolStripButton,
            this.saveConfigurationToolStripButton,
            this.toolStripSeparator3,
            this.addSystemToolStripButton,
            this.removeSelectedSystemToolStripButton,
            this.toolStripSeparator11,
            this.upToolStripButton,
            this.downToolStripButton,
            this.toolStripSeparator5,
            this.copyLinkToolStripButton,
            this.createLinkToolStripButton,
            this.setAsDefaultSystemToolStripButton});
            this.toolStripToolBar.Location = new System.Drawing.Point(0, 24);
            this.toolStripToolBar.Name = "toolStripToolBar";
            this.toolStripToolBar.Size = new System.Drawing.Size(632, 25);
            this.toolStripToolBar.TabIndex = 1;
            this.toolStripToolBar.Text = "Toolbar";
            // 
            // startSelectedSystemToolStripButton
            // 
            this.startSelectedSystemToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.startSelectedSystemToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.FormRun;
            this.startSelectedSystemToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.startSelectedSystemToolStripButton.Name = "startSelectedSystemToolStripButton";
            this.startSelectedSystemToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.startSelectedSystemToolStripButton.Tag = "File|Start";
            this.startSelectedSystemToolStripButton.Text = "Start Selected System...";
            this.startSelectedSystemToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // saveConfigurationToolStripButton
            // 
            this.saveConfigurationToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveConfigurationToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Save;
            this.saveConfigurationToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveConfigurationToolStripButton.Name = "saveConfigurationToolStripButton";
            this.saveConfigurationToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveConfigurationToolStripButton.Tag = "File|Save";
            this.saveConfigurationToolStripButton.Text = "Save Configuration";
            this.saveConfigurationToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // addSystemToolStripButton
            // 
            this.addSystemToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addSystemToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.AddToFavorites;
            this.addSystemToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addSystemToolStripButton.Name = "addSystemToolStripButton";
            this.addSystemToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.addSystemToolStripButton.Tag = "Edit|Add";
            this.addSystemToolStripButton.Text = "Add System...";
            this.addSystemToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // removeSelectedSystemToolStripButton
            // 
            this.removeSelectedSystemToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.removeSelectedSystemToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Delete;
            this.removeSelectedSystemToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.removeSelectedSystemToolStripButton.Name = "removeSelectedSystemToolStripButton";
            this.removeSelectedSystemToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.removeSelectedSystemToolStripButton.Tag = "Edit|Remove";
            this.removeSelectedSystemToolStripButton.Text = "Remove Selected Systems...";
            this.removeSelectedSystemToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(6, 25);
            // 
            // upToolStripButton
            // 
            this.upToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.upToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.GoUp;
            this.upToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.upToolStripButton.Name = "upToolStripButton";
            this.upToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.upToolStripButton.Tag = "Edit|Up";
            this.upToolStripButton.Text = "Up";
            this.upToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // downToolStripButton
            // 
            this.downToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.downToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.GoDown;
            this.downToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.downToolStripButton.Name = "downToolStripButton";
            this.downToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.downToolStripButton.Tag = "Edit|Down";
            this.downToolStripButton.Text = "Down";
            this.downToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // copyLinkToolStripButton
            // 
            this.copyLinkToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyLinkToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Copy;
            this.copyLinkToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyLinkToolStripButton.Name = "copyLinkToolStripButton";
            this.copyLinkToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.copyLinkToolStripButton.Tag = "Edit|CopyLink";
            this.copyLinkToolStripButton.Text = "Copy Link";
            this.copyLinkToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // createLinkToolStripButton
            // 
            this.createLinkToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.createLinkToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Link;
            this.createLinkToolStripButton.ImageTransparentColor = System.Drawing.Color.Teal;
            this.createLinkToolStripButton.Name = "createLinkToolStripButton";
            this.createLinkToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.createLinkToolStripButton.Tag = "Edit|CreateLink";
            this.createLinkToolStripButton.Text = "Create Link...";
            this.createLinkToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // setAsDefaultSystemToolStripButton
            // 
            this.setAsDefaultSystemToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.setAsDefaultSystemToolStripButton.Image = global::DalreRel.Tools.LinkHelper.Properties.Resources.Favorites;
            this.setAsDefaultSystemToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
            this.setAsDefaultSystemToolStripButton.Name = "setAsDefaultSystemToolStripButton";
            this.setAsDefaultSystemToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.setAsDefaultSystemToolStripButton.Tag = "Edit|SetDefault";
            this.setAsDefaultSystemToolStripButton.Text = "Set As Default System";
            this.setAsDefaultSystemToolStripButton.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // panelInfo
            // 
            this.panelInfo.Controls.Add(this.pictureBoxSelectedSystem);
            this.panelInfo.Controls.Add(this.buttonStart);
            this.panelInfo.Controls.Add(this.labelSelectedSystemDetails1);
            this.panelInfo.Controls.Add(this.labelHelp);
            this.panelInfo.Controls.Add(this.labelSelectedSystem);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelInfo.Location = new System.Drawing.Point(0, 394);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(632, 59);
            this.panelInfo.TabIndex = 8;
            // 
            // SelectSystemDialog
            // 
            this.AcceptButton = this.buttonStart;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 453);
            this.Controls.Add(this.listViewConfiguration);
            this.Controls.Add(this.toolStripToolBar);
            this.Controls.Add(this.menuStripMenu);
            this.Controls.Add(this.panelInfo);
            this.MainMenuStrip = this.menuStripMenu;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "SelectSystemDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "draderex - Select System";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectSystemDialog_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelectSystemDialog_FormClosed);
            this.contextMenuStrip.ResumeLayout(false);
            this.menuStripMenu.ResumeLayout(false);
            this.menuStripMenu.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSelectedSystem)).EndInit();
            this.toolStripToolBar.ResumeLayout(false);
            this.toolStripToolBar.PerformLayout();
            this.panelInfo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
