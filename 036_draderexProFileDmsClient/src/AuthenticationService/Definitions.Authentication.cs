namespace draderex.ProFileDmsClient.AuthenticationService
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.procad.de/2008/05", ConfigurationName="AuthenticationService.IAuthentication")]
    public interface IAuthentication
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IAuthentication/Login", ReplyAction="http://www.procad.de/2008/05/IAuthentication/LoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.AuthenticationService.OperationFault), Action="http://www.procad.de/2008/05/IAuthentication/LoginOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.AuthenticationService.AuthenticationFault), Action="http://www.procad.de/2008/05/IAuthentication/LoginAuthenticationFaultFault", Name="AuthenticationFault")]
        string Login(string user, string password, string language, string applicationType, string client);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IAuthentication/LoginAsTrusted", ReplyAction="http://www.procad.de/2008/05/IAuthentication/LoginAsTrustedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.AuthenticationService.OperationFault), Action="http://www.procad.de/2008/05/IAuthentication/LoginAsTrustedOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.AuthenticationService.AuthenticationFault), Action="http://www.procad.de/2008/05/IAuthentication/LoginAsTrustedAuthenticationFaultFau" +
            "lt", Name="AuthenticationFault")]
        string LoginAsTrusted(string language, string applicationType, string client);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IAuthentication/Logout", ReplyAction="http://www.procad.de/2008/05/IAuthentication/LogoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.AuthenticationService.OperationFault), Action="http://www.procad.de/2008/05/IAuthentication/LogoutOperationFaultFault", Name="OperationFault")]
        void Logout(string ticket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IAuthentication/Ping", ReplyAction="http://www.procad.de/2008/05/IAuthentication/PingResponse")]
        string Ping();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthenticationFaultCode", Namespace="http://www.procad.de/2008/05")]
    public enum AuthenticationFaultCode
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidUserPassword = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidLanguage = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidApplicationType = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidClientIdentifier = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidTicket = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OperationFaultCode", Namespace="http://www.procad.de/2008/09")]
    public enum OperationFaultCode
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InternalError = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownDocument = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownDocumentType = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileNotLocked = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InsufficientPrivileges = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LockedByDifferentUser = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownObjectType = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DuplicateNeutralTitle = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidStructRelFieldsCount = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocTypeNotFound = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaxRequestObjectsExceeded = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileNotFoundOnFileServer = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocumentIsCADIntegrated = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidDocumentVersion = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidConfigurationParameterValue = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedTransactionCompletion = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LinkAlreadyExists = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LinkDoesNotExist = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownObject = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidKeyFields = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidWorkflowValue = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FeatureNotImplemented = 21,
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AuthenticationClient : System.ServiceModel.ClientBase<draderex.ProFileDmsClient.AuthenticationService.IAuthentication>, draderex.ProFileDmsClient.AuthenticationService.IAuthentication
    {
        
        public AuthenticationClient()
        {
        }
        
        public AuthenticationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public AuthenticationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public AuthenticationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public AuthenticationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public string Login(string user, string password, string language, string applicationType, string client)
        {
            return base.Channel.Login(user, password, language, applicationType, client);
        }
        
        public string LoginAsTrusted(string language, string applicationType, string client)
        {
            return base.Channel.LoginAsTrusted(language, applicationType, client);
        }
        
        public void Logout(string ticket)
        {
            base.Channel.Logout(ticket);
        }
        
        public string Ping()
        {
            return base.Channel.Ping();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthenticationFault", Namespace="http://www.procad.de/2008/05")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AuthenticationFault : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AuthenticationFaultCode CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AuthenticationFaultCode Code {
            get {
                return this.CodeField;
            }
            set {
                if ((this.CodeField.Equals(value) != true)) {
                    this.CodeField = value;
                    this.RaisePropertyChanged("Code");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID {
            get {
                return this.IDField;
            }
            set {
                if ((object.ReferenceEquals(this.IDField, value) != true)) {
                    this.IDField = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                if ((object.ReferenceEquals(this.MessageField, value) != true)) {
                    this.MessageField = value;
                    this.RaisePropertyChanged("Message");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
