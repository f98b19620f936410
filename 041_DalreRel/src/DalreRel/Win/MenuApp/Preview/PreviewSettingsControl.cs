/*
 * A WinForms settings panel that shows preview and document options and exposes them as properties
 * for the host to read and write. Most properties read and write a control directly, but the two
 * "no preview" flags live in fields that _UpdateUI copies into their checkboxes. The constructor
 * builds the controls, replaces their texts with localized resource strings, and sets the initial
 * enabled state of the dependent inputs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Preview
{
	public class PreviewSettingsControl : UserControl
	{
		private bool _noPreview = false;
		/// <summary>
		/// Holds the user's own terminal-service choice, which can differ from its checkbox: while
		/// _noPreview is true that checkbox is shown checked and disabled, but this field keeps the
		/// earlier value.
		/// </summary>
		private bool _noPreviewOnTerminalServiceClient = false;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxPreview;
		private System.Windows.Forms.CheckBox checkboxMaximumPreviewFileSizeActive;
		private System.Windows.Forms.NumericUpDown numericUpDownMaximumPreviewFileSize;
		private System.Windows.Forms.CheckBox checkBoxNoPreviewOnTerminalServiceClient;
		private System.Windows.Forms.TextBox textBoxFileTypesOpenInternal;
		private System.Windows.Forms.Label labelFileTypesOpenInternal;
		private System.Windows.Forms.TextBox textBoxFileTypesPreview;
		private System.Windows.Forms.Label labelFileTypesPreview;
		private System.Windows.Forms.CheckBox checkBoxEnableVistaPreviewHandlers;
		private System.Windows.Forms.TextBox textBoxFileTypesPreviewHandler;
		private System.Windows.Forms.GroupBox groupBoxDocuments;
		private System.Windows.Forms.CheckBox checkBoxBrowseLinkedFolders;
		private System.Windows.Forms.CheckBox checkBoxPreviewFloatingEnabled;
		private System.Windows.Forms.CheckBox checkBoxNoPreview;
		private System.Windows.Forms.CheckBox checkBoxOverrideDefaultByCorrelationKey;

		public PreviewSettingsControl()
		{
			// Must run first, since every control field is null until this call creates it.
			this.InitializeComponent();

			this.groupBoxPreview.Text = PlugIns.Properties.Resources.Preview_Window;
			this.labelFileTypesPreview.Text = PlugIns.Properties.Resources.Document_types_to_display_image_preview_for_;
			this.checkboxMaximumPreviewFileSizeActive.Text =
				PlugIns.Properties.Resources.Limit_file_size_for_files_to_be_displayed_in_image_preview_mode__in_KB__;
			this.checkBoxEnableVistaPreviewHandlers.Text =
				PlugIns.Properties.Resources.Enable_Windows_Vista_Preview_Handlers;
			this.checkBoxNoPreview.Text = PlugIns.Properties.Resources.Deactivate_image_preview;
			this.checkBoxNoPreviewOnTerminalServiceClient.Text =
				PlugIns.Properties.Resources.Deactivate_image_preview_if_Terminal_Service_Client_theme_is_active;
			this.checkBoxPreviewFloatingEnabled.Text =
				PlugIns.Properties.Resources.Activate_preview_for_floating_windows;
			this.checkBoxBrowseLinkedFolders.Text = PlugIns.Properties.Resources.Browse_Linked_Folders;
			this.checkBoxOverrideDefaultByCorrelationKey.Text =
				PlugIns.Properties.Resources.Override_default_preview_by_correlation_key;

			this.groupBoxDocuments.Text = PlugIns.Properties.Resources.Documents;
			this.labelFileTypesOpenInternal.Text =
				PlugIns.Properties.Resources.Document_types_to_open_in_draderex_Client_;

			// CheckedChanged fires only on a change, so the enabled state of the size box and the
			// handler list must be set once here.
			this.numericUpDownMaximumPreviewFileSize.Enabled = this.checkboxMaximumPreviewFileSizeActive.Checked;
			this.textBoxFileTypesPreviewHandler.Enabled = this.checkBoxEnableVistaPreviewHandlers.Checked;
		}

		public bool MaximumPreviewFileSizeActive
		{
			get { return this.checkboxMaximumPreviewFileSizeActive.Checked; }
			set { this.checkboxMaximumPreviewFileSizeActive.Checked = value; }
		}

		public int MaximumPreviewFileSize
		{
			// The box holds kilobytes and the property works in bytes, so a box value of 500 reads
			// as 512000.
			get { return ((int) this.numericUpDownMaximumPreviewFileSize.Value)*1024; }
			// Integer division drops the remainder: 1500 is stored as 1 KB. A value whose KB
			// result is above the box's Maximum of 10000 makes NumericUpDown throw.
			set { this.numericUpDownMaximumPreviewFileSize.Value = value/1024; }
		}

		public string[] FileTypesPreview
		{
			// Any of comma, semicolon, colon, slash or space separates entries, and empty entries
			// are dropped, so "pdf; doc,,txt" gives three entries and an empty box gives an empty
			// array.
			get { return this.textBoxFileTypesPreview.Text.Split(new char[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries); }
			// Joined with "; " so the getter splits it back into the same list, unless an entry
			// itself contains a separator.
			set { this.textBoxFileTypesPreview.Text = String.Join("; ", value); }
		}

		public string[] FileTypesOpenInternal
		{
			get { return this.textBoxFileTypesOpenInternal.Text.Split(new char[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries); }
			set { this.textBoxFileTypesOpenInternal.Text = String.Join("; ", value); }
		}

		public bool EnableVistaPreviewHandlers
		{
			get { return this.checkBoxEnableVistaPreviewHandlers.Checked; }
			set { this.checkBoxEnableVistaPreviewHandlers.Checked = value; }
		}

		public string[] FileTypesPreviewHandler
		{
			get { return this.textBoxFileTypesPreviewHandler.Text.Split(new char[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries); }
			set { this.textBoxFileTypesPreviewHandler.Text = String.Join("; ", value); }
		}

		public bool NoPreview
		{
			get { return this._noPreview; }
			set
			{
				this._noPreview = value;
				// Setting the checkbox inside _UpdateUI can raise its CheckedChanged handler,
				// which copies the same value back and calls _UpdateUI again. The second pass sets
				// no new value, so the loop stops.
				this._UpdateUI();
			}
		}

		public bool NoPreviewOnTerminalServiceClient
		{
			get { return this._noPreviewOnTerminalServiceClient; }
			set
			{
				this._noPreviewOnTerminalServiceClient = value;
				this._UpdateUI();
			}
		}

		public bool PreviewFloatingEnabled
		{
			get { return this.checkBoxPreviewFloatingEnabled.Checked; }
			set { this.checkBoxPreviewFloatingEnabled.Checked = value; }
		}

		public bool BrowserLinkedFolders
		{
			get { return this.checkBoxBrowseLinkedFolders.Checked; }
			set { this.checkBoxBrowseLinkedFolders.Checked = value; }
		}

		public bool OverrideDefaultByCorrelationKey
		{
			get { return this.checkBoxOverrideDefaultByCorrelationKey.Checked; }
			set { this.checkBoxOverrideDefaultByCorrelationKey.Checked = value; }
		}

		private void checkboxMaximumPreviewFileSizeActive_CheckedChanged(object sender, EventArgs e)
		{
			this.numericUpDownMaximumPreviewFileSize.Enabled = this.checkboxMaximumPreviewFileSizeActive.Checked;
		}

		private void checkBoxEnableVistaPreviewHandlers_CheckedChanged(object sender, EventArgs e)
		{
			this.textBoxFileTypesPreviewHandler.Enabled = this.checkBoxEnableVistaPreviewHandlers.Checked;
		}

		private void checkBoxNoPreview_CheckedChanged(object sender, EventArgs e)
		{
			// The checkbox is the source here, so the field takes its value before the other
			// checkbox is updated.
			this._noPreview = this.checkBoxNoPreview.Checked;
			this._UpdateUI();
		}

		private void checkBoxNoPreviewOnTerminalServiceClient_CheckedChanged(object sender, EventArgs e)
		{
			// While NoPreview is on, _UpdateUI disables this box and then checks it, which raises
			// this handler. The guard keeps that forced check from overwriting the stored choice.
			// With the choice false, turning NoPreview off again shows it unchecked.
			if (this.checkBoxNoPreviewOnTerminalServiceClient.Enabled)
			{
				this._noPreviewOnTerminalServiceClient = this.checkBoxNoPreviewOnTerminalServiceClient.Checked;
				this._UpdateUI();
			}
		}

		/// <summary>
		/// Pushes both flags into the checkboxes, with the general switch taking precedence over
		/// the terminal-service one.
		/// </summary>
		private void _UpdateUI()
		{
			this.checkBoxNoPreview.Checked = this._noPreview;
			// The box must be disabled before it is checked on the next line, because the handler
			// reads Enabled to tell a forced check from a user click.
			this.checkBoxNoPreviewOnTerminalServiceClient.Enabled = this.checkBoxNoPreview.Checked == false;
			this.checkBoxNoPreviewOnTerminalServiceClient.Checked = this._noPreview ||
				this._noPreviewOnTerminalServiceClient;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose call. The child
			// controls are disposed by the base class.
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewSettingsControl));
			this.groupBoxPreview = new System.Windows.Forms.GroupBox();
			this.checkBoxOverrideDefaultByCorrelationKey = new System.Windows.Forms.CheckBox();
			this.checkBoxNoPreview = new System.Windows.Forms.CheckBox();
			this.checkBoxPreviewFloatingEnabled = new System.Windows.Forms.CheckBox();
			this.checkBoxBrowseLinkedFolders = new System.Windows.Forms.CheckBox();
			this.textBoxFileTypesPreviewHandler = new System.Windows.Forms.TextBox();
			this.checkBoxEnableVistaPreviewHandlers = new System.Windows.Forms.CheckBox();
			this.checkBoxNoPreviewOnTerminalServiceClient = new System.Windows.Forms.CheckBox();
			this.textBoxFileTypesPreview = new System.Windows.Forms.TextBox();
			this.labelFileTypesPreview = new System.Windows.Forms.Label();
			this.numericUpDownMaximumPreviewFileSize = new System.Windows.Forms.NumericUpDown();
			this.checkboxMaximumPreviewFileSizeActive = new System.Windows.Forms.CheckBox();
			this.textBoxFileTypesOpenInternal = new System.Windows.Forms.TextBox();
			this.labelFileTypesOpenInternal = new System.Windows.Forms.Label();
			this.groupBoxDocuments = new System.Windows.Forms.GroupBox();
			this.groupBoxPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumPreviewFileSize)).BeginInit();
			this.groupBoxDocuments.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPreview
			// 
			resources.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
			this.groupBoxPreview.Controls.Add(this.checkBoxOverrideDefaultByCorrelationKey);
			this.groupBoxPreview.Controls.Add(this.checkBoxNoPreview);
			this.groupBoxPreview.Controls.Add(this.checkBoxPreviewFloatingEnabled);
			this.groupBoxPreview.Controls.Add(this.checkBoxBrowseLinkedFolders);
			this.groupBoxPreview.Controls.Add(this.textBoxFileTypesPreviewHandler);
			this.groupBoxPreview.Controls.Add(this.checkBoxEnableVistaPreviewHandlers);
			this.groupBoxPreview.Controls.Add(this.checkBoxNoPreviewOnTerminalServiceClient);
			this.groupBoxPreview.Controls.Add(this.textBoxFileTypesPreview);
			this.groupBoxPreview.Controls.Add(this.labelFileTypesPreview);
			this.groupBoxPreview.Controls.Add(this.numericUpDownMaximumPreviewFileSize);
			this.groupBoxPreview.Controls.Add(this.checkboxMaximumPreviewFileSizeActive);
			this.groupBoxPreview.Name = "groupBoxPreview";
			this.groupBoxPreview.TabStop = false;
			// 
			// checkBoxOverrideDefaultByCorrelationKey
			// 
			resources.ApplyResources(this.checkBoxOverrideDefaultByCorrelationKey, "checkBoxOverrideDefaultByCorrelationKey");
			this.checkBoxOverrideDefaultByCorrelationKey.Name = "checkBoxOverrideDefaultByCorrelationKey";
			this.checkBoxOverrideDefaultByCorrelationKey.UseVisualStyleBackColor = true;
			// 
			// checkBoxNoPreview
			// 
			resources.ApplyResources(this.checkBoxNoPreview, "checkBoxNoPreview");
			this.checkBoxNoPreview.Name = "checkBoxNoPreview";
			this.checkBoxNoPreview.UseVisualStyleBackColor = true;
			this.checkBoxNoPreview.CheckedChanged += new System.EventHandler(this.checkBoxNoPreview_CheckedChanged);
			// 
			// checkBoxPreviewFloatingEnabled
			// 
			resources.ApplyResources(this.checkBoxPreviewFloatingEnabled, "checkBoxPreviewFloatingEnabled");
			this.checkBoxPreviewFloatingEnabled.Name = "checkBoxPreviewFloatingEnabled";
			this.checkBoxPreviewFloatingEnabled.UseVisualStyleBackColor = true;
			// 
			// checkBoxBrowseLinkedFolders
			// 
			resources.ApplyResources(this.checkBoxBrowseLinkedFolders, "checkBoxBrowseLinkedFolders");
			this.checkBoxBrowseLinkedFolders.Name = "checkBoxBrowseLinkedFolders";
			this.checkBoxBrowseLinkedFolders.UseVisualStyleBackColor = true;
			// 
			// textBoxFileTypesPreviewHandler
			// 
			resources.ApplyResources(this.textBoxFileTypesPreviewHandler, "textBoxFileTypesPreviewHandler");
			this.textBoxFileTypesPreviewHandler.Name = "textBoxFileTypesPreviewHandler";
			// 
			// checkBoxEnableVistaPreviewHandlers
			// 
			resources.ApplyResources(this.checkBoxEnableVistaPreviewHandlers, "checkBoxEnableVistaPreviewHandlers");
			this.checkBoxEnableVistaPreviewHandlers.Name = "checkBoxEnableVistaPreviewHandlers";
			this.checkBoxEnableVistaPreviewHandlers.UseVisualStyleBackColor = true;
			this.checkBoxEnableVistaPreviewHandlers.CheckedChanged += new System.EventHandler(this.checkBoxEnableVistaPreviewHandlers_CheckedChanged);
			// 
			// checkBoxNoPreviewOnTerminalServiceClient
			// 
			resources.ApplyResources(this.checkBoxNoPreviewOnTerminalServiceClient, "checkBoxNoPreviewOnTerminalServiceClient");
			this.checkBoxNoPreviewOnTerminalServiceClient.Name = "checkBoxNoPreviewOnTerminalServiceClient";
			this.checkBoxNoPreviewOnTerminalServiceClient.UseVisualStyleBackColor = true;
			this.checkBoxNoPreviewOnTerminalServiceClient.CheckedChanged += new System.EventHandler(this.checkBoxNoPreviewOnTerminalServiceClient_CheckedChanged);
			// 
			// textBoxFileTypesPreview
			// 
			resources.ApplyResources(this.textBoxFileTypesPreview, "textBoxFileTypesPreview");
			this.textBoxFileTypesPreview.Name = "textBoxFileTypesPreview";
			// 
			// labelFileTypesPreview
			// 
			resources.ApplyResources(this.labelFileTypesPreview, "labelFileTypesPreview");
			this.labelFileTypesPreview.Name = "labelFileTypesPreview";
			// 
			// numericUpDownMaximumPreviewFileSize
			// 
			resources.ApplyResources(this.numericUpDownMaximumPreviewFileSize, "numericUpDownMaximumPreviewFileSize");
			this.numericUpDownMaximumPreviewFileSize.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numericUpDownMaximumPreviewFileSize.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numericUpDownMaximumPreviewFileSize.Name = "numericUpDownMaximumPreviewFileSize";
			// 
			// checkboxMaximumPreviewFileSizeActive
			// 
			resources.ApplyResources(this.checkboxMaximumPreviewFileSizeActive, "checkboxMaximumPreviewFileSizeActive");
			this.checkboxMaximumPreviewFileSizeActive.Name = "checkboxMaximumPreviewFileSizeActive";
			this.checkboxMaximumPreviewFileSizeActive.CheckedChanged += new System.EventHandler(this.checkboxMaximumPreviewFileSizeActive_CheckedChanged);
			// 
			// textBoxFileTypesOpenInternal
			// 
			resources.ApplyResources(this.textBoxFileTypesOpenInternal, "textBoxFileTypesOpenInternal");
			this.textBoxFileTypesOpenInternal.Name = "textBoxFileTypesOpenInternal";
			// 
			// labelFileTypesOpenInternal
			// 
			resources.ApplyResources(this.labelFileTypesOpenInternal, "labelFileTypesOpenInternal");
			this.labelFileTypesOpenInternal.Name = "labelFileTypesOpenInternal";
			// 
			// groupBoxDocuments
			// 
			resources.ApplyResources(this.groupBoxDocuments, "groupBoxDocuments");
			this.groupBoxDocuments.Controls.Add(this.labelFileTypesOpenInternal);
			this.groupBoxDocuments.Controls.Add(this.textBoxFileTypesOpenInternal);
			this.groupBoxDocuments.Name = "groupBoxDocuments";
			this.groupBoxDocuments.TabStop = false;
			// 
			// PreviewSettingsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxDocuments);
			this.Controls.Add(this.groupBoxPreview);
			this.Name = "PreviewSettingsControl";
			this.groupBoxPreview.ResumeLayout(false);
			this.groupBoxPreview.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumPreviewFileSize)).EndInit();
			this.groupBoxDocuments.ResumeLayout(false);
			this.groupBoxDocuments.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
