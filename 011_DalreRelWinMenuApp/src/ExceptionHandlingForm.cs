/*
 * Modal error dialog: a header naming the report e-mail address when one is configured, the
 * message in a read-only scrolling text box, and a button row built from the requested
 * MessageBoxButtons. Each button carries a DialogResult, so clicking it closes the dialog with
 * that result, which the caller reads from ShowDialog. The optional report button has none; it
 * opens ExceptionInterviewForm with the same message and leaves this dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.Resources;
using draderex.Menu.Core.Foundation;

namespace DalreRel.Win.MenuApp.Development
{
    /// <summary>
    /// Shows an error with the buttons asked for and, when reporting is allowed, the button that opens
    /// the error report (<see cref="ExceptionInterviewForm"/>).
    /// </summary>
    public class ExceptionHandlingForm : Form
    {
        private string _message;

        public ExceptionHandlingForm(MessageBoxButtons buttons, string message, bool allowReport)
        {
            _message = message;
            Text = Strings.Error;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            ClientSize = new Size(560, 320);

            // With no session proxy or no address configured, the header without an address is
            // used.
            string email = PlugIn.DRADEREXSessionProxy != null ? PlugIn.DRADEREXSessionProxy.Parameters.ErrorReportsEMail : null;
            var header = new Label() { Dock = DockStyle.Top, Height = 40, Padding = new Padding(6),
                Text = string.IsNullOrEmpty(email) ? Strings.ErrorHeaderNoEmail : string.Format(Strings.ErrorHeader, email) };
            var text = new TextBox() { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Text = message ?? string.Empty };
            // RightToLeft puts the first added button at the right edge, so each set is added in
            // reverse: adding Ignore, Retry, Abort shows Abort Retry Ignore from the left, and the
            // report button, added last, sits leftmost.
            var panel = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };

            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    _AddButton(panel, Strings._Ignore, DialogResult.Ignore);
                    _AddButton(panel, Strings._Retry, DialogResult.Retry);
                    _AddButton(panel, Strings._Abort, DialogResult.Abort);
                    break;
                case MessageBoxButtons.RetryCancel:
                    _AddButton(panel, Strings.Cancel, DialogResult.Cancel);
                    _AddButton(panel, Strings._Retry, DialogResult.Retry);
                    break;
                case MessageBoxButtons.YesNo:
                case MessageBoxButtons.YesNoCancel:
                    if (buttons == MessageBoxButtons.YesNoCancel)
                        _AddButton(panel, Strings.Cancel, DialogResult.Cancel);
                    _AddButton(panel, Strings.No, DialogResult.No);
                    _AddButton(panel, Strings.Yes, DialogResult.Yes);
                    break;
                case MessageBoxButtons.OKCancel:
                    _AddButton(panel, Strings.Cancel, DialogResult.Cancel);
                    _AddButton(panel, Strings.Ok, DialogResult.OK);
                    break;
                // MessageBoxButtons.OK and any set not listed get a single Close button returning
                // OK; only this case sets AcceptButton, so only here does Enter close the dialog
                // from anywhere in the form.
                default:
                    AcceptButton = _AddButton(panel, Strings._Close, DialogResult.OK);
                    break;
            }
            if (allowReport)
            {
                var report = new Button() { Text = Strings.Report__Error, AutoSize = true };
                report.Click += (s, e) =>
                {
                    using (var interview = new ExceptionInterviewForm(_message))
                        interview.ShowDialog(this);
                };
                panel.Controls.Add(report);
            }

            // The filling text box is added first: docked controls added later are laid out first,
            // so the header and button row take their strips and the text box gets the space left.
            Controls.Add(text);
            Controls.Add(header);
            Controls.Add(panel);
        }

        private Button _AddButton(FlowLayoutPanel panel, string text, DialogResult result)
        {
            var button = new Button() { Text = text, DialogResult = result, AutoSize = true };
            panel.Controls.Add(button);
            return button;
        }
    }
}
