/*
 * Deletes selected categories of per-user draderex configuration: files under the roaming and
 * local AppData folders and Favorites, values and subkeys under HKEY_CURRENT_USER, and locally
 * cached binaries, help and browser data. The constructor builds an array of the individual option
 * boxes, and CheckedChanged uses it to keep the "remove all" state, the form combo and the Clean
 * button in step. Load warns when ROT.IsDraderexRunning returns true and fills the form combo.
 * btnClean_Click asks for confirmation and checks again for running instances. It then runs each
 * selected action in a fixed order on the UI thread, advances a progress form, and gathers the
 * failures into one closing message.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace draderex.UserProfileCleaner
{
    public partial class MainDialog : Form
    {
        /// <summary>
        /// Holds the thirteen individual option boxes; cbxRemoveAll is not among them. The "remove
        /// all" toggle, the progress maximum and the Clean button state are all computed over this
        /// array.
        /// </summary>
        private CheckBox[] _checkBoxes;

        /// <summary>
        /// The array must be built after InitializeComponent, because the control fields are null
        /// before it runs. It must also be built before the final CheckedChanged call, which
        /// iterates it.
        /// </summary>
        public MainDialog()
        {
            InitializeComponent();
            // The order here does not drive the clean order; btnClean_Click runs its actions in
            // its own fixed sequence.
            _checkBoxes = new[] {cbxSelectSystem,
                                cbxLogonInfo,
                                cbxClientUI,
                                cbxFavorites,
                                cbxLocalBinCopies,
                                cbxLocalHelpCopies,
                                cbxLocalBrowserCache,
                                cbxFileExtensions,
                                cbxWorkspacesFavorites,
                                cbxWorkspacesAutosave,
                                cbxUserForm,
                                cbxPrinterSettings,
                                cbxInfoPos};
            // Replaces the designer-set captions with resource strings, so every visible text
            // comes from Properties.Resources.
            this.Text = Properties.Resources.draderex_UserProfileCleaner;

            grpCommonSettings.Text = Properties.Resources.Common_Settings;
            cbxSelectSystem.Text = Properties.Resources.Remove__Select_System__configuration;
            cbxLogonInfo.Text = Properties.Resources.Remove_stored_logon_information;
            cbxClientUI.Text = Properties.Resources.Remove_draderex_Client_user_interface_settings;
            cbxFavorites.Text = Properties.Resources.Remove_Favorites;
            cbxLocalBinCopies.Text = Properties.Resources.Remove_local_bin_copies;
            cbxLocalHelpCopies.Text = Properties.Resources.Remove_local_help_copies;
            cbxLocalBrowserCache.Text = Properties.Resources.Remove_local_browser_cache;
            grpExplorer.Text = Properties.Resources.Windows_Explorer;
            cbxFileExtensions.Text = Properties.Resources.Remove_File_Extensions;
            grpWorkspaceSetting.Text = Properties.Resources.Workspace_Settings;
            cbxWorkspacesFavorites.Text = Properties.Resources.Remove_stored_workspaces;
            cbxWorkspacesAutosave.Text = Properties.Resources.Remove_auto_saved_workspaces;
            cbxUserForm.Text = Properties.Resources.Remove_user_form;
            grpServiceSettings.Text = Properties.Resources.Local_Service_Settings;
            cbxPrinterSettings.Text = Properties.Resources.Remove_printer_settings;
            cbxInfoPos.Text = Properties.Resources.Remove_stored_info_window_positions;
            cbxRemoveAll.Text = Properties.Resources.Remove_all_local_user_settings;
            btnClean.Text = Properties.Resources.Clean;

            // Passing the form as sender skips the "remove all" branch and only refreshes the
            // combo and the button state. With all boxes initially unchecked, Clean starts
            // disabled.
            CheckedChanged(this, new EventArgs());
        }

        #region Events

        /// <summary>
        /// The warning is informational only. Loading continues, and the real check happens again
        /// when Clean is pressed.
        /// </summary>
        private void MainDialog_Load(object sender, EventArgs e)
        {
            // Prüfe, ob eine draderex-Instanz läuft
            if (ROT.IsDraderexRunning())
            {
                string msg = Properties.Resources.There_are_one_or_more_instances_of_draderex_running_with_this_user_account___Please_close_all_instances_before_proceeding_with_any_clean_action_;
                MessageBox.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }


            // This is the second fill after the constructor's, so forms added between construction
            // and showing are picked up.
            FillFormCombo();
        }

        /// <summary>
        /// Rebuilds the list of user form definitions and derives the enabled state of cbxUserForm
        /// and the combo from it. It is called at load, on every checkbox change and after each
        /// clean run.
        /// </summary>
        private void FillFormCombo()
        {
            cmbUserForms.Items.Clear();
            // Clearing the text as well as the items prevents a stale entry from staying visible
            // after the list is rebuilt.
            cmbUserForms.Text = "";

            // This is a fixed subfolder of the roaming AppData folder; only this one location is
            // scanned for forms.
            DirectoryInfo sysFormPath = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"draderex.Solution AG\draderex.erp\Forms"));

            if (sysFormPath.Exists)
            {
                // Scans subfolders too and wraps each XML file in an entry object; later code
                // reads the original file back through the entry's FileInfo.
                cmbUserForms.Items.AddRange(sysFormPath.GetFiles("*.xml", SearchOption.AllDirectories).Select(f => new draderexFormModuleEntry(f)).ToArray());
            }

            // For example, with two forms found and "remove all" unchecked, the box is enabled;
            // with no forms, or "remove all" checked, it is disabled. Because this runs after the
            // "remove all" loop in CheckedChanged, it has the final word on this box's Enabled
            // state.
            cbxUserForm.Enabled = cmbUserForms.Items.Count > 0 && !cbxRemoveAll.Checked;
            // The combo is usable only when the user-form box is both enabled and checked, so a
            // selection can only be made for an action that will actually run.
            cmbUserForms.Enabled = (cmbUserForms.Items.Count > 0) && cbxUserForm.Enabled && cbxUserForm.Checked && !cbxRemoveAll.Checked;
        }

        /// <summary>
        /// Runs the whole clean on the UI thread. Each action has its own try/catch, so one failure
        /// is recorded and the remaining actions still run.
        /// </summary>
        private void btnClean_Click(object sender, EventArgs e)
        {
            ProgressForm progressForm = null;
            try
            {
                // Blocks input for the whole run. The finally block re-enables the form, including
                // after the early returns on "No" or "Abort".
                this.Enabled = false;
                string msg = Properties.Resources.When_you_succeed_all_selected_user_configuration_data_will_be_deleted___Do_you_really_want_to_succeed_;
                // No is the default button, so pressing Enter does not start the deletion.
                DialogResult dr = MessageBox.Show(this, msg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                if (dr != DialogResult.Yes)
                {
                    return;
                }

                // Prüfe, ob eine draderex-Instanz läuft
                bool isDraderexRunning = false;
                msg = Properties.Resources.There_are_one_or_more_instances_of_draderex_running_with_this_user_account___Please_close_all_instances_before_proceeding_to_avoid_unexpected_results_;
                // Retry checks again, Abort leaves without changes, and Ignore leaves the loop and
                // proceeds while instances are still running. The loop also ends as soon as no
                // instance is found.
                do
                {
                    isDraderexRunning = ROT.IsDraderexRunning();

                    if (isDraderexRunning)
                    {
                        dr = MessageBox.Show(this, msg, this.Text, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                        if (dr == DialogResult.Abort) { return; }
                    }
                } while (isDraderexRunning && dr == DialogResult.Retry);

                // The form is positioned manually so it can be centred over this dialog rather
                // than the screen.
                progressForm = new ProgressForm();
                progressForm.StartPosition = FormStartPosition.Manual;
                // For example, with Top 100, Height 510 and a progress form 110 high, the result
                // is 100 + (510 − 110) / 2 = 300.
                progressForm.Top = this.Top + (this.Height - progressForm.Height) / 2;
                progressForm.Left = this.Left + (this.Width - progressForm.Width) / 2;
                progressForm.Text = this.Text;

                progressForm.CurrentProgress = 0;
                if (cbxRemoveAll.Checked)
                {
                    // With "remove all", every entry of the array counts toward the maximum,
                    // whatever its own state.
                    progressForm.MaxProgess = _checkBoxes.Length;
                }
                else
                {
                    // Checked is also true for Indeterminate boxes. For example, three ticked
                    // options give a maximum of 3.
                    progressForm.MaxProgess = _checkBoxes.Count(cb => cb.Checked);
                }
                
                // The null caption shows the bar at zero before any action has started.
                progressForm.SetProgess(null, progressForm.CurrentProgress);
                progressForm.Show(this);
                // Lets the progress form paint before the synchronous file and registry work
                // blocks the message loop.
                Application.DoEvents();

                // Each failed action appends a newline plus a formatted message. An empty string
                // at the end therefore means every attempted action succeeded.
                string errorMsg = string.Empty;

                #region Remove system profile

                // Every action below is gated by its own box or by "remove all" and advances the
                // progress by one before it starts.
                if (cbxRemoveAll.Checked || cbxSelectSystem.Checked)
                {
                    progressForm.SetProgess(cbxSelectSystem.Text, progressForm.CurrentProgress + 1);
                    // The same company folder is looked up under both the roaming and the local
                    // AppData roots, and each one found is handled.
                    foreach (string appDataPath in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) })
                    {
                        string sysProfilePath = Path.Combine(appDataPath, "draderex.velnevel+quanoto GmbH");
                        if (Directory.Exists(sysProfilePath)) 
                        {
                            try
                            {
                                // Only the two start configuration files are removed; the folder
                                // and its other contents stay in place.
                                if (File.Exists(Path.Combine(sysProfilePath, "amsstart.xml"))) { File.Delete(Path.Combine(sysProfilePath, "amsstart.xml")); }
                                if (File.Exists(Path.Combine(sysProfilePath, "amsstartsettings.xml"))) { File.Delete(Path.Combine(sysProfilePath, "amsstartsettings.xml")); }
                            }
                            catch
                            {
                                // A failure under both roots appends the message twice.
                                errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxSelectSystem.Text);
                            }
                        }
                    }
                }

                #endregion Remove system profile

                #region Remove stored logon data

                if (cbxRemoveAll.Checked || cbxLogonInfo.Checked)
                {
                    progressForm.SetProgess(cbxLogonInfo.Text, progressForm.CurrentProgress + 1);
                    string subKey = @"Software\Velnevel&Velrevia\DRADEREX";

                    try
                    {
                        // Opening with write access is needed for DeleteValue. A null result means
                        // the key is absent, and the action is skipped without an error.
                        Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey, true);
                        if (rk != null)
                        {

                            // Passing false makes a missing value a no-op instead of an exception,
                            // so any subset of the three values can be present.
                            rk.DeleteValue("DefaultMandant", false);
                            rk.DeleteValue("DefaultService", false);
                            rk.DeleteValue("DefaultUser", false);
                            rk.Close();
                        }
                    }
                    catch
                    {
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxLogonInfo.Text);
                    }
                }

                #endregion Remove stored logon data

                #region Remove draderex.Client settings

                // Covers two groups: per-executable settings folders under two company folder
                // spellings, and *.amscfg files in a third folder.
                if (cbxRemoveAll.Checked || cbxClientUI.Checked)
                {
                    progressForm.SetProgess(cbxClientUI.Text, progressForm.CurrentProgress + 1);
                    string clientSettingsPath;

                    // Two company names times two AppData roots give four candidate folders. Each
                    // has its own try, so an error in one does not stop the others.
                    foreach (string companyDir in new[] { "draderex.velnevel+quanoto_GmbH", "draderex.Solution_AG" })
                    {
                        foreach (string appDataPath in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) })
                        {
                            clientSettingsPath = Path.Combine(appDataPath, companyDir);

                            if (Directory.Exists(clientSettingsPath))
                            {
                                try
                                {
                                    // The trailing wildcard matches every subfolder whose name
                                    // starts with the executable name. For example, a folder with
                                    // a hash suffix appended is matched and deleted recursively.
                                    foreach (string path in Directory.GetDirectories(clientSettingsPath, "DalreRel.Win.MenuApp.exe*"))
                                    {
                                        if (Directory.Exists(path))
                                        {
                                            Directory.Delete(path, true);
                                        }
                                    }
                                }
                                catch
                                {
                                    errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxClientUI.Text);
                                }
                            }
                        }
                    }
                    foreach (string appDataPath in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) })
                    {
                        clientSettingsPath = Path.Combine(appDataPath, "draderex.velnevel+quanoto GmbH");

                        if (Directory.Exists(clientSettingsPath))
                        {
                            try
                            {
                                // GetFiles without a SearchOption looks only in the top folder, so
                                // .amscfg files in subfolders are left alone.
                                foreach (string path in Directory.GetFiles(clientSettingsPath, "*.amscfg"))
                                {
                                    if (File.Exists(path))
                                    {
                                        File.Delete(path);
                                    }
                                }
                            }
                            catch
                            {
                                errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxClientUI.Text);
                            }
                        }
                    }
                }

                #endregion Remove draderex.Client settings

                #region Remove Favorites

                // Deletes the draderex folder inside the user's Favorites, recursively.
                if (cbxRemoveAll.Checked || cbxFavorites.Checked)
                {
                    progressForm.SetProgess(cbxFavorites.Text, progressForm.CurrentProgress + 1);
                    string favPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Favorites), "draderex");

                    // Requiring a rooted path keeps a relative result, which would resolve against
                    // the working directory, from ever being deleted.
                    if (Path.IsPathRooted(favPath) && Directory.Exists(favPath))
                    {
                        try
                        {
                            Directory.Delete(favPath, true);
                        }
                        catch
                        {
                            errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxFavorites.Text);
                        }
                    }
                }

                #endregion Remove Favorites

                #region Remove local BIN copies

                if (cbxRemoveAll.Checked || cbxLocalBinCopies.Checked)
                {
                    progressForm.SetProgess(cbxLocalBinCopies.Text, progressForm.CurrentProgress + 1);
                    try
                    {
                        // Starts the system ClickOnce cache cleanup and does not wait for it; the
                        // folder deletion below runs immediately afterwards.
                        System.Diagnostics.Process.Start("rundll32.exe", "dfshim.dll CleanOnlineAppCache");
                        // When the value is missing, the local draderex.erp\system folder is used
                        // as the default. When the key itself is missing, GetValue yields null,
                        // and Directory.Exists(null) is false, so nothing is deleted.
                        string path = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\draderex.erp\\ManifestDeployment", "CachePath", System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "draderex.erp\\system\\")) as string;
                        // The path comes from a machine-wide registry value, with a per-user local
                        // default.
                        if (Directory.Exists(path))
                        {
                            Directory.Delete(path, true);
                        }
                    }
                    catch
                    {
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxLocalBinCopies.Text);
                    }
                }

                #endregion Remove local BIN copies

                #region Remove local HELP copies

                if (cbxRemoveAll.Checked || cbxLocalHelpCopies.Checked)
                {
                    progressForm.SetProgess(cbxLocalHelpCopies.Text, progressForm.CurrentProgress + 1);
                    string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "draderex.erp\\help");
                    try
                    {
                        // Deletes the help folder recursively. Any exception, including one for a
                        // missing folder, is recorded as a failure of this action.
                        Directory.Delete(path, true);
                    }
                    catch
                    {
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxLocalHelpCopies.Text);
                    }
                }

                #endregion Remove local HELP copies

                #region Remove local BROWSER copies

                if (cbxRemoveAll.Checked || cbxLocalBrowserCache.Checked)
                {
                    progressForm.SetProgess(cbxLocalBrowserCache.Text, progressForm.CurrentProgress + 1);
                    // The target is the WebView2 cache folder under the local draderex.Menu data.
                    string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "draderex.erp", "draderex.Menu", "WebView2Cache"));
                    try
                    {
                        Directory.Delete(path, true);
                    }
                    catch
                    {
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxLocalBrowserCache.Text);
                    }
                }

                #endregion Remove local BROWSER copies

                #region Remove Extensions

                if (cbxRemoveAll.Checked || cbxFileExtensions.Checked)
                {
                    progressForm.SetProgess(cbxFileExtensions.Text, progressForm.CurrentProgress + 1);

                    // Per-user Explorer file extension settings; removing an extension's subkey
                    // tree drops everything stored for it there.
                    string subKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts";

                    try
                    {
                        // A missing FileExts key means there is nothing to remove, and the action
                        // is skipped without an error.
                        Microsoft.Win32.RegistryKey rkFileExtKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey, true);
                        if (rkFileExtKey != null)
                        {
                            foreach (string ext in new[] { ".draderex", ".amsdoc", ".amsdocument", ".amsrtf", ".amsver", ".amsws" })
                            {
                                // The subkey names are read again for each extension, and only
                                // names found in the list are deleted, so an absent extension
                                // raises no error.
                                if (new System.Collections.Generic.List<string>(rkFileExtKey.GetSubKeyNames()).Contains(ext))
                                {
                                    rkFileExtKey.DeleteSubKeyTree(ext);
                                }
                            }
                            rkFileExtKey.Close();
                        }
                    }
                    catch
                    {
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxFileExtensions.Text);
                    }
                }

                #endregion Remove Extensions

                #region Remove stored workspaces

                // Removes the workspaces folder stored under Favorites, with the same rooted-path
                // guard as the Favorites action.
                if (cbxRemoveAll.Checked || cbxWorkspacesFavorites.Checked)
                {
                    progressForm.SetProgess(cbxWorkspacesFavorites.Text, progressForm.CurrentProgress + 1);
                    string wsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Favorites), "draderex.Workspaces");

                    if (Path.IsPathRooted(wsPath) && Directory.Exists(wsPath))
                    {
                        try
                        {
                            Directory.Delete(wsPath, true);
                        }
                        catch
                        {
                            errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxWorkspacesFavorites.Text);
                        }
                    }
                }

                #endregion Remove stored workspaces

                #region Remove AutoSaved Workspaces

                // Like the other AppData actions, both roots are checked, but only top-level files
                // named autosave.*.amsws are removed.
                if (cbxRemoveAll.Checked || cbxWorkspacesAutosave.Checked)
                {
                    progressForm.SetProgess(cbxWorkspacesAutosave.Text, progressForm.CurrentProgress + 1);
                    string wsPath;
                    foreach (string appDataPath in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) })
                    {
                        wsPath = Path.Combine(appDataPath, "draderex.velnevel+quanoto GmbH");

                        if (Directory.Exists(wsPath))
                        {
                            try
                            {
                                foreach (string path in Directory.GetFiles(wsPath, "autosave.*.amsws"))
                                {
                                    if (File.Exists(path))
                                    {
                                        File.Delete(path);
                                    }
                                }
                            }
                            catch
                            {
                                errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxWorkspacesAutosave.Text);
                            }
                        }
                    }
                }

                #endregion Remove AutoSaved Workspaces

                #region Remove user form (draderexForm)

                // Unlike the other actions, this one depends only on cbxUserForm. Under "remove
                // all" that box is Indeterminate, which still reads as Checked, so it runs
                // whenever a form is selected.
                if (cbxUserForm.Checked && cmbUserForms.SelectedIndex > -1 && cmbUserForms.Items[cmbUserForms.SelectedIndex] != null)
                {
                    try
                    {
                        // Deletes the selected definition file and then each file the entry
                        // reports as associated with it. The first exception stops the rest and
                        // records one failure.
                        draderexFormModuleEntry fe = (draderexFormModuleEntry)cmbUserForms.Items[cmbUserForms.SelectedIndex];
                        string filePath = fe.FileInfo.FullName;
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                        foreach (FileInfo fi in fe.GetAssociatedFiles())
                        {
                            if (File.Exists(fi.FullName))
                            {
                                File.Delete(fi.FullName);
                            }
                        }
                        
                    }
                    catch
                    {
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxUserForm.Text);
                    }
                }
                #endregion Remove user form (draderexForm)

                #region Remove printer settings

                // Removes two report and printer subkeys from the application's HKCU key, then a
                // print control settings file from each AppData root.
                if (cbxRemoveAll.Checked || cbxPrinterSettings.Checked)
                {
                    progressForm.SetProgess(cbxPrinterSettings.Text, progressForm.CurrentProgress + 1);
                    string subKey = @"Software\Velnevel&Velrevia\DRADEREX";

                    try
                    {
                        Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey, true);
                        if (rk != null)
                        {
                            // The case-insensitive comparison matches the registry, where key
                            // names are not case-sensitive. The names are re-read before each
                            // deletion.
                            if (new System.Collections.Generic.List<string>(rk.GetSubKeyNames()).Contains("DefaultReports", StringComparer.OrdinalIgnoreCase))
                            {
                                rk.DeleteSubKeyTree("DefaultReports");
                            }

                            if (new System.Collections.Generic.List<string>(rk.GetSubKeyNames()).Contains("PrinterConfig", StringComparer.OrdinalIgnoreCase))
                            {
                                rk.DeleteSubKeyTree("PrinterConfig");
                            }

                            rk.Close();
                        }
                    }
                    catch
                    {
                        // The suffix tells the registry failure apart from the file failure below,
                        // since both share the same caption.
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxPrinterSettings.Text + " (Registry)");
                    }

                    string printSettingsPath;
                    foreach (string appDataPath in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) })
                    {
                        // A fixed file directly under the company folder is targeted in each
                        // AppData root.
                        printSettingsPath = Path.Combine(appDataPath, @"draderex.velnevel+quanoto GmbH\VCPrintControlSettings.ini");
                        if (File.Exists(printSettingsPath))
                        {
                            try
                            {
                                if (File.Exists(printSettingsPath)) { File.Delete(printSettingsPath); }
                            }
                            catch
                            {
                                errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxPrinterSettings.Text + " (VarChart)");
                            }
                        }
                    }


                }

                #endregion Remove printer settings

                #region Remove stored Info window positions

                // Removes the Windows subkey of the application's HKCU key, where window positions
                // are stored. An absent key or subkey is skipped silently.
                if (cbxRemoveAll.Checked || cbxInfoPos.Checked)
                {
                    progressForm.SetProgess(cbxInfoPos.Text, progressForm.CurrentProgress + 1);
                    string subKey = @"Software\Velnevel&Velrevia\DRADEREX";
                    try
                    {
                        Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey, true);
                        if (rk != null)
                        {
                            if (new System.Collections.Generic.List<string>(rk.GetSubKeyNames()).Contains("Windows", StringComparer.OrdinalIgnoreCase))
                            {
                                rk.DeleteSubKeyTree("Windows");
                            }
                            rk.Close();
                        }
                    }
                    catch
                    {
                        errorMsg += Environment.NewLine + String.Format(Properties.Resources.The_execution_of_action___0___failed_, cbxInfoPos.Text);
                    }
                }

                #endregion Remove stored Info window positions

                // Closing before the result box keeps the progress window from staying on screen
                // behind it.
                progressForm.Close();
                if (String.IsNullOrEmpty(errorMsg))
                {
                    MessageBox.Show(this, Properties.Resources.Deleting_selected_user_configuration_data_succeeded_, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // The collected lines, each starting with a newline, are placed into the
                    // resource template to form a single error report.
                    msg = String.Format(Properties.Resources.Deleting_selected_user_configuration_data_finished_with_the_following_messages____0_, errorMsg);
                    MessageBox.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally 
            {
                // Closes the progress form only if it is still open, which covers exceptions
                // thrown between showing it and the normal close above.
                if (progressForm != null && progressForm.Visible) { progressForm.Close(); }
                // Refills the combo so that a form deleted by this run no longer appears or stays
                // selected.
                FillFormCombo();
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Handles every option box and the "remove all" box. It also runs again each time the loop
        /// below changes a box's state, because moving between Unchecked and Indeterminate changes
        /// Checked.
        /// </summary>
        private void CheckedChanged(Object sender, EventArgs e)
        {
            // Batches the many Enabled and CheckState changes into a single layout pass.
            this.SuspendLayout();
            
            if (sender == cbxRemoveAll)
            {
                if (cbxRemoveAll.Checked)
                {
                    foreach (CheckBox cb in _checkBoxes)
                    {
                        // Indeterminate marks an option included only by "remove all". Boxes the
                        // user had already ticked keep Checked, so unchecking "remove all"
                        // restores exactly the user's own choices.
                        if (cb.CheckState == CheckState.Unchecked) { cb.CheckState = CheckState.Indeterminate; }    
                        cb.Enabled = false;
                    }
                }
                else
                {
                    foreach (CheckBox cb in _checkBoxes)
                    {
                        // Only the Indeterminate boxes set by "remove all" are cleared; explicitly
                        // checked boxes stay checked.
                        if (cb.CheckState == CheckState.Indeterminate) { cb.CheckState = CheckState.Unchecked; }
                        cb.Enabled = true;
                    }
                }
            }

            // The selection is remembered by full path, because FillFormCombo creates new entry
            // objects and object identity would not survive the refill.
            draderexFormModuleEntry selectedEntry = cmbUserForms.SelectedItem as draderexFormModuleEntry;
            string selectedPath = selectedEntry != null ? selectedEntry.FileInfo.FullName : null;

            FillFormCombo();

            if (selectedPath != null)
            {
                // If the file no longer exists, FirstOrDefault yields null and the combo ends up
                // with no selection.
                cmbUserForms.SelectedItem = cmbUserForms.Items.Cast<draderexFormModuleEntry>().FirstOrDefault(f => f.FileInfo.FullName == selectedPath);
            }

            // Clean is enabled when at least one option reads as checked, Indeterminate included.
            btnClean.Enabled = false;
            foreach (CheckBox cb in _checkBoxes)
            {
                if (cb.Checked) { btnClean.Enabled = true; break; }
            }
            // "remove all" is not in the array, so it is added here; on its own it is enough to
            // enable Clean.
            btnClean.Enabled |= cbxRemoveAll.Checked;
            this.ResumeLayout();
        }


        #endregion Events
    }
}
