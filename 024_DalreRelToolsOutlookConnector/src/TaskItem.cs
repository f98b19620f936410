/*
 * Creates and saves an Outlook task through Outlook interop from string inputs, then optionally
 * opens it on screen. Add passes an empty start date to AddEx, which does all the work. Dates are
 * parsed with the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss).
 */
using System;
using System.Globalization;

namespace DalreRel.Tools.Outlook.Connector {
    public class TaskItem {
        public String attachmentDisplayName = String.Format("Open this object to see the linked documents inside draderex.erp.");

        public void Add(String subject, String body, String dueDate, Boolean remind, String remindTime, Boolean display, String attachmentFile) {
            AddEx(subject, body, "", dueDate, remind, remindTime, display, attachmentFile);
        }

        public void AddEx(String subject, String body, String startDate, String dueDate, Boolean remind, String remindTime, Boolean display, String attachmentFile) {
            Microsoft.Office.Interop.Outlook.Application oApp = new Microsoft.Office.Interop.Outlook.Application();

            Microsoft.Office.Interop.Outlook.TaskItem item = (Microsoft.Office.Interop.Outlook.TaskItem)oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olTaskItem);
            item.Subject = subject;
            item.Body = body;

            try {
                // An empty or unparsable start date is ignored, so StartDate keeps its default.
                item.StartDate = DateTime.ParseExact(startDate, "s", CultureInfo.InvariantCulture);
            } catch { }
            try {
                item.DueDate = DateTime.ParseExact(dueDate, "s", CultureInfo.InvariantCulture);
            } catch {
                // An empty or unparsable due date falls back to one day from now.
                item.DueDate = DateTime.Now.AddDays(1);
            }
            if (remind) {
                try {
                    item.ReminderTime = DateTime.ParseExact(remindTime, "s", CultureInfo.InvariantCulture);
                    // ReminderSet is only switched on when remindTime parses.
                    item.ReminderSet = remind;
                } catch {
                    // On a parse failure the reminder time becomes midnight today.
                    item.ReminderTime = DateTime.Parse("00:00");
                }
            }
            if (attachmentFile.Length > 0) {
                // The file is copied into the item at position 1, captioned with
                // attachmentDisplayName.
                item.Attachments.Add(attachmentFile, Microsoft.Office.Interop.Outlook.OlAttachmentType.olByValue, 1, attachmentDisplayName);
            }
            item.Save();
            if (display) {
                ((Microsoft.Office.Interop.Outlook._TaskItem)item).Display(null);
            }
        }
    }
}
