/*
 * Exposes connector operations through methods that return string arrays instead of throwing. A
 * static, lock-guarded registry maps integer ids to Connector instances. The Create methods build
 * a connector and return its id, every other call resolves that id through GetConnector, and
 * Destroy removes it and closes its session. Each result array carries a "1"/"0" success flag, the
 * exception message, debug text from GetDebugInfoFromException, and, in all methods but Destroy, a
 * value slot. Depending on the method, that slot holds raw text or SimpleSerializer output.
 * Structured inputs such as metadata and search filters arrive serialized and are deserialized and
 * cast before the connector is called. Because the registry is static, an id issued through one
 * ConnectorVO instance can be used through any other.
 */
#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Text;

namespace draderex.DMS.ProFx
{
    public class ConnectorVO
    {
        /// <summary>
        /// These four constants match the array slots that the methods fill by literal index. Slot
        /// 0 holds "1" on success or "0" on failure, slot 1 the exception message, slot 2 the debug
        /// text and slot 3 the operation's value.
        /// </summary>
        public const int ConnectorResultSuccess = 0;
        public const int ConnectorResultStatus = 1;
        public const int ConnectorResultDebug = 2;
        public const int ConnectorResultValues = 3;
        /// <summary>
        /// Holds the last id handed out and is shared by all instances. Starting at -1 makes the
        /// first pre-increment yield 0, then 1, and so on. Destroy never lowers it, so a removed id
        /// is not reissued by the next create.
        /// </summary>
        private static int connectorId = -1;
        /// <summary>
        /// Maps each id to its live connector and is shared across every ConnectorVO instance. Each
        /// read or write of it in this class happens inside lock (connectors).
        /// </summary>
        private static Dictionary<int, Connector> connectors = new Dictionary<int, Connector>();

        /// <summary>
        /// Builds a connector and registers it under a fresh id, which is returned as text in slot
        /// 3. Create and CreateDebug both funnel into this method.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "username")]
        public string[] CreateDebugWithKonfigParams(string url, string username, string password, string docTypeFieldName, string approvalStateDefinition, bool debug, string konfigParams)
        {
            var result = new string[4];
            Connector connector = null;
            var newId = -1;
            try
            {
                // The Connector constructor runs before the lock is taken, so a slow construction
                // does not hold up other callers. If it throws, nothing has been added and no id
                // is consumed.
                connector = new Connector(url, username, password, docTypeFieldName, approvalStateDefinition, debug, konfigParams);
                lock (connectors)
                {
                    // Increment and insert share one lock, so two concurrent creates cannot take
                    // the same id or interleave their Add calls on the dictionary.
                    newId = ++connectorId;
                    connectors.Add(newId, connector);
                }
            }
            catch (Exception ex)
            {
                // On failure slot 3 is set to "-1" so the id slot is filled even then. The other
                // methods leave slot 3 null when they fail.
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                result[3]        = "-1";
                return result;
            }
            result[0] = "1";
            result[1] = "";
            result[2] = "";
            // The id just registered, for example 0 on the first call and 1 on the second.
            result[3] = newId.ToString();
            return result;
        }

        /// <summary>
        /// Forwards with debugging off and an empty konfigParams string.
        /// </summary>
        public string[] Create(string url, string username, string password, string docTypeFieldName, string approvalStateDefinition)
        {
            return this.CreateDebugWithKonfigParams(url, username, password, docTypeFieldName, approvalStateDefinition, false, "");
        }

        /// <summary>
        /// Same as Create, but passes the caller's debug flag through.
        /// </summary>
        public string[] CreateDebug(string url, string username, string password, string docTypeFieldName, string approvalStateDefinition, bool debug)
        {
            return this.CreateDebugWithKonfigParams(url, username, password, docTypeFieldName, approvalStateDefinition, debug, "");
        }

        /// <summary>
        /// Returns only three slots, since there is no value to report.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] Destroy(int connectorId)
        {
            var result = new string[3];
            try
            {
                // GetConnector runs first, so an unknown id fails with its ArgumentException
                // before the registry is touched.
                var connector = this.GetConnector(connectorId);
                lock (connectors)
                {
                    // The entry is removed before CloseSession runs, and the close happens outside
                    // the lock. If CloseSession throws, the id is already gone from the registry
                    // and the result still reports failure.
                    connectors.Remove(connectorId);
                }
                connector.CloseSession();
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
            result[0] = "1";
            result[1] = "";
            result[2] = "";
            return result;
        }

        /// <summary>
        /// Slot 3 holds the document types in SimpleSerializer form. Any exception, including an
        /// unknown id from GetConnector, becomes a "0" result with slot 3 left null.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] GetDocumentTypes(int connectorId)
        {
            var result = new string[4];
            try
            {
                var documentTypes = this.GetConnector(connectorId).GetDocumentTypes();
                result[0]         = "1";
                result[1]         = "";
                result[2]         = "";
                result[3]         = SimpleSerializer.Serialize(documentTypes);
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Passes foreignId and linkstate through unchanged and returns the metadata in serialized
        /// form in slot 3.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
        public string[] GetDocumentMetadata(int connectorId, string foreignId, string linkstate)
        {
            var result = new string[4];
            try
            {
                var metadata = this.GetConnector(connectorId).GetDocumentMetadata(foreignId, linkstate);
                result[0]    = "1";
                result[1]    = "";
                result[2]    = "";
                result[3]    = SimpleSerializer.Serialize(metadata);
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Stores the file named by filename with the given metadata and document type, and returns
        /// the connector's id for it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] StoreDocument(int connectorId, string filename, string metadataSerialized, string docTypeId)
        {
            var result = new string[4];
            try
            {
                // metadataSerialized must deserialize to a Dictionary<string, object>. Any other
                // shape makes the cast throw InvalidCastException, which the catch turns into a
                // failure result. The metadata is parsed before the connector is looked up.
                var metadata =
                    new Metadata((Dictionary<string, object>) SimpleSerializer.Deserialize(metadataSerialized));
                // The returned id goes into slot 3 as plain text, not serialized, unlike the
                // methods that return metadata or lists.
                var foreignId        = (string)(this.GetConnector(connectorId).StoreDocument(filename, metadata, docTypeId));
                result[0]            = "1";
                result[1]            = "";
                result[2]            = "";
                result[3]            = foreignId;
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// path and uniqueName are handed to the connector as given. The string the connector
        /// returns is placed in slot 3 unserialized.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] RetrieveDocumentFile(int connectorId, string foreignId, string linkstate, string path,
            bool uniqueName)
        {
            var result = new string[4];
            try
            {
                var file          = this.GetConnector(connectorId).RetrieveDocumentFile(foreignId, linkstate, path, uniqueName);
                result[0]         = "1";
                result[1]         = "";
                result[2]         = "";
                result[3]         = file;
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// filterSerialized must deserialize to a List&lt;object&gt;, which SearchConditions wraps.
        /// Here the connector is resolved before the filter is parsed, so an unknown id is reported
        /// ahead of a malformed filter.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] SearchDocuments(int connectorId, string filterSerialized, bool allVersions)
        {
            var result = new string[4];
            try
            {
                var connector         = this.GetConnector(connectorId);
                var searchCondition   = new SearchConditions((List<object>) SimpleSerializer.Deserialize(filterSerialized));
                var foundDocuments    = connector.SearchDocuments(searchCondition, allVersions);
                result[0]             = "1";
                result[1]             = "";
                result[2]             = "";
                result[3]             = SimpleSerializer.Serialize(foundDocuments);
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Follows the same flow as SearchDocuments but calls SearchParts. The found parts are
        /// serialized into slot 3.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] SearchParts(int connectorId, string filterSerialized, bool allVersions)
        {
            var result = new string[4];
            try
            {
                var connector         = this.GetConnector(connectorId);
                var searchCondition   = new SearchConditions((List<object>) SimpleSerializer.Deserialize(filterSerialized));
                var foundParts        = connector.SearchParts(searchCondition, allVersions);
                result[0]             = "1";
                result[1]             = "";
                result[2]             = "";
                result[3]             = SimpleSerializer.Serialize(foundParts);
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Deserializes the metadata, which must be dictionary-shaped, and applies it. What the
        /// connector returns as the resulting metadata is serialized into slot 3.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string[] SetDocumentMetadata(int connectorId, string foreignId, string metadataSerialized)
        {
            var result = new string[4];
            try
            {
                var metadata =
                    new Metadata((Dictionary<string, object>) SimpleSerializer.Deserialize(metadataSerialized));
                var newMetadata      = this.GetConnector(connectorId).SetDocumentMetadata(foreignId, metadata);
                result[0]            = "1";
                result[1]            = "";
                result[2]            = "";
                result[3]            = SimpleSerializer.Serialize(newMetadata);
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Slot 3 holds the string the connector returns for the link, unserialized.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] LinkDocumentWithPart(int connectorId, string docId, string artikel, string neutralNameArtikel)
        {
            var result = new string[4];
            try
            {
                var newArtikelId = (string)(this.GetConnector(connectorId).LinkDocumentWithPart(docId, artikel, neutralNameArtikel));
                result[0]        = "1";
                result[1]        = "";
                result[2]        = "";
                result[3]        = newArtikelId;
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// The connector's bool is encoded in slot 3 as "1" or "0", the same convention as the
        /// success flag. A call can therefore succeed in slot 0 and still report "0" in slot 3.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] ChangeStatus(int connectorId, string foreignId, string linkState, string status)
        {
            var result = new string[4];
            try
            {
                var ret          = this.GetConnector(connectorId).ChangeStatus(foreignId, linkState, status);
                result[0]        = "1";
                result[1]        = "";
                result[2]        = "";
                result[3]        = (ret ? "1" : "0");
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// The status string goes into slot 3 raw.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] GetStatus(int connectorId, string foreignId, string linkState)
        {
            var result = new string[4];
            try
            {
                var ret          = this.GetConnector(connectorId).GetStatus(foreignId, linkState);
                result[0]        = "1";
                result[1]        = "";
                result[2]        = "";
                result[3]        = ret;
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// The connector is looked up once and reused for both connector calls. Slot 3 ends up with
        /// the serialized status changes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] GetStatusChanges(int connectorId, string foreignId, string linkState)
        {
            var result = new string[4];
            try
            {
                var connector        = this.GetConnector(connectorId);
                var value            = connector.GetStatusChanges(foreignId, linkState);
                var documentTypes    = connector.GetDocumentTypes();
                result[3]            = SimpleSerializer.Serialize(documentTypes);
                result[0]            = "1";
                result[1]            = "";
                result[2]            = "";
                result[3]            = SimpleSerializer.Serialize(value);
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// The connector's bool is reported as "1" or "0" in slot 3.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] IntegratedClientInstalled(int connectorId)
        {
            var result = new string[4];
            try
            {
                var ret          = this.GetConnector(connectorId).IntegratedClientInstalled();
                result[0]        = "1";
                result[1]        = "";
                result[2]        = "";
                result[3]        = ret ? "1" : "0";
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Has the same shape as StoreDocument: dictionary-typed metadata in, raw id text in slot
        /// 3. It calls the connector's StoreDocumentIntegratedClient instead.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
        public string[] StoreDocumentIntegratedClient(int connectorId, string filename, string metadataSerialized,
            string docTypeId)
        {
            var result = new string[4];
            try
            {
                var metadata =
                    new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));
                var foreignId        = (string)(this.GetConnector(connectorId).StoreDocumentIntegratedClient(filename, metadata, docTypeId));
                result[0]            = "1";
                result[1]            = "";
                result[2]            = "";
                result[3]            = foreignId;
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Forwards with an empty PrfUIDNeutralName.
        /// </summary>
        public string[] EditDocumentIntegratedClient(int connectorId, string foreignId, string linkstate)
        {
            return this.EditDocumentIntegratedClientNew(connectorId, foreignId, linkstate, "");
        }

        /// <summary>
        /// There is no value to return, so slot 3 is "" on success; on failure it stays null.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "linkstate")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
        public string[] EditDocumentIntegratedClientNew(int connectorId, string foreignId, string linkstate, string PrfUIDNeutralName)
        {
            var result = new string[4];
            try
            {
                this.GetConnector(connectorId).EditDocumentIntegratedClient(foreignId, linkstate, PrfUIDNeutralName);
                result[0]    = "1";
                result[1]    = "";
                result[2]    = "";
                result[3]    = "";
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Returns the ids reported by the connector for the current selection, serialized in slot
        /// 3.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
        public string[] GetSelectedDocumentsIntegratedClient(int connectorId)
        {
            var result = new string[4];
            try
            {
                var documentIds          = this.GetConnector(connectorId).GetSelectedDocumentsIntegratedClient();
                result[0]                = "1";
                result[1]                = "";
                result[2]                = "";
                // Each element is cast to string before serializing, so slot 3 carries a
                // serialized string array. An element that cannot be cast makes ConvertAll throw,
                // and the call reports failure.
                result[3]                = SimpleSerializer.Serialize(Array.ConvertAll(documentIds, e => (string) e));
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// All five GetNeutralName methods pass their single string through SimpleSerializer.
        /// Callers must deserialize slot 3 to get the text back, unlike methods such as GetStatus
        /// that return raw text.
        /// </summary>
        public string[] GetNeutralNameGuid( int connectorId )
        {
            var result = new string[4];
            try
            {
                string guid = this.GetConnector(connectorId).GetNeutralNameGuid();
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = SimpleSerializer.Serialize(guid);
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Same pattern as GetNeutralNameGuid, for the file name.
        /// </summary>
        public string[] GetNeutralNameFileName( int connectorId )
        {
            var result = new string[4];
            try
            {
                string fileName = this.GetConnector(connectorId).GetNeutralNameFileName();
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = SimpleSerializer.Serialize(fileName);
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Same pattern as GetNeutralNameGuid, for the extension.
        /// </summary>
        public string[] GetNeutralNameExtension( int connectorId )
        {
            var result = new string[4];
            try
            {
                string extension = this.GetConnector(connectorId).GetNeutralNameExtension();
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = SimpleSerializer.Serialize(extension);
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Same pattern as GetNeutralNameGuid, for the document type.
        /// </summary>
        public string[] GetNeutralNameDocumentType( int connectorId )
        {
            var result = new string[4];
            try
            {
                string documentType = this.GetConnector(connectorId).GetNeutralNameDocumentType();
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = SimpleSerializer.Serialize(documentType);
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Same pattern as GetNeutralNameGuid, for the IDNR value.
        /// </summary>
        public string[] GetNeutralNameIDNR( int connectorId )
        {
            var result = new string[4];
            try
            {
                string idnr = this.GetConnector(connectorId).GetNeutralNameIDNR();
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = SimpleSerializer.Serialize(idnr);
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }
        /// <summary>
        /// Creates a new version for the document
        /// </summary>
        public string[] CreateVersion(int connectorId, string foreignId, string path)
        {
            // The new version id is serialized into slot 3, unlike the raw id text from
            // StoreDocument and LinkDocumentWithPart.
            var result = new string[4];
            try
            {
                string newVersionId = (string)this.GetConnector(connectorId).CreateVersion(foreignId, path);
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = SimpleSerializer.Serialize( newVersionId );
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Locks a document
        /// </summary>
        public string[] LockDocument(int connectorId, string foreignId)
        {
            var result = new string[4];
            try
            {
                // Calls the connector's lockDocument. A failure reaches the caller only as a "0"
                // result with message and debug text; slot 3 is "" on success.
                this.GetConnector(connectorId).lockDocument(foreignId);
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = "";
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Unlocks a document
        /// </summary>
        public string[] UnlockDocument(int connectorId, string foreignId)
        {
            var result = new string[4];
            try
            {
                // Mirrors LockDocument through the connector's unlockDocument.
                this.GetConnector( connectorId ).unlockDocument( foreignId );
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = "";
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// The lock state is reported as "1" for locked and "0" for unlocked in slot 3.
        /// </summary>
        public string[] IsDocumentLocked(int connectorId, string foreignId)
        {
            var result = new string[4];
            try
            {
                bool isLocked = this.GetConnector(connectorId).IsDocumentLocked(foreignId);
                result[0] = "1";
                result[1] = "";
                result[2] = "";
                result[3] = isLocked ? "1" : "0";
                return result;
            }
            catch (Exception ex)
            {
                result[0] = "0";
                result[1] = ex.Message;
                result[2] = this.GetDebugInfoFromException( ex );
                return result;
            }
        }

        public string[] GetDocument(int connectorId, string foreignId, string linkstate)
        {
            var result = new string[4];
            try
            {
                // Resolves foreignId and linkstate to a ForeignId-like object and keeps only its
                // ProfileGuid.
                var prfGuid  = this.GetConnector(connectorId).GetDocumentForeignId(foreignId, linkstate).ProfileGuid;
                result[0]    = "1";
                result[1]    = "";
                result[2]    = "";
                // The Guid is boxed to object before serialization, so slot 3 holds the serialized
                // Guid rather than its plain text.
                result[3]    = SimpleSerializer.Serialize((object)prfGuid);
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// Uploads the file at path as an attachment to the document. Slot 3 is "" on success,
        /// since nothing is returned.
        /// </summary>
        public string[] UploadDocumentAttachement(int connectorId, string foreignId, string path)
        {
            var result = new string[4];
            try
            {
                this.GetConnector(connectorId).UploadDocumentAttachement(foreignId, path );
                result[0]                = "1";
                result[1]                = "";
                result[2]                = "";
                result[3]                = "";
                return result;
            }
            catch (Exception ex)
            {
                result[0]        = "0";
                result[1]        = ex.Message;
                result[2]        = this.GetDebugInfoFromException(ex);
                return result;
            }
        }

        /// <summary>
        /// The lock covers only the dictionary lookup; the caller uses the connector after the lock
        /// is released. An unknown id or a null entry throws ArgumentException. For example, id 7
        /// after Destroy(7) yields "Unknown connector identifier '7'", which the calling method's
        /// catch places in slot 1.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected Connector GetConnector(int connectorId)
        {
            Connector connector;
            bool found;
            lock (connectors)
            {
                found = connectors.TryGetValue(connectorId, out connector);
            }
            if (!found || connector == null)
            {
                throw new ArgumentException($"Unknown connector identifier '{connectorId}'");
            }
            return connector;
        }

        /// <summary>
        /// Starts from ex.ToString(), which includes type, message, stack trace and inner
        /// exceptions. For a WebException carrying an HTTP response, it appends a CRLF and the
        /// response body. A null ex yields "".
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected string GetDebugInfoFromException(Exception ex)
        {
            var debugInfo        = "";
            if (ex != null)
            {
                debugInfo            = ex.ToString();
            }
            var webException     = ex as WebException;
            if (webException != null)
            {
                var response     = webException.Response as HttpWebResponse;
                if (response != null)
                {
                    try
                    {
                    // The charset comes from the response's Content-Type header, so "text/html;
                    // charset=utf-8" decodes as UTF-8; without a charset Encoding.Default is used.
                    // A missing or malformed header, an unknown charset or a read error throws
                    // into the catch below, and the body is then not appended.
                    var contentType        = new ContentType(response.Headers["Content-Type"]);
                    var encoding           = Encoding.Default;
                    if (contentType.CharSet != null)
                    {
                        encoding               = Encoding.GetEncoding(contentType.CharSet);
                    }
                    using (var stream = response.GetResponseStream())
                    {
                        var responseDetails   = new StreamReader(stream, encoding).ReadToEnd();
                        debugInfo            += "\r\n" + responseDetails;
                    }
                    }
                    catch (Exception)
                    {
                        // The response body is optional detail; keep the debug info gathered so far.
                    }
                }
            }

            return debugInfo;
        }
    }
}
