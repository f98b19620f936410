namespace draderex.ProFileDmsClient {
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// The client of all four ProFile DMS services.
    /// </summary>
    public interface IDmsClient : IAuthentication, IDocument, IFile, ILink, IDisposable {
    }

    /// <summary>
    /// A failed call of a ProFile DMS service, with the called method and the service address.
    /// </summary>
    public class DmsClientException : Exception {
        public DmsClientException(string method, string serviceUrl, Exception innerException) : base(innerException.Message, innerException) {
            Method = method;
            ServiceUrl = serviceUrl;
        }

        public string Method { get; }

        public string ServiceUrl { get; }
    }

    /// <summary>
    /// The service refused the credentials or the ticket.
    /// </summary>
    public class DmsClientAuthenticationException : DmsClientException {
        public DmsClientAuthenticationException(string method, string serviceUrl, Exception innerException) : base(method, serviceUrl, innerException) {
        }
    }

    /// <summary>
    /// Any other failure of a service call.
    /// </summary>
    public class DmsClientOperationException : DmsClientException {
        public DmsClientOperationException(string method, string serviceUrl, Exception innerException) : base(method, serviceUrl, innerException) {
        }
    }

    /// <summary>
    /// The meta data of a document: its fields.
    /// </summary>
    public class DocumentMetaData {
        public DocumentMetaData() {
        }

        public DocumentMetaData(DocumentService.DocumentMetaData metaData) {
            DocumentID = metaData.DocumentID;
            MetaData = (metaData.MetaData ?? new DocumentService.Field[0]).Select(f => new Field(f)).ToArray();
        }

        public string DocumentID { get; set; }

        public Field[] MetaData { get; set; }

        public static explicit operator DocumentService.DocumentMetaData(DocumentMetaData metaData) {
            return new DocumentService.DocumentMetaData { DocumentID = metaData.DocumentID, MetaData = metaData.MetaData?.Select(f => (DocumentService.Field)f).ToArray() };
        }

        public static string SerializeXml(DocumentMetaData metaData) {
            var writer = new StringWriter();
            new XmlSerializer(typeof(DocumentMetaData)).Serialize(writer, metaData);
            return writer.ToString();
        }

        public static DocumentMetaData DeserializeXml(string xml) {
            return (DocumentMetaData)new XmlSerializer(typeof(DocumentMetaData)).Deserialize(new StringReader(xml));
        }
    }

    /// <summary>
    /// One meta data field; SubLevel holds the fields of a table field.
    /// </summary>
    public class Field {
        public Field() {
        }

        public Field(DocumentService.Field field) {
            ID = field.ID;
            Value = field.Value;
            SubLevel = field.SubLevel?.Select(f => new Field(f)).ToArray();
            if (field.Descriptor != null) {
                var d = field.Descriptor;
                Descriptor = new FieldDescriptor { Configured = d.Configured, DataType = (FieldDataType)d.DataType, Length = d.Length, Mandatory = d.Mandatory, MultipleLines = d.MultipleLines, Scale = d.Scale, SystemField = d.SystemField, Title = d.Title };
            }
        }

        public string ID { get; set; }

        public string Value { get; set; }

        public FieldDescriptor Descriptor { get; set; }

        public Field[] SubLevel { get; set; }

        public static explicit operator DocumentService.Field(Field field) {
            var d = field.Descriptor;
            return new DocumentService.Field {
                ID = field.ID,
                Value = field.Value,
                SubLevel = field.SubLevel?.Select(f => (DocumentService.Field)f).ToArray(),
                Descriptor = d == null ? null : new DocumentService.FieldDescriptor { Configured = d.Configured, DataType = (DocumentService.FieldDataType)d.DataType, Length = d.Length, Mandatory = d.Mandatory, MultipleLines = d.MultipleLines, Scale = d.Scale, SystemField = d.SystemField, Title = d.Title }
            };
        }
    }

    /// <summary>
    /// How a field is configured in ProFile.
    /// </summary>
    public class FieldDescriptor {
        public bool Configured { get; set; }
        public FieldDataType DataType { get; set; }
        public int Length { get; set; }
        public bool Mandatory { get; set; }
        public bool MultipleLines { get; set; }
        public int Scale { get; set; }
        public bool SystemField { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// The meta data of a document's file. Equal values give equal hash codes, so a changed file can be told by the hash code.
    /// </summary>
    public class FileMetaData {
        public FileMetaData(FileService.FileMetaData metaData) {
            DocumentID = metaData.DocumentID;
            OriginalFileName = metaData.OriginalFileName;
            FileType = (FileType)metaData.FileType;
            Size = metaData.Size;
            HashAlgorithm = metaData.HashAlgorithm;
            Hash = metaData.Hash;
        }

        public string DocumentID { get; }
        public string OriginalFileName { get; }
        public FileType FileType { get; }
        public long Size { get; }
        public string HashAlgorithm { get; }
        public string Hash { get; }

        public override bool Equals(object obj) {
            var other = obj as FileMetaData;
            return other != null && other.DocumentID == DocumentID && other.OriginalFileName == OriginalFileName && other.FileType == FileType && other.Size == Size && other.Hash == Hash;
        }

        public override int GetHashCode() {
            return (DocumentID + "|" + OriginalFileName + "|" + FileType + "|" + Size + "|" + Hash).GetHashCode();
        }
    }

    /// <summary>
    /// The preview image of a document; Data is null when there is none.
    /// </summary>
    public class DocumentPreview {
        public DocumentPreview(FileService.DocumentPreview preview) {
            DocumentID = preview.DocumentID;
            Data = preview.Data;
        }

        public string DocumentID { get; }
        public byte[] Data { get; }
    }

    /// <summary>
    /// One object in a link structure.
    /// </summary>
    public class LinkMetaData {
        public LinkMetaData(LinkService.LinkMetaData metaData) {
            ObjectID = metaData.ObjectID;
            ParentObjectID = metaData.ParentObjectID;
            Level = metaData.Level;
        }

        public string ObjectID { get; }
        public string ParentObjectID { get; }
        public int Level { get; }
    }

    /// <summary>
    /// A field that identifies a ProFile object.
    /// </summary>
    public class KeyField {
        public string Name { get; set; }
        public string Value { get; set; }

        public static explicit operator LinkService.KeyField(KeyField keyField) {
            return new LinkService.KeyField { Name = keyField.Name, Value = keyField.Value };
        }
    }
}
