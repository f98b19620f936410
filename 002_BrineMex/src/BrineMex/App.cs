using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrineMex.Config;

namespace BrineMex {
    /// <summary>
    /// Entry point. Chooses between the settings dialog, a run with the status window, or a batch
    /// run.
    /// </summary>
    public class App {
        private const string EventLogName = "draderex";
        private const string EventSourceName = "draderex.ContactsToOutlook";

        [STAThread]
        private static int Main(string[] args) {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Enable visual styles
            Application.EnableVisualStyles();
            // Makes sure OLE is initialized on this STA thread before any form is created.
            Application.OleRequired();

            var parameter = new Parameter(args);

            // Invalid arguments only show the usage text and end with -1. No configuration is
            // loaded.
            if (parameter.ValidParams == false) {
                _ShowInfo();
                return -1;
            }

            // With -config only the settings dialog runs and no export takes place.
            if (parameter.Configuration == true) {
                // Show Configurtion-Dialog
                Application.Run(new ConfigForm(parameter.ConfigFile));
            } else {
                var configuration = new Configuration(parameter.ConfigFile);

                if (parameter.Batch == true) {
                    return _RunAsBatch(parameter, configuration);
                } else {
                    _RunWithGui(parameter, configuration);
                }
            }

            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;

            return 0;
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            // Every failure in here is swallowed, so reporting an unhandled exception can never
            // throw a second one.
            try {
                Console.WriteLine(e.ExceptionObject.ToString());
                Trace.WriteLine(e.ExceptionObject.ToString());

                // Entries are written only when both the log and the source already exist, so
                // nothing here creates an event source.
                if (EventLog.Exists(EventLogName) == true && EventLog.SourceExists(EventSourceName) == true) {
                    EventLog.WriteEntry(EventSourceName, e.ExceptionObject.ToString(), EventLogEntryType.Error);
                }
            } catch (Exception) {
            }
        }


        private static int _RunAsBatch(Parameter parameter, Configuration configuration) {
            var resetEvent = new ManualResetEvent(false);

            var exportClass = new Export(parameter, configuration);
            // The handler writes the report only when the export produced one, and it always
            // releases the waiting main thread.
            exportClass.ExportFinished += () => {
                if (exportClass.Protocol.Length > 0)
                    _WriteProtocolToEventLog(parameter, exportClass);

                resetEvent.Set();
            };


            if (exportClass.Prepare() == true) {
                exportClass.Start();
            }

            exportClass.Stop();
            // Blocks until ExportFinished has fired, so the report is in the event log before the
            // exit code is returned. This relies on ExportFinished being raised after Stop, even
            // when Prepare failed and Start was never called.
            resetEvent.WaitOne();

            // Batch exit code: 1 when the export ended in an error state, otherwise 0. The -1 for
            // invalid arguments is returned earlier in Main.
            return exportClass.InErrorState == true ? 1 : 0;
        }

        private static void _RunWithGui(Parameter parameter, Configuration configuration) {
            var statusForm = new StatusForm(parameter, configuration);

            // The status form can dispose itself while it is being constructed, and running a
            // disposed form would fail.
            if (statusForm.IsDisposed == false)
                Application.Run(statusForm);
        }

        private static void _WriteProtocolToEventLog(Parameter parameter, Export exportClass) {
            if (EventLog.Exists(EventLogName) == true && EventLog.SourceExists(EventSourceName) == true) {
                // The report starts with the parameter text, followed by a blank line and then the
                // export protocol.
                var message = parameter.ToString();
                message += Environment.NewLine + Environment.NewLine + exportClass.Protocol;

                // Failures while writing the report are swallowed, so a batch run still returns
                // its exit code.
                try {
                    while (message != null && message.Length > 0) {
                        string messagePart;
                        int messageLength;
                        var type = EventLogEntryType.Information;

                        // An export in an error state is logged as a warning for every part of the
                        // report, not as an error.
                        if (exportClass.InErrorState == true)
                            type = EventLogEntryType.Warning;
                        else {
                            type = EventLogEntryType.Information;
                        }

                        // Each event log entry gets at most 30000 characters, so a longer report
                        // becomes several consecutive entries. Example: a 65000-character message
                        // is written as 30000, 30000 and 5000.
                        if ((messageLength = message.Length) > 30000) {
                            messagePart = message.Substring(0, 30000);
                            message = message.Substring(30000);
                        } else {
                            messagePart = message;
                            message = string.Empty;
                        }

                        EventLog.WriteEntry(EventSourceName, messagePart, type);
                    }
                } catch (Exception) {
                }
            }
        }

        private static void _ShowInfo() {
            var exeName = $"{Assembly.GetEntryAssembly().GetName().Name}.exe";
            var message = new StringBuilder();

            message.Append("AUFRUFSYNTAX")
                    .Append("\n\n")
                    .Append(exeName)
                    .Append(" -s:SERVERNAME -d:DATENBANK -view:VIEW")
                    .Append(" [-config] [-cleanup] [-chooseDestination] [-batch] [-configfile:FILEPATH.XML] [-id:FELD] [-repeat:HHMM]");
            message.Append("\n\n").Append("PARAMETER").Append("\n\n");
            message.Append("-config\t Konfigurations-Dialog aufrufen (Export findet nicht statt!)").Append("\n");
            message.Append("-s\t Server").Append("\n");
            message.Append("-d\t Datenbank").Append("\n");
            message.Append("-view\t Gibt an, aus welcher View die Kontaktdaten gezogen werden")
                    .Append("\n\t (z.B.: BrineMex_Lieferanten und\n\t BrineMex_Kunden)")
                    .Append("\n");

            message.Append("\n");
            message.Append("-cleanup\t Löscht vor dem Export alle vorhandenen Kontakte\n\t im gewählten Ziel-Verzeichnis").Append("\n");
            message.Append("-chooseDestination\t Outlook-Ziel-Ordner vor dem Export auswählen").Append("\n");
            message.Append("-batch\t Meldungen werden in Windows-Logdatei geschrieben,\n\t Statusfenster wird nicht angezeigt").Append("\n");
            message.Append("-noPhoneNumberValidation   Telefon-/Faxnummern werden ohne\n\t")
                    .Append("Gültigkeitsprüfung exportiert").Append("\n");
            message.Append("-configfile\t Dateiname mit Pfad für die Konfigurationsdatei").Append("\n");
            message.Append("-id\t Feld im Outlook Kontakt, über den schon exportierte\n\t")
                    .Append(" Kontakte erkannt werden (User1, User2, User3, User4,\n\t")
                    .Append(" ReferredBy)").Append("\n");
            message.Append("-repeat\t Täglicher Wiederholungszeitpunkt, z.B. 2200 für 22:00 Uhr");

            MessageBox.Show(message.ToString(), EventSourceName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
