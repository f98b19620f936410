// Stand-in for the Procad ProfileNT DomainModel (PRO.FILE client API): only the members the project calls.
// Qualified names: a class path ends with "/" ("/Document/Drawing/", "//" stands for a slash inside a name),
// a field name is its class path plus the field ("/Document/Title").
using System;

namespace Procad.ProfileNT.DomainModel
{
    public enum QualifierType { None, Value }

    public enum TitleLanguage { INV2, Neutral, SlashPlusFieldName }

    public enum PreferredVersionType { All, LatestVersion, LatestOrCheckedOut, Primary = All, Revision = LatestVersion, Search = LatestOrCheckedOut }

    [Flags]
    public enum SchemaSearchScope { DirectOrIndirectDerived = 1, SchemaAndAllSubclasses = 2, FileOnly = 4 }

    public enum SortOrderType { Ascending, Descending }

    public sealed class QName : IComparable
    {
        public static readonly QName Empty = new QName("");

        private readonly string text;

        public QName(string text, QualifierType qualifier = QualifierType.None)
        {
            this.text = text ?? "";
            Qualifier = qualifier;
        }

        public QualifierType Qualifier { get; }

        public bool IsClassName => text.EndsWith("/");

        public QName ClassPath => IsClassName ? this : new QName(text.Substring(0, text.LastIndexOf('/') + 1));

        public string LocalFieldName => IsClassName ? "" : text.Substring(text.LastIndexOf('/') + 1);

        /// <summary>The class path below its root class: "/Document/A//B/" gives "A//B", "/Document/" gives "".</summary>
        public string LocalClassName
        {
            get
            {
                string path = ClassPath.text;
                int root = path.Length > 1 ? path.IndexOf('/', 1) : -1;
                return root < 0 ? "" : path.Substring(root + 1).TrimEnd('/');
            }
        }

        public string RootClass
        {
            get
            {
                int root = text.Length > 1 ? text.IndexOf('/', 1) : -1;
                return root < 0 ? text : text.Substring(0, root + 1);
            }
        }

        public static implicit operator QName(string text) => new QName(text);

        public static bool operator ==(QName a, QName b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));

        public static bool operator !=(QName a, QName b) => !(a == b);

        public override bool Equals(object obj) => obj is QName q && q.text == text && q.Qualifier == Qualifier;

        public override int GetHashCode() => text.GetHashCode();

        public override string ToString() => text;

        public int CompareTo(object obj) => string.CompareOrdinal(text, obj?.ToString());
    }

    public static class QConst
    {
        public static readonly QName Q_Document_Guid = "/Document/Guid";
        public static readonly QName Q_Document_DocumentType = "/Document/DocumentType";
        public static readonly QName Q_Document_OrgFileName = "/Document/OrgFileName";
        public static readonly QName Q_Document_FileExt = "/Document/FileExt";
        public static readonly QName Q_Document_Id = "/Document/Id";
        public static readonly QName Q_Document_StatusId = "/Document/StatusId";
    }
}

namespace Procad.ProfileNT.DomainModel.Util
{
    public static class QUtils
    {
        public static bool Equals(QName a, QName b, IEntityContext context) => a == b;
    }
}
