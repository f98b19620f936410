/*
 * Shows an about box with version facts: the menu app's assembly version, the backend version
 * reported by DRADEREXSessionProxy, whether a separate local copy of the backend binaries is in
 * use, and the setup version. The constructor replaces the designer texts with Strings values and
 * reads every fact once. The copy button and Ctrl+C call the same helpers again and put the facts
 * on the clipboard as text. Other controls start an external support tool, run the backend's about
 * command through the menu provider, or open a licence file kept next to the assembly.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows;
using System.IO;
using System.Reflection;
using DalreRel.Win.MenuApp.Resources;
using static draderex.Menu.Core.Foundation.PlugIn;
using DRADEREX.Win32;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp
{
    public partial class AboutDialog : Form
    {
        public AboutDialog()
        {
            this.InitializeComponent();

            // Designer texts are overwritten here with Strings values, so these assignments must
            // come after InitializeComponent.
            this.Text = Strings.About_draderex;
            this.bttnAboutDraderexBackend.Text = Strings._About_draderex_Backend___;
            this.bttnVersionDetector.Text = Strings._Collect_support_information___;
            this.lblDraderexClientVersionCaption.Text = Strings.draderex_Menu_version_;
            this.lblDraderexBackendVersionCaption.Text = Strings.draderex_Backend_version_;
            this.lblDraderexBackendLocalCaption.Text = Strings.draderex_Backend_local_copy_;
            this.lnklblLicences.Text = Strings.View_third_party_licences;

            this.lblDraderexClientVersionValue.Text = this._GetDraderexMenuVersion();
            this.lblDraderexBackendVersionValue.Text = this._GetBackendVersion();
            this.lblDraderexBackendLocalValue.Text = this._GetBackendLocalCopy();
            this.lblSetupVersionValue.Text = DRADEREXSessionProxy.GetSetupVersion();

            this.toolTip.SetToolTip(this.bttnCopyToClipboard, Strings.Copy_information_to_clipboard);

            // The link is hidden when no Licences.txt exists in the assembly's folder at
            // construction time, so its click handler only runs if the file was there then.
            this.lnklblLicences.Visible = File.Exists(LicenceFilePath);
        }

        private string LicenceFilePath
        {
            get { return Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName, "Licences.txt"); }
        }

        #region Hotkeys

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+C is caught at form level before child controls see it, so it copies the
            // version summary whichever control has focus; returning true marks the key as
            // handled.
            if (keyData == (Keys.C | Keys.Control))
            {
                this.bttnCopyToClipboard_Click(this, new EventArgs());
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        #endregion

        #region Event handler methods

        private void bttnCopyToClipboard_Click(object sender, EventArgs e)
        {
            string text = string.Empty;

            text += string.Format("{0} {1}\r\n",
                Strings.draderex_Menu_version_,
                this._GetDraderexMenuVersion());

            text += string.Format("{0} {1}\r\n",
                Strings.draderex_Backend_version_,
                this._GetBackendVersion());

            text += string.Format("{0} {1}\r\n",
                Strings.draderex_Backend_local_copy_,
                this._GetBackendLocalCopy());

            text += string.Format("{0} {1}\r\n",
                Strings.draderex_Client_setup_version_,
                DRADEREXSessionProxy.GetSetupVersion());

            // Passing true asks Windows Forms to keep the text on the clipboard after the
            // application exits.
            System.Windows.Forms.Clipboard.SetDataObject(text, true);
        }

        private void bttnVersionDetector_Click(object sender, EventArgs e)
        {
            try
            {
                string backendBinPath = DRADEREXSessionProxy.Backend.BinPath;
                // Trailing backslashes on the bin path are doubled before the closing quote,
                // because in Windows argument parsing a backslash before a quote escapes it. For
                // example, C:\Bin\ has one trailing backslash and is sent as "C:\Bin\\", which the
                // tool reads as C:\Bin\. The client id goes in the -mand option.
                Process.Start(
                        "dalvafen.exe",
                        string.Format(
                            "check \"{0}\" -mand:{1}",
                            backendBinPath + new string('\\', backendBinPath.Length - backendBinPath.TrimEnd('\\').Length),
                            DRADEREXSessionProxy.Client.Id)
                    );
            }
            catch (Exception ex)
            {
                // Any exception from the block above is logged and reported with the same error
                // box, parented to this dialog.
                DiagnosticsManager.LogError(ex);
                System.Windows.Forms.MessageBox.Show(
                    this,
                    Strings.draderex_VersionDetector_not_found__Please_install_draderex_VersionDetector_and_try_again_,
                    Strings.Collect_support_information,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void bttnAboutDraderexBackend_Click(object sender, EventArgs e)
        {
            MenuEntry menuEntry = new MenuEntry();

            menuEntry.cItem = "ABOUTAMS";
            menuEntry.nClass = MenuClass.byApplication;
            menuEntry.nCargo = 1;

            MenuProvider.InvokeMenuEntryCommand(menuEntry, draderex.Menu.Core.Foundation.PlugIn.MdiManager.ActiveMdiChildForm);
        }

        #endregion

        #region Private utility methods

        private string _GetDraderexMenuVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private string _GetBackendVersion()
        {
            return DRADEREXSessionProxy.Version.ToString();
        }

        private string _GetBackendLocalCopy()
        {
            // Returns No when no local bin path is set or it names the same folder as the backend
            // bin path. The comparison ignores case and trailing backslashes, so C:\Bin\ and
            // c:\bin match.
            string binPath = DRADEREXSessionProxy.LocalBinPath;
            string backendBinPath = DRADEREXSessionProxy.Backend.BinPath;
            if (String.IsNullOrEmpty(binPath) ||
                String.Equals(backendBinPath.TrimEnd('\\'), binPath.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase))
            {
                return Strings.No;
            }

            return Strings.Yes;
        }

        private void lnklblLicences_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // UseShellExecute makes the shell open the text file with its associated program
            // instead of running it as an executable.
            Process.Start(new ProcessStartInfo(this.LicenceFilePath) { UseShellExecute = true });
        }

        #endregion
    }
}
