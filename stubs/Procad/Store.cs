// Stand-in for the Procad ProfileNT client (PRO.FILE app server and DataAccess.Client): only the members the
// project calls. The "server" is a folder: store.xml holds the schema, the status network, users and all entities
// (every document version, every part), files/ the attachments. A file: address names the folder; any other
// address maps to <temp>/ProcadStore/<host_port_path>. All callers in a process share one Store per folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Procad.ProfileNT.DomainModel;

namespace Procad.ProfileNT.DataAccess.Client
{
    public class InitialContext
    {
        public string Url { get; set; }
        public string ApplicationName { get; set; }
    }

    public static class InitialContextFactory
    {
        public static InitialContext Create(string url, string applicationName)
        {
            return new InitialContext { Url = url, ApplicationName = applicationName };
        }
    }

    public static class MetaModelFactory
    {
        public static IMetaModel CreateModel(InitialContext initialContext)
        {
            return new MetaModel(Store.Open(initialContext.Url));
        }
    }
}

namespace Procad.ProfileNT.DomainModel
{
    internal sealed class Store
    {
        private static readonly Dictionary<string, Store> stores = new Dictionary<string, Store>();
        private readonly string file;
        private DateTime loaded;

        /// <summary>The store opened last; the desktop client (ClientServices) works on it.</summary>
        internal static Store Current;

        internal readonly string Folder;
        internal XElement Root;

        private Store(string folder)
        {
            Folder = folder;
            file = Path.Combine(folder, "store.xml");
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            if (!File.Exists(file))
            {
                File.WriteAllText(file, DefaultStore);
            }
        }

        internal static Store Open(string url)
        {
            Uri uri = new Uri(url);
            string folder = uri.IsFile ? uri.LocalPath : Path.Combine(Path.GetTempPath(), "ProcadStore", (uri.Host + "_" + uri.Port + uri.AbsolutePath).Replace('/', '_'));
            Store store;
            lock (stores)
            {
                if (!stores.TryGetValue(folder, out store))
                {
                    stores[folder] = store = new Store(folder);
                }
                Current = store;
            }
            lock (store)
            {
                // Changes written by another process since the last load are read again.
                DateTime written = File.GetLastWriteTimeUtc(store.file);
                if (store.Root == null || written != store.loaded)
                {
                    store.Root = XElement.Load(store.file);
                    store.loaded = written;
                }
            }
            return store;
        }

        internal void Save()
        {
            lock (this)
            {
                Root.Save(file);
                loaded = File.GetLastWriteTimeUtc(file);
            }
        }

        internal string FilePath(string guid, string suffix)
        {
            return Path.Combine(Folder, "files", new Guid(guid).ToString("N") + suffix);
        }

        internal IEnumerable<XElement> Entities(string rootClass)
        {
            return Root.Elements("entity").Where(e => ((QName)(string)e.Attribute("class")).RootClass == rootClass);
        }

        internal XElement Class(QName path)
        {
            return Root.Elements("class").FirstOrDefault(c => (string)c.Attribute("path") == path.ToString());
        }

        internal IEnumerable<XElement> Statuses()
        {
            return Root.Elements("status");
        }

        /// <summary>Converts text to the type a field holds (dates as ISO text or yyyyMMdd).</summary>
        internal static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(QName)) return new QName(text);
            if (type == typeof(Guid)) return new Guid(text);
            if (type == typeof(DateTime))
            {
                DateTime date;
                return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>The schema of a new, empty server: document classes, one part class, the status network.</summary>
        private const string DefaultStore = @"<store next=""1"">
  <class path=""/Document/"" sys=""DOCUMENT"" abstract=""true"">
    <field name=""Guid"" type=""Guid"" system=""true"" readonly=""true"" key=""true"" />
    <field name=""Id"" type=""String"" system=""true"" readonly=""true"" />
    <field name=""DocumentType"" type=""QName"" subclass=""true"" />
    <field name=""Title"" type=""String"" />
    <field name=""Description"" type=""String"" />
    <field name=""ArticleNo"" type=""String"" />
    <field name=""DocumentDate"" type=""DateTime"" />
    <field name=""OrgFileName"" type=""String"" system=""true"" />
    <field name=""FileExt"" type=""String"" system=""true"" />
    <field name=""StatusId"" type=""Int32"" system=""true"" />
    <field name=""Status"" type=""String"" system=""true"" readonly=""true"" />
    <field name=""ChangedOn"" type=""DateTime"" system=""true"" readonly=""true"" />
  </class>
  <class path=""/Document/Drawing/"" sys=""DRAWING"">
    <field name=""DrawingNo"" type=""String"" />
  </class>
  <class path=""/Document/Letter/"" sys=""LETTER"" />
  <class path=""/Document/Specification/"" sys=""SPEC"" />
  <class path=""/Part/"" sys=""PART"" abstract=""true"">
    <field name=""Guid"" type=""Guid"" system=""true"" readonly=""true"" key=""true"" />
    <field name=""ArticleNo"" type=""String"" />
    <field name=""Name"" type=""String"" />
  </class>
  <status id=""1"" description=""In Work"" next=""2"" />
  <status id=""2"" description=""In Review"" next=""1 3"" />
  <status id=""3"" description=""Released"" next=""4"" />
  <status id=""4"" description=""Obsolete"" next="""" />
</store>";
    }
}
