/*
 * Wraps one session with a document repository. The session opens on demand and is then used to
 * read, store, version, lock, search and change the status of documents, and to link documents to
 * parts. Most public methods call InitSession first, so callers need no setup step. The shared
 * metaModel and entityContext fields stay alive until CloseSession or the finalizer disposes them.
 * A document is addressed by a ForeignId plus a link state, which GetDocument turns into one
 * concrete version: the one found by guid, the latest in its history, or the one whose metadata
 * matches the approval definition. A second group of methods drives an installed desktop client
 * for storing, editing and selecting documents interactively, and PrintDebugInformation traces the
 * calls when the static debug flag is on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;


using Procad.ProfileNT.DataAccess.Client;
using Procad.ProfileNT.DomainModel;

namespace draderex.DMS.ProFx
{
    public class Connector
    {
        #region approval definition constants

        public const string LinkStateFrozen = "";
        /// <summary>
        /// Link states that GetDocument accepts besides blank text and "F". LinkStateCurrent
        /// selects the latest version in the document's history, and LinkStateApproved selects the
        /// version that matches ApprovalStateDefinition. Any other non-blank value makes
        /// GetDocument throw ArgumentOutOfRangeException.
        /// </summary>
        public const string LinkStateCurrent = "C";
        public const string LinkStateApproved = "A";

        #endregion
        public string konfigParams2;

        /// <summary>
        /// InitSession creates both fields together and CloseSession disposes them. A null
        /// entityContext means no session is open, and InitSession checks for that to decide
        /// whether to connect.
        /// </summary>
        private IMetaModel metaModel;
        private IEntityContext entityContext;

        #region properties
        public Uri Url
        { get; set; }

        public string UserName
        { get; set; }

        public string Password
        { get; set; }

        public string DocTypeFieldName
        { get; set; }

        /// <summary>
        /// Static, so one flag is shared by all Connector instances. Each constructor call
        /// overwrites it, and PrintDebugInformation reads it.
        /// </summary>
        public static bool debug { get; set; }

        public string ApprovalStateDefinition
        {
            get
            {
                return ApprovalStateField ?? "=" + ApprovalStateValue;
            }
            set
            {
                // Splits the text on '=' into a field and a value and trims both. For example "
                // Status = Released " gives field "Status" and value "Released". "Status" alone
                // gives field "Status" and a null value, and null gives null for both. Text after
                // a second '=' is ignored. The approved-version search runs only when both parts
                // are non-empty.
                string[] definitions = value == null ? new string[] { } : value.Split('=');
                if (definitions.Length >= 1)
                {
                    ApprovalStateField = definitions[0].Trim();
                }
                else
                {
                    ApprovalStateField = null;
                }
                if (definitions.Length >= 2)
                {
                    ApprovalStateValue = definitions[1].Trim();
                }
                else
                {
                    ApprovalStateValue = null;
                }
            }
            
        }
        /// <summary>
        /// Set only through the ApprovalStateDefinition setter. GetDocument and
        /// EditDocumentIntegratedClient compare a version's metadata entry under ApprovalStateField
        /// with ApprovalStateValue.
        /// </summary>
        protected string ApprovalStateField
        {
            get;
            set;
        }
        protected string ApprovalStateValue
        {
            get;
            set;
        }
        #endregion

        #region Connector(...)
        /// <summary>
        /// The string overloads parse url with new Uri, which throws UriFormatException for
        /// malformed text. Every overload ends in the Uri constructor below. Omitted arguments
        /// default to debug false and no configuration parameters.
        /// </summary>
        public Connector(string url, string userName, string password, string docTypeFieldName, string approvalStateDefinition, bool debug, string konfigParams)
            : this(new Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, debug, konfigParams)
        {

        }
        public Connector(string url, string userName, string password, string docTypeFieldName, string approvalStateDefinition, bool debug)
            : this(new Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, debug, "")
        {

        }
        public Connector(string url, string userName, string password, string docTypeFieldName, string approvalStateDefinition)
            : this(new Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, false, "")
        {

        }
        public Connector(Uri uri, string userName, string password, string docTypeFieldName, string approvalStateDefinition)
            : this(uri, userName, password, docTypeFieldName, approvalStateDefinition, false, "")
        {

        }
        /// <summary>
        /// These hold semicolon-separated lists of readable document type paths that
        /// GetDocumentTypes leaves out. Both lists are applied the same way, and the constructor
        /// fills them from configuration parameters.
        /// </summary>
        public string docTypeHideUser = "";
        public string docTypeHide = "";
        /// <summary>
        /// This is the result count passed to WithPagingOption by SearchDocuments and SearchParts.
        /// The DMS_SEARCH_LIMIT configuration parameter can replace the default.
        /// </summary>
        public int searchLimit = 1000;
        public Connector(Uri uri, string userName, string password, string docTypeFieldName, string approvalStateDefinition, bool debug, string konfigParams)
        {
            // The password is masked in the trace. Debug is assigned only further down, so this
            // line traces according to the static flag's value from before this call.
            PrintDebugInformation("draderex.DMS.ProFx.Connector(uri: " + uri + ", userName: " + userName + ", password: " + "***" + ", docTypeFieldName: " + docTypeFieldName + ", approvalStateDefinition: " + approvalStateDefinition + ", konfigParams: " + konfigParams + ")");
            // Url, UserName and Password are set first because, when docTypeFieldName is empty,
            // GetNeutralNameDocumentType opens a session with them during construction.
            this.Url = uri;
            this.UserName = userName;
            this.Password = password;
            if (String.IsNullOrEmpty(docTypeFieldName))
            {
                this.DocTypeFieldName = GetNeutralNameDocumentType();
            }
            else
            {
                this.DocTypeFieldName = docTypeFieldName;
            }
            this.ApprovalStateDefinition = approvalStateDefinition;
            Connector.debug = debug;
            metaModel = null;
            entityContext = null;
            if (!String.IsNullOrEmpty(konfigParams))
            {
                // konfigParams is a flat list split on the token "@_@", in which each key is
                // followed by its value. For example
                // "DMS_SEARCH_LIMIT@_@500@_@DMS_DOCTYPE_HIDE@_@Drawing;Letter" sets searchLimit to
                // 500 and docTypeHide to "Drawing;Letter". Keys that are absent keep their
                // defaults.
                var konfigParamsArray = konfigParams.Split(new string[] { "@_@" }, StringSplitOptions.None);
                var index = Array.IndexOf(konfigParamsArray, "DMS_DOCTYPE_HIDE_USER");
                if (index >= 0)
                {
                    docTypeHideUser = konfigParamsArray[index + 1];
                }
                index = Array.IndexOf(konfigParamsArray, "DMS_DOCTYPE_HIDE");
                if (index >= 0)
                {
                    docTypeHide = konfigParamsArray[index + 1];
                }
                index = Array.IndexOf(konfigParamsArray, "DMS_SEARCH_LIMIT");
                if (index >= 0)
                {
                    // TryParse sets its out argument to 0 when the text is not a number. A
                    // non-numeric value therefore replaces the default of 1000 with 0.
                    int.TryParse(konfigParamsArray[index + 1], out searchLimit);
                }
            }


        }
        #endregion

        #region ~Connector()
        ~Connector()
        {
            // Disposes any session still open when the garbage collector finalizes the instance.
            // CloseSession does nothing when the session is already closed.
            CloseSession();
        }
        #endregion

        #region public
        /// <summary>
        /// Opens the session lazily and can be called repeatedly. When entityContext already exists
        /// it only checks DocTypeFieldName, so every method can call it at its start without
        /// reconnecting.
        /// </summary>
        public void InitSession()
        {
            PrintDebugInformation("draderex.DMS.ProFx.InitSession() Start");
            if (entityContext == null)
            {
                PrintDebugInformation("draderex.DMS.ProFx.InitSession() EntityContext = null");
                // GetEntryAssembly returns null when the code is hosted from unmanaged code, so
                // the executing assembly is used instead. Its full assembly name is passed as the
                // application name when connecting.
                var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                var applicationName = assembly.GetName();

                Procad.ProfileNT.DataAccess.Client.InitialContext initialContext = InitialContextFactory.Create(Url.ToString(), applicationName.ToString());

                metaModel = MetaModelFactory.CreateModel(initialContext);
                // An empty UserName switches to automatic login, in which case Password is not
                // used.
                entityContext = String.IsNullOrEmpty(UserName) ? metaModel.CreateContextWithAutoLogin() : metaModel.CreateContext(UserName, Password);
            }
            // The constructor normally sets this, so the fallback applies only when the property
            // was cleared later. It takes the first field of the /Document/ class schema that is
            // marked as the subclass field and uses its local field name.
            if (String.IsNullOrEmpty(DocTypeFieldName))
            {
                DocTypeFieldName = entityContext.Model.EntitySchema.ClassSchemata("/Document/").FirstOrDefault().FieldSchemata().FirstOrDefault(x => x.IsSubClassField).FieldName.LocalFieldName;
            }
        }

        /// <summary>
        /// Disposes the context before the model it came from and nulls both fields, so the next
        /// InitSession builds a new connection. Each field is checked for null, so a second call
        /// does nothing.
        /// </summary>
        public void CloseSession()
        {
            PrintDebugInformation("draderex.DMS.ProFx.CloseSession");
            if (entityContext != null)
            {
                entityContext.Dispose();
                entityContext = null;
            }
            if (metaModel != null)
            {
                metaModel.Dispose();
                metaModel = null;
            }
        }

        /// <summary>
        /// Returns all existing document types.
        /// </summary>
        /// <returns>document types</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public DocumentTypes GetDocumentTypes()
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetDocumentTypes() Start");
            DocumentTypes retVal = new DocumentTypes();
            // Both hide lists are split on ';', with empty entries dropped and each name trimmed.
            // For example " Drawing ; ;Letter" becomes ["Drawing", "Letter"].
            var tmpDocTypeHide = (from k in docTypeHide.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) select k.Trim()).ToArray();
            var tmpDocTypeHideUser = (from k in docTypeHideUser.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) select k.Trim()).ToArray();
            InitSession();
            // Covers every class derived directly or indirectly from /Document/. The schema list
            // is materialized before the loop.
            foreach (var d in (from d in entityContext.Model.EntitySchema.ClassSchemata("/Document/", SchemaSearchScope.DirectOrIndirectDerived) select d).ToList())
            {
                // Replace collapses "//" into "/", which reverses the doubling that
                // GetFullQualifiedDocumentType applies. The hide lists are matched against this
                // readable path.
                string keyAsLocalName = d.ClassName.ClassPath.LocalClassName.ToString().Replace("//", "/");
                PrintDebugInformation("draderex.DMS.ProFx.GetDocumentTypes()" + keyAsLocalName);
                if (!tmpDocTypeHide.Contains(keyAsLocalName) && !tmpDocTypeHideUser.Contains(keyAsLocalName))
                {
                    // The system class name is the key and the readable path is the value.
                    // StoreDocument and StoreDocumentIntegratedClient look up docTypeId among
                    // these keys.
                    retVal.Add(d.SysClassName.LocalClassName.ToString(), keyAsLocalName);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Passes an empty link state, which selects the version found directly by guid.
        /// </summary>
        public IDocument GetDocument(ForeignId foreignId)
        {
            return GetDocument(foreignId, "");
        }
        /// <summary>
        /// Returns a document by foreignid and approvalstate.
        /// </summary>
        /// <param name="foreignId">foreignid of the document</param>
        /// <param name="linkState">approvalstate of the document</param>
        /// <returns>The document</returns>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public IDocument GetDocument(ForeignId foreignId, string linkState)
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetDocument(foreignId: " + (string)foreignId + ",linkState: " + linkState + ") Start");
            if (foreignId == null)
            {
                throw new ArgumentOutOfRangeException("foreignId");
            }
            InitSession();
            IDocument doc = null;

            var profileGuid = foreignId.ProfileGuid;
            // Blank text and "F" both take this branch, which returns the first document with this
            // guid across all versions.
            if (string.IsNullOrWhiteSpace(linkState) || linkState == "" || linkState == "F")
            {
                doc = (from d in entityContext.Documents().WithPreferredVersion(PreferredVersionType.All)
                       where d.Guid == profileGuid
                       select d).FirstOrDefault();

            }
            else if (linkState == LinkStateCurrent)
            {
                // Finds the document by guid, then picks from its version history the entry
                // flagged as the latest version.
                doc = (from p in (from p in entityContext.Documents().WithPreferredVersion(PreferredVersionType.All)
                                  where p.Guid == profileGuid
                                  select p).FirstOrDefault().VersionHistory()
                       where p.IsLatestVersion
                       select p).FirstOrDefault();
            }
            else if (linkState == LinkStateApproved)
            {
                // Starts from the version found by guid. That version is returned unchanged when
                // the approval definition is incomplete or when no version in the history matches.
                doc = (from p in entityContext.Documents().WithPreferredVersion(PreferredVersionType.All)
                       where p.Guid == profileGuid
                       select p).FirstOrDefault();
                if (doc != null && !string.IsNullOrEmpty(ApprovalStateField) && !string.IsNullOrEmpty(ApprovalStateValue))
                {
                    // Walks the history in the reverse of the order VersionHistory yields and
                    // stops at the first version whose entry under ApprovalStateField equals
                    // ApprovalStateValue exactly, compared as an ordinal, case-sensitive string.
                    // Each step loads that version's full metadata.
                    foreach (var approvedDoc in (from p in doc.VersionHistory() select p).ToArray().Reverse())
                    {
                        Metadata metadata = GetDocumentMetadata(approvedDoc);
                        if (metadata != null && metadata.ContainsKey(ApprovalStateField) && (metadata[ApprovalStateField] == ApprovalStateValue))
                        {
                            doc = approvedDoc;
                            break;
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("linkState");
            }
            // A guid that is not found, or a current-version lookup that yields nothing, surfaces
            // here as ObjectNotFoundException. Callers therefore never receive null.
            if (doc == null)
            {
                throw new ObjectNotFoundException("document not available (you might not have permissions to access the document or the current document status does not allow access)");
            }
            PrintDebugInformation("draderex.DMS.ProFx.GetDocument() End");
            return doc;
        }
        public ForeignId GetDocumentForeignId(ForeignId foreignId, string linkState)
        {
            string foreignIdValue;
            // Reads the guid field of the selected version under its neutral name. TryGetValue
            // leaves foreignIdValue null when the metadata has no such entry, and that null is
            // passed to ForeignId unchanged.
            GetDocumentMetadata(GetDocument(foreignId, linkState)).TryGetValue(GetNeutralNameGuid(), out foreignIdValue);
            return new ForeignId(foreignIdValue);
        }
        /// <summary>
        /// Returns the complete metadata of a document.
        /// </summary>
        /// <param name="foreignId">foreignid of a document</param>
        /// <param name="linkState">approvalstate of the document</param>
        /// <returns>The metadata</returns>
        public Metadata GetDocumentMetadata(ForeignId foreignId, string linkState)
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetDocumentMetadata(foreignId: " + (string)foreignId + ",linkState: " + linkState + ") Start");
            InitSession();
            var doc = GetDocument(foreignId, linkState);
            PrintDebugInformation("draderex.DMS.ProFx.GetDocumentMetadata() End");
            return GetDocumentMetadata(doc);
        }
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected Metadata GetDocumentMetadata(Procad.ProfileNT.DomainModel.IDocument doc)
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetDocumentMetadata(IDocument doc) Start");
            Metadata metadata = new Metadata();
            metadata.FromDoc(doc);
            PrintDebugInformation("draderex.DMS.ProFx.GetDocumentMetadata(IDocument doc) End");
            return metadata;
        }
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected string GetFullQualifiedDocumentType(string docType)
        {
            if (String.IsNullOrEmpty(docType))
            {
                return "/Document/";
            }
            else
            {
                return "/Document/" + docType.Replace("/", "//") + "/";
            }
        }
        /// <summary>
        /// Stores a file as document. One can specify metadata if one wants directly to set the metadata of the document.
        /// </summary>
        /// <param name="fileName">a file to store in the repository</param>
        /// <param name="metadata">metadata of the document (can be null)</param>
        /// <param name="docTypeId">doctype of the document (see GetDocumentTypes())</param>
        /// <returns>foreignId of the document</returns>
        public ForeignId StoreDocument(string fileName, Metadata metadata, string docTypeId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.StoreDocument(filename: " + fileName + ",docTypeId: " + docTypeId + ") Start");
            InitSession();
            // The type is resolved in order. A docTypeId that is a key of GetDocumentTypes maps to
            // its readable path, and any other non-empty id except "0" is used as given. Only if
            // documentType is still empty is the metadata entry under DocTypeFieldName used. When
            // all of these are empty, the document is created in the root /Document/ class.
            string documentType = null;
            if (!string.IsNullOrEmpty(docTypeId) && (docTypeId != "0"))
            {
                DocumentTypes documentTypeCollection = GetDocumentTypes();
                if (documentTypeCollection.ContainsKey(docTypeId))
                {
                    documentType = documentTypeCollection[docTypeId];
                }
                else
                {
                    documentType = docTypeId;
                }
            }
            if (string.IsNullOrEmpty(documentType))
            {
                if (metadata != null && metadata.ContainsKey(DocTypeFieldName))
                {
                    documentType = metadata[DocTypeFieldName];
                }
            }
            // Creation, metadata and upload run in one unit of work that CommitWork completes.
            entityContext.BeginWork();
            var doc = entityContext.CreateDocument(GetFullQualifiedDocumentType(documentType));
            if (metadata != null)
            {
                metadata.ToDoc(doc, entityContext);
            }
            doc.UploadAttachment(fileName);
            entityContext.CommitWork();
            PrintDebugInformation("draderex.DMS.ProFx.StoreDocument(doc.Guid: " + doc.Guid + ") End");
            // The session closes after each stored document, so the next call on this instance
            // reconnects through InitSession.
            CloseSession();
            return new ForeignId(doc.Guid);
        }
        /// <summary>
        /// Retrieves the document file from the repository to the local client
        /// </summary>
        /// <param name="foreignId"></param>
        /// <param name="linkState">frozen or checked in or approved (default)</param>
        /// <param name="path">local directory where to save the file (temp by default)</param>
        /// <param name="uniqueName">uniquename with guid</param>
        /// <returns>the name of the local file</returns>
        public string RetrieveDocumentFile(ForeignId foreignId, string linkState, string path, bool uniqueName)
        {
            PrintDebugInformation("draderex.DMS.ProFx.RetrieveDocumentFile(foreignId: " + (string)foreignId + ",linkState: " + linkState + ",path: " + path + ",uniqueName: " + uniqueName.ToString() + ") Start");
            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }
            InitSession();
            var doc = GetDocument(foreignId, linkState);
            string localFilename = "";
            // A null or empty path means the system temp directory.
            path = (string.IsNullOrEmpty(path) ? Path.GetTempPath() : path);
            string orgFileName = doc.OrgFileName;
            string guid = doc.Guid.ToString();
            // With uniqueName the guid is appended to the base name, so "plan.pdf" becomes
            // "plan_<guid>.pdf". Otherwise only the file-name part of OrgFileName is kept,
            // dropping any directory.
            if (uniqueName)
            {
                localFilename = Path.Combine(path, Path.GetFileNameWithoutExtension(orgFileName) + "_" + guid + Path.GetExtension(orgFileName));
            }
            else
            {
                localFilename = Path.Combine(path, Path.GetFileName(orgFileName));
            }
            // An existing file at the target is deleted so the download can take its place. If
            // deletion throws, the name moves to "plan(1).pdf", then "plan(2).pdf" and so on,
            // until a name is free or the file under it can be deleted. These numbered names never
            // contain the guid.
            var i = 1;
            while (File.Exists(localFilename))
            {
                try
                {
                    File.Delete(localFilename);
                }
                catch (Exception)
                {
                    localFilename = Path.Combine(path, Path.GetFileNameWithoutExtension(orgFileName) + "(" + i + ")" + Path.GetExtension(orgFileName));
                    i++;
                }
            }
            doc.DownloadAttachment(localFilename);
            PrintDebugInformation("draderex.DMS.ProFx.RetrieveDocumentFile(localFilename: " + localFilename + ") End");
            return localFilename;
        }
        /// <summary>
        /// Searches documents by searchconditions, limited by the searchLimit-configuration
        /// </summary>
        /// <param name="searchConditions">the searchconditions</param>
        /// <param name="allVersions">are all versions of one document found or should the search be limited to the latest version (default)</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public Metadata[] SearchDocuments(SearchConditions searchConditions, bool allVersions)
        {
            PrintDebugInformation("draderex.DMS.ProFx.SearchDocuments(allVersions: " + allVersions.ToString() + ") Start");
            List<Metadata> metadataList = new List<Metadata>();
            string documentType = null;
            SearchCondition searchCondition = null;
            InitSession();
            // The type condition is found under DocTypeFieldName. Its value is rewritten in place
            // in the caller's SearchConditions, so the builder below receives the qualified path.
            if (searchConditions != null && searchConditions.TryGetValue(DocTypeFieldName, out searchCondition))
            {
                documentType = searchCondition.Value;
                // A value whose first character is not "/" is taken as a short type name and
                // qualified. For example, "Drawing" becomes "/Document/Drawing/". A value of one
                // character or less is passed on as it is.
                if (documentType.Length > 1 && documentType.Substring(0, 1) != "/")
                {
                    documentType = GetFullQualifiedDocumentType(documentType);
                    searchCondition.Value = documentType;
                }
            }
            // The requested type narrows the class schemas against which condition fields are
            // resolved. Without a type, the root /Document/ schemas are used.
            List<IClassSchema> classSchemas = entityContext.Model.EntitySchema.ClassSchemata(string.IsNullOrEmpty(documentType) ? "/Document/" : documentType, default(SchemaSearchScope)).ToList();
            var queryTreeBuilder = entityContext.CreateUIQueryTreeBuilder(CultureInfo.InvariantCulture, PreferredVersionType.LatestOrCheckedOut);
            // Restricts results to entities whose primary class is /Document/, whatever conditions
            // are supplied.
            queryTreeBuilder.AddFilterCondition((QName)"/PrimaryClass", ExpressionType.Equal, "/Document/");
            if (searchConditions != null)
            {
                searchConditions.SetSearchConditionsToBuilder(queryTreeBuilder, classSchemas);
            }


            // allVersions chooses between all versions and only the latest version of each
            // document. Paging starts at 0 with searchLimit as the size, and with no conditions an
            // empty sort order is used.
            foreach (IDocument doc in queryTreeBuilder.BuildQueryTree<Procad.ProfileNT.DomainModel.IDocument>().AsQueryable().WithPreferredVersion(allVersions ? PreferredVersionType.All : PreferredVersionType.LatestVersion).WithSortingOrder((searchConditions == null ? new List<ISortingKey>() : searchConditions.GetSortOrder(classSchemas))).WithPagingOption(true, 0, searchLimit))
            {
                metadataList.Add(GetDocumentMetadata(doc));
            }

            PrintDebugInformation("draderex.DMS.ProFx.SearchDocuments() Found Documents: " + metadataList.ToArray().Count().ToString() + " End");
            return metadataList.ToArray();
        }
        /// <summary>
        /// Search Articles by searchconditions and connect with
        /// </summary>
        /// <param name="searchConditions">the searchconditions (when the searchconditions contain a document type, the search on articles loads the related documents)</param>
        /// <param name="allVersions">are all versions of one document found or should the search be limited to the latest version (default)</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public Metadata[] SearchParts(SearchConditions searchConditions, bool allVersions)
        {
            PrintDebugInformation("draderex.DMS.ProFx.SearchDocuments(SearchParts: " + allVersions.ToString() + ") Start");
            List<Metadata> metadataList = new List<Metadata>();
            string documentType = null;
            SearchCondition searchCondition = null;
            InitSession();
            if (searchConditions != null && searchConditions.TryGetValue(DocTypeFieldName, out searchCondition))
            {
                documentType = searchCondition.Value;
                // Uses the same qualification as SearchDocuments. The qualified value is what the
                // child filter below compares against.
                if (documentType.Length > 1 && documentType.Substring(0, 1) != "/")
                {
                    documentType = GetFullQualifiedDocumentType(documentType);
                    searchCondition.Value = documentType;
                }
                // The type condition is removed because the query runs on /Part/ schemas. The type
                // is applied afterwards to each linked document instead. This removal changes the
                // caller's SearchConditions.
                searchConditions.Remove(searchCondition);
            }
            // Conditions are resolved against the /Part/ class schemas, so the field names in
            // searchConditions refer to part fields.
            List<IClassSchema> classSchemas = entityContext.Model.EntitySchema.ClassSchemata("/Part/").ToList();
            var queryTreeBuilder = entityContext.CreateUIQueryTreeBuilder(CultureInfo.InvariantCulture, PreferredVersionType.LatestOrCheckedOut);
            if (searchConditions != null)
            {
                searchConditions.SetSearchConditionsToBuilder(queryTreeBuilder, classSchemas);
            }


            foreach (IPart part in queryTreeBuilder.BuildQueryTree<Procad.ProfileNT.DomainModel.IPart>().AsQueryable().WithPreferredVersion(allVersions ? PreferredVersionType.All : PreferredVersionType.LatestVersion).WithSortingOrder((searchConditions == null ? new List<ISortingKey>() : searchConditions.GetSortOrder(classSchemas))).WithPagingOption(true, 0, searchLimit))
            {
                // Each child of a part is treated as a document. If the cast or a metadata read
                // throws, the empty catch below skips the rest of that child and moves on to the
                // next one.
                foreach (Procad.ProfileNT.DomainModel.IEntityWithStructure childDocument in part.Children())
                {
                    try
                    {
                        IDocument doc = (IDocument)childDocument;
                        Metadata metadata;
                        // With allVersions and more than one version, each version in the history
                        // is tested separately. Otherwise only the child itself is tested.
                        if ((doc.VersionCount > 1) & allVersions)
                        {
                            foreach (Procad.ProfileNT.DomainModel.IDocument docVersion in doc.VersionHistory())
                            {
                                metadata = new Metadata();
                                metadata.FromDoc(docVersion);
                                // && binds tighter than ||, so a version passes when no type was
                                // requested, or when its document type entry exists and qualifies
                                // to the requested path. For example "Drawing" was qualified above
                                // to "/Document/Drawing/" and matches an entry of "Drawing".
                                if (String.IsNullOrEmpty(documentType) || metadata.ContainsKey(GetNeutralNameDocumentType()) && (GetFullQualifiedDocumentType(metadata[GetNeutralNameDocumentType()]) == documentType))
                                {
                                    metadataList.Add(GetDocumentMetadata(docVersion));
                                }
                            }
                        }
                        else
                        {
                            Metadata tmpMetadata = new Metadata();
                            tmpMetadata.FromDoc(doc);
                            if (String.IsNullOrEmpty(documentType) || tmpMetadata.ContainsKey(GetNeutralNameDocumentType()) && (GetFullQualifiedDocumentType(tmpMetadata[GetNeutralNameDocumentType()]) == documentType))
                            {
                                metadataList.Add(GetDocumentMetadata(doc));
                            }

                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            PrintDebugInformation("draderex.DMS.ProFx.SearchParts() Found Documents: " + metadataList.ToArray().Count().ToString() + " End");
            return metadataList.ToArray();
        }
        /// <summary>
        /// sets the metadata of a document.
        /// </summary>
        /// <param name="foreignId">foreignId of the document, approved document can't be changed</param>
        /// <param name="metadata">new metadata to set (unset metadata kept as it is)</param>
        /// <returns>metadata of the document (it wasn't possible to override => look at retval)</returns>
        public Metadata SetDocumentMetadata(ForeignId foreignId, Metadata metadata)
        {
            PrintDebugInformation("draderex.DMS.ProFx.SetDocumentMetadata(foreignId: " + (string)foreignId + ") Start");
            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }
            // retVal stays empty unless the document is updated. After Update it is reloaded from
            // the document, so it shows the values actually stored.
            Metadata retVal = new Metadata();
            InitSession();

            string documentType = null;
            if (metadata != null && metadata.ContainsKey(DocTypeFieldName))
            {
                documentType = GetFullQualifiedDocumentType(metadata[DocTypeFieldName]);
            }
            // Always works on the version found directly by guid, since no link state is passed.
            var doc = GetDocument(foreignId);
            if (doc != null)
            {
                // The type changes only when the metadata names a qualified type that differs from
                // the document's current one.
                if (!string.IsNullOrEmpty(documentType) && doc.DocumentType != (QName)documentType)
                {
                    doc.DocumentType = (QName)documentType;
                }
                if (metadata != null)
                { 
                    metadata.ToDoc(doc, entityContext);
                }
                doc.Update();
                retVal.FromDoc(doc);
            }
            PrintDebugInformation("draderex.DMS.ProFx.SetDocumentMetadata() End");
            return retVal;
        }
        /// <summary>
        /// searches an article by articlenumber und connects them
        /// </summary>
        /// <param name="documentId">foreignid of the document</param>
        /// <param name="articleNumber">articlenumber for searching the article</param>
        /// <returns>foreignid of the article</returns>
        public ForeignId LinkDocumentWithPart(ForeignId documentId, string articleNumber, string neutralNameArticleNumber)
        {
            PrintDebugInformation("draderex.DMS.ProFx.LinkDocumentWithParts(documentId: " + (string)documentId + " articleNumber: " + articleNumber + ") Start");
            InitSession();
            var doc = GetDocument(documentId, "");
            ForeignId retVal = null;

            List<IClassSchema> itemClassSchemas = entityContext.Model.EntitySchema.ClassSchemata("/Part/").ToList();
            // Builds one condition shaped as field, operator, value inside an outer list, for
            // example ["ArticleNo", "=", "4711"], with neutralNameArticleNumber as the field.
            SearchConditions searchConditions = new SearchConditions(new List<object> { new List<object>((from f in new string[] { neutralNameArticleNumber, "=", articleNumber } select f).ToList()) });
            var queryTreeBuilder = entityContext.CreateUIQueryTreeBuilder(CultureInfo.InvariantCulture, PreferredVersionType.LatestOrCheckedOut);
            searchConditions.SetSearchConditionsToBuilder(queryTreeBuilder, itemClassSchemas);
            // Takes the first matching part over all versions. When several parts match, the
            // query's order decides which one comes first.
            IPart artikel = queryTreeBuilder.BuildQueryTree<IPart>().AsQueryable().WithPreferredVersion(PreferredVersionType.All).FirstOrDefault();
            if (artikel != null)
            {

                // The relationship runs from the part to the document, and SaveChanges persists
                // it. Without a matching part nothing is written and null is returned.
                entityContext.CreateRelationship(artikel, doc);
                entityContext.SaveChanges();
                retVal = new ForeignId(artikel.Guid);
            }
            return retVal;
        }
        /// <summary>
        /// Returns the neutralname of the guid field.
        /// </summary>
        /// <returns>the neutralname</returns>
        public string GetNeutralNameGuid()
        {
            // Looks up the title of the document guid field in the INV2 title language. The other
            // GetNeutralName methods do the same for their own fields, and each opens the session
            // first, which is why the constructor can call GetNeutralNameDocumentType.
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameGuid() Start");
            InitSession();
            var neutraleBezeichnung = entityContext.Model.TitleManager.FindTitle(Procad.ProfileNT.DomainModel.QConst.Q_Document_Guid, TitleLanguage.INV2);
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameGuid(neutralName: " + neutraleBezeichnung + ") End");
            return neutraleBezeichnung;
        }
        /// <summary>
        /// Returns the neutralname of the documenttype field.
        /// </summary>
        /// <returns>the neutralname</returns>
        public string GetNeutralNameDocumentType()
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameDocumentType() Start");
            InitSession();

            var neutraleBezeichnung = entityContext.Model.TitleManager.FindTitle(Procad.ProfileNT.DomainModel.QConst.Q_Document_DocumentType, TitleLanguage.INV2);
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameDocumentType(neutralName: " + neutraleBezeichnung + ") End");
            return neutraleBezeichnung;
        }
        /// <summary>
        /// Returns the neutralname of the filename field.
        /// </summary>
        /// <returns>the neutralname</returns>
        public string GetNeutralNameFileName()
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameFileName() Start");
            InitSession();

            // Uses the same lookup as GetNeutralNameGuid, for the original file name field.
            var neutraleBezeichnung = entityContext.Model.TitleManager.FindTitle(Procad.ProfileNT.DomainModel.QConst.Q_Document_OrgFileName, TitleLanguage.INV2);
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameFileName(neutralName: " + neutraleBezeichnung + ") End");
            return neutraleBezeichnung;
        }
        /// <summary>
        /// Returns the neutralname of the extension field.
        /// </summary>
        /// <returns>the neutralname</returns>
        public string GetNeutralNameExtension()
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameExtension() Start");
            InitSession();
            var neutraleBezeichnung = entityContext.Model.TitleManager.FindTitle(Procad.ProfileNT.DomainModel.QConst.Q_Document_FileExt, TitleLanguage.INV2);
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameExtension(neutralName: " + neutraleBezeichnung + ") End");
            return neutraleBezeichnung;
        }
        /// <summary>
        /// Returns the neutralname of the id field.
        /// </summary>
        /// <returns>the neutralname</returns>
        public string GetNeutralNameIDNR()
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameIDNR() Start");
            InitSession();
            var neutraleBezeichnung = entityContext.Model.TitleManager.FindTitle(Procad.ProfileNT.DomainModel.QConst.Q_Document_Id, TitleLanguage.INV2);
            PrintDebugInformation("draderex.DMS.ProFx.GetNeutralNameIDNR(neutralName: " + neutraleBezeichnung + ") End");
            return neutraleBezeichnung;
        }

        /// <summary>
        /// Initializes a new version of a document, that was already stored in the repsoitory, and
        /// allows to replace the prev. attachement by a new one.
        /// </summary>
        /// <param name="foreignId">foreginId of the prev. exisiting document increment in the version</param>
        /// <param name="path">specify the new attachement-file with path</param>
        /// <returns>foreign id from the new document containing the source document increment in the version</returns>
        public ForeignId CreateVersion(ForeignId foreignId, string path)
        {
            PrintDebugInformation("draderex.DMS.ProFx.CreateVersion(foreignId: " + (string)foreignId + ",path: " + path + ") Start");
            InitSession();
            // The new version is created from the version found by guid. It is then loaded again
            // by its own guid, so the upload targets the new version and not the source.
            IDocument newDocumentVersion = GetDocument(foreignId, "").CreateNewVersion();
            ForeignId retVal = new ForeignId(newDocumentVersion.Guid);
            GetDocument(retVal, "").UploadAttachment(path);
            PrintDebugInformation("draderex.DMS.ProFx.CreateVersion() End");
            return retVal;
        }
        /// <summary>
        /// Replaces an existing document attachement, without increment the version
        /// </summary>
        /// <param name="foreignId">the foreginId of the actual document version</param>
        /// <param name="path">the filname, with complete path, from the new file</param>
        public void UploadDocumentAttachement(ForeignId foreignId, string path)
        {
            PrintDebugInformation("draderex.DMS.ProFx.UploadDocumentAttachement(foreignId: " + (string)foreignId + ",path: " + path + ") Start");
            InitSession();
            // Uploads onto the version found by guid, replacing its attachment without creating a
            // new version.
            GetDocument(foreignId, "").UploadAttachment(path);
            PrintDebugInformation("draderex.DMS.ProFx.UploadDocumentAttachement() End");
        }
        /// <summary>
        /// Checks if the documents is already locked by another user, to avoid redundant data.
        /// </summary>
        /// <param name="foreignId">the foreign id of the document, that is to be checked</param>
        /// <returns>true or false</returns>
        public bool IsDocumentLocked(ForeignId foreignId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.IslockedBy(foreignId: " + (string)foreignId + ") Start");
            InitSession();
            return GetDocument(foreignId, "").IsLocked;
        }

        /// <summary>
        /// Marks a document as locked, to indicate, that it is worked on. Other users are not able to locked the same document.
        /// </summary>
        /// <param name="foreignId"></param>
        public void lockDocument(ForeignId foreignId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.lockDocument(foreignId: " + (string)foreignId + ") Start");
            InitSession();
            // Locks the version found directly by guid. unlockDocument removes that lock again.
            GetDocument(foreignId, "").Lock();
            PrintDebugInformation("draderex.DMS.ProFx.lockDocument() End");
        }

        /// <summary>
        /// Remove the lock from the document, so other users are able to locked this document.
        /// </summary>
        /// <param name="foreignId"></param>
        public void unlockDocument(ForeignId foreignId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.unlockDocument(foreignId: " + (string)foreignId + ") Start");
            InitSession();
            GetDocument(foreignId, "").UnLock();
            PrintDebugInformation("draderex.DMS.ProFx.unlockDocument() End");
        }

        /// <summary>
        /// Changeg the status of a document.
        /// </summary>
        /// <param name="foreignId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool ChangeStatus(ForeignId foreignId, string linkstate, string status)
        {
            PrintDebugInformation("draderex.DMS.ProFx.changeStatus(foreignId: " + (string)foreignId + ", linkstate: " + linkstate + ", status: " + status + ") Start");
            InitSession();
            var doc = GetDocument(foreignId, linkstate);
            // status must be a numeric status id as text, such as "20". int.Parse throws
            // FormatException for anything else, before the allowed choices are checked.
            var newStatusID = int.Parse(status);

            // The status change is applied only if the status is among the allowed choices for the
            // linkstate version. The change itself is applied to that same version.
            if (GetStatusChanges(foreignId, linkstate).ContainsKey(status))
            {
                doc.ChangeStatus(newStatusID);
                return true;
            }
            PrintDebugInformation("draderex.DMS.ProFx.changeStatus() End");
            return false;
        }

        /// <summary>
        /// Returns the possible status changes of a document.
        /// </summary>
        /// <param name="foreignId"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetStatusChanges(ForeignId foreignId, string linkstate)
        {
            PrintDebugInformation("draderex.DMS.ProFx.changeStatus(foreignId: " + (string)foreignId + ", linkstate: " + linkstate + ") Start");
            InitSession();
            var doc = GetDocument(foreignId, linkstate);
            Dictionary<string, object> retVal = new Dictionary<string, object>();

            // Each allowed transition's ChildId is matched against the whole status network to
            // find its description. For example ChildId 20 with description "Released" gives key
            // "20" and value "20 - Released". Choices without a network entry are left out.
            // Dictionary.Add throws on a repeated key, so each id must appear once in the network.
            foreach (var statusChanges in doc.StatusChangeChoices())
            {
                string statusDescription = "";
                int statusChildId = statusChanges.ChildId;
                foreach (var statusNetwork in entityContext.StatusNetwork())
                {
                    if (statusChildId == statusNetwork.StatusId)
                    {
                        statusDescription = statusChildId.ToString() + " - " + statusNetwork.Description;
                        retVal.Add(statusChildId.ToString(), statusDescription);
                    }
                }
            }

            PrintDebugInformation("draderex.DMS.ProFx.changeStatus() End");
            return retVal;
        }

        /// <summary>
        /// Get the actual document status.
        /// </summary>
        /// <param name="foreignId">the foreginId of the doc.</param>
        /// <param name="linkstate">the context of the document</param>
        /// <returns>the actual status of the document</returns>
        public string GetStatus(ForeignId foreignId, string linkstate)
        {
            PrintDebugInformation("draderex.DMS.ProFx.getStatus(foreignId: " + (string)foreignId + ", linkstate: " + linkstate + ") Start");
            InitSession();
            var doc = GetDocument(foreignId, linkstate);
            // Matches by description text, not by id: the first network entry whose Description
            // equals doc.Status supplies the id, as in "20 - Released". With no match the result
            // is empty text.
            foreach (var statusNetwork in entityContext.StatusNetwork())
            {
                if (doc.Status == statusNetwork.Description)
                {
                    var statusChildID = statusNetwork.StatusId;
                    return statusChildID.ToString() + " - " + doc.Status;
                }
            }
            PrintDebugInformation("draderex.DMS.ProFx.getStatus() End");
            return "";
        }

        /// <summary>
        /// Checks if the integrated client is installed in Windows
        /// </summary>
        /// <returns>true or false</returns>
        public bool IntegratedClientInstalled()
        {
            PrintDebugInformation("draderex.DMS.ProFx.IntegratedClientInstalled() Start");
            bool installationCheck = true;

            try
            {
                // The client type is referenced only inside that separate method. A missing client
                // assembly therefore surfaces as FileNotFoundException when that method is
                // JIT-compiled at this call, where the catch can see it. Other exceptions
                // propagate.
                DmsClientServicesInstalledTest();
            }
            catch (System.IO.FileNotFoundException)
            {

                installationCheck = false;
            }
            PrintDebugInformation("draderex.DMS.ProFx.IntegratedClientInstalled() End");
            return installationCheck;
        }
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "dmsBatchClient"),
         SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dms")]
        protected void DmsClientServicesInstalledTest()
        {
            Procad.Profile.ClientServices.DmsBatchClient dmsBatchClient = new Procad.Profile.ClientServices.DmsBatchClient();
        }

        /// <summary>
        /// Stores a document with the graphic user interface.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="metadata"></param>
        /// <param name="docTypeId"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public ForeignId StoreDocumentIntegratedClient(string fileName, Metadata metadata, string docTypeId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.StoreDocumentIntegratedClient(filename: " + fileName + ",docTypeId: " + docTypeId + ") Start");
            InitSession();
            // Uses the same type resolution as StoreDocument: a known key first, then the raw id,
            // then the metadata entry.
            string documentType = null;
            if (!string.IsNullOrEmpty(docTypeId) && (docTypeId != "0"))
            {
                DocumentTypes documentTypeCollection = GetDocumentTypes();
                if (documentTypeCollection.ContainsKey(docTypeId))
                {
                    documentType = documentTypeCollection[docTypeId];
                }
                else
                {
                    documentType = docTypeId;
                }
            }
            if (string.IsNullOrEmpty(documentType))
            {
                if (metadata != null && metadata.ContainsKey(DocTypeFieldName))
                {
                    documentType = metadata[DocTypeFieldName];
                }
            }

            //2. Profile-Ablage holen
            var dmsClient = new Procad.Profile.ClientServices.DmsClient();
            var dmsBatchClient = new Procad.Profile.ClientServices.DmsBatchClient();

            // The request names the document type by title and carries an empty ID element. The
            // batch client answers with an XML field template for creating such a document.
            XNamespace ns = "http://www.procad.de/ProfileDocumentTypesSchema.xsd";

            var doc = new XDocument(
                new XElement(ns + "DocumentType",
                              new XElement(ns + "Descriptor", new XElement(ns + "Title", documentType)),
                              new XElement(ns + "ID")
                )
            );
            // Get creation template
            var creationTemplate = dmsBatchClient.GetDocumentCreationTemplate(doc.ToString(), false);

            XElement fieldsXDoc = null;
            XmlNamespaceManager nsmgr = null;
            // The namespace manager is built from the reader's name table, and the pf prefix is
            // registered on it afterwards. Both the manager and fieldsXDoc stay usable after the
            // readers are disposed.
            using (TextReader srf = new StringReader(creationTemplate))
            {
                using (XmlReader reader = XmlReader.Create(srf))
                {
                    fieldsXDoc = XElement.Load(reader);
                    nsmgr = new XmlNamespaceManager(reader.NameTable);
                }
            }
            nsmgr.AddNamespace("pf", @"http://www.procad.de/ProfileFieldsSchema.xsd");
            XNamespace pf = @"http://www.procad.de/ProfileFieldsSchema.xsd";

            if (metadata != null)
            {
                // A document of the target type is created in the context only to serve as the
                // target of ConvertToProfileDates. This method never commits it.
                var dateTargetDoc = entityContext.CreateDocument(GetFullQualifiedDocumentType(documentType));
                metadata.ConvertToProfileDates(dateTargetDoc); //converting dates to roundtrip format
                foreach (var field in metadata)
                {
                    string key = field.Key;
                    string value = field.Value;
                    // Each metadata key is matched against the template's pf:ID elements, and the
                    // first matching field that has a pf:Value child gets the value. Keys with no
                    // field in the template are dropped, so they never reach the client.
                    var element = fieldsXDoc.XPathSelectElements("/pf:Field/pf:ID", nsmgr)
                        .Where(id => id.Value == key)
                        .Select(id => id.Parent.Element(pf + "Value"))
                        .FirstOrDefault(e => e != null);
                    if (element != null)
                    {
                        element.Value = value;
                    }
                }
            }
            string result = null;
            try
            {
                // Shows the client's save dialog, prefilled from the edited template, and returns
                // the new document's guid as text.
                result = dmsClient.SaveDocumentInteractively(fileName, fieldsXDoc.ToString(), false);
            }
            catch (Procad.Profile.ClientServices.DmsException dmsException)
            {
                // A cancellation by the user is swallowed and leaves result null. Every other
                // client error propagates.
                if (dmsException.DmsCode != Procad.Profile.ClientServices.DmsExceptionCode.ExceptionCanceled)
                {
                    throw;
                }
            }
            // An empty result returns null before CloseSession, so the session stays open. Only a
            // successful store closes it.
            if (string.IsNullOrEmpty(result))
            {
                return null;
            }
            PrintDebugInformation("draderex.DMS.ProFx.StoreDocumentIntegratedClient(profileGuid: " + result + ") End");
            CloseSession();
            // new Guid throws FormatException if the client returns text that is not a guid.
            return new ForeignId(new Guid(result));
        }
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void EditDocumentIntegratedClient(ForeignId foreignId, string linkState, string PrfUIDNeutralName)
        {
            PrintDebugInformation("draderex.DMS.ProFx.EditDocumentIntegratedClient(foreignId: " + (string)foreignId + ",linkState: " + linkState + ",PrfUIDNeutralName: " + PrfUIDNeutralName + ") Start");
            InitSession();
            if (foreignId == null)
            {
                throw new ArgumentOutOfRangeException("foreignId");
            }
            IDocument doc = null;
            // Version selection follows GetDocument, except that "F" is not listed here. It
            // therefore reaches the else branch and throws ArgumentOutOfRangeException.
            if (string.IsNullOrWhiteSpace(linkState) || linkState == "")
            {
                doc = (from d in entityContext.Documents().WithPreferredVersion(PreferredVersionType.All)
                       where d.Guid == foreignId.ProfileGuid
                       select d).FirstOrDefault();

            }
            else if (linkState == LinkStateCurrent)
            {
                doc = (from p in (from p in entityContext.Documents().WithPreferredVersion(PreferredVersionType.All)
                                  where p.Guid == foreignId.ProfileGuid
                                  select p).FirstOrDefault().VersionHistory()
                       where p.IsLatestVersion
                       select p).FirstOrDefault();
            }
            else if (linkState == LinkStateApproved)
            {
                doc = (from p in entityContext.Documents().WithPreferredVersion(PreferredVersionType.All)
                       where p.Guid == foreignId.ProfileGuid
                       select p).FirstOrDefault();
                if (doc != null && !string.IsNullOrEmpty(ApprovalStateField) && !string.IsNullOrEmpty(ApprovalStateValue))
                {
                    foreach (var approvedDoc in (from p in doc.VersionHistory() select p).ToArray().Reverse())
                    {
                        Metadata metadata = GetDocumentMetadata(approvedDoc);
                        if (metadata != null && metadata.ContainsKey(ApprovalStateField) && (metadata[ApprovalStateField] == ApprovalStateValue))
                        {
                            doc = approvedDoc;
                            break;
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("linkState");
            }
            if (doc == null)
            {
                throw new ObjectNotFoundException("document not available (you might not have permissions to access the document or the current document status does not allow access)");
            }


            Metadata mdata = GetDocumentMetadata(doc);
            string foreignIdValue = "";
            // The client is addressed by the value stored in the PrfUIDNeutralName field when the
            // metadata has one. Otherwise it uses the guid in "D" format, the 36-character
            // hyphenated form.
            if (mdata.ContainsKey(PrfUIDNeutralName))
            {
                mdata.TryGetValue(PrfUIDNeutralName, out foreignIdValue);
            } else {
                foreignIdValue = foreignId.ProfileGuid.ToString("D");  
            }


            Procad.Profile.ClientServices.DmsClient dmsClient = new Procad.Profile.ClientServices.DmsClient();
            PrintDebugInformation("draderex.DMS.ProFx.EditDocumentIntegratedClient(foreignid: " + foreignIdValue + ") End");
            dmsClient.ShowProfileWithDocument(foreignIdValue);
        }
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ForeignId[] GetSelectedDocumentsIntegratedClient()
        {
            PrintDebugInformation("draderex.DMS.ProFx.GetSelectedDocumentsIntegratedClient()");
            Procad.Profile.ClientServices.DmsClient dmsClient = new Procad.Profile.ClientServices.DmsClient();
            List<ForeignId> retVal = new List<ForeignId>();
            try
            {
                // Each id the user picks is parsed as a guid. The empty catch ends the loop at the
                // first failure, whether from the dialog or from parsing. Ids collected until then
                // are still returned, so a failure gives a shorter or empty array instead of an
                // exception.
                foreach (string id in dmsClient.GetDocumentIDsInteractively())
                {
                    retVal.Add(new ForeignId(new Guid(id)));
                }
            }
            catch (Exception)
            {
            }
            return retVal.ToArray();
        }
        #endregion


        #region private
        /// <summary>
        /// Writes through Trace.TraceInformation only when the static debug flag is set. Where the
        /// text ends up depends on the trace listeners configured for the process.
        /// </summary>
        public static void PrintDebugInformation(string information)
        {
            if (Connector.debug)
            {
                Trace.TraceInformation(information);
            }
        }
        #endregion
    }
}
