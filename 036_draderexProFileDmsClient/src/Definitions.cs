using draderex.ProFileDmsClient.AuthenticationService;
using draderex.ProFileDmsClient.DocumentService;
using draderex.ProFileDmsClient.FileService;
using draderex.ProFileDmsClient.LinkService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.IO;
using System.Xml.Serialization;

namespace draderex.ProFileDmsClient
{
    /// <summary>
    /// The Authentication interface defines all available methods to login, logout or ping the 
    /// Authentication Service.
    /// </summary>
    public interface IAuthentication
    {
        /// <summary>
        /// Address of the Authentication web service.
        /// </summary>
        /// <example>http://localhost/profilews/services/authentication.asmx</example>
        string AuthenticationServiceAddress { get; set; }

        /// <summary>
        /// Logs user on to server. Opens a session for a user with
        /// a standard language and an undefined application type.
        /// </summary>
        /// <param name="user">The ProFile user name.</param>
        /// <param name="password">The user's password.</param>
        void Login(string user, string password);

        /// <summary>
        /// Logs a user on to server. Opens a session for a user with
        /// a defined language and an undefined application type.
        /// </summary>
        /// <param name="user">The ProFile user name.</param>
        /// <param name="password">The user's password.</param>
        /// <param name="language">2-character ISO 639-1 language code or '' (empty).</param>
        void Login(string user, string password, string language);

        /// <summary>
        /// Logs a user without any given credentials on to the Authentication Service.
        /// </summary>
        /// <remarks>
        /// Logs a user without any given credentials on to the Authentication Service. This
        /// method performs a windows authentication in the background. The Web Services permits the
        /// access for the Windows users only. The user has been registered in the ProFile under the
        /// same Windows user and all ProFile Web Services must have the same virtual folder name and
        /// Directory Security settings.
        /// </remarks>
        void LoginAsTrusted();

        /// <summary>
        /// Logs a user without any given credentials on to the Authentication Service.
        /// </summary>
        /// <remarks>
        /// Logs a user without any given credentials on to the Authentication Service. This
        /// method performs a windows authentication in the background. The Web Services permits the
        /// access for the Windows users only. The user has been registered in the ProFile under the
        /// same Windows user and all ProFile Web Services must have the same virtual folder name and
        /// Directory Security settings.
        /// </remarks>
        /// <param name="language">2-character ISO 639-1 language code or '' (empty).</param>
        void LoginAsTrusted(string language);

        /// <summary>
        /// Logs a user out from the Authentication Service if there is an ongoing session.
        /// </summary>
        void Logout();

        /// <summary>
        /// Sample of a function to invoke a webservice function.
        /// </summary>
        /// <returns>The message 'Authentication Web Service is running' is returned.</returns>
        string Ping();
    }

    /// <summary>
    /// The Document interface defines all available methods to handle the meta data of a profile
    /// document as well as the search functions within the profile and the document editing in a multi-user
    /// environment.
    /// </summary>
    public interface IDocument
    {
        /// <summary>
        /// URL address to the Document web service.
        /// </summary>
        /// <example>http://localhost/profilews/services/document.asmx</example>
        string DocumentServiceAddress { get; set; }

        /// <summary>
        /// Creates a new profile document.
        /// </summary>
        /// <param name="documentMetaData">Document to be created. The meta data also contain the information, which profile system(s) the document type is assigned to.</param>
        /// <returns>The current versioned document identifier of the meta data.</returns>
        string Create(DocumentMetaData documentMetaData);

        /// <summary>
        /// Save a profile document.
        /// </summary>
        /// <remarks>
        /// A locked profile document needs to be unlocked. 
        /// System fields *ProfileSystem* and *ProfileSystemObjectIDs* are not allowed to be modified by this function. 
        /// Empty field values are only set on documents with document version state *New* !
        /// </remarks>
        /// <param name="documentMetaData">Document to be saved.</param>
        void Save(DocumentMetaData documentMetaData);

        /// <summary>
        /// Retrieves the meta data of a profile document.
        /// </summary>
        /// <param name="documentID">The document identifier of the searched profile document.</param>
        /// <returns>Profile document as type {DocumentMetaData}</returns>
        DocumentMetaData GetMetaData(string documentID);

        /// <summary>
        /// Retrieves the meta data of several profile documents.
        /// </summary>
        /// <remarks>
        /// The document version is dependent of the system language setting in the document management system.
        /// </remarks>
        /// <param name="documentIDs">Profile documents to be read.</param>
        /// <returns>List of read profile documents.</returns>
        DocumentMetaData[] GetMetaData(string[] documentIDs);

        /// <summary>
        /// Provides a template to query profile documents of a profile document type.
        /// </summary>
        /// <remarks>
        /// Provides a template to query profile documents of a profile document type. 
        /// The search template contains the profile and neutral title fields in the language of the respective document as 
        /// well as those system fields (containing a '*') which are required for the query.
        /// </remarks>
        /// <param name="documentType">The document type.</param>
        /// <returns>Search template for query.</returns>
        Field[] GetQueryTemplate(string documentType);

        /// <summary>
        /// Provides a template to create profile documents of a profile document type.
        /// </summary>
        /// <remarks>
        /// Provides a template to create profile documents of a profile document type. 
        /// The creation template contains the profile and neutral title fields in the current language as well as 
        /// those system fields from {CreationTemplateFlags} (containing a '*') which are required to create and assign the document to a profile system 
        /// (ex: *Client*, *Project*, *DocumentType*, *DocumentNumber* etc.).
        /// 
        /// If the system field *FormatII* is delivered, then the FormatI title for this document type is not needed and can be ignored. 
        /// </remarks>
        /// <param name="documentType">The document type.</param>
        /// <returns>Creation template for new document.</returns>
        Field[] GetCreationTemplate(string documentType);

        /// <summary>
        /// Lists all profile document types.
        /// </summary>
        /// <returns>All types of profile documents.</returns>
        string[] GetDocumentTypes();

        /// <summary>
        /// Executes a search response for matched profile documents.
        /// </summary>
        /// <remarks>
        /// Executes a search response for matched profile documents. A previous call to
        /// DocumentServices.GetQueryTemplate is needed to get a list with well-formed neutral titles and system fields
        /// of the profile documents. 
        /// Meta data field with descriptor Mandatory=true must not be empty in all templates.
        /// </remarks>
        /// <param name="queryCriteria">Search parameters.</param>
        /// <returns>Matched document IDs.</returns>
        string[] Search(Field[] queryCriteria);

        /// <summary>
        /// Searched profile documents are hierarchically filtered before the result is delivered.
        /// </summary>
        /// <remarks>
        /// Searched profile documents are hierarchically filtered before the result is delivered. Direct linked profile documents are 
        /// get without the *Document Structure* folder. The meta data of profile documents lying lower in the hierarchy remain ignored.
        /// 
        /// A previous call to DocumentServices.GetQueryTemplate is needed to get a list with well-formed neutral titles and system fields of the 
        /// profile documents.
        /// </remarks>
        /// <param name="queryCriteria">Search parameters.</param>
        /// <param name="onlyReleased">If true, then only released documents in the search result are returned. Default is false.</param>
        /// <param name="depth">The maximum depth of search, i.e. how many further related profile objects may be retrieved. Default value is 5.</param>
        /// <returns>Matched document IDs.</returns>
        string[] FilteredSearch(Field[] queryCriteria, bool onlyReleased, int depth);

        /// <summary>
        /// Lock the profile documents given by the DocumentID.
        /// </summary>
        /// <remarks>
        /// Locks the profile documents in the multi-user environment for a specified time. The time then expires if the documents are not 
        /// unlocked or if the *ExpiryDate* is not increased.
        /// 
        /// To work with documents there are 2 states. An activated document is then locked (for exclusive editing) whereas a document in 
        /// state *initial* is not locked (read-only). There is another state called temporary-lock. This lock state is done automatically 
        /// if the specified time elapses.
        /// 
        /// The time lock remains effective for a max. period of 90s after the end of the respective service call (when an error occurs). 
        /// If the time lock is not changed within the mentioned period, the document is automatically unlocked.
        /// 
        /// A maximum time lock of 60 minutes is allowed. Therefore a change of the *ExpiryDate* must be done which each method that modifies the
        /// profile system. This ensures that no other user can break the lock between two method calls. Experiences have shown that a 
        /// change after about 50 minutes is often reasonable.
        /// </remarks>
        /// <param name="documentIDs">List of profile documents to be locked.</param>
        void Lock(params string[] documentIDs);

        /// <summary>
        /// Unlocks the profile documents given by the DocumentID.
        /// </summary>
        /// <remarks>
        /// Unlocks the profile documents before the specified time, which was set with the lock.
        /// </remarks>
        /// <param name="documentIDs">List of profile documents to be unlocked.</param>
        void Unlock(params string[] documentIDs);

        /// <summary>
        /// Returns information if the profile document given by the DocumentID is locked.
        /// </summary>
        /// <param name="documentID">The profile document to be examined.</param>
        /// <returns>Lock status of the profile document.</returns>
        LockInfo IsLocked(string documentID);

        /// <summary>
        /// Returns information if the profile document given by the DocumentID is locked.
        /// </summary>
        /// <param name="documentIDs">The profile documents to be examined.</param>
        /// <returns>Lock status of the profile documents.</returns>
        LockInfo[] IsLocked(string[] documentIDs);

        /// <summary>
        /// Sample of a function to invoke a webservice function.
        /// </summary>
        /// <returns>The message 'Document Web Service is running' is returned.</returns>
        string Ping();
    }

    /// <summary>
    /// The File interface defines all available methods to handling the document file(s),
    /// which are located on the FileServers, and stored in the document management system.
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// URL address to the File web service.
        /// </summary>
        /// <example>http://localhost/profilews/services/file.asmx</example>
        string FileServiceAddress { get; set; }

        /// <summary>
        /// Checks document(s) into the document management system.
        /// </summary>
        /// <remarks>
        /// Copies a file from outside, that is not located on a FileServer, to a FileServer and creates a new 
        /// file version of a document other than a folder or a document version without a file, that means with state *New*, or overwrites the current *latest* file.
        /// 
        /// Must be set a document lock on the current document, before using the service.
        /// </remarks>
        /// <param name="newVersion">If true: Create a new file version, otherwise override latest.</param>
        /// <param name="documentID">Indicates the profile document to which the file is assigned.</param>
        /// <param name="filename">The full path to the source file. The path must be relative to the FileServer for the file to be available to the web service.</param>
        /// <param name="stream">A serialized file as input.</param>
        /// <returns>Number of saved bytes.</returns>
        string CheckInDocument(bool newVersion, string documentID, string filename, Stream stream);

        /// <summary>
        /// Returns a file from the document management system.
        /// </summary>
        /// <remarks>
        /// Returns a file from the document management system. A copy of the file is generated on a FileServer and the client application can 
        /// take over the file from there. 
        /// 
        /// The filename of the exported source file is given by the last used version and generated as $ProFilePath of the Document Versioning 
        /// Natively Plugin.
        /// 
        /// The file can be opened by setting a document lock and by calling the service.
        /// </remarks>
        /// <param name="documentID">Indicates the profile document to which the file is assigned.</param>
        /// <returns>A Serialized File.</returns>
        Stream CheckOutDocument(string documentID);

        /// <summary>
        /// Returns the current file meta data of a given document id.
        /// </summary>
        /// <param name="documentID">Indicates the profile document to which the file is assigned.</param>
        /// <returns>The current document file meta data, or <see langword="null"/> if no meta-data is found.</returns>
        FileMetaData GetMetaData(string documentID);

        /// <summary>
        /// Returns the latest version of the profile document.
        /// </summary>
        /// <remarks>
        /// Returns the latest version of the profile document from the DMS. The file exists in the client directory. The document has to 
        /// be locked.
        /// </remarks>
        /// <param name="documentID">Indicates the profile document to which the file is assigned.</param>
        /// <returns>The latest version of the profile document.</returns>
        Stream RetrieveDocument(string documentID);
        
        /// <summary>
        /// Returns the 2D Drawing Preview of a given document id.
        /// </summary>
        /// <param name="documentID">Indicates the profile document to which the file is assigned.</param>
        /// <returns>The requested preview. The Content is NULL if no preview available.</returns>
        DocumentPreview GetDocumentPreview(string documentID);

        /// <summary>
        /// Returns the 2D Drawing Preview of a given document IDs.
        /// </summary>
        /// <param name="documentIDs">A collection of document ids.</param>
        /// <returns>The requested previews.</returns>
        DocumentPreview[] GetDocumentPreview(string[] documentIDs);
        
        /// <summary>
        /// Sample of a function to invoke a webservice function.
        /// </summary>
        /// <returns>The message 'File Web Service is running' is returned.</returns>
        string Ping();
    }

    /// <summary>
    /// The link interface defines all available methods to work with
    /// linkages of project documents in a project document structure.
    /// </summary>
    public interface ILink
    {
        /// <summary>
        /// URL address to the Link web service.
        /// </summary>
        /// <example>http://localhost/profilews/services/link.asmx</example>
        string LinkServiceAddress { get; set; }

        /// <summary>
        /// Deletes a link of a project document from the document structure of an object. 
        /// </summary>
        /// <remarks>
        /// Deletes a link of a project document from the document structure of an object. The system documents like 
        /// *Document Structure* document, *Thumbnail* and *File Access* cannot be deleted. Deleting is only 
        /// possible with authorized users.
        /// </remarks>
        /// <exception cref="OperationFault">Occurs when the client has no adequate rights to delete the link.</exception>
        /// <param name="documentID">The project document identifier.</param>
        /// <param name="objectID">The object identifier.</param>
        void LinkDelete(string documentID, string objectID);

        /// <summary>
        /// Creates a link of a project document in the document structure of an object. 
        /// </summary>
        /// One AutoCAD document cannot be linked if it has already been used in another project as link *Simple* or 
        /// to another project number as project dependent.
        /// <exception cref="OperationFault">Occurs when the specified documents are already linked together.</exception>
        /// <param name="documentID">The project document identifier.</param>
        /// <param name="objectID">The object identifier.</param>
        void LinkCreate(string documentID, string objectID);

        /// <summary>
        /// Returns all defined links which are descendant/successor or parent/predecessor of a given document. 
        /// </summary>
        /// <remarks>
        /// Returns all defined links which are descendant/successor or parent/predecessor of a given document. The linked documents can be restricted by table input
        /// fields and the search for defined links can be restricted to the given depth.
        /// </remarks>
        /// <param name="objectID">The object identifier.</param>
        /// <param name="linkTypes"><seealso cref="LinkType"/>The given link type or type 'None', then all links are delivered.</param>
        /// <param name="direction"><seealso cref="SearchDirection"/>0 =&gt; up and linkType has no meaning
        /// 1 =&gt; one level down only
        /// 2 =&gt; all levels down or one level up, regarding to link type.</param>
        /// <param name="depth">The maximum depth of the structure. Every further link is ignored. The maximum value is 20.</param>
        /// <returns>List of defined links. The ProfileObject of a returned meta data set contains the summary information of the object. 
        /// Single table fields are also delivered when needed.</returns>
        /// <exception cref="OperationFault">Occurs when an invalid object or a document is given..</exception>
        LinkMetaData[] GetObjectStructure(string objectID, LinkType linkTypes, SearchDirection direction, int depth);

        /// <summary>
        /// Returns the ID of a profile object.
        /// </summary>
        /// <remarks>
        /// If the ProfileObjectType is *Document* then the ID is the DocumentID of the document and the ProjectNumber from *keyFields* is ignored. 
        /// If the ProfileObjectType is *Part* then the ID is the PartID of the part and the DocumentNumber, DocumentType (ex: *AutoCAD*) and 
        /// ProjectNumber from *keyFields* are ignored. 
        /// If the ProfileObjectType is *Project* then the ID is the ProjectID of the project and the DocumentNumber, DocumentType (ex: *AutoCAD*) and 
        /// PartNumber from *keyFields* are ignored.
        /// If the ProfileObjectType is *Process* then the ID is the ObjectID of the process. 
        /// If the ProfileObjectType is *Task* then the ID is the ObjectID of the task.
        /// </remarks>
        /// <param name="objectType"><seealso cref="ProfileObjectType"/>Type of profile object. Object specific query fields must be contained.</param>
        /// <param name="keyFields">Profile query fields defining the full qualified number of the profile object.</param>
        /// <returns>The profile object ID.</returns>
        /// <exception cref="OperationFault">Occurs when the object cannot be found, or if an invalid <paramref name="objectType"/> was passed.</exception>
        string GetProfileIDFromKeyField(ProfileObjectType objectType, KeyField[] keyFields);

        /// <summary>
        /// Sample of a function to invoke a webservice function.
        /// </summary>
        /// <returns>The message 'Link Web Service is running' is returned.</returns>
        string Ping();
    }

    /// <summary>
    /// Describes the type of <see cref="ILink"/> to search for.
    /// </summary>
    public enum LinkType
    {
        /// <summary>
        /// Numeric value used for the link type in structure searches. This is the only member
        /// declared.
        /// </summary>
        CADDocumentStructure = 1,
    }

    /// <summary>
    /// Describes the lock state of a document in ProFile DMS.
    /// </summary>
    public enum LockInfo
    {
        /// <summary>
        /// The document is not locked.
        /// </summary>
        NotLocked = 0,

        /// <summary>
        /// The document is explicitly locked by the current user.
        /// </summary>
        Locked = 1,

        /// <summary>
        /// Indicates that the document is explicitly locked by a different user.
        /// </summary>
        LockedBySomebody = 2,

        /// <summary>
        /// The document is locked by the system using a temporary lock.
        /// </summary>
        TemporaryLocked = 3
    }

    /// <summary>
    /// The type of a profile object that can be used within the ProFile DMS.
    /// </summary>
    public enum ProfileObjectType
    {
        /// <summary>
        /// Type stands for an object of the type <b>Document</b>.
        /// </summary>
        Document = 3,

        /// <summary>
        /// Type stands for an object of the type <b>Part</b>.
        /// </summary>
        Part = 2,

        /// <summary>
        /// Type stands for an object of the type <b>Project</b>.
        /// </summary>
        Project = 6,

        /// <summary>
        /// Type stands for an object of the type <b>Process</b>.
        /// </summary>
        Process = 30,

        /// <summary>
        /// Type stands for an object of the type <b>Task</b>.
        /// </summary>
        Task = 31
    }

    /// <summary>
    /// The directions to search within the links.
    /// </summary>
    public enum SearchDirection
    {
        /// <summary>
        /// Searches <b>upwards</b> for AutoCAD projects (all levels up).
        /// </summary>
        Up,

        /// <summary>
        /// Searches <b>downwards</b> for projects documents (all levels <b>down</b>).
        /// </summary>
        Down
    }

    /// <summary>
    /// Describes the type of a given file document.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Folder document.
        /// </summary>
        Directory,

        /// <summary>
        /// File.
        /// </summary>
        Plain
    }

    /// <summary>
    /// Describes the type of a given meta data field.
    /// </summary>
    public enum FieldDataType
    {
        /// <summary>
        /// Date &amp; time field (DateTime).
        /// </summary>
        Date,

        /// <summary>
        /// Image bitmap field (Image).
        /// </summary>
        Graphic,

        /// <summary>
        /// Decimal field with fixed length (Decimal).
        /// </summary>
        Number,
        
        /// <summary>
        /// Text field with the length given by the property (String).
        /// </summary>
        String
    }
}
