/*
 * Shows a fixed, always-on-top maintenance dialog. Its notice and message text are computed once
 * at construction and again on every tick of the designer's one-second timer.
 */
using System;
using System.Windows.Forms;

using DalreRel.Win.MenuApp.PlugIns.Properties;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp.PlugIns {
    public partial class RemoteShutdownForm : Form {
        private bool _isAdminUser = false;
        private bool _logoffUser = false;

        public RemoteShutdownForm(System.DateTime shutdownTime, string maintenanceMessage, bool logoffUser) {
            this.InitializeComponent();

            this.Text = Resources.Maintenance;
            this.groupBoxMaintenance.Text = Resources.Maintenance;
            this.labelMaintenanceMessageTitle.Text = Resources.Maintenance_Message;

            // Read once at construction, so later changes to the session's admin flag are not
            // reflected.
            this._isAdminUser = DRADEREXSessionProxy.Parameters.AdminUser;
            this._logoffUser = logoffUser;
            this.ShutdownTime = shutdownTime;
            this.MaintenanceMessage = maintenanceMessage;

            this._RefreshUI();
        }

        public System.DateTime ShutdownTime { get; set; }
        public string MaintenanceMessage { get; set; }

        private void timerRefresh_Tick(object sender, System.EventArgs e) {
            this._RefreshUI();
        }

        private void _RefreshUI() {
            // Time left is clamped at zero, so after the shutdown time the countdown shows 0:00
            // instead of a negative span.
            System.TimeSpan spWaitTime = this.ShutdownTime - System.DateTime.Now;
            if (spWaitTime < System.TimeSpan.Zero) {
                spWaitTime = new System.TimeSpan(0);
            }

            // Without logoff, only a fixed admin or user notice is shown; the countdown appears
            // only when the user will be logged off.
            if (!_logoffUser) {
                if (_isAdminUser) {
                    labelShutdownNotice.Text = Resources.Maintenance_AdminNotice;
                }
                else {
                    labelShutdownNotice.Text = Resources.Maintenance_UserNotice;
                }
            }
            else {
                // The m\:ss format prints the minutes and seconds components, so 4 min 7 s left
                // shows as 4:07.
                labelShutdownNotice.Text = string.Format(Resources.Maintenance_ShutdownNotice, spWaitTime.ToString(@"m\:ss"));
            }

            // A null or empty message falls back to the standard contact-your-administrator text.
            labelMaintenanceMessage.Text = !string.IsNullOrEmpty(MaintenanceMessage) ? MaintenanceMessage : DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Please_contact_your_system_administrator_for_further_information_;
        }
    }
}
