// Stand-in for the M-Files API (MFilesAPI COM classes), which cannot be had here: the value and collection classes
// that draderex.DMS.MFiles creates and reads. Only the members the project calls. Collections are 1-based as in COM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MFilesAPI
{
    public enum MFBuiltInPropertyDef
    {
        MFBuiltInPropertyDefNameOrTitle = 0
    }

    public enum MFBuiltInObjectType
    {
        MFBuiltInObjectTypeDocument = 0
    }

    // pseudo properties of value-list items, as MFValueListItemPropertyDef counts them
    public enum MFBuiltInValueListItemProperty
    {
        MFBuiltInValueListItemPropertyName = MFValueListItemPropertyDef.MFValueListItemPropertyDefName,
        MFBuiltInValueListItemPropertyDisplayID = MFValueListItemPropertyDef.MFValueListItemPropertyDefExtID
    }

    public class MFilesCollection<T> : IEnumerable
    {
        internal readonly List<T> Items = new List<T>();

        public int Count
        {
            get { return Items.Count; }
        }

        public T this[int Index]
        {
            get { return Items[Index - 1]; }
        }

        // Index -1 appends
        public void Add(int Index, T Item)
        {
            if (Index == -1)
                Items.Add(Item);
            else
                Items.Insert(Index - 1, Item);
        }

        public void Remove(int Index)
        {
            Items.RemoveAt(Index - 1);
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    public class VaultConnections : MFilesCollection<VaultConnection> { }
    public class ObjectClasses : MFilesCollection<ObjectClass> { }
    public class ObjectVersions : MFilesCollection<ObjectVersion> { }
    public class SearchConditions : MFilesCollection<SearchCondition> { }
    public class SourceObjectFiles : MFilesCollection<SourceObjectFile> { }
    public class ValueListItemSearchResults : MFilesCollection<ValueListItem> { }

    public class ObjectSearchResults : MFilesCollection<ObjectVersion>
    {
        public void Sort(IObjectComparer ObjectComparer)
        {
            Items.Sort(ObjectComparer.Compare);
        }
    }

    public class ObjectFiles : MFilesCollection<ObjectFile>
    {
        public void Sort(IObjectFileComparer ObjectFileComparer)
        {
            Items.Sort(ObjectFileComparer.Compare);
        }
    }

    public class PropertyValues : MFilesCollection<PropertyValue>
    {
        public int IndexOf(int PropertyDef)
        {
            return Items.FindIndex(p => p.PropertyDef == PropertyDef) is int i && i >= 0 ? i + 1 : -1;
        }
    }

    public class ObjID
    {
        public int Type { get; private set; }
        public int ID { get; private set; }

        public void SetIDs(int ObjType, int ID)
        {
            this.Type = ObjType;
            this.ID = ID;
        }
    }

    public class ObjVer
    {
        public int Type { get; private set; }
        public int ID { get; private set; }
        public int Version { get; private set; }

        public ObjID ObjID
        {
            get
            {
                var objID = new ObjID();
                objID.SetIDs(Type, ID);
                return objID;
            }
        }

        public void SetSpecificVersion(int ObjType, int ID, int Version)
        {
            this.Type = ObjType;
            this.ID = ID;
            this.Version = Version;
        }
    }

    public class ObjectFile
    {
        public int ID { get; internal set; }
        public int Version { get; internal set; }
        public string FileGUID { get; internal set; }
        public string Title { get; internal set; }
        public string Extension { get; internal set; }
        public DateTime CreationTimeUtc { get; internal set; }

        public string GetNameForFileSystem()
        {
            return string.IsNullOrEmpty(Extension) ? Title : Title + "." + Extension;
        }
    }

    public class ObjectVersion
    {
        public ObjVer ObjVer { get; internal set; }
        public string ObjectGUID { get; internal set; }
        public ObjectFiles Files { get; internal set; }
    }

    public class ObjectVersionAndProperties
    {
        public ObjectVersion VersionData { get; internal set; }
        public PropertyValues Properties { get; internal set; }
    }

    public class ObjectClass
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        internal int ObjectType;
    }

    public class PropertyDef
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        public MFDataType DataType { get; internal set; }
        public int ValueList { get; internal set; }
    }

    // a value list (ObjType); External lists are matched on the display id
    public class ObjType
    {
        public int ID { get; internal set; }
        public bool External { get; internal set; }
        internal List<ValueListItem> ItemList = new List<ValueListItem>();
    }

    public class ValueListItem
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        public string DisplayID { get; internal set; }
    }

    public class Timestamp
    {
        public uint Year { get; set; }
        public uint Month { get; set; }
        public uint Day { get; set; }
        public uint Hour { get; set; }
        public uint Minute { get; set; }
        public uint Second { get; set; }
        // nanoseconds
        public uint Fraction { get; set; }

        public object GetValue()
        {
            return new DateTime((int)Year, (int)Month, (int)Day, (int)Hour, (int)Minute, (int)Second).AddTicks(Fraction / 100);
        }

        public Timestamp LocalTimeToUtc()
        {
            DateTime utc = DateTime.SpecifyKind((DateTime)GetValue(), DateTimeKind.Local).ToUniversalTime();
            return new Timestamp { Year = (uint)utc.Year, Month = (uint)utc.Month, Day = (uint)utc.Day, Hour = (uint)utc.Hour, Minute = (uint)utc.Minute, Second = (uint)utc.Second, Fraction = Fraction };
        }
    }

    public class TypedValue
    {
        public MFDataType DataType { get; private set; }
        public object Value { get; private set; }
        // names of the looked-up items, set by the vault when it hands out a stored value
        internal string LookupNames;

        public void SetValue(MFDataType DataType, object Value)
        {
            if (Value is Timestamp)
                Value = ((Timestamp)Value).GetValue();
            if (DataType == MFDataType.MFDatatypeMultiSelectLookup && Value is int)
                Value = new[] { (int)Value };
            this.DataType = DataType;
            this.Value = Value;
            this.LookupNames = null;
        }

        public string DisplayValue
        {
            get { return GetText(false); }
        }

        internal string GetText(bool localTime)
        {
            switch (DataType)
            {
                case MFDataType.MFDatatypeTimestamp:
                    DateTime time = Value == null ? DateTime.MinValue : (DateTime)Value;
                    if (localTime && Value != null)
                        time = DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime();
                    return time.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture) + "00";
                case MFDataType.MFDatatypeDate:
                    return Value == null ? "" : ((DateTime)Value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case MFDataType.MFDatatypeTime:
                    return Value == null ? "" : ((DateTime)Value).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                case MFDataType.MFDatatypeBoolean:
                    return Value == null ? "" : (bool)Value ? "Yes" : "No";
                case MFDataType.MFDatatypeLookup:
                case MFDataType.MFDatatypeMultiSelectLookup:
                    return LookupNames ?? Storage;
                default:
                    return Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "";
            }
        }

        // null values first; text (and looked-up names) compares case-insensitively, the rest by value
        public int CompareTo(TypedValue Value)
        {
            object left = this.Value, right = Value.Value;
            if (left == null || right == null)
                return (left == null ? 0 : 1) - (right == null ? 0 : 1);
            if (left is DateTime || right is DateTime)
                return Convert.ToDateTime(left).CompareTo(Convert.ToDateTime(right));
            if (left is string || right is string || LookupNames != null || Value.LookupNames != null || left is int[])
                return string.Compare(DisplayValue, Value.DisplayValue, StringComparison.CurrentCultureIgnoreCase);
            return Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(right, CultureInfo.InvariantCulture));
        }

        // invariant text as kept in the vault folder
        internal string Storage
        {
            get
            {
                if (Value is int[])
                    return string.Join(";", (int[])Value);
                if (Value is DateTime)
                    return ((DateTime)Value).ToString("o", CultureInfo.InvariantCulture);
                if (Value is double)
                    return ((double)Value).ToString("R", CultureInfo.InvariantCulture);
                return Convert.ToString(Value, CultureInfo.InvariantCulture);
            }
            set
            {
                object v = value;
                switch (DataType)
                {
                    case MFDataType.MFDatatypeInteger:
                    case MFDataType.MFDatatypeLookup: v = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case MFDataType.MFDatatypeInteger64: v = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case MFDataType.MFDatatypeFloating: v = double.Parse(value, CultureInfo.InvariantCulture); break;
                    case MFDataType.MFDatatypeBoolean: v = bool.Parse(value); break;
                    case MFDataType.MFDatatypeDate:
                    case MFDataType.MFDatatypeTime:
                    case MFDataType.MFDatatypeTimestamp: v = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind); break;
                    case MFDataType.MFDatatypeMultiSelectLookup: v = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray(); break;
                }
                Value = v;
            }
        }

        internal TypedValue Clone()
        {
            return new TypedValue { DataType = DataType, Value = Value, LookupNames = LookupNames };
        }
    }

    public class PropertyValue
    {
        private TypedValue value = new TypedValue();

        public int PropertyDef { get; set; }

        public TypedValue Value
        {
            get { return value; }
        }

        public TypedValue TypedValue
        {
            get { return value; }
        }

        // the arguments choose the text form; of them the stand-in honours only local time for timestamps (the second)
        public string GetValueAsTextEx(bool RawValue, bool LocalTime, bool Arg3, bool Arg4, bool Arg5, bool Arg6, bool Arg7)
        {
            return value.GetText(LocalTime);
        }

        internal PropertyValue Clone()
        {
            return new PropertyValue { PropertyDef = PropertyDef, value = value.Clone() };
        }
    }

    public class Expression : IExpression
    {
        internal int PropertyDef = -1;
        internal MFStatusType? StatusType;
        internal MFFullTextSearchFlags? FullTextFlags;
        internal MFValueListItemPropertyDef? ItemProperty;

        /// <summary>
        /// Only the property id is kept; PCBehavior and DataFunctionCall are ignored in this stub,
        /// unlike M-Files, where they decide whether values from parent or child items also match
        /// and which function is applied to the value before comparing.
        /// </summary>
        public void SetPropertyValueExpression(int PropertyDef, MFParentChildBehavior PCBehavior, DataFunctionCall DataFunctionCall = null)
        {
            this.PropertyDef = PropertyDef;
        }

        /// <summary>
        /// Only the status type is kept; a DataFunctionCall passed here is ignored in this stub,
        /// unlike M-Files, which applies that function to the status value before comparing.
        /// </summary>
        public void SetStatusValueExpression(MFStatusType StatusType, DataFunctionCall DataFunctionCall = null)
        {
            this.StatusType = StatusType;
        }

        public void SetAnyFieldExpression(MFFullTextSearchFlags FullTextSearchFlags)
        {
            this.FullTextFlags = FullTextSearchFlags;
        }

        /// <summary>
        /// Only the pseudo property is kept; PCBehavior and DataFunctionCall are ignored in this
        /// stub, unlike M-Files, where they widen the match to parent or child items and transform
        /// the value before comparing.
        /// </summary>
        public void SetValueListItemExpression(MFValueListItemPropertyDef PseudoPropertyDef, MFParentChildBehavior PCBehavior, DataFunctionCall DataFunctionCall = null)
        {
            this.ItemProperty = PseudoPropertyDef;
        }
    }

    public class SearchCondition
    {
        public MFConditionType ConditionType { get; set; }
        public Expression Expression { get; } = new Expression();
        public TypedValue TypedValue { get; } = new TypedValue();
    }

    public class DataFunctionCall { }

    public class AccessControlList { }

    public class SourceObjectFile
    {
        public string SourceFilePath { get; set; }
        public string Title { get; set; }
        public string Extension { get; set; }
    }

    public class ObjectCreationInfo
    {
        internal int ObjectType;
        internal SourceObjectFiles SourceFiles = new SourceObjectFiles();
        internal string Title;

        /// <summary>
        /// AllowChanging is ignored in this stub, unlike M-Files, where it decides whether the user
        /// may pick another object type in the new-object window.
        /// </summary>
        public void SetObjectType(int ObjectType, bool AllowChanging)
        {
            this.ObjectType = ObjectType;
        }

        public void SetSourceFiles(SourceObjectFiles SourceFiles)
        {
            this.SourceFiles = SourceFiles;
        }

        /// <summary>
        /// Empty in this stub, so both arguments are dropped, unlike M-Files, where the call marks
        /// the new document as single-file or multi-file and AllowChanging decides whether the user
        /// may change that choice.
        /// </summary>
        public void SetSingleFileDocument(bool Value, bool AllowChanging)
        {
        }

        public void SetMetadataCardTitle(string Title)
        {
            this.Title = Title;
        }
    }

    // Result 0 = OK, 2 = cancelled
    public class ObjectWindowResult
    {
        public int Result { get; internal set; }
        public ObjVer ObjVer { get; internal set; }
    }
}
