/*
 * Shows a dialog in which the user describes the steps that led to an error, with a live read-only
 * preview of the full report. The preview combines the user's text with the report from
 * ExceptionHandlerHelper.CreateErrorReport. Next mails the report to the session's configured
 * address, and the clipboard button copies the same text.
 */
using static draderex.Menu.Core.Foundation.PlugIn;
using System;
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp
{
    public partial class ExceptionInterviewForm : Form
    {
        public ExceptionInterviewForm(string exceptionMessage)
        {
            // The message is stored before the handler call below, so that the first preview
            // already contains it.
            ExceptionMessage = exceptionMessage;

            InitializeComponent();

            Text = DalreRel.Win.MenuApp.Resources.Strings.Error_Report;
            lblErrorReport.Text = DalreRel.Win.MenuApp.Resources.Strings.Error_Report;
            lblStepsToReproduce.Text = DalreRel.Win.MenuApp.Resources.Strings.ExceptionInterviewForm_StepsToReproduce;
            lblInfoSend.Text = DalreRel.Win.MenuApp.Resources.Strings.The_following_information_will_be_sent_within_the_error_report_;
            bttnSend.Text = DalreRel.Win.MenuApp.Resources.Strings._Next;
            bttnCancel.Text = DalreRel.Win.MenuApp.Resources.Strings._Abort;

            toolTip.SetToolTip(bttnClipboard, DalreRel.Win.MenuApp.Resources.Strings.Copy_information_to_clipboard);

            // The handler is called directly to set the initial Next button state and to fill the
            // preview before any typing.
            txtbxStepsToReproduce_TextChanged(null, null);
        }

        public string ExceptionMessage { get; set; }

        /// <summary>
        /// The report is rebuilt on every read, including a fresh process snapshot from
        /// CreateErrorReport, so each keystroke updates the preview.
        /// </summary>
        public string ErrorReport { get {
                string errorReport = string.Empty;

                errorReport += DalreRel.Win.MenuApp.Resources.Strings.Steps_To_Reproduce + ":\r\n";
                // The underline has one more '=' than the heading so that it also covers the
                // colon. For example, an 18-character heading gets 19 '=' characters.
                errorReport += string.Empty.PadRight(DalreRel.Win.MenuApp.Resources.Strings.Steps_To_Reproduce.Length + 1, '=') + "\r\n";
                errorReport += (txtbxStepsToReproduce.Text ?? DalreRel.Win.MenuApp.Resources.Strings._Please_enter_).Trim() + "\r\n";
                errorReport += "\r\n\r\n";
                errorReport += DalreRel.Win.MenuApp.ExceptionHandlerHelper.CreateErrorReport(ExceptionMessage);

                return errorReport;
            }
        }

        private void bttnClipboard_Click(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(ErrorReport, true);
        }

        private void bttnSend_Click(object sender, EventArgs e)
        {
            try
            {
                string recipients = DRADEREXSessionProxy.Parameters.ErrorReportsEMail;
                string subject = DalreRel.Win.MenuApp.Resources.Strings.draderex_Error_Report;
                DiagnosticsManager.SendErrorMail(recipients, subject, ErrorReport, null);

                // The dialog closes with OK only after the mail call returns without throwing.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex) 
            {
                // On failure the error is logged and the dialog stays open, so the user can retry
                // or copy the report instead.
                DiagnosticsManager.LogError(ex);
                MessageBox.Show(DalreRel.Win.MenuApp.Resources.Strings.Sending_E_Mail_failed_, DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txtbxStepsToReproduce_TextChanged(object sender, EventArgs e)
        {
            // Next is enabled only when the steps contain something other than whitespace.
            bttnSend.Enabled = !string.IsNullOrEmpty((txtbxStepsToReproduce.Text ?? string.Empty).Trim());
            txtbxInfoSend.Text = ErrorReport;
        }
    }
}
