/*
 * Shows a group box with two radio buttons that choose whether sub-trees are expanded or
 * collapsed, and exposes that choice as the ExpandAllNodes flag. The constructor lays out the
 * controls first and then swaps the designer captions for resource strings.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.PlugIns.Properties;

namespace DalreRel.Win.MenuApp.InfoPane
{
    public class InfoPaneSettingsControl : UserControl
    {
        #region Fields

        private IContainer components;
        private GroupBox groupBoxInfoWindow;
        private RadioButton radioButtonCollapseAll;
        private RadioButton radioButtonExpandAll;

        #endregion

        #region Constructors

        public InfoPaneSettingsControl()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so these resource captions replace the hard-coded
            // designer text.
            groupBoxInfoWindow.Text = Resources.Info_Window;
            radioButtonExpandAll.Text = Resources.Expand_all_sub_trees;
            radioButtonCollapseAll.Text = Resources.Collapse_all_sub_trees;
        }

        #endregion

        #region Properties

        public bool ExpandAllNodes
        {
            get
            {
                return this.radioButtonExpandAll.Checked;
            }
            set
            {
                this.radioButtonExpandAll.Checked = value;
                // Both buttons are set because clearing only the expand button would leave neither
                // option checked.
                this.radioButtonCollapseAll.Checked = !value;
            }
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.groupBoxInfoWindow = new System.Windows.Forms.GroupBox();
            this.radioButtonExpandAll = new System.Windows.Forms.RadioButton();
            this.radioButtonCollapseAll = new System.Windows.Forms.RadioButton();
            this.groupBoxInfoWindow.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBoxInfoWindow
            //
            this.groupBoxInfoWindow.Anchor = ((System.Windows.Forms.AnchorStyles)
                                             (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                               | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxInfoWindow.Controls.Add(this.radioButtonCollapseAll);
            this.groupBoxInfoWindow.Controls.Add(this.radioButtonExpandAll);
            this.groupBoxInfoWindow.Location = new System.Drawing.Point(0, 0);
            this.groupBoxInfoWindow.Name = "groupBoxInfoWindow";
            this.groupBoxInfoWindow.Size = new System.Drawing.Size(406, 68);
            this.groupBoxInfoWindow.TabIndex = 0;
            this.groupBoxInfoWindow.TabStop = false;
            this.groupBoxInfoWindow.Text = "Info Shortcut Window";
            //
            // radioButtonExpandAll
            //
            this.radioButtonExpandAll.AutoSize = true;
            this.radioButtonExpandAll.Location = new System.Drawing.Point(7, 20);
            this.radioButtonExpandAll.Name = "radioButtonExpandAll";
            this.radioButtonExpandAll.Size = new System.Drawing.Size(120, 17);
            this.radioButtonExpandAll.TabIndex = 0;
            this.radioButtonExpandAll.TabStop = true;
            this.radioButtonExpandAll.Text = "Expand all sub-trees";
            this.radioButtonExpandAll.UseVisualStyleBackColor = true;
            //
            // radioButtonCollapseAll
            //
            this.radioButtonCollapseAll.AutoSize = true;
            this.radioButtonCollapseAll.Location = new System.Drawing.Point(7, 44);
            this.radioButtonCollapseAll.Name = "radioButtonCollapseAll";
            this.radioButtonCollapseAll.Size = new System.Drawing.Size(124, 17);
            this.radioButtonCollapseAll.TabIndex = 1;
            this.radioButtonCollapseAll.TabStop = true;
            this.radioButtonCollapseAll.Text = "Collapse all sub-trees";
            this.radioButtonCollapseAll.UseVisualStyleBackColor = true;
            //
            // InfoPaneSettingsControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxInfoWindow);
            this.Name = "InfoPaneSettingsControl";
            this.Size = new System.Drawing.Size(407, 68);
            this.groupBoxInfoWindow.ResumeLayout(false);
            this.groupBoxInfoWindow.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
