/*
 * Edits the settings of the Configuration loaded from the given file. The constructor copies each
 * setting into a control. The phone replacement list is stored flat as alternating original and
 * replacement strings, and is shown as one row per pair. Add, Edit and Remove change only the list
 * view. Nothing reaches the Configuration until Save copies every control back, rebuilds the flat
 * pair list and calls SaveConfig. Cancel closes without writing anything.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using BrineMex.Config;
using Microsoft.Office.Interop.Outlook;

namespace BrineMex
{
	/// <summary>
	/// Einstellungen (-config): Outlook-Ziel-Ordner, Telefon-Vorwahl, Zeichenersetzungen und der draderex-Link.
	/// Speichern schreibt die Konfigurationsdatei über Configuration.SaveConfig.
	/// </summary>
	public class ConfigForm : Form
	{
		private Configuration _configuration;

		private TextBox textBoxFolder;
		private Button btnPickFolder;
		private TextBox textBoxPhonePrefix;
		private ListView listViewReplaceChars;
		private Button btnAdd;
		private Button btnEdit;
		private Button btnRemove;
		private TextBox textBoxApplication;
		private NumericUpDown numericMandant;
		private CheckBox checkBoxLink;
		private Button btnOk;
		private Button btnCancel;

		public ConfigForm(string configFile)
		{
			InitializeComponent();
			_configuration = new Configuration(configFile);

			textBoxFolder.Text = _configuration.OutlookEntryId;
			textBoxPhonePrefix.Text = _configuration.PhonePrefix;
			ArrayList replaceChars = _configuration.PhoneReplacementChars;
			// The condition i + 1 < Count stops at the last complete pair. With 5 entries, rows
			// come from indices 0–1 and 2–3, and the fifth entry is not shown. Because Save
			// rebuilds the list from the rows, that fifth entry is not written back.
			for (int i = 0; i + 1 < replaceChars.Count; i += 2)
			{
				listViewReplaceChars.Items.Add(new ListViewItem(new string[] { (string)replaceChars[i], (string)replaceChars[i + 1] }));
			}
			textBoxApplication.Text = _configuration.DraderexApplication;
			// The value must lie between the control's Minimum of 0 and the int.MaxValue set in
			// InitializeComponent, or the NumericUpDown setter throws.
			numericMandant.Value = _configuration.DraderexMandant;
			checkBoxLink.Checked = _configuration.DraderexLink;
		}

		private void InitializeComponent()
		{
			Label labelFolder = new Label { Text = "Outlook-Ordner:", Location = new Point(12, 15), Size = new Size(110, 16) };
			textBoxFolder = new TextBox { Location = new Point(128, 12), Size = new Size(220, 20), ReadOnly = true };
			btnPickFolder = new Button { Text = "Auswählen...", Location = new Point(356, 10), Size = new Size(88, 23) };
			Label labelPrefix = new Label { Text = "Telefon-Vorwahl:", Location = new Point(12, 45), Size = new Size(110, 16) };
			textBoxPhonePrefix = new TextBox { Location = new Point(128, 42), Size = new Size(100, 20) };
			GroupBox groupBoxReplace = new GroupBox { Text = "Zeichenersetzung in Telefonnummern", Location = new Point(12, 72), Size = new Size(432, 140) };
			listViewReplaceChars = new ListView { Location = new Point(10, 20), Size = new Size(316, 110), View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
			listViewReplaceChars.Columns.Add("Zeichen", 140);
			listViewReplaceChars.Columns.Add("ersetzen durch", 140);
			btnAdd = new Button { Text = "Hinzufügen...", Location = new Point(334, 20), Size = new Size(88, 23) };
			btnEdit = new Button { Text = "Bearbeiten...", Location = new Point(334, 49), Size = new Size(88, 23) };
			btnRemove = new Button { Text = "Entfernen", Location = new Point(334, 78), Size = new Size(88, 23) };
			groupBoxReplace.Controls.AddRange(new Control[] { listViewReplaceChars, btnAdd, btnEdit, btnRemove });
			GroupBox groupBoxLink = new GroupBox { Text = "draderex-Link", Location = new Point(12, 220), Size = new Size(432, 100) };
			Label labelApplication = new Label { Text = "Anwendung:", Location = new Point(10, 23), Size = new Size(100, 16) };
			textBoxApplication = new TextBox { Location = new Point(116, 20), Size = new Size(200, 20) };
			Label labelMandant = new Label { Text = "Mandant:", Location = new Point(10, 49), Size = new Size(100, 16) };
			numericMandant = new NumericUpDown { Location = new Point(116, 46), Size = new Size(80, 20), Maximum = int.MaxValue };
			checkBoxLink = new CheckBox { Text = "Link an Kontakt anhängen", Location = new Point(116, 72), Size = new Size(250, 20) };
			groupBoxLink.Controls.AddRange(new Control[] { labelApplication, textBoxApplication, labelMandant, numericMandant, checkBoxLink });
			btnOk = new Button { Text = "Speichern", Location = new Point(276, 330), Size = new Size(80, 23) };
			btnCancel = new Button { Text = "Abbrechen", Location = new Point(364, 330), Size = new Size(80, 23), DialogResult = DialogResult.Cancel };

			btnPickFolder.Click += new EventHandler(this.btnPickFolder_Click);
			btnAdd.Click += new EventHandler(this.btnAdd_Click);
			btnEdit.Click += new EventHandler(this.btnEdit_Click);
			listViewReplaceChars.DoubleClick += new EventHandler(this.btnEdit_Click);
			btnRemove.Click += new EventHandler(this.btnRemove_Click);
			btnOk.Click += new EventHandler(this.btnOk_Click);
			btnCancel.Click += (sender, e) => Close();

			this.Controls.AddRange(new Control[] { labelFolder, textBoxFolder, btnPickFolder, labelPrefix, textBoxPhonePrefix, groupBoxReplace, groupBoxLink, btnOk, btnCancel });
			this.AcceptButton = btnOk;
			this.CancelButton = btnCancel;
			this.ClientSize = new Size(456, 364);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "draderex.ContactsToOutlook - Konfiguration";
		}

		private void btnPickFolder_Click(object sender, EventArgs e)
		{
			// Wie beim Export muss der gewählte Ordner ein Kontakt-Ordner sein.
			_Application outlookApp = new Microsoft.Office.Interop.Outlook.Application();
			_NameSpace outlookNs = outlookApp.GetNamespace("MAPI");
			// Opens the MAPI session, allowing the profile dialog and a new session, before a
			// folder can be picked.
			outlookNs.Logon(null, null, true, true);
			MAPIFolder pickedFolder = outlookNs.PickFolder();
			// PickFolder returns null when the user cancels, and the shown folder is then kept.
			if (pickedFolder == null)
				return;
			if (pickedFolder.DefaultItemType != OlItemType.olContactItem)
			{
				MessageBox.Show(this, "Der gewählte Outlook-Ordner muss vom Typ Kontakt-Order sein!", "draderex.ContactsToOutlook", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// The folder is stored by entry ID rather than by name. Since the text box is
			// read-only, this is the only place the user can change it.
			textBoxFolder.Text = pickedFolder.EntryID;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			using (ReplaceCharForm form = new ReplaceCharForm())
			{
				// A row is added only on OK. No check is made for an existing row with the same
				// character.
				if (form.ShowDialog(this, null, null) == DialogResult.OK)
					listViewReplaceChars.Items.Add(new ListViewItem(new string[] { form.OldChar, form.NewChar }));
			}
		}

		/// <summary>
		/// Double-clicking the list also lands here. Because MultiSelect is off, the first selected
		/// item is the only one.
		/// </summary>
		private void btnEdit_Click(object sender, EventArgs e)
		{
			if (listViewReplaceChars.SelectedItems.Count == 0)
				return;
			ListViewItem item = listViewReplaceChars.SelectedItems[0];
			using (ReplaceCharForm form = new ReplaceCharForm())
			{
				if (form.ShowDialog(this, item.SubItems[0].Text, item.SubItems[1].Text) == DialogResult.OK)
				{
					item.SubItems[0].Text = form.OldChar;
					item.SubItems[1].Text = form.NewChar;
				}
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (listViewReplaceChars.SelectedItems.Count > 0)
				listViewReplaceChars.Items.Remove(listViewReplaceChars.SelectedItems[0]);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			_configuration.OutlookEntryId = textBoxFolder.Text;
			_configuration.PhonePrefix = textBoxPhonePrefix.Text;
			// Pairs are flattened in list-view order, so their order in the file follows the rows.
			ArrayList replaceChars = new ArrayList();
			foreach (ListViewItem item in listViewReplaceChars.Items)
			{
				replaceChars.Add(item.SubItems[0].Text);
				replaceChars.Add(item.SubItems[1].Text);
			}
			_configuration.PhoneReplacementChars = replaceChars;
			_configuration.DraderexApplication = textBoxApplication.Text;
			_configuration.DraderexMandant = (int)numericMandant.Value;
			_configuration.DraderexLink = checkBoxLink.Checked;
			// SaveConfig writes every setting, including those the user left unchanged.
			_configuration.SaveConfig();
			Close();
		}
	}
}
