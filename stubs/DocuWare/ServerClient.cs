// Stand-in for the DocuWare Platform .NET client (DocuWare.Platform.ServerClient, DocuWare.Services.Http): only the
// types and members the project calls. Instead of talking HTTP to a DocuWare server it works on the folder store of
// Store.cs named by the service URL: file cabinets, search dialogs, documents with index fields and versions, uploads,
// downloads, field updates and transfers between cabinets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using DocuWare.Services.Http;

namespace DocuWare.Services.Http
{
    /// <summary>
    /// Serves the DocuWare client calls from a local folder store rather than from a server over
    /// HTTP. A ServiceConnection opens the Store named by the service URL and hands it down. It
    /// passes through the organization, its file cabinets, search dialogs and documents, which read
    /// and write XML elements in that Store. Uploads, field updates and transfers lock the store
    /// and save it before they return. The async calls return tasks that are already completed.
    /// </summary>
    public class DeserializedHttpResponse<T>
    {
        internal string FileName;

        public T Content { get; internal set; }

        public string GetFileName()
        {
            return FileName;
        }

        public static implicit operator T(DeserializedHttpResponse<T> response)
        {
            return response.Content;
        }
    }
}

namespace DocuWare.Platform.ServerClient
{
    public class ServiceConnection
    {
        private readonly Store store;

        private ServiceConnection(Uri serviceUri)
        {
            store = Store.Open(serviceUri);
            Organizations = new[] { new Organization { Name = (string)store.Root.Attribute("organization"), Guid = (string)store.Root.Attribute("guid"), store = store } };
        }

        /// <summary>Logs on; the stand-in has no user administration, so any user is accepted.</summary>
        public static ServiceConnection Create(Uri serviceUri, string userName, string password, string organization = null)
        {
            return new ServiceConnection(serviceUri);
        }

        /// <summary>
        /// Both the credentials and the organization are ignored, so no Windows logon takes place,
        /// unlike the real client.
        /// </summary>
        public static ServiceConnection CreateWithWindowsAuthentication(Uri serviceUri, ICredentials credentials, string organization = null)
        {
            return new ServiceConnection(serviceUri);
        }

        public Organization[] Organizations { get; private set; }

        /// <summary>
        /// The body is empty, so no session is ended here, whereas the real client logs off the
        /// server.
        /// </summary>
        public void Disconnect()
        {
        }

        public Task<DeserializedHttpResponse<Document>> GetFromDocumentForDocumentAsync(int id, string fileCabinetId)
        {
            // The document is read synchronously and wrapped in a finished task, while the real
            // client waits on an HTTP response.
            return Task.FromResult(new DeserializedHttpResponse<Document> { Content = Document.From(store, store.Document(fileCabinetId, id)) });
        }
    }

    public class Organization
    {
        internal Store store;

        public string Name { get; set; }

        public string Guid { get; set; }

        public FileCabinets GetFileCabinetsFromFilecabinetsRelation()
        {
            store.Reload();
            return new FileCabinets
            {
                FileCabinet = store.Root.Elements("cabinet").Select(c => new FileCabinet
                {
                    store = store,
                    Id = (string)c.Attribute("id"),
                    Name = (string)c.Attribute("name"),
                    IsBasket = (bool?)c.Attribute("basket") ?? false
                }).ToList()
            };
        }
    }

    public class FileCabinets
    {
        public List<FileCabinet> FileCabinet { get; set; }
    }

    public class FileCabinet
    {
        internal Store store;

        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsBasket { get; set; }

        public DialogInfos GetDialogInfosFromSearchesRelation()
        {
            return new DialogInfos
            {
                Dialog = store.Cabinet(Id).Elements("dialog").Select(d => new DialogInfo { store = store, cabinetId = Id, DisplayName = (string)d.Attribute("name") }).ToList()
            };
        }

        /// <summary>Moves (or with KeepSource copies) documents with all their versions into this cabinet under new ids.</summary>
        public DocumentsQueryResult PostToTransferRelationForDocumentsQueryResult(DocumentsTransferInfo transferInfo)
        {
            List<Document> items = new List<Document>();
            lock (store)
            {
                XElement target = store.Cabinet(Id);
                foreach (Document document in transferInfo.Documents)
                {
                    XElement source = store.Document(transferInfo.SourceFileCabinetId ?? document.cabinetId, document.Id);
                    List<XElement> moved = new List<XElement>();
                    int chain = 0;
                    foreach (XElement version in Store.Versions(source).Reverse().ToList())
                    {
                        XElement copy = new XElement(version);
                        copy.SetAttributeValue("id", store.NextId(target));
                        if ((int)version.Attribute("id") == (int)version.Attribute("chain")) chain = (int)copy.Attribute("id");
                        moved.Add(copy);
                        if (!transferInfo.KeepSource) version.Remove();
                    }
                    foreach (XElement copy in moved)
                    {
                        copy.SetAttributeValue("chain", chain);
                        target.Add(copy);
                    }
                    items.Add(Document.From(store, store.Document(Id, chain)));
                }
                store.Save();
            }
            return new DocumentsQueryResult { Items = items };
        }

        internal Document Upload(Document document, FileInfo file, int chunkSize)
        {
            lock (store)
            {
                XElement cabinet = store.Cabinet(Id);
                XElement element = new XElement("document");
                Store.SetFields(cabinet, element, document.Fields);
                string stored = System.Guid.NewGuid().ToString("N") + file.Extension;
                using (FileStream input = file.OpenRead())
                using (FileStream output = File.Create(Path.Combine(store.Folder, "files", stored)))
                {
                    // The chunk size only sets the buffer of a local file copy, whereas the real
                    // chunked upload sends the file in separate requests of this size.
                    byte[] chunk = new byte[chunkSize > 0 ? chunkSize : 81920];
                    int read;
                    while ((read = input.Read(chunk, 0, chunk.Length)) > 0) output.Write(chunk, 0, read);
                }
                int id = store.NextId(cabinet);
                element.Add(new XAttribute("id", id), new XAttribute("chain", id), new XAttribute("major", 1), new XAttribute("minor", 0),
                    new XAttribute("title", Path.GetFileNameWithoutExtension(file.Name)), new XAttribute("name", file.Name), new XAttribute("file", stored));
                cabinet.Add(element);
                store.Save();
                return Document.From(store, element);
            }
        }
    }

    public static class FileCabinetExtensions
    {
        public static Document UploadDocument(this FileCabinet fileCabinet, Document document, FileInfo file)
        {
            return fileCabinet.Upload(document, file, 0);
        }

        public static Document ChunkUploadDocument(this FileCabinet fileCabinet, Document document, FileInfo file, int chunkSize)
        {
            return fileCabinet.Upload(document, file, chunkSize);
        }
    }

    public class DialogInfos
    {
        public List<DialogInfo> Dialog { get; set; }
    }

    public class DialogInfo
    {
        internal Store store;
        internal string cabinetId;

        public string DisplayName { get; set; }

        public Dialog GetDialogFromSelfRelation()
        {
            XElement cabinet = store.Cabinet(cabinetId);
            string fields = (string)cabinet.Elements("dialog").First(d => (string)d.Attribute("name") == DisplayName).Attribute("fields");
            IEnumerable<string> names = fields != null ? fields.Split(',') : Store.SystemFields.Concat(cabinet.Elements("field").Select(f => (string)f.Attribute("name")));
            return new Dialog { store = store, cabinetId = cabinetId, Fields = names.Select(n => new DialogField { DBFieldName = n }).ToList() };
        }
    }

    public class Dialog
    {
        internal Store store;
        internal string cabinetId;

        public List<DialogField> Fields { get; set; }

        /// <summary>Finds the current versions whose fields match every condition (one value: match with * and ?, two: range).</summary>
        public DocumentsQueryResult GetDocumentsResult(DialogExpression expression)
        {
            IEnumerable<Document> documents = store.Cabinet(cabinetId).Elements("document")
                .Where(d => (int)d.Attribute("id") == (int)d.Attribute("chain")).Select(d => Document.From(store, d)).OrderBy(d => d.Id).ToList();
            foreach (DialogExpressionCondition condition in expression.Condition ?? new List<DialogExpressionCondition>())
            {
                if (condition.Value.Count == 1)
                {
                    Regex pattern = new Regex("^" + Regex.Escape(condition.Value[0]).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    documents = documents.Where(d => pattern.IsMatch(d.FieldValue(condition.DBName) ?? "")).ToList();
                }
                else
                {
                    string from = condition.Value[0], to = condition.Value[1];
                    documents = documents.Where(d => !string.IsNullOrEmpty(d.FieldValue(condition.DBName))
                        && (from == "" || Store.Compare(d.FieldValue(condition.DBName), from) >= 0)
                        && (to == "" || Store.Compare(d.FieldValue(condition.DBName), to) <= 0)).ToList();
                }
            }
            Comparer<string> comparer = Comparer<string>.Create(Store.Compare);
            IOrderedEnumerable<Document> sorted = null;
            foreach (SortedField field in expression.SortOrder ?? new List<SortedField>())
            {
                Func<Document, string> key = d => d.FieldValue(field.Field) ?? "";
                bool desc = field.Direction == SortDirection.Desc;
                sorted = sorted == null
                    ? (desc ? documents.OrderByDescending(key, comparer) : documents.OrderBy(key, comparer))
                    : (desc ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer));
            }
            documents = sorted ?? documents;
            return new DocumentsQueryResult { Items = (expression.Count > 0 ? documents.Take(expression.Count) : documents).ToList() };
        }
    }

    public class DialogField
    {
        public string DBFieldName { get; set; }
    }

    public enum DialogExpressionOperation
    {
        And
    }

    public class DialogExpression
    {
        public DialogExpressionOperation Operation { get; set; }

        public List<DialogExpressionCondition> Condition { get; set; }

        public List<SortedField> SortOrder { get; set; }

        public int Count { get; set; }
    }

    public class DialogExpressionCondition
    {
        public string DBName { get; set; }

        public List<string> Value { get; set; }

        public static DialogExpressionCondition Create(string dbName, params string[] values)
        {
            return new DialogExpressionCondition { DBName = dbName, Value = values.ToList() };
        }
    }

    public enum SortDirection
    {
        Default,
        Asc,
        Desc
    }

    public class SortedField
    {
        public string Field { get; set; }

        public SortDirection Direction { get; set; }

        public static SortedField Create(string field, SortDirection direction)
        {
            return new SortedField { Field = field, Direction = direction };
        }
    }

    public class ResultListQuery
    {
        public int Count { get; set; }
    }

    public class DocumentsQueryResult
    {
        public List<Document> Items { get; set; }
    }

    public enum VersionManagementStatus
    {
        None,
        Versioned
    }

    public class DocumentVersion
    {
        public int Major { get; set; }

        public int Minor { get; set; }
    }

    public enum FileDownloadType
    {
        Auto,
        PDF
    }

    public class FileDownload
    {
        public FileDownloadType TargetFileType { get; set; }

        public bool KeepAnnotations { get; set; }

        public List<int> Layers { get; set; }
    }

    public class DocumentIndexField
    {
        public string FieldName { get; set; }

        public object Item { get; set; }

        public static DocumentIndexField Create(string fieldName, string value)
        {
            return new DocumentIndexField { FieldName = fieldName, Item = value };
        }
    }

    public class DocumentIndexFields
    {
        public List<DocumentIndexField> Field { get; set; }
    }

    public class DocumentsTransferInfo
    {
        public List<Document> Documents { get; set; }

        public bool KeepSource { get; set; }

        public string SourceFileCabinetId { get; set; }
    }

    public class Document
    {
        internal Store store;
        internal string cabinetId;

        public int Id { get; set; }

        public string Title { get; set; }

        public List<DocumentIndexField> Fields { get; set; }

        public VersionManagementStatus VersionStatus { get; set; }

        public DocumentVersion Version { get; set; }

        public string LatestVersionRelationLink { get; set; }

        public string VersionHistoryRelationLink { get; set; }

        /// <summary>A document as the server returns it: system fields, then every index field of its cabinet (null when unset).</summary>
        internal static Document From(Store store, XElement element)
        {
            XElement cabinet = element.Parent;
            bool versioned = (bool?)cabinet.Attribute("versions") ?? false;
            string cabinetId = (string)cabinet.Attribute("id");
            int id = (int)element.Attribute("id");
            string version = versioned ? (int)element.Attribute("major") + "." + (int)element.Attribute("minor") : "";
            List<DocumentIndexField> fields = new List<DocumentIndexField>
            {
                DocumentIndexField.Create("DWDOCID", id.ToString()),
                DocumentIndexField.Create("DWUSRVERSION", version),
                DocumentIndexField.Create("DWMODDATETIME", (string)element.Attribute("modified"))
            };
            fields.AddRange(cabinet.Elements("field").Select(f => (string)f.Attribute("name"))
                .Select(n => DocumentIndexField.Create(n, (string)element.Elements("f").FirstOrDefault(v => (string)v.Attribute("n") == n))));
            string link = "/DocuWare/Platform/FileCabinets/" + cabinetId + "/Documents/" + id;
            return new Document
            {
                store = store,
                cabinetId = cabinetId,
                Id = id,
                Title = (string)element.Attribute("title"),
                Fields = fields,
                VersionStatus = versioned ? VersionManagementStatus.Versioned : VersionManagementStatus.None,
                Version = versioned ? new DocumentVersion { Major = (int)element.Attribute("major"), Minor = (int)element.Attribute("minor") } : null,
                LatestVersionRelationLink = versioned ? link + "/LatestVersion" : null,
                VersionHistoryRelationLink = versioned ? link + "/VersionHistory" : null
            };
        }

        internal string FieldValue(string name)
        {
            DocumentIndexField field = Fields.FirstOrDefault(f => f.FieldName == name);
            return field == null || field.Item == null ? null : field.Item.ToString();
        }

        public Document GetDocumentFromSelfRelation()
        {
            return From(store, store.Document(cabinetId, Id));
        }

        public Document GetDocumentFromLatestVersionRelation()
        {
            return From(store, Store.Versions(store.Document(cabinetId, Id)).First());
        }

        public DocumentsQueryResult PostToVersionHistoryRelationForDocumentsQueryResult(ResultListQuery query)
        {
            IEnumerable<XElement> versions = Store.Versions(store.Document(cabinetId, Id));
            return new DocumentsQueryResult { Items = (query.Count > 0 ? versions.Take(query.Count) : versions).Select(v => From(store, v)).ToList() };
        }

        /// <summary>Serves the stored file. The stand-in renders nothing: a PDF request gets the stored file as it is.</summary>
        public Task<DeserializedHttpResponse<Stream>> PostToFileDownloadRelationForStreamAsync(FileDownload fileDownload)
        {
            // The file is opened at once and returned in a completed task, and the caller owns and
            // must dispose the stream; the real client downloads it over HTTP.
            XElement element = store.Document(cabinetId, Id);
            Stream content = File.OpenRead(Path.Combine(store.Folder, "files", (string)element.Attribute("file")));
            return Task.FromResult(new DeserializedHttpResponse<Stream> { Content = content, FileName = (string)element.Attribute("name") });
        }

        public DocumentIndexFields PutToFieldsRelationForDocumentIndexFields(DocumentIndexFields fields)
        {
            lock (store)
            {
                XElement element = store.Document(cabinetId, Id);
                Store.SetFields(element.Parent, element, fields.Field);
                store.Save();
                return new DocumentIndexFields { Field = From(store, element).Fields };
            }
        }
    }
}
