/*
 * Wraps an M-Files vault behind a string-based interface. ConnectorVO keeps a static table of
 * Connector objects, each built from a vault GUID, credentials, a caption property ID and an
 * approval rule. Each public ConnectorVO method looks up a connector by number, calls it and
 * returns a string array holding a success flag, a message, debug text and a serialized result.
 * Each Connector operation first calls InitSession, which binds to the vault through the one
 * client held by MFilesApi.Instance. ForeignId carries a document as "type-id-version" text
 * between these layers, and PropertyComparer orders search results by one property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Text;
using MFilesAPI;
using System.IO;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

namespace draderex.DMS.MFiles
{

  /// <summary>
  /// Holds one M-Files client application for the whole process, so every Connector reaches vault
  /// connections through the same client.
  /// </summary>
  public class MFilesApi
  {
    /// <summary>
    /// Created when the type is first used; the private constructor leaves this field as the only
    /// instance.
    /// </summary>
    public static readonly MFilesApi Instance = new MFilesApi();

    public readonly MFilesClientApplication client;
    private MFilesApi()
    {
      client =
        new MFilesClientApplication();
    }
  }


  /// <summary>
  /// One vault session with its credentials, caption property and approval rule. Most public
  /// methods call InitSession first, so a dropped or closed session is reopened on the next call.
  /// </summary>
  public class Connector
  {
    /// <summary>
    /// Link-state codes accepted by GetDocument: LinkStateFrozen or a blank value selects the exact
    /// stored version, "C" the latest version, and "A" the newest version meeting the approval
    /// rule.
    /// </summary>
    public const string LinkStateFrozen = "";
    public const string LinkStateCurrent = "C";
    public const string LinkStateApproved = "A";

    /// <summary>
    /// Property ID as text and the value that marks a version as approved. Both are filled only
    /// through ApprovalStateDefinition.
    /// </summary>
    protected string ApprovalStateField { get; set; }
    protected string ApprovalStateValue { get; set; }

    /// <summary>
    /// Packs and unpacks the rule as "field=value". For example, "1024 = Approved" gives the field
    /// "1024" and the value "Approved", both trimmed. Only the first two parts are kept, so "a=b=c"
    /// keeps the value "b". A null definition clears both parts, and the getter then returns "=".
    /// </summary>
    public string ApprovalStateDefinition
    {
      get { return (this.ApprovalStateField ?? "") + "=" + (this.ApprovalStateValue ?? ""); }
      set { 
        string[] components = (value == null) ? new string[0] : value.Split('=');
        if (components.Length >= 1)
          this.ApprovalStateField = components[0].Trim();
        else
          this.ApprovalStateField = null;
        if (components.Length >= 2)
          this.ApprovalStateValue = components[1].Trim();
        else
          this.ApprovalStateValue = null;
      }
    }

    private string userName;
    private string password;

    private string vaultGuid;

    /// <summary>
    /// Null until InitSession binds it; CloseSession and a fresh login reset it to null.
    /// </summary>
    public Vault vault { get; set; }
    private VaultConnection vaultConnection;

    /// <summary>
    /// Property that receives the document title when metadata is written or a document is stored.
    /// </summary>
    private int docCaptionPropertyID;

    /// <summary>
    /// Only stores the settings; no connection is opened until InitSession runs.
    /// </summary>
    public Connector(string vaultGuid, string userName,
      string password, string docCaptionFieldName, string approvalStateDefinition)
    {
      this.userName = userName;
      this.password = password;
      this.vaultGuid = vaultGuid;

      // A caption field name that is not an integer, such as "Title", leaves the ID at 0.
      if (!int.TryParse(docCaptionFieldName, out docCaptionPropertyID))
        docCaptionPropertyID = 0;

      this.ApprovalStateDefinition = approvalStateDefinition;

      vaultConnection = null;
      vault = null;
    }

    // class destructor
    ~Connector()
    {
      CloseSession();
    }

    /// <summary>
    /// Reuses the cached connection and binding when they are still valid, and reconnects after
    /// CloseSession. The method either leaves vault bound or throws, so callers can use vault right
    /// after it returns.
    /// </summary>
    public void InitSession()
    {
      // Takes the first client connection registered for the vault GUID; if none exists, the
      // connection stays null and the final check throws.
      if (vaultConnection == null)
      {
        vaultConnection =
          MFilesApi.Instance.client.GetVaultConnectionsWithGUID(
            vaultGuid)
          .Cast<VaultConnection>().FirstOrDefault();
      }

      if ((vaultConnection != null) && !vaultConnection.IsLoggedIn())
      {
        // When either the user name or the password is blank, the current Windows logon is used
        // instead of the stored credentials.
        if (String.IsNullOrWhiteSpace(userName) || String.IsNullOrWhiteSpace(password))
          vaultConnection.LogInAsUser(MFAuthType.MFAuthTypeLoggedOnWindowsUser);
        else
          vaultConnection.LogInAsUser(MFAuthType.MFAuthTypeSpecificWindowsUser,
                                                        userName, password);
        // A new login makes any earlier binding stale, so it is cleared here and rebound below.
        vault = null;
      }

      if ((vaultConnection != null) && vaultConnection.IsLoggedIn() && (vault == null))
        vault = vaultConnection.BindToVault(IntPtr.Zero, true, true);

      // Covers both a missing connection and a failed login; the message names the vault GUID.
      if (vault == null)
        throw new NotImplementedException(
          "Keine Verbindung zu Vault " + vaultGuid);
    }

    /// <summary>
    /// Only drops the references; the next InitSession looks the connection up again and logs in if
    /// needed.
    /// </summary>
    public void CloseSession()
    {
      vault = null;
      vaultConnection = null;
    }

    /// <summary>
    /// Built on the first call and kept for the life of this Connector, so classes added to the
    /// vault later are not seen until a new Connector is made.
    /// </summary>
    private DocumentTypes cachedDocumentTypes;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    public DocumentTypes GetDocumentTypes()
    {
      InitSession();

      if (cachedDocumentTypes == null)
      {
        // Reads the classes of object type 0 and maps each class ID, as text, to its name.
        ObjectClasses docTypes =
          vault.ClassOperations.GetObjectClasses(0);
        DocumentTypes newCachedDocumentTypes = new DocumentTypes();
        foreach (ObjectClass docType in docTypes)
          newCachedDocumentTypes[docType.ID.ToString()] = docType.Name;
        cachedDocumentTypes = newCachedDocumentTypes;
      }

      return cachedDocumentTypes;
    }

    /// <summary>
    /// Resolves the version for the link state, then reads its metadata through the protected
    /// overload.
    /// </summary>
    public Metadata GetDocumentMetadata(ForeignId foreignId, string linkState)
    {
      InitSession();

      ObjVer doc = GetDocument(foreignId, linkState);

      return GetDocumentMetadata(doc);
    }

    /// <summary>
    /// Expects an open session, because Metadata.FromDoc reads from the bound vault.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected Metadata GetDocumentMetadata(ObjVer doc)
    {
      Metadata metadata = new Metadata();
      metadata.FromDoc(vault, doc);

      return metadata;
    }

    /// <summary>
    /// Turns a ForeignId and a link state into a concrete object version; an unknown link state
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
    public ObjVer GetDocument(ForeignId foreignId, string linkState)
    {
      if (foreignId == null)
        throw new ArgumentOutOfRangeException("foreignId");

      // search matching document
      ObjVer objVer = null;
      // A blank link state, or LinkStateFrozen, uses the version number stored in the ForeignId
      // without asking the vault.
      if (string.IsNullOrWhiteSpace(linkState) || (linkState == LinkStateFrozen))
      {
        objVer = new ObjVer();
        objVer.SetSpecificVersion(foreignId.objType, foreignId.objID, foreignId.objVersion);
      }
      else if (linkState == LinkStateCurrent)
      {
        // Only type and ID are used here; the version part of the ForeignId is ignored and the
        // vault's latest version is taken.
        ObjID objID = new ObjID();
        objID.SetIDs(foreignId.objType, foreignId.objID);
        objVer = vault.ObjectOperations.GetLatestObjVerEx(objID, false/*synchronous*/, false/*latest shall exist*/,
          false);
      }
      else if (linkState == LinkStateApproved)
      {
        ObjID objID = new ObjID();
        objID.SetIDs(foreignId.objType, foreignId.objID);
        // Without a usable rule (an empty field or value, or a field that is not an integer), "A"
        // behaves like "C" and returns the latest version.
        if (string.IsNullOrEmpty(this.ApprovalStateField) || 
          string.IsNullOrEmpty(this.ApprovalStateValue) || 
          !int.TryParse(this.ApprovalStateField, out int propertyDefID))
          objVer = vault.ObjectOperations.GetLatestObjVerEx(objID, false/*synchronous*/, false/*latest shall exist*/,
            false);
        else
        {
          // The property definition is read once, so its data type decides how each version's
          // value is compared.
          bool foundLastApproved = false;
          PropertyDef propertyDef = vault.PropertyDefOperations.GetPropertyDef(propertyDefID);
          // History arrives newest first, so the first match is the most recent approved version;
          // older matches are never examined.
          ObjectVersions ovs = vault.ObjectOperations.GetHistoryEx(objID, MFHistoryRetrievalMode.MFHistoryRetrievalDescending);
          foreach (ObjectVersion ov in ovs)
          {
            // Each version's full metadata is loaded and checked for the approval field; versions
            // without it are skipped.
            Metadata metadata = GetDocumentMetadata(ov.ObjVer);
            if (metadata != null && metadata.ContainsKey(this.ApprovalStateField))
            {
              // A multi-select value holds several entries joined by ';'; the version matches if
              // any single entry equals the approval value. For example, "Draft;Approved" matches
              // "Approved".
              if (propertyDef.DataType == MFDataType.MFDatatypeMultiSelectLookup)
              {
                // The inner break only leaves this loop, so the flag is needed to stop the history
                // loop as well.
                string[] lookups = metadata[this.ApprovalStateField].Split(';');
                foreach (string lookup in lookups)
                  if (lookup == this.ApprovalStateValue)
                  {
                    objVer = ov.ObjVer;
                    foundLastApproved = true;
                    break;
                  }
                if (foundLastApproved)
                  break;
              }
              else
                if (metadata[this.ApprovalStateField] == this.ApprovalStateValue)
                {
                  // For other data types the whole value must equal the approval value exactly.
                  objVer = ov.ObjVer;
                  foundLastApproved = true;
                  break;
                }
            }
          }
        }
      }
      else
        throw new ArgumentOutOfRangeException("linkState");

      // Reached when no version in the history matched the approval rule, or when the
      // latest-version lookup gave nothing.
      if (objVer == null)
        throw new Exception("document not available (you might not have permissions " +
          "to access the document or the current document status does not allow access)");

      return objVer;
    }

    /// <summary>
    /// Same as GetDocument with LinkStateFrozen, so the version stored in the ForeignId is used as
    /// is.
    /// </summary>
    public ObjVer GetDocument(ForeignId foreignId)
    {
      return GetDocument(foreignId, LinkStateFrozen);
    }

    /// <summary>
    /// Writes the given metadata onto the latest version and returns the metadata of the version
    /// produced by the check-in. A null metadata argument skips the write and returns the current
    /// version's metadata.
    /// </summary>
    public Metadata SetDocumentMetadata(ForeignId foreignId, Metadata metadata)
    {
      if (foreignId == null)
        throw new ArgumentNullException("foreignId");

      InitSession();

      // search matching document (current version)
      ObjVer objVer = GetDocument(foreignId, LinkStateCurrent);

      // Check-out, property update and check-in run only when both a version and metadata are
      // present.
      if ((objVer != null) && (metadata != null))
      {
        // check-out
        ObjectVersion objectVersion =
          vault.ObjectOperations.CheckOut(objVer.ObjID);

        try
        {
          // set property values
          PropertyValues propertyValues =
            metadata.ToPropertyValues(vault);
          // The checked-out version's own properties serve as the base, so properties missing from
          // the metadata keep their values.
          PropertyValues currentPropertyValues =
            ((IVaultObjectOperations)vault.ObjectOperations).
            GetObjectVersionAndProperties(objectVersion.ObjVer,
              false/*no refresh after checkout*/).Properties;
          // Each incoming property replaces any existing value with the same property definition,
          // and is otherwise added.
          foreach (PropertyValue propertyValue in propertyValues)
          {
            int currentPropertyValueIndex =
              currentPropertyValues.IndexOf(
                propertyValue.PropertyDef);
            if (currentPropertyValueIndex > -1)
              currentPropertyValues.Remove(
                currentPropertyValueIndex);
            currentPropertyValues.Add(-1,
              propertyValue);
          }
          // When the caption property is absent from the merged set, it is filled from the
          // object's built-in name-or-title display value.
          if (currentPropertyValues.IndexOf(docCaptionPropertyID) == -1)
          {
            PropertyValue propDocCaption =
              new PropertyValue();
            propDocCaption.PropertyDef =
              docCaptionPropertyID;
            propDocCaption.Value.SetValue(MFDataType.MFDatatypeText,
              vault.ObjectPropertyOperations.
              GetProperty(objectVersion.ObjVer, (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefNameOrTitle).
              TypedValue.DisplayValue);
            currentPropertyValues.Add(-1, propDocCaption);
          }
          // Sets all properties of the checked-out version from the merged collection in one call.
          vault.ObjectPropertyOperations.SetAllProperties(
            objectVersion.ObjVer, false/*no MFA on properties*/, currentPropertyValues);

          // check-in; the checked-in version is the one whose metadata is returned
          objVer = vault.ObjectOperations.CheckIn(objectVersion.ObjVer).ObjVer;

        }
        catch
        {
          // Any failure after check-out undoes it, so the object is not left checked out; the
          // exception is then rethrown unchanged.
          vault.ObjectOperations.UndoCheckout(objectVersion.ObjVer);
          throw;
        }
      }

      return GetDocumentMetadata(objVer);
    }

    /// <summary>
    /// Converts the conditions to vault search conditions and returns one Metadata per hit. A null
    /// argument, or a conversion that returns false, gives an empty array without searching.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
    public Metadata[] SearchDocuments(SearchConditions searchConditions,
      bool allVersions)
    {
      List<Metadata> foundDocuments = new List<Metadata>();

      InitSession();

      MFilesAPI.SearchConditions apiSearchConditions =
        new MFilesAPI.SearchConditions();
      // Set by the conversion when an ordering was requested; it stays null otherwise and results
      // keep the vault's order.
      PropertyComparer comparer = null;
      if ((searchConditions != null) && (
        searchConditions.ToMFilesAPISearchConditions(
          vault, apiSearchConditions, out comparer)))
      {
        ObjectSearchResults objVers =
          vault.ObjectSearchOperations.SearchForObjectsByConditions(
            apiSearchConditions,
            allVersions ? MFSearchFlags.MFSearchFlagLookInAllVersions :
            MFSearchFlags.MFSearchFlagNone/*only last version per document*/,
            false/*no MFA for object version from different status areas*/);
        // Sorting calls PropertyComparer, which reads the properties of both versions on every
        // comparison.
        if (comparer != null)
          objVers.Sort(comparer);
        foreach (ObjectVersion objVer in objVers)
          foundDocuments.Add(
            GetDocumentMetadata(objVer.ObjVer));
      }

      return foundDocuments.ToArray();
    }

    /// <summary>
    /// Copies the first file of the resolved version out of the vault view and returns the copy's
    /// full path. When no usable file ID and version are found in the metadata, no file is copied
    /// and the path stays at its initial value.
    /// </summary>
    public string RetrieveDocumentFile(ForeignId foreignId, string linkState, string path, bool uniqueName)
    {
      if (foreignId == null)
        throw new ArgumentNullException("foreignId");

      InitSession();

      // Resolves the version, then loads that version and its properties without refreshing.
      ObjVer objVer = GetDocument(foreignId, linkState);
      ((IVaultObjectOperations)vault.ObjectOperations).
        GetObjectVersionAndProperties(objVer, false/*no refresh*/);

      string filesPath = "";
      // Resolves the document a second time, this time to read the "mfiles.files[1].*" entries
      // describing the first file.
      Metadata metadata = GetDocumentMetadata(foreignId, linkState);
      // Both the file ID and the file version must parse as integers; the version entry is read by
      // indexer, so a missing version key throws instead of skipping.
      if (metadata.TryGetValue("mfiles.files[1].id", out string fileIdText) && int.TryParse(fileIdText, out int fileId) &&
        int.TryParse(metadata["mfiles.files[1].version"], out int fileVersion))
      {
        filesPath = ((IVaultObjectFileOperations)vault.ObjectFileOperations).GetPathInDefaultView(
          objVer.ObjID, objVer.Version, fileId, fileVersion,
          MFLatestSpecificBehavior.MFLatestSpecificBehaviorAutomatic, false);
        // The file is copied from the view into path (the temp folder when empty); a unique name
        // gets the file GUID: "report.pdf" becomes "report_<guid>.pdf".
        string fileName = metadata["mfiles.files[1].name"];
        if (uniqueName)
          fileName = Path.GetFileNameWithoutExtension(fileName) + "_" + metadata["mfiles.files[1].guid"] + Path.GetExtension(fileName);
        string targetPath = Path.Combine(string.IsNullOrEmpty(path) ? Path.GetTempPath() : path, fileName);
        File.Copy(filesPath, targetPath, true);
        filesPath = targetPath;
      }
      return filesPath;
    }

    /// <summary>
    /// Returns false when the client application cannot be created, and true otherwise.
    /// </summary>
    public bool IntegratedClientInstalled()
    {
      bool installedClientExists = true;
      try
      {
        this.DmsClientServicesInstalledTest();
        installedClientExists = true;
      }
      catch 
      { 
        installedClientExists = false; 
      }
      return installedClientExists;
    }


    /// <summary>
    /// Succeeds only if an M-Files client application can be constructed; the object itself is not
    /// used.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dms")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "dmsBatchClient")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected void DmsClientServicesInstalledTest()
    {
      MFilesClientApplication dmsBatchClient =
          new MFilesClientApplication();
    }

    /// <summary>
    /// Opens the M-Files new-object dialog prefilled with the file and metadata, and checks in the
    /// object if the dialog returns 0. Any other result returns null, which ConnectorVO passes on
    /// as a null value.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
    public ForeignId StoreDocumentIntegratedClient(string fileName, Metadata metadata, string docTypeId)
    {
      InitSession();

      PropertyValues propertyValues = metadata.ToPropertyValues(vault);

      PropertyValue propDocCaption =
        new PropertyValue();
      // The caption is the file name without extension: "C:\\in\\report.pdf" gives "report".
      propDocCaption.PropertyDef = docCaptionPropertyID;
      propDocCaption.Value.SetValue(MFDataType.MFDatatypeText,
        Path.GetFileNameWithoutExtension(fileName));
      propertyValues.Add(-1, propDocCaption);

      int docTypeIdInt = 0;
      SourceObjectFiles sourceObjectFiles =
        new SourceObjectFiles();
      SourceObjectFile sourceObjectFile =
        new SourceObjectFile();
      sourceObjectFile.SourceFilePath = fileName;
      sourceObjectFile.Title = Path.GetFileNameWithoutExtension(fileName);
      // The extension is stored without its dot, so "report.pdf" gives "pdf", and a name with no
      // extension gives an empty extension.
      sourceObjectFile.Extension = !string.IsNullOrEmpty(Path.GetExtension(fileName)) ? Path.GetExtension(fileName).Substring(1) : "";
      sourceObjectFiles.Add(-1, sourceObjectFile);
      // Exactly one source file is added above, so this flag is true.
      bool singleFileDocument = sourceObjectFiles.Count == 1;
      ObjectCreationInfo objCreationInfo =
        new ObjectCreationInfo();
      // The object type is always docTypeIdInt, which is set to 0 above.
      objCreationInfo.SetObjectType(docTypeIdInt, false);
      objCreationInfo.SetSourceFiles(sourceObjectFiles);
      objCreationInfo.SetSingleFileDocument(singleFileDocument, true);
      objCreationInfo.SetMetadataCardTitle("Hinzufügen von Dokument " + Path.GetFileNameWithoutExtension(fileName));
      // IntPtr.Zero is passed as the parent window handle for the dialog.
      ObjectWindowResult objectWindowResult =
        vault.ObjectOperations.ShowPrefilledNewObjectWindow(IntPtr.Zero, MFObjectWindowMode.MFObjectWindowModeInsertSourceFiles, objCreationInfo, propertyValues, null);

      // check-in
      if (objectWindowResult.Result == 0)
        return new ForeignId(vault.ObjectOperations.CheckIn(objectWindowResult.ObjVer).ObjVer);
      else
        return null;
    }
  }


  /// <summary>
  /// Orders object versions by the value of one property, in ascending or descending order, for
  /// ObjectSearchResults.Sort.
  /// </summary>
  public class PropertyComparer : IObjectComparer
  {
    private PropertyDef propertyDef;
    private SortOrderType sortOrder;
    private Vault vault;

    /// <summary>
    /// An empty value stands in for a version that lacks the property, so such versions still
    /// compare.
    /// </summary>
    private TypedValue defaultValue;

    // constructor
    public PropertyComparer(Vault vault, int propertyDefID,
      SortOrderType sortOrder)
    {
      this.vault = vault;
      this.propertyDef = vault.PropertyDefOperations.GetPropertyDef(propertyDefID);
      this.sortOrder = sortOrder;

      this.defaultValue =
        new TypedValue();
    }

    /// <summary>
    /// Properties are fetched from the vault for both sides on each call, so sorting n results
    /// makes many round trips.
    /// </summary>
    int IObjectComparer.Compare(ObjectVersion ObjectVersionDataLeft, ObjectVersion ObjectVersionDataRight)
    {
      PropertyValues propsLeft =
        ((IVaultObjectPropertyOperations)vault.ObjectPropertyOperations).GetProperties(ObjectVersionDataLeft.ObjVer,
          false/*no latest only*/);
      PropertyValues propsRight =
        ((IVaultObjectPropertyOperations)vault.ObjectPropertyOperations).GetProperties(ObjectVersionDataRight.ObjVer,
          false/*no latest only*/);
      int leftPropertyIndex = propsLeft.IndexOf(this.propertyDef.ID);
      int rightPropertyIndex = propsRight.IndexOf(this.propertyDef.ID);
      TypedValue leftValue = (leftPropertyIndex > -1) ?
        propsLeft[leftPropertyIndex].Value : this.defaultValue;
      TypedValue rightValue = (rightPropertyIndex > -1) ?
        propsRight[rightPropertyIndex].Value : this.defaultValue;

      // Descending order swaps the operands rather than negating the result.
      return ((this.sortOrder == SortOrderType.SortOrderDescending) ?
        rightValue.CompareTo(leftValue) : leftValue.CompareTo(rightValue));
    }
  }


  /// <summary>
  /// Entry points that take and return plain strings. Every method catches its exceptions and
  /// reports them in the result array instead of throwing.
  /// </summary>
  public class ConnectorVO
  {
    /// <summary>
    /// Slots in each result array: success flag "1" or "0", status message, debug text, and the
    /// returned value. Destroy fills only the first three.
    /// </summary>
    public const int ConnectorResultSuccess = 0;
    public const int ConnectorResultStatus = 1;
    public const int ConnectorResultDebug = 2;
    public const int ConnectorResultValues = 3;

    /// <summary>
    /// Shared by all ConnectorVO instances; the first connector gets number 0 and each later one
    /// the next number.
    /// </summary>
    private static int connectorId = -1;
    /// <summary>
    /// Connectors stay in this table until Destroy removes them.
    /// </summary>
    private static Dictionary<int, Connector> connectors = new Dictionary<int, Connector>();

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "username")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
    public string[] Create(string vault, string username, string password, string docCaptionFieldName, string approvalStateDefinition)
    {
      // On failure the value slot is "-1", so callers get no usable connector number.
      string[] result = new string[ConnectorResultValues + 1];

      Connector connector = null;
      try
      {
        connector = new Connector(vault, username, password, docCaptionFieldName, approvalStateDefinition);
        // The number is increased only after the Connector constructor succeeds, so a failed
        // construction uses up no number.
        connectors.Add(connectorId = connectorId + 1, connector);
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        result[ConnectorResultValues] = "-1";
        return result;
      }

      result[ConnectorResultSuccess] = "1";
      result[ConnectorResultStatus] = "";
      result[ConnectorResultDebug] = "";
      result[ConnectorResultValues] = connectorId.ToString();

      return result;
    }

    /// <summary>
    /// Removes the connector from the table before closing its session, so the number is unknown
    /// from then on even if closing throws.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] Destroy(int connectorId)
    {
      // Holds only the flag, status and debug slots; Destroy returns no value slot.
      string[] result = new string[ConnectorResultDebug + 1];

      try
      {
        Connector connector = GetConnector(connectorId);
        connectors.Remove(connectorId);

        connector.CloseSession();
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }

      result[ConnectorResultSuccess] = "1";
      result[ConnectorResultStatus] = "";
      result[ConnectorResultDebug] = "";

      return result;
    }

    /// <summary>
    /// Returns the cached class-ID-to-name map, serialized.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] GetDocumentTypes(int connectorId)
    {
      string[] result = new string[ConnectorResultValues + 1];

      try
      {
        Connector connector = GetConnector(connectorId);

        DocumentTypes documentTypes = connector.GetDocumentTypes();

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = SimpleSerializer.Serialize(documentTypes);
        return result;
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }
    }

    /// <summary>
    /// The foreignId text is turned into a ForeignId by the implicit conversion, so malformed parts
    /// become 0.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] GetDocumentMetadata(int connectorId, string foreignId, string linkstate)
    {
      string[] result = new string[ConnectorResultValues + 1];

      try
      {
        Connector connector = GetConnector(connectorId);

        Metadata metadata = connector.GetDocumentMetadata(foreignId, linkstate);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = SimpleSerializer.Serialize(metadata);
        return result;
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] SetDocumentMetadata(int connectorId, string foreignId, string metadataSerialized)
    {
      string[] result = new string[ConnectorResultValues + 1];

      try
      {
        // The payload must deserialize to a Dictionary<string, object>; any other shape makes the
        // cast throw, which is reported as a failure.
        Metadata metadata = new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));

        Connector connector = GetConnector(connectorId);

        Metadata newMetadata = connector.SetDocumentMetadata(foreignId, metadata);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = SimpleSerializer.Serialize(newMetadata);
        return result;
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] SearchDocuments(int connectorId,
      string filterSerialized, bool allVersions)
    {
      string[] result = new string[ConnectorResultValues + 1];

      try
      {
        Connector connector = GetConnector(connectorId);

        // The filter must deserialize to a List<object>; the found documents come back as one
        // serialized array of metadata.
        SearchConditions searchConditions =
          new SearchConditions((List<object>)SimpleSerializer.Deserialize(filterSerialized));
        Metadata[] foundDocuments = connector.SearchDocuments(searchConditions, allVersions);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = SimpleSerializer.Serialize(foundDocuments);
        return result;
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }
      }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "linkstate")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public string[] RetrieveDocumentFile(int connectorId, string foreignId, string linkstate, string path, bool uniqueName)
    {
      string[] result = new string[ConnectorResultValues + 1];

      try
      {
        Connector connector = GetConnector(connectorId);

        string filePath = connector.RetrieveDocumentFile(foreignId, linkstate, path, uniqueName);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = filePath;
        return result;
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }
    }

    /// <summary>
    /// The flag and status report whether the call worked; the value slot holds "1" or "0" for the
    /// installation check itself.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
    public string[] IntegratedClientInstalled(int connectorId)
    {
      string[] result = new string[ConnectorResultValues + 1];

      try
      {
        Connector connector = GetConnector(connectorId);

        bool installed = connector.IntegratedClientInstalled();

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = installed ? "1" : "0";
        return result;
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "filename")]
    public string[] StoreDocumentIntegratedClient(int connectorId, string filename, string metadataSerialized, string docTypeId)
    {
      string[] result = new string[ConnectorResultValues + 1];

      try
      {
        // The metadata is deserialized before the connector is looked up, so bad payloads fail
        // before the vault is touched.
        Metadata metadata = new Metadata((Dictionary<string, object>)SimpleSerializer.Deserialize(metadataSerialized));
        // The ForeignId result is turned into "type-id-version" text by the implicit conversion,
        // and stays null when the dialog was not confirmed.
        string foreignId = GetConnector(connectorId).StoreDocumentIntegratedClient(filename, metadata, docTypeId);

        result[ConnectorResultSuccess] = "1";
        result[ConnectorResultStatus] = "";
        result[ConnectorResultDebug] = "";
        result[ConnectorResultValues] = foreignId;
        return result;
      }
      catch (Exception ex)
      {
        result[ConnectorResultSuccess] = "0";
        result[ConnectorResultStatus] = ex.Message;
        result[ConnectorResultDebug] = this.GetDebugInfoFromException(ex);
        return result;
      }
    }

    /// <summary>
    /// Throws ArgumentException for numbers never issued or already destroyed; callers then report
    /// that message.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected Connector GetConnector(int connectorId)
    {
      Connector connector;
      connectors.TryGetValue(connectorId, out connector);
      if (connector == null)
        throw new ArgumentException(String.Format("Unknown connector identifier '{0}'", connectorId));
      return connector;
    }

    /// <summary>
    /// Builds debug text from the full exception, and for an HTTP WebException also appends the
    /// response body.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected string GetDebugInfoFromException(Exception ex)
    {
      string debugInfo = "";
      if (ex != null)
        debugInfo = ex.ToString();

      // Only WebException carries a response; any other exception yields just its ToString text,
      // and a null exception yields an empty string.
      WebException webException = ex as WebException;
      if (webException != null)
      {
        HttpWebResponse resp = webException.Response as HttpWebResponse;
        if (resp != null)
        {
          try
          {
            System.Net.Mime.ContentType contentType = new ContentType(resp.Headers["Content-Type"]);

            // The charset from the Content-Type header decodes the body when present; otherwise
            // the system default encoding is used.
            Encoding encoding = Encoding.Default;
            if (contentType.CharSet != null)
              encoding = Encoding.GetEncoding(contentType.CharSet);

            using (Stream streamResp = resp.GetResponseStream())
            {
              string strResponse = new StreamReader(streamResp, encoding).ReadToEnd();
              debugInfo += "\r\n" + strResponse;
            }
          }
          catch (Exception)
          {
            // Without a usable Content-Type the exception text alone is returned.
          }
        }
      }

      return debugInfo;
    }
  }


  /// <summary>
  /// Maps class ID text to class name, sorted by key. Keys sort as strings, so "10" comes before
  /// "2".
  /// </summary>
  public class DocumentTypes : SortedDictionary<string, string>
  {
    /// <summary>
    /// The dictionary constructors and the implicit cast let SimpleSerializer read and write this
    /// type as a plain Dictionary&lt;string, object&gt;; the object-valued constructor calls
    /// ToString on each value, so a null value throws.
    /// </summary>
    public DocumentTypes() : base() { }

    // make class a dictionary and supporting initialization
    public DocumentTypes(Dictionary<string, string> dictionary) :
      base(dictionary) { }

    // make class a dictionary and supporting initialization
    public DocumentTypes(Dictionary<string, object> dictionary) :
      base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) { }

    // make it possible to cast as dictionary
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
    public static implicit operator Dictionary<string, object>(DocumentTypes documentTypes)
    {
      return documentTypes.ToDictionary(i => i.Key, i => (object)i.Value);
    }
  }

  /// <summary>
  /// Names one object version as "type-id-version" text, for example "0-15-3". A missing or
  /// unparsable part is held as -1 or 0 respectively.
  /// </summary>
  public class ForeignId
  {
    public readonly int objType;
    public readonly int objID;
    public readonly int objVersion;

    /// <summary>
    /// Parts beyond the third are ignored; int.TryParse stores 0 for a part that is not a number,
    /// so "x-15" gives type 0 and ID 15, with version -1.
    /// </summary>
    public ForeignId(string foreignId)
    {
      this.objType = -1;
      this.objID = -1;
      this.objVersion = -1;
      if (!string.IsNullOrEmpty(foreignId))
      {
        string[] components = foreignId.Split('-');
        if (components.Length >= 1)
          int.TryParse(components[0], out this.objType);
        if (components.Length >= 2)
          int.TryParse(components[1], out this.objID);
        if (components.Length >= 3)
          int.TryParse(components[2], out this.objVersion);
      }
    }

    /// <summary>
    /// Copies the type, ID and version from a vault ObjVer, as after a check-in.
    /// </summary>
    public ForeignId(ObjVer objVer)
    {
      this.objType = objVer.Type;
      this.objID = objVer.ID;
      this.objVersion = objVer.Version;
    }

    /// <summary>
    /// Negative parts are left out: type 0, ID 15 and version -1 give "0-15"; the dash before the
    /// version appears only when the version is non-negative.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
    public static implicit operator string(ForeignId foreignId)
    {
      if (foreignId == null)
        return null;

      return
        (foreignId.objType < 0 ? "" : foreignId.objType.ToString()) + "-" +
        (foreignId.objID < 0 ? "" : foreignId.objID.ToString()) +
        (foreignId.objVersion < 0 ? "" : "-" + foreignId.objVersion.ToString());
    }

    /// <summary>
    /// A null string becomes a ForeignId with all three parts set to -1, never a null reference.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
    public static implicit operator ForeignId(string foreignId)
    {
      return new ForeignId(foreignId ?? "");
    }
  }
}
