/*
 * Creates one entry in the personal calendar archive through the David COM API: it logs on, gets
 * the calendar archive, has it create a calendar item, fills subject, body, times, an optional
 * attachment and the reminder flag, then saves the item.
 */
namespace DalreRel.Tools.David.Connector
{
    using System;
    using System.Globalization;
    using DvApi32;
    using Attachments = DvApi32.Attachments;

    public class AppointmentItem
    {
        public void Add(string subject, string body, string startDate, string endDate, bool remind, bool display, string attachmentFile)
        {
            DavidAPI oApp = new DavidAPI();
            Account oAccount = oApp.Logon("", "", "", "", "", "AUTH");
            Archive oArchive = oAccount.GetSpecialArchive(DvArchiveTypes.DvArchivePersonalCalendar);
                        
            CalendarItem oNew = (CalendarItem)(dynamic)oArchive.NewItem(DvItemTypes.DvCalendarItem);

            // Both dates must match the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) exactly, or
            // ParseExact throws a FormatException before the item is saved.
            var sd = DateTime.ParseExact(startDate, "s", CultureInfo.CurrentCulture);
            var ed = DateTime.ParseExact(endDate, "s", CultureInfo.InvariantCulture);

            oNew.Subject = subject;
            oNew.BodyText.PlainText = body;
            oNew.StartTime =sd;
            oNew.StopTime = ed;
            
            // attachmentFile must not be null; an empty string means no attachment.
            if (attachmentFile.Length > 0)
            {
                oNew.Attachments.Add(attachmentFile, string.Empty);
            }

            if (remind)
            {
                oNew.Reminder = 1;
            }

            oNew.Save(null, null);
        }
    }
}
