/*
 * Runs a maintenance logoff watcher for the menu application, driven by a Maintenance.ini file one
 * folder above the backend bin path. Register reads the configuration and starts two thread-pool
 * timers, and only when maintenance is active. The check timer rereads the ini file, keeps a
 * pending shutdown time in _shutdownTime, and uses the main form's Invoke to show, update or close
 * the countdown form on the UI thread. The shutdown timer reads that same field and kills the
 * process once the time has passed and the file still calls for a logoff. Shutdown disposes both
 * timers.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;
using static syneNor.Win32.Interop.Kernel32;
using Timer = System.Threading.Timer;

namespace DalreRel.Win.MenuApp.PlugIns
{
    public class RemoteShutdownProcessor:
     IPlugIn
        ,IPlugInManagerRegister
        ,IPlugInShutdown
    {
        #region Fields

        /// <summary>
        /// Interval defaults, in minutes. Register replaces them with configured values that are
        /// never below 1.
        /// </summary>
        int _checkInterval = 5;
        int _warningInterval = 5;
        int _logoffGraceInterval = 5;

        RemoteShutdownForm _shutdownForm;
        object _lockShutdownForm = new object();

        /// <summary>
        /// Null means no logoff is pending. It is written by _TimerCheck and read by
        /// _TimerShutdown, which run as separate timer callbacks.
        /// </summary>
        DateTime? _shutdownTime;

        Timer _timerCheck;
        Timer _timerShutdown;

        CultureInfo _cultureInfo;

        bool _enabled;
        bool _shutdownEnabled;
        bool _showScheduleMessage;

        #endregion  // Fields

        #region IPlugInManagerRegister Members

        public void Register(IPlugInManager plugInManager)
        {
            // When this flag is false, no timer is created and the plug-in does nothing after
            // registration.
            _enabled = DRADEREXSessionProxy
                .GetConfigParamBool(null, "MAINTENANCE_AKTIV", false);

            if (_enabled)
            {
                string automaticLogout =
                    DRADEREXSessionProxy.GetConfigParam(null, "MAINTENANCE_AUTOMATISCHE_ABMELDUNG", null);

                if (!string.IsNullOrEmpty(automaticLogout))
                {
                    // "All" applies automatic logoff to everyone, "User" only to non-admin users,
                    // and any other value leaves it off.
                    _shutdownEnabled =
                        string.Equals(automaticLogout, "All", StringComparison.InvariantCultureIgnoreCase) ||
                        (
                        string.Equals(automaticLogout, "User", StringComparison.InvariantCultureIgnoreCase) &&
                        !DRADEREXSessionProxy.Parameters.AdminUser
                        );
                }

                // For example, a configured "0" becomes Max(0, 1) = 1 minute, and an unparsable
                // "abc" falls back to 5.
                _checkInterval = _GetConfigParamInt(null,
                    "MAINTENANCE_UEBERPRUEFUNG_INTERVALL",  5, 1);
                _warningInterval = _GetConfigParamInt(null,
                    "MAINTENANCE_MELDUNG_INTERVALL",        5, 1);
                _logoffGraceInterval = _GetConfigParamInt(null,
                    "MAINTENANCE_ABMELDUNG_INTERVALL",      5, 1);

                _showScheduleMessage = DRADEREXSessionProxy.GetConfigParamBool(
                    null, "MAINTENANCE_HINWEIS_ANMELDUNG", false);

                // Captures the culture of the registering thread so that timer callbacks on pool
                // threads can format resource strings in the same culture.
                _cultureInfo = Thread.CurrentThread.CurrentUICulture;



                // The first check runs after 5 seconds and then every _checkInterval minutes; for
                // example, 5 minutes gives a period of 300000 ms.
                _timerCheck = new Timer(_TimerCheck, null, 5000, _checkInterval * 60 * 1000);

                if (_shutdownEnabled)
                    _timerShutdown = new Timer(_TimerShutdown, null, 10000, 5000);
            }
        }

        /// <summary>
        /// Returns the parsed setting, or defaultValue when parsing fails, raised to at least
        /// minValue.
        /// </summary>
        private int _GetConfigParamInt(string section, string param,
            int defaultValue, int minValue)
        {
            int value;

            if (!int.TryParse(
                DRADEREXSessionProxy.GetConfigParam(section, param, defaultValue.ToString()), out value
                ))
            {
                value = defaultValue;
            }

            return Math.Max(value, minValue);
        }



        #endregion  // IPlugInManagerRegister Members

        #region IPlugInShutdown Members

        /// <summary>
        /// Each timer is disposed on its own, so a failure on the first still lets the second be
        /// disposed, and both fields end up null.
        /// </summary>
        public void Shutdown()
        {
            if (_timerCheck != null)
            {
                try
                {
                    _timerCheck.Dispose();
                }
                catch (Exception ex)
                {
                    draderex.Menu.Core.Foundation.PlugIn
                        .DiagnosticsManager.LogError(ex);
                }
                finally
                {
                    _timerCheck = null;
                }
            }

            if (_timerShutdown != null)
            {
                try
                {
                    _timerShutdown.Dispose();
                }
                catch (Exception ex)
                {
                    draderex.Menu.Core.Foundation.PlugIn
                        .DiagnosticsManager.LogError(ex);
                }
                finally
                {
                    _timerShutdown = null;
                }
            }
        }

        #endregion  // IPlugInShutdown Members

        #region Methods

        private void _TimerCheck(object state)
        {
            try
            {
                // Invoke needs a window handle, so the check is retried after 1 second while
                // keeping the normal period.
                if (!MdiParentForm.Form.IsHandleCreated)
                {
                    _timerCheck.Change(1000, _checkInterval * 60 * 1000);
                    return;
                }

                // Stops this timer for good once the application is exiting or the main form is
                // gone, which avoids invoking on a disposed form.
                if (DRADEREXSessionProxy.IsExiting || MdiParentForm.Form.IsDisposed)
                {
                    _timerCheck.Change(Timeout.Infinite, Timeout.Infinite);
                    return;
                }

                var showScheduleMessage = false;

                var now = DateTime.Now;

                // Drops precision below 1000 ticks (100 microseconds) from the current time.
                now = new DateTime(
                    now.Ticks / 1000L * 1000L
                    );

                var maintenanceMode = _CheckMaintenanceIni();

                // A disabled logon gives a deadline of now plus the grace period, but it never
                // moves an existing deadline later. For example, with grace 5 and now 10:00 the
                // deadline is 10:05; at 10:05 the new value 10:10 loses to Min and stays 10:05.
                if (maintenanceMode.LogonDisabled)
                {
                    if (!_shutdownTime.HasValue)
                        _shutdownTime =
                            now.AddMinutes(_logoffGraceInterval);
                    else
                        _shutdownTime = new DateTime(
                            Math.Min(now.AddMinutes(_logoffGraceInterval).Ticks, _shutdownTime.Value.Ticks)
                            );
                }
                else if (maintenanceMode.LogoffBySchedule.HasValue)
                {
                    // A first sighting of a schedule takes the later of the schedule and now plus
                    // grace, so the user always gets at least the grace period. For example,
                    // schedule 10:02, now 10:00 and grace 5 give 10:05.
                    if (!_shutdownTime.HasValue)
                    {
                        _shutdownTime = new DateTime(
                            Math.Max(maintenanceMode.LogoffBySchedule.Value.Ticks, now.AddMinutes(_logoffGraceInterval).Ticks)
                            );
                        showScheduleMessage = true;
                    }
                    else
                    {
                        // The schedule moved past the current deadline, so the later time is
                        // adopted.
                        if (
                        _shutdownTime < maintenanceMode.LogoffBySchedule
                        )
                        {
                            _shutdownTime = maintenanceMode.LogoffBySchedule;
                            showScheduleMessage = true;
                        }
                        else if (
                        _shutdownTime > (maintenanceMode.LogoffBySchedule.Value.AddMinutes(_logoffGraceInterval))
                        )
                        {
                            if (_shutdownTime > now.AddMinutes(_logoffGraceInterval))
                            {
                                _shutdownTime = new DateTime(
                                    Math.Max(maintenanceMode.LogoffBySchedule.Value.Ticks, now.AddMinutes(_logoffGraceInterval).Ticks)
                                    );
                                showScheduleMessage = true;
                            }
                        }
                    }
                }
                else
                {
                    // With no logon block and no valid schedule, any pending logoff is cancelled.
                    _shutdownTime = null;
                }

                // The countdown form appears once the deadline falls within the warning interval.
                // With warning 5 and a deadline of 10:05, it shows from 10:00 on; otherwise any
                // open form is closed.
                if (_shutdownTime.HasValue &&
                    now.AddMinutes(_warningInterval) >= _shutdownTime
                    )
                {
                    MdiParentForm.Form.Invoke(new Action<DateTime, string>(_ShowMaintenanceDialog), _shutdownTime.Value, maintenanceMode.MaintenanceMessage);
                }
                else
                {
                    MdiParentForm.Form.Invoke(new Action(_CloseMaintenanceDialog));
                }

                // Needs both the configuration flag and a deadline change caused by the schedule
                // during this check.
                if (_showScheduleMessage && showScheduleMessage)
                {
                    Thread.CurrentThread.CurrentUICulture = _cultureInfo;

                    // The message shows the scheduled time, not the adjusted deadline.
                    var message = string.Format(Properties.Resources.Maintenance_LogonMessage, maintenanceMode.LogoffBySchedule);
                    message += Environment.NewLine;
                    message += Environment.NewLine;

                    if (string.IsNullOrEmpty(maintenanceMode.MaintenanceMessage))
                    {
                        message += Properties.Resources.Please_contact_your_system_administrator_for_further_information_;
                    }
                    else
                    {
                        message += maintenanceMode.MaintenanceMessage;
                    }

                    // The message box is shown on the UI thread, owned by the main form, and this
                    // callback blocks until the user dismisses it.
                    MdiParentForm.Form.Invoke(new Func<IWin32Window, string, string, MessageBoxButtons, MessageBoxIcon, DialogResult>(MessageBox.Show),
                        MdiParentForm.Form, message, Properties.Resources.Maintenance, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (ObjectDisposedException ode)
            {
                // A disposed form during shutdown is traced rather than logged as an error.
                Trace.TraceInformation(ode.ToString());
            }
            catch (Exception ex)
            {
                draderex.Menu.Core.Foundation.PlugIn
                    .DiagnosticsManager.LogError(ex);
            }
        }

        /// <summary>
        /// Acts only after the deadline has passed. The ini file is read again so that maintenance
        /// lifted since the last check does not end the process.
        /// </summary>
        private void _TimerShutdown(object state)
        {
            if (_shutdownEnabled && _shutdownTime.HasValue)
            {
                if (_shutdownTime <= DateTime.Now)
                {
                    try
                    {
                        var maintenanceMode = _CheckMaintenanceIni();

                        // A schedule must lie strictly in the past, while a logon block alone is
                        // enough.
                        if (maintenanceMode.LogonDisabled ||
                            (maintenanceMode.LogoffBySchedule.HasValue &&
                            maintenanceMode.LogoffBySchedule < DateTime.Now)
                            )
                        {
                            // The kill is run through the main form's Invoke, so it happens on the
                            // UI thread.
                            MdiParentForm.Form.Invoke(new Action(_Exit));
                        }
                    }
                    catch (Exception ex)
                    {
                        draderex.Menu.Core.Foundation.PlugIn
                            .DiagnosticsManager.LogError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. It creates the form once, owned by the main form, and later calls
        /// only update its time and message.
        /// </summary>
        private void _ShowMaintenanceDialog(DateTime shutdownTime, string maintenanceMessage)
        {
            lock (_lockShutdownForm)
            {
                if (_shutdownForm == null || _shutdownForm.IsDisposed)
                {
                    _shutdownForm = new RemoteShutdownForm(shutdownTime, maintenanceMessage, _shutdownEnabled);
                    _shutdownForm.Show(MdiParentForm.Form);
                }
                else
                {
                    _shutdownForm.ShutdownTime = shutdownTime;
                    _shutdownForm.MaintenanceMessage = maintenanceMessage;
                }
            }
        }

        /// <summary>
        /// The field is reset to null even when closing fails, so the next show creates a new form.
        /// </summary>
        private void _CloseMaintenanceDialog()
        {
            lock (_lockShutdownForm)
            {
                if (_shutdownForm != null && !_shutdownForm.IsDisposed)
                {
                    try
                    {
                        _shutdownForm.Close();
                        _shutdownForm.Dispose();
                    }
                    catch (Exception ex)
                    {
                        draderex.Menu.Core.Foundation.PlugIn
                            .DiagnosticsManager.LogError(ex);
                    }
                }

                _shutdownForm = null;
            }
        }

        private void _Exit()
        {
            // Kill ends the process at once without normal application shutdown.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Holds the result of one read of the maintenance file.
        /// </summary>
        internal class MaintenanceMode
        {
            public bool LogonDisabled { get; set; }
            public string MaintenanceMessage { get; set; }
            public DateTime? LogoffBySchedule { get; set; }
        }

        private MaintenanceMode _CheckMaintenanceIni()
        {
            var logonDisabled = false;
            string maintenanceMessage = null;
            DateTime? logoffBySchedule = null;

            // Resolves Maintenance.ini in the parent folder of the backend bin path.
            var maintenanceFile = new FileInfo(Path.GetFullPath(Path.Combine(DRADEREXSessionProxy.Backend.BinPath, @"..\Maintenance.ini")));

            // A missing file yields the defaults: no logon block, no schedule and a null message.
            if (maintenanceFile.Exists)
            {
                // Only the exact value 1 counts as a disabled logon.
                logonDisabled = UnsafeNativeMethods.GetPrivateProfileInt(
                   "Maintenance", "LogonDisabled", 0, maintenanceFile.FullName
                  ) == 1;

                var lpszDateTime = new StringBuilder(1024);
                UnsafeNativeMethods.GetPrivateProfileString(
                    "Maintenance", "LogoffBySchedule",
                    null, lpszDateTime, 1024, maintenanceFile.FullName);

                DateTime parseResult;
                // Accepts yyyy-MM-ddTHH:mm with optional seconds; any other text leaves the
                // schedule null. The parsed time is compared with local DateTime.Now.
                if (DateTime.TryParseExact(lpszDateTime.ToString().Trim(),
                    new string[] { @"yyyy-MM-dd\THH:mm", @"yyyy-MM-dd\THH:mm:ss" },
                    Thread.CurrentThread.CurrentUICulture,
                    DateTimeStyles.None, out parseResult)
                    )
                {
                    logoffBySchedule = parseResult;
                }

                var lpszMessage = new StringBuilder(1024);
                UnsafeNativeMethods.GetPrivateProfileString(
                    "Maintenance", "Message",
                    null, lpszMessage, 1024, maintenanceFile.FullName);

                // A missing key gives an empty string, which the schedule message replaces with
                // the contact-administrator text.
                maintenanceMessage = lpszMessage.ToString();
            }

            return new MaintenanceMode
            {
                LogonDisabled = logonDisabled,
                LogoffBySchedule = logoffBySchedule,
                MaintenanceMessage = maintenanceMessage
            };
        }

        #endregion  // Methods
    }
}
