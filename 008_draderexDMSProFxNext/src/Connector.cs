using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Procad.Profile.ClientServices;
using Procad.ProfileNT.DataAccess.Client;
using Procad.ProfileNT.DomainModel;

namespace draderex.DMS.ProFx.Next
{
    /// <summary>
    /// Major class to provide connection to DMS.
    /// Needed for the controller in the draderex.DMS framework.
    /// </summary>
#pragma warning disable 0628
    public class Connector {

        #region Constants

        // 2.8 renamed of link state constants to correspond with dotnet
        // "Frozen" was called "released"
        // "Current" was called "working"
        // "Approved" it still the same
        public const string LinkStateFrozen = "";
        public const string LinkStateCurrent = "C";
        public const string LinkStateApproved = "A";

        #endregion

        #region Fields
        
        private IMetaModel metaModel;
        private IEntityContext entityContext;

        #endregion

        #region Properties

        /// <summary>
        /// URL of the DMS Controller.
        /// </summary>
        public System.Uri Url { get; set; }
        /// <summary>
        /// the DMS user name.
        /// </summary> 
        public string UserName { get; set; }
        /// <summary>
        /// the DMS users password.
        /// </summary> 
        public string Password { get; set; }
        /// <summary>
        /// the DMS fieldname for the documentype (for example: "Title").
        /// </summary> 
        public string DocTypeFieldName { get; set; }

        /// <summary>
        /// Sets, if debuginformation is written to the logfile, or not.
        /// </summary> 
        /// <remarks>True if debuginformation should be printed, false otherwise.</remarks>
        public static bool debug { get; set; }

        /// <summary>Approval State Definition</summary>
        /// <remarks>Definition of the state a document needs to have in order to be really approved.
        /// </remarks>
        public string ApprovalStateDefinition
        {
            get
            {
                // When ApprovalStateField is null the getter yields "=" plus the value; with both
                // set it returns only the field part, so a value set as "Status=Released" reads
                // back as "Status" and does not round-trip.
                return ApprovalStateField ?? "=" + ApprovalStateValue;
            }
            set
            {
                // A null definition gives an empty array, which clears both parts. Any text after
                // a second '=' is dropped, so "A=B=C" stores field "A" and value "B".
                string[] parts = value == null ? new string[0] : value.Split('=');
                if (parts.Length >= 1)
                {
                    // A definition with no '=' still sets the field and clears the value. The
                    // approved lookup then skips its version search, because it needs both parts
                    // to be non-empty.
                    ApprovalStateField = parts[0].Trim();
                }
                else
                {
                    ApprovalStateField = null;
                }
                if (parts.Length >= 2)
                {
                    ApprovalStateValue = parts[1].Trim();
                }
                else
                {
                    ApprovalStateValue = null;
                }
            }
        }
        
        /// <summary>Approval State (Field)</summary>
        /// <remarks>Defines the field to look onto for the state a document needs to have in order to be really approved.
        /// </remarks>
        protected string ApprovalStateField { get; set; }


        /// <summary>Approval State (Field)</summary>
        /// <remarks>Defines the value of the approvalStateField to be matched for in order to be really approved.
        /// If no value is given any value is OK, then its only checked for the existence of the field.
        /// </remarks>
        protected string ApprovalStateValue { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that takes the URL or the DMS controller, User- and Passwort for the
        /// DMS user and the fieldname for the DMS documentType (for example: "Title").
        /// </summary>
        public Connector(string url, string userName, string password, 
            string docTypeFieldName, string approvalStateDefinition, bool debug, string konfigParams)
            : this(new System.Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, debug, konfigParams)
        {
        }

        /// <summary>
        /// Constructor that takes the URL or the DMS controller, User- and Passwort for the
        /// DMS user and the fieldname for the DMS documentType (for example: "Title").
        /// </summary>
        public Connector(string url, string userName, string password, 
            string docTypeFieldName, string approvalStateDefinition, bool debug)
            : this(new System.Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, debug, "")
        {
        }
        /// <summary>
        /// Constructor that takes the URL or the DMS controller, User- and Passwort for the
        /// DMS user and the fieldname for the DMS documentType (for example: "Title").
        /// </summary>
        public Connector(string url, string userName, string password, 
            string docTypeFieldName, string approvalStateDefinition)
            : this(new System.Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, false, "")
        {
        }

        /// <summary>
        /// Constructor that takes the URL or the DMS controller, User- and Passwort for the
        /// DMS user and the fieldname for the DMS documentType (for example: "Title").
        /// </summary>
        public Connector(Uri uri, string userName, string password, 
            string docTypeFieldName, string approvalStateDefinition)
            : this(uri, userName, password, docTypeFieldName, approvalStateDefinition, false, "")
        {
        }

        public string docTypeHideUser = "";

        public string docTypeHide = "";

        public int searchLimit = 1000;
        /// <summary>
        /// Constructor that takes the URL or the DMS controller, User- and Passwort for the
        /// DMS user and the fieldname for the DMS documentType (for example: "Title").
        /// </summary>
        public Connector(Uri uri, string userName, string password, 
            string docTypeFieldName, string approvalStateDefinition, bool debug, string konfigParams)
        {
            // The password is masked only when it is non-empty. A null or empty password is logged
            // as it stands.
            PrintDebugInformation("draderex.DMS.ProFx.Next.Connector(uri: " + uri + ", userName: " + userName + ", password: " + (string.IsNullOrEmpty(password) ? password : "***") + 
                        ", docTypeFieldName: " + docTypeFieldName + ", approvalStateDefinition: " + approvalStateDefinition + 
                        ", konfigParams: " + konfigParams + ")");

            Url = uri;
            UserName = userName;
            Password = password;
            // GetNeutralNameDocumentType calls InitSession, so an empty field name makes the
            // constructor open a server session straight away.
            if (string.IsNullOrEmpty(docTypeFieldName))
            {
                DocTypeFieldName = GetNeutralNameDocumentType();
            }
            else
            {
                DocTypeFieldName = docTypeFieldName;
            }
            ApprovalStateDefinition = approvalStateDefinition;

            Connector.debug = debug;

            metaModel = null;
            entityContext = null;

            if (!string.IsNullOrEmpty(konfigParams))
            {
                // Options come in as a flat list split on "@_@", with each key followed by its
                // value, for example "DMS_SEARCH_LIMIT@_@500". A key placed last, with no value
                // after it, makes the index read past the end of the array.
                string[] arrKonfigParams = konfigParams.Split(new[] { "@_@" }, StringSplitOptions.None);
                int iIndex;
               
                // The keys are matched as whole array elements, so "DMS_DOCTYPE_HIDE" never
                // matches the "DMS_DOCTYPE_HIDE_USER" entry.
                if ((iIndex = Array.IndexOf(arrKonfigParams, "DMS_DOCTYPE_HIDE_USER")) >= 0)
                {
                     docTypeHideUser = arrKonfigParams[iIndex + 1];
                }
                
                if ((iIndex = Array.IndexOf(arrKonfigParams, "DMS_DOCTYPE_HIDE")) >= 0)
                {
                    docTypeHide = arrKonfigParams[iIndex + 1];
                }

                if ((iIndex = Array.IndexOf(arrKonfigParams, "DMS_SEARCH_LIMIT")) >= 0)
                {
                    // When the value does not parse, TryParse sets searchLimit to 0 instead of
                    // leaving the default of 1000.
                    Int32.TryParse(arrKonfigParams[iIndex + 1], out searchLimit);
                }
            }
        }

        /// <summary>
        /// Destructor which closes the DMS session.
        /// </summary>
        ~Connector()
        {
            // The finalizer runs on the finalizer thread, so the session is disposed there unless
            // CloseSession was called earlier.
            CloseSession();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize the session with the DMS controller.
        /// </summary>
        public void InitSession()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.InitSession() Start");

            // The context is created only once and reused until CloseSession clears it. Every
            // public method calls this first, so callers need not open a session themselves.
            if (entityContext == null)
            {
                PrintDebugInformation("draderex.DMS.ProFx.Next.InitSession() EntityContext = null");
                // The entry assembly is null when the code is hosted from unmanaged code, so the
                // executing assembly name is used to identify the client instead.
                AssemblyName appInfo = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
                InitialContext initialContext = InitialContextFactory.Create(Url.ToString(), appInfo.ToString());
                metaModel = MetaModelFactory.CreateModel(initialContext);

                // An empty user name switches to auto-login with the current identity, and the
                // password is then ignored.
                entityContext = string.IsNullOrEmpty(UserName) ?
                    metaModel.CreateContextWithAutoLogin() :
                    metaModel.CreateContext(UserName, Password);

            }

            if (string.IsNullOrEmpty(DocTypeFieldName))
            {
                // This fallback takes the first subclass field of the first document schema. It
                // throws if either lookup finds nothing.
                DocTypeFieldName = entityContext.Model.EntitySchema.ClassSchemata((QName)"/Document/").FirstOrDefault().FieldSchemata().FirstOrDefault(x => x.IsSubClassField).FieldName.LocalFieldName;
            }

        }

        /// <summary>
        /// Close the session with the DMS controller.
        /// </summary>
        public void CloseSession()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.CloseSession");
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
        /// Get the list of document types.
        /// </summary>
        /// <returns>Returns a dictionary of document types.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public DocumentTypes GetDocumentTypes()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetDocumentTypes() Start");
            DocumentTypes documentTypes = new DocumentTypes();

            // The names of the two lists are swapped relative to their sources. Both lists are
            // only used to exclude types, so the result is the same.
            string[] docTypeHideUserList = docTypeHide.Split(';').Where(k => k != string.Empty).Select(k => k.Trim()).ToArray();
            string[] docTypeHideList = docTypeHideUser.Split(';').Where(k => k != string.Empty).Select(k => k.Trim()).ToArray();

            InitSession();
            foreach (IClassSchema classSchema in entityContext.Model.EntitySchema.ClassSchemata((QName)"/Document/", SchemaSearchScope.SchemaAndAllSubclasses | SchemaSearchScope.FileOnly).Select(d=>d).ToList())
            {

                // Class paths escape a slash inside a type name as "//". Collapsing it here gives
                // the readable form that the hide lists are compared against.
                string docTypeFull = classSchema.ClassName.ClassPath.LocalClassName.ToString().Replace("//", "/");
                PrintDebugInformation("draderex.DMS.ProFx.GetDocumentTypes()" + docTypeFull);
                if (!docTypeHideList.Contains(docTypeFull) && !docTypeHideUserList.Contains(docTypeFull))
                {
                    // The key is the system class name and the value the display path.
                    // StoreDocument looks docTypeId up by this key.
                    documentTypes.Add(classSchema.SysClassName.LocalClassName.ToString(), docTypeFull);
                }
            }
            return documentTypes;
        }

        /// <summary>
        /// Get the DMS internal document for a specified id.
        /// </summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <returns>The DMS internal document.</returns>
        public IDocument GetDocument(ForeignId foreignId)
        {
            return GetDocument(foreignId, "");
        }

        /// <summary>
        /// Tries to Get the DMS internal document for a specified id and a link state.
        /// </summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="linkState">The state of the document.</param>
        /// <returns>The DMS internal document.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public IDocument GetDocument(ForeignId foreignId, string linkState)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetDocument(foreignId: " + foreignId + ",linkState: " + linkState + ") Start");

            if (foreignId == null)
            {
                throw new ArgumentOutOfRangeException("foreignId");
            }
            InitSession();
            IDocument doc = null;
            Guid profileGuid = foreignId.ProfileGuid;
            // Blank text, LinkStateFrozen (the empty string) and the literal "F" all select the
            // primary version. Any value outside these and the Current and Approved constants
            // throws instead of being treated as frozen.
            if(String.IsNullOrWhiteSpace(linkState) || linkState == LinkStateFrozen || linkState == "F")
            {
                doc = entityContext.Documents().WithPreferredVersion(PreferredVersionType.Primary).FirstOrDefault(d => d.Guid == profileGuid);
            } 
            else if(linkState == LinkStateCurrent)
            {
                // If no primary document matches the guid, FirstOrDefault returns null and the
                // VersionHistory call fails before the not-found check below is reached.
                doc = entityContext.Documents().WithPreferredVersion(PreferredVersionType.Primary).FirstOrDefault( p=> p.Guid == profileGuid).VersionHistory().FirstOrDefault(p => p.IsLatestVersion);
            } 
            else if(linkState == LinkStateApproved)
            {
                doc = entityContext.Documents().WithPreferredVersion(PreferredVersionType.Primary).FirstOrDefault( p=> p.Guid == profileGuid);
                if(doc != null && !string.IsNullOrEmpty(ApprovalStateField) && !string.IsNullOrEmpty(ApprovalStateValue))
                {
                    // The history is reversed so that the newest version holding the approval
                    // value wins. When no version matches, doc keeps the primary version found
                    // above instead of becoming null.
                    foreach(IDocument d in doc.VersionHistory().ToArray().Reverse()) // iterate descending
                    {
                        // Check if the document has the approval state field with the configured value, if so we found the Document version
                        Metadata meta = GetDocumentMetadata(d);
                        // The comparison is an exact, case-sensitive string match against the
                        // trimmed value from ApprovalStateDefinition.
                        if(meta != null && meta.ContainsKey(ApprovalStateField) && meta[ApprovalStateField] == ApprovalStateValue)
                        {
                            doc = d;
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

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetDocument() End");
            return doc;
        }

        /// <summary>
        /// Tries to Get the DMS internal document for a specified id and a link state.
        /// </summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="linkState">The state of the document.</param>
        /// <returns>The DMS internal document.</returns>
        public Metadata GetDocumentMetadata(ForeignId foreignId, string linkState)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetDocumentMetadata(foreignId: " + foreignId + ",linkState: " + linkState + ") Start");

            InitSession();
            IDocument doc = GetDocument(foreignId, linkState);

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetDocumentMetadata() End");
            return GetDocumentMetadata(doc);
        }

        /// <summary>
        /// Tries to Get the DMS internal document for a specified id and a link state.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <returns>The DMS internal document.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected Metadata GetDocumentMetadata( IDocument doc)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetDocumentMetadata(IDocument doc) Start");

            Metadata metaResult = new Metadata();
            metaResult.FromDoc(doc);

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetDocumentMetadata(IDocument doc) End");
            return metaResult;
        }

        /// <summary>
        /// Converts the internal document type name to the internal document type path.
        /// </summary>
        /// <param name="docType">Document type</param>
        /// <returns>The full qualified path of the document type.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected string GetFullQualifiedDocumentType(string docType)
        {
            // This is the reverse of the unescaping in GetDocumentTypes. For example,
            // "Drawing/CAD" becomes "/Document/Drawing//CAD/", and an empty type becomes the root
            // "/Document/".
            return String.IsNullOrEmpty(docType)?
                "/Document/":
                ("/Document/" + docType.Replace("/", "//") + "/");
        }

        /// <summary>
        /// Store a file with metadata into the DMS.
        /// </summary>
        /// <param name="fileName">The path of the file that should be stored in the DMS.</param>
        /// <param name="metadata">The metadata (collection of key-value pairs) to be stored for the document.</param>
        /// <param name="docTypeId">A meaningful name for the document type of the document. Could be localized and as a result language specific.
        /// The Value could be either a registered document type name or a valid qualified document type.
        /// If the value is null or an empty string the metadata part has to contain an entry for the configured
        /// DocTypeFieldName.</param>
        /// <returns>The foreign id of the created document.</returns>
        public ForeignId StoreDocument(string fileName, Metadata metadata, string docTypeId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.StoreDocument(filename: " + fileName + ",docTypeId: " + docTypeId + ") Start");

            InitSession();

            string documentType = null;
            // "0" is treated like an empty type id. An id that is not a known key is passed
            // through as a literal type path.
            if (!string.IsNullOrEmpty(docTypeId) && docTypeId != "0")
            {
                DocumentTypes types = GetDocumentTypes();
                if (types.ContainsKey(docTypeId))
                {
                    documentType = types[docTypeId];
                }
                else
                {
                    documentType = docTypeId;
                }
            }
            
            // The type taken from the metadata is used only when the parameter gave none. An
            // explicit docTypeId therefore overrides the metadata field.
            if(string.IsNullOrEmpty(documentType) && metadata!=null && metadata.ContainsKey(DocTypeFieldName))
            {
                documentType = metadata[DocTypeFieldName];
            }

            // Creating the document, setting its metadata and uploading the file happen in one
            // unit of work. CommitWork is never reached if any of these steps throws.
            entityContext.BeginWork();
            IDocument doc = entityContext.CreateDocument(GetFullQualifiedDocumentType(documentType));
            if(metadata!=null)
            {
                metadata.ToDoc(doc, entityContext);
            }

            doc.UploadAttachment(fileName);
            entityContext.CommitWork();

            PrintDebugInformation("draderex.DMS.ProFx.Next.StoreDocument(doc.Guid: " + doc.Guid + ") End");
            // The session is closed after each store, so the next call opens a fresh one through
            // InitSession.
            CloseSession();
            return new ForeignId(doc.Guid);
        }

        /// <summary>
        /// Retrieve the file of a document from the DMS using the id that wasn given by the StoreDocument method.
        /// </summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="linkState">The state of the document. See the LinkState Constants (LinkStateFrozen, LinkStateCurrent, LinkStateApproved)</param>
        /// <param name="path">The location where the document should be temporarily retrieved.</param>
        /// <param name="uniqueName">A flag if the retrieved document should have a GUID added to the original file name [true] or not [false].
        /// Adding a GUID to the original file name can help if multiple instances of one document are opened
        /// at the same time.</param>
        /// <returns>The path and filename to the local file.</returns>
        public string RetrieveDocumentFile(ForeignId foreignId, string linkState, string path, bool uniqueName)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.RetrieveDocumentFile(foreignId: " + foreignId + ",linkState: " + linkState + ",path: " + path + ",uniqueName: " + uniqueName + ") Start");

            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }

            InitSession();

            IDocument doc = GetDocument(foreignId, linkState);

            string localFilename = "";

            // An empty path falls back to the user's temp folder.
            path = String.IsNullOrEmpty(path) ? Path.GetTempPath() : path;

            string originalFilename = doc.OrgFileName;

            string guid = doc.Guid.ToString("D");

            if (uniqueName)
            {
                localFilename = Path.Combine(path,
                Path.GetFileNameWithoutExtension(originalFilename) +
                "_" + guid + Path.GetExtension(originalFilename));
            } 
            else 
            {
                localFilename = Path.Combine(path, Path.GetFileName(originalFilename));
            }
            
            int i = 1;
            // An existing file is deleted so the download can reuse the name. If the delete fails,
            // for example because the file is locked, names such as "report(1).pdf" and
            // "report(2).pdf" are tried in turn.
            while (File.Exists(localFilename))
            {
                try
                {
                    File.Delete(localFilename);
                }
                catch(Exception)
                {
                    // These fallback names are built from the original file name without the GUID
                    // suffix, even when uniqueName was requested.
                    localFilename = Path.Combine(path,
                        Path.GetFileNameWithoutExtension(originalFilename) + "(" + i + ")" + Path.GetExtension(originalFilename));
                    i++;
                }
            }

            doc.DownloadAttachment(localFilename);

            PrintDebugInformation("draderex.DMS.ProFx.Next.RetrieveDocumentFile(localFilename: " + localFilename + ") End");
            return localFilename;
        }

        /// <summary>
        /// Search for documents in the DMS that match the given search conditions.
        /// </summary>
        /// <param name="searchConditions">A dictionary with metadata to a values that should match.</param>
        /// <returns>An array of metadata with all matching documents (empty if nothing is found).</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public Metadata[] SearchParts(SearchConditions searchConditions, bool allVersions)
        {
            PrintDebugInformation("draderex.DMS.ProFx.SearchDocuments(SearchParts: " + allVersions + ") Start");

            List<Metadata> resultItems = new List<Metadata>();

            String docType = null;
            SearchCondition scDocType = null;

            InitSession();

            if (searchConditions != null && searchConditions.TryGetValue(DocTypeFieldName, out scDocType))
            {
                docType = scDocType.Value;
                // A value whose first character is "/" is taken as already qualified. Any other
                // value longer than one character is qualified here, so a one-character type stays
                // as given.
                if (docType.Length > 1 && docType.Substring(0, 1) != "/")
                {
                    docType = GetFullQualifiedDocumentType(docType);
                    scDocType.Value = docType;
                }
                // The type condition is removed before the part query runs. Type filtering is then
                // applied to each child document after the search.
                searchConditions.Remove(scDocType);
            };
            var classSchemata = entityContext.Model.EntitySchema.ClassSchemata((QName)("/Part/")).ToList();

            IQueryTreeBuilder builder = entityContext.CreateUIQueryTreeBuilder(CultureInfo.InvariantCulture, PreferredVersionType.Search);
            
            if (searchConditions != null)
            {
                 searchConditions.SetSearchConditionsToBuilder(builder, classSchemata);
            }

            // allVersions selects Primary versus Revision versions. At most searchLimit parts are
            // returned, starting from the first page.
            foreach (IPart part in builder.BuildQueryTree<IPart>().AsQueryable().
                WithPreferredVersion(allVersions ? PreferredVersionType.Primary : PreferredVersionType.Revision).
                WithSortingOrder(searchConditions == null ? new List<ISortingKey>() : searchConditions.GetSortOrder(classSchemata))
                .WithPagingOption(true, 0, searchLimit))
            {
                foreach(IEntityWithStructure child in part.Children())
                {
                    try
                    {
                        // A child that is not a document throws on this cast and is skipped by the
                        // catch below, together with any failure to read versions.
                        IDocument doc = (IDocument)child;
                        // If we are supposed to get all versions we need to iterate over all
                        if(doc.VersionCount > 1 && allVersions)
                        {
                            foreach(IDocument d in doc.VersionHistory())
                            {
                                Metadata md = new Metadata();
                                md.FromDoc(d);
                                
                                // just respect found documents if they match the doc type (if configured)
                                if (String.IsNullOrEmpty(docType) || 
                                    ( md.ContainsKey(GetNeutralNameDocumentType()) && 
                                        GetFullQualifiedDocumentType(md[GetNeutralNameDocumentType()]) == docType
                                    )
                                )
                                {
                                    resultItems.Add(GetDocumentMetadata(d));
                                }
                            }
                        }
                        else
                        {
                            Metadata md = new Metadata();
                            md.FromDoc(doc);
                            // just respect found documents if they match the doc type (if configured)
                            if (String.IsNullOrEmpty(docType) || 
                                ( md.ContainsKey(GetNeutralNameDocumentType()) && 
                                    GetFullQualifiedDocumentType(md[GetNeutralNameDocumentType()]) == docType
                                )
                            )
                            {

                                resultItems.Add(GetDocumentMetadata(doc));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // just in case there is not ah version or a problem getting the version problem.
                    }
                }
            }

            PrintDebugInformation("draderex.DMS.ProFx.SearchParts() Found Documents: " + resultItems.ToArray().Count() + " End");
            return resultItems.ToArray();
        }
        

        /// <summary>
        /// Search for documents in the DMS that match the given search conditions.
        /// </summary>
        /// <param name="searchConditions">A dictionary with metadata to a values that should match.</param>
        /// <returns>An array of metadata with all matching documents (empty if nothing is found).</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public Metadata[] SearchDocuments(SearchConditions searchConditions, bool allVersions)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.SearchDocuments(allVersions: " + allVersions + ") Start");

            List<Metadata> resultItems = new List<Metadata>();

            String docType = null;
            SearchCondition scDocType = null;

            InitSession();

            if (searchConditions != null && searchConditions.TryGetValue(DocTypeFieldName, out scDocType))
            {
                docType = scDocType.Value;
                if (docType.Length > 1 && docType.Substring(0, 1) != "/")
                {
                    docType = GetFullQualifiedDocumentType(docType);
                    scDocType.Value = docType;
                }
            };
            // When a type is given, the schema lookup is narrowed to that class and its
            // subclasses. Unlike SearchParts, the type condition stays in the conditions and
            // reaches the query builder.
            var classSchemata = entityContext.Model.EntitySchema.ClassSchemata((QName)(String.IsNullOrEmpty(docType) ? "/Document/" : docType), SchemaSearchScope.SchemaAndAllSubclasses).ToList();
            
            IQueryTreeBuilder builder = entityContext.CreateUIQueryTreeBuilder(CultureInfo.InvariantCulture, PreferredVersionType.Search);

            // don't return Parts
            builder.AddFilterCondition((QName)"/PrimaryClass", ExpressionType.Equal, "/Document/");

                if (searchConditions != null)
            {
                 searchConditions.SetSearchConditionsToBuilder(builder, classSchemata);
            }

            foreach (IDocument doc in ( builder.BuildQueryTree<IDocument>().AsQueryable().
                WithPreferredVersion(allVersions? PreferredVersionType.Primary : PreferredVersionType.Revision).
                WithSortingOrder(searchConditions == null ? new List<ISortingKey>() : searchConditions.GetSortOrder(classSchemata))
                .WithPagingOption(true, 0, searchLimit)))
                           resultItems.Add(GetDocumentMetadata(doc));

            PrintDebugInformation("draderex.DMS.ProFx.Next.SearchDocuments() Found Documents: " + resultItems.ToArray().Count() + " End");
            
            return resultItems.ToArray();
        }

        /// <summary>
        /// Set metadata of a document in the DMS using the foreign id that wasn given by the StoreDocument method.
        /// </summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="metadata">A metadata with key-value pairs.</param>
        /// <returns>A metadata with all the document's key-value pairs.</returns>
        public Metadata SetDocumentMetadata(ForeignId foreignId, Metadata metadata)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.SetDocumentMetadata(foreignId: " + foreignId + ") Start");

            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }

            Metadata result = new Metadata();
            InitSession();

            String documentType = null;

            if (metadata != null && metadata.ContainsKey(DocTypeFieldName))
            {
                documentType = GetFullQualifiedDocumentType(metadata[DocTypeFieldName]);
            }
            
            IDocument doc = GetDocument(foreignId);
            if (doc != null)
            {
                // just handle DocType if its specified
                if (!String.IsNullOrEmpty(documentType))
                {
                    // The document type is changed only when the qualified type differs, which
                    // avoids a needless type change on the server.
                    if (doc.DocumentType != (QName)documentType)
                    {
                        doc.DocumentType = (QName)documentType;
                    }
                }

                if (metadata != null)
                {
                    metadata.ToDoc(doc, entityContext);
                }
                // copy to result
                doc.Update();
                result.FromDoc(doc);
            }
            
            PrintDebugInformation("draderex.DMS.ProFx.Next.SetDocumentMetadata() End");
            return result;
        }


        /// <summary>
        /// Create a new document version based on an existing document in the DMS.
        /// </summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="path">The path, where the new document version is retrieved from.</param>
        /// <returns>The id of the new document version.</returns>
        public ForeignId CreateVersion(ForeignId foreignId, string path)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.CreateVersion(foreignId: " + foreignId + ",path: " + path + ") Start");

            InitSession();

            // The new version is uploaded by looking it up again through its guid. GetDocument
            // with no link state returns the primary version for that guid.
            IDocument doc = GetDocument(foreignId).CreateNewVersion();

            GetDocument(new ForeignId(doc.Guid)).UploadAttachment(path);

            PrintDebugInformation("draderex.DMS.ProFx.Next.CreateVersion() End");
            return new ForeignId(doc.Guid);
        }

        /// <summary>
        /// Shows, if a document is locked by a user, or not.
        /// </summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <returns>A flag, if the document is locked [true] or not [false].</returns>
        public bool IsDocumentLocked(ForeignId foreignId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.IslockedBy(foreignId: " + foreignId + ") Start");

            InitSession();

            return GetDocument(foreignId).IsLocked;
        }

        /// <summary>Lock a document for a user.</summary>
        /// <param name="foreignId">The foreign id assoiciated with the document.</param>
        public void lockDocument(ForeignId foreignId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.lockDocument(foreignId: " + foreignId + ") Start");

            InitSession();

            GetDocument(foreignId).Lock();

            PrintDebugInformation("draderex.DMS.ProFx.Next.lockDocument() End");
        }

        /// <summary>Unlock a document for a user.</summary>
        /// <param name="foreignId">The foreign id assoiciated with the document.</param>
        public void unlockDocument(ForeignId foreignId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.unlockDocument(foreignId: " + foreignId + ") Start");
            InitSession();

            GetDocument(foreignId).UnLock();

            PrintDebugInformation("draderex.DMS.ProFx.Next.unlockDocument() End");
        }

        /// <summary>
        /// Gets the neutral name of the guid
        ///  </summary>
        /// <returns>the neutral name</returns>
        public string GetNeutralNameGuid()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameGuid() Start");

            InitSession();
            string neutralName = entityContext.Model.TitleManager.FindTitle(QConst.Q_Document_Guid, TitleLanguage.SlashPlusFieldName);

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameGuid(neutralName: " + neutralName + ") End");
            return neutralName;
        }

        /// <summary>
        /// Gets the neutral name of the Document's type
        ///  </summary>
        /// <returns>the neutral name</returns>
        public string GetNeutralNameDocumentType()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameDocumentType() Start");

            InitSession();
            string neutralName = entityContext.Model.TitleManager.FindTitle(QConst.Q_Document_DocumentType, TitleLanguage.SlashPlusFieldName);

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameDocumentType(neutralName: " + neutralName + ") End");
            return neutralName;
        }

        /// <summary>
        /// Gets the neutral name of the original filename
        ///  </summary>
        /// <returns>the neutral name</returns>
        public string GetNeutralNameFileName()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameFileName() Start");

            InitSession();
            string neutralName = entityContext.Model.TitleManager.FindTitle(QConst.Q_Document_OrgFileName, TitleLanguage.SlashPlusFieldName);

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameFileName(neutralName: " + neutralName + ") End");
            return neutralName;
        }

        /// <summary>
        /// Gets the neutral name of the fileextension
        ///  </summary>
        /// <returns>the neutral name</returns>
        public string GetNeutralNameExtension()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameExtension() Start");

            InitSession();
            string neutralName = entityContext.Model.TitleManager.FindTitle(QConst.Q_Document_FileExt, TitleLanguage.SlashPlusFieldName);

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameExtension(neutralName: " + neutralName + ") End");
            return neutralName;
        }

        /// <summary>
        /// Gets the neutral name of the document id
        ///  </summary>
        /// <returns>the neutral name</returns>
        public string GetNeutralNameIDNR()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameIDNR() Start");

            InitSession();
            string neutralName = entityContext.Model.TitleManager.FindTitle(QConst.Q_Document_Id, TitleLanguage.SlashPlusFieldName);

            PrintDebugInformation("draderex.DMS.ProFx.Next.GetNeutralNameIDNR(neutralName: " + neutralName + ") End");
            return neutralName;
        }

        /// <summary>Link a document with parts using the document  and the article number.</summary>
        /// <param name="documentId">The foreign id assoiciated with the document.</param>
        /// <param name="articleNumber">Article number to which to link the document.</param>
        /// <param name="neutralNameArticleNumber">Neutral name of the article number field.</param>
        /// <returns>ForeignId generated successfully , otherwise null</returns>
        public ForeignId LinkDocumentWithPart(ForeignId documentId, string articleNumber, string neutralNameArticleNumber)
        {
            PrintDebugInformation("draderex.DMS.ProFx.LinkDocumentWithParts(documentId: " + documentId + " articleNumber: " + articleNumber + ") Start");

            InitSession();

            IDocument document = GetDocument(documentId);
            ForeignId foreignId = null;

            var classSchemata = entityContext.Model.EntitySchema.ClassSchemata((QName)"/Part/").ToList();

            String[] parameter = new String[]{
                neutralNameArticleNumber, "=", articleNumber
            };

            SearchConditions searchConditions = new SearchConditions(new List<Object> (){
                new List<Object>(parameter.ToList())
            });

            IQueryTreeBuilder builder = entityContext.CreateUIQueryTreeBuilder(CultureInfo.InvariantCulture, PreferredVersionType.Search);

            searchConditions.SetSearchConditionsToBuilder(builder, classSchemata);

            IPart part = builder.BuildQueryTree<IPart>().AsQueryable().
                WithPreferredVersion(PreferredVersionType.Primary).FirstOrDefault();

            if (part != null)
            {
                entityContext.CreateRelationship(part, document);
                entityContext.SaveChanges();

                foreignId = new ForeignId(part.Guid);
            }

            return foreignId;
        }

        /// <summary>Change the status of the document</summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="linkstate">The state that document has at the given moment.</param>
        /// <param name="status">The new status of the document.</param>
        /// <returns> TRUE if the status of the document was succesfully changed.</returns>
        public bool ChangeStatus(ForeignId foreignId, string linkstate, string status)
        {
            PrintDebugInformation("draderex.DMS.ProFx.changeStatus(foreignId: " + foreignId + ", linkstate: " + linkstate + ", status: " + status + ") Start");

            InitSession();

            IDocument document = GetDocument(foreignId, linkstate);
            // The status is parsed before the allowed choices are checked, so a non-numeric status
            // throws FormatException instead of returning false.
            int statusId = int.Parse(status);

            // Choices are checked for the given link state, and the change is applied to the
            // same version of the document.
            if (GetStatusChanges(foreignId, linkstate).ContainsKey(status))
            {
                document.ChangeStatus(statusId);
                return true;
            }

            PrintDebugInformation("draderex.DMS.ProFx.changeStatus() End");
        
            return false;
        }

        /// <summary>returns all posible status the document can have</summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="linkstate">The state of document at the given moment.</param>
        /// <returns>Dictionary of status name and status id-s with the posible status of the document</returns>
        public Dictionary<string, object> GetStatusChanges(ForeignId foreignId, string linkstate)
        {
            PrintDebugInformation("draderex.DMS.ProFx.changeStatus(foreignId: " + foreignId + ", linkstate: " + linkstate + ") Start");

            InitSession();

            Dictionary<string, object> statusDictionary = new Dictionary<string, object>();

            IDocument document = GetDocument(foreignId, linkstate);

            foreach (IStatusChange status in document.StatusChangeChoices())
            {
                string codeStatus = "";

                int idStatus = status.ChildId;

                // For each allowed change the whole status network is scanned. If two network
                // entries share an id, Add throws on the duplicate key.
                foreach (IStatus s in entityContext.StatusNetwork())
                {
                    if (idStatus == s.StatusId)
                    {
                        codeStatus = idStatus + " - " + s.Description;
                        statusDictionary.Add(idStatus.ToString(), codeStatus);
                    }
                }
            }
            PrintDebugInformation("draderex.DMS.ProFx.changeStatus() End");

            return statusDictionary;
        }

        /// <summary>returns the document status</summary>
        /// <param name="foreignId">The document id that is used in the external system.</param>
        /// <param name="linkstate">The state of document at the given moment.</param>
        /// <returns>returns the status name</returns>
        public string GetStatus(ForeignId foreignId, string linkstate)
        {
            PrintDebugInformation("draderex.DMS.ProFx.getStatus(foreignId: " + foreignId + ", linkstate: " + linkstate + ") Start");

            InitSession();

            IDocument document = GetDocument(foreignId, linkstate);


            foreach (IStatus status in entityContext.StatusNetwork())
            {
                // Statuses are matched by their description text, not by id. When nothing matches,
                // an empty string is returned.
                if (document.Status == status.Description)
                {
                    int statusId = status.StatusId;

                    return statusId + " - " + document.Status;
                }
            }

            PrintDebugInformation("draderex.DMS.ProFx.getStatus() End");
            return "";

        }

    #region IC

        public bool IntegratedClientInstalled()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.IntegratedClientInstalled() Start");
            bool result = true;
            try
            {
                // The catch covers only FileNotFoundException, which is what a missing client
                // assembly raises when this method is compiled. Other load errors propagate to the
                // caller.
                DmsClientServicesInstalledTest();
            }
            catch(System.IO.FileNotFoundException)
            {
                result = false;
            }
            PrintDebugInformation("draderex.DMS.ProFx.Next.IntegratedClientInstalled() End");
            return result;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "dmsBatchClient")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Dms")]
        protected void DmsClientServicesInstalledTest()
        {
            // just needed to excitrate DmsClientService.dll
            DmsBatchClient dmsBatchClient = new DmsBatchClient();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public ForeignId StoreDocumentIntegratedClient(string fileName, Metadata metadata, string docTypeId)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.StoreDocumentIntegratedClient(filename: " + fileName + ",docTypeId: " + docTypeId + ") Start");
            
            InitSession();

            string documentType = null;
            if (!string.IsNullOrEmpty(docTypeId) && docTypeId != "0")
            {
                DocumentTypes types = GetDocumentTypes();
                if (types.ContainsKey(docTypeId))
                {
                    documentType = types[docTypeId];
                }
                else
                {
                    documentType = docTypeId;
                }
            }
            
            if(string.IsNullOrEmpty(documentType) && metadata!=null && metadata.ContainsKey(DocTypeFieldName))
            {
                documentType = metadata[DocTypeFieldName];
            }

            DmsClient saveDoc = new DmsClient();
            DmsBatchClient genericClient = new DmsBatchClient();

            // convert document type to XML
            XNamespace ns = "http://www.procad.de/ProfileDocumentTypesSchema.xsd";
            XDocument documentTypeXML = new XDocument(
                new XElement(ns + "DocumentType",
                    new XElement(ns + "Descriptor",
                        new XElement(ns + "Title", documentType)),
                    new XElement(ns + "ID")));
            
            // The template is requested for the type title placed in the XML above, with the ID
            // element left empty.
            String fieldTemplateXML = genericClient.GetDocumentCreationTemplate(documentTypeXML.ToString(), false);

            // Construct field data in XML format.
            XElement parameterFieldsXML = null;
            XmlNamespaceManager pfNS = null;

            using (TextReader treader = new StringReader(fieldTemplateXML))
            {
                using (XmlReader xreader = XmlReader.Create(treader))
                {
                    parameterFieldsXML = XElement.Load(xreader);
                    // The manager is built from the reader's name table while the reader is still
                    // open. It is needed for the "pf" prefix in the XPath query below.
                    pfNS = new XmlNamespaceManager(xreader.NameTable);
                    pfNS.AddNamespace("pf", "http://www.procad.de/ProfileFieldsSchema.xsd");
                }
            }
            // update values from metadata
            if (metadata != null)
            {
                // This document is created only so that metadata dates can be converted to the
                // server format. It is never committed.
                IDocument d = entityContext.CreateDocument(GetFullQualifiedDocumentType(documentType));
                metadata.ConvertToProfileDates(d);
                foreach(KeyValuePair<string,string> kv in metadata)
                {
                    string key = kv.Key;
                    string value = kv.Value;

                    // Keys are inserted directly into the XPath literal, so a key containing an
                    // apostrophe breaks the expression. Keys with no matching field are skipped.
                    XElement fieldXML = parameterFieldsXML.XPathSelectElement("/pf:Field/pf:ID[text()='"+key+"']/../pf:Value", pfNS);
                    if(fieldXML != null)
                    {
                        fieldXML.Value = value;
                    }
                }
            }
            
            string guid = null;
            try
            {
                // Use profileFieldsXML to save a new document interactively.
                guid = saveDoc.SaveDocumentInteractively(fileName, parameterFieldsXML.ToString(),false);
            }
            catch(DmsException dmse)
            {
                // A user cancel leaves guid null and makes the method return null. All other
                // client errors are rethrown.
                if(dmse.DmsCode != DmsExceptionCode.SaveUserCanceled)
                {
                    throw;
                }
            }

            // Returning early on cancel leaves the session open, unlike the success path below.
            if (String.IsNullOrEmpty(guid))
            {
                return null;
            }
        
            PrintDebugInformation("draderex.DMS.ProFx.Next.StoreDocumentIntegratedClient(profileGuid: " + guid + ") End");
            CloseSession();
            
            return  new ForeignId(new Guid(guid));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void EditDocumentIntegratedClient(ForeignId foreignId, string linkState, string PrfUIDNeutralName)
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.EditDocumentIntegratedClient(foreignId: " + foreignId + ",linkState: " + linkState + ",PrfUIDNeutralName: " + PrfUIDNeutralName+ ") Start");

            InitSession();

            if (foreignId == null)
            {
                throw new ArgumentOutOfRangeException("foreignId");
            }

            IDocument doc = null;
            Guid profileGuid = foreignId.ProfileGuid;
            // Unlike GetDocument, "F" is not accepted here and throws as an unknown link state.
            if (String.IsNullOrWhiteSpace(linkState) || linkState == LinkStateFrozen)
            {
                doc = entityContext.Documents().WithPreferredVersion(PreferredVersionType.Primary)
                    .FirstOrDefault(d => d.Guid == profileGuid);
            }
            else if (linkState == LinkStateCurrent)
            {
                doc = entityContext.Documents().WithPreferredVersion(PreferredVersionType.Primary)
                    .FirstOrDefault(p => p.Guid == profileGuid).VersionHistory()
                    .FirstOrDefault(p => p.IsLatestVersion);
            }
            else if (linkState == LinkStateApproved)
            {
                doc = entityContext.Documents().WithPreferredVersion(PreferredVersionType.Primary)
                    .FirstOrDefault(p => p.Guid == profileGuid);
                if (doc != null && !string.IsNullOrEmpty(ApprovalStateField) && !string.IsNullOrEmpty(ApprovalStateValue))
                {
                    foreach (IDocument d in doc.VersionHistory().ToArray().Reverse()) // iterate descending
                    {
                        // Check if the document has the approval state field with the configured value, if so we found the Document version
                        Metadata meta = GetDocumentMetadata(d);
                        if (meta != null && meta.ContainsKey(ApprovalStateField) && meta[ApprovalStateField] == ApprovalStateValue)
                        {
                            doc = d;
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

            Metadata fields = GetDocumentMetadata(doc);
            string foreignid = "";
            // The client is opened with the value of the PrfUIDNeutralName field when the document
            // has one, and with the guid otherwise.
            if (fields.ContainsKey(PrfUIDNeutralName))
                fields.TryGetValue(PrfUIDNeutralName, out foreignid);
            else
                foreignid = foreignId.ProfileGuid.ToString("D");

            DmsClient clientOpenDocument = new DmsClient();

            PrintDebugInformation("draderex.DMS.ProFx.Next.EditDocumentIntegratedClient(foreignid: " + foreignid + ") End");
            clientOpenDocument.ShowProfileWithDocument(foreignid);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ForeignId[] GetSelectedDocumentsIntegratedClient()
        {
            PrintDebugInformation("draderex.DMS.ProFx.Next.GetSelectedDocumentsIntegratedClient()" );

            DmsClient client = new DmsClient();

            List<ForeignId> returnIdSet = new List<ForeignId>();

            // Any failure, including a malformed guid, discards the rest of the selection and
            // returns only the ids collected so far.
            try
            {
                foreach(string guid in client.GetDocumentIDsInteractively())
                {
                    returnIdSet.Add(new ForeignId( new Guid( guid)));
                }
            
            } catch (Exception)
            {
            }

            return returnIdSet.ToArray();
        }
    #endregion

        /// <summary>
        /// Writes debug information to the logfile.
        /// </summary>
        /// <param name="information">The string to write to the logfile.</param>
        public static void PrintDebugInformation(string information)
        {
            if (debug)
            {
                // Output goes to the configured trace listeners and only when the static debug
                // flag is set. That flag is shared by all instances, and the last constructor to
                // run sets it.
                System.Diagnostics.Trace.TraceInformation( information);
            }
        }

        #endregion
    }
#pragma warning restore 0628
}
