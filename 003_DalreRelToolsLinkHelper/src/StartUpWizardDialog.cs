/*
 * Shows a dialog listing the backends of a Configuration that need attention, and lets the user
 * remove them or flip their ignore-errors flag. A backend needs attention if it was not found,
 * took longer than five seconds to detect, or uses an encoding other than the system default.
 * Changes are held in two private collections while the dialog is open. They reach the
 * Configuration only through _ApplyChanges, when OK or Save is clicked; Cancel leaves it
 * untouched. Each selection change, removal and toggle re-runs _UpdateButtons, so Remove needs at
 * least one selected row and Ignore exactly one.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;

using DalreRel.Tools.LinkHelper.Properties;

namespace DalreRel.Tools.LinkHelper
{
    public sealed class StartUpWizardDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// The configuration supplied by the caller; it is read to fill the list and changed in
        /// place only on confirm.
        /// </summary>
        private Configuration _configuration;

        /// <summary>
        /// Backends staged for removal, handed to Configuration.Remove as one array when the dialog
        /// is confirmed.
        /// </summary>
        private List<Backend> _removedBackends;
        /// <summary>
        /// Staged ignore flag per backend, holding the value to write rather than a toggle count; a
        /// backend has no entry until it is first toggled.
        /// </summary>
        private Dictionary<Backend, bool> _ignoredBackends;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView listViewSystems;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonIgnore;
        private System.Windows.Forms.Button buttonOK;

        /// <summary>
        /// The interactive flag picks which of the two confirm buttons is shown; both buttons run
        /// the same apply-and-close steps.
        /// </summary>
        public StartUpWizardDialog(Configuration configuration, bool interactive)
        {
            _configuration = configuration;
            _removedBackends = new List<Backend>();
            _ignoredBackends = new Dictionary<Backend, bool>();
            InitializeComponent();
            this.Icon = DalreRel.Tools.LinkHelper.Properties.Resources.DRADEREX;
            this.Text = DalreRel.Tools.LinkHelper.Properties.Resources.draderex___Start_CleanUp_Wizard;
            this.labelTitle.Text = DalreRel.Tools.LinkHelper.Properties.Resources.StartUpWizardTitle;
            this.buttonCancel.Text = DalreRel.Tools.LinkHelper.Properties.Resources.Cancel;
            this.buttonIgnore.Text = DalreRel.Tools.LinkHelper.Properties.Resources.Ignore;
            this.buttonOK.Text = DalreRel.Tools.LinkHelper.Properties.Resources.OK;
            this.buttonRemove.Text = DalreRel.Tools.LinkHelper.Properties.Resources.Remove;
            this.buttonSave.Text = DalreRel.Tools.LinkHelper.Properties.Resources.SaveBttn;
            // buttonOK and buttonSave sit at the same location, so only the visible one is made
            // the accept button and Enter never triggers a hidden button.
            this.AcceptButton = interactive ? (IButtonControl)buttonOK : (IButtonControl)buttonSave;
            this.buttonOK.Visible = interactive;
            this.buttonSave.Visible = !interactive;
            this.listViewSystems.View = System.Windows.Forms.View.Details;
            this.listViewSystems.Columns.Add(DalreRel.Tools.LinkHelper.Properties.Resources.System, 200, System.Windows.Forms.HorizontalAlignment.Left);
            this.listViewSystems.Columns.Add(DalreRel.Tools.LinkHelper.Properties.Resources.Ignored, 60, System.Windows.Forms.HorizontalAlignment.Left);
            // Width -2 is the ListView convention that sizes this last column to its header and
            // stretches it over the remaining width.
            this.listViewSystems.Columns.Add(DalreRel.Tools.LinkHelper.Properties.Resources.Problem, -2, System.Windows.Forms.HorizontalAlignment.Left);

            foreach (Backend backend in configuration.Backends)
            {
                // Any one of the three conditions lists the backend, so a backend that was found
                // but took 7 seconds to detect still appears.
                if (backend.State == BackendState.NotFound
                    || backend.DetectionTime > new TimeSpan(0, 0, 5)
                    || (backend.Encoding != null && backend.Encoding != Encoding.Default))
                {
                    string sName;
                    // When name and path match ignoring case, the path is shown once; otherwise
                    // the row reads "Name (Path)".
                    if (!string.Equals(backend.Name, backend.BinPath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sName = string.Format("{0} ({1})", backend.Name, backend.BinPath);
                    }
                    else
                    {
                        sName = backend.BinPath;
                    }
                    string sProblem = string.Empty;
                    string sIgnored = backend.IgnoreErrors ? DalreRel.Tools.LinkHelper.Properties.Resources.yes : DalreRel.Tools.LinkHelper.Properties.Resources.no;
                    // Only one problem is shown per row, with slow detection taking precedence
                    // over encoding and encoding over not-found, so a missing backend that was
                    // also slow is reported as slow.
                    if (backend.DetectionTime > new TimeSpan(0, 0, 5))
                    {
                        // Only the hours, minutes and seconds parts are passed to the format, so
                        // days and fractions of a second do not appear.
                        sProblem = string.Format(DalreRel.Tools.LinkHelper.Properties.Resources.Slow__Detection_time___0_00___1_00___2_00__, backend.DetectionTime.Hours, backend.DetectionTime.Minutes, backend.DetectionTime.Seconds);
                    }
                    else
                    {
                        if ((backend.Encoding != null && backend.Encoding != Encoding.Default))
                        {
                            sProblem = string.Format(DalreRel.Tools.LinkHelper.Properties.Resources.Wrong_text_encoding_in_mandant_ini___0____Change_to_ANSI_, backend.Encoding.EncodingName);
                        }
                        else
                        {
                            sProblem = string.Format(DalreRel.Tools.LinkHelper.Properties.Resources.Not_found__Last_access___0_d____1__errors_, backend.LastDetected, backend.DetectionErrors);
                        }
                    }
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(new string[] { sName, sIgnored, sProblem });
                    // The Tag carries the Backend so the Remove and Ignore handlers can map a row
                    // back to its configuration entry.
                    item.Tag = backend;
                    this.listViewSystems.Items.Add(item);
                }
            }
            _UpdateButtons();
        }

        private void listViewSystems_SelectedIndexChanged(object sender, EventArgs e)
        {
            _UpdateButtons();
        }

        private void _UpdateButtons()
        {
            this.buttonRemove.Enabled = (this.listViewSystems.SelectedItems != null) && (this.listViewSystems.SelectedItems.Count > 0);
            this.buttonIgnore.Enabled = (this.listViewSystems.SelectedItems != null) && (this.listViewSystems.SelectedItems.Count == 1);
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if ((null != this.listViewSystems.SelectedItems) && (this.listViewSystems.SelectedItems.Count > 0))
            {
                // Rows are collected first and removed afterwards, because removing them while
                // enumerating SelectedItems would change the collection being iterated.
                List<ListViewItem> items = new List<ListViewItem>();

                foreach (ListViewItem item in this.listViewSystems.SelectedItems)
                {
                    Backend backend = item.Tag as Backend;
                    if (null != backend)
                    {
                        _removedBackends.Add(backend);
                        // Any staged ignore flag is dropped, so _ApplyChanges does not write a
                        // flag to a backend that is being removed.
                        if (_ignoredBackends.ContainsKey(backend))
                        {
                            _ignoredBackends.Remove(backend);
                        }
                    }
                    items.Add(item);
                }

                foreach (ListViewItem item in items)
                {
                    this.listViewSystems.Items.Remove(item);
                }
            }
            _UpdateButtons();
        }

        private void buttonIgnore_Click(object sender, EventArgs e)
        {
            if ((null != this.listViewSystems.SelectedItems) && (this.listViewSystems.SelectedItems.Count == 1))
            {
                ListViewItem item = this.listViewSystems.SelectedItems[0];
                {
                    Backend backend = item.Tag as Backend;
                    // The first click stores the inverse of the backend's current IgnoreErrors,
                    // and later clicks flip the staged value; for example, false becomes "yes" and
                    // then "no" again. The entry stays even once it matches the original value.
                    if (_ignoredBackends.ContainsKey(backend))
                    {
                        _ignoredBackends[backend] = !_ignoredBackends[backend];
                    }
                    else
                    {
                        _ignoredBackends.Add(backend, !backend.IgnoreErrors);
                    }

                    // SubItems[1] is the Ignored column added in the constructor.
                    item.SubItems[1].Text = _ignoredBackends[backend] ? DalreRel.Tools.LinkHelper.Properties.Resources.yes : DalreRel.Tools.LinkHelper.Properties.Resources.no;
                }
            }
            _UpdateButtons();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            _ApplyChanges();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            _ApplyChanges();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Removals are applied before ignore flags. The configuration is marked dirty if anything
        /// was staged, including ignore entries toggled back to their original value.
        /// </summary>
        private void _ApplyChanges()
        {
            bool bModified = false;
            if (0 < _removedBackends.Count)
            {
                _configuration.Remove(_removedBackends.ToArray());
                bModified = true;
            }

            foreach (Backend backend in _ignoredBackends.Keys)
            {
                backend.IgnoreErrors = _ignoredBackends[backend];
                bModified = true;
            }

            if (bModified)
            {
                _configuration.MakeDirty();
            }
        }

        /// <summary>
        /// The staged collections are simply discarded, so nothing is written back.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// This handler is wired to the form, the list and several buttons, so the shortcuts work
        /// whichever of them has focus. Ctrl+A switches on multi-select and selects every row.
        /// </summary>
        private void StartUpWizardDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.A) && e.Control)
            {
                this.listViewSystems.MultiSelect = true;
                foreach (ListViewItem item in this.listViewSystems.Items)
                {
                    item.Selected = true;
                }
                this.listViewSystems.Focus();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // Delete runs the Remove handler directly, so the same selection checks apply and
                // an empty selection does nothing.
                buttonRemove_Click(this.buttonRemove, new EventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container along with the form.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartUpWizardDialog));
            this.listViewSystems = new System.Windows.Forms.ListView();
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonIgnore = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewSystems
            // 
            this.listViewSystems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewSystems.HideSelection = false;
            this.listViewSystems.Location = new System.Drawing.Point(12, 58);
            this.listViewSystems.Name = "listViewSystems";
            this.listViewSystems.Size = new System.Drawing.Size(608, 307);
            this.listViewSystems.TabIndex = 1;
            this.listViewSystems.UseCompatibleStateImageBehavior = false;
            this.listViewSystems.SelectedIndexChanged += new System.EventHandler(this.listViewSystems_SelectedIndexChanged);
            this.listViewSystems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StartUpWizardDialog_KeyDown);
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTitle.Location = new System.Drawing.Point(13, 13);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(607, 42);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = resources.GetString("labelTitle.Text");
            // 
            // buttonRemove
            // 
            this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRemove.Location = new System.Drawing.Point(12, 371);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            this.buttonRemove.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StartUpWizardDialog_KeyDown);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Location = new System.Drawing.Point(464, 411);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 5;
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(545, 411);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            this.buttonCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StartUpWizardDialog_KeyDown);
            // 
            // buttonIgnore
            // 
            this.buttonIgnore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonIgnore.Location = new System.Drawing.Point(93, 371);
            this.buttonIgnore.Name = "buttonIgnore";
            this.buttonIgnore.Size = new System.Drawing.Size(75, 23);
            this.buttonIgnore.TabIndex = 3;
            this.buttonIgnore.Text = "Ignore";
            this.buttonIgnore.UseVisualStyleBackColor = true;
            this.buttonIgnore.Click += new System.EventHandler(this.buttonIgnore_Click);
            this.buttonIgnore.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StartUpWizardDialog_KeyDown);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(464, 411);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            this.buttonOK.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StartUpWizardDialog_KeyDown);
            // 
            // StartUpWizardDialog
            // 
            this.AcceptButton = this.buttonSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(632, 446);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonIgnore);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.listViewSystems);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "StartUpWizardDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "draderex - Start CleanUp-Wizard";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StartUpWizardDialog_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
