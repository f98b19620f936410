namespace draderex.ProFileDmsClient.DocumentService
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.procad.de/2008/05", ConfigurationName="DocumentService.IDocument")]
    public interface IDocument
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/GetMetaData", ReplyAction="http://www.procad.de/2008/05/IDocument/GetMetaDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/GetMetaDataAuthenticationFaultFault", Name="AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/GetMetaDataOperationFaultFault", Name="OperationFault")]
        draderex.ProFileDmsClient.DocumentService.DocumentMetaData[] GetMetaData(string ticket, string[] documentIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/GetQueryTemplate", ReplyAction="http://www.procad.de/2008/05/IDocument/GetQueryTemplateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/GetQueryTemplateAuthenticationFaultFault", Name="AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/GetQueryTemplateOperationFaultFault", Name="OperationFault")]
        draderex.ProFileDmsClient.DocumentService.Field[] GetQueryTemplate(string ticket, string documentType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/GetCreationTemplate", ReplyAction="http://www.procad.de/2008/05/IDocument/GetCreationTemplateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/GetCreationTemplateOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/GetCreationTemplateAuthenticationFaultFau" +
            "lt", Name="AuthenticationFault")]
        draderex.ProFileDmsClient.DocumentService.Field[] GetCreationTemplate(string ticket, string documentType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/GetDocumentTypes", ReplyAction="http://www.procad.de/2008/05/IDocument/GetDocumentTypesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/GetDocumentTypesOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/GetDocumentTypesAuthenticationFaultFau" +
            "lt", Name="AuthenticationFault")]
        string[] GetDocumentTypes(string ticket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/Search", ReplyAction="http://www.procad.de/2008/05/IDocument/SearchResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/SearchAuthenticationFaultFault", Name="AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/SearchOperationFaultFault", Name="OperationFault")]
        string[] Search(string ticket, draderex.ProFileDmsClient.DocumentService.Field[] queryCriteria);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/FilteredSearch", ReplyAction="http://www.procad.de/2008/05/IDocument/FilteredSearchResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/FilteredSearchAuthenticationFaultFault", Name="AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/FilteredSearchOperationFaultFault", Name="OperationFault")]
        string[] FilteredSearch(string ticket, draderex.ProFileDmsClient.DocumentService.Field[] queryCriteria, bool onlyReleased, int depth);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/Lock", ReplyAction="http://www.procad.de/2008/05/IDocument/LockResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/LockOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/LockAuthenticationFaultFault", Name="AuthenticationFault")]
        void Lock(string ticket, string[] documentIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/Unlock", ReplyAction="http://www.procad.de/2008/05/IDocument/UnlockResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/UnlockAuthenticationFaultFault", Name="AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/UnlockOperationFaultFault", Name="OperationFault")]
        void Unlock(string ticket, string[] documentIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/IsLocked", ReplyAction="http://www.procad.de/2008/05/IDocument/IsLockedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/IsLockedAuthenticationFaultFault", Name="AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/IsLockedOperationFaultFault", Name="OperationFault")]
        draderex.ProFileDmsClient.DocumentService.LockInfo[] IsLocked(string ticket, string[] documentIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/Ping", ReplyAction="http://www.procad.de/2008/05/IDocument/PingResponse")]
        string Ping();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/Save", ReplyAction="http://www.procad.de/2008/05/IDocument/SaveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/SaveAuthenticationFaultFault", Name="AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/SaveOperationFaultFault", Name="OperationFault")]
        void Save(string ticket, draderex.ProFileDmsClient.DocumentService.DocumentMetaData documentMetaData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IDocument/Create", ReplyAction="http://www.procad.de/2008/05/IDocument/CreateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.OperationFault), Action="http://www.procad.de/2008/05/IDocument/CreateOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.ProFileDmsClient.DocumentService.AuthenticationFault), Action="http://www.procad.de/2008/05/IDocument/CreateAuthenticationFaultFault", Name="AuthenticationFault")]
        string Create(string ticket, draderex.ProFileDmsClient.DocumentService.DocumentMetaData documentMetaData);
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
    [System.Runtime.Serialization.DataContractAttribute(Name="FieldDataType", Namespace="http://www.procad.de/2008/05")]
    public enum FieldDataType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Date = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Graphic = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Number = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LockInfo", Namespace="http://www.procad.de/2008/05")]
    public enum LockInfo
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotLocked = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Locked = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LockedBySomebody = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TemporaryLocked = 3,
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
}
