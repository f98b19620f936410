/*
 * Modal prompt for the name under which an analysis is saved, plus a choice of saving it
 * privately. The constructor replaces the designer's English strings with localized resources and
 * starts with Save disabled; TextChanged then enables Save only while the name box holds text.
 * Save and Cancel set DialogResult, which closes the form when it is shown modally. The caller can
 * preset DiagramName and DiagramPrivate and lock the checkbox through DiagramPrivateEnabled before
 * showing the form, then read the values afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Chart
{
	/// <summary>
	/// Summary description for ChartSaveDialog.
	/// </summary>
	public class ChartSaveDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.TextBox textBoxDiagramName;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox checkBoxPrivate;

		public ChartSaveDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent because the controls do not exist before it, and its
			// literal texts would otherwise overwrite these.
			this.Text = DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Save_Analysis;
			this.labelMessage.Text = DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Please_enter_a_name_for_the_analysis_;
			this.checkBoxPrivate.Text = DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Save_the_analysis_into_my_private_store;
			this.buttonSave.Text = DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Save;
			this.buttonCancel.Text = DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Cancel;

            // A caller that later sets DiagramName to non-empty text raises TextChanged, which
            // enables Save again.
            buttonSave.Enabled = false;
		}

        private void textBoxDiagramName_TextChanged(object sender, System.EventArgs e)
        {
            // A whitespace-only name counts as text and enables Save.
            if (!string.IsNullOrEmpty(this.textBoxDiagramName.Text))
            {
                this.buttonSave.Enabled = true;
            }
            else
            {
                this.buttonSave.Enabled = false;
            }
        }

        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            // On a form shown with ShowDialog, assigning DialogResult closes it.
            DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        public string DiagramName
        {
            get { return this.textBoxDiagramName.Text; }
            set { this.textBoxDiagramName.Text = value; }
        }

        public bool DiagramPrivate
        {
            get { return this.checkBoxPrivate.Checked; }
            set { this.checkBoxPrivate.Checked = value; }
        }

        public bool DiagramPrivateEnabled
        {
            get { return this.checkBoxPrivate.Enabled; }
            set { this.checkBoxPrivate.Enabled = value; }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit Dispose, not on the finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartSaveDialog));
			this.labelMessage = new System.Windows.Forms.Label();
			this.textBoxDiagramName = new System.Windows.Forms.TextBox();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.checkBoxPrivate = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(8, 8);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(288, 16);
			this.labelMessage.TabIndex = 0;
			this.labelMessage.Text = "Please enter a name for the analysis:";
			// 
			// textBoxDiagramName
			// 
			this.textBoxDiagramName.Location = new System.Drawing.Point(8, 32);
			this.textBoxDiagramName.Name = "textBoxDiagramName";
			this.textBoxDiagramName.Size = new System.Drawing.Size(376, 20);
			this.textBoxDiagramName.TabIndex = 1;
			this.textBoxDiagramName.TextChanged += new System.EventHandler(this.textBoxDiagramName_TextChanged);
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(216, 96);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(80, 23);
			this.buttonSave.TabIndex = 3;
			this.buttonSave.Text = "Save";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(304, 96);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// checkBoxPrivate
			// 
			this.checkBoxPrivate.AutoSize = true;
			this.checkBoxPrivate.Location = new System.Drawing.Point(8, 59);
			this.checkBoxPrivate.Name = "checkBoxPrivate";
			this.checkBoxPrivate.Size = new System.Drawing.Size(206, 17);
			this.checkBoxPrivate.TabIndex = 2;
			this.checkBoxPrivate.Text = "Save the analysis into my private store";
			this.checkBoxPrivate.UseVisualStyleBackColor = true;
			// 
			// ChartSaveDialog
			// 
			this.AcceptButton = this.buttonSave;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(396, 128);
			this.Controls.Add(this.checkBoxPrivate);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.textBoxDiagramName);
			this.Controls.Add(this.labelMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChartSaveDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Save Analysis";
			this.ResumeLayout(false);
		    this.PerformLayout();
		}
		#endregion
	}
}
