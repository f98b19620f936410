/*
 * Turns DMS calls and meta data edits into flat string arrays for callers. Each public method
 * builds a ConnectorResult, either from its payload or from a caught exception, and returns its
 * Value array: slots 0 to 4 are a header and any payload starts at slot 5. DmsBatchClient opens a
 * trusted session, reads one document's meta data as XML and logs out. DmsMetaDataDocument keeps
 * one DocumentMetaData in a static field shared by all instances. SetXml must load it first; the
 * field methods then read or change it in memory, and GetXml serializes it back.
 */
using System.ComponentModel.Design.Serialization;
using draderex.ProFileDmsClient.AuthenticationService;
using draderex.ProFileDmsClient.DocumentService;
using draderex.ProFileDmsClient.FileService;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;

namespace draderex.ProFileDmsClient.Connector
{
    internal class ConnectorResult
    {
        /// <summary>
        /// Payload strings, copied after the five header slots in Value.
        /// </summary>
        private List<string> _values = new List<string>();

        public ConnectorResult()
        {
        }

        /// <summary>
        /// DmsCode stays null, so slot 2 of Value is an empty string for this error.
        /// </summary>
        public ConnectorResult(DmsClientException e)
        {
            DmsCode = null;
            DmsMessage = e.Message;
            DmsServiceUrl = e.ServiceUrl;
            DmsFunctionName = e.Method;
        }

        /// <summary>
        /// Exception.Source fills the function-name slot, and there is no service URL for a general
        /// exception.
        /// </summary>
        public ConnectorResult(Exception e)
        {
            DmsCode = null;
            DmsMessage = e.Message;
            DmsServiceUrl = null;
            DmsFunctionName = e.Source;
        }

        public ConnectorResult(string value)
        {
            _values.Add(value);
        }

        public ConnectorResult(string[] values)
        {
            _values.AddRange(values);
        }

        public int? DmsCode { get; set; }

        public string DmsMessage { get; set; }

        public string DmsServiceUrl { get; set; }

        public string DmsFunctionName { get; set; }

        public string[] Value
        {
            get
            {
                // Example: new ConnectorResult("abc") yields ["1", null, "", null, null, "abc"],
                // because a null int? prints as "". An error result with no payload has length 5.
                var returns = new string[5 + _values.Count];

                returns[0] = "1";
                returns[1] = DmsFunctionName;
                returns[2] = DmsCode.ToString();
                returns[3] = DmsMessage;
                returns[4] = DmsServiceUrl;

                _values.CopyTo(returns, 5);

                return returns;
            }
        }
    }

    public class DmsBatchClient
    {
        /// <summary>
        /// Only DmsClientException is turned into a result; any other exception reaches the caller.
        /// If GetMetaData throws, Logout is skipped and only the using block disposes the client.
        /// </summary>
        public string[] GetDocumentMetaData(string authenticationServiceAddress, string documentServiceAddress, string documentId)
        {
            ConnectorResult returned;

            try
            {
                // The file and link service addresses are passed as null; only authentication and
                // document services are used here.
                using (IDmsClient client = new DmsClient(authenticationServiceAddress, documentServiceAddress, null, null))
                {
                    ((IAuthentication)client).LoginAsTrusted();

                    returned = new ConnectorResult(DocumentMetaData.SerializeXml(((IDocument)client).GetMetaData(documentId)));

                    client.Logout();
                }
            }
            catch (DmsClientException e)
            {
                returned = new ConnectorResult(e);
            }

            return returned.Value;
        }
    }

    public class DmsMetaDataDocument
    {
        #region Public Functions

        /// <summary>
        /// Static, so every DmsMetaDataDocument instance and thread sees the same document. It is
        /// null until SetXml succeeds, and the field methods then fail with an exception that
        /// becomes an error result.
        /// </summary>
        private static DocumentMetaData _docMetaData;

        public string[] GetXml()
        {
            ConnectorResult returned;

            try
            {
                returned = new ConnectorResult(DocumentMetaData.SerializeXml(_docMetaData));
            }
            catch (Exception e)
            {
                returned = new ConnectorResult(e);
            }

            return returned.Value;
        }

        public string[] SetXml(string xml)
        {
            ConnectorResult returned;

            try
            {
                // The field is only replaced when deserialization succeeds, so a failed call keeps
                // the previously loaded document.
                _docMetaData = DocumentMetaData.DeserializeXml(xml);

                returned = new ConnectorResult();
            }
            catch (Exception e)
            {
                returned = new ConnectorResult(e);
            }

            return returned.Value;
        }

        public string[] GetFieldElement(string fieldId, string elementName)
        {
            ConnectorResult returned;

            try
            {
                // SingleOrDefault throws if two top-level fields share the id (ignoring case); the
                // catch returns that as an error result.
                var found = _docMetaData.MetaData.SingleOrDefault(f => string.Equals(f.ID, fieldId, StringComparison.InvariantCultureIgnoreCase));

                if (found == null)
                {
                    // The fallback looks only one level down, into each top-level field's SubLevel
                    // list; deeper nesting is not searched.
                    found = _docMetaData.MetaData.Where(m => m.SubLevel != null).SelectMany(m => m.SubLevel).SingleOrDefault(f => string.Equals(f.ID, fieldId, StringComparison.InvariantCultureIgnoreCase));
                }

                if (found != null)
                {
                    if (string.Equals(elementName, "Value", StringComparison.InvariantCultureIgnoreCase))
                    {
                        returned = new ConnectorResult(found.Value);
                    }
                    else
                    {
                        // "Value" is the only supported element name; any other name becomes an
                        // error result through the catch below.
                        throw new ArgumentOutOfRangeException("elementName", elementName, "The given element name is not supported.");
                    }
                }
                else
                {
                    Trace.TraceInformation("draderex.ProFileDmsClient.Connector / GetFieldElement: Nothing found for id=" + fieldId);

                    // A missing field returns a header-only result with no message, the same shape
                    // as a successful call without payload.
                    returned = new ConnectorResult();
                }
            }
            catch (Exception e)
            {
                returned = new ConnectorResult(e);
            }

            return returned.Value;
        }

        public string[] SetFieldElement(string fieldId, string elementName, string value)
        {
            ConnectorResult returned;

            try
            {
                var found = _docMetaData.MetaData.SingleOrDefault(f => string.Equals(f.ID, fieldId, StringComparison.InvariantCultureIgnoreCase));

                if (found == null)
                {
                    found = _docMetaData.MetaData.Where(m => m.SubLevel != null).SelectMany(m => m.SubLevel).SingleOrDefault(f => string.Equals(f.ID, fieldId, StringComparison.InvariantCultureIgnoreCase));
                }

                if (found != null)
                {
                    if (string.Equals(elementName, "Value", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Only the in-memory copy changes; call GetXml to get the updated XML.
                        found.Value = value;

                        returned = new ConnectorResult();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("elementName", elementName, "The given element name is not supported.");
                    }
                }
                else
                {
                    Trace.TraceInformation("draderex.ProFileDmsClient.Connector / SetFieldElement: Nothing found for id=" + fieldId);

                    returned = new ConnectorResult();
                }
            }
            catch (Exception e)
            {
                returned = new ConnectorResult(e);
            }

            return returned.Value;
        }

        public string[] GetFieldDescriptor(string fieldId)
        {
            ConnectorResult returned;

            try
            {
                // Unlike the element methods, this searches top-level fields only, and a field
                // without a Descriptor counts as not found.
                var field = _docMetaData.MetaData.SingleOrDefault(f => String.Equals(f.ID, fieldId, StringComparison.InvariantCultureIgnoreCase));

                if (field != null && field.Descriptor != null)
                {
                    // Name/value pairs in fixed order: eight pairs make 16 strings, so Value has
                    // 21 entries.
                    var value = new List<string> { "Configured", field.Descriptor.Configured.ToString(), "DataType", field.Descriptor.DataType.ToString(), "Length", field.Descriptor.Length.ToString(), "Mandatory", field.Descriptor.Mandatory.ToString(), "MultipleLines", field.Descriptor.MultipleLines.ToString(), "Scale", field.Descriptor.Scale.ToString(), "SystemField", field.Descriptor.SystemField.ToString(), "Title", field.Descriptor.Title };

                    returned = new ConnectorResult(value.ToArray());
                }
                else
                {
                    Trace.TraceInformation("draderex.ProFileDmsClient.Connector / GetFieldDescriptor: Nothing found for id=" + fieldId);

                    returned = new ConnectorResult();
                }
            }
            catch (Exception e)
            {
                returned = new ConnectorResult(e);
            }

            return returned.Value;
        }

        #endregion
    }
}
