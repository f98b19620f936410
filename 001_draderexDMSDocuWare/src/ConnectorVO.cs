using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Text;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

namespace draderex.DMS.DocuWare {
    /// <summary>
    /// Facade for the host application. Every public method returns a flat string array laid out by
    /// the index constants below and never lets an exception escape. Connectors live in a static
    /// table, so IDs stay valid across instances of this class.
    /// </summary>
    public class ConnectorVO {
        // Constants for the default structure of the connector result string
        public const int ConnectorResultSuccess = 0;
        /// <summary>
        /// Status holds the exception message on failure and is empty on success.
        /// </summary>
        public const int ConnectorResultStatus = 1;
        public const int ConnectorResultDebug = 2;
        /// <summary>
        /// Values is only present in four-element results. Destroy returns three elements, so
        /// callers must not read this slot there.
        /// </summary>
        public const int ConnectorResultValues = 3;
        //

        // Current active connector ID
        private static int connectorId = -1;
        // Connector list for all active connector IDs
        private static Dictionary<int, Connector> connectors = new Dictionary<int, Connector>();

        /*
         * Create and open a new system connection.
         * 
         * @param url - Server URL
         * @param username - Windows username
         * @param password - Windows Password
         * @param organization - DocuWare organization
         * @param documentTypeField - Document type DocuWare field name
         * 
         * @return - String array with the connector result structure new connector ID
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "username")]
        public string[] Create(
            string url, string username, string password, string organization, string documentTypeField
        ) {
            // Slot 0 is "1" or "0" as text, not a bool, so the host can read the array without
            // type conversion.
            string[] result = new string[4];

            Connector connector = null;
            try {
                // Building the connector opens the server session. If that throws, nothing is
                // registered and the ID counter is left unchanged.
                connector = new Connector(url, username, password, organization, documentTypeField);

                // The ID is incremented only after construction succeeds, so IDs start at 0 and
                // rise by one with each successful Create. The first connector gets 0 and the
                // second gets 1. IDs are never reused after Destroy. The static dictionary and
                // counter are not locked.
                connectors.Add(++connectorId, connector);
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
                // "-1" in the values slot is the failed-create marker. It matches the initial
                // counter value, which is never handed out.
                result[ConnectorResultValues] = "-1";

                return result;
            }

            result[ConnectorResultSuccess] = "1";
            result[ConnectorResultStatus] = "";
            result[ConnectorResultDebug] = "";
            // The string form of the new ID is the handle the host must pass to every other
            // method.
            result[ConnectorResultValues] = connectorId.ToString();

            return result;
        }

        /*
         * Destroy the connector
         * 
         * @param connectorId - The ID received by the "Create"-method
         * 
         * @return - String array with the connector result structure
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] Destroy(int connectorId) {
            string[] result = new string[3];

            try {
                // Looking the connector up first makes an unknown ID fail with the
                // ArgumentException from GetConnector, before anything is removed.
                Connector connector = GetConnector(connectorId);
                // The entry is removed before the session is closed, so the ID becomes unusable
                // even if CloseSession throws. In that case the error is still reported to the
                // host.
                connectors.Remove(connectorId);
                connector.CloseSession();
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }

            result[ConnectorResultSuccess] = "1";
            result[ConnectorResultStatus] = "";
            result[ConnectorResultDebug] = "";

            return result;
        }

        /*
         * Returns an file cabinet dictionary by executing GET-Request
         *
         * @param connectorId - The ID received by the "Create"-method
         * @param withBaskets - Set to true to also include basket file cabinets
         * 
         * @return - String array with the connector result structure
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] GetFileCabinets(int connectorId, bool withBaskets) {
            string[] result = new string[4];
            
            try {
                // withBaskets is passed straight through. The dictionary is sorted by key because
                // it derives from SortedDictionary.
                FileCabinetDictionary fileCabinets = GetConnector(connectorId).GetFileCabinetDictionary(withBaskets);

                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                // The sorted dictionary is converted implicitly to Dictionary<string, object> for
                // the serializer.
                result[ConnectorResultValues] = SimpleSerializer.Serialize(fileCabinets);

                return result;
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }

        /* 
         * Store a new document into DocuWare
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @param filename - The file to store
         * @param metadataSerialized - Metadata as an XML file 
         * @param fileCabinetId - The File cabinet 
         * 
         * @return - String array with the connector result structure
         *           and the foreign ID
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] StoreDocument(
            int connectorId, string filename, string metadataSerialized, string fileCabinetId, string fileCabinetName
        ) {
            string[] result = new string[4];

            try {
                // The serialized metadata must deserialize to a Dictionary<string, object>. Any
                // other shape throws InvalidCastException, which is reported through the failure
                // slots. Every value is turned into a string with ToString.
                Metadata metadata = 
                    new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));

                ForeignId foreignId = GetConnector(connectorId).StoreDocument(
                    filename, metadata, fileCabinetId, fileCabinetName
                );

                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                // The ForeignId is converted implicitly to its "cabinet@docId@version" string
                // form.
                result[ConnectorResultValues] = foreignId;

                return result;
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }

        /* 
         * Retrieve the document metadata of a selected version
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @param foreignId - foreignId string
         * 
         * @return - String array with the connector result structure
         *           and the metadata
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
        public string[] GetDocumentMetadata(int connectorId, string foreignId, string linkstate) {
            string[] result = new string[4];

            try {
                // The incoming string is parsed into a ForeignId by the implicit conversion.
                // Missing parts become null or 0 instead of throwing.
                Metadata metadata = GetConnector(connectorId).GetDocumentMetadata((ForeignId)foreignId, linkstate);

                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                result[ConnectorResultValues] = SimpleSerializer.Serialize(metadata);

                return result;
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }

        /* 
         * Retrieve the web client URI
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @param foreignId - foreignId string
         * @param linkstate - "B" -1. Blank version, "N" -1. new version (recommended),
         *                    "E" -2. existing version
         * @param action - 1...display document 2...edit document 3...search
         * 
         * @return - String array with the connector result structure
         *           and the metadata
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
        public string[] GetDocumentWebClientUri(int connectorId, string foreignId, string linkstate, int action) {
            string[] result = new string[4];

            try {
                // The integer action is cast to the enum without a range check. Any int is
                // accepted here, and validation is left to the connector.
                string path = GetConnector(connectorId).GetDocumentWebClientUri(
                    (ForeignId)foreignId, linkstate, (Connector.DocumentWebClientUriAction)action
                ).ToString();

                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                result[ConnectorResultValues] = path;

                return result;
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }

        /*
         * Search documents
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @param filterSerialized - The selection criteria serialized
         * @param fileCabinetId - The File cabinet ID of the document
         * @param fileCabinetName - Optional DocuWare file cabinet name
         * @param allVersions - Search all versions of the documents if true
         * 
         * @return - String array with the connector result structure including the matching documents
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] SearchDocuments(
            int connectorId, string filterSerialized, string fileCabinetId, string fileCabinetName, bool allVersions
        ) {
            string[] result = new string[4];

            try {
                Connector connector = GetConnector(connectorId);
                
                // The filter must deserialize to a Dictionary<string, object>, just like the
                // metadata in StoreDocument.
                SearchConditions filter = new SearchConditions(
                    (Dictionary<string, object>)SimpleSerializer.Deserialize(filterSerialized)
                );
                
                Metadata[] metadatas = connector.SearchDocuments(filter, fileCabinetId, fileCabinetName, allVersions);
                
                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                // An array of metadata dictionaries is serialized. An empty array is still a
                // success.
                result[ConnectorResultValues] = SimpleSerializer.Serialize(metadatas);
                
                return result;

            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }

        /* 
         * Get the document file from DocuWare to a local path
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @param foreignId - foreignId string
         * @param path - Local path to store the file
         * @param uniqueName - Generate a unique name if true
         * 
         * @return - String array with the connector result structure
         *           and the path+filename of the stored document
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] RetrieveDocumentFile(int connectorId, string foreignId, string path, bool uniqueName) {
            string[] result = new string[4];
            try {
                // Linkstate is fixed to "N" here. Unlike GetDocumentMetadata, the host cannot
                // choose the version state for file retrieval.
                String filename =
                    GetConnector(connectorId).RetrieveDocumentFile((ForeignId)foreignId, path, uniqueName, "N");

                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                result[ConnectorResultValues] = filename;

                return result;
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }

        /* 
         * Extract the foreign ID from the web client URL
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @param url - the web client URL as string
         * 
         * @return - string array with the connector result structure
         *           and the foreignId if sucessful
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "1#")]
        public string[] GetForeignIdFromUrl(int connectorId, string url) {
            string[] result = new string[4];
            try {
                // The explicit cast uses ForeignId's implicit string operator, so the result is in
                // "cabinet@docId@version" form.
                string foreignId = (string)GetConnector(connectorId).GetForeignIdFromUrl(url);

                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                result[ConnectorResultValues] = foreignId;

                return result;
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }


        /* 
         * Put metadata to a selected document version
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @param foreignId - foreignId string
         * @param metadataSerialized - New metadata values to store in simple-serialized form
         * 
         * @return - String array with the connector result structure
         *           and the serialized metadata of the updated document version
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] SetDocumentMetadata(int connectorId, string foreignId, string metadataSerialized) {
            string[] result = new string[4];
            try {
                Metadata metadata =
                    new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));

                // The returned metadata reflects the stored document version, not the values that
                // were sent.
                Metadata newMetadata = 
                    GetConnector(connectorId).SetDocumentMetadata((ForeignId)foreignId, metadata);

                result[ConnectorResultSuccess] = "1";
                result[ConnectorResultStatus] = "";
                result[ConnectorResultDebug] = "";
                result[ConnectorResultValues] = SimpleSerializer.Serialize(newMetadata);

                return result;
            } catch (Exception ex) {
                result[ConnectorResultSuccess] = "0";
                result[ConnectorResultStatus] = ex.Message;
                result[ConnectorResultDebug] = GetDebugInfoFromException(ex);

                return result;
            }
        }

        /* 
         * Get the connector object for a selected connector ID
         * 
         * @param connectorId - The ID received by the "Create"-method
         * @throws - an ArgumentException if the ID is unknown
         * 
         * @return - The Connector object
         */
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected Connector GetConnector(int connectorId) {
            Connector connector;
            // A null entry is treated as unknown, just like a missing key.
            if (!connectors.TryGetValue(connectorId, out connector) || connector == null) {
                throw new ArgumentException(string.Format("Unknown connector identifier '{0}'", connectorId));
            }

            return connector;
        }

        /*
         * Get a string with debug info from an exception 
         * 
         * @param ex - Exception object
         * 
         * @return The debug info string (including response content)
         */
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected string GetDebugInfoFromException(Exception ex) {
            // A null exception yields an empty string rather than throwing.
            string debugInfo = "";
            if (ex != null) {
                debugInfo = ex.ToString();
            }

            WebException webEx = ex as WebException;
            if (webEx != null) {
                HttpWebResponse httpWebResponse = webEx.Response as HttpWebResponse;
                if (httpWebResponse != null) {
                    try {
                        // This parses the response Content-Type header to choose the decoding for the
                        // error body. If the header is missing or unusable, the body is left out.
                        ContentType respContentType = new ContentType(httpWebResponse.Headers["Content-Type"]);

                        // If no charset is declared, the system default ANSI code page is used.
                        Encoding respEncoding = Encoding.Default;
                        if (respContentType.CharSet != null) {
                            respEncoding = Encoding.GetEncoding(respContentType.CharSet);
                        }

                        // ReSharper disable AssignNullToNotNullAttribute
                        using (Stream stream = httpWebResponse.GetResponseStream()) {
                            string body = new StreamReader(stream, respEncoding).ReadToEnd();
                            // The server's response body is appended after the exception text,
                            // separated by CRLF, so server error details reach the host.
                            debugInfo += "\r\n" + body;
                        }
                        // ReSharper restore AssignNullToNotNullAttribute
                    } catch (Exception) {
                        // The exception text alone is returned.
                    }
                }
            }

            return debugInfo;
        }
    }
}
