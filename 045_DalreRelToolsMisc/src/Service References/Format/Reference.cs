//------------------------------------------------------------------------------
// Service reference to the SAM embargo-list service host (WCF, basicHttpBinding).
// Only the operations and types this part calls.
//------------------------------------------------------------------------------

namespace DalreRel.Tools.Misc.Format {
    using System.Runtime.Serialization;
    
    [DataContract(Name="LoginRequest", Namespace="http://schemas.datacontract.org/2004/07/SAMServiceHost")]
    public partial class LoginRequest {
        
        /// <summary>
        /// DataContractSerializer writes members without an explicit Order alphabetically, so
        /// Password goes before Username on the wire; renaming a property changes both the element
        /// name and the order.
        /// </summary>
        [DataMember()]
        public string Password { get; set; }
        
        [DataMember()]
        public string Username { get; set; }
    }
    
    [DataContract(Name="LoginResponse", Namespace="http://schemas.datacontract.org/2004/07/SAMServiceHost")]
    public partial class LoginResponse {
        
        /// <summary>
        /// Check and Logout requests each carry a Cookie member of the same type, which is how this
        /// value from Login can be passed on.
        /// </summary>
        [DataMember()]
        public string Cookie { get; set; }
    }
    
    [DataContract(Name="CheckRequest", Namespace="http://schemas.datacontract.org/2004/07/SAMServiceHost")]
    public partial class CheckRequest {
        
        /// <summary>
        /// Members are serialized alphabetically, which here matches their declaration order; a new
        /// member is placed by its name, not by where it is written.
        /// </summary>
        [DataMember()]
        public string Address { get; set; }
        
        [DataMember()]
        public string Cookie { get; set; }
        
        [DataMember()]
        public string Country { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
        
        [DataMember()]
        public string RecordIdentification { get; set; }
        
        /// <summary>
        /// SecurityGroupCode is a plain int, so it is always sent and is 0 when the caller leaves
        /// it unset.
        /// </summary>
        [DataMember()]
        public int SecurityGroupCode { get; set; }
    }
    
    [DataContract(Name="CheckResponse", Namespace="http://schemas.datacontract.org/2004/07/SAMServiceHost")]
    public partial class CheckResponse {
        
        /// <summary>
        /// When the reply omits EmbargoMatch, the array stays null rather than empty, so readers
        /// must check for null before looping.
        /// </summary>
        [DataMember()]
        public EmbargoMatch[] EmbargoMatch { get; set; }
        
        /// <summary>
        /// SimpleResult, here and in EmbargoMatch, is read as an int and stays 0 when the element
        /// is missing, which cannot be told apart from a sent 0.
        /// </summary>
        [DataMember()]
        public int SimpleResult { get; set; }
    }
    
    [DataContract(Name="EmbargoMatch", Namespace="http://schemas.datacontract.org/2004/07/SAMServiceHost")]
    public partial class EmbargoMatch {
        
        [DataMember()]
        public int SimpleResult { get; set; }
    }
    
    [DataContract(Name="LogoutRequest", Namespace="http://schemas.datacontract.org/2004/07/SAMServiceHost")]
    public partial class LogoutRequest {
        
        [DataMember()]
        public string Cookie { get; set; }
    }
    
    /// <summary>
    /// ConfigurationName is the contract name a configured endpoint would use; the Action strings
    /// below must match the host's operations.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Format.ISAMServiceHost")]
    public interface ISAMServiceHost {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISAMServiceHost/Login", ReplyAction="http://tempuri.org/ISAMServiceHost/LoginResponse")]
        LoginResponse Login(LoginRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISAMServiceHost/Check", ReplyAction="http://tempuri.org/ISAMServiceHost/CheckResponse")]
        CheckResponse Check(CheckRequest request);
        
        /// <summary>
        /// Logout returns nothing but is not marked one-way, so the call still waits for the reply
        /// and can throw on a fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISAMServiceHost/Logout", ReplyAction="http://tempuri.org/ISAMServiceHost/LogoutResponse")]
        void Logout(LogoutRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SAMServiceHostClient : System.ServiceModel.ClientBase<ISAMServiceHost>, ISAMServiceHost {
        
        /// <summary>
        /// The binding and address passed in fix transport, security and timeouts for all three
        /// operations of one client instance.
        /// </summary>
        public SAMServiceHostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Each call goes straight to the ClientBase channel; faults come back as exceptions, not
        /// as response fields.
        /// </summary>
        public LoginResponse Login(LoginRequest request) {
            return base.Channel.Login(request);
        }
        
        public CheckResponse Check(CheckRequest request) {
            return base.Channel.Check(request);
        }
        
        public void Logout(LogoutRequest request) {
            base.Channel.Logout(request);
        }
    }
}
