namespace draderex.ProFileDmsPreview
{
  partial class ProFileThumbnailProviderSettingsControl
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupBoxProfile = new System.Windows.Forms.GroupBox();
      this.checkBoxRefreshDocumentIfMetadataChanged = new System.Windows.Forms.CheckBox();
      this.checkBoxActive = new System.Windows.Forms.CheckBox();
      this.checkBoxRetrieveDocumentIfNoThumbnail = new System.Windows.Forms.CheckBox();
      this.groupBoxProfile.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxProfile
      // 
      this.groupBoxProfile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxProfile.Controls.Add(this.checkBoxRefreshDocumentIfMetadataChanged);
      this.groupBoxProfile.Controls.Add(this.checkBoxActive);
      this.groupBoxProfile.Controls.Add(this.checkBoxRetrieveDocumentIfNoThumbnail);
      this.groupBoxProfile.Location = new System.Drawing.Point(0, 0);
      this.groupBoxProfile.Name = "groupBoxProfile";
      this.groupBoxProfile.Size = new System.Drawing.Size(492, 93);
      this.groupBoxProfile.TabIndex = 0;
      this.groupBoxProfile.TabStop = false;
      this.groupBoxProfile.Text = "ProFILE Preview";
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
      // ProFileThumbnailProviderSettingsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBoxProfile);
      this.Name = "ProFileThumbnailProviderSettingsControl";
      this.Size = new System.Drawing.Size(492, 93);
      this.groupBoxProfile.ResumeLayout(false);
      this.groupBoxProfile.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox groupBoxProfile;
    private System.Windows.Forms.CheckBox checkBoxRetrieveDocumentIfNoThumbnail;
    private System.Windows.Forms.CheckBox checkBoxActive;
    private System.Windows.Forms.CheckBox checkBoxRefreshDocumentIfMetadataChanged;
  }
}
