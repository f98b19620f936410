#pragma warning disable 1591

namespace draderex.DMS.Torvinor.Lanletro {
    using System.ServiceModel;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserFolders", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetUserFoldersRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public bool smallUserFolder;
        
        public GetUserFoldersRequest() {
        }
        
        public GetUserFoldersRequest(LoginData loginData, bool smallUserFolder) {
            this.loginData = loginData;
            this.smallUserFolder = smallUserFolder;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserFoldersResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetUserFoldersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUserFolder[] GetUserFoldersResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetUserFoldersResponse() {
        }
        
        public GetUserFoldersResponse(ResponseUserFolder[] GetUserFoldersResult, LoginData loginData) {
            this.GetUserFoldersResult = GetUserFoldersResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetChildUserFolders", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetChildUserFoldersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string parentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool smallUserFolder;
        
        public GetChildUserFoldersRequest() {
        }
        
        public GetChildUserFoldersRequest(LoginData loginData, string parentId, bool smallUserFolder) {
            this.loginData = loginData;
            this.parentId = parentId;
            this.smallUserFolder = smallUserFolder;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetChildUserFoldersResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetChildUserFoldersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUserFolder[] GetChildUserFoldersResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetChildUserFoldersResponse() {
        }
        
        public GetChildUserFoldersResponse(ResponseUserFolder[] GetChildUserFoldersResult, LoginData loginData) {
            this.GetChildUserFoldersResult = GetChildUserFoldersResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserFolder", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetUserFolderRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string userFolderId;
        
        public GetUserFolderRequest() {
        }
        
        public GetUserFolderRequest(LoginData loginData, string userFolderId) {
            this.loginData = loginData;
            this.userFolderId = userFolderId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserFolderResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetUserFolderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUserFolder GetUserFolderResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetUserFolderResponse() {
        }
        
        public GetUserFolderResponse(ResponseUserFolder GetUserFolderResult, LoginData loginData) {
            this.GetUserFolderResult = GetUserFolderResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserFoldersBySearchKey", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetUserFoldersBySearchKeyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string searchKey;
        
        public GetUserFoldersBySearchKeyRequest() {
        }
        
        public GetUserFoldersBySearchKeyRequest(LoginData loginData, string searchKey) {
            this.loginData = loginData;
            this.searchKey = searchKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserFoldersBySearchKeyResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetUserFoldersBySearchKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUserFolder[] GetUserFoldersBySearchKeyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetUserFoldersBySearchKeyResponse() {
        }
        
        public GetUserFoldersBySearchKeyResponse(ResponseUserFolder[] GetUserFoldersBySearchKeyResult, LoginData loginData) {
            this.GetUserFoldersBySearchKeyResult = GetUserFoldersBySearchKeyResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveDocument", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public RequestDocument document;
        
        public SaveDocumentRequest() {
        }
        
        public SaveDocumentRequest(LoginData loginData, RequestDocument document) {
            this.loginData = loginData;
            this.document = document;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveDocumentResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument SaveDocumentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SaveDocumentResponse() {
        }
        
        public SaveDocumentResponse(ResponseDocument SaveDocumentResult, LoginData loginData) {
            this.SaveDocumentResult = SaveDocumentResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Search", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SearchRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string docClassID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string userFolderID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public string fulltextSearchValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public RequestField[] searchFields;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=5)]
        public RequestSearchOperators searchOperators;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=6)]
        public bool loadItemList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=7)]
        public bool smallDocument;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=8)]
        public bool smallFieldList;
        
        public SearchRequest() {
        }
        
        public SearchRequest(LoginData loginData, string docClassID, string userFolderID, string fulltextSearchValue, RequestField[] searchFields, RequestSearchOperators searchOperators, bool loadItemList, bool smallDocument, bool smallFieldList) {
            this.loginData = loginData;
            this.docClassID = docClassID;
            this.userFolderID = userFolderID;
            this.fulltextSearchValue = fulltextSearchValue;
            this.searchFields = searchFields;
            this.searchOperators = searchOperators;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SearchResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument[] SearchResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SearchResponse() {
        }
        
        public SearchResponse(ResponseDocument[] SearchResult, LoginData loginData) {
            this.SearchResult = SearchResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FastSearch", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class FastSearchRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string docClassID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string userFolderID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public string fulltextSearchValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public RequestField[] searchFields;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=5)]
        public RequestSearchOperators searchOperator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=6)]
        public RequestFieldID[] returnFields;
        
        public FastSearchRequest() {
        }
        
        public FastSearchRequest(LoginData loginData, string docClassID, string userFolderID, string fulltextSearchValue, RequestField[] searchFields, RequestSearchOperators searchOperator, RequestFieldID[] returnFields) {
            this.loginData = loginData;
            this.docClassID = docClassID;
            this.userFolderID = userFolderID;
            this.fulltextSearchValue = fulltextSearchValue;
            this.searchFields = searchFields;
            this.searchOperator = searchOperator;
            this.returnFields = returnFields;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FastSearchResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class FastSearchResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument[] FastSearchResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public FastSearchResponse() {
        }
        
        public FastSearchResponse(ResponseDocument[] FastSearchResult, LoginData loginData) {
            this.FastSearchResult = FastSearchResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchNext", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SearchNextRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public int maxResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool smallDocument;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public bool smallFieldList;
        
        public SearchNextRequest() {
        }
        
        public SearchNextRequest(LoginData loginData, int maxResults, bool loadItemList, bool smallDocument, bool smallFieldList) {
            this.loginData = loginData;
            this.maxResults = maxResults;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchNextResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SearchNextResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument[] SearchNextResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SearchNextResponse() {
        }
        
        public SearchNextResponse(ResponseDocument[] SearchNextResult, LoginData loginData) {
            this.SearchNextResult = SearchNextResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FastSearchNext", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class FastSearchNextRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public int maxResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool loadItemList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool smallDocument;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public bool smallFieldList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=5)]
        public RequestFieldID[] returnFields;
        
        public FastSearchNextRequest() {
        }
        
        public FastSearchNextRequest(LoginData loginData, int maxResults, bool loadItemList, bool smallDocument, bool smallFieldList, RequestFieldID[] returnFields) {
            this.loginData = loginData;
            this.maxResults = maxResults;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
            this.returnFields = returnFields;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FastSearchNextResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class FastSearchNextResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument[] FastSearchNextResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public FastSearchNextResponse() {
        }
        
        public FastSearchNextResponse(ResponseDocument[] FastSearchNextResult, LoginData loginData) {
            this.FastSearchNextResult = FastSearchNextResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QuickSearch", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class QuickSearchRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string searchValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public int maxResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool loadItemList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public bool smallDocument;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=5)]
        public bool smallFieldList;
        
        public QuickSearchRequest() {
        }
        
        public QuickSearchRequest(LoginData loginData, string searchValue, int maxResults, bool loadItemList, bool smallDocument, bool smallFieldList) {
            this.loginData = loginData;
            this.searchValue = searchValue;
            this.maxResults = maxResults;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QuickSearchResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class QuickSearchResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseDocument[] QuickSearchResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public QuickSearchResponse() {
        }
        
        public QuickSearchResponse(ResponseDocument[] QuickSearchResult, LoginData loginData) {
            this.QuickSearchResult = QuickSearchResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveUser", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public RequestUser user;
        
        public SaveUserRequest() {
        }
        
        public SaveUserRequest(LoginData loginData, RequestUser user) {
            this.loginData = loginData;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveUserResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUser SaveUserResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SaveUserResponse() {
        }
        
        public SaveUserResponse(ResponseUser SaveUserResult, LoginData loginData) {
            this.SaveUserResult = SaveUserResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveUserFolder", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveUserFolderRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public RequestUserFolder userFolder;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool UseParentPermissions;
        
        public SaveUserFolderRequest() {
        }
        
        public SaveUserFolderRequest(LoginData loginData, RequestUserFolder userFolder, bool UseParentPermissions) {
            this.loginData = loginData;
            this.userFolder = userFolder;
            this.UseParentPermissions = UseParentPermissions;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveUserFolderResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveUserFolderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseUserFolder SaveUserFolderResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SaveUserFolderResponse() {
        }
        
        public SaveUserFolderResponse(ResponseUserFolder SaveUserFolderResult, LoginData loginData) {
            this.SaveUserFolderResult = SaveUserFolderResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetInboxMails", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetInboxMailsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public bool onlyNew;
        
        public GetInboxMailsRequest() {
        }
        
        public GetInboxMailsRequest(LoginData loginData, bool onlyNew) {
            this.loginData = loginData;
            this.onlyNew = onlyNew;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetInboxMailsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetInboxMailsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseMail[] GetInboxMailsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetInboxMailsResponse() {
        }
        
        public GetInboxMailsResponse(ResponseMail[] GetInboxMailsResult, LoginData loginData) {
            this.GetInboxMailsResult = GetInboxMailsResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOutboxMails", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetOutboxMailsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public bool onlyNew;
        
        public GetOutboxMailsRequest() {
        }
        
        public GetOutboxMailsRequest(LoginData loginData, bool onlyNew) {
            this.loginData = loginData;
            this.onlyNew = onlyNew;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOutboxMailsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetOutboxMailsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseMail[] GetOutboxMailsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetOutboxMailsResponse() {
        }
        
        public GetOutboxMailsResponse(ResponseMail[] GetOutboxMailsResult, LoginData loginData) {
            this.GetOutboxMailsResult = GetOutboxMailsResult;
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetReminder", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetReminderRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        public GetReminderRequest() {
        }
        
        public GetReminderRequest(LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetReminderResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetReminderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseMail[] GetReminderResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetReminderResponse() {
        }
        
        public GetReminderResponse(ResponseMail[] GetReminderResult, LoginData loginData) {
            this.GetReminderResult = GetReminderResult;
            this.loginData = loginData;
        }
    }
}

#pragma warning restore 1591
