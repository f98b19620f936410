/*
 * Wraps an IndexServer client connection to read, download, store, version and search archived
 * documents described by Metadata objects. A lazily opened IXConnection is shared by all
 * operations: every public method except CloseSession calls InitSession first, directly or through
 * another overload, and the protected helpers that touch the connection rely on that.
 * StoreDocument is the main write path: it chooses between reusing an MD5 duplicate, adding a
 * version to a document found by metadata, or creating a new document. Writes follow a checkout,
 * change, checkin, checkout-again pattern so that callers receive the server's state after each
 * step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.IO;
using System.Reflection;
using EloixClient.IndexServer;


namespace draderex.DMS.EloIx
{

    public class Connector
    {
		/// <summary>
		/// Undefined and New share the value 0, so a parsed "New" behaves exactly like no setting
		/// and leads to a new document being created.
		/// </summary>
		public enum DuplicateAction
		{
			Undefined = 0,
			New = 0,
			Use = 1,
			Update = 2
		}

		/// <summary>
		/// As with DuplicateAction, New equals Undefined, so "New" disables version matching and a
		/// new document is created.
		/// </summary>
		public enum VersioningAction
		{
			Undefined = 0,
			New = 0,
			Single = 1,
			Latest = 2
		}

       
         /// <summary>
         /// Link states select which DocVersion DocVersionFromLinkState returns; LinkStateFrozen is
         /// the one passed by the single-argument GetDocumentMetadata and RetrieveDocumentFile.
         /// </summary>
         public const string LinkStateFrozen = "";
         public const string LinkStateCurrent = "C";
         public const string LinkStateApproved = "A";


        /// <summary>
        /// Created lazily by InitSession and cleared by CloseSession; it is shared by all calls on
        /// this instance.
        /// </summary>
        private IXConnection connection;
        /// <summary>
        /// Filled on the first GetDocumentTypes call and never refreshed for the lifetime of this
        /// Connector.
        /// </summary>
        private DocumentTypes cachedDocumentTypes;

        /// <summary>
        /// Url, UserName and Password are read only when InitSession builds a connection, so
        /// changing them affects nothing until the current connection becomes invalid or is closed.
        /// </summary>
        public Uri Url { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public Connector(string url, string userName, string password) : this(new Uri(url),userName,password)
        {

        }

        public Connector(Uri uri, string userName, string password)
        {
            Url = uri;
            UserName = userName;
            Password = password;
            this.connection = null;

        }

        /// <summary>
        /// Logs the session out when the object is collected; any exception is swallowed because a
        /// finalizer must not throw.
        /// </summary>
        ~Connector()
        {
            try
            {
                this.CloseSession();
            }
            catch (Exception)
            {
            }
        }

        protected void InitSession()
        {
            // A connection that is no longer valid is dropped so that the block below builds a new
            // one.
            if (this.connection != null && !this.connection.Valid)
            {
                this.connection = null;
            }


            if (this.connection == null)
            {
                // The entry assembly's name and version identify the client to the server; the
                // executing assembly is used when there is no entry assembly.
                AssemblyName assemblyName = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
                var connFactIx = new IXConnFactory(this.Url.ToString(), assemblyName.Name, assemblyName.Version.ToString());
                // An empty UserName selects single sign-on for the current machine instead of a
                // password login.
                if (!string.IsNullOrEmpty(this.UserName))
                {
                    this.connection = connFactIx.Create(this.UserName, this.Password, Environment.MachineName, null);
                }
                else
                {
                    this.connection = connFactIx.CreateSso(Environment.MachineName);
                }
            }
        }

        public void CloseSession()
        {
            // Only a valid connection is logged out; an invalid one is left in the field, and
            // InitSession discards it later.
            if (this.connection != null && this.connection.Valid)
            {
                this.connection.Logout();
                this.connection = null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public DocumentTypes GetDocumentTypes()
        {
            this.InitSession();

            if (this.cachedDocumentTypes == null)
            {
                // createSord is called only to obtain the mask list in the returned EditInfo; no
                // sord is checked in here.
                EditInfoZ ezi = new EditInfoZ(1L, new SordZ());
                EditInfo ed = this.connection.Ix.createSord(null, null, ezi);


                this.cachedDocumentTypes = new DocumentTypes();
                foreach (MaskName maskName in ed.maskNames)
                {
                    // Only masks marked as document masks whose access value has bit 1 set are
                    // kept, keyed by the mask id as a string.
                    if ((maskName.access & 1)!=0 && maskName.documentMask)
                    {

                        string id = Convert.ToString(maskName.id);
                        string name = Convert.ToString(maskName.name);
                        this.cachedDocumentTypes[id] = name;
                    }
                }
            }
            return cachedDocumentTypes;
        }

        public Metadata GetDocumentMetadata(ForeignId foreignId)
        {
            return this.GetDocumentMetadata(foreignId, LinkStateFrozen);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        protected DocVersion DocVersionFromLinkState(ForeignId foreignId, EditInfo ed,string linkState)
        {
            if (ed == null)
            {
                throw new ArgumentNullException("ed");
            }

            DocVersion docVersion = ed.sord.docVersion;
            if (string.IsNullOrEmpty(foreignId.EloVersion))
            {
                docVersion = ed.sord.docVersion;
            }
            else if (linkState == Connector.LinkStateApproved)
            {
                docVersion = ed.sord.docVersion;
            }
            else if (linkState == Connector.LinkStateFrozen && ed.sord.docVersion.version == foreignId.EloVersion)
            {
                docVersion = ed.sord.docVersion;
            }
            else if (linkState == Connector.LinkStateFrozen)
            {
                docVersion = ed.document.docs.Where(x => x.version == foreignId.EloVersion).FirstOrDefault();
            }
            else if (linkState == Connector.LinkStateCurrent)
            {
                docVersion = ed.document.docs.FirstOrDefault();
            }
            return docVersion;
        }

        public Metadata GetDocumentMetadata(ForeignId foreignId, string linkState)
        {
            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }

            this.InitSession();
            // Checks out the sord together with its document versions without a lock, so docs is
            // available for DocVersionFromLinkState.
            EditInfo ed = this.connection.Ix.checkoutDoc(foreignId.EloGuid, "-1", EditInfoC.mbSordDoc, LockC.NO);
            Sord sord = ed.sord;
            DocVersion docVersion = this.DocVersionFromLinkState(foreignId, ed, linkState);
            Metadata metadata = new Metadata(sord,docVersion);

            return metadata;
        }

        public string RetrieveDocumentFile(ForeignId foreignId, string path, bool uniqueName)
        {
            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }

            this.InitSession();


            // A null or empty target folder falls back to the user's temporary directory.
            path = (string.IsNullOrEmpty(path)) ? Path.GetTempPath() : path;
            Metadata metadata = this.GetDocumentMetadata(foreignId);
            string fileName = metadata["_ELO_OBJFILENAME"];
            // The document GUID from the metadata is passed as the version argument of checkoutDoc
            // below and, when uniqueName is set, becomes part of the file name.
            string eloVersion = metadata["_ELO_OBJDOCGUID"];

            FileInfo fileInfo;
            if (uniqueName)
            {
                // Example: "report.pdf" with GUID "(AB12)" becomes "report_AB12.pdf" in the target
                // folder.
                fileInfo = new FileInfo(Path.Combine(path, Path.GetFileNameWithoutExtension(fileName) + "_" + eloVersion.Replace("(", "").Replace(")", "") + Path.GetExtension(fileName)));
            }
            else
            {
                fileInfo = new FileInfo(Path.Combine(path, Path.GetFileName(fileName)));
            }

            DocVersion docVersion = this.connection.Ix.checkoutDoc(foreignId.EloGuid, eloVersion, EditInfoC.mbSordDoc, LockC.NO).document.docs[0];
            // The extension is replaced with the stored version's own extension, so
            // "report_AB12.pdf" becomes "report_AB12.docx" for a docx version.
            string filePath = Path.ChangeExtension(fileInfo.FullName, "." + docVersion.ext);
            // Any existing file at the target path is deleted first, so the download always writes
            // a fresh copy.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            this.connection.Download(docVersion.url, filePath);

            return filePath;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected int CreateArcPath(string pathName)
        {
            int arcPathId = 1;
            if (string.IsNullOrEmpty(pathName) || pathName=="¶")
            {
                return 1;
            }
            // Paths without the leading separator are prefixed, so "A¶B" and "¶A¶B" resolve alike.
            if (pathName.Substring(0, 1) != "¶")
            {
                pathName = "¶" + pathName;
            }

            try
            {
                arcPathId = this.connection.Ix.checkoutSord("ARCPATH:" + pathName, EditInfoC.mbSord, LockC.NO).sord.id;
            }
            catch (byps.BException)
            {
                string[] pathNameItems = pathName.Split(new char[] { '¶' }, StringSplitOptions.RemoveEmptyEntries);
                string baseName = "¶" + string.Join("¶", pathNameItems, 0, pathNameItems.Length - 1);
                int baseId = this.CreateArcPath(baseName);
                Sord sord = this.connection.Ix.createSord(baseId.ToString(), "0", EditInfoC.mbSord).sord;
                sord.name = pathNameItems[pathNameItems.Length - 1];
                // checkinSordPath returns one id per sord passed; the single new folder is at
                // index 0.
                arcPathId = this.connection.Ix.checkinSordPath(baseId.ToString(), new Sord[] { sord }, new SordZ(2048L))[0];
            }
            return arcPathId;
        }


        public ForeignId StoreDocument(string fileName, Metadata metadata, string docTypeId)
        {
            this.InitSession();

            if (metadata==null)
            {
                metadata= new Metadata();
            }

            if (!string.IsNullOrEmpty(docTypeId))
            {
                metadata.DocumentType = docTypeId;
            }

            string value;
            // A missing or empty short name defaults to the file name without extension, which
            // CheckinDocument later uses as the sord name.
            if (!metadata.TryGetValue("_ELO_OBJSHORT", out value) || string.IsNullOrEmpty(value))
            {
                metadata["_ELO_OBJSHORT"] = Path.GetFileNameWithoutExtension(fileName);
            }
            if (!metadata.TryGetValue("ELO_FNAME", out value) || string.IsNullOrEmpty(value))
            {
                metadata["ELO_FNAME"] = Path.GetFileName(fileName);
            }


            EditInfo ed = null;

            DuplicateAction duplicateAction = DuplicateAction.Undefined;
            // An unparsable value falls back to Undefined.
            if (metadata.ContainsKey("_ELO_DUPLICATE") && !Enum.TryParse<DuplicateAction>(metadata["_ELO_DUPLICATE"], out duplicateAction))
            {
                duplicateAction = DuplicateAction.Undefined;
            }

            if (new[] { DuplicateAction.Use, DuplicateAction.Update}.Contains(duplicateAction))
            {
                // Use and Update need an existing MD5 match; without one the request degrades to
                // creating or versioning a document.
                ed = this.FindDuplicate(fileName);
                if (ed==null)
                {
                    duplicateAction = DuplicateAction.Undefined;
                }
            }
            // With no duplicate handling, versioning is tried next. A matched document gets a new
            // version and the metadata update, and anything else creates a fresh document.
            if (duplicateAction == DuplicateAction.Undefined)
            {
                VersioningAction versioningAction = VersioningAction.Undefined;
                if (metadata.ContainsKey("_ELO_VERSIONING") && !Enum.TryParse<VersioningAction>(metadata["_ELO_VERSIONING"], out versioningAction))
                {
                    versioningAction = VersioningAction.Undefined;
                }
                if (versioningAction != VersioningAction.Undefined)
                {
                    ed = this.FindByVersioningAction(versioningAction,metadata);
                }
                if (ed==null)
                {
                    versioningAction = VersioningAction.Undefined;
                }
                if (versioningAction == VersioningAction.Undefined)
                {
                    ed = this.CheckinDocument(fileName, metadata);
                }
                else
                {
                    ed = this.CheckinDocumentVersion(ed, fileName, metadata);
                    this.SetDocumentMetadata(ref ed, metadata);
                }
            }
            else if (duplicateAction == DuplicateAction.Update)
            {
                ed = this.connection.Ix.checkoutSord(ed.sord.id.ToString(), EditInfoC.mbAll, LockC.NO);
                this.SetDocumentMetadata(ref ed, metadata);
            }

            ForeignId itemId = new ForeignId(ed.sord, null);
            return itemId;
        }

        /// <summary>
        /// Looks up a sord by the MD5 of the local file and returns null when no such sord exists.
        /// </summary>
        protected EditInfo FindDuplicate(string fileName)
        {
            EditInfo ed = null;
            string md5 = this.connection.GetFileMd5(fileName);
            try
            {
                ed = this.connection.Ix.checkoutSord("MD5:" + md5, EditInfoC.mbOnlyId, LockC.NO);
            }
            catch (Exception ex)
            {
                // Only exception type 5023 is treated as no match and yields null; every other
                // server error propagates to the caller.
                if (connection.Ix.parseException(ex.ToString()).exceptionType != 5023)
                {
                    throw;
                }
                else
                {
                    ed = null;
                }
            }

            return ed;
        }

        protected EditInfo FindByVersioningAction(VersioningAction versioningAction, Metadata metadata)
        {
            EditInfo ed = null;

            string[] matchKeys = null;
            if (metadata.ContainsKey("_ELO_VERSIONMATCHBY"))
            {
                matchKeys =  metadata["_ELO_VERSIONMATCHBY"].Split(';');
            }
            SearchConditions sc = new SearchConditions();
            if (matchKeys!=null && matchKeys.Length > 0)
            {
                bool hasCondition = false;
                foreach (var key in matchKeys)
                {
                    if (metadata.ContainsKey(key))
                    {
                        sc[key] = metadata[key];
                        // Listed fields with empty values still become conditions, but at least
                        // one non-empty value is required; otherwise no search runs and null is
                        // returned.
                        if (!string.IsNullOrEmpty(metadata[key]))
                        {
                            hasCondition = true;
                        }
                    }
                }
                if (!hasCondition)
                {
                    return ed;
                }
                FindByIndex fbi = (FindByIndex)sc;
                FindInfo fi = new FindInfo() { findByIndex = fbi };
                if (versioningAction==VersioningAction.Latest)
                {
                    fi.findOptions = new FindOptions();
                    fi.findOptions.sortOrder = 1005;
                 }
                // Two results are enough to tell a unique match from an ambiguous one. Single
                // accepts only exactly one hit, while Latest takes the first hit of the sorted
                // search.
                int maxResults = 2;
                var fr = this.connection.Ix.findFirstSords(fi, maxResults, SordC.mbAll);
                if (fr.sords.Length > 0)
                {
                    if (fr.sords.Length == 1 || versioningAction == VersioningAction.Latest)
                    {
                        ed = this.connection.Ix.checkoutDoc(fr.sords[0].guid, "-1", EditInfoC.mbSordDoc, LockC.NO);
                    }
                }
                // The server-side search is closed whether or not a match was taken.
                this.connection.Ix.findClose(fr.searchId);
            }

            return ed;

        }

        protected EditInfo CheckinDocument(string fileName, Metadata metadata)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            //arcpath
            string arcPath;
            if (metadata.TryGetValue("_ELO_OBJARCPATH", out arcPath) && !string.IsNullOrEmpty(arcPath))
            {
                if (arcPath.Substring(0, 1) != "¶")
                {
                    arcPath = "¶" + arcPath;
                }
                arcPath = this.CreateArcPath(arcPath).ToString();
            }
            else
            {
                arcPath = "1";
            }

            //create sord
            Sord sord = this.connection.Ix.createDoc(arcPath, metadata.MaskNo.ToString(), null, EditInfoC.mbSord).sord;
            // The name comes from _ELO_OBJSHORT, which StoreDocument fills from the file name when
            // it is missing.
            sord.name = metadata["_ELO_OBJSHORT"];
            metadata.ToSord(sord);
            sord.id = this.connection.Ix.checkinSord(sord, SordC.mbAll, LockC.NO);

            //create doc
            EditInfo ed = this.connection.Ix.checkoutDoc(sord.id.ToString(), null, EditInfoC.mbSordDocAtt, LockC.NO);
            // The checked-out document's version list is replaced by one fresh DocVersion carrying
            // the file's extension, path and the sord's encryption set.
            ed.document.docs = new DocVersion[1];
            ed.document.docs[0] = new DocVersion();
            ed.document.docs[0].ext = this.connection.GetFileExt(fileName);
            ed.document.docs[0].pathId = ed.sord.path;
            ed.document.docs[0].encryptionSet = ed.sord.details.encryptionSet;
            // checkinDocBegin must run before the upload because it supplies the upload URL;
            // checkinDocEnd then needs the upload result to complete the version.
            ed.document = this.connection.Ix.checkinDocBegin(ed.document);
            string uploadResult = this.connection.Upload(ed.document.docs[0].url, fileName);
            ed.document.docs[0].uploadResult= uploadResult; 
            ed.document.docs[0].version = "1";
            ed.document = this.connection.Ix.checkinDocEnd(null, null, ed.document, LockC.NO);
 
            // The final checkout returns the sord as stored on the server, including the id
            // StoreDocument turns into a ForeignId.
            return this.connection.Ix.checkoutSord(sord.id.ToString(),EditInfoC.mbAll,LockC.NO);
        }

        protected EditInfo CheckinDocumentVersion(EditInfo ed, string fileName, Metadata metadata)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            //arcpath
            string arcPath;
            if (metadata.TryGetValue("_ELO_OBJARCPATH", out arcPath) && !string.IsNullOrEmpty(arcPath))
            {
                if (arcPath.Substring(0, 1) != "¶")
                {
                    arcPath = "¶" + arcPath;
                }
                arcPath = this.CreateArcPath(arcPath).ToString();
            }
            else
            {
                arcPath = "1";
            }


            //update sord
            var edCurrent= this.connection.Ix.checkoutDoc(ed.sord.id.ToString(), null, EditInfoC.mbSordDoc, LockC.NO);
            metadata.ToSord(edCurrent.sord);
            // A document without versions gets one empty DocVersion so that the steps below always
            // have an entry at index 0.
            if (edCurrent.document.docs==null || edCurrent.document.docs.Length==0)
            {
                edCurrent.document.docs = new DocVersion[1];
                edCurrent.document.docs[0] = new DocVersion();
            }
            edCurrent.document.docs[0].ext = this.connection.GetFileExt(fileName);
            edCurrent.document.docs[0].pathId = edCurrent.sord.path;
            edCurrent.document.docs[0].encryptionSet = edCurrent.sord.details.encryptionSet;
            edCurrent.document = this.connection.Ix.checkinDocBegin(edCurrent.document);
            string uploadResult= this.connection.Upload(edCurrent.document.docs[0].url, fileName);
            edCurrent.document.docs[0].uploadResult = uploadResult;
            int version = 0;
            // Numeric versions are incremented, so "3" becomes "4"; a non-numeric version such as
            // "1.a" is replaced with an empty string.
            if (int.TryParse(edCurrent.document.docs[0].version,out version))
            {
                edCurrent.document.docs[0].version = (++version).ToString();
            }
            else
            {
                edCurrent.document.docs[0].version = "";
            }
            edCurrent.document = this.connection.Ix.checkinDocEnd(null, null, edCurrent.document, LockC.NO);

            ed = this.connection.Ix.checkoutSord(ed.sord.id.ToString(), EditInfoC.mbAll, LockC.NO);

            return ed;
        }

        public Metadata SetDocumentMetadata(ForeignId foreignId, Metadata metadata)
        {
            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            this.InitSession();

            EditInfo ed = this.connection.Ix.checkoutSord(foreignId.EloGuid, EditInfoC.mbAll, LockC.NO);
            this.SetDocumentMetadata(ref ed, metadata);

            return new Metadata(ed.sord,null);
        }

        /// <summary>
        /// Takes ed by reference because the sord is re-checked out after a move, a mask change and
        /// the final checkin, and the caller receives the latest copy.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
        protected void SetDocumentMetadata(ref EditInfo ed, Metadata metadata)
        {
            if (ed == null)
            {
                throw new ArgumentNullException("ed");
            }
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }
            string arcPath = "";
            if (metadata.TryGetValue("_ELO_OBJARCPATH", out arcPath) && !string.IsNullOrEmpty(arcPath))
            {
                // CreateArcPath adds the leading separator itself and creates missing folders; a
                // different parent causes a move rather than a copy.
                int parentId = this.CreateArcPath(arcPath);
                if (parentId != ed.sord.parentId)
                {
                    this.connection.Ix.copySord(parentId.ToString(),
                        ed.sord.guid,
                        null,
                        CopySordC.MOVE);
                    ed = this.connection.Ix.checkoutSord(ed.sord.guid, EditInfoC.mbAll, LockC.NO);
                }
            }

            // The mask is changed before the metadata is applied, because changeSordMask returns a
            // new EditInfo that replaces ed, and values written to the old sord would not carry
            // over.
            if (metadata.MaskNo > 0 && metadata.MaskNo != ed.sord.mask)
            {
                ed = this.connection.Ix.changeSordMask(ed.sord, metadata.MaskNo.ToString(), EditInfoC.mbAll);
            }
            metadata.ToSord(ed.sord);
            this.connection.Ix.checkinSord(ed.sord, SordC.mbAll, LockC.NO);
            ed = this.connection.Ix.checkoutSord(ed.sord.id.ToString(), EditInfoC.mbAll, LockC.NO);
        }

        /// <summary>
        /// Pages through all hits in blocks of 100. Example: 250 hits are read as 100, 100 and 50,
        /// with skip offsets 100 and 200. With allVersions each hit is checked out and yields one
        /// Metadata per stored version; otherwise each hit yields one Metadata without a version.
        /// </summary>
        public Metadata[] SearchDocuments(SearchConditions searchConditions, bool allVersions)
        {
            this.InitSession();
            List<Metadata> result = new List<Metadata>();

            FindByIndex fbi = (FindByIndex)searchConditions;
            FindInfo fi = new FindInfo() { findByIndex = fbi } ;
            int maxResults = 100;
            int skipResults = 0;

            FindResult fr = this.connection.Ix.findFirstSords(fi, maxResults, SordC.mbAll);
            while (true)
            {
                for (int i = 0; i < fr.sords.Length; i++)
                {
                    if (allVersions)
                    {
                        EditInfo ed = this.connection.Ix.checkoutDoc(fr.sords[i].guid, "-1", EditInfoC.mbSordDoc, LockC.NO);
                        foreach (var docVersion in ed.document.docs)
                        {
                            result.Add(new Metadata(ed.sord, docVersion));
                        }

                    }
                    else
                    {
                        result.Add(new Metadata(fr.sords[i], null));
                    }
                }
                if (!fr.moreResults)
                {
                    break;
                }
                // The offset advances by the number of hits actually returned, not by maxResults.
                skipResults += fr.sords.Length;
                fr = this.connection.Ix.findNextSords(fr.searchId, skipResults, maxResults, SordC.mbAll);
            }
            // The search is closed once moreResults is false, after the last page has been read.
            this.connection.Ix.findClose(fr.searchId);


            return result.ToArray();
        }

    }
}
