/*
 * Creates a task in the personal to-do archive through the David COM API, in two ways. AddEx logs
 * on, creates the item, sets subject and body, then parses the start, due and reminder times one
 * at a time, leaving any field unset if its text does not match the "s" pattern. It then adds an
 * optional attachment, saves and logs off. Add instead derives all three times from a single due
 * value, with no fallback if that value does not parse.
 */
namespace DalreRel.Tools.David.Connector
{
    using System;
    using DvApi32;
    using System.Globalization;

    public class TaskItem
    {
        public void AddEx(string subject, string body, string startDate, string dueDate, bool remind, string remindTime, bool display, string attachmentFile)
        {
            DavidAPI oApp = new DavidAPI();
            Account oAccount = oApp.Logon("", "", "", "", "", "AUTH");
            Archive oArchive = oAccount.GetSpecialArchive(DvArchiveTypes.DvArchivePersonalToDo);

            DvApi32.TaskItem oNew = (DvApi32.TaskItem)(dynamic)oArchive.NewItem(DvItemTypes.DvTaskItem);

            oNew.Subject = subject; 
            oNew.BodyText.PlainText = body;

            // Each time field has its own try block, so a bad or empty start text does not stop
            // the due time, the reminder or the save.
            try
            {
                oNew.StartTime = DateTime.ParseExact(startDate, "s", CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                // if no start-date is given, it's takejn by default
            }

            try
            {
                oNew.DueTime = DateTime.ParseExact(dueDate, "s", CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
            }

            if (remind)
            {
                // Reminder is set to 1 only after remindTime parses. If parsing fails, neither the
                // flag nor the time is set, but the task is still saved.
                try
                {
                    DateTime reminderTime = DateTime.ParseExact(remindTime, "s", CultureInfo.CurrentCulture);
                    MessageOptions myOptions = oNew.Options;
                    myOptions.ReminderTime = reminderTime;
                    oNew.Reminder = 1;
                    myOptions.ReminderTime = reminderTime;
                }
                catch (Exception)
                {
                }
            }

            if (attachmentFile.Length > 0)
            {
                oNew.Attachments.Add(attachmentFile, string.Empty);
            }

            oNew.Save(null, null);

            oAccount.Logoff();            
        }

        public void Add(string subject, string body, string dueDate, bool remind, string remindTime, bool display, string attachmentFile)
        {
            DavidAPI oApp = new DavidAPI();
            Account oAccount = oApp.Logon("", "", "", "", "", "AUTH");
            Archive oArchive = oAccount.GetSpecialArchive(DvArchiveTypes.DvArchivePersonalToDo);

            DvApi32.TaskItem oNew = (DvApi32.TaskItem)(dynamic)oArchive.NewItem(DvItemTypes.DvTaskItem);

            oNew.Subject = subject;
            oNew.BodyText.PlainText = body;

            MessageOptions myOptions = oNew.Options;

            // Every time is an offset from the parsed due value. For T08:00:00 the reminder
            // becomes 12:00, the start 10:00 and the due time 09:00. If dueDate does not parse,
            // this line throws before Save, so nothing is stored.
            myOptions.ReminderTime = DateTime.ParseExact(dueDate, "s", CultureInfo.CurrentCulture).AddHours(4);
            oNew.Reminder = 1;
            myOptions.ReminderTime = DateTime.ParseExact(dueDate, "s", CultureInfo.CurrentCulture).AddHours(4);
            oNew.StartTime = DateTime.ParseExact(dueDate, "s", CultureInfo.CurrentCulture).AddHours(2);
            oNew.DueTime = DateTime.ParseExact(dueDate, "s", CultureInfo.CurrentCulture).AddHours(1);

            if (attachmentFile.Length > 0)
            {
                oNew.Attachments.Add(attachmentFile, string.Empty);
            }

            oNew.Save(null, null);

            oAccount.Logoff();
        }
    }
}
