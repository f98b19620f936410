/*
 * A progress window that runs ManifestDeploymentHost.Install for the given deployment manifest on
 * a BackgroundWorker and reflects the host's events in two progress bars. Loading the form starts
 * the worker, and host events raised off the UI thread are marshalled back with Invoke. Outside
 * debug mode, the install result closes the dialog with OK or Abort. Debug mode is set by a -debug
 * or /debug argument or by the environment variable. In debug mode the form shows a log box and a
 * launcher button and stays open for the user. Cancelling the dialog cancels the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DalreRel.Tools.LinkHelper
{
    public class ManifestDeploymentHostDialog : Form
    {
        /// <summary>
        /// The pattern is unanchored and case-sensitive as written, so it matches "-forcelocalcopy"
        /// or "/forcelocalcopy" anywhere inside an argument.
        /// </summary>
        internal const string _parameter_ManifestDeploymentHostForce_CommandLine = @"(-|/)forcelocalcopy";

        /// <summary>
        /// Unanchored, so "/debugger" or "x-debug" also match. The constructor adds IgnoreCase, so
        /// "/DEBUG" matches too.
        /// </summary>
        private const string _parameter_ManifestDeploymentHostDebug_CommandLine = @"(-|/)debug";
        /// <summary>
        /// Only the variable's presence is checked; its value is ignored.
        /// </summary>
        private const string _parameter_ManifestDeploymentHostDebug_EnvironmentVariable = "draderex.ManifestDeployment.Debug";

        /// <summary>
        /// Window heights and minimum sizes for the two layouts are measured once from the designer
        /// layout in _CalculateAndSetWindowSize.
        /// </summary>
        private int _windowHeightNormal;
        private int _windowHeightDebug;
        private Size _windowMinSizeNormal;
        private Size _windowMinSizeDebug;

        private IContainer components;
        private BackgroundWorker _backgroundWorkeForManifestDeploymentHost;
        private ProgressBar _downloadManifestsProgressBar;
        private ProgressBar _downloadApplicationProgressBar;
        private Label label1;
        private Label label2;
        private Button _buttonStartDraderexLauncher;
        private RichTextBox _richTextBoxErrorLog;
        private Button _buttonCancel;

        public ManifestDeploymentHostDialog(string deploymentManifestPath)
        {
            InitializeComponent();

            Icon = Properties.Resources.DRADEREX;
            Text = Properties.Resources.draderex___copying_draderex_files_to_local_filesystem;

            // DebugMode must be set before _CalculateAndSetWindowSize, which uses it to pick the
            // layout.
            DebugMode = Environment.GetCommandLineArgs().Any(arg =>
                Regex.Match(arg, _parameter_ManifestDeploymentHostDebug_CommandLine, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Success)
                || Environment.GetEnvironmentVariable(_parameter_ManifestDeploymentHostDebug_EnvironmentVariable) != null;

            // Runs after InitializeComponent because it measures the designer's control positions
            // and sizes.
            _CalculateAndSetWindowSize();

            ManifestDeploymentHost = new ManifestDeploymentHost(deploymentManifestPath);
            // Handlers are attached here, before OnLoad starts the worker, so no host event is
            // raised unobserved.
            ManifestDeploymentHost.GetManifestCompleted += _ManifestDeploymentHost_GetManifestCompleted;
            ManifestDeploymentHost.DownloadProgressChanged += _ManifestDeploymentHost_DownloadProgressChanged;
            ManifestDeploymentHost.DownloadApplicationCompleted += _ManifestDeploymentHost_DownloadApplicationCompleted;

            _backgroundWorkeForManifestDeploymentHost.DoWork += _BackgroundWorkerForManifestDeploymentHost_DoWork;
            _backgroundWorkeForManifestDeploymentHost.RunWorkerCompleted += _BackgroundWorkeForManifestDeploymentHost_RunWorkerCompleted;
        }

        public ManifestDeploymentHost ManifestDeploymentHost { get; private set; }
        public bool DebugMode { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Starting here instead of in the constructor means the form has a window handle,
            // which the Invoke calls in the event handlers need.
            _backgroundWorkeForManifestDeploymentHost.RunWorkerAsync();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // A modal form closed with the Cancel button or the window's close box has
            // DialogResult Cancel, which stops the running install.
            if (DialogResult == DialogResult.Cancel && ManifestDeploymentHost != null)
            {
                ManifestDeploymentHost.Cancel();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_backgroundWorkeForManifestDeploymentHost != null)
                {
                    _backgroundWorkeForManifestDeploymentHost.DoWork -= _BackgroundWorkerForManifestDeploymentHost_DoWork;
                    _backgroundWorkeForManifestDeploymentHost.RunWorkerCompleted -= _BackgroundWorkeForManifestDeploymentHost_RunWorkerCompleted;
                }

                if (ManifestDeploymentHost != null)
                {
                    ManifestDeploymentHost.GetManifestCompleted -= _ManifestDeploymentHost_GetManifestCompleted;
                    ManifestDeploymentHost.DownloadProgressChanged -= _ManifestDeploymentHost_DownloadProgressChanged;
                    ManifestDeploymentHost.DownloadApplicationCompleted -= _ManifestDeploymentHost_DownloadApplicationCompleted;

                    ManifestDeploymentHost.Dispose();
                    ManifestDeploymentHost = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on the worker thread and blocks until Install returns; its bool is passed to the
        /// completed handler through e.Result.
        /// </summary>
        private void _BackgroundWorkerForManifestDeploymentHost_DoWork(object sender, DoWorkEventArgs e)
        {
            var success = ManifestDeploymentHost.Install();
            e.Result = success;
        }

        /// <summary>
        /// Runs on the UI thread. The log is written before the cancel check, so debug output
        /// appears even after a cancel.
        /// </summary>
        private void _BackgroundWorkeForManifestDeploymentHost_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (DebugMode)
            {
                _WriteLogInfo();
            }

            // After a cancel, the existing DialogResult is kept.
            if (DialogResult == DialogResult.Cancel)
            {
                return;
            }

            // In debug mode nothing is set, so the dialog stays open until the user presses the
            // launcher button (DialogResult OK) or Cancel.
            if (!DebugMode)
            {
                // Setting DialogResult on a modal form closes it.
                var success = (bool)e.Result;
                if (success)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Abort;
                }
            }
        }

        private void _ManifestDeploymentHost_GetManifestCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Invoke blocks the raising thread until the UI thread has run the handler.
            if (InvokeRequired)
            {
                Invoke(new Action<object, AsyncCompletedEventArgs>(_ManifestDeploymentHost_GetManifestCompleted), sender, e);
                return;
            }
            _downloadManifestsProgressBar.Value = 100;
        }

        private void _ManifestDeploymentHost_DownloadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, ProgressChangedEventArgs>(_ManifestDeploymentHost_DownloadProgressChanged), sender, e);
                return;
            }

            // Once the host has recorded an exception, further progress reports are ignored, so
            // the bars stay where the failure left them.
            if (ManifestDeploymentHost.Exception != null)
            {
                return;
            }

            // UserState "Manifest", compared case-insensitively, drives the first bar; any other
            // state, including null, drives the application bar. ProgressBar.Value throws when the
            // percentage is outside its 0 to 100 range.
            if (string.Equals(e.UserState as string, "Manifest", StringComparison.InvariantCultureIgnoreCase))
            {
                _downloadManifestsProgressBar.Value = e.ProgressPercentage;
            }
            else
            {
                _downloadApplicationProgressBar.Value = e.ProgressPercentage;
            }
        }

        private void _ManifestDeploymentHost_DownloadApplicationCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, AsyncCompletedEventArgs>(_ManifestDeploymentHost_DownloadApplicationCompleted), sender, e);
                return;
            }

            // The bar is set to 100 whatever the outcome. The launcher button is enabled only when
            // the host recorded no exception.
            _downloadApplicationProgressBar.Value = 100;

            if (ManifestDeploymentHost.Exception == null)
            {
                _buttonStartDraderexLauncher.Enabled = true;
            }
        }

        /// <summary>
        /// Normal height removes the log box and the gap above the buttons. With the designer
        /// layout, the log bottom is 125+180=305 and the button top is 311, so gap=6 and the normal
        /// height is Height-186.
        /// </summary>
        private void _CalculateAndSetWindowSize()
        {
            var gap = (_buttonStartDraderexLauncher.Top - _richTextBoxErrorLog.Bottom);
            _windowHeightNormal = Height - gap - _richTextBoxErrorLog.Height;
            _windowHeightDebug = Height;
            _windowMinSizeNormal = new Size(Width, _windowHeightNormal);
            // In debug mode the full designer size is also the minimum size, so that layout cannot
            // shrink below it.
            _windowMinSizeDebug = Size;

            if (DebugMode)
            {
                _ShowLogOutput();
            }
            else
            {
                _HideLogOutput();
            }
        }

        /// <summary>
        /// Makes the window resizable and maximizable at full height, and shows the log box and
        /// launcher button.
        /// </summary>
        private void _ShowLogOutput()
        {
            FormBorderStyle = FormBorderStyle.Sizable;

            Height = _windowHeightDebug;
            MinimumSize = _windowMinSizeDebug;
            MaximizeBox = true;

            _richTextBoxErrorLog.Show();
            _buttonStartDraderexLauncher.Show();
        }

        /// <summary>
        /// Fixed border, no maximize box, and reduced height. The log box and launcher button are
        /// hidden, so only Cancel or the install result closes the dialog.
        /// </summary>
        private void _HideLogOutput()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;

            Height = _windowHeightNormal;
            MinimumSize = MinimumSize = _windowMinSizeNormal;
            MaximizeBox = false;

            _richTextBoxErrorLog.Hide();
            _buttonStartDraderexLauncher.Hide();
        }

        /// <summary>
        /// Each block has its own try, so a failure while writing the exception does not prevent
        /// the log messages from being appended. Select(0, 0) puts the caret back at the start of
        /// the text.
        /// </summary>
        private void _WriteLogInfo()
        {
            try
            {
                if (ManifestDeploymentHost.Exception != null)
                {
                    _richTextBoxErrorLog.AppendText(ManifestDeploymentHost.Exception.ToString());
                    _richTextBoxErrorLog.AppendText(Environment.NewLine + Environment.NewLine + Environment.NewLine);
                }
                else
                {
                    _richTextBoxErrorLog.AppendText($"ManifestDeployment deployment succeeded.{Environment.NewLine}{Environment.NewLine}");
                }
            }
            catch (Exception ex)
            {
                _richTextBoxErrorLog.AppendText($"Error adding exception to error log.:{Environment.NewLine}{Environment.NewLine}{ex.ToString()}");
            }

            try
            {
                var logMessages = ManifestDeploymentHost.LogMessages;
                if (logMessages != null)
                {
                    // Messages are joined one per line.
                    _richTextBoxErrorLog.AppendText(string.Join(Environment.NewLine, logMessages)); ;
                }
            }
            catch (Exception ex)
            {
                _richTextBoxErrorLog.AppendText($"Error reading ManifestDeployment error log:{Environment.NewLine}{Environment.NewLine}{ex.ToString()}");
            }

            _richTextBoxErrorLog.Select(0, 0);
        }

        /// <summary>
        /// Designer layout. Its control sizes are what _CalculateAndSetWindowSize measures, and the
        /// constructor later replaces Text with the resource string.
        /// </summary>
        private void InitializeComponent()
        {
            this._backgroundWorkeForManifestDeploymentHost = new System.ComponentModel.BackgroundWorker();
            this._downloadManifestsProgressBar = new System.Windows.Forms.ProgressBar();
            this._downloadApplicationProgressBar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._buttonStartDraderexLauncher = new System.Windows.Forms.Button();
            this._richTextBoxErrorLog = new System.Windows.Forms.RichTextBox();
            this._buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _backgroundWorkeForManifestDeploymentHost
            // 
            this._backgroundWorkeForManifestDeploymentHost.WorkerReportsProgress = true;
            // 
            // _downloadManifestsProgressBar
            // 
            this._downloadManifestsProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._downloadManifestsProgressBar.Location = new System.Drawing.Point(12, 31);
            this._downloadManifestsProgressBar.Name = "_downloadManifestsProgressBar";
            this._downloadManifestsProgressBar.Size = new System.Drawing.Size(459, 23);
            this._downloadManifestsProgressBar.TabIndex = 1;
            // 
            // _downloadApplicationProgressBar
            // 
            this._downloadApplicationProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._downloadApplicationProgressBar.Location = new System.Drawing.Point(12, 82);
            this._downloadApplicationProgressBar.Name = "_downloadApplicationProgressBar";
            this._downloadApplicationProgressBar.Size = new System.Drawing.Size(459, 23);
            this._downloadApplicationProgressBar.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Manifest download";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Application download";
            // 
            // _buttonStartDraderexLauncher
            // 
            this._buttonStartDraderexLauncher.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonStartDraderexLauncher.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonStartDraderexLauncher.Enabled = false;
            this._buttonStartDraderexLauncher.Location = new System.Drawing.Point(271, 311);
            this._buttonStartDraderexLauncher.Name = "_buttonStartDraderexLauncher";
            this._buttonStartDraderexLauncher.Size = new System.Drawing.Size(119, 23);
            this._buttonStartDraderexLauncher.TabIndex = 6;
            this._buttonStartDraderexLauncher.Text = "Start draderex.Launcher";
            this._buttonStartDraderexLauncher.UseVisualStyleBackColor = true;
            // 
            // _richTextBoxErrorLog
            // 
            this._richTextBoxErrorLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._richTextBoxErrorLog.Location = new System.Drawing.Point(12, 125);
            this._richTextBoxErrorLog.Name = "_richTextBoxErrorLog";
            this._richTextBoxErrorLog.ReadOnly = true;
            this._richTextBoxErrorLog.Size = new System.Drawing.Size(459, 180);
            this._richTextBoxErrorLog.TabIndex = 7;
            this._richTextBoxErrorLog.Text = "";
            this._richTextBoxErrorLog.WordWrap = false;
            // 
            // _buttonCancel
            // 
            this._buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Location = new System.Drawing.Point(396, 311);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(75, 23);
            this._buttonCancel.TabIndex = 8;
            this._buttonCancel.Text = "Cancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ManifestDeploymentHostDialog
            // 
            this.AcceptButton = this._buttonStartDraderexLauncher;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(484, 342);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._richTextBoxErrorLog);
            this.Controls.Add(this._buttonStartDraderexLauncher);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._downloadApplicationProgressBar);
            this.Controls.Add(this._downloadManifestsProgressBar);
            this.Name = "ManifestDeploymentHostDialog";
            this.Text = "draderex - copying draderex files to local filesystem";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
