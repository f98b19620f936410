// Stand-in for the DocuWare Platform server behind the .NET client: only what the project's calls need. The "server"
// is a folder: store.xml holds the organization, the file cabinets with their fields and search dialogs, and every
// document version with its index fields; files/ holds the stored files. A file: address names the folder; any other
// address maps to <temp>/DocuWareStore/<host_port_path>. All callers in a process share one Store per folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DocuWare.Platform.ServerClient
{
    internal sealed class Store
    {
        private static readonly Dictionary<string, Store> stores = new Dictionary<string, Store>();
        private readonly string file;
        private DateTime loaded;

        internal readonly string Folder;
        internal XElement Root;

        /// <summary>System fields that the server fills; clients cannot write them.</summary>
        internal static readonly string[] SystemFields = { "DWDOCID", "DWUSRVERSION", "DWMODDATETIME" };

        private Store(string folder)
        {
            Folder = folder;
            file = Path.Combine(folder, "store.xml");
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            if (!File.Exists(file))
            {
                XElement root = XElement.Parse(DefaultStore);
                root.SetAttributeValue("guid", Guid.NewGuid().ToString());
                root.Save(file);
            }
        }

        internal static Store Open(Uri uri)
        {
            string folder = uri.IsFile ? uri.LocalPath : Path.Combine(Path.GetTempPath(), "DocuWareStore", (uri.Host + "_" + uri.Port + uri.AbsolutePath).Replace('/', '_'));
            Store store;
            lock (stores)
            {
                if (!stores.TryGetValue(folder, out store))
                {
                    stores[folder] = store = new Store(folder);
                }
            }
            store.Reload();
            return store;
        }

        /// <summary>Reads the store again when another process or a user changed it since the last load.</summary>
        internal void Reload()
        {
            lock (this)
            {
                DateTime written = File.GetLastWriteTimeUtc(file);
                if (Root == null || written != loaded)
                {
                    Root = XElement.Load(file);
                    loaded = written;
                }
            }
        }

        internal void Save()
        {
            lock (this)
            {
                Root.Save(file);
                loaded = File.GetLastWriteTimeUtc(file);
            }
        }

        internal XElement Cabinet(string id)
        {
            Reload();
            XElement cabinet = Root.Elements("cabinet").FirstOrDefault(c => (string)c.Attribute("id") == id);
            if (cabinet == null) throw new InvalidOperationException("File cabinet '" + id + "' does not exist.");
            return cabinet;
        }

        internal XElement Document(string cabinetId, int id)
        {
            XElement document = Cabinet(cabinetId).Elements("document").FirstOrDefault(d => (int)d.Attribute("id") == id);
            if (document == null) throw new InvalidOperationException("Document " + id + " does not exist in file cabinet '" + cabinetId + "'.");
            return document;
        }

        /// <summary>The versions of a document, newest first; the current one keeps the id the chain started with.</summary>
        internal static IEnumerable<XElement> Versions(XElement document)
        {
            return document.Parent.Elements("document").Where(d => (int)d.Attribute("chain") == (int)document.Attribute("chain"))
                .OrderByDescending(d => (int)d.Attribute("major")).ThenByDescending(d => (int)d.Attribute("minor"));
        }

        internal int NextId(XElement cabinet)
        {
            int next = (int?)cabinet.Attribute("next") ?? 1;
            cabinet.SetAttributeValue("next", next + 1);
            return next;
        }

        internal static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>Writes index field values; system fields are left to the server, unknown fields are refused.</summary>
        internal static void SetFields(XElement cabinet, XElement document, List<DocumentIndexField> fields)
        {
            fields = (fields ?? new List<DocumentIndexField>()).Where(f => !SystemFields.Contains(f.FieldName)).ToList();
            foreach (DocumentIndexField field in fields)
            {
                if (!cabinet.Elements("field").Any(f => (string)f.Attribute("name") == field.FieldName))
                    throw new InvalidOperationException("Field '" + field.FieldName + "' does not exist in file cabinet '" + (string)cabinet.Attribute("name") + "'.");
            }
            foreach (DocumentIndexField field in fields)
            {
                document.Elements("f").Where(f => (string)f.Attribute("n") == field.FieldName).Remove();
                if (field.Item != null) document.Add(new XElement("f", new XAttribute("n", field.FieldName), field.Item.ToString()));
            }
            document.SetAttributeValue("modified", Now());
        }

        /// <summary>Compares two field values as numbers, as dates, or else as text.</summary>
        internal static int Compare(string x, string y)
        {
            decimal dx, dy;
            DateTime tx, ty;
            if (decimal.TryParse(x, NumberStyles.Number, CultureInfo.InvariantCulture, out dx) && decimal.TryParse(y, NumberStyles.Number, CultureInfo.InvariantCulture, out dy))
                return dx.CompareTo(dy);
            if (DateTime.TryParse(x, CultureInfo.InvariantCulture, DateTimeStyles.None, out tx) && DateTime.TryParse(y, CultureInfo.InvariantCulture, DateTimeStyles.None, out ty))
                return tx.CompareTo(ty);
            return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The schema of a new, empty server: two archives (the first with version management) and a tray.</summary>
        private const string DefaultStore = @"<store organization=""Demo"">
  <cabinet id=""CAB1"" name=""Archive"" versions=""true"">
    <field name=""DOCTYPE"" /><field name=""COMPANY"" /><field name=""DOCNO"" /><field name=""AMOUNT"" /><field name=""DOCDATE"" />
    <dialog name=""Search"" /><dialog name=""Invoices"" fields=""DOCTYPE,DOCNO,AMOUNT,DOCDATE"" />
  </cabinet>
  <cabinet id=""CAB2"" name=""Correspondence"">
    <field name=""DOCTYPE"" /><field name=""COMPANY"" /><field name=""DOCNO"" /><field name=""AMOUNT"" /><field name=""DOCDATE"" />
    <dialog name=""Search"" />
  </cabinet>
  <cabinet id=""TRAY1"" name=""Document tray"" basket=""true"">
    <field name=""DOCTYPE"" />
    <dialog name=""Search"" />
  </cabinet>
</store>";
    }
}
