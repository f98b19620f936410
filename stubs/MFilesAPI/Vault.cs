// Stand-in for the M-Files API (the M-Files client and its vault operations), which cannot be had here. Only the
// members draderex.DMS.MFiles calls. A vault is a folder <root>/<vault GUID>/, root = MFILES_VAULTS or MFilesVaults
// beside this assembly: vault.xml seeds users (name, password), classes, property definitions and value lists;
// objects.xml keeps the objects with their versions, properties and file entries; files/<id>/<version>/ the files.
// The Vault object answers for all its operation objects (ObjectOperations, ObjectPropertyOperations, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace MFilesAPI
{
    public class MFilesClientApplication
    {
        public VaultConnections GetVaultConnectionsWithGUID(string VaultGUID)
        {
            var connections = new VaultConnections();
            string root = Environment.GetEnvironmentVariable("MFILES_VAULTS");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Path.GetDirectoryName(typeof(MFilesClientApplication).Assembly.Location), "MFilesVaults");
            Guid guid, folderGuid;
            if (Guid.TryParse(VaultGUID, out guid) && Directory.Exists(root))
                foreach (string folder in Directory.GetDirectories(root))
                    if (Guid.TryParse(Path.GetFileName(folder), out folderGuid) && folderGuid == guid && File.Exists(Path.Combine(folder, "vault.xml")))
                        connections.Add(-1, new VaultConnection(folder));
            return connections;
        }
    }

    public class VaultConnection : IVaultConnection
    {
        private readonly string folder;
        private bool loggedIn;

        internal VaultConnection(string folder)
        {
            this.folder = folder;
        }

        public bool IsLoggedIn()
        {
            return loggedIn;
        }

        // the logged-on Windows user is always let in; a named user needs an entry in vault.xml
        public Vault LogInAsUser(MFAuthType AuthType, string UserName = null, string Password = null, object Domain = null, object SPN = null)
        {
            // The M-Files client checks credentials against the vault's server. Here any other
            // auth type is only matched by name and password against the user entries of
            // vault.xml, and Domain and SPN are ignored.
            if (AuthType != MFAuthType.MFAuthTypeLoggedOnWindowsUser &&
                !XDocument.Load(Path.Combine(folder, "vault.xml")).Root.Elements("user").Any(u => (string)u.Attribute("name") == UserName && (string)u.Attribute("password") == Password))
                throw new COMException("Authentication failed: unknown user name or wrong password.");
            loggedIn = true;
            return BindToVault(IntPtr.Zero, false, false);
        }

        public Vault BindToVault(IntPtr ParentWindow, bool CanLogIn, bool ReturnNULLIfCancelledByUser)
        {
            // ParentWindow and CanLogIn are ignored. Where the M-Files client can show its login
            // dialog, this stub logs in silently as the Windows user when not yet logged in. The
            // exception is when ReturnNULLIfCancelledByUser is set, in which case it gives null.
            if (!loggedIn)
                return ReturnNULLIfCancelledByUser ? null : LogInAsUser(MFAuthType.MFAuthTypeLoggedOnWindowsUser);
            return Vault.Open(folder);
        }
    }

    public class Vault : IVaultObjectOperations, IVaultObjectPropertyOperations, IVaultObjectFileOperations, IVaultValueListItemOperations
    {
        private class StoredVersion
        {
            public int Version;
            public bool CheckedOut;
            public List<PropertyValue> Properties = new List<PropertyValue>();
            public List<ObjectFile> Files = new List<ObjectFile>();
        }

        private class StoredObject
        {
            public int Type, ID;
            public string Guid;
            public bool Deleted;
            public List<StoredVersion> Versions = new List<StoredVersion>();
        }

        private static readonly Dictionary<string, Vault> opened = new Dictionary<string, Vault>();

        private readonly string folder;
        private readonly List<ObjectClass> classes;
        private readonly Dictionary<int, PropertyDef> propertyDefs;
        private readonly Dictionary<int, ObjType> valueLists;
        private readonly List<StoredObject> objects = new List<StoredObject>();

        // one Vault per folder and process, so that every connector sees the same objects
        internal static Vault Open(string folder)
        {
            folder = Path.GetFullPath(folder);
            lock (opened)
            {
                Vault vault;
                if (!opened.TryGetValue(folder, out vault))
                    opened[folder] = vault = new Vault(folder);
                return vault;
            }
        }

        private Vault(string folder)
        {
            this.folder = folder;
            XElement seed = XDocument.Load(Path.Combine(folder, "vault.xml")).Root;
            classes = seed.Elements("class").Select(c => new ObjectClass { ID = (int)c.Attribute("id"), Name = (string)c.Attribute("name"), ObjectType = (int?)c.Attribute("objtype") ?? 0 }).ToList();
            propertyDefs = seed.Elements("property").Select(p => new PropertyDef
            {
                ID = (int)p.Attribute("id"),
                Name = (string)p.Attribute("name"),
                DataType = (MFDataType)Enum.Parse(typeof(MFDataType), "MFDatatype" + (string)p.Attribute("type"), true),
                ValueList = (int?)p.Attribute("valuelist") ?? -1
            }).ToDictionary(p => p.ID);
            valueLists = seed.Elements("valuelist").Select(l => new ObjType
            {
                ID = (int)l.Attribute("id"),
                External = (bool?)l.Attribute("external") ?? false,
                ItemList = l.Elements("item").Select(i => new ValueListItem { ID = (int)i.Attribute("id"), Name = (string)i.Attribute("name"), DisplayID = (string)i.Attribute("displayid") ?? (string)i.Attribute("id") }).ToList()
            }).ToDictionary(l => l.ID);

            string objectsFile = Path.Combine(folder, "objects.xml");
            if (File.Exists(objectsFile))
                foreach (XElement o in XDocument.Load(objectsFile).Root.Elements("object"))
                    objects.Add(new StoredObject
                    {
                        Type = (int)o.Attribute("type"),
                        ID = (int)o.Attribute("id"),
                        Guid = (string)o.Attribute("guid"),
                        Deleted = (bool)o.Attribute("deleted"),
                        Versions = o.Elements("version").Select(v => new StoredVersion
                        {
                            Version = (int)v.Attribute("n"),
                            CheckedOut = (bool)v.Attribute("checkedout"),
                            Properties = v.Elements("property").Select(p => ReadProperty(p)).ToList(),
                            Files = v.Elements("file").Select(f => new ObjectFile
                            {
                                ID = (int)f.Attribute("id"),
                                Version = (int)f.Attribute("version"),
                                FileGUID = (string)f.Attribute("guid"),
                                Title = (string)f.Attribute("title"),
                                Extension = (string)f.Attribute("ext"),
                                CreationTimeUtc = ((DateTime)f.Attribute("created")).ToUniversalTime()
                            }).ToList()
                        }).ToList()
                    });
        }

        private static PropertyValue ReadProperty(XElement p)
        {
            var value = new PropertyValue { PropertyDef = (int)p.Attribute("id") };
            value.Value.SetValue((MFDataType)(int)p.Attribute("type"), null);
            if (p.Attribute("value") != null)
                value.Value.Storage = (string)p.Attribute("value");
            return value;
        }

        private void Save()
        {
            new XElement("objects", objects.Select(o => new XElement("object",
                new XAttribute("type", o.Type), new XAttribute("id", o.ID), new XAttribute("guid", o.Guid), new XAttribute("deleted", o.Deleted),
                o.Versions.Select(v => new XElement("version", new XAttribute("n", v.Version), new XAttribute("checkedout", v.CheckedOut),
                    v.Properties.Select(p => new XElement("property", new XAttribute("id", p.PropertyDef), new XAttribute("type", (int)p.Value.DataType),
                        p.Value.Value == null ? null : new XAttribute("value", p.Value.Storage))),
                    v.Files.Select(f => new XElement("file", new XAttribute("id", f.ID), new XAttribute("version", f.Version), new XAttribute("guid", f.FileGUID),
                        new XAttribute("title", f.Title), new XAttribute("ext", f.Extension ?? ""), new XAttribute("created", f.CreationTimeUtc))))))))
                .Save(Path.Combine(folder, "objects.xml"));
        }

        public Vault ClassOperations { get { return this; } }
        public Vault ObjectOperations { get { return this; } }
        public Vault PropertyDefOperations { get { return this; } }
        public Vault ObjectPropertyOperations { get { return this; } }
        public Vault ObjectSearchOperations { get { return this; } }
        public Vault ObjectFileOperations { get { return this; } }
        public Vault ValueListOperations { get { return this; } }
        public Vault ValueListItemOperations { get { return this; } }

        private static Exception NotFound(string what)
        {
            return new COMException("Not found: " + what + ".");
        }

        private StoredObject Find(int type, int id)
        {
            StoredObject o = objects.FirstOrDefault(x => x.Type == type && x.ID == id);
            if (o == null)
                throw NotFound("object " + type + "-" + id);
            return o;
        }

        private StoredVersion Find(ObjVer objVer, out StoredObject o)
        {
            o = Find(objVer.Type, objVer.ID);
            StoredVersion v = o.Versions.FirstOrDefault(x => x.Version == objVer.Version);
            if (v == null)
                throw NotFound("object version " + objVer.Type + "-" + objVer.ID + "-" + objVer.Version);
            return v;
        }

        private static ObjVer ObjVerOf(StoredObject o, StoredVersion v)
        {
            var objVer = new ObjVer();
            objVer.SetSpecificVersion(o.Type, o.ID, v.Version);
            return objVer;
        }

        private ObjectVersion VersionOf(StoredObject o, StoredVersion v)
        {
            var files = new ObjectFiles();
            files.Items.AddRange(v.Files);
            return new ObjectVersion { ObjVer = ObjVerOf(o, v), ObjectGUID = o.Guid, Files = files };
        }

        // a stored value as handed out: a copy, with the names of looked-up items
        private PropertyValue Out(PropertyValue stored)
        {
            PropertyValue value = stored.Clone();
            PropertyDef def;
            ObjType list;
            if (value.Value.Value != null && propertyDefs.TryGetValue(value.PropertyDef, out def) && valueLists.TryGetValue(def.ValueList, out list) &&
                (value.Value.DataType == MFDataType.MFDatatypeLookup || value.Value.DataType == MFDataType.MFDatatypeMultiSelectLookup))
            {
                int[] ids = value.Value.Value as int[] ?? new[] { (int)value.Value.Value };
                value.Value.LookupNames = string.Join(";", ids.Select(id => list.ItemList.Where(i => i.ID == id).Select(i => i.Name).FirstOrDefault() ?? id.ToString()));
            }
            return value;
        }

        private PropertyValues PropertiesOf(StoredVersion v)
        {
            var values = new PropertyValues();
            values.Items.AddRange(v.Properties.Select(Out));
            return values;
        }

        // ClassOperations
        public ObjectClasses GetObjectClasses(int ObjectType)
        {
            var result = new ObjectClasses();
            result.Items.AddRange(classes.Where(c => c.ObjectType == ObjectType));
            return result;
        }

        // PropertyDefOperations
        public PropertyDef GetPropertyDef(int PropertyDef)
        {
            PropertyDef def;
            if (!propertyDefs.TryGetValue(PropertyDef, out def))
                throw NotFound("property definition " + PropertyDef);
            return def;
        }

        // ValueListOperations
        public ObjType GetValueList(int ValueList)
        {
            ObjType list;
            if (!valueLists.TryGetValue(ValueList, out list))
                throw NotFound("value list " + ValueList);
            return list;
        }

        // ObjectOperations
        public ObjectVersionAndProperties GetObjectVersionAndProperties(ObjVer ObjVer, bool UpdateFromServer = false)
        {
            StoredObject o;
            StoredVersion v = Find(ObjVer, out o);
            return new ObjectVersionAndProperties { VersionData = VersionOf(o, v), Properties = PropertiesOf(v) };
        }

        public ObjVer GetLatestObjVerEx(ObjID ObjID, bool AllowCheckedOut, bool UpdateFromServer = false, bool NotifyViews = false)
        {
            StoredObject o = Find(ObjID.Type, ObjID.ID);
            StoredVersion v = o.Versions.LastOrDefault(x => AllowCheckedOut || !x.CheckedOut);
            return v == null ? null : ObjVerOf(o, v);
        }

        public ObjectVersions GetHistoryEx(ObjID ObjID, MFHistoryRetrievalMode HistoryRetrievalMode)
        {
            StoredObject o = Find(ObjID.Type, ObjID.ID);
            var result = new ObjectVersions();
            result.Items.AddRange(o.Versions.Where(v => !v.CheckedOut).Select(v => VersionOf(o, v)));
            if (HistoryRetrievalMode == MFHistoryRetrievalMode.MFHistoryRetrievalDescending)
                result.Items.Reverse();
            return result;
        }

        public ObjectVersion CheckOut(ObjID ObjID)
        {
            StoredObject o = Find(ObjID.Type, ObjID.ID);
            StoredVersion latest = o.Versions.Last();
            if (latest.CheckedOut)
                throw new COMException("The object " + o.Type + "-" + o.ID + " is already checked out.");
            var v = new StoredVersion { Version = latest.Version + 1, CheckedOut = true, Properties = latest.Properties.Select(p => p.Clone()).ToList(), Files = latest.Files.ToList() };
            o.Versions.Add(v);
            Save();
            return VersionOf(o, v);
        }

        public ObjectVersion CheckIn(ObjVer ObjVer)
        {
            StoredObject o;
            StoredVersion v = Find(ObjVer, out o);
            if (!v.CheckedOut)
                throw new COMException("The object version " + ObjVer.Type + "-" + ObjVer.ID + "-" + ObjVer.Version + " is not checked out.");
            v.CheckedOut = false;
            Save();
            return VersionOf(o, v);
        }

        public ObjectVersion UndoCheckout(ObjVer ObjVer)
        {
            StoredObject o;
            StoredVersion v = Find(ObjVer, out o);
            if (v.CheckedOut)
                o.Versions.Remove(v);
            if (o.Versions.Count == 0)
                objects.Remove(o);
            Save();
            return o.Versions.Count == 0 ? null : VersionOf(o, o.Versions.Last());
        }

        // the metadata card: a plain dialog that shows what it was given; OK creates the object checked out
        public ObjectWindowResult ShowPrefilledNewObjectWindow(IntPtr ParentWindow, MFObjectWindowMode Mode, ObjectCreationInfo ObjectCreationInfo, PropertyValues PrefilledPropertyValues = null, AccessControlList AccessControlList = null)
        {
            // Mode and AccessControlList are ignored, so no permissions are stored with the new
            // object, unlike M-Files, which applies the given access control list. The dialog also
            // does not enforce required properties as the real metadata card does.
            var lines = new List<string>();
            foreach (SourceObjectFile file in ObjectCreationInfo.SourceFiles)
                lines.Add(file.SourceFilePath);
            if (PrefilledPropertyValues != null)
                foreach (PropertyValue value in PrefilledPropertyValues)
                    lines.Add((propertyDefs.ContainsKey(value.PropertyDef) ? propertyDefs[value.PropertyDef].Name : value.PropertyDef.ToString()) + ": " + Out(value).Value.DisplayValue);
            DialogResult answer;
            using (var form = new Form { Text = ObjectCreationInfo.Title ?? "M-Files", Width = 480, Height = 320, StartPosition = FormStartPosition.CenterScreen })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Controls.Add(new ListBox { Dock = DockStyle.Fill, DataSource = lines });
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                answer = form.ShowDialog();
            }
            if (answer != DialogResult.OK)
                return new ObjectWindowResult { Result = 2 };

            var o = new StoredObject { Type = ObjectCreationInfo.ObjectType, Guid = Guid.NewGuid().ToString("B").ToUpperInvariant() };
            o.ID = objects.Where(x => x.Type == o.Type).Select(x => x.ID).DefaultIfEmpty(0).Max() + 1;
            var v = new StoredVersion { Version = 1, CheckedOut = true };
            if (PrefilledPropertyValues != null)
                v.Properties.AddRange(PrefilledPropertyValues.Items.Select(p => p.Clone()));
            int fileId = objects.SelectMany(x => x.Versions).SelectMany(x => x.Files).Select(f => f.ID).DefaultIfEmpty(0).Max();
            foreach (SourceObjectFile source in ObjectCreationInfo.SourceFiles)
            {
                var file = new ObjectFile { ID = ++fileId, Version = 1, FileGUID = Guid.NewGuid().ToString("B").ToUpperInvariant(), Title = source.Title, Extension = source.Extension, CreationTimeUtc = DateTime.UtcNow };
                Directory.CreateDirectory(FileFolder(file));
                File.Copy(source.SourceFilePath, Path.Combine(FileFolder(file), file.GetNameForFileSystem()));
                v.Files.Add(file);
            }
            o.Versions.Add(v);
            objects.Add(o);
            Save();
            return new ObjectWindowResult { Result = 0, ObjVer = ObjVerOf(o, v) };
        }

        private string FileFolder(ObjectFile file)
        {
            return Path.Combine(folder, "files", file.ID.ToString(), file.Version.ToString());
        }

        // ObjectPropertyOperations
        public PropertyValues GetProperties(ObjVer ObjVer, bool UpdateFromServer = false)
        {
            StoredObject o;
            return PropertiesOf(Find(ObjVer, out o));
        }

        public PropertyValue GetProperty(ObjVer ObjVer, int Property)
        {
            StoredObject o;
            PropertyValue value = Find(ObjVer, out o).Properties.FirstOrDefault(p => p.PropertyDef == Property);
            if (value == null)
                throw NotFound("property " + Property + " of " + ObjVer.Type + "-" + ObjVer.ID + "-" + ObjVer.Version);
            return Out(value);
        }

        public ObjectVersionAndProperties SetAllProperties(ObjVer ObjVer, bool AllowModifyingCheckedInObject, PropertyValues PropertyValues)
        {
            StoredObject o;
            StoredVersion v = Find(ObjVer, out o);
            if (!v.CheckedOut && !AllowModifyingCheckedInObject)
                throw new COMException("The object version " + ObjVer.Type + "-" + ObjVer.ID + "-" + ObjVer.Version + " is not checked out.");
            foreach (PropertyValue value in PropertyValues)
                GetPropertyDef(value.PropertyDef);
            // Unlike the M-Files server, no automatic properties such as last-modified time or
            // last modifier are added here. The stored list is exactly the given values.
            v.Properties = PropertyValues.Items.Select(p => p.Clone()).ToList();
            Save();
            return GetObjectVersionAndProperties(ObjVer);
        }

        // ObjectFileOperations: the path of the file as this vault keeps it
        public string GetPathInDefaultView(ObjID ObjID, int ObjectVersion, int FileID, int FileVersion, MFLatestSpecificBehavior LatestSpecificBehavior = MFLatestSpecificBehavior.MFLatestSpecificBehaviorAutomatic, bool UpdateFromServer = false)
        {
            var objVer = new ObjVer();
            objVer.SetSpecificVersion(ObjID.Type, ObjID.ID, ObjectVersion);
            StoredObject o;
            ObjectFile file = Find(objVer, out o).Files.FirstOrDefault(f => f.ID == FileID && f.Version == FileVersion);
            if (file == null)
                throw NotFound("file " + FileID + "-" + FileVersion);
            return Path.Combine(FileFolder(file), file.GetNameForFileSystem());
        }

        // ObjectSearchOperations: every condition must hold; without LookInAllVersions only the latest checked-in version
        public ObjectSearchResults SearchForObjectsByConditions(SearchConditions SearchConditions, MFSearchFlags SearchFlags, bool SortResults)
        {
            // SortResults and every flag but MFSearchFlagLookInAllVersions are ignored, so results
            // come in the order the objects are stored.
            var result = new ObjectSearchResults();
            foreach (StoredObject o in objects)
            {
                IEnumerable<StoredVersion> versions = o.Versions.Where(v => !v.CheckedOut);
                if ((SearchFlags & MFSearchFlags.MFSearchFlagLookInAllVersions) == 0)
                    versions = versions.Reverse().Take(1);
                foreach (StoredVersion v in versions)
                    if (SearchConditions.Items.All(c => Matches(o, v, c)))
                        result.Items.Add(VersionOf(o, v));
            }
            return result;
        }

        private bool Matches(StoredObject o, StoredVersion v, SearchCondition condition)
        {
            // Only the deleted and object-type status expressions are read here. Any other status
            // type, which the M-Files API accepts, throws NotSupportedException.
            Expression expression = condition.Expression;
            var left = new TypedValue();
            // M-Files matches full-text words through its search index. This stub instead joins
            // the display values, and with the file-data flag the raw file text, and tests the
            // condition against that one string.
            if (expression.FullTextFlags.HasValue)
            {
                var text = new StringBuilder();
                foreach (PropertyValue value in v.Properties)
                    text.Append(Out(value).Value.DisplayValue).Append('\n');
                if ((expression.FullTextFlags.Value & MFFullTextSearchFlags.MFFullTextSearchFlagsLookInFileData) != 0)
                    foreach (ObjectFile file in v.Files)
                        text.Append(File.ReadAllText(Path.Combine(FileFolder(file), file.GetNameForFileSystem()))).Append('\n');
                left.SetValue(MFDataType.MFDatatypeMultiLineText, text.ToString());
            }
            else if (expression.StatusType == MFStatusType.MFStatusTypeDeleted)
                left.SetValue(MFDataType.MFDatatypeBoolean, o.Deleted);
            else if (expression.StatusType == MFStatusType.MFStatusTypeObjectTypeID)
                left.SetValue(MFDataType.MFDatatypeLookup, o.Type);
            else if (expression.StatusType.HasValue)
                throw new NotSupportedException("Status " + expression.StatusType);
            else
            {
                PropertyValue value = v.Properties.FirstOrDefault(p => p.PropertyDef == expression.PropertyDef);
                if (value != null)
                    left = Out(value).Value;
            }
            return Test(condition.ConditionType, left, condition.TypedValue);
        }

        private static bool Test(MFConditionType type, TypedValue left, TypedValue right)
        {
            string leftText = left.DisplayValue, rightText = right.DisplayValue;
            switch (type)
            {
                case MFConditionType.MFConditionTypeContains:
                    return leftText.IndexOf(rightText, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case MFConditionType.MFConditionTypeDoesNotContain:
                    return leftText.IndexOf(rightText, StringComparison.CurrentCultureIgnoreCase) < 0;
                case MFConditionType.MFConditionTypeStartsWith:
                    return leftText.StartsWith(rightText, StringComparison.CurrentCultureIgnoreCase);
                case MFConditionType.MFConditionTypeDoesNotStartWith:
                    return !leftText.StartsWith(rightText, StringComparison.CurrentCultureIgnoreCase);
                case MFConditionType.MFConditionTypeMatchesWildcardPattern:
                case MFConditionType.MFConditionTypeDoesNotMatchWildcardPattern:
                    bool match = Regex.IsMatch(leftText, "^" + Regex.Escape(rightText).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    return match == (type == MFConditionType.MFConditionTypeMatchesWildcardPattern);
                case MFConditionType.MFConditionTypeIsMissing:
                    return left.Value == null;
                case MFConditionType.MFConditionTypeIsNotMissing:
                    return left.Value != null;
            }
            int compare;
            if (left.DataType == MFDataType.MFDatatypeMultiSelectLookup && right.Value is string)
                compare = leftText.Split(';').Any(name => string.Equals(name.Trim(), rightText, StringComparison.CurrentCultureIgnoreCase)) ? 0 : 1;
            else if (left.Value == null)
                compare = right.Value == null ? 0 : -1;
            else
                compare = left.CompareTo(right);
            switch (type)
            {
                case MFConditionType.MFConditionTypeEqual: return compare == 0;
                case MFConditionType.MFConditionTypeNotEqual: return compare != 0;
                case MFConditionType.MFConditionTypeGreaterThan: return compare > 0;
                case MFConditionType.MFConditionTypeLessThan: return compare < 0;
                case MFConditionType.MFConditionTypeGreaterThanOrEqual: return compare >= 0;
                case MFConditionType.MFConditionTypeLessThanOrEqual: return compare <= 0;
            }
            throw new NotSupportedException("Condition " + type);
        }

        // ValueListItemOperations: items whose name (or display id) meets every condition
        public ValueListItemSearchResults SearchForValueListItemsEx(int ValueList, SearchConditions SearchConditions, bool UpdateFromServer = false, MFExternalDBRefreshType RefreshTypeIfExternalValueList = MFExternalDBRefreshType.MFExternalDBRefreshTypeNone, bool ReplaceCurrentUserWithCallersIdentity = true)
        {
            var result = new ValueListItemSearchResults();
            // UpdateFromServer, RefreshTypeIfExternalValueList and
            // ReplaceCurrentUserWithCallersIdentity are ignored. An external value list is
            // therefore never refreshed from its database as M-Files does on request, and items
            // come only from vault.xml.
            result.Items.AddRange(GetValueList(ValueList).ItemList.Where(item => SearchConditions.Items.All(c =>
            {
                var left = new TypedValue();
                left.SetValue(MFDataType.MFDatatypeText, c.Expression.ItemProperty == MFValueListItemPropertyDef.MFValueListItemPropertyDefExtID ? item.DisplayID : item.Name);
                return Test(c.ConditionType, left, c.TypedValue);
            })));
            return result;
        }
    }
}
