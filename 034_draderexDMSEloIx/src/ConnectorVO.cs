/*
 * Wraps index server connectors behind a string-array call interface. Create opens a connector and
 * files it in a static registry under a new integer id. Every later call passes that id, and
 * GetConnector resolves it under a lock; Destroy removes the entry and closes the session. Each
 * public method returns an array whose slots are indexed by the result constants: a "1"/"0"
 * success flag, a status text, a debug text and, where there is one, a payload. Payloads are
 * serialized with SimpleSerializer. Exceptions never escape the public methods: index server
 * exceptions have their message cleaned up, and web exceptions get the HTTP response body appended
 * to the debug text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Text;
using System.Text.RegularExpressions;
using byps;
using EloixClient.IndexServer;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;


namespace draderex.DMS.EloIx {
  /// <summary>
  /// Value object to perform calls on index server connectors
  /// </summary>
  public class ConnectorVO {

    #region Constants

    /// <summary>
    /// Slot indexes into every returned array: slot 0 holds "1" or "0", slot 1 a readable status,
    /// slot 2 debug text and slot 3 the payload. Destroy's array has only the first three slots.
    /// </summary>
    public const int ConnectorResultSuccess = 0;
    public const int ConnectorResultStatus = 1;
    public const int ConnectorResultDebug = 2;
    public const int ConnectorResultValues = 3;

    #endregion

    #region Members

    /// <summary>
    /// Last id handed out, starting at -1 so the first Create yields 0, then 1, 2 and so on. It is
    /// static, so ids are unique across all instances in the process, and an id freed by Destroy is
    /// not handed out again.
    /// </summary>
    private static int connectorId = -1;
    /// <summary>
    /// Registry shared by all instances; every read, insert and removal in this class takes a lock
    /// on this dictionary.
    /// </summary>
    private static Dictionary<int, Connector> connectors = new Dictionary<int, Connector>();

    #endregion

    #region Methods

    /// <summary>
    /// On success the new id comes back as text in the payload slot (e.g. "0"); the caller must
    /// pass it to every later call and finally to Destroy.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
    [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "username")]
    public string[] Create(string url, string username, string password) {
      string[] result = new string[4];
      Connector connector = null;
      int newId = -1;

      try {
        // The connector is built outside the lock, so a failed login neither uses up an id nor
        // leaves an entry in the registry.
        connector = new Connector(url, username, password);
        lock (connectors) {
          // Increment and insert share one lock, so two concurrent Create calls cannot receive the
          // same id.
          newId = ++connectorId;
          connectors.Add(newId, connector);
        }
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
        return result;
      } catch (Exception ex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
        result[ConnectorResultValues] = "-1";
        return result;
      }

      result[ConnectorResultSuccess] = "1";
      result[ConnectorResultStatus] = "";
      result[ConnectorResultDebug] = "";
      result[ConnectorResultValues] = newId.ToString();
      return result;
    }

    /// <summary>
    /// An unknown id makes GetConnector throw ArgumentException, which is reported as a failure
    /// with status "Unknown connector identifier '7'" for id 7.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] Destroy(int connectorId) {
      string[] result = new string[3];

      try {
        Connector connector = GetConnector(connectorId);
        lock (connectors) {
          // The entry is removed before CloseSession runs, so the id is gone from the registry
          // even if closing the session throws and the call reports failure.
          connectors.Remove(connectorId);
        }
        connector.CloseSession();
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
        return result;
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

    /// <summary>
    /// The payload is the serialized DocumentTypes; on failure the payload slot stays null.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] GetDocumentTypes(int connectorId) {
      string[] result = new string[4];

      try {
        DocumentTypes documentTypes = GetConnector(connectorId).GetDocumentTypes();

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = SimpleSerializer.Serialize(documentTypes);
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
      } catch (Exception ex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
      }

      return result;
    }

    /// <summary>
    /// metadataSerialized must deserialize to a Dictionary&lt;string, object&gt;, or the cast
    /// throws and the call reports failure. The Metadata constructor turns each value into a
    /// string.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
    public string[] StoreDocument(int connectorId, string filename, string metadataSerialized, string docTypeId) {
      string[] result = new string[4];

      try {
        Metadata metadata = new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));
        ForeignId foreignId = GetConnector(connectorId).StoreDocument(filename, metadata, docTypeId);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        // The ForeignId reaches the string slot through its implicit conversion, giving
        // "guid@version", or "" when the guid is empty.
        result[ConnectorResultValues] = foreignId;
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
      } catch (Exception ex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
      }

      return result;
    }

    /// <summary>
    /// The foreignId text is parsed by ForeignId's implicit conversion, e.g. "abc@2" gives guid
    /// "abc" and version "2"; linkstate is passed on unchanged.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
    public string[] GetDocumentMetadata(int connectorId, string foreignId, string linkstate) {
      string[] result = new string[4];

      try {
        Metadata metadata = GetConnector(connectorId).GetDocumentMetadata((ForeignId)foreignId, linkstate);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = SimpleSerializer.Serialize(metadata);
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
      } catch (Exception ex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
      }

      return result;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] SearchDocuments(int connectorId, string filterSerialized, bool allVersions) {
      string[] result = new string[4];

      try {
        // The connector is resolved before the filter is parsed, so an unknown id is reported even
        // when the filter is also malformed.
        Connector connector = GetConnector(connectorId);
        SearchConditions searchConditions = new SearchConditions((Dictionary<string, object>)SimpleSerializer.Deserialize(filterSerialized));
        Metadata[] metadataArray = connector.SearchDocuments(searchConditions, allVersions);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        // The matches are serialized as one array of Metadata dictionaries.
        result[ConnectorResultValues] = SimpleSerializer.Serialize(metadataArray);
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
      } catch (Exception ex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
      }

      return result;
    }

    /// <summary>
    /// path and uniqueName go unchanged to the connector; the payload is the full path it returns
    /// for the retrieved file.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] RetrieveDocumentFile(int connectorId, string foreignId, string path, bool uniqueName) {
      string[] result = new string[4];

      try {
        string fullpath = GetConnector(connectorId).RetrieveDocumentFile((ForeignId)foreignId, path, uniqueName);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = fullpath;
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
      } catch (Exception ex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
      }

      return result;
    }

    /// <summary>
    /// The payload is the metadata the connector returns after storing, not the metadata that was
    /// sent.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] SetDocumentMetadata(int connectorId, string foreignId, string metadataSerialized) {
      string[] result = new string[4];

      try {
        Metadata metadata = new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));
        Metadata metadataStored = GetConnector(connectorId).SetDocumentMetadata((ForeignId)foreignId, metadata);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = SimpleSerializer.Serialize(metadataStored);
      } catch (BException bex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = GetHumanReadableInfoFromException(bex);
        result[ConnectorResultDebug] = GetDebugInfoFromException(bex);
      } catch (Exception ex) {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = GetDebugInfoFromException(ex);
      }

      return result;
    }

    /// <summary>
    /// The lookup runs under the registry lock, but the connector is returned and used without
    /// holding it. A missing id or a null entry throws ArgumentException, which each public method
    /// turns into a failure result.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected Connector GetConnector(int connectorId) {
      Connector connector;
      bool found;
      lock (connectors) {
        found = connectors.TryGetValue(connectorId, out connector);
      }

      if (!found || connector == null)
        throw new ArgumentException(string.Format("Unknown connector identifier '{0}'", connectorId));

      return connector;
    }

    /// <summary>
    /// Starts from ex.ToString(), or "" for a null ex. For a WebException that carries an HTTP
    /// response, it appends a line break and the response body, so a server's error page ends up in
    /// the debug slot.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected string GetDebugInfoFromException(Exception ex) {
      string strDebugInfo = "";

      if (ex != null)
        strDebugInfo = ex.ToString();

      WebException webex = ex as WebException;

      if (webex != null) {
        HttpWebResponse httpWebResponse = webex.Response as HttpWebResponse;
        if (httpWebResponse != null) {
          // The ContentType is parsed only when the response carries a Content-Type header.
          string contentTypeHeader = httpWebResponse.Headers["Content-Type"];
          // Falls back to the system default encoding when the response declares no charset or an
          // unknown one.
          Encoding encoding = Encoding.Default;

          // For example, "text/html; charset=utf-8" selects UTF-8, and a header without a charset
          // keeps Encoding.Default.
          if (!string.IsNullOrEmpty(contentTypeHeader)) {
            ContentType contentType = new ContentType(contentTypeHeader);
            if (contentType.CharSet != null) {
              try {
                encoding = Encoding.GetEncoding(contentType.CharSet);
              } catch (ArgumentException) {
                encoding = Encoding.Default;
              }
            }
          }

          using (Stream stream = httpWebResponse.GetResponseStream()) {
            StreamReader streamReader = new StreamReader(stream, encoding);
            string strResponse = streamReader.ReadToEnd();
            strDebugInfo = strDebugInfo + "\r\n" + strResponse;
          }
        }
      }

      return strDebugInfo;
    }

    /// <summary>
    /// When the message matches the pattern (a first bracketed part opened by the tag written in
    /// the pattern, then a second bracketed part), only the second part's content is kept. For
    /// example, a second part "[Access denied]" yields "Access denied". A non-matching message is
    /// kept whole.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected string GetHumanReadableInfoFromException(BException ex) {
      if (ex == null)
        throw new ArgumentNullException("ex");

      string str = ex.Message;

      // The first group stops at its first ']', but the greedy (.*) runs up to the final ']', so
      // brackets inside the message text survive.
      Match match = Regex.Match(str, @"^\[TICKET:[^\]]*\]\[(.*)\]$");

      if (match.Success)
        str = match.Groups[1].Value;

      // Details are appended after one space only when they are non-empty, e.g. "Access denied"
      // plus details "id 12" gives "Access denied id 12".
      if (!string.IsNullOrEmpty(ex.Details))
        str = str + " " + ex.Details;

      return str;
    }

    #endregion

  }
}
