/*
 * Wraps a document management server's HTTP API. Every call goes through GetResponse, which opens
 * a cookie-based session on demand and sends each request with Basic credentials and the session's
 * CSRF token. On a 401 or 403 it drops the session, opens a new one and retries once. The cookie
 * container and token are instance state shared by all requests, so one Connector holds one
 * session at a time. Document reads return JSON that gets the chosen file's fields under a "cdbf:"
 * prefix and three "draderex:" type fields before being wrapped in Metadata. Storing creates the
 * document record first, then uploads the file to that record's files collection.
 */
#define CODE_ANALYSIS

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace draderex.DMS.CIMDatabase
{
    public class Connector
    {
        #region Properties

        /// <summary>
        /// Base address against which relative request paths are resolved in CreateRequest.
        /// </summary>
        public Uri Url { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Sent only together with a non-blank UserName, as part of the Basic authorization header.
        /// </summary>
        public string Password { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The string is parsed with new Uri, so a null or malformed address fails here rather than
        /// at the first request.
        /// </summary>
        public Connector(string url, string userName, string password)
            : this(new Uri(url), userName, password)
        { }

        public Connector(Uri uri, string userName, string password)
        {
            this.Url = uri;
            this.UserName = userName;
            this.Password = password;
        }

        #endregion

        #region Destructors

        /// <summary>
        /// The finalizer tries to end the server session; if it is still open this runs a network
        /// request on the finalizer thread, and a failure there is ignored.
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

        #endregion

        #region Request Properties

        /// <summary>
        /// Shared by every request built in CreateRequest, so the server's session cookies travel
        /// with each call. InitSession and CloseSession replace it with an empty container.
        /// </summary>
        private CookieContainer CookieContainer;
        /// <summary>
        /// An empty or null value means there is no open session. InitSession fills it from the
        /// "CSRFToken" cookie, CreateRequest sends it as X-Csrf-Token, and CloseSession clears it.
        /// </summary>
        private string SessionCSRFToken;

        #endregion

        #region Requests

        /// <summary>
        /// Convenience overload that builds a GET request.
        /// </summary>
        protected HttpWebRequest CreateRequest(string path)
        {
            return CreateRequest(path, "GET");
        }

        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        protected HttpWebRequest CreateRequest(string path, string method)
        {
            Uri uri;
            // Paths starting with "http" are treated as absolute, which lets server-supplied URLs
            // such as file "@id" values and version targets be requested as they are.
            if (path != null && path.StartsWith("http", StringComparison.Ordinal))
            {
                uri = new Uri(path);
            }
            else
            {
                uri = new Uri(this.Url, path);
            }

            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;

            if (!String.IsNullOrWhiteSpace(this.UserName))
            {
                // Credentials are joined as "user:password", turned into bytes with
                // Encoding.Default and Base64-encoded; with a blank UserName no authorization
                // header is sent.
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(this.UserName + ":" + this.Password));
            }
            // Assigning the shared container makes cookies set by any response, including the
            // session cookie, visible to later requests.
            request.CookieContainer = this.CookieContainer;

            if (!string.IsNullOrEmpty(this.SessionCSRFToken))
            {
                request.Headers["X-Csrf-Token"] = this.SessionCSRFToken;
            }

            return request;
        }

        #endregion

        #region Session

        protected void InitSession()
        {
            InitSession(false);
        }

        protected void InitSession(bool force)
        {
            // An existing token means the session is treated as open, so repeated calls cost
            // nothing unless force is set.
            if (!force && !string.IsNullOrEmpty(this.SessionCSRFToken))
            {
                return;
            }

            // A fresh container is created before the sessioninfo request so that only this
            // response's cookies are read below.
            this.CookieContainer = new CookieContainer();
            var sessionInfoRequest = CreateRequest("/server/sessioninfo", "GET");
            // Only the cookies matter, so the response is disposed at once; an HTTP error here
            // propagates as a WebException.
            using (sessionInfoRequest.GetResponse())
            {
            }

            // If the server sets no "CSRFToken" cookie, the token stays empty and the next
            // GetResponse call runs this handshake again.
            var cookies = sessionInfoRequest.CookieContainer.GetCookies(this.Url);
            foreach (Cookie cookie in cookies)
            {
                if (cookie.Name == "CSRFToken")
                {
                    this.SessionCSRFToken = cookie.Value;
                    break;
                }
            }
        }

        public void CloseSession()
        {
            this.CloseSession(false);
        }

        /// <summary>
        /// With localOnly the server is not contacted and only the local session state is
        /// discarded. GetResponse uses this after a 401 or 403, where the server session is already
        /// unusable.
        /// </summary>
        public void CloseSession(bool localOnly)
        {
            // With no open session there is nothing to end, which also makes repeated calls and
            // the finalizer's call harmless.
            if (string.IsNullOrEmpty(this.SessionCSRFToken))
            {
                return;
            }

            if (!localOnly)
            {
                // GetResponse calls InitSession first, but that returns at once because the token
                // is still set, so this request runs inside the session being closed.
                using (var response = GetResponse("/server/__quit__", "GET"))
                {
                }
            }

            this.SessionCSRFToken = "";
            this.CookieContainer = new CookieContainer();
        }

        #endregion

        #region Responses

        /// <summary>
        /// Central request method used by every API call. It ensures a session exists, then builds
        /// and sends the request, adding caller headers and an optional body.
        /// </summary>
        public HttpWebResponse GetResponse(string path, string method, HttpWebRequestContent content, NameValueCollection headers)
        {
            int counter = 0;

            this.InitSession();

            // At most two attempts are made. With two 401 or 403 responses in a row, counter goes
            // 0, 1, 2, the loop ends, and an InvalidOperationException is thrown.
            while (counter < 2)
            {
                HttpWebRequest webRequest;
                HttpWebResponse response;

                try
                {
                    webRequest = CreateRequest(path, method);
                    if (headers != null)
                    {
                        // Caller headers are added after CreateRequest, so they are sent together
                        // with the authorization and CSRF headers set there.
                        webRequest.Headers.Add(headers);
                    }
                    if (content != null)
                    {
                        // The content type is a header, so it is set before the body is opened;
                        // any other status or network error is rethrown unchanged.
                        webRequest.ContentType = content.ContentType.ToString();
                        // The body is written synchronously through the request stream before
                        // GetResponse sends the request. On a retry the same content object is
                        // written again.
                        using (var stream = webRequest.GetRequestStream())
                        {
                            content.WriteRequestStream(stream);
                        }

                    }
                    response = webRequest.GetResponse() as HttpWebResponse;
                }
                catch (WebException wse)
                {
                    if (wse.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpWebResponse r = wse.Response as HttpWebResponse;
                        // Only Forbidden and Unauthorized are treated as an expired session. Any
                        // other HTTP status, and every non-protocol failure such as a timeout, is
                        // rethrown to the caller.
                        if (r != null && new HttpStatusCode[] { HttpStatusCode.Forbidden, HttpStatusCode.Unauthorized }.Contains(r.StatusCode))
                        {
                            // The session is discarded locally and a new one is opened with fresh
                            // cookies and token before the next loop pass.
                            this.CloseSession(true);
                            this.InitSession();
                            counter++;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    else
                    {
                        throw;
                    }
                    continue;
                }
                return response;
            }
            throw new InvalidOperationException();
        }

        public HttpWebResponse GetResponse(string path, string method, HttpWebRequestContent content)
        {
            return GetResponse(path, method, content, null);
        }

        public HttpWebResponse GetResponse(string path, string method, NameValueCollection headers)
        {
            return GetResponse(path, method, null, headers);
        }

        public HttpWebResponse GetResponse(string path, string method)
        {
            return GetResponse(path, method, (HttpWebRequestContent)null, null);
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Reads a whole response body as JSON. A null response gives null; any media type other
        /// than exactly "application/json" throws InvalidOperationException.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected JToken ResponseAsJson(WebResponse response)
        {
            if (response == null)
                return null;

            JToken result = null;

            // The header is parsed with System.Net.Mime.ContentType. For "application/json;
            // charset=utf-8", MediaType is "application/json" and CharSet selects UTF-8; without a
            // charset, Encoding.Default is used.
            var contentType = new ContentType(response.Headers["Content-Type"]);
            var encoding = Encoding.Default;
            if (contentType.CharSet != null)
            {
                encoding = Encoding.GetEncoding(contentType.CharSet);
            }

            if (contentType.MediaType != "application/json")
            {
                throw new InvalidOperationException("Unsupported media type '" + contentType.MediaType + "'");
            }

            using (var stream = response.GetResponseStream())
            {
                result = JToken.Parse((new StreamReader(stream, encoding).ReadToEnd()));
            }
            return result;
        }

        #endregion

        #region Document Metadata

        public Metadata GetDocumentMetadata(ForeignId foreignId)
        {
            return GetDocumentMetadata(foreignId, "");
        }

        /// <summary>
        /// Link-state values passed to GetDocumentMetadata. "" and any value other than "C" or "A"
        /// fetch the exact ZNummer@ZIndex; "C" and "A" resolve another version as done in
        /// GetDocumentMetadataAsJson.
        /// </summary>
        public const string LinkStateFrozen = "";
        public const string LinkStateCurrent = "C";
        public const string LinkStateApproved = "A";

        /// <summary>
        /// Fetches the document JSON for the link state, picks the file matching foreignId's
        /// CdbfObjectId or else the primary file, and adds the "draderex:" and "cdbf:" fields
        /// before loading Metadata.
        /// </summary>
        public Metadata GetDocumentMetadata(ForeignId foreignId, string linkState)
        {
            JObject jsonMetadata = null;
            Metadata result = new Metadata();

            jsonMetadata = GetDocumentMetadataAsJson(foreignId, linkState);
            JObject jsonFileMetadata = GetCurrentFileMetadata(foreignId, jsonMetadata);

            this.AppendDraderexFieldsToMetadata(jsonMetadata);
            this.AppendFileMetadataToMetadata(jsonMetadata, jsonFileMetadata);

            result.FromJsonToken(jsonMetadata);
            return result;
        }

        public JArray SearchDocumentsAsJson(string filter, string orderBy, bool allVersions)
        {
            JArray resultObjects = null;

            // Filter and order are escaped with Uri.EscapeUriString, so a filter "a eq 1" becomes
            // "$filter=a%20eq%201". Empty orderBy and false allVersions leave their parameters
            // out.
            var query = string.Format("$filter={0}", Uri.EscapeUriString(filter))
                + (!String.IsNullOrEmpty(orderBy) ? string.Format("&$orderby={0}", Uri.EscapeUriString(orderBy)) : "")
                + (allVersions ? "&all_versions=1" : "")
                ;
            using (var response = GetResponse("/api/v1/collection/document?" + query, "GET"))
            {
                JObject jsonResult = ResponseAsJson(response) as JObject;
                // Null is returned when the body is not an object or has no "objects" array, so
                // callers see null instead of an empty array.
                if (jsonResult != null && jsonResult.ContainsKey("objects"))
                {
                    resultObjects = jsonResult["objects"] as JArray;
                }
            }
            return resultObjects;
        }

        /// <summary>
        /// With allFiles, each document yields one Metadata per file target, and documents without
        /// "relship:files" or "targets" yield none. Otherwise each document yields one Metadata
        /// merged with its primary, or else first, file. Returns null when the search returned
        /// null.
        /// </summary>
        public Metadata[] SearchDocuments(string filter, string orderBy, bool allVersions, bool allFiles)
        {
            Metadata[] result = null;

            JArray jsonDocuments = this.SearchDocumentsAsJson(filter, orderBy, allVersions);
            if (jsonDocuments != null)
            {
                List<Metadata> resultList = new List<Metadata>();
                // Every element is cast to JObject, so a non-object entry in "objects" throws
                // InvalidCastException.
                foreach (JObject jsonDocument in jsonDocuments)
                {
                    if (allFiles)
                    {
                        if (jsonDocument.ContainsKey("relship:files"))
                        {
                            JObject jsonFiles = (JObject)jsonDocument["relship:files"];
                            if (jsonFiles.ContainsKey("targets"))
                            {
                                JArray jsonTargets = (JArray)jsonFiles["targets"];
                                foreach (JObject jsonTarget in jsonTargets)
                                {
                                    // The copy keeps the "cdbf:" and "draderex:" fields of one file
                                    // from reaching the next file's entry, since JObject.Add
                                    // throws on duplicate keys.
                                    JObject jsonMetadata = new JObject(jsonDocument);
                                    this.AppendFileMetadataToMetadata(jsonMetadata, jsonTarget);
                                    this.AppendDraderexFieldsToMetadata(jsonMetadata);
                                    resultList.Add(new Metadata(jsonMetadata));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Passing a null foreignId makes GetCurrentFileMetadata choose the primary
                        // file, or else the first file, for each document.
                        JObject jsonFileDocument = GetCurrentFileMetadata(null, jsonDocument);
                        // Unlike the allFiles branch, the search result object is enriched in
                        // place because it is used only once.
                        this.AppendFileMetadataToMetadata(jsonDocument, jsonFileDocument);

                        this.AppendDraderexFieldsToMetadata(jsonDocument);
                        resultList.Add(new Metadata(jsonDocument));
                    }
                }
                result = resultList.ToArray();
            }

            return result;
        }

        public JObject GetDocumentMetadataAsJson(ForeignId foreignId)
        {
            return GetDocumentMetadataAsJson(foreignId, "");
        }

        /// <summary>
        /// Throws on a null foreignId and returns null when the server gives no matching object.
        /// </summary>
        public JObject GetDocumentMetadataAsJson(ForeignId foreignId, string linkState)
        {
            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }

            JObject resultMetadata = null;
            // For "A", a search on the number sorted by z_index descending returns the highest
            // index first, and that entry is used without a second request.
            if (linkState != null && linkState == LinkStateApproved)
            {
                var query = string.Format("z_nummer eq '{0}'", foreignId.ZNummer);
                JArray jsonDocuments = this.SearchDocumentsAsJson(query, "z_index DESC", false);
                if (jsonDocuments != null && jsonDocuments.Count > 0)
                {
                    resultMetadata = (JObject)jsonDocuments[0];
                }
            }
            else if (linkState != null && linkState == LinkStateCurrent)
            {
                // For "C", the Versions relation of the given version lists the URLs of all
                // versions of the document.
                using (var response = GetResponse("/api/v1/collection/document/" + foreignId.ZNummer + "@" + foreignId.ZIndex + "/relship/Versions", "GET"))
                {
                    JObject jsonDocument = ResponseAsJson(response) as JObject;
                    if (jsonDocument != null && jsonDocument.ContainsKey("targets"))
                    {
                        JArray jsonVersions = (JArray)jsonDocument["targets"];
                        // The sorted set drops duplicate URLs, and Last() picks the one that sorts
                        // highest under the default string comparer. That URL is then fetched as a
                        // full document.
                        SortedSet<string> urls = new SortedSet<string>();
                        foreach (JValue version in jsonVersions)
                        {
                            urls.Add(version.Value<string>());
                        }
                        if (urls.Count > 0)
                        {
                            using (var metadataResponse = GetResponse(urls.Last(), "GET"))
                            {
                                resultMetadata = ResponseAsJson(metadataResponse) as JObject;
                            }
                        }
                    }
                }
            }
            else
            {
                using (var response = GetResponse("/api/v1/collection/document/" + foreignId.ZNummer + "@" + foreignId.ZIndex, "GET"))
                {
                    resultMetadata = ResponseAsJson(response) as JObject;
                }
            }
            return resultMetadata;
        }

        /// <summary>
        /// Chooses one entry of the document's "relship:files" targets. Returns null when there are
        /// no files, or when an explicit CdbfObjectId matches no file.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public JObject GetCurrentFileMetadata(ForeignId foreignId, JObject jsonMetadata)
        {
            JObject resultFiles = null;
            if (jsonMetadata != null && jsonMetadata.ContainsKey("relship:files"))
            {
                JObject jsonFiles = (JObject)jsonMetadata["relship:files"];
                if (jsonFiles.ContainsKey("targets"))
                {
                    JArray jsonTargets = (JArray)jsonFiles["targets"];
                    // Without an explicit file id the target with "cdbf_primary" equal to 1 wins.
                    // If none has it, the first target is used.
                    if (foreignId == null || String.IsNullOrEmpty(foreignId.CdbfObjectId))
                    {
                        resultFiles = (JObject)jsonTargets.Where(cdbf_file => (Int32)cdbf_file["cdbf_primary"] == 1).FirstOrDefault();
                        if (resultFiles == null)
                        {
                            resultFiles = (JObject)jsonTargets.FirstOrDefault();
                        }
                    }
                    else
                    {
                        resultFiles = (JObject)jsonTargets.Where(cdbf_file => (string)cdbf_file["cdb_object_id"] == foreignId.CdbfObjectId).FirstOrDefault();
                    }
                }
            }
            return resultFiles;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void AppendFileMetadataToMetadata(JObject jsonMetadata, JObject jsonFileMetadata)
        {
            if (jsonMetadata != null && jsonFileMetadata != null)
            {
                foreach (KeyValuePair<String, JToken> item in jsonFileMetadata)
                {
                    string column = item.Key;
                    JToken value = item.Value;

                    // The indexer overwrites, so applying another file's fields replaces earlier
                    // "cdbf:" values instead of failing.
                    jsonMetadata["cdbf:" + column] = value;
                }
            }
        }

        /// <summary>
        /// Adds "draderex:DocumentTypeId", "draderex:DocumentTypeDE" and "draderex:DocumentTypeEN",
        /// each joining two category values with ":". Missing values become empty, so z_categ1 "10"
        /// without z_categ2 gives "10:".
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void AppendDraderexFieldsToMetadata(JObject jsonMetadata)
        {
            if (jsonMetadata != null)
            {
                JToken columnValue;

                string category1s = "";
                string category2s = "";
                if (jsonMetadata.TryGetValue("z_categ1", out columnValue))
                {
                    category1s = (string)columnValue;
                }
                if (jsonMetadata.TryGetValue("z_categ2", out columnValue))
                {
                    category2s = (string)columnValue;
                }
                // JObject.Add throws if the key already exists, so this method can run only once
                // per object.
                jsonMetadata.Add("draderex:DocumentTypeId", new JValue(string.Format("{0}:{1}", category1s, category2s)));

                string category1de = "";
                string category2de = "";
                if (jsonMetadata.TryGetValue("category1_name_de", out columnValue))
                {
                    category1de = (string)columnValue;
                }
                if (jsonMetadata.TryGetValue("category2_name_de", out columnValue))
                {
                    category2de = (string)columnValue;
                }
                jsonMetadata.Add("draderex:DocumentTypeDE", new JValue(string.Format("{0}:{1}", category1de, category2de)));

                string category1en = "";
                string category2en = "";
                if (jsonMetadata.TryGetValue("category1_name_en", out columnValue))
                {
                    category1en = (string)columnValue;
                }
                if (jsonMetadata.TryGetValue("category2_name_en", out columnValue))
                {
                    category2en = (string)columnValue;
                }
                jsonMetadata.Add("draderex:DocumentTypeEN", new JValue(string.Format("{0}:{1}", category1en, category2en)));
            }
        }

        /// <summary>
        /// Not cached: each call, including every metadata write and every StoreDocument, fetches
        /// the schema again.
        /// </summary>
        [SuppressMessage("Microsoft.Design","CA1024:UsePropertiesWhereAppropriate")]
        public JObject GetDocumentSchemaAsJson()
        {
            JObject result = null;
            using (var response = GetResponse("/api/v1/class/document", "GET"))
            {
                result = ResponseAsJson(response) as JObject;
            }
            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public DocumentSchema GetDocumentSchema()
        {
            return new DocumentSchema(GetDocumentSchemaAsJson());
        }

        /// <summary>
        /// Serializes the metadata against a freshly fetched schema, sends it with PUT to
        /// ZNummer@ZIndex, and returns the server's reply object.
        /// </summary>
        public JObject SetDocumentMetadataAsJson(ForeignId foreignId, Metadata metadata)
        {
            if (foreignId == null)
            {
                throw new ArgumentNullException("foreignId");
            }
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            JObject result = null;
            using (var response = GetResponse("/api/v1/collection/document/" + foreignId.ZNummer + "@" + foreignId.ZIndex, "PUT", new HttpWebRequestContent(metadata.SerializeAsJson(GetDocumentSchema()), "application/json")))
            {
                result = ResponseAsJson(response) as JObject;
            }
            return result;
        }

        /// <summary>
        /// Applies the same file selection and "draderex:"/"cdbf:" enrichment as
        /// GetDocumentMetadata, but to the object returned by the PUT.
        /// </summary>
        public Metadata SetDocumentMetadata(ForeignId foreignId, Metadata metadata)
        {
            JObject jsonMetadata = null;
            Metadata result = new Metadata();

            jsonMetadata = this.SetDocumentMetadataAsJson(foreignId, metadata);
            JObject jsonFileMetadata = GetCurrentFileMetadata(foreignId, jsonMetadata);

            this.AppendDraderexFieldsToMetadata(jsonMetadata);
            this.AppendFileMetadataToMetadata(jsonMetadata, jsonFileMetadata);

            result.FromJsonToken(jsonMetadata);
            return result;
        }

        #endregion

        #region Document Attributes

        /// <summary>
        /// Per-instance cache filled on the first complete answer and never cleared. It stays null
        /// while the server reports an incomplete result.
        /// </summary>
        DocumentTypes CachedDocumentTypes;

        [SuppressMessage("Microsoft.Design","CA1024:UsePropertiesWhereAppropriate")]
        public DocumentTypes GetDocumentTypes()
        {
            if (this.CachedDocumentTypes == null)
            {
                using (var response = GetResponse("/api/v1/collection/doc_categs", "GET"))
                {
                    var jsonDocumentTypes = ResponseAsJson(response);

                    // An incomplete answer is neither used nor cached, so the method returns null
                    // and the next call asks the server again.
                    if (jsonDocumentTypes.Value<bool>("result_complete"))
                    {
                        DocumentTypes docTypes = new DocumentTypes();
                        foreach (JObject docType in (JArray)jsonDocumentTypes["objects"])
                        {
                            // Top-level categories without "parent_id" are skipped, so every key
                            // has the form "parent:category".
                            if (!String.IsNullOrEmpty(docType.Value<String>("parent_id")))
                            {
                                // For parent_id "10", categ_id "20", parent_name "A" and name "B",
                                // the entry is "10:20" mapped to "A:B". Without a parent name,
                                // only "B" is stored.
                                string docTypeId = (!String.IsNullOrEmpty(docType.Value<String>("parent_id")) ? docType["parent_id"] + ":" : "") + docType["categ_id"];
                                string docTypeName = (!String.IsNullOrEmpty(docType.Value<String>("parent_name")) ? docType["parent_name"] + ":" : "") + docType["name"];
                                docTypes[docTypeId] = docTypeName;
                            }
                        }
                        this.CachedDocumentTypes = docTypes;
                    }
                }
            }
            return this.CachedDocumentTypes;
        }

        #endregion

        #region Document Content

        public ForeignId StoreDocument(string fileName, Metadata metadata)
        {
            return this.StoreDocument(fileName, metadata, null);
        }

        /// <summary>
        /// Creates the document record from the metadata and then uploads the file as its primary
        /// file. The caller's Metadata object is changed in place and reloaded from the server's
        /// reply.
        /// </summary>
        public ForeignId StoreDocument(string fileName, Metadata metadata, string docTypeId)
        {
            ForeignId foreignId = "";

            // The file is opened first, so a missing or locked file fails before anything is
            // created on the server. The stream stays open until the upload finishes.
            using (var fileStream = File.OpenRead(fileName))
            {
                if (metadata == null)
                {
                    metadata = new Metadata();
                }
                if (!String.IsNullOrEmpty(docTypeId))
                {
                    metadata.DocumentType = docTypeId;
                }
                // A record without a class name is created as "document", and an empty title
                // becomes the file name without extension.
                if (!metadata.TryGetValue("cdb_classname", out string documentType) || String.IsNullOrEmpty(documentType))
                {
                    metadata["cdb_classname"] = "document";
                }
                if (!metadata.TryGetValue("titel", out string title) || String.IsNullOrEmpty(title))
                {
                    metadata["titel"] = Path.GetFileNameWithoutExtension(fileName);
                }
                string metadataAsSerializedJson = metadata.SerializeAsJson(this.GetDocumentSchema());
                using (var response = GetResponse("/api/v1/collection/document", "POST", new HttpWebRequestContent(metadataAsSerializedJson, "application/json")))
                {
                    // The reply to the POST holds the number and index assigned by the server.
                    // These form the key used in the upload URL below.
                    metadata.FromJsonToken((JObject)ResponseAsJson(response));
                    foreignId = metadata.ForeignIdDocOnly;
                }

                // File attributes go in a JSON part named "metadata" next to the raw "content"
                // part, marking the upload as the primary file.
                var fileMetadata = new Dictionary<string, string>();
                fileMetadata["cdbf_name"] = Path.GetFileName(fileName);
                fileMetadata["cdbf_primary"] = "1";

                var multipartContent = new HttpWebRequestContentMultipart();
                multipartContent.Add("content", new HttpWebRequestContent(fileStream, "application/octet-stream"));
                multipartContent.Add("metadata", new HttpWebRequestContent(JsonConvert.SerializeObject(fileMetadata), "application/json"));

                using (GetResponse("/api/v1/collection/document/" + foreignId.ZNummer + "@" + foreignId.ZIndex + "/files", "POST", multipartContent))
                {
                }
            }
            return foreignId;
        }

        /// <summary>
        /// Downloads the file of the given document into path, or into the temp folder when path is
        /// empty, and returns the full path written.
        /// </summary>
        public string RetrieveDocumentFile(ForeignId foreignId, string path, bool uniqueName)
        {
            string fileName = "";
            path = string.IsNullOrEmpty(path) ? Path.GetTempPath() : path;
            // Uses the default link state, so the exact version in foreignId is read, and that
            // version's chosen file supplies the name and download URL.
            var metadata = this.GetDocumentMetadata(foreignId);
            string filename = metadata["cdbf:cdbf_name"];
            if (uniqueName)
            {
                // The file object id goes before the extension, so "plan.pdf" with id "abc" is
                // saved as "plan_abc.pdf", keeping downloads of same-named files apart.
                fileName = Path.Combine(path, Path.GetFileNameWithoutExtension(filename) + "_" + metadata["cdbf:cdb_object_id"] + Path.GetExtension(filename));
            }
            else
            {
                fileName = Path.Combine(path, Path.GetFileName(filename));

            }
            string location = metadata["cdbf:@id"];
            // The "@id" value is normally an absolute URL, which CreateRequest uses as is; the
            // download still goes through the session and retry handling of GetResponse.
            using (var response = GetResponse(location, "GET"))
            {
                // File.Create overwrites any existing file of that name.
                using (var fileStream = File.Create(fileName))
                {
                    using (var stream = response.GetResponseStream())
                    {
                        stream.CopyTo(fileStream);
                    }
                    // Cuts the file off at the last byte written, so no stale data follows the
                    // downloaded content.
                    fileStream.SetLength(fileStream.Position);
                }
            }
            return fileName;
        }

        #endregion
    }
}
