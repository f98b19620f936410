// Stand-in for the Procad ProfileNT DomainModel (PRO.FILE client API): only the members the project calls.
// One class for documents and parts; an entity is an <entity> element of the folder store (Store.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Procad.ProfileNT.DomainModel
{
    internal sealed class Entity : IDocument, IPart
    {
        private static readonly string[] imageExtensions = { "png", "jpg", "jpeg", "bmp", "gif", "tif", "tiff" };
        private readonly EntityContext context;

        internal Entity(EntityContext context, XElement element)
        {
            this.context = context;
            Element = element;
        }

        internal XElement Element { get; }

        private Store Store => context.Store;

        private string GuidText => (string)Element.Attribute("guid");

        public Guid Guid => new Guid(GuidText);

        public IEntityContext Context => context;

        public IEnumerable<IClassSchema> ClassSchemata()
        {
            return context.Model.EntitySchema.ClassSchemata((string)Element.Attribute("class"));
        }

        public IEnumerable<IFieldSchema> FieldSchemata()
        {
            return ClassSchemata().SelectMany(c => c.FieldSchemata());
        }

        private IFieldSchema Field(string name)
        {
            return FieldSchemata().FirstOrDefault(f => f.FieldName.LocalFieldName == name);
        }

        private object Value(string name)
        {
            switch (name)
            {
                case "Guid": return Guid;
                case "DocumentType": return DocumentType;
                case "PrimaryClass": return (QName)DocumentType.RootClass;
                case "StatusId": return (int)Element.Attribute("status");
                case "Status": return Status;
                case "ChangedOn": return ChangedOn;
            }
            XElement value = Element.Elements("f").FirstOrDefault(f => (string)f.Attribute("n") == name);
            IFieldSchema field = Field(name);
            return value == null || field == null ? null : Store.Convert(value.Value, field.ValueType);
        }

        public T Get<T>(QName fieldName)
        {
            object value = Value(fieldName.LocalFieldName);
            if (value == null)
            {
                return default(T);
            }
            return value is T ? (T)value : typeof(T) == typeof(string) ? (T)(object)value.ToString() : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void Set<T>(QName fieldName, T value)
        {
            string name = fieldName.LocalFieldName;
            IFieldSchema field = Field(name);
            if (field == null)
            {
                throw new ArgumentException("Unknown field '" + fieldName + "'.");
            }
            if (field.IsSubClassField)
            {
                DocumentType = value as QName ?? (QName)Convert.ToString(value, CultureInfo.InvariantCulture);
                return;
            }
            Element.Elements("f").Where(f => (string)f.Attribute("n") == name).Remove();
            string text = value is DateTime date ? date.ToString("s") : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(text))
            {
                // The value is checked against the field's type before it is kept.
                object typed = value is string ? Store.Convert(text, field.ValueType) : value;
                Element.Add(new XElement("f", new XAttribute("n", name), typed is DateTime d ? d.ToString("s") : text));
            }
            context.Changed(Element);
        }

        public string OrgFileName => (string)Value("OrgFileName");

        public string FileExt => (string)Value("FileExt");

        private IEnumerable<XElement> Family => Store.Root.Elements("entity").Where(e => (string)e.Attribute("family") == (string)Element.Attribute("family"));

        public bool IsLatestVersion => Element.Attribute("version") == null || Family.All(e => (int)e.Attribute("version") <= (int)Element.Attribute("version"));

        public int VersionCount => Family.Count();

        public bool IsLocked => !string.IsNullOrEmpty((string)Element.Attribute("locked"));

        public string Status => context.StatusNetwork().Where(s => s.StatusId == (int?)Element.Attribute("status")).Select(s => s.Description).FirstOrDefault();

        public QName DocumentType
        {
            get { return (string)Element.Attribute("class"); }
            set
            {
                if (Store.Class(value) == null || value.RootClass != DocumentType.RootClass)
                {
                    throw new ArgumentException("Unknown document class '" + value + "'.");
                }
                Element.SetAttributeValue("class", value.ToString());
                context.Changed(Element);
            }
        }

        public DateTime ChangedOn => new DateTime((long)Element.Attribute("changed"));

        public bool HasPreviewFile => File.Exists(Store.FilePath(GuidText, ".preview"));

        public string PreviewFileName => (string)Element.Attribute("preview");

        public bool HasThumbnail => File.Exists(Store.FilePath(GuidText, "")) && imageExtensions.Contains((FileExt ?? "").ToLowerInvariant());

        /// <summary>The thumbnail is the attached image scaled to at most 128 pixels, as PNG.</summary>
        public Stream DownloadThumbnail()
        {
            using (var image = Image.FromFile(Store.FilePath(GuidText, "")))
            {
                double scale = Math.Min(1.0, 128.0 / Math.Max(image.Width, image.Height));
                using (var thumbnail = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
                {
                    var stream = new MemoryStream();
                    thumbnail.Save(stream, ImageFormat.Png);
                    stream.Position = 0;
                    return stream;
                }
            }
        }

        public void DownloadPreviewFile(string fileName)
        {
            File.Copy(Store.FilePath(GuidText, ".preview"), fileName, true);
        }

        public void UploadAttachment(string fileName)
        {
            File.Copy(fileName, Store.FilePath(GuidText, ""), true);
            Set<object>("OrgFileName", Path.GetFileName(fileName));
            Set<object>("FileExt", Path.GetExtension(fileName).TrimStart('.'));
        }

        public void DownloadAttachment(string fileName)
        {
            if (!File.Exists(Store.FilePath(GuidText, "")))
            {
                throw new FileNotFoundException("The document has no file.", OrgFileName);
            }
            File.Copy(Store.FilePath(GuidText, ""), fileName, true);
        }

        public IEnumerable<IDocument> VersionHistory()
        {
            return Family.OrderBy(e => (int)e.Attribute("version")).Select(e => (IDocument)new Entity(context, e)).ToList();
        }

        /// <summary>The new version copies fields and file of this one and starts at the first status, unlocked.</summary>
        public IDocument CreateNewVersion()
        {
            lock (Store)
            {
                var element = new XElement(Element);
                element.SetAttributeValue("guid", Guid.NewGuid().ToString());
                element.SetAttributeValue("version", Family.Max(e => (int)e.Attribute("version")) + 1);
                element.SetAttributeValue("status", context.StatusNetwork().First().StatusId);
                element.SetAttributeValue("locked", null);
                element.Elements("child").Remove();
                Store.Root.Add(element);
                if (File.Exists(Store.FilePath(GuidText, "")))
                {
                    File.Copy(Store.FilePath(GuidText, ""), Store.FilePath((string)element.Attribute("guid"), ""), true);
                }
                context.Changed(element);
                return new Entity(context, element);
            }
        }

        public void Lock()
        {
            string owner = (string)Element.Attribute("locked");
            if (!string.IsNullOrEmpty(owner))
            {
                throw new InvalidOperationException("The document is locked by '" + owner + "'.");
            }
            Element.SetAttributeValue("locked", string.IsNullOrEmpty(context.User) ? "?" : context.User);
            context.Changed(Element);
        }

        public void UnLock()
        {
            Element.SetAttributeValue("locked", null);
            context.Changed(Element);
        }

        public void ChangeStatus(int statusId)
        {
            if (!context.StatusNetwork().Any(s => s.StatusId == statusId))
            {
                throw new ArgumentOutOfRangeException(nameof(statusId), "Unknown status " + statusId + ".");
            }
            Element.SetAttributeValue("status", statusId);
            context.Changed(Element);
        }

        public IEnumerable<IStatusChange> StatusChangeChoices()
        {
            XElement status = Store.Statuses().FirstOrDefault(s => (int)s.Attribute("id") == (int?)Element.Attribute("status"));
            string next = status == null ? "" : (string)status.Attribute("next");
            return next.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(id => (IStatusChange)new Status { StatusId = int.Parse(id) }).ToList();
        }

        public void Update()
        {
            context.Attach(Element);
            context.SaveChanges();
        }

        public IEnumerable<IEntityWithStructure> Children()
        {
            return Element.Elements("child").Select(c => Store.Root.Elements("entity").FirstOrDefault(e => (string)e.Attribute("guid") == (string)c.Attribute("guid")))
                .Where(e => e != null).Select(e => (IEntityWithStructure)new Entity(context, e)).ToList();
        }
    }
}
