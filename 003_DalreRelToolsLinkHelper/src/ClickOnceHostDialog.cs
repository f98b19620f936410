/*
 * Shows a download dialog that runs a ClickOnce install on a background worker and then closes
 * itself with the outcome. The constructor wires ClickOnceHost events to two progress bars, and
 * OnLoad starts the worker. When the worker completes, DialogResult is set to OK or Abort. Debug
 * mode comes from a command-line switch or an environment variable; in it the window grows to show
 * an error log and stays open until the user picks Start or Cancel.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Deployment.Application;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace DalreRel.Tools.LinkHelper
{
	public class ClickOnceHostDialog : Form
	{
		public ClickOnceHostDialog(string deploymentManifestPath)
			: base()
		{
			InitializeComponent();

			this.Icon = DalreRel.Tools.LinkHelper.Properties.Resources.DRADEREX;
			this.Text = DalreRel.Tools.LinkHelper.Properties.Resources.draderex___copying_draderex_files_to_local_filesystem;

			// Regex.Match is unanchored, so any argument containing -debug or /debug in any case
			// turns debug mode on; the environment variable counts as soon as it is set at all.
			this.DebugMode = Environment.GetCommandLineArgs().Any(arg => Regex.Match(arg, _parameter_ClickOnceHostDebug_CommandLine, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Success)
				|| Environment.GetEnvironmentVariable(_parameter_ClickOnceHostDebug_EnvironmentVariable) != null;

			// Must run after InitializeComponent, because it measures the designer layout, and
			// after DebugMode is set, because it picks the window shape from it.
			_CalculateAndSetWindowSize();

			this.ClickOnceHost = new ClickOnceHost(deploymentManifestPath);
			this.ClickOnceHost.GetManifestCompleted += _ClickOnceHost_GetManifestCompleted;
			this.ClickOnceHost.DownloadProgressChanged += _ClickOnceHost_DownloadProgressChanged;
			this.ClickOnceHost.DownloadApplicationCompleted += _ClickOnceHost_DownloadApplicationCompleted;

			_backgroundWorkeForClickOnceHost.DoWork += this._BackgroundWorkerForClickOnceHost_DoWork;
			_backgroundWorkeForClickOnceHost.RunWorkerCompleted += _BackgroundWorkeForClickOnceHost_RunWorkerCompleted;
		}

		public ClickOnceHost ClickOnceHost { get; private set; }
		public bool DebugMode { get; private set; }

		private const string _parameter_ClickOnceHostDebug_CommandLine = @"(-|/)debug";
		private const string _parameter_ClickOnceHostDebug_EnvironmentVariable = "draderex.ClickOnce.Debug";

		private int _windowHeightNormal;
		private int _windowHeightDebug;
		private Size _windowMinSizeNormal;
		private Size _windowMinSizeDebug;

		private IContainer components;
		private BackgroundWorker _backgroundWorkeForClickOnceHost;
		private ProgressBar _downloadManifestsProgressBar;
		private ProgressBar _downloadApplicationProgressBar;
		private Label label1;
		private Label label2;
		private Button _buttonStartDraderexLauncher;
		private RichTextBox _richTextBoxErrorLog;
		private Button _buttonCancel;


		#region Form-Events

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Install starts only once the form loads, so the worker never runs for a dialog that
			// is never shown.
			_backgroundWorkeForClickOnceHost.RunWorkerAsync();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// Cancel comes from the Cancel button, which is also the form's CancelButton and so
			// answers Esc; a finished install keeps OK or Abort and is not cancelled.
			if (this.DialogResult == DialogResult.Cancel && this.ClickOnceHost != null)
				this.ClickOnceHost.Cancel();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_backgroundWorkeForClickOnceHost != null)
				{
					_backgroundWorkeForClickOnceHost.DoWork -= this._BackgroundWorkerForClickOnceHost_DoWork;
					_backgroundWorkeForClickOnceHost.RunWorkerCompleted -= _BackgroundWorkeForClickOnceHost_RunWorkerCompleted;
				}
				if (this.ClickOnceHost != null)
				{
					this.ClickOnceHost.GetManifestCompleted -= _ClickOnceHost_GetManifestCompleted;
					this.ClickOnceHost.DownloadProgressChanged -= _ClickOnceHost_DownloadProgressChanged;
					this.ClickOnceHost.DownloadApplicationCompleted -= _ClickOnceHost_DownloadApplicationCompleted;
					// Handlers are detached before disposing so no late host event reaches a
					// disposed form; the null assignment makes a repeated Dispose skip the host.
					this.ClickOnceHost.Dispose();
					this.ClickOnceHost = null;
				}
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region private members

		#region background worker handling

		void _BackgroundWorkerForClickOnceHost_DoWork(object sender, DoWorkEventArgs e)
		{
			e.Result = ClickOnceHost.Install();	// long running.
		}


		void _BackgroundWorkeForClickOnceHost_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (this.DebugMode == true)
				_WriteLogInfo();

			// If the user already cancelled, the form is closing, so the result must not overwrite
			// Cancel.
			if (this.DialogResult == DialogResult.Cancel)
				return;

			// In debug mode no result is set, so the dialog stays open with the log until the user
			// clicks Start or Cancel.
			if (this.DebugMode == false)
			{
				if ((bool)e.Result == true)
					this.DialogResult = DialogResult.OK;
				else
					this.DialogResult = DialogResult.Abort;
			}
		}
		#endregion

		void _ClickOnceHost_GetManifestCompleted(object sender, GetManifestCompletedEventArgs e)
		{
			_downloadManifestsProgressBar.Value = 100;
		}

		void _ClickOnceHost_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			// Once the host holds an exception, further progress is ignored;
			// DownloadingApplicationFiles goes to the second bar and every other state goes to the
			// manifest bar.
			if (this.ClickOnceHost.Exception == null)
			{
				if (e.State == DeploymentProgressState.DownloadingApplicationFiles)
					_downloadApplicationProgressBar.Value = e.ProgressPercentage;
				else
					_downloadManifestsProgressBar.Value = e.ProgressPercentage;
			}
		}

		void _ClickOnceHost_DownloadApplicationCompleted(object sender, DownloadApplicationCompletedEventArgs e)
		{
			_downloadApplicationProgressBar.Value = 100;
			// The Start button, visible only in debug mode, is enabled only for a download that
			// finished without an exception.
			if (this.ClickOnceHost.Exception == null)
				_buttonStartDraderexLauncher.Enabled = true;
		}

		void _CalculateAndSetWindowSize()
		{
			int offsetBetweenBottomOfRichTextBoxAndTopOfStartDraderexLauncherButton = _buttonStartDraderexLauncher.Top - _richTextBoxErrorLog.Bottom;
			// With the designer layout the gap is 311 - (125 + 180) = 6, so the normal height
			// drops the 180-pixel log box plus that gap: 186 pixels less than the debug height.
			_windowHeightNormal = this.Height - offsetBetweenBottomOfRichTextBoxAndTopOfStartDraderexLauncherButton - _richTextBoxErrorLog.Height;
			_windowHeightDebug = this.Height;

			_windowMinSizeNormal = new System.Drawing.Size(this.Width, _windowHeightNormal);
			_windowMinSizeDebug = this.Size;

			// set Window size and visibility of controls according to this.DebugMode
			if (this.DebugMode == true)
				_ShowLogOutput();
			else
				_HideLogOutput();
		}

		void _ShowLogOutput()
		{
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.Height = _windowHeightDebug;
			this.MinimumSize = _windowMinSizeDebug;
			this.MaximizeBox = true;
			_richTextBoxErrorLog.Show();
			_buttonStartDraderexLauncher.Show();
		}

		void _HideLogOutput()
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Height = _windowHeightNormal;
			this.MinimumSize = this.MinimumSize = _windowMinSizeNormal;
			this.MaximizeBox = false;
			_richTextBoxErrorLog.Hide();
			_buttonStartDraderexLauncher.Hide();
		}

		void _WriteLogInfo()
		{
			try
			{
				// The two blocks catch separately, so a failure reading the log file still leaves
				// the deployment result in the box.
				if (this.ClickOnceHost.Exception == null)
					_richTextBoxErrorLog.AppendText("ClickOnce deployment succeeded." + Environment.NewLine + Environment.NewLine);
				else
				{
					_richTextBoxErrorLog.AppendText(this.ClickOnceHost.Exception.ToString());
					_richTextBoxErrorLog.AppendText(Environment.NewLine + Environment.NewLine + Environment.NewLine);
				}
			}
			catch (Exception e)
			{
				_richTextBoxErrorLog.AppendText(string.Format("Error adding exception to error log.:{0}{0}{1}", Environment.NewLine, e.ToString()));
			}

			try
			{
				if (string.IsNullOrEmpty(this.ClickOnceHost.LogFilePath) == false)
					_richTextBoxErrorLog.AppendText(File.ReadAllText(this.ClickOnceHost.LogFilePath));
			}
			catch (Exception e)
			{
				_richTextBoxErrorLog.AppendText(string.Format("Error reading ClickOnce error log file '{1}':{0}{0}{2}", Environment.NewLine, this.ClickOnceHost.LogFilePath, e.ToString()));
			}
			// Moves the caret to the start so the box shows the first lines rather than the end of
			// the appended text.
			_richTextBoxErrorLog.Select(0, 0);
		}

		#endregion

		#region Designer

		private void InitializeComponent()
		{
			this._backgroundWorkeForClickOnceHost = new BackgroundWorker();
			this._downloadManifestsProgressBar = new ProgressBar();
			this._downloadApplicationProgressBar = new ProgressBar();
			this.label1 = new Label();
			this.label2 = new Label();
			this._buttonStartDraderexLauncher = new Button();
			this._richTextBoxErrorLog = new RichTextBox();
			this._buttonCancel = new Button();
			this.SuspendLayout();
			// 
			// _backgroundWorkeForClickOnceHost
			// 
			this._backgroundWorkeForClickOnceHost.WorkerReportsProgress = true;
			// 
			// _downloadManifestsProgressBar
			// 
			this._downloadManifestsProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._downloadManifestsProgressBar.Location = new Point(12, 31);
			this._downloadManifestsProgressBar.Name = "_downloadManifestsProgressBar";
			this._downloadManifestsProgressBar.Size = new Size(459, 23);
			this._downloadManifestsProgressBar.TabIndex = 1;
			// 
			// _downloadApplicationProgressBar
			// 
			this._downloadApplicationProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._downloadApplicationProgressBar.Location = new Point(12, 82);
			this._downloadApplicationProgressBar.Name = "_downloadApplicationProgressBar";
			this._downloadApplicationProgressBar.Size = new Size(459, 23);
			this._downloadApplicationProgressBar.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(13, 13);
			this.label1.Name = "label1";
			this.label1.Size = new Size(96, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Manifest download";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(13, 64);
			this.label2.Name = "label2";
			this.label2.Size = new Size(108, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Application download";
			// 
			// _buttonStartDraderexLauncher
			// 
			this._buttonStartDraderexLauncher.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._buttonStartDraderexLauncher.DialogResult = DialogResult.OK;
			this._buttonStartDraderexLauncher.Enabled = false;
			this._buttonStartDraderexLauncher.Location = new Point(271, 311);
			this._buttonStartDraderexLauncher.Name = "_buttonStartDraderexLauncher";
			this._buttonStartDraderexLauncher.Size = new Size(119, 23);
			this._buttonStartDraderexLauncher.TabIndex = 6;
			this._buttonStartDraderexLauncher.Text = "Start draderex.Launcher";
			this._buttonStartDraderexLauncher.UseVisualStyleBackColor = true;
			// 
			// _richTextBoxErrorLog
			// 
			this._richTextBoxErrorLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._richTextBoxErrorLog.Location = new Point(12, 125);
			this._richTextBoxErrorLog.Name = "_richTextBoxErrorLog";
			this._richTextBoxErrorLog.ReadOnly = true;
			this._richTextBoxErrorLog.Size = new Size(459, 180);
			this._richTextBoxErrorLog.TabIndex = 7;
			this._richTextBoxErrorLog.Text = "";
			this._richTextBoxErrorLog.WordWrap = false;
			// 
			// _buttonCancel
			// 
			this._buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._buttonCancel.DialogResult = DialogResult.Cancel;
			this._buttonCancel.Location = new Point(396, 311);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new Size(75, 23);
			this._buttonCancel.TabIndex = 8;
			this._buttonCancel.Text = "Cancel";
			this._buttonCancel.UseVisualStyleBackColor = true;
			// 
			// ClickOnceHostDialog
			// 
			this.AcceptButton = this._buttonStartDraderexLauncher;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new Size(484, 342);
			this.Controls.Add(this._buttonCancel);
			this.Controls.Add(this._richTextBoxErrorLog);
			this.Controls.Add(this._buttonStartDraderexLauncher);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._downloadApplicationProgressBar);
			this.Controls.Add(this._downloadManifestsProgressBar);
			this.Name = "ClickOnceHostDialog";
			this.Text = "draderex - copying draderex files to local filesystem";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
