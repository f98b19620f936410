#pragma warning disable 1591

namespace draderex.ProFileDmsClient.LinkService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthenticationFaultCode", Namespace="http://www.procad.de/2008/05")]
    public enum AuthenticationFaultCode : int {
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileObjectType", Namespace="http://www.procad.de/2008/05")]
    public enum ProfileObjectType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Document = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Part = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Project = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Process = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Task = 31,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OperationFaultCode", Namespace="http://www.procad.de/2008/09")]
    public enum OperationFaultCode : int {
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LinkType", Namespace="http://www.procad.de/2010/10")]
    [System.FlagsAttribute()]
    public enum LinkType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CADDocumentStructure = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SearchDirection", Namespace="http://www.procad.de/2010/10")]
    public enum SearchDirection : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Up = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Down = 1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.procad.de/2010/10", ConfigurationName="LinkService.ILink")]
    public interface ILink
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2010/10/ILink/Ping", ReplyAction="http://www.procad.de/2010/10/ILink/PingResponse")]
        string Ping();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2010/10/ILink/LinkDelete", ReplyAction="http://www.procad.de/2010/10/ILink/LinkDeleteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2010/10/ILink/LinkDeleteAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://www.procad.de/2008/05")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2010/10/ILink/LinkDeleteOperationFaultFault", Name="OperationFault", Namespace="http://www.procad.de/2008/05")]
        void LinkDelete(string ticket, string documentID, string objectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2010/10/ILink/LinkCreate", ReplyAction="http://www.procad.de/2010/10/ILink/LinkCreateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2010/10/ILink/LinkCreateOperationFaultFault", Name="OperationFault", Namespace="http://www.procad.de/2008/05")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2010/10/ILink/LinkCreateAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://www.procad.de/2008/05")]
        void LinkCreate(string ticket, string documentID, string objectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2010/10/ILink/GetObjectStructure", ReplyAction="http://www.procad.de/2010/10/ILink/GetObjectStructureResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2010/10/ILink/GetObjectStructureOperationFaultFault", Name="OperationFault", Namespace="http://www.procad.de/2008/05")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2010/10/ILink/GetObjectStructureAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://www.procad.de/2008/05")]
        LinkMetaData[] GetObjectStructure(string ticket, string objectID, LinkType linkTypes, SearchDirection direction, int depth);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2010/10/ILink/GetProfileIDFromKeyField", ReplyAction="http://www.procad.de/2010/10/ILink/GetProfileIDFromKeyFieldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2010/10/ILink/GetProfileIDFromKeyFieldAuthenticationFaultFault" +
            "", Name="AuthenticationFault", Namespace="http://www.procad.de/2008/05")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2010/10/ILink/GetProfileIDFromKeyFieldOperationFaultFault", Name="OperationFault", Namespace="http://www.procad.de/2008/05")]
        string GetProfileIDFromKeyField(string ticket, ProfileObjectType objectType, KeyField[] keyFields);
    }
}

#pragma warning restore 1591
