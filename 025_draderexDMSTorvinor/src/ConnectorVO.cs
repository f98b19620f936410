using System;
using System.Collections.Generic;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

namespace draderex.DMS.Torvinor
{
	/// <summary>
	/// Die Torvinor DMS - ConnectorVO läuft auf dem .NET Server innerhalb des sumo-Servers via C++ oder au einen anderen .NET Server innerhalb eines LPA/WWS-Servers.
	/// Unterstützt die im RFC angedachten Methoden.
	/// </summary>
	public class ConnectorVO
	{
		/// <summary>
		/// C++ interpretiert die Rückgabe als Erfolg
		/// </summary>
		public const int ConnectorResultSuccess = 0x0;

		/// <summary>
		/// C++ interpretiert die Rückgabe als Statusmeldung
		/// </summary>
		public const int ConnectorResultStatus = 0x1;

		/// <summary>
		/// C++ schreibt die Rückgabe in ein Debug-Protokoll
		/// </summary>
		public const int ConnectorResultDebug = 0x2;

		/// <summary>
		/// C++ interpretiert die mehrzeiligen Rückgaben als Feldname => Wert, Für weitere Details: RFC
		/// </summary>
		public const int ConnectorResultValues = 0x3;

		/// <summary>
		/// Static, so every ConnectorVO instance shares the id counter; the first connector created
		/// gets id 0.
		/// </summary>
		private static int connectorId = -1;

		/// <summary>
		/// Static registry shared by all instances. Ids come from the counter and are never reused,
		/// so a destroyed id stays unknown afterwards.
		/// </summary>
		private static Dictionary<int, Connector> connectors = new Dictionary<int, Connector>();

		/// <summary>
		/// Keine Fehlerrueckgabe
		/// </summary>
		/// <param name="url">URL zum Torvinor-REST-Webservice: z.B. http://server:8080/scanview-rest/rest/scanviewlight/</param>
		/// <param name="username">Torvinor-Benutzername: z.B. scanviewws</param>
		/// <param name="password">Torvinor-Passwort</param>
		/// <param name="docTypeFieldName">Name des Metadaten-Feldes, das den Dokumententyp enthaelt</param>
		/// <param name="approvalStateDefinition">Liste von kommagetrennten Freigabe-Status-Bezeichnungen aufsteigend nach Freigabe-Status-ID, die in dem Torvinor-Mandanten konfiguriert sind. Der Freigabe-Status wird in der Metadaten gespeichert, sobald ein anderer Wert als linkstate uebergeben wird. Der Freigabe-Status kann daher mit der erweiterten Suche gefunden werden.</param>
		/// <param name="docTypesHide">Komma getrennte Liste von Dokumententypen, die nicht angezeigt/durchsucht werden sollen.</param>
		/// <param name="docTypesHideUser">Komma getrennte Liste von Dokumententypen, die nur Lokale Admins sehen sollen.</param>
		/// <param name="sessionWebServiceUrl">URL zum Torvinor-Session-Webservice: z.B. http://server:8080/services/ScanviewSessionWebservice</param>
		/// <param name="ohneDokumente">ID vom Metadatenfeld "Ohne Daten" (torvinorNoData): markiert leere Datensätze als nicht vorhanden. Bitte auch Festlegung des Retentionscode beachten sowie ReadOnlyUser (template_*, admin und das spiegelbildliche Verhalten von ishidden)': markiert leere Datensätze als nicht vorhanden. Bitte auch Festlegung des Retentionscode beachten sowie ReadOnlyUser (template_*, admin und das spiegelbildliche Verhalten von ishidden)</param>
		/// <returns>stringarray: unterschiedliche Bedeutung, je nach dem, ob man aus C++ oder renneza-Umgebung heraus nutzt. </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "username")]
		public String[] CreateDebug(
			String url,
			String username,
			String password,
			String docTypeFieldName,
			String approvalStateDefinition,
			String docTypesHide,
			String docTypesHideUser,
			String sessionWebServiceUrl,
			String ohneDokumente,
			bool debug)
		{
			// Result layout used by every method: [0] "1" success or "0" failure, [1] message, [2]
			// debug text, [3] result. Callers rely on these positions.
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'
			Connector connectorCurr = null;
			int newId = -1;

			try
			{
				// Construction happens before the id is incremented, so a failing constructor
				// consumes no id.
				connectorCurr = new Connector(url, username, password, docTypeFieldName, approvalStateDefinition, docTypesHide, docTypesHideUser, sessionWebServiceUrl, ohneDokumente, debug);
				// Pre-increment: the new id is stored here and returned in slot 3 below.
				// Counter and dictionary are updated together under the registry lock.
				lock (connectors)
				{
					newId = ++connectorId;
					connectors.Add(newId, connectorCurr);
				}
			}
			catch (Exception ex)
			{
				// On failure the result slot holds "-1", which never matches a registered id.
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				retContent[3] = "-1";
				return retContent;
			}

			retContent[0] = "1";
			retContent[1] = "";
			retContent[2] = "";
			// The key just inserted by this call.
			retContent[3] = newId.ToString();

			return retContent;
		}

		/// <summary>
		/// Legacy Keine Fehlerrueckgabe (see CreateDebug)
		/// </summary>
		/// <param name="url">URL zum Torvinor-REST-Webservice: z.B. http://server:8080/scanview-rest/rest/scanviewlight/</param>
		/// <param name="username">Torvinor-Benutzername: z.B. scanviewws</param>
		/// <param name="password">Torvinor-Passwort</param>
		/// <param name="docTypeFieldName">Name des Metadaten-Feldes, das den Dokumententyp enthaelt</param>
		/// <param name="approvalStateDefinition">Liste von kommagetrennten Freigabe-Status-Bezeichnungen aufsteigend nach Freigabe-Status-ID, die in dem Torvinor-Mandanten konfiguriert sind. Der Freigabe-Status wird in der Metadaten gespeichert, sobald ein anderer Wert als linkstate uebergeben wird. Der Freigabe-Status kann daher mit der erweiterten Suche gefunden werden.</param>
		/// <param name="docTypesHide">Komma getrennte Liste von Dokumententypen, die nicht angezeigt/durchsucht werden sollen.</param>
		/// <param name="docTypesHideUser">Komma getrennte Liste von Dokumententypen, die nur Lokale Admins sehen sollen.</param>
		/// <param name="sessionWebServiceUrl">URL zum Torvinor-Session-Webservice: z.B. http://server:8080/services/ScanviewSessionWebservice</param>
		/// <param name="ohneDokumente">ID vom Metadatenfeld "Ohne Daten" (torvinorNoData): markiert leere Datensätze als nicht vorhanden. Bitte auch Festlegung des Retentionscode beachten sowie ReadOnlyUser (template_*, admin und das spiegelbildliche Verhalten von ishidden)': markiert leere Datensätze als nicht vorhanden. Bitte auch Festlegung des Retentionscode beachten sowie ReadOnlyUser (template_*, admin und das spiegelbildliche Verhalten von ishidden)</param>
		/// <returns>stringarray: unterschiedliche Bedeutung, je nach dem, ob man aus C++ oder renneza-Umgebung heraus nutzt. </returns>
		public String[] Create(
			String url,
			String username,
			String password,
			String docTypeFieldName,
			String approvalStateDefinition,
			String docTypesHide,
			String docTypesHideUser,
			String sessionWebServiceUrl,
			String ohneDokumente)
		{
			// Same as CreateDebug with debug output switched off.
			return CreateDebug(
				url,
				username,
				password,
				docTypeFieldName,
				approvalStateDefinition,
				docTypesHide,
				docTypesHideUser,
				sessionWebServiceUrl,
				ohneDokumente,
				false);
		}

		/// <summary>
		/// Only three slots here, because Destroy has no result value.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public String[] Destroy(int connectorId)
		{
			String[] retContent = new String[3]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'

			try
			{
				// Looked up first so an unknown id throws and leaves the registry unchanged.
				Connector connector = GetConnector(connectorId);
				// Removed before the session is closed, so the id is gone even if CloseSession
				// throws; the caller then sees "0" for a connector that is already unregistered.
				lock (connectors)
				{
					connectors.Remove(connectorId);
				}
				connector.CloseSession();
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}

			retContent[0] = "1";
			retContent[1] = "";
			retContent[2] = "";

			return retContent;
		}

		/// <summary>
		/// see Connector.GetDocumentTypes()
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public String[] GetDocumentTypes(int connectorId)
		{
			// The document types are returned in slot 3 in serialized form, in the key order of
			// the sorted dictionary.
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'
			DocumentTypes documentTypes = null;

			try
			{
				documentTypes = GetConnector(connectorId).GetDocumentTypes();
				retContent[0] = "1";
				retContent[1] = "";
				retContent[2] = "";
				retContent[3] = SimpleSerializer.Serialize(documentTypes);
				return retContent;
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}
		}

		/// <summary>
		/// see Connector.GetDocumentMetadata(...)
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
		public String[] GetDocumentMetadata(int connectorId, String foreignId, String linkstate)
		{
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'
			Metadata metadata = null;

			try
			{
				metadata = GetConnector(connectorId).GetDocumentMetadata(foreignId, linkstate);
				retContent[0] = "1";
				retContent[1] = "";
				retContent[2] = "";
				retContent[3] = SimpleSerializer.Serialize(metadata);
				return retContent;
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}
		}

		/// <summary>
		/// see Connector.GetToken()
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public String[] GetToken(int connectorId)
		{
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'
			String token = null;

			try
			{
				token = GetConnector(connectorId).GetToken();
				retContent[0] = "1";
				retContent[1] = "";
				retContent[2] = "";
				retContent[3] = token;
				return retContent;
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}
		}

		/// <summary>
		/// see Connector.StoreDocument(...)
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
		public String[] StoreDocument(int connectorId, String filename, String metadataSerialized, String docTypeId)
		{
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'

			try
			{
				// The payload must deserialize to a Dictionary<String, Object>; any other shape
				// throws InvalidCastException, which is reported as "0".
				Metadata metadata = new Metadata((Dictionary<String, Object>)SimpleSerializer.Deserialize(metadataSerialized));
				// The connector is looked up only after deserialization, so a bad payload is
				// reported even for an unknown id.
				String foreignId = GetConnector(connectorId).StoreDocument(filename, metadata, docTypeId);
				retContent[0] = "1";
				retContent[1] = "";
				retContent[2] = "";
				retContent[3] = foreignId;
				return retContent;
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}
		}

		/// <summary>
		/// see Connector.RetrieveDocumentFile(...) -
		/// 20220901:use "uniqueName=false" for Fax-Prints!
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public String[] RetrieveDocumentFile(int connectorId, String foreignId, String linkstate, String path, bool uniqueName)
		{
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'

			try
			{
				String filename = GetConnector(connectorId).RetrieveDocumentFile(foreignId, linkstate, path, uniqueName);
				retContent[0] = "1";
				retContent[1] = "";
				retContent[2] = "";
				retContent[3] = filename;
				return retContent;
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}
		}

		/// <summary>
		/// see Connector.SearchDocuments(...)
		/// </summary>
		/// <param name="allVersions">Use latest version or all versions (incl. all link-states)</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public String[] SearchDocuments(int connectorId, String filterSerialized, bool allVersions)
		{
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'

			try
			{
				Connector connector = GetConnector(connectorId);
				// The payload must be a list of three-element lists, each shaped [key, comparator,
				// value]; see SearchCondition.
				SearchConditions filterList = new SearchConditions((List<Object>)SimpleSerializer.Deserialize(filterSerialized));
				Metadata[] metadataList = connector.SearchDocuments(filterList, allVersions);
				retContent[0] = "1";
				retContent[1] = "";
				retContent[2] = "";
				retContent[3] = SimpleSerializer.Serialize(metadataList);
				return retContent;
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}
		}

		/// <summary>
		/// see Connector.SetDocumentMetadata(...)
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public String[] SetDocumentMetadata(int connectorId, String foreignId, String metadataSerialized)
		{
			String[] retContent = new String[4]; // entspricht dem array.length aus 'renneza.DMS.Torvinor.ConnectorVO'

			try
			{
				// The same Dictionary<String, Object> cast as in StoreDocument. The metadata
				// returned by the service, not the input, is serialized into slot 3.
				Metadata metadata = new Metadata((Dictionary<String, Object>)SimpleSerializer.Deserialize(metadataSerialized));
				Metadata metadataOut = GetConnector(connectorId).SetDocumentMetadata(foreignId, metadata);
				retContent[0] = "1";
				retContent[1] = "";
				retContent[2] = "";
				retContent[3] = SimpleSerializer.Serialize(metadataOut);
				return retContent;
			}
			catch (Exception ex)
			{
				retContent[0] = "0";
				retContent[1] = ex.Message;
				retContent[2] = GetDebugInfoFromException(ex);
				return retContent;
			}
		}

		/// <summary>
		/// Diese Methode gibt den Connector anhand der ID zurueck.
		/// </summary>
		/// <param name="connectorId">ID des Connectors</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected Connector GetConnector(int connectorId)
		{
			Connector result;
			bool found;
			lock (connectors)
			{
				found = connectors.TryGetValue(connectorId, out result);
			}
			// A key stored with a null value is treated the same as an unknown id.
			if (!found || result == null)
			{
#pragma warning disable CA1303 // Do not pass literals as localized parameters
				// All public methods catch this exception and turn it into a "0" result carrying
				// this message.
				throw new System.ArgumentException(String.Format("Unknown connector identifier '{0}'", connectorId));
#pragma warning restore
			}
			return result;
		}

		/// <summary>
		/// Diese Methode liefert aus einer Exception den Stacktrace, der für öffentliche Web-Methoden genutzt werden kann.
		/// </summary>
		/// <param name="ex">Exception</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected String GetDebugInfoFromException(Exception ex)
		{
			String result = "";
			if (ex != null)
			{
				// Includes the type, message, stack trace and inner exceptions.
				result = ex.ToString();
			}
			// WebException
			System.Net.WebException webException = ex as System.Net.WebException;
			if (webException != null)
			{
				// For HTTP errors the server's response body is appended, since it often carries
				// the real error text.
				System.Net.HttpWebResponse response = webException.Response as System.Net.HttpWebResponse;
				if (response != null)
				{
					// Used when the header names no charset or is missing or malformed.
					System.Text.Encoding encoding = System.Text.Encoding.Default;
					try
					{
						System.Net.Mime.ContentType contentType = new System.Net.Mime.ContentType(response.Headers["Content-Type"]);
						if (contentType.CharSet != null)
						{
							encoding = System.Text.Encoding.GetEncoding(contentType.CharSet);
						}
					}
					catch (FormatException)
					{
					}
					catch (ArgumentException)
					{
					}
					using (System.IO.Stream stream = response.GetResponseStream())
					{
						String message = new System.IO.StreamReader(stream, encoding).ReadToEnd();
						result += "\r\n" + message;
					}
				}
			}

			return result;
		}
	}
}
