//------------------------------------------------------------------------------
// Service reference to the Z3 address screening service (SOAP 1.1, XmlSerializer).
// The WSDL is not part of the repository: contract namespace and action are chosen here.
// Only the operation and types this part calls.
//------------------------------------------------------------------------------

namespace DalreRel.Tools.Misc.IZ3AddressScreening {
    
    /// <summary>
    /// This namespace must stay the same as the one in the XmlType attributes below, so that the
    /// request and reply elements of the operation and their types are read in one namespace.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:IZ3AddressScreening", ConfigurationName="IZ3AddressScreening.Z3AddressScreening")]
    public interface Z3AddressScreening {
        
        /// <summary>
        /// ReplyAction "*" accepts a reply whatever its action, and with SupportFaults a SOAP fault
        /// reaches the caller as a FaultException; the reply element named "return" is what becomes
        /// the method result.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="urn:IZ3AddressScreening/screenAddress", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addressScreeningResponse screenAddress(addressScreeningRequest request);
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IZ3AddressScreening")]
    public partial class addressScreeningRequest {
        
        /// <summary>
        /// Unqualified form writes child elements without a namespace; once any member has an
        /// Order, XmlSerializer requires all of them to have one, so new members need the next
        /// number.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string mandator { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string searchProfileName { get; set; }
        
        /// <summary>
        /// The element name is used exactly as written, spelling included, because it is the name
        /// on the wire. Each array item becomes its own element with no wrapper, and IsNullable
        /// makes a null item appear as a nil element instead of being dropped.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("responeDetailLevel", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=2)]
        public System.Nullable<int>[] responeDetailLevel { get; set; }
        
        /// <summary>
        /// Each entity is written as a separate sibling element named "entities", with no wrapping
        /// list element; a null array writes no element at all.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("entities", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public entity[] entities { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IZ3AddressScreening")]
    public partial class entity {
        
        /// <summary>
        /// The six entity fields keep Order 0 to 5, which fixes their element sequence in the
        /// request.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string country { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string city { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string zip { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string address { get; set; }
        
        /// <summary>
        /// reference is sent like the other fields; what it is matched against is decided by the
        /// service.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string reference { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IZ3AddressScreening")]
    public partial class addressScreeningResponse {
        
        /// <summary>
        /// state and message are taken as plain strings and not interpreted here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string state { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string message { get; set; }
        
        /// <summary>
        /// queryResults repeats once per holder without a wrapper; when the reply has none, the
        /// property stays null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("queryResults", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public entityEntityListValueHolder[] queryResults { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IZ3AddressScreening")]
    public partial class entityEntityListValueHolder {
        
        /// <summary>
        /// Each holder pairs one screeningInfo with its own list of result elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public screeningInfo screeningInfo { get; set; }
        
        /// <summary>
        /// result is a repeated element, so a holder with no hits leaves the array null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("result", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public result[] result { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IZ3AddressScreening")]
    public partial class screeningInfo {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string hitType { get; set; }
        
        /// <summary>
        /// addressHits is null when the element is nil or absent, so a missing count stays distinct
        /// from 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=1)]
        public System.Nullable<int> addressHits { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IZ3AddressScreening")]
    public partial class result {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string country { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string city { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string zip { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string address { get; set; }
        
        /// <summary>
        /// remark is the last element of a result, at Order 5, in the same unqualified form as the
        /// other fields.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string remark { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class Z3AddressScreeningClient : System.ServiceModel.ClientBase<Z3AddressScreening>, Z3AddressScreening {
        
        /// <summary>
        /// The caller's binding must be a SOAP 1.1 binding for this XmlSerializer contract; the
        /// address selects the screening endpoint.
        /// </summary>
        public Z3AddressScreeningClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Sends the whole request in one call; service faults arrive as exceptions because
        /// SupportFaults is set.
        /// </summary>
        public addressScreeningResponse screenAddress(addressScreeningRequest request) {
            return base.Channel.screenAddress(request);
        }
    }
}
