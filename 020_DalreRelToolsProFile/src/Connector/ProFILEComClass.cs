#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;
using draderex.Menu.Core.Interfaces;
using Procad.Profile.ClientServices;

// ReSharper disable InconsistentNaming

// ReSharper disable once CheckNamespace
#endregion

namespace DalreRel.Tools.ProFile.Connector
{
    /// <summary>
    /// Wraps the outcome of one call in the flat string array that every public method returns.
    /// Layout: [0] "1", [1] function name, [2] DMS code, [3] message, [4] base function message,
    /// then the payload from index 5 on. A result with no error and no payload has only these five
    /// header slots.
    /// </summary>
    internal class ConnectorResult
    {
        private readonly List<string> _values = new List<string>();

        public ConnectorResult()
        {
        }

        /// <summary>
        /// Copies the DMS error details. The code is stored as its numeric value so it can be
        /// returned as text in slot 2.
        /// </summary>
        public ConnectorResult(DmsException e)
        {
            this.DmsCode = (int) e.DmsCode;
            this.DmsMessage = e.DmsMessage;
            this.DmsBaseFuncMessage = e.DmsBaseFuncMessage;
            this.DmsFunctionName = e.DmsFunctionName;
        }

        /// <summary>
        /// For errors outside the DMS there is no DMS code and no base message. The exception's
        /// Source goes into slot 1 as the function name.
        /// </summary>
        public ConnectorResult(Exception e)
        {
            this.DmsCode = null;
            this.DmsMessage = e.Message;
            this.DmsBaseFuncMessage = null;
            this.DmsFunctionName = e.Source;
        }

        /// <summary>
        /// One payload entry. It lands at index 5 of Value, also when it is null.
        /// </summary>
        public ConnectorResult(string value)
        {
            this._values.Add(value);
        }

        /// <summary>
        /// AddRange throws ArgumentNullException on a null array, so values must not be null.
        /// Entries keep their order from index 5 on.
        /// </summary>
        public ConnectorResult(string[] values)
        {
            this._values.AddRange(values);
        }

        public int? DmsCode { get; set; }

        public string DmsMessage { get; set; }

        public string DmsBaseFuncMessage { get; set; }

        public string DmsFunctionName { get; set; }

        public string[] Value
        {
            get
            {
                var rtn = new string[this._values.Count + 5];
                // Slot 0 is "1" in every case, error or not. Callers tell success from failure by
                // slots 1 to 4, not by this slot.
                rtn[0] = "1";
                rtn[1] = this.DmsFunctionName;
                // A null DmsCode prints as an empty string, so slot 2 is "" both for success and
                // for non-DMS exceptions.
                rtn[2] = this.DmsCode.ToString();
                rtn[3] = this.DmsMessage;
                rtn[4] = this.DmsBaseFuncMessage;
                // Example: new ConnectorResult("abc").Value is {"1", null, "", null, null, "abc"},
                // six entries. With a three-item array it has eight entries.
                this._values.CopyTo(rtn, 5);
                return rtn;
            }
        }
    }

    /// <summary>
    /// The pattern and the last match are static, so every instance shares them. LoadPattern on one
    /// instance changes what Match uses on all the others.
    /// </summary>
    public class ProfileRegex
    {
        static Regex _regexPattern;
        static Match _regexMatch;

        /// <summary>
        /// Load a pattern
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <returns></returns>
        public string[] LoadPattern(string pattern)
        {
            ConnectorResult result;
            try
            {
                // The field is assigned only after the constructor succeeds. An invalid pattern
                // therefore gives an error result and leaves the previously loaded pattern in
                // place.
                _regexPattern = new Regex(pattern);
                result = new ConnectorResult();
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }

        /// <summary>
        /// Match input
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public string[] Match(string input)
        {
            ConnectorResult result;
            try
            {
                // Before any successful LoadPattern the pattern is null. The resulting
                // NullReferenceException is caught and returned as an error result.
                _regexMatch = _regexPattern.Match(input);
                // The payload is bool.ToString(), so slot 5 is "True" or "False".
                result = new ConnectorResult(_regexMatch.Success.ToString());
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }
    }

    /// <summary>
    /// The document and the namespace manager are static and shared by all instances. SetXml must
    /// run first; otherwise DocumentElement is null and GetDocumentTypes returns an error result.
    /// </summary>
    public class ProfileDocumentTypesDocument
    {
        static XmlDocument _doc = new XmlDocument();
        static XmlNamespaceManager _nsm;

        /// <summary>
        /// Load document types xml 
        /// </summary>
        /// <remarks>Use DmsBatchClient to retrieve xml</remarks>
        /// <param name="xml">The xml.</param>
        /// <returns></returns>
        public string[] SetXml(string xml)
        {
            ConnectorResult result;
            try
            {
                // Loading replaces the document for every instance. The namespace manager is
                // rebuilt from the new document's name table.
                _doc.LoadXml(xml);
                _nsm = new XmlNamespaceManager(_doc.NameTable);
                // XPath 1.0 cannot address elements in a default namespace without a prefix. So
                // "pdts" is bound to the root's namespace, or to the schema URI when the root has
                // none.
                if (string.IsNullOrEmpty(_doc.DocumentElement.NamespaceURI))
                {
                    _nsm.AddNamespace("pdts", "http://www.procad.de/ProfileDocumentTypesSchema.xsd");
                }
                else
                {
                    _nsm.AddNamespace("pdts", _doc.DocumentElement.NamespaceURI);
                }

                result = new ConnectorResult();
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }

        /// <summary>
        /// Get document types
        /// </summary>
        /// <returns></returns>
        public string[] GetDocumentTypes()
        {
            var values = new List<string>();
            ConnectorResult result;
            try
            {
                // The union returns nodes in document order. The ID branch only looks inside
                // DocumentType elements. The Title branch is relative to the root element and
                // matches every Title beneath it. When each type holds its ID before its Title,
                // the list reads ID, Title, ID, Title.
                var nl = _doc.DocumentElement.SelectNodes("/pdts:DocumentTypes/pdts:DocumentType"
                                                          + "//pdts:ID|descendant::pdts:Title", _nsm);
                foreach (XmlNode n in nl)
                {
                    values.Add(n.InnerText);
                }

                // No matches gives only the five header slots, the same shape as a successful call
                // with no payload.
                result = new ConnectorResult(values.ToArray());
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }
    }

    /// <summary>
    /// Shares its state statically, like the document types class: one XML document for all
    /// instances. SetXml loads it, SetFieldElement edits it in memory, and GetXml reads back the
    /// edited state.
    /// </summary>
    public class ProfileFieldsDocument
    {
        static XmlDocument _doc = new XmlDocument();
        static XmlNamespaceManager _nsm;

        /// <summary>
        /// Gets the XML.
        /// </summary>
        /// <returns></returns>
        public string[] GetXml()
        {
            ConnectorResult result;
            try
            {
                // InnerXml leaves out the root element itself, so the payload holds only the
                // markup of its children.
                result = new ConnectorResult(_doc.DocumentElement.InnerXml);
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }

        /// <summary>
        /// Set xml for FieldsDocument 
        /// </summary>
        /// <remarks>
        /// Its a good idea to retrieve metadata as json and convert to xml with underlying converter on screen.
        /// </remarks>
        /// <param name="xml">The xml.</param>
        /// <returns></returns>
        public string[] SetXml(string xml)
        {
            ConnectorResult result;
            try
            {
                _doc.LoadXml(xml);
                _nsm = new XmlNamespaceManager(_doc.NameTable);
                // Same prefix binding as for document types, here under "pfs".
                if (string.IsNullOrEmpty(_doc.DocumentElement.NamespaceURI))
                {
                    _nsm.AddNamespace("pfs", "http://www.procad.de/ProfileFieldsSchema.xsd");
                }
                else
                {
                    _nsm.AddNamespace("pfs", _doc.DocumentElement.NamespaceURI);
                }

                result = new ConnectorResult();
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }

        /// <summary>
        /// Gets the field's Element value.
        /// </summary>
        /// <param name="fieldId">The field id.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns></returns>
        public string[] GetFieldElement(string fieldId, string elementName)
        {
            ConnectorResult result;
            try
            {
                // fieldId and elementName are inserted into the XPath unchanged. Example: "F1" and
                // "Value" give /pfs:Fields/pfs:Field[pfs:ID='F1']/pfs:Value. fieldId must not
                // contain an apostrophe, since that would end the quoted literal.
                var n = _doc.DocumentElement.SelectSingleNode(
                    "/pfs:Fields/pfs:Field[pfs:ID='" + fieldId + "']/pfs:" + elementName, _nsm);
                // Only the first matching node is read.
                if (n != null)
                {
                    result = new ConnectorResult(n.InnerText);
                }
                else
                {
                    // A missing field or element is not an error. The result has only the header
                    // slots, so the caller sees the miss from an array length of five.
                    Trace.WriteLine("Nothing found for id=" + fieldId);
                    result = new ConnectorResult();
                }
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }

        /// <summary>
        /// Sets the field's Element value.
        /// </summary>
        /// <param name="fieldId">ID of the field.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public string[] SetFieldElement(string fieldId, string elementName, string value)
        {
            ConnectorResult result;
            try
            {
                var n = _doc.DocumentElement.SelectSingleNode(
                    "/pfs:Fields/pfs:Field[pfs:ID='" + fieldId + "']/pfs:" + elementName, _nsm);
                if (n != null)
                {
                    // Setting InnerText replaces all child nodes of the element with one text
                    // node. The change stays in the in-memory document; nothing is sent to the DMS
                    // here.
                    n.InnerText = value;
                    result = new ConnectorResult();
                }
                else
                {
                    // An unknown field or element leaves the document unchanged and returns the
                    // same result as a successful write. The result alone cannot tell a write from
                    // a miss.
                    Trace.WriteLine("Nothing found for id=" + fieldId);
                    result = new ConnectorResult();
                }
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }

        /// <summary>
        /// Gets a field's Descriptor.
        /// </summary>
        /// <param name="fieldId">The field id.</param>
        /// <returns></returns>
        public string[] GetFieldDescriptor(string fieldId)
        {
            var values = new List<string>();
            ConnectorResult result;
            try
            {
                // When the field or its Descriptor does not exist, nl is null. The
                // NullReferenceException in the loop then comes back as an error result, whereas a
                // miss in GetFieldElement gives an empty result.
                var nl = _doc.DocumentElement.SelectSingleNode(
                    "/pfs:Fields/pfs:Field[pfs:ID='" + fieldId + "']/pfs:Descriptor", _nsm);
                foreach (XmlNode n in nl.ChildNodes)
                {
                    // Children are flattened into name/value pairs: <A>x</A><B>y</B> yields "A",
                    // "x", "B", "y" from index 5.
                    values.Add(n.Name);
                    values.Add(n.InnerText);
                }

                result = new ConnectorResult(values.ToArray());
            }
            catch (Exception e)
            {
                result = new ConnectorResult(e);
            }

            return result.Value;
        }
    }

    /// <summary>
    /// Thin wrappers over the batch client. Each call builds its own client instance inside the
    /// lock, so no client state outlives a call. Only DmsException becomes an error result; any
    /// other exception reaches the caller. The XML and regex helpers, by contrast, catch every
    /// exception.
    /// </summary>
    public class DmsBatchClient
    {
        /// <summary>
        /// Check in a new version to an existing document  
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <param name="fullFileName">he fully qualified name of the document to upload.</param>
        /// <returns></returns>
        /// <exception cref="Exception">Could not check in document, DMS is not responding.</exception>
        public string[] CheckInDocument(string documentId, string fullFileName)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    // Success carries no payload; the result is just the five header slots.
                    client.CheckInDocument(documentId, fullFileName);
                    result = new ConnectorResult();
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Check out document
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <param name="path">The path to which the document is downloaded.</param>
        /// <returns></returns>
        public string[] CheckOutDocument(string documentId, string path)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.CheckOutDocument(documentId, path));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets the name of the current prodb.
        /// </summary>
        /// <returns></returns>
        public string[] GetCurrentProDb()
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetCurrentProDb());
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets the name of the current user.
        /// </summary>
        /// <returns></returns>
        public string[] GetCurrentUsr()
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetCurrentUsr());
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets all versions of a document as a string list.
        /// </summary>
        /// <param name="documentId">A unique ID of the document.</param>
        /// <returns></returns>
        public string[] GetDocumentAllVersions(string documentId)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentAllVersions(documentId));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets the document creation template.
        /// </summary>
        /// <param name="documentType">The unique name of the document type.</param>
        /// <param name="useJsonNotation">If true, JSON is returned; otherwise XML is returned.</param>
        /// <returns></returns>
        /// <exception cref="Exception">
        /// DMS has no config for Creation-Templates.
        /// or DMS is not responding.
        /// </exception>
        public string[] GetDocumentCreationTemplate(string documentType, bool useJsonNotation)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentCreationTemplate(documentType, useJsonNotation));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets the latest version of a document.
        /// </summary>
        /// <param name="documentId">A unique ID of the document.</param>
        /// <returns></returns>
        /// <exception cref="Exception">You are not allowed to read the document.
        /// or The object id (docid or numid) references not an existing document.
        /// or The object id (docid or numid) references a folder and not a document.
        /// or Multiple documents found for reference.
        /// or DMS is not responding.</exception>
        public string[] GetDocumentLatestVersion(string documentId)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentLatestVersion(documentId));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets the meta data of a document. (e.g. id of document and type of document)
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <param name="useJsonNotation">If true, JSON is returned; otherwise XML is returned.</param>
        /// <returns></returns>
        public string[] GetDocumentMetaData(string documentId, bool useJsonNotation)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentMetaData(documentId, useJsonNotation));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets the document query template.
        /// </summary>
        /// <param name="documentType">The unique name of the document type.</param>
        /// <param name="useJsonNotation">If true, JSON is returned; otherwise XML is returned.</param>
        /// <returns></returns>
        /// <exception cref="Exception">
        /// DMS has no config for Creation-Templates.
        /// </exception>
        public string[] GetDocumentQueryTemplate(string documentType, bool useJsonNotation)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentQueryTemplate(documentType, useJsonNotation));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets a list containing the document types and their titles.
        /// </summary>
        /// <param name="useJsonNotation">If true, JSON is returned; otherwise XML is returned.</param>
        /// <returns></returns>
        public string[] GetDocumentTypes(bool useJsonNotation)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentTypes(useJsonNotation));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Locks a document. Only the lock initator is able to read a version of locked document. (Other users are not able to read the document.)
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <returns></returns>
        /// <exception cref="Exception">You are not allowed to lock the document.
        /// or The object id (docid or numid) references not an existing document.
        /// or The object id (docid or numid) references a folder and not a document.
        /// or Multiple documents found for reference.
        /// or Invalid tk (token). Document is probably locked by another user.
        /// or Wrong token! Cannot lock more than 1 document at a time with one client instance. (As well in the batch DMS
        /// client as well as in the standard DMS client.)
        /// You would need one DMS client instance for each document you want to lock in parallel.
        /// Exiting function. Could not lock document, because DMS is not responding.
        /// or DMS is not responding.</exception>
        public string[] LockDocument(string documentId)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    // Success carries no payload. The lock is removed through UnlockDocument.
                    client.LockDocument(documentId);
                    result = new ConnectorResult();
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Download the file to the client using the default behaviour, but without starting a viewer.
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <param name="path">The path to which the document is downloaded.</param>
        /// <returns>The full file name including path of the downloaded temporary file.</returns>
        /// <exception cref="Exception">
        /// documentId is null or empty.
        /// or
        /// Could not retrieve document to path.</exception>
        public string[] RetrieveDocumentFile(string documentId, string path)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.RetrieveDocumentFile(documentId, path));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Downloads the thumbnail or first page of the document.
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <param name="path">The path to which the document is downloaded.</param>
        /// <returns>The full file name including path of the downloaded preview/thumbnail file.</returns>
        /// <exception cref="Exception">path null or empty -or- Could not get preview</exception>
        public string[] RetrieveDocumentPreviewFile(string documentId, string path)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.RetrieveDocumentPreviewFile(documentId, path));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Saves the document preview file.
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <param name="fullFileName">Name of the full file.</param>
        /// <returns></returns>
        public string[] SaveDocumentPreviewFile(string documentId, string fullFileName)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    client.SaveDocumentPreviewFile(documentId, fullFileName);
                    result = new ConnectorResult();
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Saves the new document.
        /// </summary>
        /// <param name="fullFileName">Name of the full file.</param>
        /// <param name="metaData">The meta data.</param>
        /// <param name="useJsonNotation">if set to <c>true</c> [use json notation].</param>
        /// <returns></returns>
        public string[] SaveNewDocument(string fullFileName, string metaData, bool useJsonNotation)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.SaveNewDocument(fullFileName, metaData, useJsonNotation));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Searches the document ids by json query.
        /// </summary>
        /// <param name="query">The query to search on.</param>
        /// <returns></returns>
        public string[] SearchDocumentIDsByJsonQuery(string query)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.SearchDocumentIDsByJsonQuery(query));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Searches the document ids by XML query.
        /// </summary>
        /// <param name="query">The query to search for.</param>
        /// <returns></returns>
        public string[] SearchDocumentIDsByXmlQuery(string query)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    result = new ConnectorResult(client.SearchDocumentIDsByXmlQuery(query));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Unlocks a document. (removes the lock)
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <returns></returns>
        /// <exception cref="Exception">You are not allowed to unlock the document. You need administrative privileges to do so.
        /// or The object id (docid or numid) references not an existing document.
        /// or Multiple documents found for reference.
        /// or The object id (docid or numid) references a folder and not a document.
        /// or Document is locked by another user, you can only unlock a document you locked!
        /// or DMS is not responding.</exception>
        public string[] UnlockDocument(string documentId)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    client.UnlockDocument(documentId);
                    result = new ConnectorResult();
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }

        /// <summary>
        /// Gets the document id.
        /// </summary>
        /// <param name="documentId">The unique ID of the document.</param>
        /// <param name="linkState">State of the link.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">You are not allowed to read the document ({0}).
        /// or The object id (docid or numid) references not an existing document.
        /// or The object id (docid or numid) references a folder and not a document.
        /// or Multiple documents found for reference.
        /// or DMS is not responding.</exception>
        public string[] GetDocumentId(string documentId, string linkState)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsBatchClient();
                try
                {
                    PreviewLinkState sLinkState;
                    // Only the exact one-letter codes count, in either case. "c" or "C" gives
                    // Current, and "a" or "A" gives Archived. Null, empty and every other string,
                    // including "current", fall back to Final.
                    switch ((linkState ?? "f").ToLowerInvariant())
                    {
                        case "c":
                            sLinkState = PreviewLinkState.Current;
                            break;
                        case "a":
                            sLinkState = PreviewLinkState.Archived;
                            break;
                        default:
                            sLinkState = PreviewLinkState.Final;
                            break;
                    }

                    // The parameter is reused for the resolved id, which becomes the payload at
                    // index 5.
                    documentId = DmsBatchClientExtensions.GetDocumentId(client, documentId, sLinkState);
                    result = new ConnectorResult(documentId);
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }

                return result.Value;
            }
        }
    }

    /// <summary>
    /// Wrappers over the interactive client. They lock on DmsClientLockObject.Current, as the batch
    /// wrappers do. If a call waits on the user, every other wrapper call waits too.
    /// </summary>
    public class DmsClient
    {
        /// <summary>
        /// Alters the document meta data interactively.
        /// </summary>
        /// <param name="documentId">The document id.</param>
        /// <returns></returns>
        public string[] AlterDocumentMetaDataInteractively(string documentId)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsClient();
                try
                {
                    // Success carries no payload; only the header slots come back.
                    client.AlterDocumentMetaDataInteractively(documentId);
                    result = new ConnectorResult();
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }
                return result.Value;
            }
        }

        /// <summary>
        /// Gets the document ids interactively in xml format.
        /// </summary>
        /// <returns></returns>
        public string[] GetDocumentIDsInteractively()
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentIDsInteractively());
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }
                return result.Value;
            }
        }

        /// <summary>
        /// Gets the document ids interactively in json format.
        /// </summary>
        /// <returns></returns>
        public string[] GetDocumentIDsInteractivelyInJson()
        {
            // Takes the same lock object as every other wrapper in both classes.
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsClient();
                try
                {
                    result = new ConnectorResult(client.GetDocumentIDsInteractivelyInJson());
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }
                return result.Value;
            }
        }

        /// <summary>
        /// Gets the single document interactively.
        /// </summary>
        /// <returns></returns>
        public string[] GetSingleDocumentInteractively()
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsClient();
                try
                {
                    result = new ConnectorResult(client.GetSingleDocumentInteractively());
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }
                return result.Value;
            }
        }

        /// <summary>
        /// Saves the document interactively.
        /// </summary>
        /// <param name="fullFileName">Name of the full file.</param>
        /// <param name="metaData">The meta data.</param>
        /// <param name="useJsonNotation">if set to <c>true</c> [use json notation].</param>
        /// <returns></returns>
        public string[] SaveDocumentInteractively(string fullFileName, string metaData, bool useJsonNotation)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsClient();
                try
                {
                    result = new ConnectorResult(client.SaveDocumentInteractively(fullFileName, metaData, useJsonNotation));
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }
                return result.Value;
            }
        }

        /// <summary>
        /// Shows the profile with document.
        /// </summary>
        /// <param name="documentId">The document id.</param>
        /// <returns></returns>
        public string[] ShowProfileWithDocument(string documentId)
        {
            // BatchClient and DmsClient are not thread-safe
            lock (DmsClientLockObject.Current)
            {
                ConnectorResult result;
                var client = new Procad.Profile.ClientServices.DmsClient();
                try
                {
                    // Success carries no payload; only the header slots come back.
                    client.ShowProfileWithDocument(documentId);
                    result = new ConnectorResult();
                }
                catch (DmsException e)
                {
                    result = new ConnectorResult(e);
                }
                return result.Value;
            }
        }
    }
}
