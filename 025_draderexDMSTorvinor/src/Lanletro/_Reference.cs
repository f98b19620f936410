namespace draderex.DMS.Torvinor.Lanletro {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnnotationsXMLResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetAnnotationsXMLResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public string GetAnnotationsXMLResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetAnnotationsXMLResponse() {
        }
        
        public GetAnnotationsXMLResponse(string GetAnnotationsXMLResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.GetAnnotationsXMLResult = GetAnnotationsXMLResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetViewerSettingsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetViewerSettingsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.ViewerSettings GetViewerSettingsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetViewerSettingsResponse() {
        }
        
        public GetViewerSettingsResponse(draderex.DMS.Torvinor.Lanletro.ViewerSettings GetViewerSettingsResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.GetViewerSettingsResult = GetViewerSettingsResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveViewerSettings", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveViewerSettingsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.ViewerSettings viewerSettings;
        public SaveViewerSettingsRequest() {
        }
        public SaveViewerSettingsRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, draderex.DMS.Torvinor.Lanletro.ViewerSettings viewerSettings) {
            this.loginData = loginData;
            this.viewerSettings = viewerSettings;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveAnnotationSettings", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveAnnotationSettingsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.AnnotationSettings annotationSettings;
        public SaveAnnotationSettingsRequest() {
        }
        public SaveAnnotationSettingsRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, draderex.DMS.Torvinor.Lanletro.AnnotationSettings annotationSettings) {
            this.loginData = loginData;
            this.annotationSettings = annotationSettings;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveAnnotationSettingsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveAnnotationSettingsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.AnnotationSettings SaveAnnotationSettingsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public SaveAnnotationSettingsResponse() {
        }
        
        public SaveAnnotationSettingsResponse(draderex.DMS.Torvinor.Lanletro.AnnotationSettings SaveAnnotationSettingsResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.SaveAnnotationSettingsResult = SaveAnnotationSettingsResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnnotationSettingsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetAnnotationSettingsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.AnnotationSettings GetAnnotationSettingsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetAnnotationSettingsResponse() {
        }
        
        public GetAnnotationSettingsResponse(draderex.DMS.Torvinor.Lanletro.AnnotationSettings GetAnnotationSettingsResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.GetAnnotationSettingsResult = GetAnnotationSettingsResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveAnnotations", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveAnnotationsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string xmlAnnotations;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public draderex.DMS.Torvinor.Lanletro.AnnSizeConverter converter;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public string itemId;
        public SaveAnnotationsRequest() {
        }
        public SaveAnnotationsRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string xmlAnnotations, draderex.DMS.Torvinor.Lanletro.AnnSizeConverter converter, string itemId) {
            this.loginData = loginData;
            this.xmlAnnotations = xmlAnnotations;
            this.converter = converter;
            this.itemId = itemId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteUser", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteUserRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string userID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string loginName;
        public DeleteUserRequest() {
        }
        public DeleteUserRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string userID, string loginName) {
            this.loginData = loginData;
            this.userID = userID;
            this.loginName = loginName;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SavePlainAnnotations", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SavePlainAnnotationsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string itemID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public byte[] annoData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public draderex.DMS.Torvinor.Lanletro.AnnotationDataType type;
        public SavePlainAnnotationsRequest() {
        }
        public SavePlainAnnotationsRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string itemID, byte[] annoData, draderex.DMS.Torvinor.Lanletro.AnnotationDataType type) {
            this.loginData = loginData;
            this.itemID = itemID;
            this.annoData = annoData;
            this.type = type;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SavePlainAnnotationsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SavePlainAnnotationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool SavePlainAnnotationsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public SavePlainAnnotationsResponse() {
        }
        
        public SavePlainAnnotationsResponse(bool SavePlainAnnotationsResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.SavePlainAnnotationsResult = SavePlainAnnotationsResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPlainAnnotations", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetPlainAnnotationsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string itemID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public draderex.DMS.Torvinor.Lanletro.AnnotationDataType dataType;
        public GetPlainAnnotationsRequest() {
        }
        public GetPlainAnnotationsRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string itemID, draderex.DMS.Torvinor.Lanletro.AnnotationDataType dataType) {
            this.loginData = loginData;
            this.itemID = itemID;
            this.dataType = dataType;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPlainAnnotationsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetPlainAnnotationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public byte[] GetPlainAnnotationsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetPlainAnnotationsResponse() {
        }
        
        public GetPlainAnnotationsResponse(byte[] GetPlainAnnotationsResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.GetPlainAnnotationsResult = GetPlainAnnotationsResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoginResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class LoginResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool LoginResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public LoginResponse() {
        }
        
        public LoginResponse(bool LoginResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.LoginResult = LoginResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LogoutResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class LogoutResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool LogoutResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public LogoutResponse() {
        }
        
        public LogoutResponse(bool LogoutResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.LogoutResult = LogoutResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CustomCall", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class CustomCallRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string function;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string args;
        public CustomCallRequest() {
        }
        public CustomCallRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string function, string args) {
            this.loginData = loginData;
            this.function = function;
            this.args = args;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CustomCallResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class CustomCallResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public string CustomCallResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public CustomCallResponse() {
        }
        
        public CustomCallResponse(string CustomCallResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.CustomCallResult = CustomCallResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PingSessionResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class PingSessionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool PingSessionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public PingSessionResponse() {
        }
        
        public PingSessionResponse(bool PingSessionResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.PingSessionResult = PingSessionResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocument", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool smallDocument;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public bool smallFieldList;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=5)]
        public bool mergeBackgroundImage;
        public GetDocumentRequest() {
        }
        public GetDocumentRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string documentId, bool loadItemData, bool smallDocument, bool smallFieldList, bool mergeBackgroundImage) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.loadItemData = loadItemData;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
            this.mergeBackgroundImage = mergeBackgroundImage;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.ResponseDocument GetDocumentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetDocumentResponse() {
        }
        
        public GetDocumentResponse(draderex.DMS.Torvinor.Lanletro.ResponseDocument GetDocumentResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.GetDocumentResult = GetDocumentResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentWithDownloadType", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentWithDownloadTypeRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool smallDocument;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public bool smallFieldList;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=5)]
        public draderex.DMS.Torvinor.Lanletro.ItemDownloadType itemDownloadType;
        public GetDocumentWithDownloadTypeRequest() {
        }
        public GetDocumentWithDownloadTypeRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string documentId, bool loadItemData, bool smallDocument, bool smallFieldList, draderex.DMS.Torvinor.Lanletro.ItemDownloadType itemDownloadType) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.loadItemData = loadItemData;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
            this.itemDownloadType = itemDownloadType;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentWithDownloadTypeResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentWithDownloadTypeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.ResponseDocument GetDocumentWithDownloadTypeResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetDocumentWithDownloadTypeResponse() {
        }
        
        public GetDocumentWithDownloadTypeResponse(draderex.DMS.Torvinor.Lanletro.ResponseDocument GetDocumentWithDownloadTypeResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.GetDocumentWithDownloadTypeResult = GetDocumentWithDownloadTypeResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteDocument", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteDocumentRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool moveToTrashBin;
        public DeleteDocumentRequest() {
        }
        public DeleteDocumentRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string documentId, bool moveToTrashBin) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.moveToTrashBin = moveToTrashBin;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteDocumentResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool DeleteDocumentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public DeleteDocumentResponse() {
        }
        
        public DeleteDocumentResponse(bool DeleteDocumentResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.DeleteDocumentResult = DeleteDocumentResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentLinkList", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentLinkListRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        public GetDocumentLinkListRequest() {
        }
        public GetDocumentLinkListRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData, string documentId) {
            this.loginData = loginData;
            this.documentId = documentId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentLinkListResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentLinkListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.ResponseDocumentLink[] GetDocumentLinkListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetDocumentLinkListResponse() {
        }
        
        public GetDocumentLinkListResponse(draderex.DMS.Torvinor.Lanletro.ResponseDocumentLink[] GetDocumentLinkListResult, draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.GetDocumentLinkListResult = GetDocumentLinkListResult;
            this.loginData = loginData;
        }
    }
}
