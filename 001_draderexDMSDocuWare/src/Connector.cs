using DocuWare.Platform.ServerClient;
using DocuWare.Services.Http;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;

namespace draderex.DMS.DocuWare
{
    /// <summary>
    /// Connection access to a DocuWare server and a file cabinet.
    /// </summary>
    public class Connector
    {
        #region Fields

        private ServiceConnection docuwareConnection;
        private List<FileCabinet> fileCabinetsCache;

        /// <summary>
        /// Link state: the document version as it was when the document was stored.
        /// </summary>
        public const string LinkStateFrozen = "";

        /// <summary>
        /// Link state: the current document version.
        /// </summary>
        public const string LinkStateCurrent = "C";

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="url">DocuWare REST Api URL.</param>
        /// <param name="userName">DocuWare user name.</param>
        /// <param name="password">DocuWare user's password.</param>
        /// <param name="organization">DocuWare organization.</param>
        /// <param name="documentTypeField">DocuWare field name of type string. This field unambiguously specifies the document type.</param>
        public Connector(string url, string userName, string password, string organization, string documentTypeField)
            : this(new Uri(url), userName, password, organization, documentTypeField)
        { }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="uri">DocuWare REST Api endpoint Uri.</param>
        /// <param name="userName">DocuWare user name.</param>
        /// <param name="password">DocuWare user's password.</param>
        /// <param name="organization">DocuWare organization.</param>
        /// <param name="documentTypeField">DocuWare field name of type string. This field unambiguously specifies the document type.</param>
        public Connector(Uri uri, string userName, string password, string organization, string documentTypeField)
        {
            Url = uri;
            // Empty strings are normalized to null, so later checks only need to treat null as
            // "not set".
            UserName = string.IsNullOrEmpty(userName) ? null : userName;
            Password = string.IsNullOrEmpty(password) ? null : password;
            Organization = string.IsNullOrEmpty(organization) ? null : organization;
            DocumentTypeField = string.IsNullOrEmpty(documentTypeField) ? null : documentTypeField;
        }

        /// <summary>
        /// The finalizer disconnects any connection left open. Its call runs on the finalizer
        /// thread.
        /// </summary>
        ~Connector()
        {
            CloseSession();
        }

        #endregion /  Constructor

        #region Attributes

        /// <summary>
        /// DocuWare REST Api URL.
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// DocuWare user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// DocuWare user's password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// DocuWare organization name.
        /// </summary>
        public string Organization { get; set; }

        /// <summary>
        /// DocuWare field name of type string. This field unambiguously specifies the document type.
        /// </summary>
        public string DocumentTypeField { get; set; }

        #endregion /  Attributes

        #region Session

        /// <summary>
        /// Open a DocuWare session.
        /// </summary>
        protected void InitSession()
        {
            // The connection is created lazily, only once, and reused until CloseSession resets
            // it.
            if (docuwareConnection == null)
            {
                if (string.IsNullOrEmpty(UserName))
                {
                    // An empty user name selects Windows authentication with the process
                    // credentials; the password is then ignored.
                    docuwareConnection = ServiceConnection.CreateWithWindowsAuthentication(Url, CredentialCache.DefaultCredentials, Organization);
                }
                else
                {
                    docuwareConnection = ServiceConnection.Create(Url, UserName, Password, Organization);
                }
            }
        }

        /// <summary>
        /// Close an open connection to the DocuWare client. Closing is not necessary if programmatically created connections are discarded.
        /// </summary>
        public void CloseSession()
        {
            if (docuwareConnection != null)
            {
                docuwareConnection.Disconnect();
                docuwareConnection = null;
            }
        }

        #endregion // Session

        #region FileCabinets

        /// <summary>
        /// Request a dictionary of all file cabinets that are accessible with the given user credentials.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public FileCabinetDictionary GetFileCabinetDictionary(bool withBaskets)
        {
            var fileCabinets = GetFileCabinets(withBaskets);
            var fileCabinetDictionary = fileCabinets.ToDictionary(d => d.Id, d => d.Name);

            return new FileCabinetDictionary(fileCabinetDictionary);
        }

        /// <summary>
        /// Request a list of all file cabinets that are accessible with the given user credentials.
        /// </summary>
        public IList<FileCabinet> GetFileCabinets(bool withBaskets)
        {
            // The cabinet list is cached for the lifetime of the instance and is not cleared by
            // CloseSession, so cabinets added later are not seen. Only the first organization of
            // the connection is used.
            if (fileCabinetsCache == null)
            {
                InitSession();
                Organization organization = docuwareConnection.Organizations[0];
                var fileCabinets = organization.GetFileCabinetsFromFilecabinetsRelation();
                fileCabinetsCache = fileCabinets.FileCabinet;
            }

            var filteredFileCabinets = fileCabinetsCache;
            if (filteredFileCabinets != null && withBaskets == false)
                filteredFileCabinets = new List<FileCabinet>(
                    fileCabinetsCache.Where(fc => !fc.IsBasket).Select(fc => fc)
                    );

            return filteredFileCabinets;
        }

        /// <summary>
        /// Returns the file cabinets with the given <paramref name="fileCabinetId"/> if it exists.
        /// <para>
        /// Throws an exception if it does not exist.
        /// </para>
        /// </summary>
        /// <param name="fileCabinetId"></param>
        /// <returns></returns>
        public FileCabinet GetFileCabinet(string fileCabinetId)
        {
            // An empty or unknown id makes this method throw; it never returns null.
            if (string.IsNullOrEmpty(fileCabinetId)) { throw new ArgumentNullException(nameof(fileCabinetId)); }

            return GetFileCabinets(true)
                .Where(fc => fc.Id == fileCabinetId).First();
        }

        /// <summary>
        /// Returns the file cabinets with the given <paramref name="fileCabinetName"/> if it exists.
        /// <para>
        /// Throws an exception if it does not exist.
        /// </para>
        /// </summary>
        /// <param name="fileCabinetName"></param>
        /// <returns></returns>
        public FileCabinet GetFileCabinetByName(string fileCabinetName)
        {
            if (string.IsNullOrEmpty(fileCabinetName)) { throw new ArgumentNullException(nameof(fileCabinetName)); }
            return GetFileCabinets(true)
                .Where(fc => fc.Name == fileCabinetName).First();
        }

        #endregion // FileCabinets

        #region Versions

        /// <summary>
        /// Returns a list of document versions for the given document.
        /// </summary>
        /// <param name="document">The document for which to list available versions.</param>
        public IList<Document> GetDocumentVersions(Document document)
        {
            // By default, at most 255 versions are listed.
            return GetDocumentVersions(document, 255);
        }

        /// <summary>
        /// Returns a list of document versions for the given document.
        /// </summary>
        /// <param name="document">The document for which to list available versions.</param>
        /// <param name="maxCount">The maximum number of document versions to return.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public IList<Document> GetDocumentVersions(Document document, int maxCount)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));

            // Create a list and fill it with ...
            List<Document> documentList = new List<Document>();

            // A query object that defines the maximum number of result items to return.
            ResultListQuery resultListQuery = new ResultListQuery();
            resultListQuery.Count = maxCount;

            // If the selected document is virtual and is the last always valid version,
            // we need to retrieve one of the available real versions that has actual document format
            // meta data (document id, file cabinet id).
            if (document.Id < 0)
            {
                // The latest version link may be absent on a partially loaded document, so it is
                // reloaded from its self relation first.
                if (string.IsNullOrEmpty(document.LatestVersionRelationLink))
                {
                    document = document.GetDocumentFromSelfRelation();
                }
                document = document.GetDocumentFromLatestVersionRelation();
            }

            // This step is necessary to prevent a System.NullReferenceException.
            if (string.IsNullOrEmpty(document.VersionHistoryRelationLink))
            {
                document = document.GetDocumentFromSelfRelation();
            }

            // Populate the list with version documents of the given document.
            foreach (Document d in document.PostToVersionHistoryRelationForDocumentsQueryResult(resultListQuery).Items)
            {
                // Each result item is reloaded through its self relation so that its full fields
                // and links are available to callers.
                documentList.Add(d.GetDocumentFromSelfRelation());
            }

            return documentList;
        }

        #endregion // Versions

        #region Documents

        /// <summary>
        /// Request a <see cref="Document"/> by <paramref name="foreignId"/> and <paramref name="linkState"/>.
        /// </summary>
        /// <param name="foreignId"></param>
        /// <param name="linkState">"" or null: state when document was stored</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public Document GetDocument(ForeignId foreignId, string linkState)
        {
            if (foreignId == null) { throw new ArgumentNullException(nameof(foreignId)); }
            string fileCabinetId = foreignId.FileCabinetId;
            int docId = foreignId.DocId;
            if (docId == 0) { throw new ArgumentNullException(nameof(foreignId)); }
            if (string.IsNullOrEmpty(fileCabinetId)) { throw new ArgumentNullException(nameof(foreignId)); }
            if (linkState == null) { linkState = LinkStateFrozen; }
            InitSession();
            Document document = (Document)docuwareConnection.GetFromDocumentForDocumentAsync(docId, fileCabinetId).Result;
            // The version branch runs only for a versioned document when a specific version is
            // wanted: either a frozen link whose stored version differs from the loaded one, or a
            // current link on a document whose id is not positive. An empty frozen link with an
            // empty ForeignId.Version keeps the loaded document as it is.
            if (document.VersionStatus != VersionManagementStatus.None && document.Version != null && (linkState != "" || !string.IsNullOrEmpty(foreignId.Version)) && (linkState != "" || document.Version.Major != foreignId.VersionPart(0) || document.Version.Minor != foreignId.VersionPart(1)) && (linkState != LinkStateCurrent || document.Id <= 0))
            {
                if (linkState == LinkStateCurrent)
                    document = document.GetDocumentFromLatestVersionRelation();
                else if (linkState == LinkStateFrozen)
                    document = GetDocumentVersions(document).Where(d => d.Version.Major == foreignId.VersionPart(0) && d.Version.Minor == foreignId.VersionPart(1)).First();
            }
            return document;
        }

        /// <summary>
        /// Request the specified meta data values of a document identified by the given <paramref name="foreignId"/>.
        /// </summary>
        /// <param name="foreignId"></param>
        public Metadata GetDocumentMetadata(ForeignId foreignId)
        {
            return GetDocumentMetadata(foreignId, LinkStateFrozen);
        }

        /// <summary>
        /// Request the specified meta data values of a document identified by the given <paramref name="foreignId"/>.
        /// </summary>
        /// <param name="foreignId"></param>
        public Metadata GetDocumentMetadata(ForeignId foreignId, string linkState)
        {
            if (foreignId == null) { throw new ArgumentNullException(nameof(foreignId)); }
            Document document = GetDocument(foreignId, linkState);
            return GetDocumentMetadata(document, foreignId.FileCabinetId);
        }

        /// <summary>
        /// Converts a DocuWare <see cref="Document"/> instance into <see cref="Metadata"/>.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="fileCabinetId"></param>
        public Metadata GetDocumentMetadata(Document document, string fileCabinetId)
        {
            if (document == null) { throw new ArgumentNullException(nameof(document)); }
            // Fields whose value is null are stored as empty strings. Duplicate field names would
            // make ToDictionary throw.
            Metadata metadata = new Metadata(document.Fields.ToDictionary(d => d.FieldName, d => d.Item == null ? "" : d.Item.ToString()));
            AppendFieldsFromDocumentToMetadata(metadata, document, fileCabinetId);
            return metadata;
        }

        /// <summary>
        /// Append meta data values to the given <see cref="Metadata"/>.
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="document"></param>
        /// <param name="fileCabinetId"></param>
        public void AppendFieldsFromDocumentToMetadata(Metadata metadata, Document document, string fileCabinetId)
        {
            if (metadata == null) { throw new ArgumentNullException(nameof(metadata)); }
            if (document == null) { throw new ArgumentNullException(nameof(document)); }

            string fileCabinetName = "";

            if (!string.IsNullOrEmpty(fileCabinetId))
            {
                metadata["draderexFileCabinetId"] = fileCabinetId;
                FileCabinet fileCabinet = GetFileCabinet(fileCabinetId);
                if (fileCabinet != null)
                {
                    fileCabinetName = fileCabinet.Name;
                    metadata["draderexFileCabinetName"] = fileCabinet.Name;
                }
            }

            metadata["draderexDocTitle"] = document.Title;

            string docTypeValue;
            // The type value comes from the field named by DocumentTypeField, or is empty. For
            // example, cabinet "x" with type "Invoice" gives "x:Invoice".
            if (DocumentTypeField == null || !metadata.TryGetValue(DocumentTypeField, out docTypeValue)) { docTypeValue = ""; }

            //Set document type id and display name.
            metadata["draderexDocTypeId"] = fileCabinetId + ":" + docTypeValue;
            metadata["draderexDocTypeName"] = fileCabinetName + ":" + docTypeValue;

            string docid, version;

            if (!metadata.TryGetValue("DWDOCID", out docid)) { docid = ""; }
            if (!metadata.TryGetValue("DWUSRVERSION", out version)) { version = ""; }
            // The ForeignId text takes the form cabinet@docid@version, and any missing part is
            // left empty, for example "x@12@".
            metadata["draderexForeignId"] = fileCabinetId + "@" + docid + "@" + version;
        }

        /// <summary>
        /// Download a document file represented by the given <paramref name="foreignId"/>.
        /// </summary>
        /// <param name="foreignId"></param>
        /// <param name="path">Destination path.</param>
        /// <param name="uniqueName">Ensure that a unique file name is used by numbering.</param>
        /// <param name="redlining">Whether to include redlining in the downloaded file.</param>
        public string RetrieveDocumentFile(ForeignId foreignId, string path, bool uniqueName, string redlining)
        {
            InitSession();

            Document document = GetDocument(foreignId, LinkStateFrozen);

            DeserializedHttpResponse<Stream> fileDownloadResponse;

            // Only "N" downloads the stored format without annotations. Any other value, including
            // null, downloads a PDF that keeps annotation layers 1 to 5.
            if (redlining == "N")
            {
                fileDownloadResponse = document.PostToFileDownloadRelationForStreamAsync(new FileDownload { TargetFileType = FileDownloadType.Auto }).Result;
            }
            else
            {
                fileDownloadResponse = document.PostToFileDownloadRelationForStreamAsync(new FileDownload { TargetFileType = FileDownloadType.PDF, KeepAnnotations = true, Layers = new List<int> { 1, 2, 3, 4, 5 } }).Result;
            }

            string filePath = "";
            // A null or empty path means the file is written to the temporary folder.
            path = (String.IsNullOrEmpty(path)) ? Path.GetTempPath() : path;
            string fileName = fileDownloadResponse.GetFileName();

            if (uniqueName)
            {
                filePath = Path.Combine(path, Path.GetFileNameWithoutExtension(fileName) + "_" + foreignId.FileCabinetId + "_" + foreignId.DocId.ToString() + Path.GetExtension(fileName));
            }
            else
            {
                filePath = Path.Combine(path, Path.GetFileName(fileName));
            }

            // The name is numbered until it is free, for example "a.pdf", then "a(1).pdf", then
            // "a(2).pdf". The numbered name is built from the plain file name, so it drops the
            // cabinet and document suffix that uniqueName adds.
            int count = 1;
            while (File.Exists(filePath))
            {
                filePath = Path.Combine(path, Path.GetFileNameWithoutExtension(fileName) + "(" + count + ")" + Path.GetExtension(fileName));
                count = count + 1;
            }

            using (FileStream destinationStream = File.Create(filePath))
            using (Stream sourceStream = fileDownloadResponse.Content)
            {
                sourceStream.CopyTo(destinationStream);
                // Truncating at the written position removes any trailing bytes that would
                // otherwise remain beyond the copied content.
                destinationStream.SetLength(destinationStream.Position);
            }

            return filePath;
        }

        #endregion // Documents

        #region Add + Set

        /// <summary>
        /// Provides a file cabinet id from the given meta data.
        /// </summary>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public string GetFileCabinetIdFromMetadata(Metadata metadata)
        {
            if (metadata == null) { throw new ArgumentNullException(nameof(metadata)); }

            string fileCabinetId = null;
            string str = null;

            // The id wins over the name. A name is resolved through the cabinet list, and an
            // unknown name throws.
            if (metadata.ContainsKey("draderexFileCabinetId")) { if ((str = metadata["draderexFileCabinetId"]) != null && !string.IsNullOrEmpty(str)) { fileCabinetId = str; } }
            if (fileCabinetId == null && metadata.ContainsKey("draderexFileCabinetName")) { if ((str = metadata["draderexFileCabinetName"]) != null && !string.IsNullOrEmpty(str)) { fileCabinetId = GetFileCabinetByName(str).Id; } }

            return fileCabinetId;
        }

        /// <summary>
        /// Provides a file cabinet id and name from the given search conditions.
        /// </summary>
        /// <param name="searchConditions"></param>
        /// <param name="fileCabinetId"></param>
        /// <param name="fileCabinetName"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        public bool GetFileCabinetIdAndNameFromSearchConditions(SearchConditions searchConditions, ref string fileCabinetId, ref string fileCabinetName)
        {
            if (searchConditions == null) { throw new ArgumentNullException(nameof(searchConditions)); }

            string str = null;

            // As soon as one key yields a non-empty value the method returns, so when an id is
            // found, the name is left unchanged.
            if (searchConditions.ContainsKey("draderexFileCabinetId")) { if ((str = searchConditions.GetUnescapedStringValue("draderexFileCabinetId")) != null && !string.IsNullOrEmpty(str)) { fileCabinetId = str; return true; } }
            if (searchConditions.ContainsKey("draderexFileCabinetName")) { if ((str = searchConditions.GetUnescapedStringValue("draderexFileCabinetName")) != null && !string.IsNullOrEmpty(str)) { fileCabinetName = str; return true; } }
            return false;
        }

        /// <summary>
        /// Store a document in the specified database with the associated metadata.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="metadata"></param>
        public ForeignId StoreDocument(string fileName, Metadata metadata)
        {
            return StoreDocument(fileName, metadata, null, null);
        }

        /// <summary>
        /// Store a document in the specified database with the associated metadata.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="metadata"></param>
        /// <param name="fileCabinetId"></param>
        /// <param name="fileCabinetName"></param>
        /// <returns></returns>
        public ForeignId StoreDocument(string fileName, Metadata metadata, string fileCabinetId, string fileCabinetName)
        {
            if (string.IsNullOrEmpty(fileName)) { throw new ArgumentNullException(nameof(fileName)); }

            InitSession(); // Make sure that the DocuWare service connection is initialized.

            if (metadata == null)
            {
                metadata = new Metadata();
            }

            // An explicit id takes precedence over a name. The stored name is cleared so that
            // metadata never carries a name that does not belong to the id.
            if (!string.IsNullOrEmpty(fileCabinetId))
            {
                metadata["draderexFileCabinetId"] = fileCabinetId;
                metadata["draderexFileCabinetName"] = "";
            }
            else if (!string.IsNullOrEmpty(fileCabinetName))
            {
                fileCabinetId = GetFileCabinetByName(fileCabinetName).Id;
                metadata["draderexFileCabinetId"] = fileCabinetId;
                metadata["draderexFileCabinetName"] = fileCabinetName;
            }
            else
            {
                fileCabinetId = GetFileCabinetIdFromMetadata(metadata);
            }

            // GetFileCabinet throws when the id is null, empty or unknown, so the null check that
            // follows is only a secondary guard.
            FileCabinet fileCabinet = GetFileCabinet(fileCabinetId);
            if (fileCabinet == null) { throw new ArgumentOutOfRangeException(nameof(fileCabinetId)); }

            FileInfo fileInfo = new FileInfo(fileName);

            Document documentToBeUploaded = new Document();
            documentToBeUploaded.Fields = (List<DocumentIndexField>)metadata;

            Document document = null;
            // Files over 20,000,000 bytes are uploaded in chunks of 16,777,216 bytes (16 MiB). A
            // 40,000,000-byte file therefore goes up in three chunks.
            if (fileInfo.Length > 20000000) // 20 MB
            {
                document = fileCabinet.ChunkUploadDocument(documentToBeUploaded, fileInfo, 16777216); // 16 MB
            }
            else
            {
                document = fileCabinet.UploadDocument(documentToBeUploaded, fileInfo);
            }

            // The returned id is built by AppendFieldsFromDocumentToMetadata from the new
            // document's DWDOCID and DWUSRVERSION fields.
            return (ForeignId)GetDocumentMetadata(document, fileCabinetId).ForeignId;
        }

        /// <summary>
        /// Search for documents.
        /// </summary>
        /// <param name="searchConditions"></param>
        /// <param name="fileCabinetId"></param>
        /// <param name="fileCabinetName"></param>
        /// <param name="allVersions"></param>
        public Metadata[] SearchDocuments(SearchConditions searchConditions, string fileCabinetId, string fileCabinetName, bool allVersions)
        {
            return SearchDocuments(searchConditions, fileCabinetId, fileCabinetName, allVersions, null, 0);
        }

        /// <summary>
        /// Search for documents.
        /// </summary>
        /// <param name="searchConditions"></param>
        /// <param name="fileCabinetId"></param>
        /// <param name="fileCabinetName"></param>
        /// <param name="dialogName"></param>
        /// <param name="allVersions"></param>
        /// <param name="maxCount"></param>
        /// <returns></returns>
        public Metadata[] SearchDocuments(SearchConditions searchConditions, string fileCabinetId, string fileCabinetName, bool allVersions, string dialogName, int maxCount)
        {
            List<Metadata> metadataList = new List<Metadata>();
            IList<FileCabinet> fileCabinets = null;

            // A name is resolved to an id only when no id is given, and an id found this way takes
            // precedence over search-condition lookups.
            if (string.IsNullOrEmpty(fileCabinetId) && !string.IsNullOrEmpty(fileCabinetName))
            {
                fileCabinetId = GetFileCabinetByName(fileCabinetName).Id;
            }

            if (string.IsNullOrEmpty(fileCabinetId))
            {
                GetFileCabinetIdAndNameFromSearchConditions(searchConditions, ref fileCabinetId, ref fileCabinetName);
            }

            // If neither an id nor a name is known, every cabinet, baskets included, is searched.
            if (string.IsNullOrEmpty(fileCabinetId) && string.IsNullOrEmpty(fileCabinetName))
            {
                fileCabinets = GetFileCabinets(true);
            }
            else if (!string.IsNullOrEmpty(fileCabinetName))
            {
                fileCabinets = new List<FileCabinet>();
                // Several cabinets may be given, separated by ";"; an unknown entry makes First()
                // throw.
                foreach (string fc in fileCabinetName.Split(';')) { fileCabinets.Add(GetFileCabinetByName(fc)); }
            }
            else
            {
                fileCabinets = new List<FileCabinet>();
                foreach (string fc in fileCabinetId.Split(';')) { fileCabinets.Add(GetFileCabinet(fc)); }
            }

            if (fileCabinets != null)
            {
                foreach (FileCabinet fc in fileCabinets)
                {
                    metadataList.AddRange(SearchDocuments(searchConditions, fc, allVersions, dialogName, maxCount));
                }
            }

            return metadataList.ToArray();
        }

        /// <summary>
        /// Search for documents.
        /// </summary>
        /// <param name="searchConditions"></param>
        /// <param name="fileCabinet"></param>
        /// <param name="allVersions"></param>
        /// <param name="dialogName"></param>
        /// <param name="maxCount"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public Metadata[] SearchDocuments(SearchConditions searchConditions, FileCabinet fileCabinet, bool allVersions, string dialogName, int maxCount)
        {
            if (searchConditions == null) { throw new ArgumentNullException(nameof(searchConditions)); }
            if (fileCabinet == null) { throw new ArgumentNullException(nameof(fileCabinet)); }

            List<Metadata> metadataList = new List<Metadata>();

            bool withMissingFields = false;
            if (searchConditions.ContainsNoneEmptyValue("draderexWithMissingFields")) { withMissingFields = (searchConditions.GetUnescapedStringValue("draderexWithMissingFields") == "1"); }

            if (string.IsNullOrEmpty(dialogName) && searchConditions.ContainsNoneEmptyValue("draderexDialogName")) { dialogName = searchConditions.GetUnescapedStringValue("draderexDialogName"); }

            DialogInfos dialogInfos = fileCabinet.GetDialogInfosFromSearchesRelation();

            DialogInfo dialogInfo = null;
            Dialog dialog = null;

            // Without a dialog name, the first search dialog of the cabinet is used; a name that
            // matches no dialog makes the next check throw.
            if (string.IsNullOrEmpty(dialogName) && dialogInfos.Dialog.Count > 0)
            {
                dialog = dialogInfos.Dialog[0].GetDialogFromSelfRelation();
            }
            else if (!string.IsNullOrEmpty(dialogName) && ((dialogInfo = dialogInfos.Dialog.Where(i => i.DisplayName == dialogName).FirstOrDefault()) != null))
            {
                dialog = dialogInfo.GetDialogFromSelfRelation();
            }

            if (dialog == null) { throw new ArgumentOutOfRangeException(nameof(dialogName)); }

            DialogExpression dialogExpression = new DialogExpression();
            dialogExpression.Operation = DialogExpressionOperation.And;

            // The non-short-circuit "|" always runs SetDialogExpressionConditions, so conditions
            // are applied even when withMissingFields is already true. The search runs when a
            // condition was set or when missing fields are explicitly allowed; otherwise an empty
            // array is returned.
            if (searchConditions.SetDialogExpressionConditions(dialogExpression, dialog) | withMissingFields)
            {
                searchConditions.SetDialogExpressionSortOrder(dialogExpression, dialog);
                if (maxCount == 0)
                {
                    maxCount = 255;   // max
                    // The result count is read when the key holds a value, and then only if it
                    // parses as an integer. Otherwise the default of 255 is kept.
                    if (searchConditions.ContainsKey("draderexResultCount") && searchConditions.ContainsNoneEmptyValue("draderexResultCount"))
                    {
                        int value = 0;
                        if (Int32.TryParse(searchConditions.GetUnescapedStringValue("draderexResultCount"), out value)) { maxCount = value; }
                    }
                }
                dialogExpression.Count = maxCount;

                foreach (Document document in dialog.GetDocumentsResult(dialogExpression).Items)
                {
                    if (allVersions) // if allVersions == true per document all versions will be searched.
                    {
                        if (document.VersionStatus == VersionManagementStatus.None)
                        {
                            metadataList.Add(GetDocumentMetadata(document, fileCabinet.Id));
                        }
                        else
                        {
                            List<Document> versions = GetDocumentVersions(document).ToList();
                            // sort descending after version numbers
                            versions.Sort(delegate (Document x, Document y)
                            {
                                if (x.Version.Major < y.Version.Major) { return 1; }
                                if (x.Version.Major == y.Version.Major && x.Version.Minor < y.Version.Minor) { return 1; }
                                return -1;
                            });

                            foreach (Document version in versions)
                            {
                                metadataList.Add(GetDocumentMetadata(version, fileCabinet.Id));
                            }
                        }
                    }
                    else
                    {
                        metadataList.Add(GetDocumentMetadata(document, fileCabinet.Id));
                    }
                }
            }

            return metadataList.ToArray();
        }

        /// <summary>
        /// Returns a DocuWare web client URI based on the provided <see cref="ForeignId"/>.
        /// </summary>
        /// <param name="foreignId"></param>
        /// <param name="linkState"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        public Uri GetDocumentWebClientUri(ForeignId foreignId, string linkState, DocumentWebClientUriAction action)
        {
            if (foreignId == null) { throw new ArgumentNullException(nameof(foreignId)); }

            // A document with a negative id can only be viewed in its current state, so the
            // requested link state is overridden.
            if ((action == DocumentWebClientUriAction.ViewDocument) && (foreignId.DocId < 0)) { linkState = LinkStateCurrent; }
            Document document = GetDocument(foreignId, linkState);

            string organizationId = "";

            // GetDocument has already called InitSession, so the connection exists at this point.
            // When the organization has no Guid, "1" is used as the path segment instead.
            if (docuwareConnection.Organizations[0].Guid != null)
            {
                organizationId = string.Format("WebClient/{0}/Integration", Uri.EscapeDataString(docuwareConnection.Organizations[0].Guid));
            }
            else
            {
                organizationId = string.Format("WebClient/{0}/Integration", "1");
            }
            // The document id comes from the resolved document rather than from the ForeignId, so
            // the link targets the actual version shown. "RLV" is used for viewing the document
            // and "V" for viewing the file.
            string urlQueryParameter = string.Format("fc={0}&did={1}&p={2}", Uri.EscapeDataString(foreignId.FileCabinetId), Uri.EscapeDataString(document.Id.ToString()), (action == DocumentWebClientUriAction.ViewDocument) ? "RLV" : "V");

            return new Uri(Url, string.Format("{0}?{1}", organizationId, urlQueryParameter));
        }

        /// <summary>
        /// Converts a DocuWare web client URL into a <see cref="ForeignId"/> instance.
        /// </summary>
        /// <param name="url"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
        public ForeignId GetForeignIdFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) { throw new ArgumentOutOfRangeException(nameof(url)); }

            Uri uri = new Uri(url);
            NameValueCollection queryParameterCollection = HttpUtility.ParseQueryString(uri.Query);

            string fileCabinetId = queryParameterCollection["fc"];
            string docId = queryParameterCollection["did"];

            int docIdAsInt = 0;
            // A missing or non-numeric "did" parameter is rejected before any server call is made.
            if (!Int32.TryParse(docId, out docIdAsInt)) { throw new ArgumentOutOfRangeException(nameof(url)); }

            ForeignId foreignId = new ForeignId { FileCabinetId = fileCabinetId, DocId = docIdAsInt };

            var document = GetDocument(foreignId, LinkStateCurrent);

            // The id is replaced with the id of the current version, and the version text is taken
            // from DWUSRVERSION when that field exists.
            foreignId.DocId = document.Id;

            DocumentIndexField versionField = document.Fields.Where(x => x.FieldName == "DWUSRVERSION").FirstOrDefault();

            if (versionField != null)
            {
                foreignId.Version = versionField.Item.ToString();
            }

            return foreignId;
        }

        /// <summary>
        /// Update the meta data values of a document identified by the given <paramref name="foreignId"/>.
        /// </summary>
        /// <param name="foreignId"></param>
        /// <param name="metadata"></param>
        public Metadata SetDocumentMetadata(ForeignId foreignId, Metadata metadata)
        {
            if (foreignId == null) { throw new ArgumentNullException(nameof(foreignId)); }

            // Check the file cabinet id
            string fileCabinetId = GetFileCabinetIdFromMetadata(metadata);
            FileCabinet fileCabinet = GetFileCabinet(fileCabinetId);
            // When the metadata names a different cabinet, the document is first moved there (the
            // source is not kept), and the ForeignId is updated in place to the new cabinet and id
            // before the fields are written.
            if (fileCabinetId != foreignId.FileCabinetId)
            {
                Document document = GetDocument(foreignId, LinkStateCurrent);
                DocumentsTransferInfo documentsTransferInfo = new DocumentsTransferInfo();
                documentsTransferInfo.Documents = new List<Document> { document };
                documentsTransferInfo.KeepSource = false;
                documentsTransferInfo.SourceFileCabinetId = foreignId.FileCabinetId;
                Document newDocument = fileCabinet.PostToTransferRelationForDocumentsQueryResult(documentsTransferInfo).Items[0];
                foreignId.FileCabinetId = fileCabinetId;
                foreignId.DocId = newDocument.Id;
            }

            Document documentToBeEdited = GetDocument(foreignId, LinkStateCurrent);
            DocumentIndexFields resultDocumentIndexFields = new DocumentIndexFields();
            resultDocumentIndexFields.Field = (List<DocumentIndexField>)metadata;
            documentToBeEdited.PutToFieldsRelationForDocumentIndexFields(resultDocumentIndexFields);

            return GetDocumentMetadata(foreignId, LinkStateCurrent);
        }

        #endregion /  Add + Set

        #region Web client URL creation

        public enum DocumentWebClientUriAction
        {
            ViewFile,
            ViewDocument,
        }

        #endregion // Web client URL creation
    }
}
