/*
 * A small dialog with a progress bar and message label that a long job advances step by step. Next
 * and SetMessage may be called from any thread: off the UI thread they post the work with
 * BeginInvoke and return at once; on it they run directly and then pump messages with
 * Application.DoEvents so the form repaints. When the bar reaches Maximum the form marks itself
 * completed and raises Completed, and only then, or once AllowClose is set, does OnClosing let it
 * close.
 */
using System;
using System.Windows.Forms;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Shows progress details in a simple form with a message and a progress bar.
    /// </summary>
    public class ProgressForm : Form
    {
        #region Member variables
        private bool _allowClose;
        private bool _completed;
        private System.ComponentModel.IContainer components;
        public ProgressBar progressBar;
        public Label labelMessage;
        #endregion

        #region ctor/dtor
        /// <summary>
        /// A null title falls back to Application.ProductName; IsCompleted starts false, so the
        /// form refuses to close until the bar fills or AllowClose is set.
        /// </summary>
        public ProgressForm(System.Drawing.Icon icon, string title, string message, int maxValue, FormStartPosition startPos)
        {
            InitializeComponent();

            Icon = icon;
            Text = title ?? Application.ProductName;
            Maximum = maxValue;
            Message = message;
            StartPosition = startPos;

            IsCompleted = false;
        }
        #endregion

        #region Properties
        public bool AllowClose
        {
            // Completion implies permission to close, so after the bar fills, setting AllowClose
            // to false no longer keeps the form open.
            get { return _allowClose || IsCompleted; }
            set { _allowClose = value; }
        }

        public bool IsCompleted
        {
            get { return _completed; }
            protected set { _completed = value; }
        }

        public int Maximum
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        public string Message
        {
            get { return labelMessage.Text; }
            protected set { labelMessage.Text = value; }
        }

        public int Value
        {
            get { return progressBar.Value; }
            set { progressBar.Value = value; }
        }

        public event EventHandler Completed;
        #endregion

        #region Methods
        public void Next()
        {
            if (InvokeRequired)
            {
                // Posted asynchronously, so the step may not have happened yet when this returns,
                // and the DoEvents below is skipped on this path.
                BeginInvoke(new InternalNextDelegate(InternalNext));
                return;
            }
            InternalNext();

            Application.DoEvents();
        }

        public void Next(string message)
        {
            if (InvokeRequired)
            {
                // The lambda is cast to the one-string delegate so BeginInvoke can pass message as
                // its argument; step and message update then run together on the UI thread.
                BeginInvoke(new InternalSetMessageDelegate((innerMessage) => {
                    InternalNext();
                    InternalSetMessage(innerMessage);
                }), message);
                return;
            }

            InternalNext();
            InternalSetMessage(message);

            Application.DoEvents();
        }

        public void SetMessage(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InternalSetMessageDelegate(InternalSetMessage), message);
                return;
            }
            InternalSetMessage(message);

            Application.DoEvents();
        }

        protected virtual void InternalNext()
        {
            // Example: with Maximum 3, the third call lifts Value to 3, sets IsCompleted and
            // raises Completed; a fourth call would push Value past Maximum, which ProgressBar
            // rejects with an exception.
            progressBar.Value++;
            if (progressBar.Value >= progressBar.Maximum)
            {
                IsCompleted = true;
                if (Completed != null)
                {
                    Completed(this, EventArgs.Empty);
                }
            }
        }

        protected virtual void InternalSetMessage(string message)
        {
            Message = message;
        }
        #endregion

        #region Methods overrides
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // do not allow to close until allowed
            if (!AllowClose)
            {
                // Cancelling here keeps the form open against any close request until AllowClose
                // is true.
                e.Cancel = true;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(13, 13);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(279, 23);
            this.progressBar.TabIndex = 0;
            // 
            // labelMessage
            // 
            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(13, 43);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(116, 13);
            this.labelMessage.TabIndex = 1;
            this.labelMessage.Text = "Detecting information...";
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 70);
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DalvaFen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Named delegate types give BeginInvoke a concrete Delegate to marshal; lambdas and method
        /// groups cannot be passed to it untyped.
        /// </summary>
        private delegate void InternalNextDelegate();
        private delegate void InternalSetMessageDelegate(string message);

        #endregion
    }
}
