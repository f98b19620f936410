/*
 * Small modal dialog that asks for a character to replace and the text to put in its place.
 * Callers open it with the ShowDialog overload that fills in both boxes, then read OldChar and
 * NewChar once it returns OK. The OK button is enabled only while both boxes hold text; this is
 * checked again on every text change. Escape or the cancel button close the dialog without OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace BrineMex.Config
{
	/// <summary>
	/// Zusammenfassung für ReplaceCharForm.
	/// </summary>
	public class ReplaceCharForm : Form
	{
		private System.Windows.Forms.TextBox textBoxOldChar;
		private System.Windows.Forms.TextBox textBoxNewChar;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReplaceCharForm()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

		/// <summary>
		/// A null value is shown as an empty box. Setting Text fires TextChanged, so the OK state
		/// is already correct when the dialog opens; for example, ("x", null) opens it with OK
		/// disabled.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner, string oldChar, string newChar)
		{
			textBoxOldChar.Text = oldChar != null ? oldChar : "";
			textBoxNewChar.Text = newChar != null ? newChar : "";
			return base.ShowDialog(owner);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceCharForm));
			this.textBoxOldChar = new System.Windows.Forms.TextBox();
			this.textBoxNewChar = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxOldChar
			// 
			this.textBoxOldChar.Location = new System.Drawing.Point(64, 16);
			this.textBoxOldChar.Name = "textBoxOldChar";
			this.textBoxOldChar.Size = new System.Drawing.Size(64, 20);
			this.textBoxOldChar.TabIndex = 0;
			this.textBoxOldChar.TextChanged += new System.EventHandler(this.textBoxOldChar_TextChanged);
			// 
			// textBoxNewChar
			// 
			this.textBoxNewChar.Location = new System.Drawing.Point(224, 16);
			this.textBoxNewChar.Name = "textBoxNewChar";
			this.textBoxNewChar.Size = new System.Drawing.Size(64, 20);
			this.textBoxNewChar.TabIndex = 1;
			this.textBoxNewChar.TextChanged += new System.EventHandler(this.textBoxNewChar_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Zeichen";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(138, 19);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "ersetzen durch";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Enabled = false;
			this.btnOk.Location = new System.Drawing.Point(128, 48);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(216, 48);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Abbrechen";
			// 
			// ReplaceCharForm
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(298, 80);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxNewChar);
			this.Controls.Add(this.textBoxOldChar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ReplaceCharForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Zeichenersetzung";
			this.Load += new System.EventHandler(this.ReplaceCharForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ReplaceCharForm_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Gives the box text as typed. This code does not limit it to a single character.
		/// </summary>
		public string OldChar
		{
			get
			{
				return this.textBoxOldChar.Text;
			}
		}

		public string NewChar
		{
			get
			{
				return this.textBoxNewChar.Text;
			}
		}

		private void textBoxOldChar_TextChanged(object sender, EventArgs e)
		{
			this.EnableOkButton();
		}

		private void textBoxNewChar_TextChanged(object sender, EventArgs e)
		{
			this.EnableOkButton();
		}

		private void EnableOkButton()
		{
			// OK starts disabled in the designer settings and only this check turns it on.
			this.btnOk.Enabled = textBoxOldChar.Text.Length > 0 && textBoxNewChar.Text.Length > 0;
		}

		private void ReplaceCharForm_Load(object sender, EventArgs e)
		{
			// Puts the cursor in the first box so the user can type straight away.
			this.textBoxOldChar.Focus();
		}


		private void ReplaceCharForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				// Closing a modal form this way leaves its result as Cancel, the same as the
				// cancel button.
				Close();
			}
		}

	}
}
