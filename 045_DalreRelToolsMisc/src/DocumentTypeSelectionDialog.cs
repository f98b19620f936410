/*
 * Shows a modal list from which the user picks one key, and reports the outcome as a string array
 * instead of throwing. Each public Show method splits a flat "@_@"-delimited string into fields
 * and builds a new dialog through the main constructor. It shows that dialog owned by the first
 * open form when one exists, then reads SelectedValue and CheckedState from it. The OK button's
 * enabled state is recomputed from the selected item's flag and the empty-selection rule whenever
 * the selection changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalreRel.Tools.Misc
{
	public class DocumentTypeSelectionDialog : Form
	{
		// caption, message, captionOk, captionCancel, key1, caption1, key2, caption2, ..., selectedKey, allowEmptySelection
		public string[] ShowSelectionDialog(string caption, string message, string captionOk, string captionCancel, string items, string selectedItem, bool allowEmptySelection)
		{
			try
			{
				string[] sItems;

				if (!string.IsNullOrEmpty(items))
				{
					sItems = items.Split(new string[] { "@_@" }, StringSplitOptions.None);
				}
				else
				{
					sItems = new string[] { };
				}

				var dialog = new DocumentTypeSelectionDialog(caption, message, captionOk, captionCancel, sItems, selectedItem, allowEmptySelection, null, false, false);
				var rc = Application.OpenForms?.Count > 0 ? dialog.ShowDialog(Application.OpenForms[0]) : dialog.ShowDialog();

				var result = new string[3];

				if (rc == DialogResult.OK)
				{
					result[0] = "1";
					result[1] = "";
					result[2] = dialog.SelectedValue;
				}
				else
				{
					result[0] = "2";
					result[1] = "";
					result[2] = "";
				}

				return result;
			}
			catch (Exception ex)
			{
				var result = new string[2];

				result[0] = "0";
				result[1] = ex.ToString();

				return result;
			}
		}

		// caption, message, captionOk, captionCancel, key1, caption1, ok1, key2, caption2, ok2, ..., selectedKey, allowEmptySelection, captionCheckBox, checkedState
		public string[] ShowSelectionDialogWithCheck(string caption, string message, string captionOk, string captionCancel, string items, string selectedItem, bool allowEmptySelection, string captionCheckBox, bool checkedState)
		{
			try
			{
				string[] sItems;

				if (!string.IsNullOrEmpty(items))
				{
					sItems = items.Split(new string[] { "@_@" }, StringSplitOptions.None);
				}
				else
				{
					sItems = new string[] { };
				}

				var dialog = new DocumentTypeSelectionDialog(caption, message, captionOk, captionCancel, sItems, selectedItem, allowEmptySelection, captionCheckBox, checkedState, true);
				var rc = Application.OpenForms?.Count > 0 ? dialog.ShowDialog(Application.OpenForms[0]) : dialog.ShowDialog();

				var result = new string[4];

				if (rc == DialogResult.OK)
				{
					result[0] = "1";
					result[1] = "";
					result[2] = dialog.SelectedValue;
					result[3] = dialog.CheckedState ? "1" : "0";
				}
				else
				{
					result[0] = "2";
					result[1] = "";
					result[2] = "";
					result[3] = dialog.CheckedState ? "1" : "0";
				}

				return result;
			}
			catch (Exception ex)
			{
				var result = new string[2];

				result[0] = "0";
				result[1] = ex.ToString();

				return result;
			}
		}

		// caption, message, captionOk, captionCancel, key1, caption1, ok1, key2, caption2, ok2 ..., selectedKey, allowEmptySelection
		public string[] ShowSelectionDialogValidate(string caption, string message, string captionOk, string captionCancel, string items, string selectedItem, bool allowEmptySelection)
		{
			try
			{
				string[] sItems;

				if (!string.IsNullOrEmpty(items))
				{
					sItems = items.Split(new string[] { "@_@" }, StringSplitOptions.None);
				}
				else
				{
					sItems = new string[] { };
				}

				var dialog = new DocumentTypeSelectionDialog(caption, message, captionOk, captionCancel, sItems, selectedItem, allowEmptySelection, null, false, true);
				var rc = Application.OpenForms?.Count > 0 ? dialog.ShowDialog(Application.OpenForms[0]) : dialog.ShowDialog();

				var result = new string[3];

				if (rc == DialogResult.OK)
				{
					result[0] = "1";
					result[1] = "";
					result[2] = dialog.SelectedValue;
				}
				else
				{
					result[0] = "2";
					result[1] = "";
					result[2] = "";
				}

				return result;
			}
			catch (Exception ex)
			{
				var result = new string[2];

				result[0] = "0";
				result[1] = ex.ToString();

				return result;
			}
		}

		/// <summary>
		/// Creates a form without controls; the Show methods build and show their own dialog, so
		/// they don't touch this instance's controls.
		/// </summary>
		public DocumentTypeSelectionDialog()
		{

		}

		/// <summary>
		/// Null or empty texts keep the designer defaults. The entry whose key equals selectedItem
		/// is preselected, and if several match, the last one wins.
		/// </summary>
		public DocumentTypeSelectionDialog(string caption, string message, string captionOk, string captionCancel, string[] items, string selectedItem, bool allowEmptySelection, string captionCheckBox, bool checkedState, bool validate)
		{
			InitializeComponent();

			if (!string.IsNullOrEmpty(caption))
			{
				Text = caption;
			}

			if (!string.IsNullOrEmpty(message))
			{
				lblMessage.Text = message;
			}

			if (!string.IsNullOrEmpty(captionOk))
			{
				bttnOk.Text = captionOk;
			}

			if (!string.IsNullOrEmpty(captionCancel))
			{
				bttnCancel.Text = captionCancel;
			}

			if (validate)
			{
				// Validated input must be whole triples; for example, 5 fields throw here, and the
				// Show methods turn that into a "0" result.
				if (items.Length % 3 != 0)
				{
					throw new ArgumentException("items");
				}

				for (var i = 0; i < items.Length; i += 3)
				{
					var item = new ListBoxItem(items[i], items[i + 1], items[i + 2]);

					lstbxSelection.Items.Add(item);

					if (items[i] == selectedItem)
					{
						lstbxSelection.SelectedItem = item;
					}
				}
			}
			else
			{
				if (items.Length % 2 != 0)
				{
					throw new ArgumentException("items");
				}

				for (var i = 0; i < items.Length; i += 2)
				{
					// Pairs carry no flag, so every entry is marked valid with "1".
					var item = new ListBoxItem(items[i], items[i + 1], "1");

					lstbxSelection.Items.Add(item);

					if (items[i] == selectedItem)
					{
						lstbxSelection.SelectedItem = item;
					}
				}
			}

			chckbxCheckedState.Checked = checkedState;

			if (string.IsNullOrEmpty(captionCheckBox))
			{
				chckbxCheckedState.Text = null;
				chckbxCheckedState.Visible = false;

				// With the check box hidden, the list grows downward into its space.
				lstbxSelection.Height += 29;
			}
			else
			{
				chckbxCheckedState.Text = captionCheckBox;
				chckbxCheckedState.Visible = true;
			}

			_allowEmptySelection = allowEmptySelection;

			// The flag is only set after the list is filled, and no event fires when nothing was
			// preselected, so this call sets the initial OK state.
			lstbxSelection_SelectedIndexChanged(this, new EventArgs());
		}

		public string SelectedValue
		{
			get
			{
				var item = lstbxSelection.SelectedItem as ListBoxItem;

				if (item != null)
				{
					return item.Key;
				}

				return null;
			}
		}

		public bool CheckedState
		{
			get
			{
				return chckbxCheckedState.Checked;
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentTypeSelectionDialog));
			this.lblMessage = new System.Windows.Forms.Label();
			this.lstbxSelection = new System.Windows.Forms.ListBox();
			this.chckbxCheckedState = new System.Windows.Forms.CheckBox();
			this.bttnOk = new System.Windows.Forms.Button();
			this.bttnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.lblMessage.Location = new System.Drawing.Point(12, 9);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(379, 13);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "Please select document type";
			// 
			// lstbxSelection
			// 
			this.lstbxSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.lstbxSelection.FormattingEnabled = true;
			this.lstbxSelection.Location = new System.Drawing.Point(12, 34);
			this.lstbxSelection.Name = "lstbxSelection";
			this.lstbxSelection.Size = new System.Drawing.Size(379, 199);
			this.lstbxSelection.TabIndex = 1;
			this.lstbxSelection.SelectedIndexChanged += new System.EventHandler(this.lstbxSelection_SelectedIndexChanged);
			this.lstbxSelection.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstbxSelection_MouseDoubleClick);
			// 
			// chckbxCheckedState
			// 
			this.chckbxCheckedState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.chckbxCheckedState.Location = new System.Drawing.Point(15, 243);
			this.chckbxCheckedState.Name = "chckbxCheckedState";
			this.chckbxCheckedState.Size = new System.Drawing.Size(379, 23);
			this.chckbxCheckedState.TabIndex = 2;
			this.chckbxCheckedState.Text = "chckbxCheckedState";
			// 
			// bttnOk
			// 
			this.bttnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bttnOk.Location = new System.Drawing.Point(224, 272);
			this.bttnOk.Name = "bttnOk";
			this.bttnOk.Size = new System.Drawing.Size(75, 23);
			this.bttnOk.TabIndex = 3;
			this.bttnOk.Text = "&Ok";
			this.bttnOk.UseVisualStyleBackColor = true;
			this.bttnOk.Click += new System.EventHandler(this.bttnOk_Click);
			// 
			// bttnCancel
			// 
			this.bttnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bttnCancel.Location = new System.Drawing.Point(316, 272);
			this.bttnCancel.Name = "bttnCancel";
			this.bttnCancel.Size = new System.Drawing.Size(75, 23);
			this.bttnCancel.TabIndex = 4;
			this.bttnCancel.Text = "&Cancel";
			this.bttnCancel.UseVisualStyleBackColor = true;
			this.bttnCancel.Click += new System.EventHandler(this.bttnCancel_Click);
			// 
			// DocumentTypeSelectionDialog
			// 
			this.AcceptButton = this.bttnOk;
			this.CancelButton = this.bttnCancel;
			this.ClientSize = new System.Drawing.Size(403, 307);
			this.Controls.Add(this.bttnCancel);
			this.Controls.Add(this.bttnOk);
			this.Controls.Add(this.chckbxCheckedState);
			this.Controls.Add(this.lstbxSelection);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DocumentTypeSelectionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Document Type";
			this.ResumeLayout(false);

		}

		private void bttnOk_Click(Object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;

			Close();
		}

		private void bttnCancel_Click(Object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;

			Close();
		}

		private void lstbxSelection_SelectedIndexChanged(Object sender, EventArgs e)
		{
			// An empty selection enables OK only when allowed; a chosen entry enables it only when
			// its flag equals "1", so flag "0" disables it.
			bttnOk.Enabled = (lstbxSelection.SelectedItem == null && _allowEmptySelection) || (lstbxSelection.SelectedItem != null && ((ListBoxItem)(lstbxSelection.SelectedItem)).Valid.Equals("1"));
		}

		private void lstbxSelection_MouseDoubleClick(Object sender, MouseEventArgs e)
		{
			// A left double-click confirms only while OK is enabled, and it goes through the same
			// handler as the OK button.
			if (e.Button == MouseButtons.Left)
			{
				if (bttnOk.Enabled)
				{
					bttnOk_Click(bttnOk, new EventArgs());
				}
			}
		}

		/// <summary>
		/// The list box displays ToString, so the caption shows, or the key when the caption is
		/// null.
		/// </summary>
		private class ListBoxItem
		{
			internal string Key { get; private set; }
			internal string Valid { get; private set; }

			internal ListBoxItem(string key, string caption, string valid)
			{
				Key = key;
				_caption = caption;
				Valid = valid;
			}

			public override string ToString()
			{
				return _caption ?? Key;
			}

			private string _caption;
		}

		private Label lblMessage;
		private ListBox lstbxSelection;
		private CheckBox chckbxCheckedState;
		private Button bttnOk;
		private Button bttnCancel;

		private bool _allowEmptySelection;
	}
}
