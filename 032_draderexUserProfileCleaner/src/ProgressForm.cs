/*
 * A small fixed dialog with no close box that shows a progress bar and a one-line action label.
 * Callers set MaxProgess first and then call SetProgess for each step, which repaints right away.
 */
using System.Windows.Forms;

namespace draderex.UserProfileCleaner
{
    /// <summary>
    /// Shows the clean action that is running and how many of the selected actions have started.
    /// </summary>
    public class ProgressForm : Form
    {
        private ProgressBar progressBar;
        private Label lblAction;

        public ProgressForm()
        {
            InitializeComponent();
        }

        #region properties

        public int CurrentProgress
        {
            get { return progressBar.Value; }
            // ProgressBar throws ArgumentOutOfRangeException outside Minimum..Maximum (0..100 by
            // default), so with five actions set MaxProgess to 5 before passing values above 100.
            set { progressBar.Value = value; }
        }

        public int MaxProgess
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Shows the action's text (null shows none) and the progress, and paints at once, because
        /// the actions run on the UI thread.
        /// </summary>
        public void SetProgess(string action, int progress)
        {
            lblAction.Text = action;
            CurrentProgress = progress;
            Refresh();
        }

        #endregion

        /// <summary>
        /// AutoEllipsis cuts action texts wider than 336 pixels and ends them with an ellipsis.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblAction = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(336, 23);
            this.progressBar.TabIndex = 0;
            // 
            // lblAction
            // 
            this.lblAction.AutoEllipsis = true;
            this.lblAction.Location = new System.Drawing.Point(12, 43);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(336, 13);
            this.lblAction.TabIndex = 1;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 68);
            this.ControlBox = false;
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
