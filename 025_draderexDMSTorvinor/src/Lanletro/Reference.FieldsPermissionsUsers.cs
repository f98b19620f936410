namespace draderex.DMS.Torvinor.Lanletro {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocClassFields", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetDocClassFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string docClassId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool withFieldProperties;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public RequestField[] filterFields;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public FieldGroup[] filterFieldGroups;
        
        public GetDocClassFieldsRequest() {
        }
        
        public GetDocClassFieldsRequest(LoginData loginData, string docClassId, bool withFieldProperties, RequestField[] filterFields, FieldGroup[] filterFieldGroups) {
            this.loginData = loginData;
            this.docClassId = docClassId;
            this.withFieldProperties = withFieldProperties;
            this.filterFields = filterFields;
            this.filterFieldGroups = filterFieldGroups;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocClassFieldsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetDocClassFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseField[] GetDocClassFieldsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetDocClassFieldsResponse() {
        }
        
        public GetDocClassFieldsResponse(ResponseField[] GetDocClassFieldsResult, LoginData loginData) {
            this.GetDocClassFieldsResult = GetDocClassFieldsResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDocumentFields", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class UpdateDocumentFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public RequestField[] requestFields;
        
        public UpdateDocumentFieldsRequest() {
        }
        
        public UpdateDocumentFieldsRequest(LoginData loginData, string documentId, RequestField[] requestFields) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.requestFields = requestFields;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDocumentFieldsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class UpdateDocumentFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        public UpdateDocumentFieldsResponse() {
        }
        
        public UpdateDocumentFieldsResponse(LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddDocumentLinks", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class AddDocumentLinksRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentIdSource;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string[] documentIdDestination;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool bidirectional;
        
        public AddDocumentLinksRequest() {
        }
        
        public AddDocumentLinksRequest(LoginData loginData, string documentIdSource, string[] documentIdDestination, bool bidirectional) {
            this.loginData = loginData;
            this.documentIdSource = documentIdSource;
            this.documentIdDestination = documentIdDestination;
            this.bidirectional = bidirectional;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddDocumentLinksResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class AddDocumentLinksResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool AddDocumentLinksResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public AddDocumentLinksResponse() {
        }
        
        public AddDocumentLinksResponse(bool AddDocumentLinksResult, LoginData loginData) {
            this.AddDocumentLinksResult = AddDocumentLinksResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDocClassPermission", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetUserDocClassPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string docClassId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string userName;
        
        public GetUserDocClassPermissionRequest() {
        }
        
        public GetUserDocClassPermissionRequest(LoginData loginData, string docClassId, string userName) {
            this.loginData = loginData;
            this.docClassId = docClassId;
            this.userName = userName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDocClassPermissionResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetUserDocClassPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public UserPermissionResponse GetUserDocClassPermissionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetUserDocClassPermissionResponse() {
        }
        
        public GetUserDocClassPermissionResponse(UserPermissionResponse GetUserDocClassPermissionResult, LoginData loginData) {
            this.GetUserDocClassPermissionResult = GetUserDocClassPermissionResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveDocumentPermission", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SaveDocumentPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public BasePermissionRequest permission;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string documentID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public string entityID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public PermissionEntityType entityType;
        
        public SaveDocumentPermissionRequest() {
        }
        
        public SaveDocumentPermissionRequest(LoginData loginData, BasePermissionRequest permission, string documentID, string entityID, PermissionEntityType entityType) {
            this.loginData = loginData;
            this.permission = permission;
            this.documentID = documentID;
            this.entityID = entityID;
            this.entityType = entityType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveDocumentPermissionResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SaveDocumentPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool SaveDocumentPermissionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SaveDocumentPermissionResponse() {
        }
        
        public SaveDocumentPermissionResponse(bool SaveDocumentPermissionResult, LoginData loginData) {
            this.SaveDocumentPermissionResult = SaveDocumentPermissionResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveDocClassPermission", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SaveDocClassPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public DocClassPermissionRequest permission;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string documentClassID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public string entityID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public PermissionEntityType entityType;
        
        public SaveDocClassPermissionRequest() {
        }
        
        public SaveDocClassPermissionRequest(LoginData loginData, DocClassPermissionRequest permission, string documentClassID, string entityID, PermissionEntityType entityType) {
            this.loginData = loginData;
            this.permission = permission;
            this.documentClassID = documentClassID;
            this.entityID = entityID;
            this.entityType = entityType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveDocClassPermissionResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SaveDocClassPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool SaveDocClassPermissionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SaveDocClassPermissionResponse() {
        }
        
        public SaveDocClassPermissionResponse(bool SaveDocClassPermissionResult, LoginData loginData) {
            this.SaveDocClassPermissionResult = SaveDocClassPermissionResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveUserFolderPermission", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SaveUserFolderPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public UserFolderPermissionRequest permission;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string userFolderID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public string entityID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public PermissionEntityType entityType;
        
        public SaveUserFolderPermissionRequest() {
        }
        
        public SaveUserFolderPermissionRequest(LoginData loginData, UserFolderPermissionRequest permission, string userFolderID, string entityID, PermissionEntityType entityType) {
            this.loginData = loginData;
            this.permission = permission;
            this.userFolderID = userFolderID;
            this.entityID = entityID;
            this.entityType = entityType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveUserFolderPermissionResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SaveUserFolderPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool SaveUserFolderPermissionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SaveUserFolderPermissionResponse() {
        }
        
        public SaveUserFolderPermissionResponse(bool SaveUserFolderPermissionResult, LoginData loginData) {
            this.SaveUserFolderPermissionResult = SaveUserFolderPermissionResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUsers", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetUsersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public bool loadWorkgroups;
        
        public GetUsersRequest() {
        }
        
        public GetUsersRequest(LoginData loginData, bool loadWorkgroups) {
            this.loginData = loginData;
            this.loadWorkgroups = loadWorkgroups;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUsersResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetUsersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUser[] GetUsersResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetUsersResponse() {
        }
        
        public GetUsersResponse(ResponseUser[] GetUsersResult, LoginData loginData) {
            this.GetUsersResult = GetUsersResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUser", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string userId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string loginName;
        
        public GetUserRequest() {
        }
        
        public GetUserRequest(LoginData loginData, string userId, string loginName) {
            this.loginData = loginData;
            this.userId = userId;
            this.loginName = loginName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class GetUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUser GetUserResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetUserResponse() {
        }
        
        public GetUserResponse(ResponseUser GetUserResult, LoginData loginData) {
            this.GetUserResult = GetUserResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetUserExpired", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SetUserExpiredRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string userId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string loginName;
        
        public SetUserExpiredRequest() {
        }
        
        public SetUserExpiredRequest(LoginData loginData, string userId, string loginName) {
            this.loginData = loginData;
            this.userId = userId;
            this.loginName = loginName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetUserExpiredResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public partial class SetUserExpiredResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        public SetUserExpiredResponse() {
        }
        
        public SetUserExpiredResponse(LoginData loginData) {
            this.loginData = loginData;
        }
    }
}
