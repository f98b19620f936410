namespace DalreRel.Win.MenuApp.Plugins
{
	partial class StatusBarProviderSettingsControl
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.groupBoxStatusBar = new System.Windows.Forms.GroupBox();
			this.checkBoxDisplayStatusBar = new System.Windows.Forms.CheckBox();
			this.groupBoxStatusBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStatusBar
			// 
			this.groupBoxStatusBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxStatusBar.Controls.Add(this.checkBoxDisplayStatusBar);
			this.groupBoxStatusBar.Location = new System.Drawing.Point(0, 0);
			this.groupBoxStatusBar.Name = "groupBoxStatusBar";
			this.groupBoxStatusBar.Size = new System.Drawing.Size(366, 48);
			this.groupBoxStatusBar.TabIndex = 0;
			this.groupBoxStatusBar.TabStop = false;
			this.groupBoxStatusBar.Text = "Status Bar";
			// 
			// checkBoxDisplayStatusBar
			// 
			this.checkBoxDisplayStatusBar.AutoSize = true;
			this.checkBoxDisplayStatusBar.Location = new System.Drawing.Point(7, 20);
			this.checkBoxDisplayStatusBar.Name = "checkBoxDisplayStatusBar";
			this.checkBoxDisplayStatusBar.Size = new System.Drawing.Size(109, 17);
			this.checkBoxDisplayStatusBar.TabIndex = 0;
			this.checkBoxDisplayStatusBar.Text = "&Display status bar";
			this.checkBoxDisplayStatusBar.UseVisualStyleBackColor = true;
			// 
			// StatusBarProviderSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxStatusBar);
			this.Name = "StatusBarProviderSettingsControl";
			this.Size = new System.Drawing.Size(366, 50);
			this.groupBoxStatusBar.ResumeLayout(false);
			this.groupBoxStatusBar.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.GroupBox groupBoxStatusBar;
		private System.Windows.Forms.CheckBox checkBoxDisplayStatusBar;
	}
}
