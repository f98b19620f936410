/*
 * Exposes a string-array call surface over Connector objects for a script caller. Create builds a
 * Connector and files it under a numeric id in a static table. The other calls look it up by that
 * id through GetConnector, and Destroy removes it and closes its session. Each public call catches
 * any exception from its work and returns it as status, message and debug text in its result
 * array. Metadata arrives as serialized text and is rebuilt into Metadata, and results go back
 * serialized with SimpleSerializer or converted to string. The id table and counter are static, so
 * all instances share one set of connectors, guarded by locking the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Text;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

namespace draderex.DMS.CIMDatabase
{

    /* Connector Interface. Utilizing connector instances allow passing of complex objects to Actuate script */
    public class ConnectorVO
    {
        /// <summary>
        /// Positions in the result arrays: 0 holds the status text ("1" success, "0" failure), 1
        /// the error message, 2 the debug text and 3 the returned value. The methods index with
        /// literal numbers that match these values, so the two must stay aligned.
        /// </summary>
        public const int ConnectorResultSuccess = 0;
        public const int ConnectorResultStatus = 1;
        public const int ConnectorResultDebug = 2;
        public const int ConnectorResultValues = 3;

        /// <summary>
        /// Last id handed out. It starts at -1, so the first Create yields 0. Ids only grow and are
        /// not reused after Destroy.
        /// </summary>
        private static int connectorId = -1;
        /// <summary>
        /// Shared by every ConnectorVO instance. Every read and write locks this dictionary, so
        /// concurrent calls from different instances see one table.
        /// </summary>
        private static Dictionary<int, Connector> connectors = new Dictionary<int, Connector>();

        #region Public methods to be used by Actuate v12
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "username")]
        public string[] Create(string url, string username, string password)
        {
            // Four slots: status, message, debug text and the new id.
            string[] results = new string[4];
            Connector connector = null;
            int newId = -1;

            try
            {
                // Built before taking the lock, so a constructor that throws leaves the counter
                // untouched and consumes no id, and a slow constructor does not block other
                // callers.
                connector = new Connector(url, username, password);
                lock (connectors)
                {
                    // Increment and insert happen under one lock, so two concurrent Creates cannot
                    // get the same id; two calls in a fresh process get 0 and 1.
                    newId = ++connectorId;
                    connectors.Add(newId, connector);
                }

            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);
                // -1 in the value slot signals that no connector was registered.
                results[3] = (-1).ToString();

                return results;
            }

            results[0] = "1"; //status
            results[1] = "";
            results[2] = "";
            results[3] = newId.ToString();

            return results;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] Destroy(int connectorId)
        {
            // Only three slots, because Destroy returns no value.
            string[] results = new string[3];

            try
            {
                // Throws ArgumentException for an unknown id, which the catch reports as status
                // "0", so destroying the same id twice fails the second time.
                Connector connector = GetConnector(connectorId);
                lock (connectors)
                {
                    connectors.Remove(connectorId);
                }
                // The entry is removed before the session is closed, so even when CloseSession
                // throws, the id is gone and later calls with it fail as unknown.
                connector.CloseSession();
            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);

                return results;
            }

            results[0] = "1"; //status
            results[1] = "";
            results[2] = "";

            return results;
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] GetDocumentTypes(int connectorId)
        {
            string[] results = new string[4];

            try
            {
                // On failure the value slot is left null rather than empty.
                DocumentTypes documentTypes = GetConnector(connectorId).GetDocumentTypes();

                results[0] = "1"; //status
                results[1] = ""; // message
                results[2] = ""; // debug
                results[3] = SimpleSerializer.Serialize(documentTypes); // values serialized
                return results;
            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);

                return results;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] StoreDocument(int connectorId, string filename, string metadataSerialized, string docTypeId)
        {
            string[] results = new string[4];

            try
            {
                // The text must deserialize to a Dictionary<string, object>, or the cast throws. A
                // null value in it makes the Metadata constructor's ToString throw. Both cases end
                // in the catch as status "0".
                Metadata metadata = new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));
                ForeignId foreignId =  GetConnector(connectorId).StoreDocument(filename, metadata, docTypeId);

                results[0] = "1"; //status
                results[1] = ""; // message
                results[2] = ""; // debug
                // Storing the ForeignId in a string slot uses its implicit conversion, giving text
                // such as number@index or number@index@objectid.
                results[3] = foreignId; // values serialized
                return results;
            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);

                return results;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
        public string[] GetDocumentMetadata(int connectorId, string foreignId, string linkstate)
        {
            string[] results = new string[4];

            try
            {
                Metadata metadata = GetConnector(connectorId).GetDocumentMetadata(foreignId, linkstate);
                
                results[0] = "1"; //status
                results[1] = ""; // message
                results[2] = ""; // debug
                results[3] = SimpleSerializer.Serialize(metadata); // values serialized
                return results;
            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);

                return results;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] SearchDocuments(int connectorId, string filter, string orderBy, bool allVersions, bool allFiles)
        {
            string[] results = new string[4];

            try
            {
                // The whole array of results is serialized into the single value slot.
                Metadata[] metadata = GetConnector(connectorId).SearchDocuments(filter, orderBy, allVersions, allFiles);

                results[0] = "1"; //status
                results[1] = ""; // message
                results[2] = ""; // debug
                results[3] = SimpleSerializer.Serialize(metadata); // values serialized
                return results;
            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);

                return results;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] RetrieveDocumentFile(int connectorId, string foreignId, string path, bool uniqueName)
        {
            string[] results = new string[4];

            try
            {
                // The file name comes back as plain text, without serialization.
                string filename = GetConnector(connectorId).RetrieveDocumentFile(foreignId, path, uniqueName);

                results[0] = "1"; //status
                results[1] = ""; // message
                results[2] = ""; // debug
                results[3] = filename; // values serialized
                return results;
            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);

                return results;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] SetDocumentMetadata(int connectorId, string foreignId, string metadataSerialized)
        {
            string[] results = new string[4];

            try
            {
                // Follows the same deserialization rules as StoreDocument.
                Metadata metadata = new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));
                
                Metadata metadataReturn = GetConnector(connectorId).SetDocumentMetadata(foreignId, metadata);

                results[0] = "1"; //status
                results[1] = ""; // message
                results[2] = ""; // debug
                // Returns the metadata the connector reports after the update, not the input that
                // was sent.
                results[3] = SimpleSerializer.Serialize(metadataReturn); // values serialized
                return results;
            }
            catch (Exception ex)
            {
                results[0] = "0"; //status
                results[1] = ex.Message;
                results[2] = GetDebugInfoFromException(ex);

                return results;
            }
        }

        #endregion

        // additional methods that are not part of the script interface
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected Connector GetConnector(int connectorId)
        {
            Connector connector;
            lock (connectors)
            {
                // TryGetValue leaves connector null on a miss. The null check below runs outside
                // the lock.
                connectors.TryGetValue(connectorId, out connector);
            }

            if (connector == null)
            {
                // For id 7 with no entry, the message reads: Unknown connector identifier '7'.
                throw new ArgumentException(string.Format("Unknown connector identifier '{0}'", connectorId));
            }

            return connector;
        }


        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected string GetDebugInfoFromException(Exception ex)
        {
            // Starts from the exception's full text (type, message and stack) and stays empty when
            // ex is null.
            string debugInfo = "";

            if (ex != null)
            {
                debugInfo = ex.ToString();
            }

            // For an HTTP error that carries a response, the server's reply body is appended, so
            // it reaches the caller together with the stack text.
            WebException webEx = ex as WebException;
            if (webEx != null)
            {
                HttpWebResponse webRes = webEx.Response as HttpWebResponse;
                if (webRes != null)
                {
                    // A missing or unreadable Content-Type header, or an unknown charset, keeps
                    // the default encoding so nothing escapes from inside a catch block.
                    // Used when the server names no usable charset.
                    Encoding encoding = Encoding.Default;
                    try
                    {
                        ContentType contentType = new ContentType(webRes.Headers["Content-Type"]);
                        if (contentType.CharSet != null)
                        {
                            encoding = Encoding.GetEncoding(contentType.CharSet);
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (FormatException)
                    {
                    }

                    using (Stream responseStream = webRes.GetResponseStream())
                    {
                        // Decoded with the header's charset or the default, then appended after a
                        // CRLF.
                        string responseData = new StreamReader(responseStream, encoding).ReadToEnd();
                        debugInfo = debugInfo + "\r\n" + responseData;
                    }
                }
            }

            return debugInfo;
        }
    }
}
