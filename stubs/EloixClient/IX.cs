// Stand-in for the ELO Indexserver .NET client (IXConnFactory, IXConnection and the Indexserver calls), which cannot be
// had here. Only the members draderex.DMS.EloIx calls. The connection URL names a folder (file: URL or path) that holds
// archive.xml (users, masks with their index lines); the stand-in keeps the folder tree, the entries with their index
// fields and document versions in sords.xml and the version files in docs/. Errors are BExceptions; 5023 = not found.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using byps;

namespace EloixClient.IndexServer
{
    public class IXConnFactory
    {
        private readonly string folder;

        public IXConnFactory(string url, string appName, string appVersion)
        {
            Uri uri;
            folder = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url;
        }

        public IXConnection Create(string user, string pwd, string computerName, string runAsUser)
        {
            Archive archive = Archive.Open(folder);
            // In this stub computerName and runAsUser are ignored. The session always belongs to
            // the user who logs in, whereas ELO can open it in the name of runAsUser.
            if (!archive.Users.Any(u => (string)u.Attribute("name") == user && (string)u.Attribute("password") == pwd))
                throw new BException("", 5001, "Login failed: unknown user name or wrong password.");
            return new IXConnection(archive);
        }

        // single sign-on: the Windows user of this process is let in
        public IXConnection CreateSso(string computerName)
        {
            // Nothing is authenticated in this stub, so any caller gets a connection. With ELO
            // single sign-on, the Indexserver checks the Windows account of the process.
            return new IXConnection(Archive.Open(folder));
        }
    }

    public class IXConnection
    {
        internal IXConnection(Archive archive)
        {
            Ix = new IXServicePortIF(archive, Guid.NewGuid().ToString("N"));
            Valid = true;
        }

        public bool Valid { get; private set; }

        public IXServicePortIF Ix { get; private set; }

        public void Logout()
        {
            // In this stub Logout only clears Valid. Ix and its ticket stay usable afterwards,
            // whereas ELO's Logout ends the session at the Indexserver.
            Valid = false;
        }

        public void Download(string url, string outFile)
        {
            File.Copy(new Uri(url).LocalPath, outFile, true);
        }

        // the file goes to the upload folder; the result names it for checkinDocEnd
        public string Upload(string url, string file)
        {
            string target = new Uri(url).LocalPath;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
            return Path.GetFileName(target);
        }

        public string GetFileMd5(string file)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(file))
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
        }

        public string GetFileExt(string file)
        {
            return Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
        }
    }

    internal class Archive
    {
        public class Entry
        {
            public Sord Sord;
            public List<DocVersion> Docs = new List<DocVersion>();
            public List<string> Md5s = new List<string>();
        }

        private static readonly Dictionary<string, Archive> opened = new Dictionary<string, Archive>();

        public readonly string Folder;
        public readonly List<XElement> Users;
        public readonly List<XElement> Masks;
        public readonly List<Entry> Entries = new List<Entry>();

        // one Archive per folder and process, so that every connection sees the same entries
        public static Archive Open(string folder)
        {
            folder = Path.GetFullPath(folder);
            if (!File.Exists(Path.Combine(folder, "archive.xml")))
                throw new BException("", 5000, "No archive at " + folder);
            lock (opened)
            {
                Archive archive;
                if (!opened.TryGetValue(folder, out archive))
                    opened[folder] = archive = new Archive(folder);
                return archive;
            }
        }

        private Archive(string folder)
        {
            Folder = folder;
            XElement seed = XDocument.Load(Path.Combine(folder, "archive.xml")).Root;
            Users = seed.Elements("user").ToList();
            Masks = seed.Elements("mask").ToList();
            string file = Path.Combine(folder, "sords.xml");
            if (File.Exists(file))
                foreach (XElement s in XDocument.Load(file).Root.Elements("sord"))
                    Entries.Add(new Entry
                    {
                        Sord = new Sord
                        {
                            id = (int)s.Attribute("id"), parentId = (int)s.Attribute("parent"), guid = (string)s.Attribute("guid"),
                            name = (string)s.Attribute("name"), desc = (string)s.Attribute("desc"), mask = (int)s.Attribute("mask"),
                            type = (int)s.Attribute("type"), IDateIso = (string)s.Attribute("idate"), XDateIso = (string)s.Attribute("xdate"),
                            objKeys = s.Elements("key").Select(k => new ObjKey { id = (int)k.Attribute("id"), name = (string)k.Attribute("name"), data = k.Elements("data").Select(d => d.Value).ToArray() }).ToArray()
                        },
                        Docs = s.Elements("doc").Select(d => new DocVersion
                        {
                            id = (int)d.Attribute("id"), guid = (string)d.Attribute("guid"), version = (string)d.Attribute("version"),
                            ext = (string)d.Attribute("ext"), createDateIso = (string)d.Attribute("created")
                        }).ToList(),
                        Md5s = s.Elements("doc").Select(d => (string)d.Attribute("md5")).ToList()
                    });
            else
                Entries.Add(new Entry { Sord = new Sord { id = 1, parentId = 0, guid = NewGuid(), name = "", desc = "", type = 1, IDateIso = Now() } });
        }

        public static string NewGuid()
        {
            return Guid.NewGuid().ToString("B").ToUpperInvariant().Replace('{', '(').Replace('}', ')');
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        public void Save()
        {
            new XElement("sords", Entries.Select(e => new XElement("sord",
                new XAttribute("id", e.Sord.id), new XAttribute("parent", e.Sord.parentId), new XAttribute("guid", e.Sord.guid),
                new XAttribute("name", e.Sord.name ?? ""), new XAttribute("desc", e.Sord.desc ?? ""), new XAttribute("mask", e.Sord.mask),
                new XAttribute("type", e.Sord.type), new XAttribute("idate", e.Sord.IDateIso ?? ""), new XAttribute("xdate", e.Sord.XDateIso ?? ""),
                e.Sord.objKeys.Select(k => new XElement("key", new XAttribute("id", k.id), new XAttribute("name", k.name ?? ""), (k.data ?? new string[0]).Select(d => new XElement("data", d)))),
                e.Docs.Select((d, i) => new XElement("doc", new XAttribute("id", d.id), new XAttribute("guid", d.guid), new XAttribute("version", d.version ?? ""),
                    new XAttribute("ext", d.ext ?? ""), new XAttribute("created", d.createDateIso ?? ""), new XAttribute("md5", e.Md5s[i]))))))
                .Save(Path.Combine(Folder, "sords.xml"));
        }

        public string DocFile(DocVersion doc)
        {
            return Path.Combine(Folder, "docs", doc.id.ToString());
        }
    }

    public class IXServicePortIF
    {
        public const int NotFound = 5023;

        private readonly Archive archive;
        private readonly string ticket;
        private readonly Dictionary<string, List<Sord>> searches = new Dictionary<string, List<Sord>>();

        internal IXServicePortIF(Archive archive, string ticket)
        {
            this.archive = archive;
            this.ticket = ticket;
        }

        private BException Error(int exceptionType, string text)
        {
            return new BException(ticket, exceptionType, text);
        }

        private XElement Mask(string maskId)
        {
            XElement mask = archive.Masks.FirstOrDefault(m => (string)m.Attribute("id") == maskId || string.Equals((string)m.Attribute("name"), maskId, StringComparison.OrdinalIgnoreCase));
            if (mask == null)
                throw Error(NotFound, "Mask not found: " + maskId);
            return mask;
        }

        // ids: number, GUID, "ARCPATH:¶a¶b", "MD5:<hash>"
        private Archive.Entry Find(string objId)
        {
            Archive.Entry entry;
            if (objId != null && objId.StartsWith("ARCPATH:", StringComparison.Ordinal))
            {
                entry = archive.Entries.First(e => e.Sord.id == 1);
                foreach (string name in objId.Substring(8).Split(new[] { '¶' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int parentId = entry.Sord.id;
                    entry = archive.Entries.FirstOrDefault(e => e.Sord.parentId == parentId && string.Equals(e.Sord.name, name, StringComparison.OrdinalIgnoreCase));
                    if (entry == null)
                        break;
                }
            }
            else if (objId != null && objId.StartsWith("MD5:", StringComparison.Ordinal))
                entry = archive.Entries.FirstOrDefault(e => e.Md5s.Contains(objId.Substring(4), StringComparer.OrdinalIgnoreCase));
            else
                entry = archive.Entries.FirstOrDefault(e => e.Sord.id.ToString() == objId || string.Equals(e.Sord.guid.Trim('(', ')'), (objId ?? "").Trim('(', ')'), StringComparison.OrdinalIgnoreCase));
            if (entry == null)
                throw Error(NotFound, "Object not found: " + objId);
            return entry;
        }

        private string PathOf(int id)
        {
            var names = new List<string>();
            for (Archive.Entry e = archive.Entries.FirstOrDefault(x => x.Sord.id == id); e != null && e.Sord.id != 1; e = archive.Entries.FirstOrDefault(x => x.Sord.id == e.Sord.parentId))
                names.Insert(0, e.Sord.name);
            return "¶" + string.Join("¶", names);
        }

        // a copy of the stored sord for the caller, with mask name, path and (for documents) the current version
        private Sord Out(Archive.Entry entry, bool withDocVersion)
        {
            Sord s = entry.Sord;
            return new Sord
            {
                id = s.id, parentId = s.parentId, guid = s.guid, name = s.name, desc = s.desc, mask = s.mask, type = s.type,
                maskName = (string)archive.Masks.FirstOrDefault(m => (int)m.Attribute("id") == s.mask)?.Attribute("name"),
                IDateIso = s.IDateIso, XDateIso = s.XDateIso,
                objKeys = s.objKeys.Select(k => new ObjKey { id = k.id, name = k.name, data = k.data.ToArray() }).ToArray(),
                refPaths = new[] { new ArcPath { pathAsString = PathOf(s.parentId) } },
                docVersion = withDocVersion && entry.Docs.Count > 0 ? Out(entry.Docs.Last()) : null
            };
        }

        private DocVersion Out(DocVersion d)
        {
            return new DocVersion { id = d.id, guid = d.guid, version = d.version, ext = d.ext, createDateIso = d.createDateIso, pathId = 1, url = new Uri(archive.DocFile(d)).AbsoluteUri };
        }

        private EditInfo New(string parentId, string maskId, int type)
        {
            XElement mask = Mask(maskId);
            return new EditInfo
            {
                sord = new Sord
                {
                    parentId = Find(parentId).Sord.id, mask = (int)mask.Attribute("id"), maskName = (string)mask.Attribute("name"), type = type, name = "", desc = "",
                    objKeys = mask.Elements("line").Select(l => new ObjKey { id = (int)l.Attribute("id"), name = (string)l.Attribute("key") }).ToArray()
                },
                maskNames = archive.Masks.Select(m => new MaskName { id = (int)m.Attribute("id"), name = (string)m.Attribute("name"), access = (int?)m.Attribute("access") ?? 0, documentMask = (bool?)m.Attribute("document") ?? true }).ToArray()
            };
        }

        // a folder under parentId; without a parent only the mask list is of use
        public EditInfo createSord(string parentId, string maskId, EditInfoZ editInfoZ)
        {
            return New(parentId ?? "1", maskId ?? "0", 1);
        }

        public EditInfo createDoc(string parentId, string maskId, string docTemplate, EditInfoZ editInfoZ)
        {
            EditInfo ed = New(parentId, maskId, 254);
            ed.document = new Document();
            return ed;
        }

        public EditInfo checkoutSord(string objId, EditInfoZ editInfoZ, LockZ lockZ)
        {
            // In this stub lockZ is ignored and nothing is locked, whereas ELO locks the object
            // when lockZ asks for a lock.
            return new EditInfo { sord = Out(Find(objId), false) };
        }

        // docId "-1" or null: every version, newest first; else the version with that GUID or id
        public EditInfo checkoutDoc(string objId, string docId, EditInfoZ editInfoZ, LockZ lockZ)
        {
            Archive.Entry entry = Find(objId);
            IEnumerable<DocVersion> docs = Enumerable.Reverse(entry.Docs);
            if (docId != null && docId != "-1")
            {
                docs = docs.Where(d => d.guid == docId || d.id.ToString() == docId).ToList();
                if (!docs.Any())
                    throw Error(NotFound, "Document version not found: " + docId);
            }
            return new EditInfo { sord = Out(entry, true), document = new Document { objId = entry.Sord.id.ToString(), docs = docs.Select(Out).ToArray() } };
        }

        public int checkinSord(Sord sord, SordZ sordZ, LockZ lockZ)
        {
            Archive.Entry entry;
            if (sord.id < 0)
            {
                entry = new Archive.Entry { Sord = new Sord { id = archive.Entries.Max(e => e.Sord.id) + 1, parentId = sord.parentId, guid = Archive.NewGuid(), type = sord.type, IDateIso = Archive.Now() } };
                archive.Entries.Add(entry);
            }
            else
                entry = Find(sord.id.ToString());
            entry.Sord.name = sord.name;
            entry.Sord.desc = sord.desc;
            entry.Sord.mask = sord.mask;
            entry.Sord.XDateIso = sord.XDateIso;
            entry.Sord.objKeys = sord.objKeys.Select(k => new ObjKey { id = k.id, name = k.name, data = (k.data ?? new string[0]).ToArray() }).ToArray();
            archive.Save();
            return entry.Sord.id;
        }

        // each folder of the list under the one before it (the first under parentId); existing names are reused
        public int[] checkinSordPath(string parentId, Sord[] sords, SordZ sordZ)
        {
            var ids = new List<int>();
            int parent = Find(parentId).Sord.id;
            foreach (Sord sord in sords)
            {
                Archive.Entry existing = archive.Entries.FirstOrDefault(e => e.Sord.parentId == parent && string.Equals(e.Sord.name, sord.name, StringComparison.OrdinalIgnoreCase));
                sord.parentId = parent;
                sord.id = -1;
                parent = existing != null ? existing.Sord.id : checkinSord(sord, sordZ, LockC.NO);
                ids.Add(parent);
            }
            return ids.ToArray();
        }

        public Document checkinDocBegin(Document document)
        {
            foreach (DocVersion doc in document.docs)
                doc.url = new Uri(Path.Combine(archive.Folder, "upload", Guid.NewGuid().ToString("N"))).AbsoluteUri;
            return document;
        }

        // every uploaded version becomes the new current version of the document
        public Document checkinDocEnd(Sord sord, SordZ sordZ, Document document, LockZ lockZ)
        {
            Archive.Entry entry = Find(sord != null ? sord.id.ToString() : document.objId);
            foreach (DocVersion doc in document.docs.Where(d => !string.IsNullOrEmpty(d.uploadResult)))
            {
                string upload = Path.Combine(archive.Folder, "upload", doc.uploadResult);
                if (!File.Exists(upload))
                    throw Error(NotFound, "Upload not found: " + doc.uploadResult);
                var stored = new DocVersion { id = archive.Entries.SelectMany(e => e.Docs).Select(d => d.id).DefaultIfEmpty(0).Max() + 1, guid = Archive.NewGuid(), version = doc.version, ext = doc.ext, createDateIso = Archive.Now() };
                Directory.CreateDirectory(Path.Combine(archive.Folder, "docs"));
                File.Copy(upload, archive.DocFile(stored), true);
                File.Delete(upload);
                entry.Docs.Add(stored);
                using (var md5 = MD5.Create())
                    entry.Md5s.Add(BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(archive.DocFile(stored)))).Replace("-", ""));
            }
            archive.Save();
            return new Document { objId = entry.Sord.id.ToString(), docs = Enumerable.Reverse(entry.Docs).Select(Out).ToArray() };
        }

        public bool copySord(string destParentId, string objId, Sord sord, CopySordZ copySordZ)
        {
            // In this stub any CopySordZ other than MOVE throws, whereas ELO also accepts other
            // copy options, such as creating references.
            if (copySordZ != CopySordC.MOVE)
                throw Error(5000, "Only MOVE is supported.");
            Find(objId).Sord.parentId = Find(destParentId).Sord.id;
            archive.Save();
            return true;
        }

        // the fields of the new mask; values of keys of the same name are kept
        public EditInfo changeSordMask(Sord sord, string maskId, EditInfoZ editInfoZ)
        {
            XElement mask = Mask(maskId);
            sord.mask = (int)mask.Attribute("id");
            sord.maskName = (string)mask.Attribute("name");
            sord.objKeys = mask.Elements("line").Select(l => new ObjKey
            {
                id = (int)l.Attribute("id"),
                name = (string)l.Attribute("key"),
                data = sord.objKeys.Where(k => k.name == (string)l.Attribute("key")).Select(k => k.data).FirstOrDefault() ?? new string[0]
            }).Concat(sord.objKeys.Where(k => k.id == 51)).ToArray();
            return new EditInfo { sord = sord };
        }

        // documents whose fields match every given value ("*" wildcards, case-insensitive; dates match by prefix)
        public FindResult findFirstSords(FindInfo findInfo, int max, SordZ sordZ)
        {
            FindByIndex f = findInfo.findByIndex ?? new FindByIndex();
            int? under = string.IsNullOrEmpty(f.pathId) ? (int?)null : Find(f.pathId.StartsWith("¶", StringComparison.Ordinal) ? "ARCPATH:" + f.pathId : f.pathId).Sord.id;
            IEnumerable<Archive.Entry> hits = archive.Entries.Where(e => e.Sord.type >= 254
                && (f.maskId == null || Mask(f.maskId).Attribute("id").Value == e.Sord.mask.ToString())
                && Like(e.Sord.name, f.name) && Like(e.Sord.desc, f.desc)
                && Like(e.Sord.IDateIso, f.iDateIso == null ? null : f.iDateIso + "*") && Like(e.Sord.XDateIso, f.xDateIso == null ? null : f.xDateIso + "*")
                && (f.objKeys ?? new ObjKey[0]).All(c => e.Sord.objKeys.Any(k => k.name == c.name && k.data.Any(d => (c.data ?? new string[0]).Any(v => Like(d, v)))))
                && (under == null || IsUnder(e.Sord.parentId, under.Value)));
            if (findInfo.findOptions != null && findInfo.findOptions.sortOrder != 0)
                hits = hits.Reverse();
            string searchId = Guid.NewGuid().ToString("N");
            searches[searchId] = hits.Select(e => Out(e, true)).ToList();
            return findNextSords(searchId, 0, max, sordZ);
        }

        public FindResult findNextSords(string searchId, int idx, int max, SordZ sordZ)
        {
            List<Sord> hits;
            if (!searches.TryGetValue(searchId, out hits))
                throw Error(NotFound, "Search not found: " + searchId);
            return new FindResult { searchId = searchId, sords = hits.Skip(idx).Take(max).ToArray(), moreResults = idx + max < hits.Count };
        }

        public void findClose(string searchId)
        {
            searches.Remove(searchId);
        }

        public IXExceptionData parseException(string exceptionString)
        {
            return IXExceptionData.Parse(exceptionString);
        }

        private bool IsUnder(int parentId, int folderId)
        {
            for (Archive.Entry e = archive.Entries.FirstOrDefault(x => x.Sord.id == parentId); e != null; e = archive.Entries.FirstOrDefault(x => x.Sord.id == e.Sord.parentId))
                if (e.Sord.id == folderId)
                    return true;
            return false;
        }

        private static bool Like(string text, string pattern)
        {
            return pattern == null || Regex.IsMatch(text ?? "", "^" + Regex.Escape(pattern).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
