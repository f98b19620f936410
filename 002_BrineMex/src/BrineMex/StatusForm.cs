/*
 * Shows the progress and protocol of an Export run in a dialog with a status tab and a protocol
 * tab. OnLoad creates the Export, subscribes to its events and calls Prepare; on success it either
 * runs once on a thread-pool thread or polls every minute for a daily start time. Export events
 * arrive on worker threads, so each _Set/_Add method re-invokes itself on the UI thread before
 * touching controls. The cancel button and form closing both go through _CancelExport, and the
 * _canceled and _finished flags decide whether the form may close. The protocol text can be saved
 * as a UTF-8 file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using BrineMex.Config;
using _Timers = System.Timers;

namespace BrineMex {
	public class StatusForm : Form {
		public delegate void AddProtocolItemDelegate(string protocolItem);

		public delegate void ResetProtocolDelegate();

		public delegate void SetExportFinishedDelegate();

		public delegate void SetGeneralInformationDelegate(string server, string db, string outlookfolder);

		public delegate void SetStatusDelegate(string source, string item, string status);

		private GroupBox groupBoxStatus;
		private GroupBox groupBoxSource;
		private Button _btnCancel;
		private ProgressBar _progressBar;
		private LinkLabel _labelItem;
		private LinkLabel _labelItemDisplay;
		private LinkLabel _labelAction;
		private LinkLabel _labelActionDisplay;
		private LinkLabel _labelOutlookFolder;
		private LinkLabel _labelOutlookFolderDisplay;
		private LinkLabel _labelDb;
		private LinkLabel _labelDbDisplay;
		private LinkLabel _labelServer;
		private LinkLabel _labelServerDisplay;
		private LinkLabel _labelSource;
		private LinkLabel _labelSourceDisplay;
		private LinkLabel _labelProgress;
		private TabControl tabControl1;
		private TabPage tabPageGeneral;
		private TabPage tabPageProtocol;
		private RichTextBox richTextBoxProtocol;
		private Button btnSaveProtocol;
		private Container components;

		private Export _export;
		/// <summary>
		/// Set only by _SetExportFinished; together with _canceled it lets the form close without
		/// asking.
		/// </summary>
		private bool _finished;
		/// <summary>
		/// Stays null unless a daily schedule is used; _CancelExport stops it when it exists.
		/// </summary>
		private _Timers.Timer _repeatTimer;
		private Parameter _parameter;
		private Configuration _configuration;
		private bool _canceled;

		private void InitializeComponent() {
			var resources = new ComponentResourceManager(typeof(StatusForm));
			_btnCancel = new Button();
			_progressBar = new ProgressBar();
			_labelItemDisplay = new LinkLabel();
			_labelItem = new LinkLabel();
			groupBoxStatus = new GroupBox();
			_labelProgress = new LinkLabel();
			_labelSourceDisplay = new LinkLabel();
			_labelSource = new LinkLabel();
			_labelActionDisplay = new LinkLabel();
			_labelAction = new LinkLabel();
			groupBoxSource = new GroupBox();
			_labelOutlookFolderDisplay = new LinkLabel();
			_labelDbDisplay = new LinkLabel();
			_labelServerDisplay = new LinkLabel();
			_labelOutlookFolder = new LinkLabel();
			_labelDb = new LinkLabel();
			_labelServer = new LinkLabel();
			tabControl1 = new TabControl();
			tabPageGeneral = new TabPage();
			tabPageProtocol = new TabPage();
			btnSaveProtocol = new Button();
			richTextBoxProtocol = new RichTextBox();
			groupBoxStatus.SuspendLayout();
			groupBoxSource.SuspendLayout();
			tabControl1.SuspendLayout();
			tabPageGeneral.SuspendLayout();
			tabPageProtocol.SuspendLayout();
			SuspendLayout();
			// 
			// _btnCancel
			// 
			_btnCancel.Anchor = AnchorStyles.Top;
			_btnCancel.FlatStyle = FlatStyle.System;
			_btnCancel.Location = new Point(255, 254);
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new Size(88, 23);
			_btnCancel.TabIndex = 0;
			_btnCancel.Text = "Abbrechen";
			_btnCancel.Click += btnCancel_Click;
			// 
			// _progressBar
			// 
			_progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_progressBar.Location = new Point(19, 16);
			_progressBar.Name = "_progressBar";
			_progressBar.Size = new Size(550, 23);
			_progressBar.Step = 1;
			_progressBar.TabIndex = 1;
			// 
			// _labelItemDisplay
			// 
			_labelItemDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_labelItemDisplay.BackColor = Color.Transparent;
			_labelItemDisplay.FlatStyle = FlatStyle.System;
			_labelItemDisplay.Location = new Point(64, 95);
			_labelItemDisplay.Name = "_labelItemDisplay";
			_labelItemDisplay.Size = new Size(505, 13);
			_labelItemDisplay.TabIndex = 5;
			// 
			// _labelItem
			// 
			_labelItem.BackColor = Color.Transparent;
			_labelItem.FlatStyle = FlatStyle.System;
			_labelItem.LinkArea = new LinkArea(0, 0);
			_labelItem.Location = new Point(16, 95);
			_labelItem.Name = "_labelItem";
			_labelItem.Size = new Size(40, 13);
			_labelItem.TabIndex = 4;
			_labelItem.Text = "Eintrag:";
			// 
			// groupBoxStatus
			// 
			groupBoxStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			groupBoxStatus.Controls.Add(_labelProgress);
			groupBoxStatus.Controls.Add(_labelSourceDisplay);
			groupBoxStatus.Controls.Add(_labelSource);
			groupBoxStatus.Controls.Add(_labelActionDisplay);
			groupBoxStatus.Controls.Add(_labelAction);
			groupBoxStatus.Controls.Add(_labelItem);
			groupBoxStatus.Controls.Add(_progressBar);
			groupBoxStatus.Controls.Add(_labelItemDisplay);
			groupBoxStatus.Location = new Point(6, 100);
			groupBoxStatus.Name = "groupBoxStatus";
			groupBoxStatus.Size = new Size(585, 148);
			groupBoxStatus.TabIndex = 6;
			groupBoxStatus.TabStop = false;
			// 
			// _labelProgress
			// 
			_labelProgress.BackColor = Color.Transparent;
			_labelProgress.FlatStyle = FlatStyle.System;
			_labelProgress.Location = new Point(249, 42);
			_labelProgress.Name = "_labelProgress";
			_labelProgress.Size = new Size(88, 13);
			_labelProgress.TabIndex = 10;
			_labelProgress.TextAlign = ContentAlignment.TopCenter;
			// 
			// _labelSourceDisplay
			// 
			_labelSourceDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_labelSourceDisplay.BackColor = Color.Transparent;
			_labelSourceDisplay.FlatStyle = FlatStyle.System;
			_labelSourceDisplay.Location = new Point(64, 71);
			_labelSourceDisplay.Name = "_labelSourceDisplay";
			_labelSourceDisplay.Size = new Size(505, 13);
			_labelSourceDisplay.TabIndex = 9;
			// 
			// _labelSource
			// 
			_labelSource.BackColor = Color.Transparent;
			_labelSource.FlatStyle = FlatStyle.System;
			_labelSource.LinkArea = new LinkArea(0, 0);
			_labelSource.Location = new Point(16, 71);
			_labelSource.Name = "_labelSource";
			_labelSource.Size = new Size(40, 13);
			_labelSource.TabIndex = 8;
			_labelSource.Text = "Quelle:";
			// 
			// _labelActionDisplay
			// 
			_labelActionDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_labelActionDisplay.BackColor = Color.Transparent;
			_labelActionDisplay.FlatStyle = FlatStyle.System;
			_labelActionDisplay.Location = new Point(64, 119);
			_labelActionDisplay.Name = "_labelActionDisplay";
			_labelActionDisplay.Size = new Size(505, 13);
			_labelActionDisplay.TabIndex = 7;
			// 
			// _labelAction
			// 
			_labelAction.BackColor = Color.Transparent;
			_labelAction.FlatStyle = FlatStyle.System;
			_labelAction.LinkArea = new LinkArea(0, 0);
			_labelAction.Location = new Point(16, 119);
			_labelAction.Name = "_labelAction";
			_labelAction.Size = new Size(40, 13);
			_labelAction.TabIndex = 6;
			_labelAction.Text = "Status:";
			// 
			// groupBoxSource
			// 
			groupBoxSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			groupBoxSource.Controls.Add(_labelOutlookFolderDisplay);
			groupBoxSource.Controls.Add(_labelDbDisplay);
			groupBoxSource.Controls.Add(_labelServerDisplay);
			groupBoxSource.Controls.Add(_labelOutlookFolder);
			groupBoxSource.Controls.Add(_labelDb);
			groupBoxSource.Controls.Add(_labelServer);
			groupBoxSource.Location = new Point(6, 6);
			groupBoxSource.Name = "groupBoxSource";
			groupBoxSource.Size = new Size(585, 88);
			groupBoxSource.TabIndex = 7;
			groupBoxSource.TabStop = false;
			// 
			// _labelOutlookFolderDisplay
			// 
			_labelOutlookFolderDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_labelOutlookFolderDisplay.BackColor = Color.Transparent;
			_labelOutlookFolderDisplay.FlatStyle = FlatStyle.System;
			_labelOutlookFolderDisplay.Location = new Point(104, 64);
			_labelOutlookFolderDisplay.Name = "_labelOutlookFolderDisplay";
			_labelOutlookFolderDisplay.Size = new Size(465, 13);
			_labelOutlookFolderDisplay.TabIndex = 5;
			// 
			// _labelDbDisplay
			// 
			_labelDbDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_labelDbDisplay.BackColor = Color.Transparent;
			_labelDbDisplay.FlatStyle = FlatStyle.System;
			_labelDbDisplay.Location = new Point(104, 40);
			_labelDbDisplay.Name = "_labelDbDisplay";
			_labelDbDisplay.Size = new Size(465, 13);
			_labelDbDisplay.TabIndex = 4;
			// 
			// _labelServerDisplay
			// 
			_labelServerDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_labelServerDisplay.BackColor = Color.Transparent;
			_labelServerDisplay.FlatStyle = FlatStyle.System;
			_labelServerDisplay.Location = new Point(104, 16);
			_labelServerDisplay.Name = "_labelServerDisplay";
			_labelServerDisplay.Size = new Size(465, 13);
			_labelServerDisplay.TabIndex = 3;
			// 
			// _labelOutlookFolder
			// 
			_labelOutlookFolder.BackColor = Color.Transparent;
			_labelOutlookFolder.FlatStyle = FlatStyle.System;
			_labelOutlookFolder.LinkArea = new LinkArea(0, 0);
			_labelOutlookFolder.Location = new Point(16, 64);
			_labelOutlookFolder.Name = "_labelOutlookFolder";
			_labelOutlookFolder.Size = new Size(92, 13);
			_labelOutlookFolder.TabIndex = 2;
			_labelOutlookFolder.Text = "Outlook-Ordner:";
			// 
			// _labelDb
			// 
			_labelDb.BackColor = Color.Transparent;
			_labelDb.FlatStyle = FlatStyle.System;
			_labelDb.LinkArea = new LinkArea(0, 0);
			_labelDb.Location = new Point(16, 40);
			_labelDb.Name = "_labelDb";
			_labelDb.Size = new Size(64, 13);
			_labelDb.TabIndex = 1;
			_labelDb.Text = "Datenbank:";
			// 
			// _labelServer
			// 
			_labelServer.BackColor = Color.Transparent;
			_labelServer.FlatStyle = FlatStyle.System;
			_labelServer.LinkArea = new LinkArea(0, 0);
			_labelServer.Location = new Point(16, 16);
			_labelServer.Name = "_labelServer";
			_labelServer.Size = new Size(64, 16);
			_labelServer.TabIndex = 0;
			_labelServer.Text = "Server:";
			// 
			// tabControl1
			// 
			tabControl1.Controls.Add(tabPageGeneral);
			tabControl1.Controls.Add(tabPageProtocol);
			tabControl1.Location = new Point(12, 12);
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			tabControl1.Size = new Size(605, 310);
			tabControl1.TabIndex = 8;
			// 
			// tabPageGeneral
			// 
			tabPageGeneral.Controls.Add(groupBoxSource);
			tabPageGeneral.Controls.Add(_btnCancel);
			tabPageGeneral.Controls.Add(groupBoxStatus);
			tabPageGeneral.Location = new Point(4, 22);
			tabPageGeneral.Name = "tabPageGeneral";
			tabPageGeneral.Padding = new Padding(3);
			tabPageGeneral.Size = new Size(597, 284);
			tabPageGeneral.TabIndex = 0;
			tabPageGeneral.Text = "Status";
			tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// tabPageProtocol
			// 
			tabPageProtocol.Controls.Add(btnSaveProtocol);
			tabPageProtocol.Controls.Add(richTextBoxProtocol);
			tabPageProtocol.Location = new Point(4, 22);
			tabPageProtocol.Name = "tabPageProtocol";
			tabPageProtocol.Padding = new Padding(3);
			tabPageProtocol.Size = new Size(597, 284);
			tabPageProtocol.TabIndex = 1;
			tabPageProtocol.Text = "Protokoll";
			tabPageProtocol.UseVisualStyleBackColor = true;
			// 
			// btnSaveProtocol
			// 
			btnSaveProtocol.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnSaveProtocol.FlatStyle = FlatStyle.System;
			btnSaveProtocol.Location = new Point(516, 255);
			btnSaveProtocol.Name = "btnSaveProtocol";
			btnSaveProtocol.Size = new Size(75, 23);
			btnSaveProtocol.TabIndex = 5;
			btnSaveProtocol.Text = "Speichern";
			btnSaveProtocol.Click += btnSaveProtocol_Click;
			// 
			// richTextBoxProtocol
			// 
			richTextBoxProtocol.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			richTextBoxProtocol.Location = new Point(6, 6);
			richTextBoxProtocol.Name = "richTextBoxProtocol";
			richTextBoxProtocol.ReadOnly = true;
			richTextBoxProtocol.Size = new Size(585, 243);
			richTextBoxProtocol.TabIndex = 4;
			richTextBoxProtocol.Text = "";
			// 
			// StatusForm
			// 
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(629, 334);
			Controls.Add(tabControl1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "StatusForm";
			Text = "draderex.ContactsToOutlook";
			FormClosing += StatusForm_FormClosing;
			groupBoxStatus.ResumeLayout(false);
			groupBoxSource.ResumeLayout(false);
			tabControl1.ResumeLayout(false);
			tabPageGeneral.ResumeLayout(false);
			tabPageProtocol.ResumeLayout(false);
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		public StatusForm(Parameter parameter, Configuration configuration) {
			InitializeComponent();
			_parameter = parameter;
			_configuration = configuration;
		}

		/// <inheritdoc />
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Handlers are attached before Prepare, so any status or protocol item Prepare raises
			// reaches the form.
			_export = new Export(_parameter, _configuration);
			_export.StatusChanged += (source, item, status, totalItemsCount, finishedItemsCount) => {
				_SetStatus(source, item, status, totalItemsCount, finishedItemsCount);
			};
			_export.ProtocolItemAdded += protocolItem => {
				_AddProtocolItem(protocolItem);
			};
			_export.ExportFinished += () => {
				_SetExportFinished();
			};
			var prepareResult = _export.Prepare();
			// If Prepare fails nothing starts, and because neither flag is set, closing still asks
			// for confirmation.
			if (prepareResult) {
				_SetGeneralInformation(_parameter.Server, _parameter.Database, _export.OutlookContactsFolderName);

				_StartExportOrScheduler(_parameter);
			}
		}

		/// <summary>
		/// A RepeatTimeSpan of zero means run once now; any other value schedules a daily run at
		/// its hour and minute.
		/// </summary>
		private void _StartExportOrScheduler(Parameter parameter) {
			//wenn keine zeitvorgabe definiert wurde, dann einfach den normalen ablauf machen!
			if (parameter.RepeatTimeSpan.TotalMinutes == 0) {
				// The run happens on a pool thread, so the UI thread stays free to process the
				// Invoke calls made by the status handlers; toggling TopMost brings the window to
				// the front without keeping it on top.
				var startWorkerBee = new WaitCallback(state => {
					                                      this.Invoke(new MethodInvoker(() => {
						                                      TopMost = true;
						                                      TopMost = false;
					                                      }));

					_StartExport();
				});
				ThreadPool.QueueUserWorkItem(startWorkerBee);
			}
			//wenn die umgebung gestartet werden soll, dann schauen wir das erste scheduling raus und machen dann den durchlauf!
			else {
				_StartScheduledExport(parameter); //hier gehts erst nur zeitvorgabe weiter...
			}
		}

		/// <summary>
		/// The protocol is reset first so each run's text starts with the parameter summary; Stop
		/// is called once Start has returned.
		/// </summary>
		private void _StartExport() {
			_ResetProtocol();
			_export.Start();
			_export.Stop();
		}

		/// <summary>
		/// sollen die daten in bestimmten zeiträumen synchronisiert werden?
		/// </summary>
		/// <param name="parameter"></param>
		private void _StartScheduledExport(Parameter parameter) {
			DateTime nextStart = DateTime.Now;
			// Stop follows the Prepare done in OnLoad, so each timed run calls Prepare again
			// itself.
			_export.Stop();
			//wenn die zeit heute schon abgelaufen ist, sollte es am naechsten tag laufen...
			if (nextStart.TimeOfDay.Hours > parameter.RepeatTimeSpan.Hours
			    || (nextStart.TimeOfDay.Hours == parameter.RepeatTimeSpan.Hours
			        && nextStart.TimeOfDay.Minutes >= parameter.RepeatTimeSpan.Minutes)) {
				// Example: at 14:30 with a 14:30 schedule, the minutes are equal, so the first run
				// moves to tomorrow; at 14:29 it stays today.
				nextStart = nextStart.AddDays(1);
			}

			var next = nextStart;

			// Both counts are -1, so only the status text changes and the progress bar is left as
			// it is.
			_SetStatus(null, null, $"Nächste Aktualisierung am {next.Date.ToString("dd.MM.yyy")} um {parameter.RepeatTimeSpan.Hours}:{parameter.RepeatTimeSpan.Minutes}", -1, -1);
			// A run starts only when a tick lands in the minute whose hour and minute equal the
			// schedule.
			_repeatTimer = new _Timers.Timer(60000);
			//startet alle 60 sekunden abzufragen, ob es nun an der zeit ist...
			//alternativ waere es auch moeglich, die exakte millisekundenzahl 
			//zu ermitteln nach der nicht gefragt werden muss... aber minuten sind genau genug denke ich!
			_repeatTimer.Elapsed += (sender, e) => {
				                        // System.Timers.Timer raises Elapsed on a pool thread, so
				                        // all label updates from here go through Invoke.
				                        var now = DateTime.Now;
				                        if (parameter.RepeatTimeSpan.Hours == now.Hour) {
					                        if (parameter.RepeatTimeSpan.Minutes == now.Minute) {
						                        //nun starten wir im worker thread den ablauf...
						                        WaitCallback startWorkerBee = state => {
							                                                      // Every run prepares again, since the run before released Outlook and the connection.
							                                                      if (_export.Prepare())
								                                                      _StartExport();
							                                                      // The date only feeds the displayed text and
							                                                      // advances after each run whether or not Prepare
							                                                      // succeeded; the timer keeps matching by hour and
							                                                      // minute alone.
							                                                      next = next.AddDays(1);
							                                                      _SetStatus(null, null, $"Nächste Aktualisierung am {next.Date.ToString("dd.MM.yyy")} um {parameter.RepeatTimeSpan.Hours}:{parameter.RepeatTimeSpan.Minutes}", -1, -1);
						                                                      };
						                        ThreadPool.QueueUserWorkItem(startWorkerBee);
					                        }
				                        }
			                        };
			_repeatTimer.Start();
		}

		/// <summary>
		/// Returns true when closing may go ahead: the run is already canceled or finished, or the
		/// user answers Yes; on No it returns false and changes nothing.
		/// </summary>
		private bool _CancelExport() {
			if (_canceled || _finished) {
				return true;
			}

			var doCancel = MessageBox.Show(
				this,
				"Wollen Sie den Export tatsächlich abbrechen?",
				"",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question
			);
			if (doCancel == DialogResult.Yes) {
				if (_export != null) {
					_export.Cancel();
				}

				_canceled = true;
				if (_repeatTimer != null) {
					_repeatTimer.Stop();
				}

				// Called from the button or from closing, so it is already on the UI thread and
				// sets the labels directly.
				_labelSourceDisplay.Text = "";
				_labelSourceDisplay.LinkArea = new LinkArea(0, 0);
				_labelItemDisplay.Text = "";
				_labelItemDisplay.LinkArea = new LinkArea(0, 0);
				_labelActionDisplay.Text = "Export abgebrochen";
				_labelActionDisplay.LinkArea = new LinkArea(0, 0);
				_btnCancel.Text = "Beenden";
			}

			return _canceled;
		}

		private void _ResetProtocol() {
			if (InvokeRequired) {
				Invoke(new ResetProtocolDelegate(_ResetProtocol));
				return;
			}

			// The protocol always opens with the parameter object's text followed by a blank line.
			richTextBoxProtocol.Text = _parameter + Environment.NewLine + Environment.NewLine;
		}

		private void _AddProtocolItem(string protocolItem) {
			if (InvokeRequired) {
				Invoke(new AddProtocolItemDelegate(_AddProtocolItem), protocolItem);
				return;
			}

			richTextBoxProtocol.AppendText(protocolItem + Environment.NewLine + Environment.NewLine);
		}

		private void _SetGeneralInformation(string server, string db, string outlookfolder) {
			if (InvokeRequired) {
				Invoke(new SetGeneralInformationDelegate(_SetGeneralInformation), server, db, outlookfolder);
				return;
			}

			// A null argument leaves that label unchanged; an empty LinkArea keeps the text from
			// showing as a link.
			if (server != null) {
				_labelServerDisplay.Text = server;
				_labelServerDisplay.LinkArea = new LinkArea(0, 0);
			}

			if (db != null) {
				_labelDbDisplay.Text = db;
				_labelDbDisplay.LinkArea = new LinkArea(0, 0);
			}

			if (outlookfolder != null) {
				_labelOutlookFolderDisplay.Text = outlookfolder;
				_labelOutlookFolderDisplay.LinkArea = new LinkArea(0, 0);
			}
		}

		private void _SetStatus(string source, string item, string status, int totalItemsCount,
			int finishedItemsCount)
		{
			if (InvokeRequired) {
				Invoke(new StatusChangedDelegate(_SetStatus), source, item, status, totalItemsCount,
					finishedItemsCount);
				return;
			}

			if (source != null) {
				_labelSourceDisplay.Text = source;
				_labelSourceDisplay.LinkArea = new LinkArea(0, 0);
			}

			if (item != null) {
				_labelItemDisplay.Text = item;
				_labelItemDisplay.LinkArea = new LinkArea(0, 0);
			}

			if (status != null) {
				_labelActionDisplay.Text = status;
				_labelActionDisplay.LinkArea = new LinkArea(0, 0);
			}

			// -1 means "no change" for either count. Example: total 50 and finished 60 set the bar
			// to 50 and show "60/50".
			if (totalItemsCount > -1) {
				_progressBar.Maximum = totalItemsCount;
			}

			if (finishedItemsCount > -1) {
				_progressBar.Value = Math.Min(finishedItemsCount, _progressBar.Maximum);
			}


			// The counter text is updated only when both counts are given.
			if (totalItemsCount > -1 && finishedItemsCount > -1) {
				_labelProgress.Text = $"{finishedItemsCount}/{totalItemsCount}";
				_labelProgress.LinkArea = new LinkArea(0, 0);
			}
		}

		private void _SetExportFinished() {
			if (InvokeRequired) {
				Invoke(new SetExportFinishedDelegate(_SetExportFinished));
				return;
			}

			_finished = true;
			string message;
			// An error state wins over cancellation when choosing the final message.
			if (_export.InErrorState) {
				message = "Export fehlerhaft";
			}
			else if (_canceled) {
				message = "Export abgebrochen";
			}
			else {
				message = "Export abgeschlossen";
			}

			if (_export.Protocol.Length > 0) {
				message += " (siehe Protokoll)";
			}

			_labelSourceDisplay.Text = "";
			_labelItemDisplay.Text = "";
			_labelActionDisplay.Text = message;
			_labelActionDisplay.LinkArea = new LinkArea(0, 0);
			_btnCancel.Text = "Beenden";
		}


		/// <summary>
		/// Once the text reads "Beenden", Close raises FormClosing, which passes because
		/// _CancelExport returns true.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e) {
			if (_canceled || _finished) {
				this.Close();
				return;
			}

			_CancelExport();
		}

		private void StatusForm_FormClosing(object sender, FormClosingEventArgs e) {
			// Closing during a running export asks for confirmation and is stopped on No.
			e.Cancel = !_CancelExport();
		}

		private void btnSaveProtocol_Click(object sender, EventArgs e) {
			var saveDlg = new SaveFileDialog();
			saveDlg.DefaultExt = "*.txt";
			saveDlg.Filter = "TXT Dateien|*.txt";
			// "H" has no leading zero, so 9:05:07 gives "90507" in the name.
			saveDlg.FileName = $"{DateTime.Now.ToString("yyyyMMdd_Hmmss")}_Export_Phonenumbers.txt";
			if (saveDlg.ShowDialog() == DialogResult.OK) {
				StreamWriter outfile = null;
				try {
					outfile = new StreamWriter(saveDlg.FileName, false, Encoding.UTF8);
					// RichTextBox text uses bare \n line breaks; they are turned into CRLF for the
					// file.
					outfile.Write(richTextBoxProtocol.Text.Replace("\n", "\r\n"));
					outfile.Close();
				}
				catch (Exception x) {
					// Any failure while opening or writing the file is shown to the user with its
					// message.
					MessageBox.Show(x.Message);
				}
			}
		}
	}
}
