namespace draderex.DMS.Torvinor.Lanletro
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemDataWithDownloadType", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemDataWithDownloadTypeRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public ItemDownloadType itemDownloadType;

        public GetItemDataWithDownloadTypeRequest()
        {
        }

        public GetItemDataWithDownloadTypeRequest(LoginData loginData, string itemId, ItemDownloadType itemDownloadType)
        {
            this.loginData = loginData;
            this.itemId = itemId;
            this.itemDownloadType = itemDownloadType;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemDataWithDownloadTypeResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemDataWithDownloadTypeResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public byte[] GetItemDataWithDownloadTypeResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetItemDataWithDownloadTypeResponse()
        {
        }

        public GetItemDataWithDownloadTypeResponse(byte[] GetItemDataWithDownloadTypeResult, LoginData loginData)
        {
            this.GetItemDataWithDownloadTypeResult = GetItemDataWithDownloadTypeResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemThumbnailData", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemThumbnailDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        public GetItemThumbnailDataRequest()
        {
        }

        public GetItemThumbnailDataRequest(LoginData loginData, string itemId)
        {
            this.loginData = loginData;
            this.itemId = itemId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemThumbnailDataResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemThumbnailDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public byte[] GetItemThumbnailDataResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetItemThumbnailDataResponse()
        {
        }

        public GetItemThumbnailDataResponse(byte[] GetItemThumbnailDataResult, LoginData loginData)
        {
            this.GetItemThumbnailDataResult = GetItemThumbnailDataResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ProvideItemData", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class ProvideItemDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        public ProvideItemDataRequest()
        {
        }

        public ProvideItemDataRequest(LoginData loginData, string itemId)
        {
            this.loginData = loginData;
            this.itemId = itemId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ProvideItemDataResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class ProvideItemDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public string ProvideItemDataResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public ProvideItemDataResponse()
        {
        }

        public ProvideItemDataResponse(string ProvideItemDataResult, LoginData loginData)
        {
            this.ProvideItemDataResult = ProvideItemDataResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItem", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool loadData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public bool mergeBackgroundImage;

        public GetItemRequest()
        {
        }

        public GetItemRequest(LoginData loginData, string itemId, bool loadData, bool mergeBackgroundImage)
        {
            this.loginData = loginData;
            this.itemId = itemId;
            this.loadData = loadData;
            this.mergeBackgroundImage = mergeBackgroundImage;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseItem GetItemResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetItemResponse()
        {
        }

        public GetItemResponse(ResponseItem GetItemResult, LoginData loginData)
        {
            this.GetItemResult = GetItemResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemWithDownloadType", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemWithDownloadTypeRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool loadData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public ItemDownloadType itemDownloadType;

        public GetItemWithDownloadTypeRequest()
        {
        }

        public GetItemWithDownloadTypeRequest(LoginData loginData, string itemId, bool loadData, ItemDownloadType itemDownloadType)
        {
            this.loginData = loginData;
            this.itemId = itemId;
            this.loadData = loadData;
            this.itemDownloadType = itemDownloadType;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemWithDownloadTypeResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemWithDownloadTypeResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseItem GetItemWithDownloadTypeResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetItemWithDownloadTypeResponse()
        {
        }

        public GetItemWithDownloadTypeResponse(ResponseItem GetItemWithDownloadTypeResult, LoginData loginData)
        {
            this.GetItemWithDownloadTypeResult = GetItemWithDownloadTypeResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemVersions", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemVersionsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool loadData;

        public GetItemVersionsRequest()
        {
        }

        public GetItemVersionsRequest(LoginData loginData, string itemId, bool loadData)
        {
            this.loginData = loginData;
            this.itemId = itemId;
            this.loadData = loadData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetItemVersionsResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetItemVersionsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseItem[] GetItemVersionsResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetItemVersionsResponse()
        {
        }

        public GetItemVersionsResponse(ResponseItem[] GetItemVersionsResult, LoginData loginData)
        {
            this.GetItemVersionsResult = GetItemVersionsResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetUserFolderDocuments", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetUserFolderDocumentsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string userFolderId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public int numDocuments;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public bool loadItemList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 4)]
        public bool smallDocument;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 5)]
        public bool smallFieldList;

        public GetUserFolderDocumentsRequest()
        {
        }

        public GetUserFolderDocumentsRequest(LoginData loginData, string userFolderId, int numDocuments, bool loadItemList, bool smallDocument, bool smallFieldList)
        {
            this.loginData = loginData;
            this.userFolderId = userFolderId;
            this.numDocuments = numDocuments;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetUserFolderDocumentsResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetUserFolderDocumentsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocument[] GetUserFolderDocumentsResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetUserFolderDocumentsResponse()
        {
        }

        public GetUserFolderDocumentsResponse(ResponseDocument[] GetUserFolderDocumentsResult, LoginData loginData)
        {
            this.GetUserFolderDocumentsResult = GetUserFolderDocumentsResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetUserFolderDocumentsByPage", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetUserFolderDocumentsByPageRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public int totalNumberOfDocuments;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public string userFolderId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public int numDocuments;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 4)]
        public bool loadItemList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 5)]
        public bool smallDocument;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 6)]
        public bool smallFieldList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 7)]
        public int pageNo;

        public GetUserFolderDocumentsByPageRequest()
        {
        }

        public GetUserFolderDocumentsByPageRequest(LoginData loginData, int totalNumberOfDocuments, string userFolderId, int numDocuments, bool loadItemList, bool smallDocument, bool smallFieldList, int pageNo)
        {
            this.loginData = loginData;
            this.totalNumberOfDocuments = totalNumberOfDocuments;
            this.userFolderId = userFolderId;
            this.numDocuments = numDocuments;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
            this.pageNo = pageNo;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetUserFolderDocumentsByPageResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetUserFolderDocumentsByPageResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocument[] GetUserFolderDocumentsByPageResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public int totalNumberOfDocuments;

        public GetUserFolderDocumentsByPageResponse()
        {
        }

        public GetUserFolderDocumentsByPageResponse(ResponseDocument[] GetUserFolderDocumentsByPageResult, LoginData loginData, int totalNumberOfDocuments)
        {
            this.GetUserFolderDocumentsByPageResult = GetUserFolderDocumentsByPageResult;
            this.loginData = loginData;
            this.totalNumberOfDocuments = totalNumberOfDocuments;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetUserFolderNextDocuments", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetUserFolderNextDocumentsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string userFolderId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public int numDocuments;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public bool loadItemList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 4)]
        public bool smallDocument;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 5)]
        public bool smallFieldList;

        public GetUserFolderNextDocumentsRequest()
        {
        }

        public GetUserFolderNextDocumentsRequest(LoginData loginData, string userFolderId, int numDocuments, bool loadItemList, bool smallDocument, bool smallFieldList)
        {
            this.loginData = loginData;
            this.userFolderId = userFolderId;
            this.numDocuments = numDocuments;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetUserFolderNextDocumentsResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetUserFolderNextDocumentsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocument[] GetUserFolderNextDocumentsResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetUserFolderNextDocumentsResponse()
        {
        }

        public GetUserFolderNextDocumentsResponse(ResponseDocument[] GetUserFolderNextDocumentsResult, LoginData loginData)
        {
            this.GetUserFolderNextDocumentsResult = GetUserFolderNextDocumentsResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DeleteItem", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class DeleteItemRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        public DeleteItemRequest()
        {
        }

        public DeleteItemRequest(LoginData loginData, string itemId)
        {
            this.loginData = loginData;
            this.itemId = itemId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DeleteItemResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class DeleteItemResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool DeleteItemResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public DeleteItemResponse()
        {
        }

        public DeleteItemResponse(bool DeleteItemResult, LoginData loginData)
        {
            this.DeleteItemResult = DeleteItemResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDocClasses", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetDocClassesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public bool loadComplete;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool withPermissions;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public bool withTranslations;

        public GetDocClassesRequest()
        {
        }

        public GetDocClassesRequest(LoginData loginData, bool loadComplete, bool withPermissions, bool withTranslations)
        {
            this.loginData = loginData;
            this.loadComplete = loadComplete;
            this.withPermissions = withPermissions;
            this.withTranslations = withTranslations;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDocClassesResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetDocClassesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocClass[] GetDocClassesResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetDocClassesResponse()
        {
        }

        public GetDocClassesResponse(ResponseDocClass[] GetDocClassesResult, LoginData loginData)
        {
            this.GetDocClassesResult = GetDocClassesResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetChildDocClasses", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetChildDocClassesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string parentId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool loadComplete;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public bool withPermissions;

        public GetChildDocClassesRequest()
        {
        }

        public GetChildDocClassesRequest(LoginData loginData, string parentId, bool loadComplete, bool withPermissions)
        {
            this.loginData = loginData;
            this.parentId = parentId;
            this.loadComplete = loadComplete;
            this.withPermissions = withPermissions;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetChildDocClassesResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetChildDocClassesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocClass[] GetChildDocClassesResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetChildDocClassesResponse()
        {
        }

        public GetChildDocClassesResponse(ResponseDocClass[] GetChildDocClassesResult, LoginData loginData)
        {
            this.GetChildDocClassesResult = GetChildDocClassesResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDocClass", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetDocClassRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string docClassId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool withTranslations;

        public GetDocClassRequest()
        {
        }

        public GetDocClassRequest(LoginData loginData, string docClassId, bool withTranslations)
        {
            this.loginData = loginData;
            this.docClassId = docClassId;
            this.withTranslations = withTranslations;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDocClassResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetDocClassResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocClass GetDocClassResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetDocClassResponse()
        {
        }

        public GetDocClassResponse(ResponseDocClass GetDocClassResult, LoginData loginData)
        {
            this.GetDocClassResult = GetDocClassResult;
            this.loginData = loginData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDocClassWithFieldProperties", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetDocClassWithFieldPropertiesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string docClassId;

        public GetDocClassWithFieldPropertiesRequest()
        {
        }

        public GetDocClassWithFieldPropertiesRequest(LoginData loginData, string docClassId)
        {
            this.loginData = loginData;
            this.docClassId = docClassId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDocClassWithFieldPropertiesResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    public class GetDocClassWithFieldPropertiesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocClass GetDocClassWithFieldPropertiesResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetDocClassWithFieldPropertiesResponse()
        {
        }

        public GetDocClassWithFieldPropertiesResponse(ResponseDocClass GetDocClassWithFieldPropertiesResult, LoginData loginData)
        {
            this.GetDocClassWithFieldPropertiesResult = GetDocClassWithFieldPropertiesResult;
            this.loginData = loginData;
        }
    }
}
