#pragma warning disable 1591

namespace draderex.ProFileDmsClient.FileService {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.procad.de/2008/05")]
    public enum FileType {
        
        /// <remarks/>
        Directory,
        
        /// <remarks/>
        Plain,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.procad.de/2008/09")]
    public enum OperationFaultCode {
        
        /// <remarks/>
        InternalError,
        
        /// <remarks/>
        UnknownDocument,
        
        /// <remarks/>
        UnknownDocumentType,
        
        /// <remarks/>
        FileNotLocked,
        
        /// <remarks/>
        InsufficientPrivileges,
        
        /// <remarks/>
        LockedByDifferentUser,
        
        /// <remarks/>
        UnknownObjectType,
        
        /// <remarks/>
        DuplicateNeutralTitle,
        
        /// <remarks/>
        InvalidStructRelFieldsCount,
        
        /// <remarks/>
        DocTypeNotFound,
        
        /// <remarks/>
        MaxRequestObjectsExceeded,
        
        /// <remarks/>
        FileNotFoundOnFileServer,
        
        /// <remarks/>
        DocumentIsCADIntegrated,
        
        /// <remarks/>
        InvalidDocumentVersion,
        
        /// <remarks/>
        InvalidConfigurationParameterValue,
        
        /// <remarks/>
        FailedTransactionCompletion,
        
        /// <remarks/>
        LinkAlreadyExists,
        
        /// <remarks/>
        LinkDoesNotExist,
        
        /// <remarks/>
        UnknownObject,
        
        /// <remarks/>
        InvalidKeyFields,
        
        /// <remarks/>
        InvalidWorkflowValue,
        
        /// <remarks/>
        FeatureNotImplemented,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.procad.de/2008/05", ConfigurationName="FileService.IFile")]
    public interface IFile {
        
        // CODEGEN: Generating message contract since the operation CheckInDocument is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IFile/CheckInDocument", ReplyAction="http://www.procad.de/2008/05/IFile/CheckInDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2008/05/IFile/CheckInDocumentAuthenticationFaultFault", Name="" +
            "AuthenticationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2008/05/IFile/CheckInDocumentOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CheckInResponse CheckInDocument(CheckInRequest request);
        
        // CODEGEN: Generating message contract since the operation CheckOutDocument is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IFile/CheckOutDocument", ReplyAction="http://www.procad.de/2008/05/IFile/CheckOutDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2008/05/IFile/CheckOutDocumentOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2008/05/IFile/CheckOutDocumentAuthenticationFaultFault", Name="" +
            "AuthenticationFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CheckOutDocumentResponse CheckOutDocument(CheckOutDocumentRequest request);
        
        // CODEGEN: Generating message contract since the operation GetMetaData is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IFile/GetMetaData", ReplyAction="http://www.procad.de/2008/05/IFile/GetMetaDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2008/05/IFile/GetMetaDataOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2008/05/IFile/GetMetaDataAuthenticationFaultFault", Name="" +
            "AuthenticationFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetMetaDataResponse GetMetaData(GetMetaDataRequest request);
        
        // CODEGEN: Generating message contract since the operation RetrieveDocument is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IFile/RetrieveDocument", ReplyAction="http://www.procad.de/2008/05/IFile/RetrieveDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2008/05/IFile/RetrieveDocumentOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2008/05/IFile/RetrieveDocumentAuthenticationFaultFault", Name="" +
            "AuthenticationFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RetrieveDocumentResponse RetrieveDocument(RetrieveDocumentRequest request);
        
        // CODEGEN: Generating message contract since the operation GetDocumentPreview is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IFile/GetDocumentPreview", ReplyAction="http://www.procad.de/2008/05/IFile/GetDocumentPreviewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(OperationFault), Action="http://www.procad.de/2008/05/IFile/GetDocumentPreviewOperationFaultFault", Name="OperationFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFault), Action="http://www.procad.de/2008/05/IFile/GetDocumentPreviewAuthenticationFaultFault", Name="" +
            "AuthenticationFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetDocumentPreviewResponse GetDocumentPreview(GetDocumentPreviewRequest request);
        
        // CODEGEN: Generating message contract since the operation Ping is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.procad.de/2008/05/IFile/Ping", ReplyAction="http://www.procad.de/2008/05/IFile/PingResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PingResponse Ping(PingRequest request);
    }
}

#pragma warning restore 1591
