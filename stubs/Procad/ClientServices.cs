// Stand-in for Procad Profile.ClientServices (the PRO.FILE desktop client's batch and interactive calls): only the
// members the project calls. It works on the store opened last in this process (Store.Current); the interactive
// calls show small WinForms dialogs. A process that opened no store connects to the one PROFILE_PRODB names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Newtonsoft.Json;
using Procad.ProfileNT.DomainModel;

namespace Procad.Profile.ClientServices
{
    public enum DmsExceptionCode { ExceptionCanceled, SaveUserCanceled = ExceptionCanceled, NoConnection,
        UnknownDocument, UnknownDocumentType, NotLocked, LockedByDifferentUser, FileNotFound, PathNotFound, NoFileExists, WrongFormat }

    public class DmsException : Exception
    {
        public DmsException(DmsExceptionCode code, string functionName, string message) : base(message)
        {
            DmsCode = code;
            DmsFunctionName = functionName;
            DmsMessage = message;
            DmsBaseFuncMessage = "";
        }

        public DmsExceptionCode DmsCode { get; }
        public string DmsMessage { get; }
        public string DmsBaseFuncMessage { get; }
        public string DmsFunctionName { get; }
    }

    public class DmsBatchClient
    {
        internal static readonly XNamespace Fields = "http://www.procad.de/ProfileFieldsSchema.xsd";
        private static readonly XNamespace Types = "http://www.procad.de/ProfileDocumentTypesSchema.xsd";

        internal static EntityContext Open(string functionName)
        {
            // A client started outside any store connection connects to the database named in PROFILE_PRODB.
            if (Store.Current == null && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROFILE_PRODB")))
            {
                Store.Open(Environment.GetEnvironmentVariable("PROFILE_PRODB"));
            }
            if (Store.Current == null)
            {
                throw new DmsException(DmsExceptionCode.NoConnection, functionName, "The client is not connected to a PRO.FILE server.");
            }
            return (EntityContext)new MetaModel(Store.Current).CreateContextWithAutoLogin();
        }

        /// <summary>The writable fields of the document type named in the request, with the type itself as a filled field.</summary>
        public string GetDocumentCreationTemplate(string documentTypeXml, bool json)
        {
            string title = XElement.Parse(documentTypeXml).Descendants().Where(e => e.Name.LocalName == "Title").Select(e => e.Value).FirstOrDefault() ?? "";
            QName type = "/Document/" + (title == "" ? "" : title.Replace("/", "//") + "/");
            EntityContext context = Open("GetDocumentCreationTemplate");
            IClassSchema schema = context.Model.EntitySchema.ClassSchemata(type).FirstOrDefault();
            if (schema == null)
            {
                throw new DmsException(DmsExceptionCode.UnknownDocumentType, "GetDocumentCreationTemplate", "Unknown document type '" + title + "'.");
            }
            return Text(new XElement(Fields + "Fields", schema.FieldSchemata().Where(f => f.IsSubClassField || !(f.IsReadOnly || f.IsSystemField)).Select(f =>
                new XElement(Fields + "Field", new XElement(Fields + "ID", f.FieldName.LocalFieldName), new XElement(Fields + "Descriptor", f.FieldName.LocalFieldName),
                    new XElement(Fields + "Value", f.IsSubClassField ? title : "")))), json);
        }

        /// <summary>The PRO.FILE database the client is connected to: the store's folder.</summary>
        public string GetCurrentProDb()
        {
            Open("GetCurrentProDb");
            return Store.Current.Folder;
        }

        public string GetCurrentUsr()
        {
            return Open("GetCurrentUsr").User;
        }

        /// <summary>The document classes that hold files, numbered in schema order.</summary>
        public string GetDocumentTypes(bool json)
        {
            EntityContext context = Open("GetDocumentTypes");
            int number = 0;
            return Text(new XElement(Types + "DocumentTypes", context.Model.EntitySchema.ClassSchemata("/Document/", SchemaSearchScope.DirectOrIndirectDerived | SchemaSearchScope.FileOnly).Select(c =>
                new XElement(Types + "DocumentType", new XElement(Types + "Descriptor", new XElement(Types + "Title", c.ClassName.LocalClassName.Replace("//", "/")), new XElement(Types + "ID", ++number))))), json);
        }

        /// <summary>Every field of the document type named in the request, empty but for the type itself.</summary>
        public string GetDocumentQueryTemplate(string documentTypeXml, bool json)
        {
            string title = XElement.Parse(documentTypeXml).Descendants().Where(e => e.Name.LocalName == "Title").Select(e => e.Value).FirstOrDefault() ?? "";
            IClassSchema schema = Open("GetDocumentQueryTemplate").Model.EntitySchema.ClassSchemata("/Document/" + (title == "" ? "" : title.Replace("/", "//") + "/")).FirstOrDefault();
            if (schema == null)
            {
                throw new DmsException(DmsExceptionCode.UnknownDocumentType, "GetDocumentQueryTemplate", "Unknown document type '" + title + "'.");
            }
            return Text(new XElement(Fields + "Fields", schema.FieldSchemata().Select(f => FieldElement(f, f.IsSubClassField ? title : ""))), json);
        }

        public string GetDocumentMetaData(string id, bool json)
        {
            IDocument doc = Find(Open("GetDocumentMetaData"), id, "GetDocumentMetaData");
            return Text(new XElement(Fields + "Fields", doc.FieldSchemata().Select(f => FieldElement(f, Value(doc, f)))), json);
        }

        public string[] GetDocumentAllVersions(string id)
        {
            return Find(Open("GetDocumentAllVersions"), id, "GetDocumentAllVersions").VersionHistory().Select(d => d.Guid.ToString()).ToArray();
        }

        public string GetDocumentLatestVersion(string id)
        {
            return Find(Open("GetDocumentLatestVersion"), id, "GetDocumentLatestVersion").VersionHistory().Last().Guid.ToString();
        }

        public void LockDocument(string id)
        {
            EntityContext context = Open("LockDocument");
            Lock(context, Find(context, id, "LockDocument"), "LockDocument");
        }

        public void UnlockDocument(string id)
        {
            EntityContext context = Open("UnlockDocument");
            IDocument doc = Find(context, id, "UnlockDocument");
            Owner(context, doc, "UnlockDocument");
            doc.UnLock();
        }

        /// <summary>Locks the document for this user and copies its file into the folder; gives the file's path.</summary>
        public string CheckOutDocument(string id, string path)
        {
            EntityContext context = Open("CheckOutDocument");
            IDocument doc = Find(context, id, "CheckOutDocument");
            string file = Download(doc, path, "CheckOutDocument");
            Lock(context, doc, "CheckOutDocument");
            return file;
        }

        /// <summary>Stores the file as a new version of a document this user has checked out, and releases the lock.</summary>
        public void CheckInDocument(string id, string fileName)
        {
            EntityContext context = Open("CheckInDocument");
            IDocument doc = Find(context, id, "CheckInDocument");
            if (Owner(context, doc, "CheckInDocument") == null)
            {
                throw new DmsException(DmsExceptionCode.NotLocked, "CheckInDocument", "The document is not checked out.");
            }
            if (!File.Exists(fileName))
            {
                throw new DmsException(DmsExceptionCode.FileNotFound, "CheckInDocument", "File '" + fileName + "' not found.");
            }
            doc.CreateNewVersion().UploadAttachment(fileName);
            doc.UnLock();
        }

        public string RetrieveDocumentFile(string id, string path)
        {
            return Download(Find(Open("RetrieveDocumentFile"), id, "RetrieveDocumentFile"), path, "RetrieveDocumentFile");
        }

        /// <summary>The stored preview file, else the thumbnail of an image as PNG; gives the file's path.</summary>
        public string RetrieveDocumentPreviewFile(string id, string path)
        {
            IDocument doc = Find(Open("RetrieveDocumentPreviewFile"), id, "RetrieveDocumentPreviewFile");
            if (!Directory.Exists(path))
            {
                throw new DmsException(DmsExceptionCode.PathNotFound, "RetrieveDocumentPreviewFile", "Path '" + path + "' not found.");
            }
            string file = Path.Combine(path, doc.HasPreviewFile ? doc.PreviewFileName : doc.Guid + ".png");
            if (doc.HasPreviewFile)
            {
                doc.DownloadPreviewFile(file);
            }
            else if (doc.HasThumbnail)
            {
                using (Stream thumbnail = doc.DownloadThumbnail())
                using (Stream target = File.Create(file))
                {
                    thumbnail.CopyTo(target);
                }
            }
            else
            {
                throw new DmsException(DmsExceptionCode.NoFileExists, "RetrieveDocumentPreviewFile", "The document has no preview.");
            }
            return file;
        }

        public void SaveDocumentPreviewFile(string id, string fileName)
        {
            EntityContext context = Open("SaveDocumentPreviewFile");
            var doc = (Entity)Find(context, id, "SaveDocumentPreviewFile");
            if (!File.Exists(fileName))
            {
                throw new DmsException(DmsExceptionCode.FileNotFound, "SaveDocumentPreviewFile", "File '" + fileName + "' not found.");
            }
            File.Copy(fileName, context.Store.FilePath(doc.Guid.ToString(), ".preview"), true);
            doc.Element.SetAttributeValue("preview", Path.GetFileName(fileName));
            context.Changed(doc.Element);
        }

        /// <summary>Stores the file as a new document of the type in the DocumentType field, with the other fields' values.</summary>
        public string SaveNewDocument(string fileName, string metaData, bool json)
        {
            EntityContext context = Open("SaveNewDocument");
            Dictionary<string, string> fields = Values(metaData, json);
            string type;
            fields.TryGetValue("DocumentType", out type);
            QName path = "/Document/" + (string.IsNullOrEmpty(type) ? "" : type.Replace("/", "//") + "/");
            if (context.Model.EntitySchema.ClassSchemata(path, SchemaSearchScope.SchemaAndAllSubclasses | SchemaSearchScope.FileOnly).All(c => c.ClassName != path))
            {
                throw new DmsException(DmsExceptionCode.UnknownDocumentType, "SaveNewDocument", "Unknown document type '" + type + "'.");
            }
            if (!File.Exists(fileName))
            {
                throw new DmsException(DmsExceptionCode.FileNotFound, "SaveNewDocument", "File '" + fileName + "' not found.");
            }
            context.BeginWork();
            IDocument doc = context.CreateDocument(path);
            try
            {
                foreach (var field in fields.Where(f => f.Key != "DocumentType" && !string.IsNullOrEmpty(f.Value)))
                {
                    doc.Set<object>(field.Key, field.Value);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                throw new DmsException(DmsExceptionCode.WrongFormat, "SaveNewDocument", e.Message);
            }
            doc.UploadAttachment(fileName);
            context.CommitWork();
            return doc.Guid.ToString();
        }

        /// <summary>The latest versions whose fields match every field of the query that has a value ("*" matches any text; DocumentType names the class as SaveNewDocument does).</summary>
        public string[] SearchDocumentIDsByXmlQuery(string query)
        {
            return Search(query, false, "SearchDocumentIDsByXmlQuery");
        }

        public string[] SearchDocumentIDsByJsonQuery(string query)
        {
            return Search(query, true, "SearchDocumentIDsByJsonQuery");
        }

        private string[] Search(string query, bool json, string functionName)
        {
            IQueryTreeBuilder builder = Open(functionName).CreateUIQueryTreeBuilder(System.Globalization.CultureInfo.InvariantCulture, PreferredVersionType.LatestVersion);
            foreach (var field in Values(query, json).Where(f => !string.IsNullOrEmpty(f.Value)))
            {
                builder.AddFilterCondition(field.Key, System.Linq.Expressions.ExpressionType.Equal, field.Key == "DocumentType" && !field.Value.StartsWith("/") ? "/Document/" + field.Value.Replace("/", "//") + "/" : field.Value);
            }
            return builder.BuildQueryTree<IDocument>().WithPreferredVersion(PreferredVersionType.LatestVersion).Select(d => d.Guid.ToString()).ToArray();
        }

        internal static IDocument Find(EntityContext context, string id, string functionName)
        {
            Guid guid;
            IDocument doc = Guid.TryParse(id, out guid) ? context.Documents().FirstOrDefault(d => d.Guid == guid) : null;
            if (doc == null)
            {
                throw new DmsException(DmsExceptionCode.UnknownDocument, functionName, "Document '" + id + "' not found.");
            }
            return doc;
        }

        /// <summary>The user holding the lock (null when unlocked); a lock of another user is refused.</summary>
        private static string Owner(EntityContext context, IDocument doc, string functionName)
        {
            string owner = (string)((Entity)doc).Element.Attribute("locked");
            if (owner != null && owner != (string.IsNullOrEmpty(context.User) ? "?" : context.User))
            {
                throw new DmsException(DmsExceptionCode.LockedByDifferentUser, functionName, "The document is locked by '" + owner + "'.");
            }
            return owner;
        }

        private static void Lock(EntityContext context, IDocument doc, string functionName)
        {
            if (Owner(context, doc, functionName) == null)
            {
                doc.Lock();
            }
        }

        private static string Download(IDocument doc, string path, string functionName)
        {
            if (!Directory.Exists(path))
            {
                throw new DmsException(DmsExceptionCode.PathNotFound, functionName, "Path '" + path + "' not found.");
            }
            if (string.IsNullOrEmpty(doc.OrgFileName))
            {
                throw new DmsException(DmsExceptionCode.NoFileExists, functionName, "The document has no file.");
            }
            string file = Path.Combine(path, doc.OrgFileName);
            doc.DownloadAttachment(file);
            return file;
        }

        internal static string Value(IDocument doc, IFieldSchema field)
        {
            object value = doc.Get<object>(field.FieldName);
            return value is DateTime date ? date.ToString("s") : value == null ? "" : value.ToString();
        }

        internal static XElement FieldElement(IFieldSchema field, string value)
        {
            string type = field.ValueType == typeof(DateTime) ? "Date" : field.ValueType == typeof(int) || field.ValueType == typeof(decimal) ? "Number" : "String";
            return new XElement(Fields + "Field", new XElement(Fields + "ID", field.FieldName.LocalFieldName), new XElement(Fields + "Value", value),
                new XElement(Fields + "Descriptor", new XElement(Fields + "Configured", "true"), new XElement(Fields + "DataType", type), new XElement(Fields + "Length", 0),
                    new XElement(Fields + "Mandatory", "false"), new XElement(Fields + "MultipleLines", "false"), new XElement(Fields + "Scale", 0),
                    new XElement(Fields + "SystemField", field.IsSystemField ? "true" : "false"), new XElement(Fields + "Title", field.FieldName.LocalFieldName)));
        }

        /// <summary>XML, or its JSON notation.</summary>
        internal static string Text(XElement xml, bool json)
        {
            return json ? JsonConvert.SerializeXNode(xml) : xml.ToString();
        }

        /// <summary>The ID and Value of each Field of a fields document in XML or JSON notation.</summary>
        internal static Dictionary<string, string> Values(string fields, bool json)
        {
            XElement root;
            try
            {
                root = json ? JsonConvert.DeserializeXNode(fields).Root : XElement.Parse(fields);
            }
            catch (Exception e) when (e is JsonException || e is System.Xml.XmlException)
            {
                throw new DmsException(DmsExceptionCode.WrongFormat, "Values", e.Message);
            }
            return root.Elements().Where(f => f.Name.LocalName == "Field").ToDictionary(
                f => f.Elements().Where(e => e.Name.LocalName == "ID").Select(e => e.Value).FirstOrDefault() ?? "",
                f => f.Elements().Where(e => e.Name.LocalName == "Value").Select(e => e.Value).FirstOrDefault());
        }
    }

    public class DmsClient
    {
        /// <summary>Shows the fields of the template for editing; OK stores the file with them, Cancel throws ExceptionCanceled.</summary>
        public string SaveDocumentInteractively(string fileName, string fieldsXml, bool json)
        {
            EntityContext context = DmsBatchClient.Open("SaveDocumentInteractively");
            var fields = XElement.Parse(fieldsXml).Elements(DmsBatchClient.Fields + "Field")
                .ToDictionary(f => (string)f.Element(DmsBatchClient.Fields + "ID"), f => (string)f.Element(DmsBatchClient.Fields + "Value"));
            var grid = FieldGrid(fields, false);
            if (ShowDialog("PRO.FILE - " + System.IO.Path.GetFileName(fileName), grid, () =>
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    fields[(string)row.Cells[0].Value] = (string)row.Cells[1].Value;
                }
            }) != DialogResult.OK)
            {
                throw new DmsException(DmsExceptionCode.ExceptionCanceled, "SaveDocumentInteractively", "The user cancelled.");
            }
            string type;
            fields.TryGetValue("DocumentType", out type);
            context.BeginWork();
            IDocument doc = context.CreateDocument("/Document/" + (string.IsNullOrEmpty(type) ? "" : type.Replace("/", "//") + "/"));
            foreach (var field in fields.Where(f => f.Key != "DocumentType" && !string.IsNullOrEmpty(f.Value)))
            {
                doc.Set<object>(field.Key, field.Value);
            }
            doc.UploadAttachment(fileName);
            context.CommitWork();
            return doc.Guid.ToString();
        }

        /// <summary>Shows the document whose Guid or any field value equals the id.</summary>
        public void ShowProfileWithDocument(string id)
        {
            EntityContext context = DmsBatchClient.Open("ShowProfileWithDocument");
            Guid guid;
            bool isGuid = Guid.TryParse(id, out guid);
            IDocument doc = context.Documents().FirstOrDefault(d => isGuid ? d.Guid == guid : d.FieldSchemata().Any(f => d.Get<string>(f.FieldName) == id));
            if (doc == null)
            {
                throw new DmsException(DmsExceptionCode.UnknownDocument, "ShowProfileWithDocument", "Document '" + id + "' not found.");
            }
            var fields = new Dictionary<string, string>();
            foreach (IFieldSchema field in doc.FieldSchemata())
            {
                object value = doc.Get<object>(field.FieldName);
                fields[field.FieldName.LocalFieldName] = value == null ? "" : value.ToString();
            }
            ShowDialog("PRO.FILE - " + doc.OrgFileName, FieldGrid(fields, true));
        }

        /// <summary>Lists the latest versions; OK returns the Guids of the selected ones, Cancel none.</summary>
        public string[] GetDocumentIDsInteractively()
        {
            EntityContext context = DmsBatchClient.Open("GetDocumentIDsInteractively");
            var docs = context.Documents().WithPreferredVersion(PreferredVersionType.LatestVersion).ToList();
            var list = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
            list.Items.AddRange(docs.Select(d => (object)(d.Get<string>("Id") + "  " + d.Get<string>("Title") + "  " + d.OrgFileName)).ToArray());
            if (ShowDialog("PRO.FILE - select documents", list) != DialogResult.OK)
            {
                return new string[0];
            }
            return list.SelectedIndices.Cast<int>().Select(i => docs[i].Guid.ToString()).ToArray();
        }

        /// <summary>Shows the document's fields for editing; OK stores the changed values, Cancel throws ExceptionCanceled.</summary>
        public void AlterDocumentMetaDataInteractively(string id)
        {
            EntityContext context = DmsBatchClient.Open("AlterDocumentMetaDataInteractively");
            IDocument doc = DmsBatchClient.Find(context, id, "AlterDocumentMetaDataInteractively");
            var fields = doc.FieldSchemata().Where(f => !(f.IsReadOnly || f.IsSystemField || f.IsSubClassField)).ToDictionary(f => f.FieldName.LocalFieldName, f => DmsBatchClient.Value(doc, f));
            var grid = FieldGrid(fields, false);
            if (ShowDialog("PRO.FILE - " + doc.OrgFileName, grid, () =>
            {
                foreach (DataGridViewRow row in grid.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells[1].Value != fields[(string)r.Cells[0].Value]))
                {
                    doc.Set<object>((string)row.Cells[0].Value, (string)row.Cells[1].Value ?? "");
                }
            }) != DialogResult.OK)
            {
                throw new DmsException(DmsExceptionCode.ExceptionCanceled, "AlterDocumentMetaDataInteractively", "The user cancelled.");
            }
        }

        public string GetDocumentIDsInteractivelyInJson()
        {
            return JsonConvert.SerializeObject(GetDocumentIDsInteractively());
        }

        /// <summary>The first document selected; none selected throws ExceptionCanceled.</summary>
        public string GetSingleDocumentInteractively()
        {
            string id = GetDocumentIDsInteractively().FirstOrDefault();
            if (id == null)
            {
                throw new DmsException(DmsExceptionCode.ExceptionCanceled, "GetSingleDocumentInteractively", "The user cancelled.");
            }
            return id;
        }

        private static DataGridView FieldGrid(Dictionary<string, string> fields, bool readOnly)
        {
            var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            grid.Columns.Add("ID", "Field");
            grid.Columns.Add("Value", "Value");
            grid.Columns[0].ReadOnly = true;
            grid.Columns[1].ReadOnly = readOnly;
            foreach (var field in fields)
            {
                grid.Rows.Add(field.Key, field.Value);
            }
            return grid;
        }

        /// <summary>Shows the content in a modal form; on OK, accepted reads the content before the form (and, under Mono, the grid's rows) is disposed.</summary>
        private static DialogResult ShowDialog(string caption, Control content, Action accepted = null)
        {
            using (var form = new Form { Text = caption, Width = 480, Height = 360, StartPosition = FormStartPosition.CenterScreen })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Controls.Add(content);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK && accepted != null)
                {
                    accepted();
                }
                return result;
            }
        }
    }
}
