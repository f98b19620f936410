/*
 * Shows an options dialog with a tree that lists every ISettingsSupported plug-in reporting
 * UIControlSupported, and shows the selected plug-in's control in the right panel. The constructor
 * orders the plug-ins by merge order, builds their icon list, and enlarges the dialog so the
 * largest control fits. Closing with OK applies every listed plug-in's changes, and any other
 * close discards them. An optional panel name preselects the plug-in whose type name matches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using DalreRel.Win.MenuApp.Resources;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp
{
    public class OptionsDialog : Form
    {

        #region Fields
        /// <summary>
        /// Keyed by merge order times 100 plus a tie-break offset. The SortedList fixes the order
        /// of the tree nodes.
        /// </summary>
        private SortedList<int, SettingsSupportedWrapper> _settingsSupported;
        #endregion

        #region ctor
        public OptionsDialog() : this(null) { }
        public OptionsDialog(string activePanel)
        {
            InitializeComponent();

            //init localized string
            this.Text = Strings.draderex_menu_Options;
            if (DRADEREXSessionProxy.Version < new Version(4, 2, 0, 0))
            {
                this.pictureBoxWarning.Image = MenuApp.Properties.Resources.Warning;
                this.labelWarning.Text = Strings.You_are_currently_running_an_draderex_Backend_which_is_older_then_this_client___Some_settings_may_take_no_effect_or_may_not_work_as_expected_;
            }
            else
            {
                this.pictureBoxWarning.Visible = false;
                this.labelWarning.Visible = false;
            }
            this.buttonOk.Text = Strings.Ok;
            this.buttonCancel.Text = Strings.Cancel;
            this.buttonHelp.Text = Strings.Help;

            // Starts from the panel's designer size and grows to the largest plug-in control
            // below.
            int width = panelChildControl.Width;
            int height = panelChildControl.Height;

            _settingsSupported = new SortedList<int,SettingsSupportedWrapper>();

            this.treeViewSettingsControls.ImageList = new ImageList();
            this.treeViewSettingsControls.ImageList.ImageSize = new Size(16, 16);
            this.treeViewSettingsControls.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.treeViewSettingsControls.ImageList.TransparentColor = Color.Transparent;
            // Index 0 is a blank 16x16 bitmap used by plug-ins without an icon.
            this.treeViewSettingsControls.ImageList.Images.Add("0", new Bitmap(16, 16));


            foreach (ISettingsSupported settingsSupported in PlugIn.GetPlugIns<ISettingsSupported>())
            {
                if (settingsSupported.UIControlSupported)
                {
                    SettingsSupportedWrapper newItem = new SettingsSupportedWrapper(settingsSupported);
                    // For example, two plug-ins with merge order 12 get keys 1200 and 1201, and
                    // one with order 13 gets 1300.
                    int mergeOrder = newItem.SettingsSupported.UIControlMergeOrder * 100;
                    //no duplicat merge orders!
                    while (_settingsSupported.ContainsKey(mergeOrder))
                    {
                        mergeOrder += 1;
                    }
                    _settingsSupported.Add(mergeOrder, newItem);

                    if (settingsSupported.UIControlIcon != null)
                    {
                        // Each image's key is its own index as a string, so the node's ImageIndex
                        // is the new last index.
                        this.treeViewSettingsControls.ImageList.Images.Add(this.treeViewSettingsControls.ImageList.Images.Count.ToString(), settingsSupported.UIControlIcon);
                        newItem.ImageIndex = this.treeViewSettingsControls.ImageList.Images.Count - 1;
                        newItem.SelectedImageIndex = newItem.ImageIndex;
                    }
                    else
                    {
                        newItem.ImageIndex = 0;
                        newItem.SelectedImageIndex = 0;
                    }

                    // Reading SettingsSupportedControl calls UIControl, so every plug-in's control
                    // is created, and possibly reset, while the dialog is built.
                    width = Math.Max(width, newItem.SettingsSupportedControl.Width);
                    height = Math.Max(height, newItem.SettingsSupportedControl.Height);
                }
            }

            // Nodes are added only after sorting, in ascending key order.
            foreach (SettingsSupportedWrapper newItem in _settingsSupported.Values)
            {
                treeViewSettingsControls.Nodes.Add(newItem);
            }

            // For example, a largest control of 400x300 against the 308x275 panel widens the form
            // by 92 and heightens it by 25. The panel is anchored on all sides, so it grows by the
            // same amount.
            this.Width += width - panelChildControl.Width;
            this.Height += height - panelChildControl.Height;

            //Select node
            if (treeViewSettingsControls.Nodes.Count > 0)
            {
                if (!string.IsNullOrEmpty(activePanel))
                {
                    // Matches the plug-in's type name ignoring case, such as
                    // "messagesettingscontrol". With no match, the node stays null and the
                    // fallback below selects the first node.
                    treeViewSettingsControls.SelectedNode = treeViewSettingsControls.Nodes.OfType<SettingsSupportedWrapper>().FirstOrDefault(node => string.Equals(node.SettingsSupported.GetType().Name, activePanel, StringComparison.InvariantCultureIgnoreCase));
                }
                if (treeViewSettingsControls.SelectedNode == null)
                {
                    treeViewSettingsControls.SelectedNode = treeViewSettingsControls.Nodes[0];
                }
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Only OK sets the result explicitly. Cancel gets DialogResult.Cancel from the designer.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            MdiParentForm.BrowserNavigate("amshelp://contents", BrowserNavigateFlag.navProtocolDraderex);
        }

        /// <summary>
        /// Applying or discarding happens here, so closing by the title bar or Escape also counts
        /// as discard, because any result other than OK discards.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                foreach (SettingsSupportedWrapper node in _settingsSupported.Values)
                {
                    node.SettingsSupported.ApplyUIChanges();
                }
            }
            else
            {
                foreach (SettingsSupportedWrapper node in _settingsSupported.Values)
                {
                    node.SettingsSupported.DiscardUIChanges();
                }
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Clear removes the previous control without disposing it. The wrapper caches it, so
        /// returning to a node shows the same instance with its edits.
        /// </summary>
        private void treeViewSettingsControls_AfterSelect(object sender, TreeViewEventArgs e)
        {
            panelChildControl.Controls.Clear();
            if (this.treeViewSettingsControls.SelectedNode != null)
            {
                Control control = ((SettingsSupportedWrapper)treeViewSettingsControls.SelectedNode).SettingsSupportedControl;

                control.Size = panelChildControl.Size;
                panelChildControl.Controls.Add(control);
            }
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated Methods
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsDialog));
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.panelChildControl = new Panel();
            this.treeViewSettingsControls = new TreeView();
            this.pictureBoxWarning = new PictureBox();
            this.labelWarning = new Label();
            this.buttonHelp = new Button();
            ((ISupportInitialize)this.pictureBoxWarning).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new Point(269, 294);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "&Ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(350, 294);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panelChildControl
            // 
            this.panelChildControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelChildControl.BackColor = SystemColors.Control;
            this.panelChildControl.Location = new Point(198, 13);
            this.panelChildControl.Name = "panelChildControl";
            this.panelChildControl.Size = new Size(308, 275);
            this.panelChildControl.TabIndex = 1;
            // 
            // treeViewSettingsControls
            // 
            this.treeViewSettingsControls.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.treeViewSettingsControls.FullRowSelect = true;
            this.treeViewSettingsControls.HideSelection = false;
            this.treeViewSettingsControls.Location = new Point(13, 13);
            this.treeViewSettingsControls.Name = "treeViewSettingsControls";
            this.treeViewSettingsControls.ShowLines = false;
            this.treeViewSettingsControls.ShowPlusMinus = false;
            this.treeViewSettingsControls.ShowRootLines = false;
            this.treeViewSettingsControls.Size = new Size(179, 275);
            this.treeViewSettingsControls.TabIndex = 0;
            this.treeViewSettingsControls.AfterSelect += new TreeViewEventHandler(this.treeViewSettingsControls_AfterSelect);
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pictureBoxWarning.Location = new Point(13, 291);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new Size(16, 16);
            this.pictureBoxWarning.TabIndex = 4;
            this.pictureBoxWarning.TabStop = false;
            // 
            // labelWarning
            // 
            this.labelWarning.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelWarning.Location = new Point(35, 291);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new Size(228, 29);
            this.labelWarning.TabIndex = 5;
            this.labelWarning.Text = "You are currently running an draderex.Backend which is older then this client.\r\nSome settings may take no effect or may not work as expected.";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonHelp.Location = new Point(431, 294);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new Size(75, 23);
            this.buttonHelp.TabIndex = 4;
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
            // 
            // OptionsDialog
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(518, 329);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.treeViewSettingsControls);
            this.Controls.Add(this.panelChildControl);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "draderex.Client Options";
            ((ISupportInitialize)this.pictureBoxWarning).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// A tree node that wraps a plug-in and caches the control it supplies.
        /// </summary>
        private class SettingsSupportedWrapper : TreeNode
        {
            private ISettingsSupported _settingsSupported;

            private Control _settingsSupportedControl;

            internal ISettingsSupported SettingsSupported
            {
                get
                {
                    return _settingsSupported;
                }
                // Assigning a plug-in drops the cached control, so the next read fetches the new
                // plug-in's UIControl.
                set
                {
                    _settingsSupportedControl = null;
                    _settingsSupported = value;
                }
            }

            internal Control SettingsSupportedControl
            {
                get
                {
                    // The control is fetched lazily, once per assigned plug-in. If UIControl
                    // returns null, it is asked again on the next read.
                    if (_settingsSupportedControl == null && _settingsSupported != null)
                    {
                        _settingsSupportedControl = _settingsSupported.UIControl;
                    }
                    return _settingsSupportedControl;
                }
            }

            internal SettingsSupportedWrapper(ISettingsSupported settingsSupported)
            {
                SettingsSupported = settingsSupported;
                Text = settingsSupported.UIControlCaption;
            }

            /// <summary>
            /// Returns the plug-in's caption, or null when no plug-in is set.
            /// </summary>
            public override string ToString()
            {
                if (SettingsSupported != null)
                {
                    return SettingsSupported.UIControlCaption;
                }
                return null;
            }
        }
        #endregion
        #region Designer generated Fields
        private IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private Panel panelChildControl;
        private TreeView treeViewSettingsControls;
        private PictureBox pictureBoxWarning;
        private Label labelWarning;
        private Button buttonHelp;
        #endregion
    }
}
