/*
 * Client and data contracts for the link service: creating and deleting a link between a document
 * ID and an object ID, reading an object's structure, and finding an ID from key fields.
 * LinkClient passes each call unchanged to the channel ClientBase builds from the constructor's
 * binding and address. The fault contracts use one namespace and the link types another.
 */
namespace draderex.ProFileDmsClient.LinkService
{
    using System.Runtime.Serialization;
    
    
    public class LinkClient : System.ServiceModel.ClientBase<ILink>, ILink
    {
        
        public LinkClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public string Ping() { return base.Channel.Ping(); }
        
        public void LinkDelete(string ticket, string documentID, string objectID) { base.Channel.LinkDelete(ticket, documentID, objectID); }
        
        public void LinkCreate(string ticket, string documentID, string objectID) { base.Channel.LinkCreate(ticket, documentID, objectID); }
        
        /// <summary>
        /// linkTypes, direction and depth pass through as given; the result is a flat array in
        /// which each entry names its parent by ParentObjectID and gives its Level, so any tree has
        /// to be rebuilt from those two values.
        /// </summary>
        public LinkMetaData[] GetObjectStructure(string ticket, string objectID, LinkType linkTypes, SearchDirection direction, int depth) { return base.Channel.GetObjectStructure(ticket, objectID, linkTypes, direction, depth); }
        
        /// <summary>
        /// The parent namespace's KeyField converts to this contract by explicit cast, copying Name
        /// and Value.
        /// </summary>
        public string GetProfileIDFromKeyField(string ticket, ProfileObjectType objectType, KeyField[] keyFields) { return base.Channel.GetProfileIDFromKeyField(ticket, objectType, keyFields); }
    }
    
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
    
    /// <summary>
    /// These two contracts use a namespace other than the fault types', and each Namespace value
    /// has to match the service's XML as written.
    /// </summary>
    [DataContract(Name="LinkMetaData", Namespace="http://www.procad.de/2010/10")]
    public class LinkMetaData
    {
        [DataMember] public string ObjectID { get; set; }
        [DataMember] public string ParentObjectID { get; set; }
        [DataMember] public int Level { get; set; }
    }
    
    [DataContract(Name="KeyField", Namespace="http://www.procad.de/2010/10")]
    public class KeyField
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Value { get; set; }
    }
}
