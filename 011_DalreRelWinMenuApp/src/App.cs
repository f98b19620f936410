/*
 * Starts the menu program: reads the command line into local settings and a switch string for the
 * session, opens and logs on a DRADEREX session, then runs the main window until it closes and
 * finally closes the session. The session lives in one static field that Main fills and that the
 * error-text builder and the message filter read. Unhandled UI-thread exceptions go to
 * OnThreadException, which shows ShowExceptionHandlingForm and ends the program when that fails.
 * While the session is open, each window message passes through PreFilterMessage to the session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.Development;
using DalreRel.Win.MenuApp.Plugins;
using DalreRel.Win.MenuApp.Resources;
using DalreRel.Win.MenuLocalization;
using DRADEREX.Win32;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp
{
    /// <summary>
    /// Start of the menu program: opens the DRADEREX session, logs on and runs the main window.
    /// </summary>
    internal sealed class App : IMessageFilter
    {
        /// <summary>
        /// Null until Main creates the session; read when error text is built and by the message
        /// filter.
        /// </summary>
        private static IAMSSession _draderexSession;

        /// <summary>
        /// True while a workspace restores its windows.
        /// </summary>
        internal static bool WindowRestoreInProgress { get; set; }

        [STAThread]
        private static void Main(string[] args)
        {
            // OLE is set up for this thread before any window exists; it needs the single-threaded
            // apartment that [STAThread] gives Main.
            Application.OleRequired();
            Application.EnableVisualStyles();
            // Must run before the first window is created; WinForms throws otherwise.
            Application.SetCompatibleTextRenderingDefault(false);
            Thread.CurrentThread.Name = "GUI Thread";

            string appPath = null;
            string localBinPath = null;
            string user = string.Empty;
            int mandant = 0;
            string iconPath = null;
            bool startMinimized = false;
            bool resetSettings = false;
            string workspacePath = null;
            var startupServices = new List<string>();
            // Collects the switches passed to Open2, each followed by a space; the last space is
            // trimmed there.
            var line = new StringBuilder();

            // Switches start with '-' or '/': "name=value" for paths, "name:value" for user and client;
            // every other switch is passed on to the session; an existing file whose path starts with '/' is no switch. Other arguments are a workspace file or
            // keyword (none, empty, home, start) and the addresses to open at startup.
            foreach (string a in args)
            {
                string arg = a.Trim();
                if (arg.Length == 0)
                    continue;
                // '&&' binds tighter than '||': an argument starting with '-' is always a switch,
                // one starting with '/' only when no file exists at that path.
                if (arg[0] == '-' || arg[0] == '/' && !File.Exists(arg))
                {
                    string s = arg.Substring(1);
                    // Either '=' or ':' ends the name, whichever comes first; the value is trimmed
                    // of spaces and then of surrounding quotes. Example: -U="admin" gives name "u"
                    // (lowercased) and value admin.
                    int p = s.IndexOfAny(new[] { '=', ':' });
                    string name = (p >= 0 ? s.Substring(0, p) : s).ToLower(CultureInfo.InvariantCulture);
                    string value = p >= 0 ? s.Substring(p + 1).Trim().Trim('"', '\'') : string.Empty;
                    switch (name)
                    {
                        // Switches that end in continue are handled here only and are not passed
                        // to the session; user, client and unknown switches fall through to be
                        // appended.
                        case "apppath":
                            // A path that cannot be resolved ends the program before any session
                            // is created.
                            appPath = _GetPath(value, Strings.Invalid_appPath_parameter_specified____0___is_not_a_valid_path_);
                            if (appPath == null)
                                return;
                            continue;
                        case "localbinpath":
                            localBinPath = _GetPath(value, Strings.Invalid_localBinPath_parameter_specified____0___is_not_a_valid_path);
                            if (localBinPath == null)
                                return;
                            continue;
                        case "icon":
                            iconPath = value;
                            continue;
                        case "minimized":
                            startMinimized = true;
                            continue;
                        case "reset":
                            resetSettings = true;
                            continue;
                        case "u":
                        case "user":
                            user = value;
                            break;
                        case "m":
                        case "mand":
                            double dbl;
                            // NumberStyles.Integer allows only digits with an optional sign and
                            // surrounding spaces, so "12" gives client 12, while "12.5" or "x"
                            // leave it at 0; the switch is passed on either way.
                            if (double.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out dbl))
                                mandant = (int)dbl;
                            break;
                        case "help":
                        case "?":
                        case "h":
                            // Help ends the program without creating a session.
                            MessageBox.Show(Strings.HelpMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                    }
                    line.Append(arg).Append(' ');
                }
                else if (workspacePath == null && startupServices.Count == 0 && (File.Exists(arg) || arg.EndsWith(".amsws", StringComparison.InvariantCultureIgnoreCase) ||
                    Array.IndexOf(new[] { "none", "empty", "home", "start" }, arg.ToLowerInvariant()) >= 0))
                {
                    // Only the first non-switch argument can be the workspace, and only while no
                    // address has been collected; after that every argument, even an existing
                    // file, is an address to open.
                    workspacePath = arg;
                }
                else
                {
                    startupServices.Add(arg);
                }
            }

            // With a debugger attached the handler stays off, so unhandled UI exceptions reach the
            // debugger instead of the error form.
            if (!System.Diagnostics.Debugger.IsAttached)
                Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);

            ISessionFactory factory = AMSpp32SessionFactory.Initialize();
            _draderexSession = factory.CreateSession();
            Application.AddMessageFilter(new App());
            try
            {
                // The checks short-circuit: Logon runs only after Open2 succeeds, and IsLoggedIn
                // must still be true after Logon returns; any failure goes to the error branch.
                if (_draderexSession.Open2(appPath, localBinPath, line.ToString().TrimEnd()) && _draderexSession.Logon(mandant, user, false) && _draderexSession.IsLoggedIn)
                {
                    // Both cultures come from the session, so formatting and resource lookup
                    // follow the logged-on session.
                    Thread.CurrentThread.CurrentCulture = _draderexSession.Culture;
                    Thread.CurrentThread.CurrentUICulture = _draderexSession.Culture;

                    new DiagnosticsManager();
                    DiagnosticsManager.DRADEREXSession = _draderexSession;
                    var parameters = new DRADEREXSessionParameters(_draderexSession) { StartMinimized = startMinimized, ResetSettings = resetSettings };
                    factory.CreateSessionProxy(parameters);
                    InfragisticsLocalization.Init();

                    var mainForm = new MainForm(factory, _draderexSession, workspacePath, startupServices.ToArray(), iconPath);
                    // The window is made before it is shown: Mono leaves a window behind when it is recreated
                    // while first shown (MainForm.OnLoad changes ShowInTaskbar).
                    IntPtr handle = mainForm.Handle;
                    Application.Run(mainForm);
                }
                else
                {
                    string s = _draderexSession.GetLastErrorMessage();
                    // A failed open or logon for which the session has no message ends without any
                    // dialog.
                    if (!string.IsNullOrEmpty(s))
                        MessageBox.Show(s, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                // Runs after the main window closes, after a failed logon and when Run throws, so
                // an opened session is closed in each case.
                if (_draderexSession.IsOpened)
                    _draderexSession.Close();
            }
        }

        /// <summary>
        /// Turns value into a full path, resolving a relative one against the current directory;
        /// the directory need not exist. Empty or malformed input makes DirectoryInfo throw, which
        /// shows errorFormat with {0} as the value plus the exception text and returns null.
        /// </summary>
        private static string _GetPath(string value, string errorFormat)
        {
            try
            {
                return new DirectoryInfo(value).FullName;
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format(errorFormat, value) + "\n" + e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Shows an unhandled exception of the UI thread; the application ends when the form is left with Abort.
        /// </summary>
        internal static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                ShowExceptionHandlingForm(null, e.Exception);
            }
            catch
            {
                // Reached when the error form itself throws; the program is ended even if this
                // message box fails too.
                try
                {
                    MessageBox.Show(Strings.Exception_handling_failed__Application_will_terminate_now_,
                        string.Format(Strings.Fatal_Exception_in__0_, Application.ProductName), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// Logs the error and shows it with the option to send an error report.
        /// </summary>
        internal static void ShowExceptionHandlingForm(string message, Exception exception)
        {
            // Without an exception the text is the message alone; with both, the message, a blank
            // line and the exception text; with neither, null.
            string text = exception != null ? ExceptionHandlerHelper.GetErrorMessage(_draderexSession, exception) : null;
            text = string.IsNullOrEmpty(message) ? text : (text == null ? message : message + Environment.NewLine + Environment.NewLine + text);
            // Logged before the dialog, so the text is kept even when the user aborts.
            ExceptionHandlerHelper.WriteToErrorLog(text);
            // Abort, Retry and Ignore are offered only while the message loop runs; Abort then
            // exits, while Retry and Ignore just return to the caller.
            using (var dlg = new ExceptionHandlingForm(Application.MessageLoop ? MessageBoxButtons.AbortRetryIgnore : MessageBoxButtons.OK, text, true))
            {
                if (dlg.ShowDialog() == DialogResult.Abort && Application.MessageLoop)
                    Application.Exit();
            }
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // Returning true swallows the message; while no session is open every message goes on
            // to its window.
            if (_draderexSession != null && _draderexSession.IsOpened)
            {
                MSG msg = (MSG)m;
                return _draderexSession.PreFilterMessage(ref msg);
            }
            return false;
        }

        /// <summary>
        /// Both calls return an HRESULT, zero on success.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetCurrentProcessExplicitAppUserModelID(out IntPtr AppID);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SetCurrentProcessExplicitAppUserModelID(string AppID);
    }
}
