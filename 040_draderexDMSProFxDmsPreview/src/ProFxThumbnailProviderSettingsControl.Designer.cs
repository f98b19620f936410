namespace draderex.DMS.ProFxDmsPreview
{
    partial class ProFxThumbnailProviderSettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.groupBoxProFx = new System.Windows.Forms.GroupBox();
            this.checkBoxRefreshDocumentIfMetadataChanged = new System.Windows.Forms.CheckBox();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.checkBoxRetrieveDocumentIfNoThumbnail = new System.Windows.Forms.CheckBox();
            this.groupBoxProFx.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxProFx
            // 
            this.groupBoxProFx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxProFx.Controls.Add(this.checkBoxRefreshDocumentIfMetadataChanged);
            this.groupBoxProFx.Controls.Add(this.checkBoxActive);
            this.groupBoxProFx.Controls.Add(this.checkBoxRetrieveDocumentIfNoThumbnail);
            this.groupBoxProFx.Location = new System.Drawing.Point(0, 0);
            this.groupBoxProFx.Name = "groupBoxProFx";
            this.groupBoxProFx.Size = new System.Drawing.Size(492, 93);
            this.groupBoxProFx.TabIndex = 0;
            this.groupBoxProFx.TabStop = false;
            this.groupBoxProFx.Text = "ProFx Preview";
            // 
            // checkBoxRefreshDocumentIfMetadataChanged
            // 
            this.checkBoxRefreshDocumentIfMetadataChanged.AutoSize = true;
            this.checkBoxRefreshDocumentIfMetadataChanged.Location = new System.Drawing.Point(7, 67);
            this.checkBoxRefreshDocumentIfMetadataChanged.Name = "checkBoxRefreshDocumentIfMetadataChanged";
            this.checkBoxRefreshDocumentIfMetadataChanged.Size = new System.Drawing.Size(325, 17);
            this.checkBoxRefreshDocumentIfMetadataChanged.TabIndex = 2;
            this.checkBoxRefreshDocumentIfMetadataChanged.Text = "Refresh cached document from DMS, if metadata has changed";
            this.checkBoxRefreshDocumentIfMetadataChanged.UseVisualStyleBackColor = true;
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(7, 20);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(219, 17);
            this.checkBoxActive.TabIndex = 0;
            this.checkBoxActive.Text = "Retrieve thumbnail for preview from DMS";
            this.checkBoxActive.UseVisualStyleBackColor = true;
            this.checkBoxActive.CheckedChanged += new System.EventHandler(this.checkBoxActive_CheckedChanged);
            // 
            // checkBoxRetrieveDocumentIfNoThumbnail
            // 
            this.checkBoxRetrieveDocumentIfNoThumbnail.AutoSize = true;
            this.checkBoxRetrieveDocumentIfNoThumbnail.Location = new System.Drawing.Point(7, 43);
            this.checkBoxRetrieveDocumentIfNoThumbnail.Name = "checkBoxRetrieveDocumentIfNoThumbnail";
            this.checkBoxRetrieveDocumentIfNoThumbnail.Size = new System.Drawing.Size(350, 17);
            this.checkBoxRetrieveDocumentIfNoThumbnail.TabIndex = 1;
            this.checkBoxRetrieveDocumentIfNoThumbnail.Text = "Retrieve document for preview from DMS, if no thumbnail is available";
            this.checkBoxRetrieveDocumentIfNoThumbnail.UseVisualStyleBackColor = true;
            // 
            // ProFxThumbnailProviderSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxProFx);
            this.Name = "ProFxThumbnailProviderSettingsControl";
            this.Size = new System.Drawing.Size(492, 93);
            this.groupBoxProFx.ResumeLayout(false);
            this.groupBoxProFx.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.GroupBox groupBoxProFx;
        private System.Windows.Forms.CheckBox checkBoxRetrieveDocumentIfNoThumbnail;
        private System.Windows.Forms.CheckBox checkBoxActive;
        private System.Windows.Forms.CheckBox checkBoxRefreshDocumentIfMetadataChanged;
    }
}
