/*
 * A modal Windows Forms dialog lets the user pick one key from a list of key/caption pairs, with
 * an optional checkbox. The two public entry points split a delimited item string, build a new
 * dialog instance, show it modally over PlugIn.MdiParentForm, and pack a status code, the chosen
 * key and, in the checkbox variant, the checkbox state into a string array passed through
 * ConnectorResult. Inside the dialog, _allowEmptySelection and the list's selection together
 * decide whether OK is enabled, and the double-click shortcut respects that same state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using draderex.Menu.Core.Foundation;
using System.Windows.Forms;

namespace DalreRel.Tools.ProFile.Connector
{
  /// <summary>
  /// Shows the dialog to select a document type
  /// </summary>
  public class DocumentTypeSelectionDialog : Form
  {
    #region Class 'ListBoxItem' (intern)

    /// <summary>
    /// Holds one list entry: the key returned to the caller and the caption the ListBox shows
    /// through ToString.
    /// </summary>
    private class ListBoxItem
    {
      private string _caption;

      internal string Key { get; private set; }

      internal ListBoxItem(string key, string caption)
      {
        Key = key;
        _caption = caption;
      }

      //-----------------------------------
      public override string ToString()
      {
        // Only a null caption falls back to the key; an empty caption is kept and shows as a blank
        // row.
        return _caption ?? Key;
      }
    }

    #endregion

    private System.Windows.Forms.Label lblMessage;
    private System.Windows.Forms.ListBox lstbxSelection;
    private System.Windows.Forms.CheckBox chckbxCheckedState;
    private System.Windows.Forms.Button bttnOk;
    private System.Windows.Forms.Button bttnCancel;

    /// <summary>
    /// When false, OK stays disabled until an entry is selected; read by the SelectedIndexChanged
    /// handler.
    /// </summary>
    private bool _allowEmptySelection;

    #region MD-Interfacefunctions

    /// <summary>
    /// Wird von MD aufgerufen um den Auswahl-Dialog im MD anzuzeigen
    /// </summary>
    /// <param name="caption">Dialog caption</param>
    /// <param name="message">Message</param>
    /// <param name="captionOk">caption ok button</param>
    /// <param name="captionCancel">caption cancel button</param>
    /// <param name="items">
    /// list containing an arbitirary number of key/value pairs;
    /// key and value are both strings;
    /// keys and values are interleaved
    /// </param>
    /// <param name="selectedItem">selected key</param>
    /// <param name="allowEmptySelection">Is empty selaction possible (otherwise Ok-Button is disabled without selection)</param>
    /// <returns>Rückgabe enthält result code (0=OK; 1=abgebrochen), ausgewählter Schlüssel</returns>
    public string[] ShowSelectionDialog(string caption, string message, string captionOk, string captionCancel, 
      string items, string selectedItem, bool allowEmptySelection)
    {
      try
      {
        string[] theItems;
        if (!string.IsNullOrEmpty(items))
        {
          // StringSplitOptions.None keeps empty entries so keys and captions stay at alternating
          // positions, e.g. "A@_@Alpha@_@B@_@Beta" gives four entries, two pairs.
          theItems = items.Split(new string[] { "@_@" }, StringSplitOptions.None);
        }
        else
        {
          theItems = new string[] { };
        }

        DocumentTypeSelectionDialog dlg = new DocumentTypeSelectionDialog(caption, message, captionOk, captionCancel, 
          theItems, selectedItem, allowEmptySelection, null, false);

        DialogResult result = dlg.ShowDialog(PlugIn.MdiParentForm);
        string[] theResult = new string[2];
        if (result == DialogResult.OK)
        {
          theResult[0] = "0";
          // Can be null when empty selection was allowed and nothing was picked.
          theResult[1] = dlg.SelectedValue;
        }
        else
        {
          theResult[0] = "1";
          theResult[1] = null;
        }

        var returnParams = new ConnectorResult(theResult);
        return returnParams.Value;
      }
      catch (Exception ex)
      {
        // Errors in setup or display, including the ArgumentException for an odd item count, come
        // back through ConnectorResult instead of propagating to the caller.
        var returnParams = new ConnectorResult(ex);
        return returnParams.Value;
      }
    }

    /// <summary>
    /// Wird von MD aufgerufen um den Auswahl-Dialog im MD anzuzeigen
    /// </summary>
    /// <param name="caption">Dialog caption</param>
    /// <param name="message">Message</param>
    /// <param name="captionOk">caption ok button</param>
    /// <param name="captionCancel">caption cancel button</param>
    /// <param name="items">
    /// list containing an arbitirary number of key/value pairs;
    /// key and value are both strings;
    /// keys and values are interleaved
    /// </param>
    /// <param name="selectedItem">selected key</param>
    /// <param name="allowEmptySelection">Is empty selaction possible (otherwise Ok-Button is disabled without selection)</param>
    /// <param name="captionCheckBox">Checkbox caption</param>
    /// <param name="checkedState">Checkbox-state</param>
    /// <returns>Rückgabe enthält result code (0=OK; 1=abgebrochen), ausgewählter Schlüssel, Checkstate</returns>
    public string[] ShowSelectionDialogWithCheck(string caption, 
      string message, string captionOk, string captionCancel, string items, string selectedItem, 
      bool allowEmptySelection, string captionCheckBox, bool checkedState)
    {
      try
      {
        string[] theItems;
        if (!string.IsNullOrEmpty(items))
        {
          theItems = items.Split(new string[] { "@_@" }, StringSplitOptions.None);
        }
        else
        {
          theItems = new string[] { };
        }

        DocumentTypeSelectionDialog dlg = new DocumentTypeSelectionDialog(caption, message, captionOk,
          captionCancel, theItems, selectedItem, allowEmptySelection, captionCheckBox, checkedState);

        DialogResult result = dlg.ShowDialog(PlugIn.MdiParentForm);

        string[] theResult = new string[3];
        if (result == DialogResult.OK)
        {
          theResult[0] = "0";
          theResult[1] = dlg.SelectedValue;
          theResult[2] = dlg.CheckedState ? "1" : "0";
        }
        else
        {
          theResult[0] = "1";
          theResult[1] = null;
          // The checkbox state is returned even on cancel, so the third slot is filled in both
          // branches.
          theResult[2] = dlg.CheckedState ? "1" : "0";
        }

        var returnParams = new ConnectorResult(theResult);
        return returnParams.Value;
      }
      catch (Exception ex)
      {
        var returnParams = new ConnectorResult(ex);
        return returnParams.Value;
      }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Default Constructor
    /// </summary>
    public DocumentTypeSelectionDialog()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public DocumentTypeSelectionDialog(string caption, 
      string message, string captionOk, string captionCancel, string[] items, string selectedItem, 
      bool allowEmptySelection, string captionCheckBox, bool checkedState)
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

      // Items must come in key/caption pairs; an odd count cannot be paired and is rejected before
      // any entry is added.
      if (items.Length % 2 != 0)
      {
        throw new ArgumentException("items");
      }
      // Even indices are keys and the following odd index is the caption, e.g.
      // ["A","Alpha","B","Beta"] gives two rows.
      for (int i = 0; i < items.Length; i += 2)
      {
        var item = new ListBoxItem(items[i], items[i + 1]);
        lstbxSelection.Items.Add(item);
        // Compared by key, not caption; if a key appears twice, the last match ends up selected
        // because each match overwrites the selection.
        if (items[i] == selectedItem)
        {
          lstbxSelection.SelectedItem = item;
        }
      }

      chckbxCheckedState.Checked = checkedState;

      if (string.IsNullOrEmpty(captionCheckBox))
      {
        chckbxCheckedState.Text = null;
        chckbxCheckedState.Visible = false;
        // Without a checkbox caption the checkbox is hidden and the list grows by 29 pixels into
        // the space it would have used.
        lstbxSelection.Height += (31 - 2);
      }
      else
      {
        chckbxCheckedState.Text = captionCheckBox;
        chckbxCheckedState.Visible = true;
      }

      _allowEmptySelection = allowEmptySelection;
      // Setting SelectedItem above may already fire SelectedIndexChanged while
      // _allowEmptySelection is still false, so this call recomputes the OK state after the flag
      // is set; it also covers the case where nothing was selected and no event fired.
      lstbxSelection_SelectedIndexChanged(this, new EventArgs());
    }

    #endregion

    #region public members

    //--------------------------------------------
    public string SelectedValue
    {
      get
      {
        // Null when nothing is selected; otherwise the key of the chosen ListBoxItem, not its
        // caption.
        var item = lstbxSelection.SelectedItem as ListBoxItem;
        return item == null ? null : item.Key;
      }
    }

    //--------------------------------------------
    public bool CheckedState
    {
      get
      {
        return chckbxCheckedState.Checked;
      }
    }

    #endregion

    #region Component Designer generated code
    
    /// <summary>
    /// Init component
    /// </summary>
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
      this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblMessage.Location = new System.Drawing.Point(12, 9);
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size(379, 13);
      this.lblMessage.TabIndex = 0;
      this.lblMessage.Text = "Please select document type";
      // 
      // lstbxSelection
      // 
      this.lstbxSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
      this.chckbxCheckedState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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

    #endregion
    
    #region Event handling

    private void bttnOk_Click(object sender, EventArgs e)
    {
      // The OK button has no DialogResult in the designer code, so the handler sets it before
      // closing; ShowDialog then returns OK.
      DialogResult = DialogResult.OK;
      Close();
    }

    //-------------------------
    private void bttnCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    //--------------------------------------------------------
    private void lstbxSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
      // OK is enabled when an empty selection is allowed or some entry is selected.
      bttnOk.Enabled = _allowEmptySelection || lstbxSelection.SelectedItem != null;
    }

    //--------------------------------------------------------
    private void lstbxSelection_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // Only a left double-click while OK is enabled accepts the dialog, so double-clicking cannot
      // bypass the empty-selection rule.
      if (e.Button == MouseButtons.Left && bttnOk.Enabled)
      {
        bttnOk_Click(bttnOk, new EventArgs());
      }
    }

    #endregion

  }
}
