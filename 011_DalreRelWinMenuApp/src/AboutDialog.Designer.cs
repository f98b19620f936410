namespace DalreRel.Win.MenuApp
{
    partial class AboutDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            this.lblDraderexClientVersionCaption = new System.Windows.Forms.Label();
            this.lblDraderexClientVersionValue = new System.Windows.Forms.Label();
            this.lblDraderexBackendVersionValue = new System.Windows.Forms.Label();
            this.bttnVersionDetector = new System.Windows.Forms.Button();
            this.bttnAboutDraderexBackend = new System.Windows.Forms.Button();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblDraderexBackendVersionCaption = new System.Windows.Forms.Label();
            this.lblSetupVersionValue = new System.Windows.Forms.Label();
            this.lblDraderexBackendLocalCaption = new System.Windows.Forms.Label();
            this.lblDraderexBackendLocalValue = new System.Windows.Forms.Label();
            this.bttnCopyToClipboard = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lnklblLicences = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lblDraderexClientVersionCaption
            // 
            resources.ApplyResources(this.lblDraderexClientVersionCaption, "lblDraderexClientVersionCaption");
            this.lblDraderexClientVersionCaption.Name = "lblDraderexClientVersionCaption";
            this.toolTip.SetToolTip(this.lblDraderexClientVersionCaption, resources.GetString("lblDraderexClientVersionCaption.ToolTip"));
            // 
            // lblDraderexClientVersionValue
            // 
            resources.ApplyResources(this.lblDraderexClientVersionValue, "lblDraderexClientVersionValue");
            this.lblDraderexClientVersionValue.Name = "lblDraderexClientVersionValue";
            this.toolTip.SetToolTip(this.lblDraderexClientVersionValue, resources.GetString("lblDraderexClientVersionValue.ToolTip"));
            // 
            // lblDraderexBackendVersionValue
            // 
            resources.ApplyResources(this.lblDraderexBackendVersionValue, "lblDraderexBackendVersionValue");
            this.lblDraderexBackendVersionValue.Name = "lblDraderexBackendVersionValue";
            this.toolTip.SetToolTip(this.lblDraderexBackendVersionValue, resources.GetString("lblDraderexBackendVersionValue.ToolTip"));
            // 
            // bttnVersionDetector
            // 
            resources.ApplyResources(this.bttnVersionDetector, "bttnVersionDetector");
            this.bttnVersionDetector.Name = "bttnVersionDetector";
            this.toolTip.SetToolTip(this.bttnVersionDetector, resources.GetString("bttnVersionDetector.ToolTip"));
            this.bttnVersionDetector.UseVisualStyleBackColor = true;
            this.bttnVersionDetector.Click += new System.EventHandler(this.bttnVersionDetector_Click);
            // 
            // bttnAboutDraderexBackend
            // 
            resources.ApplyResources(this.bttnAboutDraderexBackend, "bttnAboutDraderexBackend");
            this.bttnAboutDraderexBackend.Name = "bttnAboutDraderexBackend";
            this.toolTip.SetToolTip(this.bttnAboutDraderexBackend, resources.GetString("bttnAboutDraderexBackend.ToolTip"));
            this.bttnAboutDraderexBackend.UseVisualStyleBackColor = true;
            this.bttnAboutDraderexBackend.Click += new System.EventHandler(this.bttnAboutDraderexBackend_Click);
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            this.toolTip.SetToolTip(this.lblCopyright, resources.GetString("lblCopyright.ToolTip"));
            // 
            // lblDraderexBackendVersionCaption
            // 
            resources.ApplyResources(this.lblDraderexBackendVersionCaption, "lblDraderexBackendVersionCaption");
            this.lblDraderexBackendVersionCaption.Name = "lblDraderexBackendVersionCaption";
            this.toolTip.SetToolTip(this.lblDraderexBackendVersionCaption, resources.GetString("lblDraderexBackendVersionCaption.ToolTip"));
            // 
            // lblSetupVersionValue
            // 
            resources.ApplyResources(this.lblSetupVersionValue, "lblSetupVersionValue");
            this.lblSetupVersionValue.Name = "lblSetupVersionValue";
            this.toolTip.SetToolTip(this.lblSetupVersionValue, resources.GetString("lblSetupVersionValue.ToolTip"));
            // 
            // lblDraderexBackendLocalCaption
            // 
            resources.ApplyResources(this.lblDraderexBackendLocalCaption, "lblDraderexBackendLocalCaption");
            this.lblDraderexBackendLocalCaption.Name = "lblDraderexBackendLocalCaption";
            this.toolTip.SetToolTip(this.lblDraderexBackendLocalCaption, resources.GetString("lblDraderexBackendLocalCaption.ToolTip"));
            // 
            // lblDraderexBackendLocalValue
            // 
            resources.ApplyResources(this.lblDraderexBackendLocalValue, "lblDraderexBackendLocalValue");
            this.lblDraderexBackendLocalValue.Name = "lblDraderexBackendLocalValue";
            this.toolTip.SetToolTip(this.lblDraderexBackendLocalValue, resources.GetString("lblDraderexBackendLocalValue.ToolTip"));
            // 
            // bttnCopyToClipboard
            // 
            resources.ApplyResources(this.bttnCopyToClipboard, "bttnCopyToClipboard");
            this.bttnCopyToClipboard.Image = global::DalreRel.Win.MenuApp.Properties.Resources.Copy;
            this.bttnCopyToClipboard.Name = "bttnCopyToClipboard";
            this.toolTip.SetToolTip(this.bttnCopyToClipboard, resources.GetString("bttnCopyToClipboard.ToolTip"));
            this.bttnCopyToClipboard.UseVisualStyleBackColor = true;
            this.bttnCopyToClipboard.Click += new System.EventHandler(this.bttnCopyToClipboard_Click);
            // 
            // lnklblLicences
            // 
            resources.ApplyResources(this.lnklblLicences, "lnklblLicences");
            this.lnklblLicences.Name = "lnklblLicences";
            this.lnklblLicences.TabStop = true;
            this.toolTip.SetToolTip(this.lnklblLicences, resources.GetString("lnklblLicences.ToolTip"));
            this.lnklblLicences.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblLicences_LinkClicked);
            // 
            // AboutDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnklblLicences);
            this.Controls.Add(this.bttnCopyToClipboard);
            this.Controls.Add(this.lblDraderexBackendLocalValue);
            this.Controls.Add(this.lblDraderexBackendLocalCaption);
            this.Controls.Add(this.lblSetupVersionValue);
            this.Controls.Add(this.lblDraderexClientVersionCaption);
            this.Controls.Add(this.lblDraderexClientVersionValue);
            this.Controls.Add(this.lblDraderexBackendVersionValue);
            this.Controls.Add(this.bttnVersionDetector);
            this.Controls.Add(this.bttnAboutDraderexBackend);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblDraderexBackendVersionCaption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblDraderexClientVersionCaption;
        private System.Windows.Forms.Label lblDraderexClientVersionValue;
        private System.Windows.Forms.Label lblDraderexBackendVersionValue;
        private System.Windows.Forms.Button bttnVersionDetector;
        private System.Windows.Forms.Button bttnAboutDraderexBackend;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblDraderexBackendVersionCaption;
        private System.Windows.Forms.Label lblSetupVersionValue;
        private System.Windows.Forms.Label lblDraderexBackendLocalCaption;
        private System.Windows.Forms.Label lblDraderexBackendLocalValue;
        private System.Windows.Forms.Button bttnCopyToClipboard;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.LinkLabel lnklblLicences;
    }
}
