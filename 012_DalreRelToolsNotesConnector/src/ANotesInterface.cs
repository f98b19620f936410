using System;
using System.Globalization;
using Microsoft.VisualBasic;

namespace DalreRel.Tools.Notes.Connector
{
    /// <summary>
    /// Abstrakte Basisklasse für die Notes Schnittstellenimplementierung mit
    /// indirektem Methodenzugriff auf das Notes-System.
    /// </summary>
    abstract class ANotesInterface
    {
        protected bool m_isInitialized;
        protected bool m_isOpened;

        /// <summary>
        /// Konstruktormethode der Basisklasse
        /// </summary>
        protected ANotesInterface()
        {
            this.m_isInitialized = false;
            this.m_isOpened = false;
        }

        /// <summary>
        /// Erzeugt ein DateTime-Objekt aus dem übergebenen String
        /// </summary>
        /// <param name="dateTimeString">DateTime-String im Format YYYY-MM-DDTHH:mm:ss</param>
        /// <returns>DateTime-String als DateTime-Objekt</returns>
        protected DateTime getDateTime(string dateTimeString)
        {
            try
            {
                // "s" is the sortable pattern yyyy-MM-ddTHH:mm:ss; the invariant culture keeps the
                // parse independent of the machine's regional settings, so "2024-03-05T09:30:00"
                // parses everywhere.
                return DateTime.ParseExact(dateTimeString, "s", CultureInfo.InvariantCulture);
            }
            catch (Exception exc)
            {
                Interaction.MsgBox(exc.Message + "\r\n\r\nSource: " + exc.Source);
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Implementations receive the start and end strings unparsed; getDateTime returns
        /// DateTime.MinValue instead of throwing when a string does not match the "s" pattern.
        /// </summary>
        internal abstract void createAppointment(string subject, string body, string startDate, string endDate, bool remind,
            string attachmentFile, string notesPassword);

        internal abstract void createTask(string subject, string body, string startDate, string dueDate, bool remind,
            string remindTime, string attachmentFile, string notesPassword);
    }

    /// <summary>
    /// Zuständig für einen Notes Appointment/Calendar Eintrag
    /// </summary>
    public class AppointmentItem
    {
        private ANotesInterface notesAppItem;

        /// <summary>
        /// AppointmentItem Konstruktor
        /// </summary>
        public AppointmentItem()
        {

        }

        /// <summary>
        /// Erstellt einen neuen Notes Termineintrag im Calendar
        /// </summary>
        /// <param name="subject">Titel des Termins</param>
        /// <param name="body">Termintext</param>
        /// <param name="startDate">Datum und Zeit nach ISO 8601:2004 Notation (YYYY-MM-DDTHH:mm:ss) der Beginnzeit.</param>
        /// <param name="endDate">Datum und Zeit nach ISO 8601:2004 Notation (YYYY-MM-DDTHH:mm:ss) der Endzeit.</param>
        /// <param name="remind">Boolean-Wert ob diesen Termin an den Termin erinnert werden soll</param>
        /// <param name="display">Boolean-Wert ob der Notes Termin dem User angezeigt werden soll.</param>
        /// <param name="attachmentFile">Pfad auf eine Datei deren Inhalt als Anlage dem Notes Termin beigefügt werden soll (Optional)</param>
        /// <param name="userName">Optionaler UserName</param>
        /// <param name="password">Optionales Notes User Password</param>
        public void Add(string subject, string body, string startDate, string endDate, bool remind, bool display,
            string attachmentFile, string userName, string password)
        {
            // Nothing is created when validation fails; the user has already seen a message box
            // and Add returns without an error to the caller.
            if (this.checkParameters(display, startDate, endDate))
            {
                if (display)
                {
                    this.notesAppItem = new NotesOLE();
                }
                else
                {
                    // The silent path receives the password both here and in createAppointment,
                    // while userName is passed to neither implementation.
                    this.notesAppItem = new NotesCOM(password);
                }

                this.notesAppItem.createAppointment(subject, body, startDate, endDate, remind, attachmentFile, password);
            }
        }

        #region Interne Methoden
        /// <summary>
        /// Order matters: each string is validated on its own first so the user learns which value
        /// is malformed before the same-day rule is checked. An end before the start is not
        /// rejected.
        /// </summary>
        private bool checkParameters(bool display, string startDate, string endDate)
        {
            if (!this.validateDateTimeString(startDate))
            {
                return false;
            }

            if (!this.validateDateTimeString(endDate))
            {
                return false;
            }

            // Only silent entries are limited to one day; displayed entries may span several days.
            // For example, 2024-03-05T22:00:00 to 2024-03-06T01:00:00 passes with display true and
            // fails with display false.
            if ((!display) && (!this.isStartDateEqualEndDate(startDate, endDate)))
            {
                return false;
            }

            return true;
        }

        private bool validateDateTimeString(string dateVal)
        {
            try
            {
                DateTime.ParseExact(dateVal, "s", CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception exc)
            {
                // An empty string fails here with a FormatException; a null string fails with an
                // ArgumentNullException. Both are shown to the user rather than rethrown.
                Interaction.MsgBox(exc.Message + "\r\nBitte überprüfen Sie die übergebenen Datenstrings\r\n\r\nSource: " +
                    exc.Source);
                return false;
            }
        }

        private bool isStartDateEqualEndDate(string startDateStr, string endDateStr)
        {
            try
            {
                DateTime dateStart = System.DateTime.ParseExact(startDateStr, "s", CultureInfo.InvariantCulture);
                DateTime dateEnd = System.DateTime.ParseExact(endDateStr, "s", CultureInfo.InvariantCulture);

                // Only the calendar dates are compared, so the times of day are ignored.
                if (System.DateTime.Compare(dateStart.Date, dateEnd.Date) == 0)
                {
                    return true;
                }
                else
                {
                    Interaction.MsgBox("Bitte überprüfen Sie die übergebenen Datenstrings\r\nBeginn Datum und Ende Datum müssen am gleichen Tag sein!");
                    return false;
                }
            }
            catch (Exception exc)
            {
                Interaction.MsgBox(exc.Message + "\r\nBitte überprüfen Sie die übergebenen Datenstrings\r\n\r\nSource: " +
                    exc.Source);
                return false;
            }
        }
        #endregion
    }
}
