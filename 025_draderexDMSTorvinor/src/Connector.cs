using draderex.DMS.Torvinor.Lanletro;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using static draderex.Menu.Core.Foundation.PlugIn;
using System.Security.AccessControl;
using System.ServiceModel.Description;

#pragma warning disable 1591

namespace draderex.DMS.Torvinor {
    public class Connector {
        public static bool debug { get; set; }

        public const string LinkStateFrozen = ""; // Frozen links have no link state, because they are consistent in time
        public const string LinkStateCurrent = "C"; // Current always refers to the last version of the document
        public const string LinkStateApproved = "A";

        public Uri Url { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DocTypeFieldName { get; set; }

        public string ApprovalStateDefinition {
            get { return ApprovalStateField ?? "=" + ApprovalStateValue; }
            set {
                // Splits "field=value" on '=' and trims both sides: "Status = Freigegeben" gives
                // field "Status" and value "Freigegeben"; a null definition clears both, and a
                // text without '=' sets only the field and clears the value.
                var values = value == null ? new string[0] : value.Split('=');
                if (values.Length >= 1) {
                    ApprovalStateField = values[0].Trim();
                }
                else {
                    ApprovalStateField = null;
                }
                if (values.Length >= 2) {
                    ApprovalStateValue = values[1].Trim();
                }
                else {
                    ApprovalStateValue = null;
                }
            }
        }

        protected string ApprovalStateField { get; set; }
        protected string ApprovalStateValue { get; set; }

        private ScanviewWebserviceClient client;
        private LoginData loginData;
        private EndpointAddress endpointAdress;
        private BasicHttpBinding binding;
        /// <summary>
        /// Per-session cache of the document-class tree, filled on the first GetDocumentTypes call
        /// and reset by CloseSession.
        /// </summary>
        private DocumentTypes documentTypes;
        private string[] docTypesHide;
        private string[] docTypesHideUser;

        /// <summary>
        /// The session-service client is separate from the main client: GetToken builds it on
        /// demand, and CloseSession leaves it untouched.
        /// </summary>
        private SessionWebServiceSoapClient clientSws;
        private EndpointAddress endpointAdressSessionWebService;
        private BasicHttpBinding bindingSessionWebService;
        private string sessionWebServiceUrl;
        private string ohneDokumente;

        public Connector(string url, string userName, string password, string docTypeFieldName, string approvalStateDefinition, string docTypesHide, string docTypesHideUser, string sessionWebServiceUrl, string ohneDokumente, bool debug) : this(new Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, docTypesHide, docTypesHideUser, sessionWebServiceUrl, ohneDokumente, debug) {
        }

        public Connector(string url, string userName, string password, string docTypeFieldName, string approvalStateDefinition, string docTypesHide, string docTypesHideUser, string sessionWebServiceUrl, string ohneDokumente) : this(new Uri(url), userName, password, docTypeFieldName, approvalStateDefinition, docTypesHide, docTypesHideUser, sessionWebServiceUrl, ohneDokumente, false) {
        }

        public Connector(Uri uri, string userName, string password, string docTypeFieldName, string approvalStateDefinition, string docTypesHide, string docTypesHideUser, string sessionWebServiceUrl, string ohneDokumente) : this(uri, userName, password, docTypeFieldName, approvalStateDefinition, docTypesHide, docTypesHideUser, sessionWebServiceUrl, ohneDokumente, false) {
        }

        public Connector(Uri uri, string userName, string password, string docTypeFieldName, string approvalStateDefinition, string docTypesHide, string docTypesHideUser, string sessionWebServiceUrl, string ohneDokumente, bool debug) {
            Url = uri;
            UserName = userName;
            Password = password;
            // One LoginData instance is shared by all service calls and passed by ref, so any
            // change the client makes to it carries over to later calls in the session.
            loginData = new LoginData() { Username = UserName, Password = Password, AutoLogin = true };
            endpointAdress = new EndpointAddress(uri);
            binding = new BasicHttpBinding();
            binding.Name = "ScanviewWebserviceBasicHTTP";
            // 100000000 bytes is the upper bound for a single response; MaxArrayLength is set to
            // the same value so that byte arrays such as item data and thumbnails up to that size
            // can be deserialized.
            binding.MaxReceivedMessageSize = 100000000; // 100 MBytes
            binding.ReaderQuotas.MaxArrayLength = (int)binding.MaxReceivedMessageSize;

            this.sessionWebServiceUrl = sessionWebServiceUrl;
            this.ohneDokumente = ohneDokumente;

            // Runs the property setter, so the definition is split into ApprovalStateField and
            // ApprovalStateValue at construction.
            ApprovalStateDefinition = approvalStateDefinition;

            // Both hide lists are ';'-separated IDs with blanks trimmed and empty entries dropped,
            // e.g. " 12; 34;;" becomes ["12","34"]; a null argument makes Split throw.
            this.docTypesHide = docTypesHide.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()).ToArray();
            this.docTypesHideUser = docTypesHideUser.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()).ToArray();

            // The flag is static, so the most recently constructed connector decides logging for
            // every instance.
            Connector.debug = debug;


            // No connection is opened here; InitSession creates and logs in the client on first
            // use.
            client = null;

            // The password is written as *** so it does not appear in trace output.
            PrintDebugInformation("draderex.DMS.Torvinor.Connector(" +
                    "uri: " + uri +
                    ", userName: " + userName +
                    ", password: ***" +
                    ", docTypeFieldName: " + docTypeFieldName +
                    ", approvalStateDefinition: " + approvalStateDefinition +
                    ", docTypesHide: " + docTypesHide +
                    ", docTypesHideUser: " + docTypesHideUser +
                    ")");
        }

        ~Connector() {
            CloseSession();
        }

        public void InitSession() {
            PrintDebugInformation("draderex.DMS.Torvinor.InitSession() Start");

            // A client is rebuilt only when none exists or the existing channel is Faulted;
            // otherwise the open session is reused as is.
            if (client == null || client.State == CommunicationState.Faulted) {
                PrintDebugInformation("draderex.DMS.Torvinor.InitSession() client = null");
                client = new Lanletro.ScanviewWebserviceClient(binding, endpointAdress);

                if (client == null) {
                    throw new Exception("client is null");
                }

                bool bLoginOk = client.Login(ref loginData);
                if (!bLoginOk) {
                    // On a failed login the channel is aborted and the field reset to null, so the
                    // next InitSession tries a fresh login instead of reusing an unauthenticated
                    // client.
                    client.Abort();
                    client = null;
                    throw new Exception("Login failed");
                }
            }
        }


        public void CloseSession() {
            PrintDebugInformation("draderex.DMS.Torvinor.CloseSession");
            // Logout and Close are attempted only on a non-faulted channel, and each swallows its
            // own exception so that Close still runs if Logout fails.
            if (client != null && client.State != CommunicationState.Faulted) {
                // logout client
                try {
                    client.Logout(ref loginData);
                }
                catch { }
                // close the connection if still open
                try {
                    client.Close();
                }
                catch { }
            }
            // Resetting both fields makes the next call log in again and reload the document types
            // under the new session.
            client = null;
            documentTypes = null;
        }

        /// <summary>
        /// Läd das Thumbnail des Bildes.
        /// </summary>
        /// <param name="doc">Dokument (server response)</param>
        /// <returns>Binary Inhalt</returns>
        public byte[] GetThumbnail(ResponseDocument doc) {
            // The document must carry at least one item; the thumbnail is taken from the first
            // item only.
            InitSession();
            String itemid = doc.ItemList[0].ID;
            return client.GetItemThumbnailData(ref loginData, itemid);
        }

        /// <summary>
        /// Dokumenttypen holen. Wird für die häufigen abfragen zwischengespeichert.
        /// Dokumenttypen werden mit / als Pfad gespeichert. Somit kann man die hierachische Zuordnung rekonstruieren
        /// </summary>
        /// <returns>Map von DokumenttypId(string) nach dem mehr oder weniger voll qualifizierten Pfad (string) z.B. PA/PAT/Stammdaten</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public DocumentTypes GetDocumentTypes() {
            PrintDebugInformation("draderex.DMS.Torvinor.GetDocumentTypes() Start");

            InitSession();

            // Only the first call in a session walks the class tree; later calls return the cached
            // map even if the server's classes change.
            if (documentTypes == null) {
                documentTypes = new DocumentTypes();

                // Obersten Baum holen --> rekursiv weitermachen
                ResponseDocClass[] orgResponseDocClass = client.GetDocClasses(ref loginData, false, false, false);

                for (int i = 0; i < orgResponseDocClass.Length; i++) {
                    // Each top-level class starts with an empty prefix, and GetDocClasses recurses
                    // depth-first through its children.
                    GetDocClasses(client, ref loginData, orgResponseDocClass[i], documentTypes, "");
                }
            }

            PrintDebugInformation("draderex.DMS.Torvinor.GetDocumentTypes() Ende");
            return documentTypes;
        }

        private void GetDocClasses(ScanviewWebserviceClient client, ref LoginData loginData, ResponseDocClass responseDocClass, DocumentTypes documentTypes, string Praefix) {
            int iDocClassId;
            bool bParentWithOutDocs;

            try {
                // A non-numeric class ID becomes 0, so it always passes the ID limit below and is
                // filtered only by the hide lists.
                iDocClassId = Int32.Parse(responseDocClass.ID);

            }
            catch (FormatException) {
                iDocClassId = 0;

            }

            // A class is skipped when it is on either hide list or its numeric ID is 90000000 or
            // higher; its whole subtree is then skipped too, because its children are never
            // fetched.
            if (!docTypesHide.Contains(responseDocClass.ID) &&
                !docTypesHideUser.Contains(responseDocClass.ID) && iDocClassId < 90000000) {

                // The entry is the prefix plus the full class name; classes whose type does not
                // hold documents get the ohneDokumente text appended.
                documentTypes.Add(responseDocClass.ID, (string.IsNullOrEmpty(Praefix) ? "" : Praefix + "/") + responseDocClass.Name + ((responseDocClass.DocClassType == Lanletro.DocClassType.ParentWithDocuments || responseDocClass.DocClassType == Lanletro.DocClassType.NormalWithDocuments) ? "" : ohneDokumente));

                // NODE_ONLY_CLASS gibt es in dieser spezifischen Torvinor-Konfiguration nicht.
                bParentWithOutDocs =
                    responseDocClass.DocClassType == Lanletro.DocClassType.ParentWithoutDocuments ||
                    responseDocClass.DocClassType == Lanletro.DocClassType.ParentWithDocuments ||
                    responseDocClass.DocClassType == Lanletro.DocClassType.ParentOnlyClass;

                // Only parent class types have children fetched; for them the prefix is extended
                // by the first three characters of the name, trimmed.
                if (bParentWithOutDocs) {
                    // Example: a parent "Personalakte" is listed under its full name, but its
                    // children get the prefix "Per", so a child "Stammdaten" becomes
                    // "Per/Stammdaten" and its own children use "Per/Sta".
                    Praefix = Praefix + (string.IsNullOrEmpty(Praefix) ? "" : "/") + responseDocClass.Name.Substring(0, Math.Min(responseDocClass.Name.Length, 3)).Trim();
                    ResponseDocClass[] dts = client.GetChildDocClasses(ref loginData, responseDocClass.ID, false, false);
                    for (int i = 0; i < dts.Length; i++) {
                        GetDocClasses(client, ref loginData, dts[i], documentTypes, Praefix);
                    }
                }
            }
        }

        public ResponseDocument GetDocument(string foreignId) {
            return GetDocument(foreignId, "");
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public ResponseDocument GetDocument(string foreignId, string linkState) {
            PrintDebugInformation("draderex.DMS.Torvinor.GetDocument(foreignId: " + foreignId + ",linkState: " + linkState + ") Start");

            // Dokument holen
            if (foreignId == null) {
                // A null ID is rejected before any session is opened.
                throw new ArgumentOutOfRangeException("foreignId");
            }
            // Opens the session if none is open yet.
            InitSession();
            // The call goes to the service with foreignId as given; linkState is written to the
            // debug trace only.
            ResponseDocument responseDoc = client.GetDocument(ref loginData, foreignId, true, false, false, false);

            PrintDebugInformation("draderex.DMS.Torvinor.GetDocument() End");
            return responseDoc;
        }

        public Metadata GetDocumentMetadata(string foreignId, string linkState) {
            PrintDebugInformation("draderex.DMS.Torvinor.GetDocumentMetadata(foreignId: " + foreignId + ",linkState: " + linkState + ") Start");

            InitSession();

            // GetDocument calls InitSession as well; the second call finds the open client and
            // does nothing.
            ResponseDocument pdoc = GetDocument(foreignId, "");

            PrintDebugInformation("draderex.DMS.Torvinor.GetDocumentMetadata() End");
            return GetDocumentMetadata(pdoc);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected Metadata GetDocumentMetadata(ResponseDocument doc) {
            Metadata md;
            PrintDebugInformation("draderex.DMS.Torvinor.GetDocumentMetadata(IDocument doc) Start");
            md = new Metadata();
            // Builds the result purely from the server response through Metadata.FromDoc.
            md.FromDoc(doc);
            PrintDebugInformation("draderex.DMS.Torvinor.GetDocumentMetadata(IDocument doc) End");
            return md;
        }

        #region SessionWebService

        public string GetToken() {
            // The endpoint, binding and client are built once on the first call and reused
            // afterwards; an unset or malformed sessionWebServiceUrl makes the Uri constructor
            // throw here.
            if (endpointAdressSessionWebService == null) {
                endpointAdressSessionWebService = new EndpointAddress(new Uri(sessionWebServiceUrl));
                bindingSessionWebService = new BasicHttpBinding();
                bindingSessionWebService.Name = "SessionWebServiceSoap";
                clientSws = new SessionWebServiceSoapClient(bindingSessionWebService, endpointAdressSessionWebService);
            }

            // Sends the connector's stored user name and password on every token request.
            return clientSws.GetToken(UserName, Password);
        }

        #endregion

        public string StoreDocument(string fileName, Metadata metadata, string docTypeId) {
            PrintDebugInformation("draderex.DMS.Torvinor.StoreDocument(filename: " + fileName + ",docTypeId: " + docTypeId + ") Start");

            InitSession();

            if (metadata == null) {
                metadata = new Metadata();
            }
            if (string.IsNullOrEmpty(docTypeId)) {
                // An empty docTypeId falls back to the document type held in the metadata.
                docTypeId = metadata.DocumentType;
            }

            // Dokument erstellen
            RequestDocument doc = new RequestDocument();
            doc.DocClassID = docTypeId;

            metadata.ToDoc(doc, client, ref loginData);


            RequestItem item = new RequestItem();

            // The whole file is read into memory and sent as a single item named after the file's
            // name without its directory.
            item.ItemData = File.ReadAllBytes(fileName);
            item.OriginalFileName = Path.GetFileName(fileName);

            RequestItem[] items = { item };
            doc.ItemList = items;
            ResponseDocument respDoc = client.SaveDocument(ref loginData, doc);

            PrintDebugInformation("draderex.DMS.Torvinor.StoreDocument(doc.Guid: " + respDoc.ID + ") End");

            // Returns the ID the server assigned to the new document.
            return respDoc.ID;
        }

        public string RetrieveDocumentFile(string foreignId, string linkState, string path, bool uniqueName) {
            PrintDebugInformation("draderex.DMS.Torvinor.RetrieveDocumentFile(foreignId: " + foreignId + ",linkState: " + linkState + ",path: " + path + ",uniqueName: " + uniqueName.ToString() + ") Start");

            if (foreignId == null) {
                throw new ArgumentNullException("foreignId");
            }
            System.String filename = "";
            ResponseItem item = null;

            InitSession();

            // Metadaten erhalten
            ResponseDocument doc = GetDocument(foreignId, linkState);

            // With no items the file name stays empty and nothing is downloaded below; the
            // returned path is then built from that empty name.
            if (doc.ItemList.Length != 0) {
                item = doc.ItemList[0];
                filename = item.OriginalFileName;
            }

            // The server's document ID is used for the unique name instead of the ID the caller
            // passed.
            foreignId = doc.ID;

            string localFilename = "";

            // An empty or null path means the system temp directory.
            path = string.IsNullOrEmpty(path) ? Path.GetTempPath() : path;
            if (uniqueName) {
                // Example: original "report.pdf" and document ID "123" give "report_123.pdf" in
                // the target folder.
                localFilename = Path.Combine(path, Path.GetFileNameWithoutExtension(filename) + "_" + foreignId + Path.GetExtension(filename));
            }
            else {
                localFilename = Path.Combine(path, Path.GetFileName(filename));
            }

            int suffix = 1;
            // An existing file is deleted so the download overwrites it; if deletion fails, the
            // name becomes "report(1).pdf", then "report(2).pdf" and so on until a name is free or
            // can be deleted. These fallback names drop the document-ID part.
            while (File.Exists(localFilename)) {
                try {
                    File.Delete(localFilename);
                }
                catch (Exception) {
                    localFilename = Path.Combine(path, Path.GetFileNameWithoutExtension(filename) + "(" + suffix + ")" + Path.GetExtension(filename));
                    suffix++;
                }
            }

            if (item != null) {
                // The item content is fetched in a second call only after the target name is
                // settled.
                File.WriteAllBytes(localFilename, client.GetItem(ref loginData, item.ID, true, false).ItemData);
            }

            PrintDebugInformation("draderex.DMS.Torvinor.RetrieveDocumentFile(localFilename: " + localFilename + ") End");
            return localFilename;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public Metadata[] SearchDocuments(SearchConditions searchConditions, bool allVersions) {
            PrintDebugInformation("draderex.DMS.Torvinor.SearchDocuments(allVersions: " + allVersions.ToString() + ") Start");
            List<Metadata> searchResult = new List<Metadata>();
            string docClassId = "";

            InitSession();

            // search for doc type
            SearchCondition condition;

            // A "torvinorDocumentID" condition overrides every other condition and returns just
            // that one document.
            if (searchConditions != null && searchConditions.TryGetValue("torvinorDocumentID", out condition)) {
                searchResult.Add(GetDocumentMetadata(GetDocument(condition.Value, "")));
            }
            else {
                // Without a "torvinorDoctype" condition the document class ID stays empty, and the
                // search and field lookup are sent with it.
                if (searchConditions != null && searchConditions.TryGetValue("torvinorDoctype", out condition)) {
                    docClassId = condition.Value;
                }

                // query for available search parameters
                ResponseField[] resultFields = client.GetDocClassFields(ref loginData, docClassId, true, null, null);
                List<RequestField> parameters = new List<RequestField>();
                // Only conditions whose key matches a field ID of the class are sent; other keys
                // are dropped, and a null condition set sends no fields.
                foreach (ResponseField field in resultFields) {
                    RequestField reqField = new RequestField();
                    if (searchConditions != null && searchConditions.TryGetValue(field.ID, out condition)) {
                        reqField.Value = condition.Value;
                        reqField.ID = field.ID;
                        parameters.Add(reqField);
                    }
                }
                RequestField[] searchFields = parameters.ToArray<RequestField>();

                int searchLimit;
                // The limit comes from the DOC/DMS_SEARCH_LIMIT setting; a missing proxy yields
                // null, and null or non-numeric text fails TryParse, so both cases fall back to
                // 10000.
                if (!int.TryParse(DRADEREXSessionProxy?.GetConfigParam("DOC", "DMS_SEARCH_LIMIT", "10000"), out searchLimit)) {
                    searchLimit = 10000;
                }

                RequestSearchOperators searchOptions = new RequestSearchOperators();
                searchOptions.MaxResults = searchLimit;
                searchOptions.InVersionSearch = allVersions;
                // Values are matched without LIKE search, all fields are combined with AND, and
                // only the given class is searched, not its sub-classes.
                searchOptions.NoLikeSearch = true;
                searchOptions.RecursiveDocClassSearch = false;
                searchOptions.RecursiveUserFolderSearch = false;
                searchOptions.SortByQual = false;
                searchOptions.SortAscending = false;
                searchOptions.OrSearch = false;

                // search
                ResponseDocument[] docs = client.Search(ref loginData,
                    docClassId,              // docclass
                    string.Empty,  // sender folder
                    string.Empty,  // sender user
                    searchFields,             // search fields
                    searchOptions,          // search options
                    false,                    // dataonly
                    true,
                    true);                    // index only

                foreach (ResponseDocument doc in docs) {
                    // Each hit is loaded again by ID, so a search with n results makes n further
                    // service calls before returning.
                    searchResult.Add(GetDocumentMetadata(GetDocument(doc.ID, "")));
                }
            }
            PrintDebugInformation("draderex.DMS.Torvinor.SearchDocuments() Found Documents: " + searchResult.ToArray().Count().ToString() + " End");
            return searchResult.ToArray();
        }

        public Metadata SetDocumentMetadata(string foreignId, Metadata metadata) {


            PrintDebugInformation("draderex.DMS.Torvinor.SetDocumentMetadata(foreignId: " + foreignId + ") Start");

            if (foreignId == null) {
                throw new ArgumentNullException("foreignId");
            }

            // If GetDocument returns null, this empty Metadata is returned and nothing is saved.
            Metadata md = new Metadata();

            InitSession();

            // save in version
            ResponseDocument doc = GetDocument(foreignId);
            if (doc != null) {
                RequestDocument wsdoc = new RequestDocument();

                // Reusing the existing ID and document class makes SaveDocument update that
                // document rather than create a new one.
                wsdoc.ID = foreignId;
                wsdoc.DocClassID = doc.DocClassID;

                // With null metadata the request carries only the ID and class and is saved as is.
                if (metadata != null) {
                    metadata.ToDoc(wsdoc, client, ref loginData);
                }
                var rdoc = client.SaveDocument(ref loginData, wsdoc);
                // The returned metadata comes from the server's response to the save, not from the
                // caller's input.
                md.FromDoc(rdoc);
            }

            PrintDebugInformation("draderex.DMS.Torvinor.SetDocumentMetadata() End");
            return md;
        }


        /// <summary>
        /// Writes to Trace only while the shared static debug flag is set.
        /// </summary>
        public static void PrintDebugInformation(string information) {
            if (debug) {
                Trace.TraceInformation(information);
            }
        }


    }
}
