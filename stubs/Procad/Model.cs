// Stand-in for the Procad ProfileNT DomainModel (PRO.FILE client API): only the members the project calls.
// Schema, titles, entity context and query builder over the folder store (Store.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Procad.ProfileNT.DomainModel
{
    internal sealed class MetaModel : IMetaModel, IEntitySchema, ITitleManager
    {
        internal readonly Store Store;

        internal MetaModel(Store store)
        {
            Store = store;
        }

        public IEntitySchema EntitySchema => this;

        public ITitleManager TitleManager => this;

        /// <summary>Users listed in the store must give their password; a store without users admits everyone.</summary>
        public IEntityContext CreateContext(string user, string password)
        {
            var users = Store.Root.Elements("user").ToList();
            if (users.Count > 0 && !users.Any(u => (string)u.Attribute("name") == user && (string)u.Attribute("password") == password))
            {
                throw new UnauthorizedAccessException("Logon failed for user '" + user + "'.");
            }
            return new EntityContext(this, user);
        }

        public IEntityContext CreateContextWithAutoLogin()
        {
            return new EntityContext(this, Environment.UserName);
        }

        public IEnumerable<IClassSchema> ClassSchemata(QName className, SchemaSearchScope scope = default(SchemaSearchScope))
        {
            string path = className.ToString();
            bool self = scope == default(SchemaSearchScope) || (scope & SchemaSearchScope.SchemaAndAllSubclasses) != 0;
            bool derived = (scope & (SchemaSearchScope.SchemaAndAllSubclasses | SchemaSearchScope.DirectOrIndirectDerived)) != 0;
            return Store.Root.Elements("class")
                .Where(c => ((string)c.Attribute("path") == path && self) || (derived && ((string)c.Attribute("path")).Length > path.Length && ((string)c.Attribute("path")).StartsWith(path)))
                .Where(c => (scope & SchemaSearchScope.FileOnly) == 0 || ((string)c.Attribute("path")).StartsWith("/Document/") && (string)c.Attribute("abstract") != "true")
                .Select(c => (IClassSchema)new ClassSchema(Store, c)).ToList();
        }

        /// <summary>The neutral title of a field is its local name, the key under which callers read metadata.</summary>
        public string FindTitle(QName name, TitleLanguage language)
        {
            return name.LocalFieldName;
        }

        public void Dispose()
        {
        }
    }

    internal sealed class ClassSchema : IClassSchema
    {
        private readonly Store store;
        private readonly XElement element;

        internal ClassSchema(Store store, XElement element)
        {
            this.store = store;
            this.element = element;
        }

        public QName ClassName => (string)element.Attribute("path");

        public QName SysClassName => ClassName.RootClass + (string)element.Attribute("sys") + "/";

        /// <summary>The fields of the class and of every class above it.</summary>
        public IEnumerable<IFieldSchema> FieldSchemata()
        {
            string path = ClassName.ToString();
            return store.Root.Elements("class").Where(c => path.StartsWith((string)c.Attribute("path")))
                .OrderBy(c => ((string)c.Attribute("path")).Length)
                .SelectMany(c => c.Elements("field").Select(f => (IFieldSchema)new FieldSchema((string)c.Attribute("path"), f))).ToList();
        }
    }

    internal sealed class FieldSchema : IFieldSchema
    {
        private readonly XElement element;

        internal FieldSchema(string classPath, XElement element)
        {
            this.element = element;
            FieldName = classPath + (string)element.Attribute("name");
        }

        public QName FieldName { get; }
        public bool IsSubClassField => (string)element.Attribute("subclass") == "true";
        public bool IsReadOnly => (string)element.Attribute("readonly") == "true";
        public bool IsSystemField => (string)element.Attribute("system") == "true";
        public bool IsPrimaryKeyField => (string)element.Attribute("key") == "true";
        public Type ValueType => (string)element.Attribute("type") == "QName" ? typeof(QName) : Type.GetType("System." + (string)element.Attribute("type"));
        public object DefaultValue => element.Attribute("default") == null ? null : Store.Convert((string)element.Attribute("default"), ValueType);
    }

    internal sealed class Status : IStatus, IStatusChange
    {
        public int StatusId { get; set; }
        public string Description { get; set; }
        public int ChildId => StatusId;
    }

    internal sealed class EntityContext : IEntityContext
    {
        private readonly MetaModel model;
        private readonly List<XElement> pending = new List<XElement>();
        private bool inWork;

        internal EntityContext(MetaModel model, string user)
        {
            this.model = model;
            User = user;
        }

        internal string User { get; }

        internal Store Store => model.Store;

        public IMetaModel Model => model;

        public IQueryable<IDocument> Documents()
        {
            return Store.Entities("/Document/").Select(e => (IDocument)new Entity(this, e)).ToList().AsQueryable();
        }

        /// <summary>Starts a unit of work; documents created in a unit that was never committed are dropped.</summary>
        public void BeginWork()
        {
            pending.Clear();
            inWork = true;
        }

        public void CommitWork()
        {
            inWork = false;
            SaveChanges();
        }

        /// <summary>Adds the documents created in this context to the store and writes the store.</summary>
        public void SaveChanges()
        {
            lock (Store)
            {
                foreach (XElement element in pending)
                {
                    Store.Root.Add(element);
                }
                pending.Clear();
                Store.Save();
            }
        }

        internal void Changed(XElement element)
        {
            element.SetAttributeValue("changed", DateTime.Now.Ticks);
            if (!inWork && element.Parent != null)
            {
                Store.Save();
            }
        }

        internal void Attach(XElement element)
        {
            if (element.Parent == null && !pending.Contains(element))
            {
                pending.Add(element);
            }
        }

        public IDocument CreateDocument(QName classPath)
        {
            if (Store.Class(classPath) == null)
            {
                throw new ArgumentException("Unknown document class '" + classPath + "'.");
            }
            lock (Store)
            {
                string guid = Guid.NewGuid().ToString();
                int number = (int)Store.Root.Attribute("next");
                Store.Root.SetAttributeValue("next", number + 1);
                var element = new XElement("entity", new XAttribute("guid", guid), new XAttribute("class", classPath.ToString()),
                    new XAttribute("family", guid), new XAttribute("version", 1), new XAttribute("status", StatusNetwork().First().StatusId),
                    new XAttribute("changed", DateTime.Now.Ticks), new XElement("f", new XAttribute("n", "Id"), "D" + number.ToString("000000")));
                Attach(element);
                return new Entity(this, element);
            }
        }

        public IQueryTreeBuilder CreateUIQueryTreeBuilder(CultureInfo culture, PreferredVersionType preferredVersion)
        {
            return new QueryTreeBuilder(this);
        }

        public void CreateRelationship(IPart part, IDocument document)
        {
            ((Entity)part).Element.Add(new XElement("child", new XAttribute("guid", document.Guid)));
        }

        public IEnumerable<IStatus> StatusNetwork()
        {
            return Store.Statuses().Select(s => new Status { StatusId = (int)s.Attribute("id"), Description = (string)s.Attribute("description") }).ToList();
        }

        public void Dispose()
        {
            pending.Clear();
        }
    }

    /// <summary>Filter conditions on field values; the version choice is made afterwards by WithPreferredVersion.</summary>
    internal sealed class QueryTreeBuilder : IQueryTreeBuilder
    {
        private readonly EntityContext context;
        private readonly List<Func<IEntity, bool>> filters = new List<Func<IEntity, bool>>();

        internal QueryTreeBuilder(EntityContext context)
        {
            this.context = context;
        }

        public void AddFilterCondition(QName fieldName, ExpressionType comparison, string value)
        {
            filters.Add(e => Matches(e.Get<object>(fieldName), comparison, value));
        }

        public IQueryable<T> BuildQueryTree<T>() where T : IEntity
        {
            string root = typeof(T) == typeof(IPart) ? "/Part/" : "/Document/";
            return context.Store.Entities(root).Select(e => (IEntity)new Entity(context, e)).Where(e => filters.All(f => f(e))).Cast<T>().ToList().AsQueryable();
        }

        /// <summary>Text compares without case, "*" matches any text; other values compare in their own type.</summary>
        private static bool Matches(object actual, ExpressionType comparison, string value)
        {
            if (actual == null)
            {
                return comparison == ExpressionType.NotEqual;
            }
            int result;
            string text = actual as string;
            if (text != null && value.Contains("*"))
            {
                result = Regex.IsMatch(text, "^" + Regex.Escape(value).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase) ? 0 : 1;
            }
            else if (text != null)
            {
                result = string.Compare(text, value, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                object wanted = Store.Convert(value, actual.GetType());
                result = actual is IComparable comparable ? comparable.CompareTo(wanted) : (actual.Equals(wanted) ? 0 : 1);
            }
            switch (comparison)
            {
                case ExpressionType.NotEqual: return result != 0;
                case ExpressionType.GreaterThan: return result > 0;
                case ExpressionType.GreaterThanOrEqual: return result >= 0;
                case ExpressionType.LessThan: return result < 0;
                case ExpressionType.LessThanOrEqual: return result <= 0;
                default: return result == 0;
            }
        }
    }
}
