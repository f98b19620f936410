// Stand-in for the Procad ProfileNT DomainModel (PRO.FILE client API): only the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace Procad.ProfileNT.DomainModel
{
    public interface IFieldSchema
    {
        QName FieldName { get; }
        bool IsSubClassField { get; }
        bool IsReadOnly { get; }
        bool IsSystemField { get; }
        bool IsPrimaryKeyField { get; }
        Type ValueType { get; }
        object DefaultValue { get; }
    }

    public interface IClassSchema
    {
        QName ClassName { get; }
        QName SysClassName { get; }
        IEnumerable<IFieldSchema> FieldSchemata();
    }

    public interface IEntitySchema
    {
        IEnumerable<IClassSchema> ClassSchemata(QName className, SchemaSearchScope scope = default(SchemaSearchScope));
    }

    public interface ITitleManager
    {
        string FindTitle(QName name, TitleLanguage language);
    }

    public interface IMetaModel : IDisposable
    {
        IEntitySchema EntitySchema { get; }
        ITitleManager TitleManager { get; }
        IEntityContext CreateContext(string user, string password);
        IEntityContext CreateContextWithAutoLogin();
    }

    public interface IStatus
    {
        int StatusId { get; }
        string Description { get; }
    }

    public interface IStatusChange
    {
        int ChildId { get; }
    }

    public interface ISortingKey
    {
        QName FieldName { get; }
        SortOrderType SortOrder { get; }
    }

    public class SortingKey : ISortingKey
    {
        public SortingKey(QName fieldName, SortOrderType sortOrder)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        public QName FieldName { get; }
        public SortOrderType SortOrder { get; }
    }

    public interface IEntity
    {
        Guid Guid { get; }
        IEntityContext Context { get; }
        IEnumerable<IClassSchema> ClassSchemata();
        IEnumerable<IFieldSchema> FieldSchemata();
        T Get<T>(QName fieldName);
        void Set<T>(QName fieldName, T value);
    }

    public interface IEntityWithStructure : IEntity
    {
    }

    public interface IPart : IEntityWithStructure
    {
        IEnumerable<IEntityWithStructure> Children();
    }

    public interface IDocument : IEntityWithStructure
    {
        string OrgFileName { get; }
        string FileExt { get; }
        bool IsLatestVersion { get; }
        int VersionCount { get; }
        bool IsLocked { get; }
        string Status { get; }
        QName DocumentType { get; set; }
        DateTime ChangedOn { get; }
        bool HasPreviewFile { get; }
        string PreviewFileName { get; }
        bool HasThumbnail { get; }
        Stream DownloadThumbnail();
        void DownloadPreviewFile(string fileName);
        void UploadAttachment(string fileName);
        void DownloadAttachment(string fileName);
        IEnumerable<IDocument> VersionHistory();
        IDocument CreateNewVersion();
        void Lock();
        void UnLock();
        void ChangeStatus(int statusId);
        IEnumerable<IStatusChange> StatusChangeChoices();
        void Update();
    }

    public interface IQueryTreeBuilder
    {
        void AddFilterCondition(QName fieldName, ExpressionType comparison, string value);
        IQueryable<T> BuildQueryTree<T>() where T : IEntity;
    }

    public interface IEntityContext : IDisposable
    {
        IMetaModel Model { get; }
        IQueryable<IDocument> Documents();
        void BeginWork();
        void CommitWork();
        void SaveChanges();
        IDocument CreateDocument(QName classPath);
        IQueryTreeBuilder CreateUIQueryTreeBuilder(CultureInfo culture, PreferredVersionType preferredVersion);
        void CreateRelationship(IPart part, IDocument document);
        IEnumerable<IStatus> StatusNetwork();
    }

    public static class QueryExtensions
    {
        /// <summary>All keeps every version; the other types keep the latest version (and checked-out ones for LatestOrCheckedOut).</summary>
        public static IQueryable<T> WithPreferredVersion<T>(this IQueryable<T> query, PreferredVersionType type) where T : IEntity
        {
            return type == PreferredVersionType.All ? query : query.Where(e => ((Entity)(object)e).IsLatestVersion || (type == PreferredVersionType.LatestOrCheckedOut && ((Entity)(object)e).IsLocked));
        }

        public static IQueryable<T> WithSortingOrder<T>(this IQueryable<T> query, IEnumerable<ISortingKey> keys) where T : IEntity
        {
            IOrderedQueryable<T> ordered = null;
            foreach (ISortingKey key in keys)
            {
                QName field = key.FieldName;
                Expression<Func<T, object>> value = e => e.Get<object>(field);
                ordered = ordered == null
                    ? (key.SortOrder == SortOrderType.Descending ? query.OrderByDescending(value, Comparer<object>.Default) : query.OrderBy(value, Comparer<object>.Default))
                    : (key.SortOrder == SortOrderType.Descending ? ordered.ThenByDescending(value, Comparer<object>.Default) : ordered.ThenBy(value, Comparer<object>.Default));
            }
            return ordered ?? query;
        }

        public static IQueryable<T> WithPagingOption<T>(this IQueryable<T> query, bool paging, int start, int count) where T : IEntity
        {
            return paging ? query.Skip(start).Take(count) : query;
        }
    }
}
