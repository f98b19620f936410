// Stand-in for Procad Profile.ClientServices (the PRO.FILE desktop client's batch and interactive calls): only the
// members the project calls. It works on the store opened last in this process (Store.Current); the interactive
// calls show small WinForms dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Procad.ProfileNT.DomainModel;

namespace Procad.Profile.ClientServices
{
    public enum DmsExceptionCode { ExceptionCanceled, SaveUserCanceled = ExceptionCanceled, NoConnection }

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
            if (Store.Current == null)
            {
                throw new DmsException(DmsExceptionCode.NoConnection, functionName, "The client is not connected to a PRO.FILE server.");
            }
            return (EntityContext)new MetaModel(Store.Current).CreateContextWithAutoLogin();
        }

        /// <summary>The writable fields of the document type named in the request, with the type itself as a filled field.</summary>
        public string GetDocumentCreationTemplate(string documentTypeXml, bool json)
        {
            string title = (string)XElement.Parse(documentTypeXml).Descendants(Types + "Title").FirstOrDefault() ?? "";
            QName type = "/Document/" + (title == "" ? "" : title.Replace("/", "//") + "/");
            EntityContext context = Open("GetDocumentCreationTemplate");
            IClassSchema schema = context.Model.EntitySchema.ClassSchemata(type).FirstOrDefault();
            if (schema == null)
            {
                throw new DmsException(DmsExceptionCode.NoConnection, "GetDocumentCreationTemplate", "Unknown document type '" + title + "'.");
            }
            return new XElement(Fields + "Fields", schema.FieldSchemata().Where(f => f.IsSubClassField || !(f.IsReadOnly || f.IsSystemField)).Select(f =>
                new XElement(Fields + "Field", new XElement(Fields + "ID", f.FieldName.LocalFieldName), new XElement(Fields + "Descriptor", f.FieldName.LocalFieldName),
                    new XElement(Fields + "Value", f.IsSubClassField ? title : "")))).ToString();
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
            if (ShowDialog("PRO.FILE - " + System.IO.Path.GetFileName(fileName), grid) != DialogResult.OK)
            {
                throw new DmsException(DmsExceptionCode.ExceptionCanceled, "SaveDocumentInteractively", "The user cancelled.");
            }
            foreach (DataGridViewRow row in grid.Rows)
            {
                fields[(string)row.Cells[0].Value] = (string)row.Cells[1].Value;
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
                throw new DmsException(DmsExceptionCode.NoConnection, "ShowProfileWithDocument", "Document '" + id + "' not found.");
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

        private static DialogResult ShowDialog(string caption, Control content)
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
                return form.ShowDialog();
            }
        }
    }
}
