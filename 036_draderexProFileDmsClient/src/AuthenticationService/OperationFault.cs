/*
 * Data contract for the fault detail of an authentication service operation: a code, an ID and a
 * message, matched to the XML by contract name and namespace.
 */
namespace draderex.ProFileDmsClient.AuthenticationService
{
    [System.Runtime.Serialization.DataContractAttribute(Name="OperationFault", Namespace="http://www.procad.de/2008/05")]
    public class OperationFault
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationFaultCode Code { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }
    }
}
