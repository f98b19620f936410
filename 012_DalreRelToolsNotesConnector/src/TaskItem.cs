/*
 * Public entry point for adding a task. It checks that the start, due and reminder strings parse
 * in the sortable "s" format, then hands the task to a connector: NotesOLE, which opens it in the
 * client for editing, or NotesCOM, built with the password. Bad input shows a message box and
 * creates nothing.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Domino;

namespace DalreRel.Tools.Notes.Connector
{
    public class TaskItem
    {
        #region "Private Members"

        /// <summary>
        /// Replaced by a new connector on each AddEx call that passes validation.
        /// </summary>
        private ANotesInterface notesTaskItem;

        #endregion

        #region "Public Methods"

        public void Add(string subject, string body, string dueDate, bool remind, string remindTime, bool display, string attachmentFile, 
            string userName, string password)
        {
            // Add uses the due date as the start date too.
            AddEx(subject, body, dueDate, dueDate, remind, remindTime, display, attachmentFile, userName, password);
        }

        public void AddEx(string subject, string body, string startDate, string dueDate, bool remind, string remindTime, bool display, string attachmentFile,
            string userName, string password)
        {
            if (checkParameters(startDate, dueDate, remindTime))
            {
                // true picks the UI connector; false picks NotesCOM with the password.
                if (display)
                {
                    notesTaskItem = new NotesOLE();
                }
                else
                {
                    notesTaskItem = new NotesCOM(password);
                }
                notesTaskItem.createTask(subject, body, startDate, dueDate, remind, remindTime, attachmentFile,
                    password);
            }            
        }

     
        #endregion

        #region "Private Methods"
        
        /// <summary>
        /// Stops at the first string that fails, with one message box for it. remindTime is checked
        /// even when remind is false, so it must always be a valid "s" string.
        /// </summary>
        private bool checkParameters(string startDate, string dueDate, string remindTime)
        {
                if (!validateDateTimeString(startDate)) 
                {
                    return false;
                }
                if (!validateDateTimeString(dueDate))
                {
                    return false;
                }
                if (!validateDateTimeString(remindTime))
                {
                    return false;
                }
                return true;
        }

        private bool validateDateTimeString(string dateVal)
        {
            try
            {
                // A null string throws too and is reported the same way as a bad format.
                DateTime dt = DateTime.ParseExact(dateVal, "s", System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message + "\r\nBitte überprüfen Sie die übergebenen Datenstrings" +
                    "\r\n\r\nSource: " + ex.Source, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
                return false;
            }
        }

        #endregion
    }
}
