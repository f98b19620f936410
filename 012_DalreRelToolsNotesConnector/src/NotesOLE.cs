/*
 * Creates calendar appointments and tasks in the user's mail database through late-bound COM
 * calls, then opens each one in the desktop client for editing. The constructor runs three steps
 * in a fixed order: it creates the session, then creates the UI workspace, then opens the mail
 * database named by the session's environment. Each step is guarded by a flag, so a failed step
 * leaves later work disabled. Both create methods fill items on a new document, write a rich-text
 * body with an optional attachment, run the form's computation and pass the document to
 * showDocInEditMode. Every method catches its own exceptions and reports them in a message box
 * instead of throwing.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DalreRel.Tools.Notes.Connector
{
    /// <summary>
    /// Implements the create operations of ANotesInterface. The m_isInitialized and m_isOpened
    /// flags read here are not declared in this class, so they come from that base type; the
    /// workspace flag belongs to this class.
    /// </summary>
    class NotesOLE : ANotesInterface
    {

        #region "Private Properties"

        /// <summary>
        /// Session object returned by CreateObject. It is held as a plain object, so every member
        /// is reached by late binding. openUserMailDB reads the mail server and mail file from it.
        /// </summary>
        private Object m_notesSession; //As NotesSession
        /// <summary>
        /// UI workspace, used only by showDocInEditMode to open the finished document in an editor.
        /// </summary>
        private Object m_notesWorkspace; //As NotesUIWorkspace
        /// <summary>
        /// Mail database returned by GetDataBase. Both create methods make their documents in it
        /// and read its calendar profile.
        /// </summary>
        private Object m_notesUserMailDB;
        /// <summary>
        /// Document most recently created, shared with showDocInEditMode. Each create call
        /// overwrites it, and EditDocument may replace it through its copy-back argument.
        /// </summary>
        private Object m_notesDocument;
        /// <summary>
        /// Calendar profile document. It is fetched again for each appointment and for each task
        /// that asks for a reminder, and it supplies DefaultDuration, AppointmentLead and TaskLead.
        /// </summary>
        private Object m_mailProfile;
        /// <summary>
        /// Body rich-text item of the current document; line breaks, text and the attachment are
        /// appended to it in sequence.
        /// </summary>
        private Object m_notesRichTextItem;

        /// <summary>
        /// Set only when CreateObject returned a workspace; showDocInEditMode does nothing while it
        /// is false.
        /// </summary>
        private bool m_isWorkspaceInitialized;

        #endregion

        #region "Ctor"

        /// <summary>
        /// Order matters: openUserMailDB returns at once unless initSession has set
        /// m_isInitialized, so the session must exist first. None of the three steps throws. A
        /// failure shows a message and leaves its flag false, so the object is still built and
        /// later create calls quietly do nothing.
        /// </summary>
        public NotesOLE()
        {
            this.m_isWorkspaceInitialized = false;
            initSession();
            initWorkspace();
            openUserMailDB();
        }

        #endregion

        #region "Public and Internal Methods"

        /// <summary>
        /// Builds an Appointment document in the mail database and opens it for editing; when the
        /// database never opened, the call does nothing at all. The end time comes from endDate
        /// only when its string differs from startDate. Equal strings mean the length is taken from
        /// the calendar profile.
        /// </summary>
        internal override void createAppointment(string subject, string body, string startDate, string endDate, bool remind, string attachmentFile, string notesPassword) {

            try
            {
                // Base-class flag, set by openUserMailDB only after the database reported IsOpen.
                if (m_isOpened)
                {
                    //New Notes Document
                    m_notesDocument = NewLateBinding.LateGet(this.m_notesUserMailDB, null, "CreateDocument", new object[0], null, null, null);

                    //Append Item "Subjekt"
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "Form", "Appointment" }, null, null, null, true);
                    // copyBack marks which arguments the late-bound call may write back. After the
                    // call, a true entry means objArgs holds a possibly new value, which is copied
                    // into the local. Only the value at index 1 is marked, never the item name.
                    object[] objArgs = new object[] { "Subject", subject };
                    bool[] copyBack = new bool[] { false, true };
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);
                    if (copyBack[1]) 
                    {
                        subject = (string)Conversions.ChangeType(objArgs[1], typeof(string));
                    }

                    //Append StartDate to Document
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "StartDate", getDateTime(startDate) }, null, null, null, true);
                    // The same start value is stored under StartDateTime and StartTime as well as
                    // StartDate, and getDateTime is called anew for each item.
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "StartDateTime", getDateTime(startDate) }, null, null, null, true);
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "StartTime", getDateTime(startDate) }, null, null, null, true);

                    //Get Profile Document
                    this.m_mailProfile = NewLateBinding.LateGet(this.m_notesUserMailDB, null, "GetProfileDocument", new object[] { "CalendarProfile" }, null, null, null);

                    // Compares the raw strings with a binary comparison, not the parsed times. Two
                    // different spellings of the same instant therefore count as different and
                    // take this branch.
                    if (Operators.CompareString(startDate, endDate, false) != 0)
                    {
                        //Append EndDate to Document
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "EndDate", getDateTime(endDate) }, null, null, null, true);
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "EndDateTime", getDateTime(endDate) }, null, null, null, true);
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "EndTime", getDateTime(endDate) }, null, null, null, true);
                    }
                    else
                    {
                        //Calculate End Date 
                        int durationInMinutes = 60; 
                        // DefaultDuration is read from the profile; without that item the length
                        // stays 60 minutes. Example: a start of 10:00 with DefaultDuration 45
                        // gives an end of 10:45, and with no item the end is 11:00.
                        if (Conversions.ToBoolean(NewLateBinding.LateGet(m_mailProfile, null, "HasItem", new object[] { "DefaultDuration" }, null, null, null)))
                        {
                            // GetItemValue returns an array, so index 0 picks its first element
                            // before ToInteger converts it.
                            durationInMinutes = Conversions.ToInteger(NewLateBinding.LateIndexGet(NewLateBinding.LateGet(m_mailProfile, null, "GetItemValue", new object[] { "DefaultDuration" }, null, null, null), new object[] { 0 }, (string[])null));
                        }
                        // The computed end is based on getDateTime(startDate), and all three end
                        // items below receive it.
                        DateTime endDateTimeVal = this.getDateTime(startDate).AddMinutes((double)durationInMinutes);

                        // Each end item is appended with its value marked for copy-back. A value
                        // that comes back changed is read into endDateTimeVal before the next item
                        // uses it.
                        objArgs = new object[] { "EndDate", endDateTimeVal };
                        copyBack = new bool[] { false, true };
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);                     
                        if (copyBack[1]) {
                            endDateTimeVal = (DateTime)Conversions.ChangeType(objArgs[1], typeof(DateTime));
                        }

                        objArgs = new object[] { "EndDateTime", endDateTimeVal };
                        copyBack = new bool[] { false, true};
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);                     
                        if (copyBack[1]) {
                            endDateTimeVal = (DateTime)Conversions.ChangeType(objArgs[1], typeof(DateTime));
                        }

                        objArgs = new object[] { "EndTime", endDateTimeVal };
                        copyBack = new bool[] { false, true };
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);
                        if (copyBack[1])
                        { 
                            endDateTimeVal = (DateTime)Conversions.ChangeType(objArgs[1], typeof(DateTime));
                        }
                    }

                    //Handle reminders
                    if (remind)
                    {
                        // Reminder items: Alarms holds the string "1", $Alarm holds the number 1,
                        // and $AlarmDescription repeats the subject.
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "Alarms", "1" }, null, null, null, true);
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "$Alarm", 1 }, null, null, null, true);

                        objArgs = new object[] { "$AlarmDescription", subject };
                        copyBack = new bool[] { false, true };
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);
                        if (copyBack[1]) {
                            subject = (string)Conversions.ChangeType(objArgs[1], typeof(string));
                        }

                        // $AlarmMemoOptions is stored as an empty string.
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "$AlarmMemoOptions", "" }, null, null, null, true);

                        // The default offset is -30. With an AppointmentLead item, its first value
                        // is multiplied by -1, so a lead of 15 becomes -15. The result is
                        // converted to short, so a value outside that range raises an exception
                        // that the catch block reports.
                        short alarmOffsetInMinutes = -30; 
                        if (Conversions.ToBoolean(NewLateBinding.LateGet(m_mailProfile, null, "HasItem", new object[] { "AppointmentLead" }, null, null, null)))
                        {
                            alarmOffsetInMinutes = Conversions.ToShort(Operators.MultiplyObject(NewLateBinding.LateIndexGet(NewLateBinding.LateGet(m_mailProfile, null, "GetItemValue", new object[] { "AppointmentLead" }, null, null, null), new object[] { 0 }, (string[])null), -1));
                        }
                        objArgs = new object[] { "$AlarmOffset", alarmOffsetInMinutes };
                        copyBack = new bool[] { false, true};
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);
                        if (copyBack[1]) {
                            alarmOffsetInMinutes = (short)Conversions.ChangeType(objArgs[1], typeof(short));
                        }

                        // The unit written for appointments is "M"; createTask writes "D" instead.
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "$AlarmUnit", "M" }, null, null, null, true);
                    }

                    //Create RichTextItem
                    m_notesRichTextItem = NewLateBinding.LateGet(this.m_notesDocument, null, "CreateRichTextItem", new object[] { "Body" }, null, null, null);

                    //Append Body to RichTextItem
                    NewLateBinding.LateCall(this.m_notesRichTextItem, null, "AddNewLine", new object[] { 1 }, null, null, null, true);

                    // AppendText takes the body as its only argument, marked for copy-back; the
                    // AddNewLine(1) call just before puts one new line ahead of it.
                    objArgs = new object[] { body };
                    copyBack = new bool[] { true };
                    NewLateBinding.LateCall(this.m_notesRichTextItem, null, "AppendText", objArgs, null, null, copyBack, true);
                    if (copyBack[0]) {
                        body = (string)Conversions.ChangeType(objArgs[0], typeof(string));
                    }

                    // A null or empty path skips the attachment entirely, including its two
                    // leading new lines.
                    if (!string.IsNullOrEmpty(attachmentFile))
                    {
                        NewLateBinding.LateCall(this.m_notesRichTextItem, null, "AddNewLine", new object[] { 2 }, null, null, null, true);

                        // EmbedObject receives the embed type, an empty second argument and the
                        // file path; only the path is marked for copy-back.
                        objArgs = new object[] { Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", attachmentFile };
                        copyBack = new bool[] { false, false, true};
                        NewLateBinding.LateCall(this.m_notesRichTextItem, null, "EmbedObject", objArgs, null, null, copyBack, true);
                        if (copyBack[2]) {
                            attachmentFile = (string)Conversions.ChangeType(objArgs[2], typeof(string));
                        }
                    }

                    // One closing new line follows the body whether or not a file was attached.
                    NewLateBinding.LateCall(this.m_notesRichTextItem, null, "AddNewLine", new object[] { 1 }, null, null, null, true);

                    //compute document on created document
                    NewLateBinding.LateCall(this.m_notesDocument, null, "ComputeWithForm", new object[] { true, false }, null, null, null, true);

                    //open document in edit mode
                    showDocInEditMode();
                }
            }
            catch (Exception ex)
            {
                // Any failure from a late-bound call lands here. The message and source are shown,
                // and the document built so far stays in m_notesDocument without being opened.
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source, MsgBoxStyle.OkOnly, null);
                // ClearProjectError resets the Visual Basic runtime's Err state after the handled
                // exception.
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Builds a Task document the same way as createAppointment, but with start and due items,
        /// a computed DueState and a reminder offset measured from the due time. Dates must be in
        /// the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) because they are parsed here with
        /// ParseExact. Any other form throws and is reported by the catch block.
        /// </summary>
        internal override void createTask(string subject, string body, string startDate, string dueDate, bool remind, string remindTime, string attachmentFile, string notesPassword)
        {
            try
            {
                if (m_isOpened)
                {
                    //New Notes Document
                    m_notesDocument = NewLateBinding.LateGet(this.m_notesUserMailDB, null, "CreateDocument", new object[0], null, null, null);

                    //Append Item "Subjekt"
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "Form", "Task" }, null, null, null, true);

                    object[] objArgs = new object[] { "Subject", subject };
                    bool[] copyBack = new bool[] { false, true };
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);
                    if (copyBack[1])
                    {
                        subject = (string)Conversions.ChangeType(objArgs[1], typeof(string));
                    }

                    //Append StartDate to Document
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "StartDate", getDateTime(startDate) }, null, null, null, true);
                    // Unlike appointments, the start is stored only as StartDate and
                    // StartDateTime.
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "StartDateTime", getDateTime(startDate) }, null, null, null, true);
                    
                    // The due value fills DueDate, DueDateTime and EndDate.
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "DueDate", getDateTime(dueDate) }, null, null, null, true);
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "DueDateTime", getDateTime(dueDate) }, null, null, null, true);
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "EndDate", getDateTime(dueDate) }, null, null, null, true);

                    // Parsed here independently of getDateTime so that calendar days can be
                    // compared with today.
                    DateTime dStartDate = DateTime.ParseExact(startDate, "s", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime dDueDate = DateTime.ParseExact(dueDate, "s", System.Globalization.CultureInfo.InvariantCulture);
                    // DueState is 0 when the due day is before today, 2 when both the due day and
                    // the start day are after today, and 1 otherwise. Example: a start of today
                    // and a due date of tomorrow gives 1, since the start is not after today. Only
                    // the date parts are compared, so times of day play no part.
                    if (DateTime.Compare(dDueDate.Date, DateAndTime.Today) < 0)
                    {
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "DueState", 0}, null, null, null, true);
                    }
                    else if ((DateTime.Compare(dDueDate.Date, DateAndTime.Today) > 0) & (DateTime.Compare(dStartDate.Date, DateAndTime.Today) > 0))
                    {
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "DueState", 2 }, null, null, null, true);
                    }
                    else
                    {
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "DueState", 1 }, null, null, null, true);
                    }
                    // The profile is fetched only when a reminder is asked for.
                    if (remind)
                    {
                        //Get Profile Document
                        this.m_mailProfile = NewLateBinding.LateGet(this.m_notesUserMailDB, null, "GetProfileDocument", new object[] { "CalendarProfile" }, null, null, null);

                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "Alarms", "1" }, null, null, null, true);
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "$Alarm", 1 }, null, null, null, true);

                        objArgs = new object[] {"$AlarmDescription", subject};
                        copyBack = new bool[] { false, true};
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", objArgs, null, null, copyBack, true);
                        if (copyBack[1])
                        {
                            subject = (string)Conversions.ChangeType(objArgs[1], typeof(string)); ;
                        }

                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "$AlarmMemoOptions", "" }, null, null, null, true);

                        // Parsing fails on a null or malformed remindTime. TaskItem validates this
                        // string before calling.
                        DateTime remindDateTimeVal = DateTime.ParseExact(remindTime, "s", System.Globalization.CultureInfo.InvariantCulture);

                        // Minutes from the due time to the remind time, so a reminder earlier than
                        // the due time gives a negative number. Example: due at 12:00 and remind
                        // at 09:00 on the same day gives -180.
                        double taskLeadOffsetInMinuites = (double)DateAndTime.DateDiff(DateInterval.Minute, dDueDate, remindDateTimeVal, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

                        // Offsets under a full day (1440 minutes) either way are replaced by whole
                        // days: the first TaskLead value times -1440, or -1440 when the profile
                        // has no TaskLead. So -180 becomes -1440 by default, and a TaskLead of 2
                        // gives -2880. Offsets of exactly a day or more are kept as computed.
                        if (System.Math.Abs(taskLeadOffsetInMinuites) < 1440)
                        {
                            if (Conversions.ToBoolean(NewLateBinding.LateGet(m_mailProfile, null, "HasItem", new object[] { "TaskLead" }, null, null, null)))
                            {
                                taskLeadOffsetInMinuites = Conversions.ToDouble(Operators.MultiplyObject(NewLateBinding.LateIndexGet(NewLateBinding.LateGet(m_mailProfile, null, "GetItemValue", new object[] { "TaskLead" }, null, null, null), new object[] { 0 }, (string[])null), -1440));
                            }
                            else
                            {
                                taskLeadOffsetInMinuites = -1440.0;
                            }
                        }

                        objArgs = new object[] { "$AlarmOffset", taskLeadOffsetInMinuites };
                        copyBack = new bool[] { false, true};
                        // $AlarmOffset is the only item written with ReplaceItemValue rather than
                        // AppendItemValue. Its value is marked for copy-back like the others.
                        NewLateBinding.LateCall(this.m_notesDocument, null, "ReplaceItemValue", objArgs, null, null, copyBack, true);
                        if (copyBack[1]) {
                            taskLeadOffsetInMinuites = (double)Conversions.ChangeType(objArgs[1], typeof(double));
                        }
         
                        NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "$AlarmUnit", "D" }, null, null, null, true);

                    }

                    //Create RichTextItem
                    m_notesRichTextItem = NewLateBinding.LateGet(this.m_notesDocument, null, "CreateRichTextItem", new object[] { "Body" }, null, null, null);

                    //Append Body to RichTextItem
                    NewLateBinding.LateCall(m_notesRichTextItem, null, "AddNewLine", new object[] { 1 }, null, null, null, true);

                    objArgs = new object[] { body };
                    copyBack = new bool[] {true};
                    NewLateBinding.LateCall(this.m_notesRichTextItem, null, "AppendText", objArgs, null, null, copyBack, true);
                    if (copyBack[0])
                    {
                        body = (string)Conversions.ChangeType(objArgs[0], typeof(string));
                    }

                    // Same attachment handling as for appointments: nothing is embedded for a null
                    // or empty path.
                    if (!string.IsNullOrEmpty(attachmentFile))
                    {
                        NewLateBinding.LateCall(this.m_notesRichTextItem, null, "AddNewLine", new object[] { 2 }, null, null, null, true);

                        objArgs = new object[] { Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", attachmentFile};
                        copyBack = new bool[] { false, false, true};
                        NewLateBinding.LateCall(this.m_notesRichTextItem, null, "EmbedObject", objArgs, null, null, copyBack, true);
                        if (copyBack[2])
                        {
                            attachmentFile = (string)Conversions.ChangeType(objArgs[2], typeof(string));
                        }
                    }

                    NewLateBinding.LateCall(this.m_notesRichTextItem, null, "AddNewLine", new object[] { 1 }, null, null, null, true);

                    //compute document on created document
                    NewLateBinding.LateCall(this.m_notesDocument, null, "ComputeWithForm", new object[] { true, false }, null, null, null, true);
                    // tmpNewDoc is appended after ComputeWithForm, so the form's computation has
                    // already run when it is added.
                    NewLateBinding.LateCall(this.m_notesDocument, null, "AppendItemValue", new object[] { "tmpNewDoc ", "1" }, null, null, null, true);

                    //open document in edit mode
                    showDocInEditMode();
                }
            }
            catch (Exception ex)
            {
                // Reporting matches createAppointment; a task that failed partway is left
                // unopened.
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Creates the session through its COM ProgID, which needs those COM classes registered on
        /// the machine. Repeated calls do nothing once m_isInitialized is set.
        /// </summary>
        private void initSession()
        {
            //http://www-10.lotus.com/ldd/notesua.nsf/1fbc4c5600bd0029052564ff005a1basyf5cd14058-notes-8.0-doc-basics.pdf
            try
            {
                if (!m_isInitialized)
                {
                    this.m_notesSession = Interaction.CreateObject("Notes.NotesSession", "");

                    if (m_notesSession != null)
                    {
                        // The flag is set only for a non-null object; if it stays false,
                        // openUserMailDB skips its work.
                        m_isInitialized = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Same pattern as initSession, but for the UI workspace, guarded by this class's own flag.
        /// </summary>
        private void initWorkspace()
        {
            try
            {
                if (!m_isWorkspaceInitialized)
                {
                    this.m_notesWorkspace = Interaction.CreateObject("Notes.NotesUIWorkspace", "");

                    if (m_notesWorkspace != null)
                    {
                        m_isWorkspaceInitialized = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Opens the mail database named by the session's MailServer and MailFile environment
        /// values. It needs a session from initSession and does nothing once m_isOpened is set.
        /// </summary>
        private void openUserMailDB()
        {
            try
            {
                if (!m_isOpened)
                {
                    if (this.m_isInitialized)
                    {

                        string server;
                        object[] objArgs;
                        server = Conversions.ToString(NewLateBinding.LateGet(this.m_notesSession, null, "GetEnvironmentString", new object[] { "MailServer", true }, null, null, null));
                        string database;
                        database = Conversions.ToString(NewLateBinding.LateGet(this.m_notesSession, null, "GetEnvironmentString", new object[] { "MailFile", true }, null, null, null));

                        // server and database are marked for copy-back and refreshed afterwards;
                        // the third argument, false, is passed unmarked.
                        objArgs = new object[] { server, database, false };
                        bool[] copyBack = new bool[] { true, true, false};
                        object databaseObj = NewLateBinding.LateGet(this.m_notesSession, null, "GetDataBase", objArgs, null, null, copyBack); 
                        if (copyBack[0])
                        {
                            server = (string)Conversions.ChangeType(objArgs[0], typeof(string));
                        }
                        if (copyBack[1])
                        {
                            database = (string)Conversions.ChangeType(objArgs[1], typeof(string));
                        }
                        this.m_notesUserMailDB = databaseObj;

                        // m_isOpened becomes true only when GetDataBase returned an object whose
                        // IsOpen reports true; otherwise both create methods skip all work.
                        if (m_notesUserMailDB != null && Conversions.ToBoolean(NewLateBinding.LateGet(this.m_notesUserMailDB, null, "IsOpen", new object[0], null, null, null)))
                        {
                            m_isOpened = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Opens m_notesDocument in the client's editor through the workspace's EditDocument. It
        /// needs both the open database and the workspace, and it skips a null document.
        /// </summary>
        private void showDocInEditMode()
        {
            try
            {
                if (this.m_isOpened & this.m_isWorkspaceInitialized)
                {
                    if (m_notesDocument != null)
                    {
                        // The document sits at index 1, the only argument marked for copy-back, so
                        // the editor's document may replace m_notesDocument.
                        object[] objArgs = new object[] { true, m_notesDocument, 0, "", false, true};
                        bool[] copyBack = new bool[] { false, true, false, false, false, false};
                        NewLateBinding.LateCall(this.m_notesWorkspace, null, "EditDocument", objArgs, null, null, copyBack, true);
                        if (copyBack[1])
                        {
                            m_notesDocument = objArgs[1];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        #endregion

    }
}
