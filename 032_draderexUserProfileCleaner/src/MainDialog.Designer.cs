namespace draderex.UserProfileCleaner
{
    partial class MainDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainDialog));
            this.cbxSelectSystem = new System.Windows.Forms.CheckBox();
            this.cbxClientUI = new System.Windows.Forms.CheckBox();
            this.cbxFavorites = new System.Windows.Forms.CheckBox();
            this.cbxWorkspacesFavorites = new System.Windows.Forms.CheckBox();
            this.cbxWorkspacesAutosave = new System.Windows.Forms.CheckBox();
            this.cbxPrinterSettings = new System.Windows.Forms.CheckBox();
            this.btnClean = new System.Windows.Forms.Button();
            this.grpCommonSettings = new System.Windows.Forms.GroupBox();
            this.cbxLocalBrowserCache = new System.Windows.Forms.CheckBox();
            this.cbxLocalHelpCopies = new System.Windows.Forms.CheckBox();
            this.cbxLocalBinCopies = new System.Windows.Forms.CheckBox();
            this.cbxLogonInfo = new System.Windows.Forms.CheckBox();
            this.grpWorkspaceSetting = new System.Windows.Forms.GroupBox();
            this.cmbUserForms = new System.Windows.Forms.ComboBox();
            this.cbxUserForm = new System.Windows.Forms.CheckBox();
            this.grpServiceSettings = new System.Windows.Forms.GroupBox();
            this.cbxInfoPos = new System.Windows.Forms.CheckBox();
            this.cbxRemoveAll = new System.Windows.Forms.CheckBox();
            this.cbxFileExtensions = new System.Windows.Forms.CheckBox();
            this.grpExplorer = new System.Windows.Forms.GroupBox();
            this.grpCommonSettings.SuspendLayout();
            this.grpWorkspaceSetting.SuspendLayout();
            this.grpServiceSettings.SuspendLayout();
            this.grpExplorer.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxSelectSystem
            // 
            this.cbxSelectSystem.AutoSize = true;
            this.cbxSelectSystem.Location = new System.Drawing.Point(6, 19);
            this.cbxSelectSystem.Name = "cbxSelectSystem";
            this.cbxSelectSystem.Size = new System.Drawing.Size(204, 17);
            this.cbxSelectSystem.TabIndex = 0;
            this.cbxSelectSystem.Text = "Remove \'Select System\' configuration";
            this.cbxSelectSystem.UseVisualStyleBackColor = true;
            this.cbxSelectSystem.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxClientUI
            // 
            this.cbxClientUI.AutoSize = true;
            this.cbxClientUI.Location = new System.Drawing.Point(6, 64);
            this.cbxClientUI.Name = "cbxClientUI";
            this.cbxClientUI.Size = new System.Drawing.Size(223, 17);
            this.cbxClientUI.TabIndex = 2;
            this.cbxClientUI.Text = "Remove draderex.Client user interface settings";
            this.cbxClientUI.UseVisualStyleBackColor = true;
            this.cbxClientUI.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxFavorites
            // 
            this.cbxFavorites.AutoSize = true;
            this.cbxFavorites.Location = new System.Drawing.Point(6, 87);
            this.cbxFavorites.Name = "cbxFavorites";
            this.cbxFavorites.Size = new System.Drawing.Size(112, 17);
            this.cbxFavorites.TabIndex = 3;
            this.cbxFavorites.Text = "Remove Favorites";
            this.cbxFavorites.UseVisualStyleBackColor = true;
            this.cbxFavorites.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxWorkspacesFavorites
            // 
            this.cbxWorkspacesFavorites.AutoSize = true;
            this.cbxWorkspacesFavorites.Location = new System.Drawing.Point(6, 19);
            this.cbxWorkspacesFavorites.Name = "cbxWorkspacesFavorites";
            this.cbxWorkspacesFavorites.Size = new System.Drawing.Size(158, 17);
            this.cbxWorkspacesFavorites.TabIndex = 0;
            this.cbxWorkspacesFavorites.Text = "Remove stored workspaces";
            this.cbxWorkspacesFavorites.UseVisualStyleBackColor = true;
            this.cbxWorkspacesFavorites.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxWorkspacesAutosave
            // 
            this.cbxWorkspacesAutosave.AutoSize = true;
            this.cbxWorkspacesAutosave.Location = new System.Drawing.Point(6, 42);
            this.cbxWorkspacesAutosave.Name = "cbxWorkspacesAutosave";
            this.cbxWorkspacesAutosave.Size = new System.Drawing.Size(182, 17);
            this.cbxWorkspacesAutosave.TabIndex = 1;
            this.cbxWorkspacesAutosave.Text = "Remove auto-saved workspaces";
            this.cbxWorkspacesAutosave.UseVisualStyleBackColor = true;
            this.cbxWorkspacesAutosave.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxPrinterSettings
            // 
            this.cbxPrinterSettings.AutoSize = true;
            this.cbxPrinterSettings.Location = new System.Drawing.Point(6, 19);
            this.cbxPrinterSettings.Name = "cbxPrinterSettings";
            this.cbxPrinterSettings.Size = new System.Drawing.Size(137, 17);
            this.cbxPrinterSettings.TabIndex = 0;
            this.cbxPrinterSettings.Text = "Remove printer settings";
            this.cbxPrinterSettings.UseVisualStyleBackColor = true;
            this.cbxPrinterSettings.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // btnClean
            // 
            this.btnClean.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClean.Location = new System.Drawing.Point(268, 436);
            this.btnClean.Name = "btnClean";
            this.btnClean.Size = new System.Drawing.Size(104, 23);
            this.btnClean.TabIndex = 5;
            this.btnClean.Text = "&Clean";
            this.btnClean.UseVisualStyleBackColor = true;
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // grpCommonSettings
            // 
            this.grpCommonSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpCommonSettings.Controls.Add(this.cbxLocalBrowserCache);
            this.grpCommonSettings.Controls.Add(this.cbxLocalHelpCopies);
            this.grpCommonSettings.Controls.Add(this.cbxLocalBinCopies);
            this.grpCommonSettings.Controls.Add(this.cbxLogonInfo);
            this.grpCommonSettings.Controls.Add(this.cbxFavorites);
            this.grpCommonSettings.Controls.Add(this.cbxSelectSystem);
            this.grpCommonSettings.Controls.Add(this.cbxClientUI);
            this.grpCommonSettings.Location = new System.Drawing.Point(13, 13);
            this.grpCommonSettings.Name = "grpCommonSettings";
            this.grpCommonSettings.Size = new System.Drawing.Size(359, 178);
            this.grpCommonSettings.TabIndex = 0;
            this.grpCommonSettings.TabStop = false;
            this.grpCommonSettings.Text = "Common Settings";
            // 
            // cbxLocalBrowserCache
            // 
            this.cbxLocalBrowserCache.AutoSize = true;
            this.cbxLocalBrowserCache.Location = new System.Drawing.Point(6, 157);
            this.cbxLocalBrowserCache.Name = "cbxLocalBrowserCache";
            this.cbxLocalBrowserCache.Size = new System.Drawing.Size(164, 17);
            this.cbxLocalBrowserCache.TabIndex = 6;
            this.cbxLocalBrowserCache.Text = "Remove local browser cache";
            this.cbxLocalBrowserCache.UseVisualStyleBackColor = true;
            this.cbxLocalBrowserCache.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxLocalHelpCopies
            // 
            this.cbxLocalHelpCopies.AutoSize = true;
            this.cbxLocalHelpCopies.Location = new System.Drawing.Point(6, 133);
            this.cbxLocalHelpCopies.Name = "cbxLocalHelpCopies";
            this.cbxLocalHelpCopies.Size = new System.Drawing.Size(148, 17);
            this.cbxLocalHelpCopies.TabIndex = 5;
            this.cbxLocalHelpCopies.Text = "Remove local help copies";
            this.cbxLocalHelpCopies.UseVisualStyleBackColor = true;
            this.cbxLocalHelpCopies.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxLocalBinCopies
            // 
            this.cbxLocalBinCopies.AutoSize = true;
            this.cbxLocalBinCopies.Location = new System.Drawing.Point(6, 110);
            this.cbxLocalBinCopies.Name = "cbxLocalBinCopies";
            this.cbxLocalBinCopies.Size = new System.Drawing.Size(142, 17);
            this.cbxLocalBinCopies.TabIndex = 4;
            this.cbxLocalBinCopies.Text = "Remove local bin copies";
            this.cbxLocalBinCopies.UseVisualStyleBackColor = true;
            this.cbxLocalBinCopies.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxLogonInfo
            // 
            this.cbxLogonInfo.AutoSize = true;
            this.cbxLogonInfo.Location = new System.Drawing.Point(6, 41);
            this.cbxLogonInfo.Name = "cbxLogonInfo";
            this.cbxLogonInfo.Size = new System.Drawing.Size(181, 17);
            this.cbxLogonInfo.TabIndex = 1;
            this.cbxLogonInfo.Text = "Remove stored logon information";
            this.cbxLogonInfo.UseVisualStyleBackColor = true;
            this.cbxLogonInfo.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // grpWorkspaceSetting
            // 
            this.grpWorkspaceSetting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpWorkspaceSetting.Controls.Add(this.cmbUserForms);
            this.grpWorkspaceSetting.Controls.Add(this.cbxUserForm);
            this.grpWorkspaceSetting.Controls.Add(this.cbxWorkspacesAutosave);
            this.grpWorkspaceSetting.Controls.Add(this.cbxWorkspacesFavorites);
            this.grpWorkspaceSetting.Location = new System.Drawing.Point(13, 244);
            this.grpWorkspaceSetting.Name = "grpWorkspaceSetting";
            this.grpWorkspaceSetting.Size = new System.Drawing.Size(359, 116);
            this.grpWorkspaceSetting.TabIndex = 2;
            this.grpWorkspaceSetting.TabStop = false;
            this.grpWorkspaceSetting.Text = "Workspace Settings";
            // 
            // cmbUserForms
            // 
            this.cmbUserForms.Enabled = false;
            this.cmbUserForms.FormattingEnabled = true;
            this.cmbUserForms.Location = new System.Drawing.Point(6, 88);
            this.cmbUserForms.Name = "cmbUserForms";
            this.cmbUserForms.Size = new System.Drawing.Size(166, 21);
            this.cmbUserForms.TabIndex = 3;
            // 
            // cbxUserForm
            // 
            this.cbxUserForm.AutoSize = true;
            this.cbxUserForm.Location = new System.Drawing.Point(6, 65);
            this.cbxUserForm.Name = "cbxUserForm";
            this.cbxUserForm.Size = new System.Drawing.Size(168, 17);
            this.cbxUserForm.TabIndex = 2;
            this.cbxUserForm.Text = "Remove user form (draderexForms)";
            this.cbxUserForm.UseVisualStyleBackColor = true;
            this.cbxUserForm.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // grpServiceSettings
            // 
            this.grpServiceSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpServiceSettings.Controls.Add(this.cbxInfoPos);
            this.grpServiceSettings.Controls.Add(this.cbxPrinterSettings);
            this.grpServiceSettings.Location = new System.Drawing.Point(13, 366);
            this.grpServiceSettings.Name = "grpServiceSettings";
            this.grpServiceSettings.Size = new System.Drawing.Size(359, 64);
            this.grpServiceSettings.TabIndex = 3;
            this.grpServiceSettings.TabStop = false;
            this.grpServiceSettings.Text = "Local Service Settings";
            // 
            // cbxInfoPos
            // 
            this.cbxInfoPos.AutoSize = true;
            this.cbxInfoPos.Location = new System.Drawing.Point(6, 42);
            this.cbxInfoPos.Name = "cbxInfoPos";
            this.cbxInfoPos.Size = new System.Drawing.Size(201, 17);
            this.cbxInfoPos.TabIndex = 1;
            this.cbxInfoPos.Text = "Remove stored info window positions";
            this.cbxInfoPos.UseVisualStyleBackColor = true;
            this.cbxInfoPos.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxRemoveAll
            // 
            this.cbxRemoveAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbxRemoveAll.AutoSize = true;
            this.cbxRemoveAll.Location = new System.Drawing.Point(19, 437);
            this.cbxRemoveAll.Name = "cbxRemoveAll";
            this.cbxRemoveAll.Size = new System.Drawing.Size(166, 17);
            this.cbxRemoveAll.TabIndex = 4;
            this.cbxRemoveAll.Text = "Remove all local user settings";
            this.cbxRemoveAll.UseVisualStyleBackColor = true;
            this.cbxRemoveAll.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbxFileExtensions
            // 
            this.cbxFileExtensions.AutoSize = true;
            this.cbxFileExtensions.Location = new System.Drawing.Point(6, 19);
            this.cbxFileExtensions.Name = "cbxFileExtensions";
            this.cbxFileExtensions.Size = new System.Drawing.Size(340, 17);
            this.cbxFileExtensions.TabIndex = 0;
            this.cbxFileExtensions.Text = "Remove user registered draderex-file extensions from Windows Explorer";
            this.cbxFileExtensions.UseVisualStyleBackColor = true;
            this.cbxFileExtensions.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // grpExplorer
            // 
            this.grpExplorer.Controls.Add(this.cbxFileExtensions);
            this.grpExplorer.Location = new System.Drawing.Point(13, 198);
            this.grpExplorer.Name = "grpExplorer";
            this.grpExplorer.Size = new System.Drawing.Size(359, 41);
            this.grpExplorer.TabIndex = 1;
            this.grpExplorer.TabStop = false;
            this.grpExplorer.Text = "Windows Explorer";
            // 
            // MainDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 471);
            this.Controls.Add(this.grpExplorer);
            this.Controls.Add(this.cbxRemoveAll);
            this.Controls.Add(this.grpServiceSettings);
            this.Controls.Add(this.grpWorkspaceSetting);
            this.Controls.Add(this.grpCommonSettings);
            this.Controls.Add(this.btnClean);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainDialog";
            this.Text = "draderex.UserProfileCleaner";
            this.Load += new System.EventHandler(this.MainDialog_Load);
            this.grpCommonSettings.ResumeLayout(false);
            this.grpCommonSettings.PerformLayout();
            this.grpWorkspaceSetting.ResumeLayout(false);
            this.grpWorkspaceSetting.PerformLayout();
            this.grpServiceSettings.ResumeLayout(false);
            this.grpServiceSettings.PerformLayout();
            this.grpExplorer.ResumeLayout(false);
            this.grpExplorer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbxSelectSystem;
        private System.Windows.Forms.CheckBox cbxClientUI;
        private System.Windows.Forms.CheckBox cbxFavorites;
        private System.Windows.Forms.CheckBox cbxWorkspacesFavorites;
        private System.Windows.Forms.CheckBox cbxWorkspacesAutosave;
        private System.Windows.Forms.CheckBox cbxPrinterSettings;
        private System.Windows.Forms.Button btnClean;
        private System.Windows.Forms.GroupBox grpCommonSettings;
        private System.Windows.Forms.GroupBox grpWorkspaceSetting;
        private System.Windows.Forms.GroupBox grpServiceSettings;
        private System.Windows.Forms.CheckBox cbxInfoPos;
        private System.Windows.Forms.CheckBox cbxLogonInfo;
        private System.Windows.Forms.CheckBox cbxRemoveAll;
        private System.Windows.Forms.CheckBox cbxFileExtensions;
        private System.Windows.Forms.GroupBox grpExplorer;
        private System.Windows.Forms.CheckBox cbxLocalBinCopies;
        private System.Windows.Forms.CheckBox cbxLocalHelpCopies;
        private System.Windows.Forms.CheckBox cbxLocalBrowserCache;
        private System.Windows.Forms.CheckBox cbxUserForm;
        private System.Windows.Forms.ComboBox cmbUserForms;
    }
}
