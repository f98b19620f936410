// Stand-in for the Lotus Notes/Domino COM API (Interop.Domino, and the OLE classes behind the ProgIds
// Notes.NotesSession and Notes.NotesUIWorkspace), which cannot be had here. It holds only the members that
// DalreRel.Tools.Notes.Connector calls, typed and late bound.
// The Notes data folder is NOTES_DATA_DIR (default <LocalApplicationData>/Notes/Data); its notes.ini may set
// UserName, MailServer and MailFile (default mail/<user>.nsf). A database is a folder: one <UNID>.xml per document,
// profile documents as <name>.profile.xml (CalendarProfile: DefaultDuration, AppointmentLead, TaskLead, Owner, ...),
// folders as <folder>.folder (one UNID a line) and embedded files under <UNID>/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Domino
{
    public enum EMBED_TYPE
    {
        EMBED_ATTACHMENT = 1454
    }

    [ProgId("Notes.NotesSession")]
    public class NotesSession
    {
        private readonly string dataDir;
        private readonly Dictionary<string, string> ini = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public NotesSession()
        {
            dataDir = Environment.GetEnvironmentVariable("NOTES_DATA_DIR");
            if (string.IsNullOrEmpty(dataDir))
                dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Notes", "Data");
            string iniFile = Path.Combine(dataDir, "notes.ini");
            if (File.Exists(iniFile))
                foreach (string line in File.ReadAllLines(iniFile))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        ini[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            if (!ini.ContainsKey("UserName"))
                ini["UserName"] = Environment.UserName;
            if (!ini.ContainsKey("MailServer"))
                ini["MailServer"] = "";
            if (!ini.ContainsKey("MailFile"))
                ini["MailFile"] = "mail/" + Environment.UserName + ".nsf";
        }

        /// <summary>
        /// Empty in this stub, so no ID file is opened and any password is accepted; Notes opens
        /// the user's ID here and fails the call on a wrong password.
        /// </summary>
        public void Initialize(string password = "")
        {
        }

        public string UserName
        {
            get { return ini["UserName"]; }
        }

        public string GetEnvironmentString(string name, bool isSystemVariable = false)
        {
            string value;
            return ini.TryGetValue(isSystemVariable ? name : "$" + name, out value) ? value : "";
        }

        public NotesDbDirectory GetDbDirectory(string serverName)
        {
            return new NotesDbDirectory(this);
        }

        // the server is ignored: every database lies in the data folder
        public NotesDatabase GetDatabase(string server, string dbFile, bool createOnFail = true)
        {
            // createOnFail is ignored. The NotesDatabase constructor always creates the folder, so
            // a database that did not exist is made on the spot and its IsOpen reads true. Notes,
            // given createOnFail false, hands back a database that is not open.
            return new NotesDatabase(Path.Combine(dataDir, dbFile.Replace('\\', '/')));
        }

        public NotesDateTime CreateDateTime(string dateTime)
        {
            return new NotesDateTime(dateTime);
        }
    }

    public class NotesDbDirectory
    {
        private readonly NotesSession session;

        internal NotesDbDirectory(NotesSession session)
        {
            this.session = session;
        }

        public NotesDatabase OpenMailDatabase()
        {
            return session.GetDatabase(session.GetEnvironmentString("MailServer", true), session.GetEnvironmentString("MailFile", true), false);
        }
    }

    public class NotesDatabase
    {
        internal readonly string Folder;

        internal NotesDatabase(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool IsOpen
        {
            get { return Directory.Exists(Folder); }
        }

        public NotesDocument CreateDocument()
        {
            string unid = Guid.NewGuid().ToString("N").ToUpperInvariant();
            return new NotesDocument(this, unid, unid + ".xml");
        }

        // a profile document that does not exist yet is created empty, as Notes does
        public NotesDocument GetProfileDocument(string profileName, string uniqueKey = "")
        {
            string file = profileName + (string.IsNullOrEmpty(uniqueKey) ? "" : "_" + uniqueKey) + ".profile.xml";
            var document = new NotesDocument(this, Guid.NewGuid().ToString("N").ToUpperInvariant(), file);
            if (File.Exists(Path.Combine(Folder, file)))
                document.Load();
            return document;
        }
    }

    /// <summary>
    /// A date, a time or both, as CreateDateTime reads them: "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy" or "HH:mm:ss".
    /// </summary>
    public class NotesDateTime
    {
        private readonly string text;

        internal NotesDateTime(string dateTime)
        {
            // Any other text throws FormatException here, where Notes also accepts its locale's
            // usual forms. ToString then gives yyyy-MM-ddTHH:mm:ss, yyyy-MM-dd or HH:mm:ss,
            // depending on whether a date, a time or both were given, rather than the locale
            // format Notes uses.
            DateTime value = DateTime.ParseExact(dateTime, new[] { "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy", "HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            text = value.ToString(dateTime.Contains(":") ? (dateTime.Contains("/") ? "s" : "HH:mm:ss") : "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class NotesDocument
    {
        private readonly NotesDatabase database;
        private readonly string file;
        internal readonly List<NotesItem> Items = new List<NotesItem>();

        internal NotesDocument(NotesDatabase database, string unid, string file)
        {
            this.database = database;
            this.file = file;
            UniversalID = unid;
        }

        public string UniversalID { get; private set; }

        public bool HasItem(string itemName)
        {
            return Find(itemName) != null;
        }

        // a missing item reads as one empty string, as in Notes
        public object GetItemValue(string itemName)
        {
            NotesItem item = Find(itemName);
            return item == null ? new object[] { "" } : item.Values.ToArray();
        }

        public NotesItem AppendItemValue(string itemName, object value)
        {
            var item = new NotesItem(itemName, value);
            Items.Add(item);
            return item;
        }

        public NotesItem ReplaceItemValue(string itemName, object value)
        {
            Items.RemoveAll(i => string.Equals(i.Name, itemName, StringComparison.OrdinalIgnoreCase));
            return AppendItemValue(itemName, value);
        }

        public NotesRichTextItem CreateRichTextItem(string name)
        {
            var item = new NotesRichTextItem(name);
            Items.Add(item);
            return item;
        }

        // form formulas are not known here: the document stays as it is
        public bool ComputeWithForm(bool doDataTypes, bool raiseError)
        {
            return true;
        }

        public bool Save(bool force, bool createResponse, bool markRead = false)
        {
            var root = new XElement("document", new XAttribute("unid", UniversalID));
            foreach (NotesItem item in Items)
            {
                var element = new XElement("item", new XAttribute("name", item.Name), new XAttribute("type", item.Type));
                if (item.IsSummary)
                    element.Add(new XAttribute("summary", true));
                if (item.IsSigned)
                    element.Add(new XAttribute("signed", true));
                if (item.IsAuthors)
                    element.Add(new XAttribute("authors", true));
                foreach (object value in item.Values)
                    element.Add(new XElement("v", value is DateTime ? ((DateTime)value).ToString("s") : Convert.ToString(value, CultureInfo.InvariantCulture)));
                var richText = item as NotesRichTextItem;
                if (richText != null)
                    foreach (KeyValuePair<string, byte[]> attachment in richText.Attachments)
                    {
                        element.Add(new XElement("attachment", attachment.Key));
                        Directory.CreateDirectory(Path.Combine(database.Folder, UniversalID));
                        File.WriteAllBytes(Path.Combine(database.Folder, UniversalID, attachment.Key), attachment.Value);
                    }
                root.Add(element);
            }
            root.Save(Path.Combine(database.Folder, file));
            return true;
        }

        public void PutInFolder(string name, bool createOnFail = false)
        {
            string folderFile = Path.Combine(database.Folder, name + ".folder");
            if (!File.Exists(folderFile) || !File.ReadAllLines(folderFile).Contains(UniversalID))
                File.AppendAllText(folderFile, UniversalID + "\n");
        }

        internal void Load()
        {
            foreach (XElement element in XElement.Load(Path.Combine(database.Folder, file)).Elements("item"))
            {
                var item = new NotesItem((string)element.Attribute("name"), null);
                item.Values.Clear();
                foreach (XElement v in element.Elements("v"))
                    item.Values.Add((string)element.Attribute("type") == "number" ? (object)double.Parse(v.Value, CultureInfo.InvariantCulture) : v.Value);
                Items.Add(item);
            }
        }

        private NotesItem Find(string itemName)
        {
            return Items.FirstOrDefault(i => string.Equals(i.Name, itemName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class NotesItem
    {
        internal readonly string Name;
        internal readonly List<object> Values = new List<object>();
        internal string Type = "text";

        // numbers are kept as Notes keeps them, as doubles; an empty value is an empty text
        internal NotesItem(string name, object value)
        {
            Name = name;
            foreach (object v in value is Array && !(value is byte[]) ? ((Array)value).Cast<object>() : new[] { value })
            {
                if (v is DateTime || v is NotesDateTime)
                    Type = "datetime";
                else if (v is IConvertible && !(v is string))
                    Type = "number";
                Values.Add(Type == "number" ? Convert.ToDouble(v, CultureInfo.InvariantCulture) : v ?? "");
            }
        }

        public bool IsSummary { get; set; }

        public bool IsSigned { get; set; }

        public bool IsAuthors { get; set; }
    }

    public class NotesRichTextItem : NotesItem
    {
        private readonly StringBuilder text = new StringBuilder();
        internal readonly List<KeyValuePair<string, byte[]>> Attachments = new List<KeyValuePair<string, byte[]>>();

        internal NotesRichTextItem(string name) : base(name, "")
        {
            Type = "richtext";
        }

        public void AddNewLine(int count, bool newParagraph = true)
        {
            text.Append('\n', count);
            Values[0] = text.ToString();
        }

        public void AppendText(string text)
        {
            this.text.Append(text);
            Values[0] = this.text.ToString();
        }

        // the file is read now, as Notes does, and written beside the document when it is saved
        public void EmbedObject(EMBED_TYPE type, string @class, string source, string name = "")
        {
            Attachments.Add(new KeyValuePair<string, byte[]>(Path.GetFileName(source.Replace('\\', '/')), File.ReadAllBytes(source)));
        }
    }

    /// <summary>
    /// The Notes client's editor: a dialog that lists the new document's items; "Save" stores it.
    /// </summary>
    [ProgId("Notes.NotesUIWorkspace")]
    public class NotesUIWorkspace
    {
        /// <summary>
        /// A WinForms dialog stands in for the Notes client's editor window. It is always modal and
        /// ignores editMode, readOnly, anchor, modal and newInstance. It saves only when Save is
        /// pressed, and Cancel discards the document unsaved.
        /// </summary>
        public void EditDocument(bool editMode, NotesDocument document, bool readOnly = false, string anchor = "", bool modal = false, bool newInstance = false)
        {
            using (var form = new Form())
            using (var list = new ListView())
            using (var save = new Button())
            using (var cancel = new Button())
            {
                form.Text = "Notes - " + ((object[])document.GetItemValue("Form"))[0] + ": " + ((object[])document.GetItemValue("Subject"))[0];
                form.ClientSize = new System.Drawing.Size(520, 360);
                list.View = View.Details;
                list.Dock = DockStyle.Fill;
                list.Columns.Add("Item", 160);
                list.Columns.Add("Value", 340);
                foreach (NotesItem item in document.Items)
                {
                    string value = string.Join("; ", item.Values.Select(v => v is DateTime ? ((DateTime)v).ToString("s") : Convert.ToString(v, CultureInfo.InvariantCulture)));
                    var richText = item as NotesRichTextItem;
                    if (richText != null)
                        value = value.Replace("\n", " ").Trim() + string.Concat(richText.Attachments.Select(a => " [" + a.Key + "]"));
                    list.Items.Add(new ListViewItem(new[] { item.Name, value }));
                }
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                save.Text = "Save";
                save.DialogResult = DialogResult.OK;
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(save);
                form.Controls.Add(list);
                form.Controls.Add(buttons);
                form.AcceptButton = save;
                form.CancelButton = cancel;
                if (form.ShowDialog() == DialogResult.OK)
                    document.Save(true, false, false);
            }
        }
    }
}
