namespace draderex.DMS.Torvinor.Lanletro {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddDocumentLink", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddDocumentLinkRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentIdSource;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string documentIdDestination;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool bidirectional;
        
        public AddDocumentLinkRequest() {
        }
        
        public AddDocumentLinkRequest(LoginData loginData, string documentIdSource, string documentIdDestination, bool bidirectional) {
            this.loginData = loginData;
            this.documentIdSource = documentIdSource;
            this.documentIdDestination = documentIdDestination;
            this.bidirectional = bidirectional;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddDocumentLinkResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddDocumentLinkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool AddDocumentLinkResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public AddDocumentLinkResponse() {
        }
        
        public AddDocumentLinkResponse(bool AddDocumentLinkResult, LoginData loginData) {
            this.AddDocumentLinkResult = AddDocumentLinkResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentVersionsWithDownloadtype", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentVersionsWithDownloadtypeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public ItemDownloadType itemDownloadType;
        
        public GetDocumentVersionsWithDownloadtypeRequest() {
        }
        
        public GetDocumentVersionsWithDownloadtypeRequest(LoginData loginData, string documentId, bool loadItemData, ItemDownloadType itemDownloadType) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.loadItemData = loadItemData;
            this.itemDownloadType = itemDownloadType;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentVersionsWithDownloadtypeResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentVersionsWithDownloadtypeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument[] GetDocumentVersionsWithDownloadtypeResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetDocumentVersionsWithDownloadtypeResponse() {
        }
        
        public GetDocumentVersionsWithDownloadtypeResponse(ResponseDocument[] GetDocumentVersionsWithDownloadtypeResult, LoginData loginData) {
            this.GetDocumentVersionsWithDownloadtypeResult = GetDocumentVersionsWithDownloadtypeResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentVersions", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentVersionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool mergeBackgroundImage;
        
        public GetDocumentVersionsRequest() {
        }
        
        public GetDocumentVersionsRequest(LoginData loginData, string documentId, bool loadItemData, bool mergeBackgroundImage) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.loadItemData = loadItemData;
            this.mergeBackgroundImage = mergeBackgroundImage;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentVersionsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentVersionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument[] GetDocumentVersionsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetDocumentVersionsResponse() {
        }
        
        public GetDocumentVersionsResponse(ResponseDocument[] GetDocumentVersionsResult, LoginData loginData) {
            this.GetDocumentVersionsResult = GetDocumentVersionsResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldProperties", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetFieldPropertiesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string docClassId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string fieldId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public IndexActionType type;

        public GetFieldPropertiesRequest() {
        }

        public GetFieldPropertiesRequest(LoginData loginData, string docClassId, string fieldId, IndexActionType type) {
            this.loginData = loginData;
            this.docClassId = docClassId;
            this.fieldId = fieldId;
            this.type = type;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldPropertiesResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetFieldPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseFieldProperties GetFieldPropertiesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetFieldPropertiesResponse() {
        }
        
        public GetFieldPropertiesResponse(ResponseFieldProperties GetFieldPropertiesResult, LoginData loginData) {
            this.GetFieldPropertiesResult = GetFieldPropertiesResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldPropertiesWithData", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetFieldPropertiesWithDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string docClassId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string fieldId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public RequestField[] requestFields;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public IndexActionType type;
        
        public GetFieldPropertiesWithDataRequest() {
        }
        
        public GetFieldPropertiesWithDataRequest(LoginData loginData, string docClassId, string fieldId, RequestField[] requestFields, IndexActionType type) {
            this.loginData = loginData;
            this.docClassId = docClassId;
            this.fieldId = fieldId;
            this.requestFields = requestFields;
            this.type = type;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldPropertiesWithDataResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetFieldPropertiesWithDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseFieldProperties GetFieldPropertiesWithDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetFieldPropertiesWithDataResponse() {
        }
        
        public GetFieldPropertiesWithDataResponse(ResponseFieldProperties GetFieldPropertiesWithDataResult, LoginData loginData) {
            this.GetFieldPropertiesWithDataResult = GetFieldPropertiesWithDataResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentCheckoutInfo", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentCheckoutInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        public GetDocumentCheckoutInfoRequest() {
        }
        
        public GetDocumentCheckoutInfoRequest(LoginData loginData, string documentId) {
            this.loginData = loginData;
            this.documentId = documentId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentCheckoutInfoResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentCheckoutInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseCheckOutInfo GetDocumentCheckoutInfoResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetDocumentCheckoutInfoResponse() {
        }
        
        public GetDocumentCheckoutInfoResponse(ResponseCheckOutInfo GetDocumentCheckoutInfoResult, LoginData loginData) {
            this.GetDocumentCheckoutInfoResult = GetDocumentCheckoutInfoResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentResultingPermission", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentResultingPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        public GetDocumentResultingPermissionRequest() {
        }
        
        public GetDocumentResultingPermissionRequest(LoginData loginData, string documentId) {
            this.loginData = loginData;
            this.documentId = documentId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentResultingPermissionResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentResultingPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponsePermissions GetDocumentResultingPermissionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetDocumentResultingPermissionResponse() {
        }
        
        public GetDocumentResultingPermissionResponse(ResponsePermissions GetDocumentResultingPermissionResult, LoginData loginData) {
            this.GetDocumentResultingPermissionResult = GetDocumentResultingPermissionResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveDocumentPermissions", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class RemoveDocumentPermissionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        public RemoveDocumentPermissionsRequest() {
        }
        
        public RemoveDocumentPermissionsRequest(LoginData loginData, string documentId) {
            this.loginData = loginData;
            this.documentId = documentId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveDocumentPermissionsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class RemoveDocumentPermissionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool RemoveDocumentPermissionsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public RemoveDocumentPermissionsResponse() {
        }
        
        public RemoveDocumentPermissionsResponse(bool RemoveDocumentPermissionsResult, LoginData loginData) {
            this.RemoveDocumentPermissionsResult = RemoveDocumentPermissionsResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemList", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetItemListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool mergeBackgroundImage;
        
        public GetItemListRequest() {
        }
        
        public GetItemListRequest(LoginData loginData, string documentId, bool loadItemData, bool mergeBackgroundImage) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.loadItemData = loadItemData;
            this.mergeBackgroundImage = mergeBackgroundImage;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemListResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetItemListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseItem[] GetItemListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetItemListResponse() {
        }
        
        public GetItemListResponse(ResponseItem[] GetItemListResult, LoginData loginData) {
            this.GetItemListResult = GetItemListResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemListWithDownloadType", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetItemListWithDownloadTypeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public ItemDownloadType itemDownloadType;
        
        public GetItemListWithDownloadTypeRequest() {
        }
        
        public GetItemListWithDownloadTypeRequest(LoginData loginData, string documentId, bool loadItemData, ItemDownloadType itemDownloadType) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.loadItemData = loadItemData;
            this.itemDownloadType = itemDownloadType;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemListWithDownloadTypeResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetItemListWithDownloadTypeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseItem[] GetItemListWithDownloadTypeResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetItemListWithDownloadTypeResponse() {
        }
        
        public GetItemListWithDownloadTypeResponse(ResponseItem[] GetItemListWithDownloadTypeResult, LoginData loginData) {
            this.GetItemListWithDownloadTypeResult = GetItemListWithDownloadTypeResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutItem", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class CheckOutItemRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string itemId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public short numberOfDays;
        
        public CheckOutItemRequest() {
        }
        
        public CheckOutItemRequest(LoginData loginData, string itemId, short numberOfDays) {
            this.loginData = loginData;
            this.itemId = itemId;
            this.numberOfDays = numberOfDays;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutItemResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class CheckOutItemResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public byte[] CheckOutItemResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public CheckOutItemResponse() {
        }
        
        public CheckOutItemResponse(byte[] CheckOutItemResult, LoginData loginData) {
            this.CheckOutItemResult = CheckOutItemResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInItem", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class CheckInItemRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string itemId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public CheckInOperation operation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public byte[] itemData;
        
        public CheckInItemRequest() {
        }
        
        public CheckInItemRequest(LoginData loginData, string itemId, CheckInOperation operation, byte[] itemData) {
            this.loginData = loginData;
            this.itemId = itemId;
            this.operation = operation;
            this.itemData = itemData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInItemResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class CheckInItemResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseItem CheckInItemResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public CheckInItemResponse() {
        }
        
        public CheckInItemResponse(ResponseItem CheckInItemResult, LoginData loginData) {
            this.CheckInItemResult = CheckInItemResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddItem", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddItemRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public RequestItem item;
        
        public AddItemRequest() {
        }
        
        public AddItemRequest(LoginData loginData, string documentId, RequestItem item) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.item = item;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddItemResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddItemResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseItem AddItemResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public AddItemResponse() {
        }
        
        public AddItemResponse(ResponseItem AddItemResult, LoginData loginData) {
            this.AddItemResult = AddItemResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddItemToDocument", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddItemToDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string itemId;
        
        public AddItemToDocumentRequest() {
        }
        
        public AddItemToDocumentRequest(LoginData loginData, string documentId, string itemId) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.itemId = itemId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddItemToDocumentResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddItemToDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseItem AddItemToDocumentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public AddItemToDocumentResponse() {
        }
        
        public AddItemToDocumentResponse(ResponseItem AddItemToDocumentResult, LoginData loginData) {
            this.AddItemToDocumentResult = AddItemToDocumentResult;
            this.loginData = loginData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemData", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetItemDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string itemId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool mergeBackgroundImage;
        
        public GetItemDataRequest() {
        }
        
        public GetItemDataRequest(LoginData loginData, string itemId, bool mergeBackgroundImage) {
            this.loginData = loginData;
            this.itemId = itemId;
            this.mergeBackgroundImage = mergeBackgroundImage;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemDataResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetItemDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public byte[] GetItemDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetItemDataResponse() {
        }
        
        public GetItemDataResponse(byte[] GetItemDataResult, LoginData loginData) {
            this.GetItemDataResult = GetItemDataResult;
            this.loginData = loginData;
        }
    }
}
