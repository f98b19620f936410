/*
 * Creates calendar appointments and to-do tasks in the signed-in user's Notes mail database
 * through the Domino COM classes. The constructor opens a Notes session with the given password
 * and then opens the user's mail database, and both create methods do nothing unless that open
 * succeeded. Each create call reads the CalendarProfile profile document for defaults, builds a
 * new document item by item, and writes a rich-text Body with an optional file attachment. It then
 * saves the document and, when a reminder is requested, files it in the $Alarms folder. Input
 * dates are strings in the sortable yyyy-MM-ddTHH:mm:ss pattern, which getNotesDateTime turns into
 * Notes date-time values, and errors are shown in a message box rather than passed back to the
 * caller.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Domino;

namespace DalreRel.Tools.Notes.Connector
{
    /// <summary>
    /// Keeps one Notes session and one opened mail database for the life of the instance. The
    /// m_isInitialized and m_isOpened flags it checks are inherited, and the private fields at the
    /// end are reused by every create call.
    /// </summary>
    internal class NotesCOM : ANotesInterface
    {
        /// <summary>
        /// The order matters: openUserMailDB only runs its body once initSession has set
        /// m_isInitialized. A wrong password therefore leaves both flags false after one message
        /// box, and later create calls skip their work without throwing.
        /// </summary>
        public NotesCOM(string notesPassword)
        {
            initSession(notesPassword);
            openUserMailDB();
        }

        //################################################################
        //  Function to add Notes Calendar entry

        internal override void createAppointment(string subject, string body, string startDate, string endDate, bool remind, string attachmentFile, string notesPassword)
        {
            try
            {
                // Without an opened mail database the call returns without creating anything and
                // without any message.
                if (m_isOpened == true)
                {
                    // Read again on every call; it supplies DefaultDuration, Owner, TimeZone,
                    // DefaultLogo and AppointmentLead below.
                    m_domMailProfile = m_domNotesUserMailDB.GetProfileDocument("CalendarProfile", "");
                    // The document lives only in memory until Save near the end, so any exception
                    // before that stores nothing in the database.
                    m_domNotesDocument = m_domNotesUserMailDB.CreateDocument();

                    // The same start string is written in several shapes: full date and time here
                    // and for StartDateTime, date only for StartDate, time only for StartTime.
                    // Quoted separators in the patterns stay literal slashes and colons whatever
                    // the current culture.
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("CalendarDateTime", getNotesDateTime(startDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                    // A summary item's value is available to views without opening the document;
                    // every item appended in this class is flagged the same way.
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("StartDate", getNotesDateTime(startDate, "dd'/'MM'/'yyyy"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("StartDateTime", getNotesDateTime(startDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("StartTime", getNotesDateTime(startDate, "HH':'mm':'ss"));
                    m_domNotesItem.IsSummary = true;

                    // When the caller passes identical start and end strings, the end is computed
                    // from the profile instead of being taken from endDate.
                    if (startDate != endDate)
                    {
                        m_domNotesItem = m_domNotesDocument.AppendItemValue("EndDate", getNotesDateTime(endDate, "dd'/'MM'/'yyyy"));
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("EndDateTime", getNotesDateTime(endDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("EndTime", getNotesDateTime(endDate, "HH':'mm':'ss"));
                        m_domNotesItem.IsSummary = true;
                    }
                    else
                    {
                        //  get default calendar duration from profile document
                        //  if default duration isn't set in profile document 60 min are the default
                        int defaultDuration = 60;
                        // DefaultDuration is read as a list and only its first value is used, as
                        // minutes.
                        if (m_domMailProfile.HasItem("DefaultDuration") == true)
                        {
                            defaultDuration = Conversions.ToInteger(((Array)m_domMailProfile.GetItemValue("DefaultDuration")).GetValue(0));
                        }

                        // Worked example: a start of T09:00:00 with no DefaultDuration gives an
                        // end of 10:00:00; with DefaultDuration 30 it gives 09:30:00. The result
                        // is a DateTime, so the DateTime overload of getNotesDateTime formats it.
                        DateTime endDateTime = getDateTime(startDate).AddMinutes(defaultDuration);

                        // That overload shows a message box and returns null instead of throwing,
                        // and the null is then passed on as the item value.
                        m_domNotesItem = m_domNotesDocument.AppendItemValue("EndDate", getNotesDateTime(endDateTime, "dd'/'MM'/'yyyy"));
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("EndDateTime", getNotesDateTime(endDateTime, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("EndTime", getNotesDateTime(endDateTime, "HH':'mm':'ss"));
                        m_domNotesItem.IsSummary = true;
                    }

                    // The profile's Owner replaces the session user name when its first value is
                    // non-empty; the chosen name fills $AltPrincipal, $BusyName, AltChair, Chair
                    // and Principal.
                    string owner = m_domSession.UserName;
                    if (Strings.Len(((Array)m_domMailProfile.GetItemValue("Owner")).GetValue(0)) != 0)
                    {
                        owner = Conversions.ToString(((Array)m_domMailProfile.GetItemValue("Owner")).GetValue(0));
                    }

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$AltPrincipal", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$BorderColor", "D2DCDC");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$BusyName", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$BusyPriority", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$CSVersion", "2");
                    m_domNotesItem.IsSummary = true;

                    // These two lists are parallel: each entry of $CSWISL is the matching name
                    // from $WatchedItems followed by :1.
                    string[] fctWatch = { "$S:1", "$L:1", "$B:1", "$R:1", "$E:1" };
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$CSWISL", fctWatch);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$ExpandGroups", "3");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$FromPreferredLanguage", "de");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$HFFlags", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$LangChair", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$LangPrincipal", "");
                    m_domNotesItem.IsSummary = true;

                    // $NoPurge uses the caller's endDate string, not the computed end, so when
                    // start and end were equal it holds the start time.
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$NoPurge", getNotesDateTime(endDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$PublicAccess", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$SMTPKeepNotesItems", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$UpdatedBy", m_domSession.UserName);
                    m_domNotesItem.IsSummary = true;

                    string[] fctWatchedItems = { "$S", "$L", "$B", "$R", "$E" };
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$WatchedItems", fctWatchedItems);
                    m_domNotesItem.IsSummary = true;

                    // Written empty here and replaced with 1 further down when a reminder is
                    // requested.
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Alarms", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("AltChair", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("AppointmentType", "0");
                    m_domNotesItem.IsSummary = true;

                    // The new document already has a universal ID before it is saved, so the
                    // appointment records its own ID in ApptUNID.
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("ApptUNID", m_domNotesDocument.UniversalID);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("AudioVideoFlags", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("BookFreeTime", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Categories", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Chair", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Encrypt", "0");
                    m_domNotesItem.IsSummary = true;

                    // The profile TimeZone, or an empty string when the profile has none, is
                    // written both as EndTimeZone and later as StartTimeZone.
                    string endTimezone = "";
                    if (m_domMailProfile.HasItem("TimeZone") == true)
                    {
                        endTimezone = Conversions.ToString(((Array)m_domMailProfile.GetItemValue("TimeZone")).GetValue(0));
                    }

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("EndTimeZone", endTimezone);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("EnterBlindCopyTo", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("EnterCopyTo", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("EnterSendTo", "");
                    m_domNotesItem.IsSummary = true;

                    string[] fctExclFromView = { "A", "D", "S" };
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("ExcludeFromView", fctExclFromView);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Form", "Appointment");
                    m_domNotesItem.IsSummary = true;

                    // From is signed and made an Authors item, so the session user is listed as an
                    // author of the document as well as its sender.
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("From", m_domSession.UserName);
                    m_domNotesItem.IsSummary = true;
                    m_domNotesItem.IsSigned = true;
                    m_domNotesItem.IsAuthors = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Location", "");
                    m_domNotesItem.IsSummary = true;

                    string logo = "";
                    if (m_domMailProfile.HasItem("DefaultLogo") == true)
                    {
                        logo = Conversions.ToString(((Array)m_domMailProfile.GetItemValue("DefaultLogo")).GetValue(0));
                    }

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Logo", logo);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("MailOptions", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("MeetingType", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Notes", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OnlineMeeting", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OnlinePlace", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OnlinePlaceToReserve", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OrginazerInclude", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OrgConfidential", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OrgTable", "C0");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Presenters", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Principal", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Repeats", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Resources", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("RoomToReserve", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("SaveOptions", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("SchedulerSwitcher", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("SendAttachments", "1");
                    m_domNotesItem.IsSummary = true;

                    // This, UpdateSeq and _ViewIcon are stored as numbers, unlike the string flags
                    // around them.
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("SequenceNum", 1);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Sign", "0");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("StartTimeZone", endTimezone);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Subject", subject);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("UpdateSeq", 1);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("_ViewIcon", 160);
                    m_domNotesItem.IsSummary = true;

                    // Alarms is replaced rather than appended, because appending would add a
                    // second item of the same name next to the empty one written earlier.
                    if (remind == true)
                    {
                        m_domNotesItem = m_domNotesDocument.ReplaceItemValue("Alarms", "1");
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$Alarm", 1);
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmDescription", subject);
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmMemoOptions", "");
                        m_domNotesItem.IsSummary = true;

                        //  get alarm offset from profile document
                        //  if alarm offset isn't set in profile document 30 minutes are the default
                        short alarmOffset = -30;
                        // AppointmentLead is read as a positive number of minutes and negated, so
                        // a lead of 15 becomes -15. Conversion to short rounds a fractional lead
                        // to a whole minute.
                        if (m_domMailProfile.HasItem("AppointmentLead") == true)
                        {
                            alarmOffset = Conversions.ToShort(Conversions.ToDouble(((Array)m_domMailProfile.GetItemValue("AppointmentLead")).GetValue(0)) * -1);
                        }

                        // The offset is written with $AlarmUnit M, matching the minute values
                        // chosen above.
                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmOffset", alarmOffset);
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmUnit", "M");
                        m_domNotesItem.IsSummary = true;
                    }

                    // The Body is built in a fixed order: one line break, the body text, then two
                    // line breaks and the embedded file only when a path is given, and a closing
                    // line break.
                    m_domNotesRichTextItem = m_domNotesDocument.CreateRichTextItem("Body");
                    m_domNotesRichTextItem.AddNewLine(1, true);
                    m_domNotesRichTextItem.AppendText(body);

                    if (!string.IsNullOrEmpty(attachmentFile))
                    {
                        m_domNotesRichTextItem.AddNewLine(2, true);

                        // Any exception from embedding reaches the catch below before Save runs,
                        // so no document is stored.
                        m_domNotesRichTextItem.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", attachmentFile, "");
                    }

                    m_domNotesRichTextItem.AddNewLine(1, true);

                    // Save(true, false, false) forces the save, does not make a response document
                    // and does not mark it read. Saving must come before PutInFolder, which files
                    // the document in $Alarms and creates that folder if it does not exist.
                    m_domNotesDocument.Save(true, false, false);
                    if (remind == true)
                    {
                        m_domNotesDocument.PutInFolder("$Alarms", true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors end here: they are shown with their message and source and not rethrown,
                // so the call returns normally whether or not anything was saved.
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source);
            }
        }

        //################################################################
        //  Function to add Notes Task entry

        internal override void createTask(string subject, string body, string startDate, string dueDate, bool remind, string remindTime, string attachmentFile, string notesPassword)
        {
            try
            {
                // Same guard and shared fields as createAppointment. The due string also feeds
                // CalendarDateTime, EndDate and $NoPurge.
                if (m_isOpened == true)
                {
                    m_domMailProfile = m_domNotesUserMailDB.GetProfileDocument("CalendarProfile", "");
                    m_domNotesDocument = m_domNotesUserMailDB.CreateDocument();

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("CalendarDateTime", getNotesDateTime(dueDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("StartDate", getNotesDateTime(startDate, "dd'/'MM'/'yyyy"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("StartDateTime", getNotesDateTime(startDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("DueDate", getNotesDateTime(dueDate, "dd'/'MM'/'yyyy"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("DueDateTime", getNotesDateTime(dueDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("EndDate", getNotesDateTime(dueDate, "dd'/'MM'/'yyyy"));
                    m_domNotesItem.IsSummary = true;

                    // Same Owner rule as in createAppointment; here the name fills AltChair, Chair
                    // and Principal.
                    string owner = m_domSession.UserName;
                    if (Strings.Len(((Array)m_domMailProfile.GetItemValue("Owner")).GetValue(0)) != 0)
                    {
                        owner = Conversions.ToString(((Array)m_domMailProfile.GetItemValue("Owner")).GetValue(0));
                    }

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$CSVersion", "2");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$ExpandGroups", "3");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$KeepPrivate", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$PublicAccess", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$LangPrincipal", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$LangChair", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Alarms", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("AltChair", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("$NoPurge", getNotesDateTime(dueDate, "dd'/'MM'/'yyyy' 'HH':'mm':'ss"));
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("ApptUNID", m_domNotesDocument.UniversalID);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Categories", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Chair", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("DefaultMailSaveOptions", "1");
                    m_domNotesItem.IsSummary = true;

                    // These parses use the same sortable pattern as getNotesDateTime and throw on
                    // any other shape, which ends the call in the catch below before Save.
                    System.DateTime startDateTime = System.DateTime.ParseExact(startDate, "s", System.Globalization.CultureInfo.InvariantCulture);
                    System.DateTime endDateTime = System.DateTime.ParseExact(dueDate, "s", System.Globalization.CultureInfo.InvariantCulture);

                    // DueState compares calendar days with today and ignores times. A due day
                    // before today gives 0, and start and due days both after today give 2.
                    // Anything else, such as a task due today or one that started yesterday and is
                    // due tomorrow, gives 1.
                    if (System.DateTime.Compare(endDateTime.Date, DateAndTime.Today) < 0)
                    {
                        m_domNotesItem = m_domNotesDocument.AppendItemValue("DueState", 0);
                    }
                    else if (0 < System.DateTime.Compare(endDateTime.Date, DateAndTime.Today) & 0 < System.DateTime.Compare(startDateTime.Date, DateAndTime.Today))
                    {
                        m_domNotesItem = m_domNotesDocument.AppendItemValue("DueState", 2);
                    }
                    else
                    {
                        m_domNotesItem = m_domNotesDocument.AppendItemValue("DueState", 1);
                    }
                    // Each branch above leaves the new DueState item in m_domNotesItem, so this
                    // one summary flag covers all three.
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Encrypt", "0");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Form", "Task");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("From", m_domSession.UserName);
                    m_domNotesItem.IsSummary = true;
                    m_domNotesItem.IsSigned = true;
                    m_domNotesItem.IsAuthors = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Mailoptions", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OldRepeats", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OrgConfidential", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("OrgTable", "T0");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Principal", owner);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Repeats", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("SequenceNum", 1);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Sign", "0");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("SMTPKeepNotesItems", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Subject", subject);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("tmpDspState", "0");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("tmpOwnerHW", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("tmpReschedRepeatDatesList", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("UpdateSeq", 1);
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("WebDateTimeInit", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("_ViewIcon", 168);
                    m_domNotesItem.IsSummary = true;

                    // Unlike the appointment, this writes a single exclusion value instead of a
                    // list.
                    m_domNotesItem = m_domNotesDocument.AppendItemValue("ExcludeFromView", "D");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("Importance", "1");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("SaveOptions", "");
                    m_domNotesItem.IsSummary = true;

                    m_domNotesItem = m_domNotesDocument.AppendItemValue("TaskType", "1");
                    m_domNotesItem.IsSummary = true;

                    // As in createAppointment, Alarms is replaced rather than appended so only one
                    // Alarms item exists.
                    if (remind == true)
                    {
                        m_domNotesItem = m_domNotesDocument.ReplaceItemValue("Alarms", "1");
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$Alarm", 1);
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmDescription", subject);
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmMemoOptions", "");
                        m_domNotesItem.IsSummary = true;

                        // remindTime uses the same sortable pattern. DateDiff counts minutes from
                        // the due time to the reminder, so a reminder before the due time gives a
                        // negative number; due 17:00 with a reminder at 09:00 the same day gives
                        // -480.
                        System.DateTime reminderDateTime = System.DateTime.ParseExact(remindTime, "s", System.Globalization.CultureInfo.InvariantCulture);
                        long alarmOffset = DateAndTime.DateDiff(DateInterval.Minute, endDateTime, reminderDateTime, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);

                        // An offset under a full day in either direction is discarded and replaced
                        // by TaskLead days times -1440, or by -1440 when TaskLead is absent;
                        // TaskLead 2 gives -2880. An offset of a day or more, such as -2880 for a
                        // reminder two days earlier, is kept as computed.
                        if (Math.Abs(alarmOffset) < 1440)
                        {
                            //  get alarm offset from profile document -> read "TaskLead" (in days) and multiple with 1440
                            //  if alarm offset isn't set in profile document 1 day is the default
                            if (m_domMailProfile.HasItem("TaskLead") == true)
                            {
                                // Conversions.ToLong rounds the product, so a fractional TaskLead
                                // such as 0.5 gives -720.
                                alarmOffset = Conversions.ToLong(Conversions.ToDouble(((Array)m_domMailProfile.GetItemValue("TaskLead")).GetValue(0)) * (-1440));
                            }
                            else
                            {
                                alarmOffset = -1440;
                            }
                        }

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmOffset", alarmOffset);
                        m_domNotesItem.IsSummary = true;

                        m_domNotesItem = m_domNotesDocument.AppendItemValue("$AlarmUnit", "D");
                        m_domNotesItem.IsSummary = true;
                    }

                    // The Body layout and the save-then-file order repeat the steps of
                    // createAppointment.
                    m_domNotesRichTextItem = m_domNotesDocument.CreateRichTextItem("Body");
                    m_domNotesRichTextItem.AddNewLine(1, true);
                    m_domNotesRichTextItem.AppendText(body);

                    if (!string.IsNullOrEmpty(attachmentFile))
                    {
                        m_domNotesRichTextItem.AddNewLine(2, true);

                        m_domNotesRichTextItem.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", attachmentFile, "");
                    }

                    m_domNotesRichTextItem.AddNewLine(1, true);

                    m_domNotesDocument.Save(true, false, false);
                    if (remind == true)
                    {
                        // Filing in $Alarms only works on the saved document, and PutInFolder
                        // creates the folder if it is missing.
                        m_domNotesDocument.PutInFolder("$Alarms", true);
                    }
                }
            }
            catch (Exception ex)
            {
                // As in createAppointment, errors are only shown, and the call returns normally.
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source);
            }
        }

        //################################################################
        //  Function to initialize the Notes Session

        private void initSession(string notesPassword)
        {
            try
            {
                // The flag guard keeps the existing session on a second call instead of creating
                // another one.
                if (m_isInitialized == false)
                {
                    m_domSession = new NotesSession();

                    // Initialize signs in with the given password. If it throws, the catch shows
                    // the error and m_isInitialized stays false, which later stops openUserMailDB
                    // from doing anything.
                    m_domSession.Initialize(notesPassword);

                    if (m_domSession != null)
                    {
                        m_isInitialized = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source);
            }
        }

        //################################################################
        //  Function to open signed-in user's Notes MailFile

        private void openUserMailDB()
        {
            try
            {
                // Runs only after a successful initSession and only until a database has been
                // opened; otherwise it returns without effect.
                if (m_isOpened == false && m_isInitialized == true)
                {
                    string username = m_domSession.UserName;

                    // The mail database is reached through a database directory obtained from the
                    // session for this user name.
                    m_domNotesDBDir = m_domSession.GetDbDirectory(username);

                    m_domNotesUserMailDB = m_domNotesDBDir.OpenMailDatabase();

                    // m_isOpened is set only when a database came back and reports itself open;
                    // any other outcome leaves it false, so both create methods do nothing.
                    if (m_domNotesUserMailDB != null && m_domNotesUserMailDB.IsOpen == true)
                    {
                        m_isOpened = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here also leaves m_isOpened false after the message box.
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source);
            }
        }

        //################################################################
        //  Function to get the Notes DateTime format

        private NotesDateTime getNotesDateTime(string dateVal, string formatString)
        {
            // Parses the input, reformats it with formatString and hands that text to the session,
            // so the Notes value holds only the parts the pattern keeps.
            NotesDateTime notesDateTime;

            try
            {
                // The input must be in the sortable "s" pattern, for example 2000-01-31T09:00:00.
                // Any other shape throws, and the exception is passed on to the caller.
                System.DateTime formattedDate = System.DateTime.ParseExact(dateVal, "s", System.Globalization.CultureInfo.InvariantCulture);

                // Example: an input ending in T14:30:00 formatted with HH':'mm':'ss gives
                // 14:30:00, a time-only value, while the dd'/'MM'/'yyyy pattern gives a date-only
                // value.
                string formattedDateTimeString = formattedDate.ToString(formatString);

                notesDateTime = m_domSession.CreateDateTime(formattedDateTimeString);
            }
            catch (Exception)
            {
                // Callers do not check for null, so the error is rethrown and the caller's
                // catch shows it before the document is saved.
                throw;
            }

            return notesDateTime;
        }

        /// <summary>
        /// Overload for values already held as a DateTime, used for the computed appointment end.
        /// Unlike the string overload it does not rethrow; it shows the error and returns null.
        /// </summary>
        private NotesDateTime getNotesDateTime(System.DateTime dateVal, string formatString)
        {
            NotesDateTime notesDateTime;

            try
            {
                string formattedDateTimeString = dateVal.ToString(formatString);

                notesDateTime = m_domSession.CreateDateTime(formattedDateTimeString);
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message + "\r\n\r\nSource: " + ex.Source);

                notesDateTime = null;
            }

            return notesDateTime;
        }

        //################################################################
        //  private members

        private NotesSession m_domSession;
        /// <summary>
        /// Set in openUserMailDB and only used there to reach the mail database.
        /// </summary>
        private NotesDbDirectory m_domNotesDBDir;
        /// <summary>
        /// The mail database that every create call writes into; usable only when m_isOpened is
        /// true.
        /// </summary>
        private NotesDatabase m_domNotesUserMailDB;
        /// <summary>
        /// The document being built. Each create call replaces it with a new one, so between calls
        /// it refers to the last document created.
        /// </summary>
        private NotesDocument m_domNotesDocument;
        /// <summary>
        /// The CalendarProfile profile document, fetched again at the start of each create call.
        /// </summary>
        private NotesDocument m_domMailProfile;
        /// <summary>
        /// The most recently appended item, held so its flags can be set right after each
        /// AppendItemValue or ReplaceItemValue.
        /// </summary>
        private NotesItem m_domNotesItem;
        /// <summary>
        /// The Body rich-text item of the current document.
        /// </summary>
        private NotesRichTextItem m_domNotesRichTextItem;
    }
}
