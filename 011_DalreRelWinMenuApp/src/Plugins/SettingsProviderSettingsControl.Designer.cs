namespace DalreRel.Win.MenuApp.Plugins
{
	partial class SettingsProviderSettingsControl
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
			this.groupBoxLoadSettings = new System.Windows.Forms.GroupBox();
			this.checkBoxResetToDefault = new System.Windows.Forms.CheckBox();
			this.radioButtonAlwaysUseDefault = new System.Windows.Forms.RadioButton();
			this.radioButtonUseLastSession = new System.Windows.Forms.RadioButton();
			this.groupBoxLoadSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLoadSettings
			// 
			this.groupBoxLoadSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxLoadSettings.Controls.Add(this.checkBoxResetToDefault);
			this.groupBoxLoadSettings.Controls.Add(this.radioButtonAlwaysUseDefault);
			this.groupBoxLoadSettings.Controls.Add(this.radioButtonUseLastSession);
			this.groupBoxLoadSettings.Location = new System.Drawing.Point(0, 0);
			this.groupBoxLoadSettings.Name = "groupBoxLoadSettings";
			this.groupBoxLoadSettings.Size = new System.Drawing.Size(362, 102);
			this.groupBoxLoadSettings.TabIndex = 0;
			this.groupBoxLoadSettings.TabStop = false;
			this.groupBoxLoadSettings.Text = "Load Settings";
			// 
			// checkBoxResetToDefault
			// 
			this.checkBoxResetToDefault.AutoSize = true;
			this.checkBoxResetToDefault.Location = new System.Drawing.Point(7, 68);
			this.checkBoxResetToDefault.Name = "checkBoxResetToDefault";
			this.checkBoxResetToDefault.Size = new System.Drawing.Size(201, 17);
			this.checkBoxResetToDefault.TabIndex = 2;
			this.checkBoxResetToDefault.Text = "Reset to default settings on next start";
			this.checkBoxResetToDefault.UseVisualStyleBackColor = true;
			// 
			// radioButtonAlwaysUseDefault
			// 
			this.radioButtonAlwaysUseDefault.AutoSize = true;
			this.radioButtonAlwaysUseDefault.Location = new System.Drawing.Point(7, 44);
			this.radioButtonAlwaysUseDefault.Name = "radioButtonAlwaysUseDefault";
			this.radioButtonAlwaysUseDefault.Size = new System.Drawing.Size(152, 17);
			this.radioButtonAlwaysUseDefault.TabIndex = 1;
			this.radioButtonAlwaysUseDefault.TabStop = true;
			this.radioButtonAlwaysUseDefault.Text = "Always use default settings";
			this.radioButtonAlwaysUseDefault.UseVisualStyleBackColor = true;
			this.radioButtonAlwaysUseDefault.CheckedChanged += new System.EventHandler(this._UpdateButtons);
			// 
			// radioButtonUseLastSession
			// 
			this.radioButtonUseLastSession.AutoSize = true;
			this.radioButtonUseLastSession.Location = new System.Drawing.Point(7, 20);
			this.radioButtonUseLastSession.Name = "radioButtonUseLastSession";
			this.radioButtonUseLastSession.Size = new System.Drawing.Size(176, 17);
			this.radioButtonUseLastSession.TabIndex = 0;
			this.radioButtonUseLastSession.TabStop = true;
			this.radioButtonUseLastSession.Text = "Use settings of previous session";
			this.radioButtonUseLastSession.UseVisualStyleBackColor = true;
			this.radioButtonUseLastSession.CheckedChanged += new System.EventHandler(this._UpdateButtons);
			// 
			// SettingsProviderSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxLoadSettings);
			this.Name = "SettingsProviderSettingsControl";
			this.Size = new System.Drawing.Size(363, 103);
			this.groupBoxLoadSettings.ResumeLayout(false);
			this.groupBoxLoadSettings.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.GroupBox groupBoxLoadSettings;
		private System.Windows.Forms.RadioButton radioButtonAlwaysUseDefault;
		private System.Windows.Forms.RadioButton radioButtonUseLastSession;
		private System.Windows.Forms.CheckBox checkBoxResetToDefault;
	}
}
