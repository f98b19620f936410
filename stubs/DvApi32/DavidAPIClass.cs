// Stand-in for DAVID's DvApi32 COM server, which cannot be had here: the classes behind the interfaces of
// APIClasses.cs, with only the members DalreRel.Tools.David.Connector calls.
// The archives are folders: DAVID_DATA_DIR (default <LocalApplicationData>/DAVID)/<user>/<archive>, e.g.
// PersonalCalendar or PersonalToDo; each saved item is <id>.xml there, its attachments are copied to <id>/.
// Logon with the command "AUTH" logs on the current user.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace DvApi32
{
    public class DavidAPIClass : DavidAPI
    {
        /// <summary>
        /// In this stub the server, password, profile and Dctl arguments are ignored and nothing is
        /// checked: only the account folder is chosen. A DAVID server logs the user on to the given
        /// server instead.
        /// </summary>
        public Account Logon(object server, object User, object password, object profile, object Dctl, object cmd)
        {
            string root = Environment.GetEnvironmentVariable("DAVID_DATA_DIR");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DAVID");
            return new AccountClass(Path.Combine(root, "AUTH".Equals(cmd) ? Environment.UserName : Convert.ToString(User)));
        }
    }

    internal class AccountClass : Account
    {
        private readonly string folder;

        internal AccountClass(string folder)
        {
            this.folder = folder;
        }

        public Archive GetSpecialArchive(DvArchiveTypes typeArchive)
        {
            return new ArchiveClass(Path.Combine(folder, typeArchive.ToString().Substring("DvArchive".Length)));
        }

        /// <summary>
        /// The body is empty in this stub, whereas DAVID's Logoff ends the session of the account.
        /// </summary>
        public void Logoff()
        {
        }
    }

    internal class ArchiveClass : Archive
    {
        private readonly string folder;

        internal ArchiveClass(string folder)
        {
            this.folder = folder;
        }

        public object NewItem(DvItemTypes Type)
        {
            switch (Type)
            {
                case DvItemTypes.DvCalendarItem:
                    return new CalendarItemClass(folder);
                case DvItemTypes.DvTaskItem:
                    return new TaskItemClass(folder);
                default:
                    throw new ArgumentException("Item type not supported by this archive: " + Type);
            }
        }
    }

    /// <summary>
    /// What calendar entries and tasks share; Save writes the item into the archive it was created in.
    /// </summary>
    internal abstract class ItemClass
    {
        private readonly string folder;
        private readonly AttachmentsClass attachments = new AttachmentsClass();
        private readonly FormattedTextClass bodyText = new FormattedTextClass();

        protected ItemClass(string folder)
        {
            this.folder = folder;
        }

        public string Subject { get; set; }

        public FormattedText BodyText
        {
            get { return bodyText; }
        }

        public object StartTime { get; set; }

        public int Reminder { get; set; }

        public Attachments Attachments
        {
            get { return attachments; }
        }

        public void Save(object vTarget, object vType)
        {
            Directory.CreateDirectory(folder);
            string id = DateTime.UtcNow.ToString("yyyyMMddHHmmssfffffff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var item = new XElement("item", new XAttribute("id", id), new XAttribute("type", GetType().Name.Replace("Class", "")));
            Add(item, "Subject", Subject);
            Add(item, "Body", bodyText.PlainText);
            Add(item, "StartTime", StartTime);
            AddFields(item);
            Add(item, "Reminder", Reminder);
            foreach (KeyValuePair<string, byte[]> attachment in attachments.Files)
            {
                Directory.CreateDirectory(Path.Combine(folder, id));
                File.WriteAllBytes(Path.Combine(folder, id, attachment.Key), attachment.Value);
                Add(item, "Attachment", attachment.Key);
            }
            item.Save(Path.Combine(folder, id + ".xml"));
        }

        protected abstract void AddFields(XElement item);

        protected static void Add(XElement item, string name, object value)
        {
            if (value != null)
                item.Add(new XElement(name, value is DateTime ? ((DateTime)value).ToString("s") : Convert.ToString(value, CultureInfo.InvariantCulture)));
        }
    }

    internal class CalendarItemClass : ItemClass, CalendarItem
    {
        internal CalendarItemClass(string folder) : base(folder)
        {
        }

        public object StopTime { get; set; }

        protected override void AddFields(XElement item)
        {
            Add(item, "StopTime", StopTime);
        }
    }

    internal class TaskItemClass : ItemClass, TaskItem
    {
        private readonly MessageOptionsClass options = new MessageOptionsClass();

        internal TaskItemClass(string folder) : base(folder)
        {
        }

        public object DueTime { get; set; }

        public MessageOptions Options
        {
            get { return options; }
        }

        protected override void AddFields(XElement item)
        {
            Add(item, "DueTime", DueTime);
            Add(item, "ReminderTime", options.ReminderTime);
        }
    }

    internal class FormattedTextClass : FormattedText
    {
        public string PlainText { get; set; }
    }

    internal class MessageOptionsClass : MessageOptions
    {
        public object ReminderTime { get; set; }
    }

    internal class AttachmentClass : Attachment
    {
    }

    /// <summary>
    /// The file is read when it is added, as DAVID does, and copied into the archive when the item is saved.
    /// </summary>
    internal class AttachmentsClass : Attachments
    {
        internal readonly List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();

        /// <summary>
        /// This stub returns a new, empty attachment whatever vIndex is, whereas a DAVID
        /// Attachments collection gives the attachment at that index.
        /// </summary>
        public Attachment Item(object vIndex)
        {
            return new AttachmentClass();
        }

        public Attachment Add(object vFile, string bstrDescription)
        {
            string file = Convert.ToString(vFile);
            Files.Add(new KeyValuePair<string, byte[]>(Path.GetFileName(file.Replace('\\', '/')), File.ReadAllBytes(file)));
            return new AttachmentClass();
        }

        public IEnumerator GetEnumerator()
        {
            return Files.GetEnumerator();
        }
    }
}
