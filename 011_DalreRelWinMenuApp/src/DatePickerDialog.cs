/*
 * Fixed-size tool window holding one month calendar for picking a single day: clicking a day or
 * pressing Enter sets DialogResult to OK, Escape to Cancel, and setting DialogResult on a modal
 * dialog closes it. Date, MinDate and MaxDate read and write the calendar directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp
{
    /// <summary>
    /// Month calendar for the engine's date fields; a click on a day or Enter confirms, Escape cancels.
    /// </summary>
    public class DatePickerDialog : Form
    {
        private MonthCalendar _calendar;

        public DatePickerDialog()
        {
            _calendar = new MonthCalendar();
            // With one selectable day, SelectionStart is the chosen date.
            _calendar.MaxSelectionCount = 1;
            _calendar.Location = new Point(0, 0);
            _calendar.DateSelected += (s, e) => { DialogResult = DialogResult.OK; };
            _calendar.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    DialogResult = DialogResult.OK;
                else if (e.KeyCode == Keys.Escape)
                    DialogResult = DialogResult.Cancel;
            };
            Controls.Add(_calendar);
            Text = Resources.Strings.Select_Date;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            // The window is sized to the calendar, which sits at the top-left corner.
            ClientSize = _calendar.Size;
        }

        public DateTime Date
        {
            get { return _calendar.SelectionStart; }
            set { _calendar.SetDate(value); }
        }

        public DateTime MinDate
        {
            get { return _calendar.MinDate; }
            set { _calendar.MinDate = value; }
        }

        public DateTime MaxDate
        {
            get { return _calendar.MaxDate; }
            set { _calendar.MaxDate = value; }
        }
    }
}
