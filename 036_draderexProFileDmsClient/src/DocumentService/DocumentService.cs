/*
 * Client and data contracts for the document service. DocumentClient passes each call unchanged to
 * the single channel ClientBase opens from the binding and address given to its constructor, so
 * all calls of one instance share that channel. Every operation except Ping takes a ticket as its
 * first argument. The contract classes map to the XML by name and namespace, and the
 * DocumentMetaData and Field types of the parent namespace convert to and from them.
 */
namespace draderex.ProFileDmsClient.DocumentService
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Each member is a one-line pass-through with no error handling, so a failure reaches the
    /// caller as whatever exception the channel raises.
    /// </summary>
    public class DocumentClient : System.ServiceModel.ClientBase<draderex.ProFileDmsClient.DocumentService.IDocument>, draderex.ProFileDmsClient.DocumentService.IDocument
    {
        
        public DocumentClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        /// <summary>
        /// Several documents in one call; the parent namespace's DocumentMetaData constructor turns
        /// a null MetaData from here into an empty field array.
        /// </summary>
        public DocumentMetaData[] GetMetaData(string ticket, string[] documentIDs) { return base.Channel.GetMetaData(ticket, documentIDs); }
        
        public Field[] GetQueryTemplate(string ticket, string documentType) { return base.Channel.GetQueryTemplate(ticket, documentType); }
        
        public Field[] GetCreationTemplate(string ticket, string documentType) { return base.Channel.GetCreationTemplate(ticket, documentType); }
        
        public string[] GetDocumentTypes(string ticket) { return base.Channel.GetDocumentTypes(ticket); }
        
        public string[] Search(string ticket, Field[] queryCriteria) { return base.Channel.Search(ticket, queryCriteria); }
        
        /// <summary>
        /// Same criteria as Search; onlyReleased and depth go to the service exactly as given.
        /// </summary>
        public string[] FilteredSearch(string ticket, Field[] queryCriteria, bool onlyReleased, int depth) { return base.Channel.FilteredSearch(ticket, queryCriteria, onlyReleased, depth); }
        
        /// <summary>
        /// Lock and Unlock act on a whole array of IDs in one request and return nothing; IsLocked
        /// answers with LockInfo entries.
        /// </summary>
        public void Lock(string ticket, string[] documentIDs) { base.Channel.Lock(ticket, documentIDs); }
        
        public void Unlock(string ticket, string[] documentIDs) { base.Channel.Unlock(ticket, documentIDs); }
        
        public LockInfo[] IsLocked(string ticket, string[] documentIDs) { return base.Channel.IsLocked(ticket, documentIDs); }
        
        public string Ping() { return base.Channel.Ping(); }
        
        public void Save(string ticket, DocumentMetaData documentMetaData) { base.Channel.Save(ticket, documentMetaData); }
        
        public string Create(string ticket, DocumentMetaData documentMetaData) { return base.Channel.Create(ticket, documentMetaData); }
    }
    
    /// <summary>
    /// Each service namespace declares its own copy of the fault contracts with the same name and
    /// XML namespace, so each client deserializes faults into its own types.
    /// </summary>
    [DataContract(Name="AuthenticationFault", Namespace="http://www.procad.de/2008/05")]
    public class AuthenticationFault
    {
        [DataMember] public AuthenticationFaultCode Code { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Message { get; set; }
    }
    
    [DataContract(Name="OperationFault", Namespace="http://www.procad.de/2008/05")]
    public class OperationFault
    {
        [DataMember] public OperationFaultCode Code { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Message { get; set; }
    }
    
    [DataContract(Name="DocumentMetaData", Namespace="http://www.procad.de/2008/05")]
    public class DocumentMetaData
    {
        [DataMember] public string DocumentID { get; set; }
        [DataMember] public Field[] MetaData { get; set; }
    }
    
    /// <summary>
    /// SubLevel nests Field again, so the conversions in the parent namespace recurse through it; a
    /// null SubLevel stays null both ways.
    /// </summary>
    [DataContract(Name="Field", Namespace="http://www.procad.de/2008/05")]
    public class Field
    {
        [DataMember] public string ID { get; set; }
        [DataMember] public string Value { get; set; }
        [DataMember] public FieldDescriptor Descriptor { get; set; }
        [DataMember] public Field[] SubLevel { get; set; }
    }
    
    /// <summary>
    /// The parent namespace's FieldDescriptor copies every member and casts DataType between the
    /// two enums by value.
    /// </summary>
    [DataContract(Name="FieldDescriptor", Namespace="http://www.procad.de/2008/05")]
    public class FieldDescriptor
    {
        [DataMember] public bool Configured { get; set; }
        [DataMember] public FieldDataType DataType { get; set; }
        [DataMember] public int Length { get; set; }
        [DataMember] public bool Mandatory { get; set; }
        [DataMember] public bool MultipleLines { get; set; }
        [DataMember] public int Scale { get; set; }
        [DataMember] public bool SystemField { get; set; }
        [DataMember] public string Title { get; set; }
    }
}
