using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using System.Xml.Serialization;

using syneNor.Win32.Interop.ExceptionHandling;

using DalreRel.Tools.Network;

using TelraTix.OpenNet;

namespace DalvaFen
{
    /// <summary>
    /// Progress dialog that refuses to close until Next has brought the bar to its maximum.
    /// </summary>
    public class ProgressForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gets or sets a value which defines whether the form can be closed or not.
        /// </summary>
        public bool CanClose;

        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.ProgressBar progressBar;
        public System.Windows.Forms.Label labelMessage;

        public ProgressForm(int maxValue)
        {
            //
            // Windows Form-Designer-Unterstützung
            //
            InitializeComponent();

            // init member of ProgressForm
            labelMessage.Text = Properties.Strings.Detecting_information___;
            setMaxProgress(maxValue);
            // Closing stays blocked until Next runs at the maximum; with maxValue 0 the first Next
            // call already unlocks it.
            CanClose = false;


        }


        /// <summary>
        /// Performs the next step in detection, i.e. it increments the value of the progress bar and
        /// sets the label text to the value given in the parameter detectorName.
        /// </summary>
        /// <param name="detectorName"></param>
        public void Next(string detectorName = "")
        {
            // Setting Value above Maximum throws, so extra calls keep the bar full and only change
            // the label.
            if (progressBar.Value != progressBar.Maximum)
                progressBar.Value++;
            // set message
            labelMessage.Text = detectorName + " ...";

            // Pumps pending messages so the bar and label repaint while the caller keeps the UI
            // thread busy. A close request handled here on the last step is still cancelled, since
            // CanClose changes only afterwards.
            Application.DoEvents();

            // set the member
            CanClose = (progressBar.Value == progressBar.Maximum);
        }

        /// <summary>
        /// Abort closing the form if not completed, i.e. if progressBar.Value is not equal to progressBar.Maximum.
        /// This will prevent the user of the forcefully closing the form thus not getting any results back.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressForm_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            e.Cancel = !CanClose;
        }


        public void setMaxProgress(int maxValue) 
        {
            // Negative values throw; a maximum below the current value lowers the value to it.
            progressBar.Maximum = maxValue;
        }

        /// <summary>
        /// Der trotz Verwendung im Designer notwendige Bereinigungscode.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region "Vom Windows Form-Designer generierter Code"

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
            progressBar = new System.Windows.Forms.ProgressBar();
            labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            progressBar.Location = new System.Drawing.Point(13, 13);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(279, 23);
            progressBar.TabIndex = 0;
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Location = new System.Drawing.Point(13, 43);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new System.Drawing.Size(116, 13);
            labelMessage.TabIndex = 1;
            labelMessage.Text = "Detecting information...";
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 70);
            this.Controls.Add(labelMessage);
            this.Controls.Add(progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "draderex.VersionDetector"; /* (Do not localize) */
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }



    /// <summary>
    /// Tree node carrying either list view items or a data string; each constructor sets one and
    /// leaves the other null.
    /// </summary>
    public class TreeNodeEx : TreeNode
    {
        public System.Windows.Forms.ListViewItem[] ListViewItems;
        public string Data;

        public TreeNodeEx(string text, System.Windows.Forms.ListViewItem[] listViewItems)
            : base(text)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, string data)
            : base(text)
        {
            Data = data;
        }
        /// <summary>
        /// The same index serves as normal and selected image, so the icon stays the same on
        /// selection.
        /// </summary>
        public TreeNodeEx(string text, int imageIndex, System.Windows.Forms.ListViewItem[] listViewItems)
            : base(text, imageIndex, imageIndex)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, int imageIndex, string data)
            : base(text, imageIndex, imageIndex)
        {
            Data = data;
        }

        public TreeNodeEx(string text, System.Windows.Forms.ListViewItem[] listViewItems, TreeNode[] childNodes)
            : base(text, childNodes)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, string data, TreeNode[] childNodes)
            : base(text, childNodes)
        {
            Data = data;
        }
        public TreeNodeEx(string text, int imageIndex, System.Windows.Forms.ListViewItem[] listViewItems, TreeNode[] childNodes)
            : base(text, imageIndex, imageIndex, childNodes)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, int imageIndex, string data, TreeNode[] childNodes)
            : base(text, imageIndex, imageIndex, childNodes)
        {
            Data = data;
        }
    }  
}
