// Stand-in for the PRO.FILE DMS web services: the four service contracts of draderex.ProFileDmsClient, served on the
// store of Store.cs. Only the operations the client declares.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Xml.Linq;
using Auth = draderex.ProFileDmsClient.AuthenticationService;
using Doc = draderex.ProFileDmsClient.DocumentService;
using Fs = draderex.ProFileDmsClient.FileService;
using Lnk = draderex.ProFileDmsClient.LinkService;

namespace ProFileServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    internal class AuthenticationService : Auth.IAuthentication
    {
        public string Login(string user, string password, string language, string applicationType, string client)
        {
            CheckLanguage(language);
            if (!Store.Root.Elements("user").Any(u => (string)u.Attribute("name") == user && (string)u.Attribute("password") == password))
            {
                throw Fault(Auth.AuthenticationFaultCode.InvalidUserPassword, "Invalid user name or password.");
            }
            return Store.NewTicket(user);
        }

        /// <summary>The trusted user is the account the server runs under (client and server share this machine).</summary>
        public string LoginAsTrusted(string language, string applicationType, string client)
        {
            CheckLanguage(language);
            return Store.NewTicket(Environment.UserName);
        }

        public void Logout(string ticket)
        {
            Store.EndTicket(ticket);
        }

        public string Ping()
        {
            return "Authentication Web Service is running";
        }

        private static void CheckLanguage(string language)
        {
            if (!string.IsNullOrEmpty(language) && (language.Length != 2 || !language.All(char.IsLetter)))
            {
                throw Fault(Auth.AuthenticationFaultCode.InvalidLanguage, "Invalid language '" + language + "'.");
            }
        }

        private static Exception Fault(Auth.AuthenticationFaultCode code, string message)
        {
            return new FaultException<Auth.AuthenticationFault>(new Auth.AuthenticationFault { Code = code, Message = message }, message);
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    internal class DocumentService : Doc.IDocument
    {
        public Doc.DocumentMetaData[] GetMetaData(string ticket, string[] documentIDs)
        {
            User(ticket);
            return documentIDs.Select(id => new Doc.DocumentMetaData { DocumentID = id, MetaData = Fields(Type((string)Document(id).Attribute("type")), Document(id)) }).ToArray();
        }

        public Doc.Field[] GetQueryTemplate(string ticket, string documentType)
        {
            User(ticket);
            Doc.Field[] fields = Fields(Type(documentType), null);
            fields[0].Value = (string)Type(documentType).Attribute("name");
            return fields;
        }

        /// <summary>The fields a new document is given: the type itself and the fields that are not system fields.</summary>
        public Doc.Field[] GetCreationTemplate(string ticket, string documentType)
        {
            Doc.Field[] fields = GetQueryTemplate(ticket, documentType);
            return fields.Where(f => f.ID == "DocumentType" || !f.Descriptor.SystemField).ToArray();
        }

        public string[] GetDocumentTypes(string ticket)
        {
            User(ticket);
            return Store.Root.Elements("type").Select(t => (string)t.Attribute("name")).ToArray();
        }

        /// <summary>Every document whose fields match all criteria that carry a value.</summary>
        public string[] Search(string ticket, Doc.Field[] queryCriteria)
        {
            User(ticket);
            var criteria = (queryCriteria ?? new Doc.Field[0]).Where(c => !string.IsNullOrEmpty(c.Value)).ToList();
            return Store.Documents.Where(d => criteria.All(c => Store.Matches(Store.Value(d, c.ID), c.Value))).Select(d => (string)d.Attribute("id")).ToArray();
        }

        public string[] FilteredSearch(string ticket, Doc.Field[] queryCriteria, bool onlyReleased, int depth)
        {
            return Search(ticket, queryCriteria).Where(id => !onlyReleased || (string)Document(id).Attribute("status") == "Released").ToArray();
        }

        public void Lock(string ticket, string[] documentIDs)
        {
            string user = User(ticket);
            foreach (XElement document in documentIDs.Select(Document).ToList())
            {
                CheckNotLockedByOther(document, user);
                document.SetAttributeValue("lockedBy", user);
            }
            Store.Save();
        }

        public void Unlock(string ticket, string[] documentIDs)
        {
            string user = User(ticket);
            foreach (XElement document in documentIDs.Select(Document).ToList())
            {
                CheckNotLockedByOther(document, user);
                document.SetAttributeValue("lockedBy", null);
            }
            Store.Save();
        }

        public Doc.LockInfo[] IsLocked(string ticket, string[] documentIDs)
        {
            string user = User(ticket);
            return documentIDs.Select(Document).Select(d => (string)d.Attribute("lockedBy")).Select(owner => owner == null ? Doc.LockInfo.NotLocked : owner == user ? Doc.LockInfo.Locked : Doc.LockInfo.LockedBySomebody).ToArray();
        }

        public string Ping()
        {
            return "Document Web Service is running";
        }

        /// <summary>Writes the fields that are not system fields; empty values only while the document has no file yet.</summary>
        public void Save(string ticket, Doc.DocumentMetaData documentMetaData)
        {
            string user = User(ticket);
            XElement document = Document(documentMetaData.DocumentID);
            CheckNotLockedByOther(document, user);
            bool isNew = document.Attribute("file") == null;
            foreach (Doc.Field field in Writable(Type((string)document.Attribute("type")), documentMetaData.MetaData))
            {
                if (isNew || !string.IsNullOrEmpty(field.Value))
                {
                    Store.SetValue(document, field.ID, field.Value);
                }
            }
            Store.Save();
        }

        /// <summary>A new document of the type named in the DocumentType field; every mandatory field must have a value.</summary>
        public string Create(string ticket, Doc.DocumentMetaData documentMetaData)
        {
            User(ticket);
            var fields = documentMetaData.MetaData ?? new Doc.Field[0];
            XElement type = Type(fields.Where(f => f.ID == "DocumentType").Select(f => f.Value).FirstOrDefault());
            foreach (string[] definition in Store.FieldDefinitions(type).Where(d => d[4].Contains("m") && !d[4].Contains("s")))
            {
                if (!fields.Any(f => f.ID == definition[0] && !string.IsNullOrEmpty(f.Value)))
                {
                    throw Fault(Doc.OperationFaultCode.InvalidConfigurationParameterValue, "The mandatory field '" + definition[0] + "' has no value.");
                }
            }
            string id = Guid.NewGuid().ToString();
            var document = new XElement("document", new XAttribute("id", id), new XAttribute("family", id), new XAttribute("version", 1),
                new XAttribute("type", (string)type.Attribute("name")), new XAttribute("number", Store.NewNumber()), new XAttribute("status", "New"));
            foreach (Doc.Field field in Writable(type, fields))
            {
                Store.SetValue(document, field.ID, field.Value);
            }
            Store.Root.Add(document);
            Store.Save();
            return id;
        }

        private static System.Collections.Generic.IEnumerable<Doc.Field> Writable(XElement type, Doc.Field[] fields)
        {
            var writable = Store.FieldDefinitions(type).Where(d => !d[4].Contains("s")).Select(d => d[0]).ToList();
            return (fields ?? new Doc.Field[0]).Where(f => writable.Contains(f.ID));
        }

        private static Doc.Field[] Fields(XElement type, XElement document)
        {
            return Store.FieldDefinitions(type).Select(d => new Doc.Field
            {
                ID = d[0],
                Value = document == null ? null : Store.Value(document, d[0]),
                Descriptor = new Doc.FieldDescriptor
                {
                    Configured = true, DataType = (Doc.FieldDataType)Enum.Parse(typeof(Doc.FieldDataType), d[2]), Length = int.Parse(d[3]),
                    Mandatory = d[4].Contains("m"), MultipleLines = d[4].Contains("l"), SystemField = d[4].Contains("s"), Scale = d.Length > 5 ? int.Parse(d[5]) : 0, Title = d[1]
                }
            }).ToArray();
        }

        private static XElement Type(string name)
        {
            XElement type = Store.Type(name);
            if (type == null)
            {
                throw Fault(Doc.OperationFaultCode.DocTypeNotFound, "Unknown document type '" + name + "'.");
            }
            return type;
        }

        private static XElement Document(string id)
        {
            XElement document = Store.Document(id);
            if (document == null)
            {
                throw Fault(Doc.OperationFaultCode.UnknownDocument, "Unknown document '" + id + "'.");
            }
            return document;
        }

        private static void CheckNotLockedByOther(XElement document, string user)
        {
            string owner = (string)document.Attribute("lockedBy");
            if (owner != null && owner != user)
            {
                throw Fault(Doc.OperationFaultCode.LockedByDifferentUser, "The document is locked by '" + owner + "'.");
            }
        }

        private static string User(string ticket)
        {
            string user = Store.User(ticket);
            if (user == null)
            {
                throw new FaultException<Doc.AuthenticationFault>(new Doc.AuthenticationFault { Code = Doc.AuthenticationFaultCode.InvalidTicket, Message = "Invalid ticket." }, "Invalid ticket.");
            }
            return user;
        }

        private static Exception Fault(Doc.OperationFaultCode code, string message)
        {
            return new FaultException<Doc.OperationFault>(new Doc.OperationFault { Code = code, Message = message }, message);
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    internal class FileService : Fs.IFile
    {
        private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

        /// <summary>A new version (new id) when the document has a file and NewVersion is asked for, else the file of the document itself.</summary>
        public Fs.CheckInResponse CheckInDocument(Fs.CheckInRequest request)
        {
            string user = User(request.Ticket);
            XElement document = Document(request.DocumentID);
            string owner = (string)document.Attribute("lockedBy");
            if (owner != null && owner != user)
            {
                throw Fault(Fs.OperationFaultCode.LockedByDifferentUser, "The document is locked by '" + owner + "'.");
            }
            if (request.CheckInMode == Fs.CheckInMode.NewVersion && document.Attribute("file") != null)
            {
                var version = new XElement(document);
                version.SetAttributeValue("id", Guid.NewGuid().ToString());
                version.SetAttributeValue("version", Store.Documents.Where(d => (string)d.Attribute("family") == (string)document.Attribute("family")).Max(d => (int)d.Attribute("version")) + 1);
                version.SetAttributeValue("lockedBy", null);
                Store.Root.Add(version);
                document = version;
            }
            document.SetAttributeValue("file", Path.GetFileName(request.FileName));
            File.WriteAllBytes(Store.FilePath((string)document.Attribute("id")), request.Data ?? new byte[0]);
            Store.Save();
            return new Fs.CheckInResponse { DocumentID = (string)document.Attribute("id") };
        }

        /// <summary>Locks the document for the user and gives its file.</summary>
        public Fs.CheckOutDocumentResponse CheckOutDocument(Fs.CheckOutDocumentRequest request)
        {
            string user = User(request.Ticket);
            XElement document = Document(request.DocumentID);
            string owner = (string)document.Attribute("lockedBy");
            if (owner != null && owner != user)
            {
                throw Fault(Fs.OperationFaultCode.LockedByDifferentUser, "The document is locked by '" + owner + "'.");
            }
            byte[] data = Content(document);
            document.SetAttributeValue("lockedBy", user);
            Store.Save();
            return new Fs.CheckOutDocumentResponse { Data = data };
        }

        public Fs.GetMetaDataResponse GetMetaData(Fs.GetMetaDataRequest request)
        {
            User(request.Ticket);
            XElement document = Document(request.DocumentID);
            if (document.Attribute("file") == null)
            {
                return new Fs.GetMetaDataResponse();
            }
            byte[] data = Content(document);
            using (var sha1 = SHA1.Create())
            {
                return new Fs.GetMetaDataResponse { FileMetaData = new Fs.FileMetaData { DocumentID = request.DocumentID, OriginalFileName = (string)document.Attribute("file"), FileType = Fs.FileType.Plain, Size = data.Length, HashAlgorithm = "SHA1", Hash = BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", "") } };
            }
        }

        public Fs.RetrieveDocumentResponse RetrieveDocument(Fs.RetrieveDocumentRequest request)
        {
            User(request.Ticket);
            return new Fs.RetrieveDocumentResponse { Data = Content(Document(request.DocumentID)) };
        }

        /// <summary>The preview of an image file is the image scaled to at most 128 pixels, as PNG; documents without one are left out.</summary>
        public Fs.GetDocumentPreviewResponse GetDocumentPreview(Fs.GetDocumentPreviewRequest request)
        {
            User(request.Ticket);
            return new Fs.GetDocumentPreviewResponse
            {
                DocumentPreviews = request.DocumentIDs.Select(id =>
                {
                    XElement document = Document(id);
                    string name = (string)document.Attribute("file");
                    if (name == null || !imageExtensions.Contains(Path.GetExtension(name).ToLowerInvariant()))
                    {
                        return null;
                    }
                    using (var image = Image.FromStream(new MemoryStream(Content(document))))
                    {
                        double scale = Math.Min(1.0, 128.0 / Math.Max(image.Width, image.Height));
                        using (var thumbnail = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
                        {
                            var png = new MemoryStream();
                            thumbnail.Save(png, ImageFormat.Png);
                            return new Fs.DocumentPreview { DocumentID = id, Data = png.ToArray() };
                        }
                    }
                }).Where(p => p != null).ToArray()
            };
        }

        public Fs.PingResponse Ping(Fs.PingRequest request)
        {
            return new Fs.PingResponse { PingResult = "File Web Service is running" };
        }

        private static byte[] Content(XElement document)
        {
            string path = Store.FilePath((string)document.Attribute("id"));
            if (document.Attribute("file") == null || !File.Exists(path))
            {
                throw Fault(Fs.OperationFaultCode.FileNotFoundOnFileServer, "The document has no file.");
            }
            return File.ReadAllBytes(path);
        }

        private static XElement Document(string id)
        {
            XElement document = Store.Document(id);
            if (document == null)
            {
                throw Fault(Fs.OperationFaultCode.UnknownDocument, "Unknown document '" + id + "'.");
            }
            return document;
        }

        private static string User(string ticket)
        {
            string user = Store.User(ticket);
            if (user == null)
            {
                throw new FaultException<Fs.AuthenticationFault>(new Fs.AuthenticationFault { Code = Fs.AuthenticationFaultCode.InvalidTicket, Message = "Invalid ticket." }, "Invalid ticket.");
            }
            return user;
        }

        private static Exception Fault(Fs.OperationFaultCode code, string message)
        {
            return new FaultException<Fs.OperationFault>(new Fs.OperationFault { Code = code, Message = message }, message);
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    internal class LinkService : Lnk.ILink
    {
        public string Ping()
        {
            return "Link Web Service is running";
        }

        public void LinkDelete(string ticket, string documentID, string objectID)
        {
            User(ticket);
            XElement link = Link(documentID, objectID);
            if (link == null)
            {
                throw Fault(Lnk.OperationFaultCode.LinkDoesNotExist, "The link does not exist.");
            }
            link.Remove();
            Store.Save();
        }

        public void LinkCreate(string ticket, string documentID, string objectID)
        {
            User(ticket);
            if (Store.Document(documentID) == null)
            {
                throw Fault(Lnk.OperationFaultCode.UnknownDocument, "Unknown document '" + documentID + "'.");
            }
            if (Link(documentID, objectID) != null)
            {
                throw Fault(Lnk.OperationFaultCode.LinkAlreadyExists, "The link already exists.");
            }
            Store.Root.Add(new XElement("link", new XAttribute("document", documentID), new XAttribute("object", objectID)));
            Store.Save();
        }

        /// <summary>Down: the documents linked to the object, and theirs, level by level; up: the objects a document is linked to.</summary>
        public Lnk.LinkMetaData[] GetObjectStructure(string ticket, string objectID, Lnk.LinkType linkTypes, Lnk.SearchDirection direction, int depth)
        {
            User(ticket);
            string from = direction == Lnk.SearchDirection.Down ? "object" : "document";
            string to = direction == Lnk.SearchDirection.Down ? "document" : "object";
            var result = new System.Collections.Generic.List<Lnk.LinkMetaData>();
            var level = new[] { objectID }.ToList();
            for (int i = 1; i <= Math.Min(depth <= 0 ? 20 : depth, 20) && level.Count > 0; i++)
            {
                var next = Store.Root.Elements("link").Where(l => level.Contains((string)l.Attribute(from)))
                    .Select(l => new Lnk.LinkMetaData { ObjectID = (string)l.Attribute(to), ParentObjectID = (string)l.Attribute(from), Level = i })
                    .Where(m => !result.Any(r => r.ObjectID == m.ObjectID) && m.ObjectID != objectID).ToList();
                result.AddRange(next);
                level = next.Select(m => m.ObjectID).ToList();
            }
            return result.ToArray();
        }

        /// <summary>The document whose fields hold every key field's value.</summary>
        public string GetProfileIDFromKeyField(string ticket, Lnk.ProfileObjectType objectType, Lnk.KeyField[] keyFields)
        {
            User(ticket);
            if (objectType != Lnk.ProfileObjectType.Document)
            {
                throw Fault(Lnk.OperationFaultCode.UnknownObjectType, "Only documents are kept on this server.");
            }
            if (keyFields == null || keyFields.Length == 0)
            {
                throw Fault(Lnk.OperationFaultCode.InvalidKeyFields, "No key fields given.");
            }
            XElement document = Store.Documents.FirstOrDefault(d => keyFields.All(k => string.Equals(Store.Value(d, k.Name), k.Value, StringComparison.OrdinalIgnoreCase)));
            if (document == null)
            {
                throw Fault(Lnk.OperationFaultCode.UnknownObject, "No document matches the key fields.");
            }
            return (string)document.Attribute("id");
        }

        private static XElement Link(string documentID, string objectID)
        {
            return Store.Root.Elements("link").FirstOrDefault(l => (string)l.Attribute("document") == documentID && (string)l.Attribute("object") == objectID);
        }

        private static void User(string ticket)
        {
            if (Store.User(ticket) == null)
            {
                throw new FaultException<Lnk.AuthenticationFault>(new Lnk.AuthenticationFault { Code = Lnk.AuthenticationFaultCode.InvalidTicket, Message = "Invalid ticket." }, "Invalid ticket.");
            }
        }

        private static Exception Fault(Lnk.OperationFaultCode code, string message)
        {
            return new FaultException<Lnk.OperationFault>(new Lnk.OperationFault { Code = code, Message = message }, message);
        }
    }
}
