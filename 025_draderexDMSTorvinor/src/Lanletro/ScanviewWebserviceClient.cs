namespace draderex.DMS.Torvinor.Lanletro
{
    using System;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ScanviewWebserviceClient : System.ServiceModel.ClientBase<draderex.DMS.Torvinor.Lanletro.IScanviewWebservice>, draderex.DMS.Torvinor.Lanletro.IScanviewWebservice {
        
        public ScanviewWebserviceClient() {
        }
        
        public ScanviewWebserviceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ScanviewWebserviceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ScanviewWebserviceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ScanviewWebserviceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteDocumentLinkResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteDocumentLink(DeleteDocumentLinkRequest request) {
            return base.Channel.DeleteDocumentLink(request);
        }
        
        public bool DeleteDocumentLink(ref LoginData loginData, string documentIdSource, string documentIdDestination, bool bidirectional) {
            DeleteDocumentLinkRequest inValue = new DeleteDocumentLinkRequest();
            inValue.loginData = loginData;
            inValue.documentIdSource = documentIdSource;
            inValue.documentIdDestination = documentIdDestination;
            inValue.bidirectional = bidirectional;
            DeleteDocumentLinkResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteDocumentLink(inValue);
            loginData = retVal.loginData;
            return retVal.DeleteDocumentLinkResult;
        }
        
        public System.Threading.Tasks.Task<DeleteDocumentLinkResponse> DeleteDocumentLinkAsync(DeleteDocumentLinkRequest request) {
            return base.Channel.DeleteDocumentLinkAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetWorkflowStateResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SetWorkflowState(SetWorkflowStateRequest request) {
            return base.Channel.SetWorkflowState(request);
        }
        
        public bool SetWorkflowState(ref LoginData loginData, string documentID, bool isInWorkflow, string lockId) {
            SetWorkflowStateRequest inValue = new SetWorkflowStateRequest();
            inValue.loginData = loginData;
            inValue.documentID = documentID;
            inValue.isInWorkflow = isInWorkflow;
            inValue.lockId = lockId;
            SetWorkflowStateResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SetWorkflowState(inValue);
            loginData = retVal.loginData;
            return retVal.SetWorkflowStateResult;
        }
        
        public System.Threading.Tasks.Task<SetWorkflowStateResponse> SetWorkflowStateAsync(SetWorkflowStateRequest request) {
            return base.Channel.SetWorkflowStateAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetWorkflowStateResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetWorkflowState(GetWorkflowStateRequest request) {
            return base.Channel.GetWorkflowState(request);
        }
        
        public bool GetWorkflowState(ref LoginData loginData, string documentID) {
            GetWorkflowStateRequest inValue = new GetWorkflowStateRequest();
            inValue.loginData = loginData;
            inValue.documentID = documentID;
            GetWorkflowStateResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetWorkflowState(inValue);
            loginData = retVal.loginData;
            return retVal.GetWorkflowStateResult;
        }
        
        public System.Threading.Tasks.Task<GetWorkflowStateResponse> GetWorkflowStateAsync(GetWorkflowStateRequest request) {
            return base.Channel.GetWorkflowStateAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentPermissionsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentPermissions(GetDocumentPermissionsRequest request) {
            return base.Channel.GetDocumentPermissions(request);
        }
        
        public BasePermissionResponse[] GetDocumentPermissions(ref LoginData loginData, string documentId, bool includeUser, bool includeDivision, bool includeWorkgroup) {
            GetDocumentPermissionsRequest inValue = new GetDocumentPermissionsRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.includeUser = includeUser;
            inValue.includeDivision = includeDivision;
            inValue.includeWorkgroup = includeWorkgroup;
            GetDocumentPermissionsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentPermissions(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentPermissionsResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentPermissionsResponse> GetDocumentPermissionsAsync(GetDocumentPermissionsRequest request) {
            return base.Channel.GetDocumentPermissionsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveWorkgroupResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveWorkgroup(SaveWorkgroupRequest request) {
            return base.Channel.SaveWorkgroup(request);
        }
        
        public ResponseWorkgroup SaveWorkgroup(ref LoginData loginData, RequestWorkgroup workgroup) {
            SaveWorkgroupRequest inValue = new SaveWorkgroupRequest();
            inValue.loginData = loginData;
            inValue.workgroup = workgroup;
            SaveWorkgroupResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveWorkgroup(inValue);
            loginData = retVal.loginData;
            return retVal.SaveWorkgroupResult;
        }
        
        public System.Threading.Tasks.Task<SaveWorkgroupResponse> SaveWorkgroupAsync(SaveWorkgroupRequest request) {
            return base.Channel.SaveWorkgroupAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AfterDocumentSaveCompleteResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.AfterDocumentSaveComplete(AfterDocumentSaveCompleteRequest request) {
            return base.Channel.AfterDocumentSaveComplete(request);
        }
        
        public void AfterDocumentSaveComplete(ref LoginData loginData, string documentId) {
            AfterDocumentSaveCompleteRequest inValue = new AfterDocumentSaveCompleteRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            AfterDocumentSaveCompleteResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).AfterDocumentSaveComplete(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<AfterDocumentSaveCompleteResponse> AfterDocumentSaveCompleteAsync(AfterDocumentSaveCompleteRequest request) {
            return base.Channel.AfterDocumentSaveCompleteAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddUserToWorkgroupResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.AddUserToWorkgroup(AddUserToWorkgroupRequest request) {
            return base.Channel.AddUserToWorkgroup(request);
        }
        
        public void AddUserToWorkgroup(ref LoginData loginData, string userID, string loginName, System.Nullable<int> workgroupID, string workgroupName) {
            AddUserToWorkgroupRequest inValue = new AddUserToWorkgroupRequest();
            inValue.loginData = loginData;
            inValue.userID = userID;
            inValue.loginName = loginName;
            inValue.workgroupID = workgroupID;
            inValue.workgroupName = workgroupName;
            AddUserToWorkgroupResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).AddUserToWorkgroup(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<AddUserToWorkgroupResponse> AddUserToWorkgroupAsync(AddUserToWorkgroupRequest request) {
            return base.Channel.AddUserToWorkgroupAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveUserFromWorkgroupResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.RemoveUserFromWorkgroup(RemoveUserFromWorkgroupRequest request) {
            return base.Channel.RemoveUserFromWorkgroup(request);
        }
        
        public void RemoveUserFromWorkgroup(ref LoginData loginData, string userID, string loginName, System.Nullable<int> workgroupID, string workgroupName) {
            RemoveUserFromWorkgroupRequest inValue = new RemoveUserFromWorkgroupRequest();
            inValue.loginData = loginData;
            inValue.userID = userID;
            inValue.loginName = loginName;
            inValue.workgroupID = workgroupID;
            inValue.workgroupName = workgroupName;
            RemoveUserFromWorkgroupResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).RemoveUserFromWorkgroup(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<RemoveUserFromWorkgroupResponse> RemoveUserFromWorkgroupAsync(RemoveUserFromWorkgroupRequest request) {
            return base.Channel.RemoveUserFromWorkgroupAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteWorkgroupResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteWorkgroup(DeleteWorkgroupRequest request) {
            return base.Channel.DeleteWorkgroup(request);
        }
        
        public bool DeleteWorkgroup(ref LoginData loginData, System.Nullable<int> workgroupID, string workgroupName) {
            DeleteWorkgroupRequest inValue = new DeleteWorkgroupRequest();
            inValue.loginData = loginData;
            inValue.workgroupID = workgroupID;
            inValue.workgroupName = workgroupName;
            DeleteWorkgroupResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteWorkgroup(inValue);
            loginData = retVal.loginData;
            return retVal.DeleteWorkgroupResult;
        }
        
        public System.Threading.Tasks.Task<DeleteWorkgroupResponse> DeleteWorkgroupAsync(DeleteWorkgroupRequest request) {
            return base.Channel.DeleteWorkgroupAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveUserFromAllWorkgroupsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.RemoveUserFromAllWorkgroups(RemoveUserFromAllWorkgroupsRequest request) {
            return base.Channel.RemoveUserFromAllWorkgroups(request);
        }
        
        public void RemoveUserFromAllWorkgroups(ref LoginData loginData, string userID, string loginName) {
            RemoveUserFromAllWorkgroupsRequest inValue = new RemoveUserFromAllWorkgroupsRequest();
            inValue.loginData = loginData;
            inValue.userID = userID;
            inValue.loginName = loginName;
            RemoveUserFromAllWorkgroupsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).RemoveUserFromAllWorkgroups(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<RemoveUserFromAllWorkgroupsResponse> RemoveUserFromAllWorkgroupsAsync(RemoveUserFromAllWorkgroupsRequest request) {
            return base.Channel.RemoveUserFromAllWorkgroupsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DownloadFileToTempResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DownloadFileToTemp(DownloadFileToTempRequest request) {
            return base.Channel.DownloadFileToTemp(request);
        }
        
        public FileModel DownloadFileToTemp(ref LoginData loginData, string itemId, bool usePreview, bool withItemDetails) {
            DownloadFileToTempRequest inValue = new DownloadFileToTempRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.usePreview = usePreview;
            inValue.withItemDetails = withItemDetails;
            DownloadFileToTempResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DownloadFileToTemp(inValue);
            loginData = retVal.loginData;
            return retVal.DownloadFileToTempResult;
        }
        
        public System.Threading.Tasks.Task<DownloadFileToTempResponse> DownloadFileToTempAsync(DownloadFileToTempRequest request) {
            return base.Channel.DownloadFileToTempAsync(request);
        }
        
        public System.IO.Stream GetFileFromTemp(string fileName) {
            return base.Channel.GetFileFromTemp(fileName);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> GetFileFromTempAsync(string fileName) {
            return base.Channel.GetFileFromTempAsync(fileName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAnnotationsXMLResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetAnnotationsXML(GetAnnotationsXMLRequest request) {
            return base.Channel.GetAnnotationsXML(request);
        }
        
        public string GetAnnotationsXML(ref LoginData loginData, string itemId, AnnSizeConverter converter, int startPage, bool seperateAnnotations, bool loadPictureData) {
            GetAnnotationsXMLRequest inValue = new GetAnnotationsXMLRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.converter = converter;
            inValue.startPage = startPage;
            inValue.seperateAnnotations = seperateAnnotations;
            inValue.loadPictureData = loadPictureData;
            GetAnnotationsXMLResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetAnnotationsXML(inValue);
            loginData = retVal.loginData;
            return retVal.GetAnnotationsXMLResult;
        }
        
        public System.Threading.Tasks.Task<GetAnnotationsXMLResponse> GetAnnotationsXMLAsync(GetAnnotationsXMLRequest request) {
            return base.Channel.GetAnnotationsXMLAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetViewerSettingsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetViewerSettings(GetViewerSettingsRequest request) {
            return base.Channel.GetViewerSettings(request);
        }
        
        public ViewerSettings GetViewerSettings(ref LoginData loginData) {
            GetViewerSettingsRequest inValue = new GetViewerSettingsRequest();
            inValue.loginData = loginData;
            GetViewerSettingsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetViewerSettings(inValue);
            loginData = retVal.loginData;
            return retVal.GetViewerSettingsResult;
        }
        
        public System.Threading.Tasks.Task<GetViewerSettingsResponse> GetViewerSettingsAsync(GetViewerSettingsRequest request) {
            return base.Channel.GetViewerSettingsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveViewerSettingsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveViewerSettings(SaveViewerSettingsRequest request) {
            return base.Channel.SaveViewerSettings(request);
        }
        
        public void SaveViewerSettings(ref LoginData loginData, ViewerSettings viewerSettings) {
            SaveViewerSettingsRequest inValue = new SaveViewerSettingsRequest();
            inValue.loginData = loginData;
            inValue.viewerSettings = viewerSettings;
            SaveViewerSettingsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveViewerSettings(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<SaveViewerSettingsResponse> SaveViewerSettingsAsync(SaveViewerSettingsRequest request) {
            return base.Channel.SaveViewerSettingsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveAnnotationSettingsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveAnnotationSettings(SaveAnnotationSettingsRequest request) {
            return base.Channel.SaveAnnotationSettings(request);
        }
        
        public AnnotationSettings SaveAnnotationSettings(ref LoginData loginData, AnnotationSettings annotationSettings) {
            SaveAnnotationSettingsRequest inValue = new SaveAnnotationSettingsRequest();
            inValue.loginData = loginData;
            inValue.annotationSettings = annotationSettings;
            SaveAnnotationSettingsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveAnnotationSettings(inValue);
            loginData = retVal.loginData;
            return retVal.SaveAnnotationSettingsResult;
        }
        
        public System.Threading.Tasks.Task<SaveAnnotationSettingsResponse> SaveAnnotationSettingsAsync(SaveAnnotationSettingsRequest request) {
            return base.Channel.SaveAnnotationSettingsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAnnotationSettingsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetAnnotationSettings(GetAnnotationSettingsRequest request) {
            return base.Channel.GetAnnotationSettings(request);
        }
        
        public AnnotationSettings GetAnnotationSettings(ref LoginData loginData) {
            GetAnnotationSettingsRequest inValue = new GetAnnotationSettingsRequest();
            inValue.loginData = loginData;
            GetAnnotationSettingsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetAnnotationSettings(inValue);
            loginData = retVal.loginData;
            return retVal.GetAnnotationSettingsResult;
        }
        
        public System.Threading.Tasks.Task<GetAnnotationSettingsResponse> GetAnnotationSettingsAsync(GetAnnotationSettingsRequest request) {
            return base.Channel.GetAnnotationSettingsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveAnnotationsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveAnnotations(SaveAnnotationsRequest request) {
            return base.Channel.SaveAnnotations(request);
        }
        
        public void SaveAnnotations(ref LoginData loginData, string xmlAnnotations, AnnSizeConverter converter, string itemId) {
            SaveAnnotationsRequest inValue = new SaveAnnotationsRequest();
            inValue.loginData = loginData;
            inValue.xmlAnnotations = xmlAnnotations;
            inValue.converter = converter;
            inValue.itemId = itemId;
            SaveAnnotationsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveAnnotations(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<SaveAnnotationsResponse> SaveAnnotationsAsync(SaveAnnotationsRequest request) {
            return base.Channel.SaveAnnotationsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteUserResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteUser(DeleteUserRequest request) {
            return base.Channel.DeleteUser(request);
        }
        
        public void DeleteUser(ref LoginData loginData, string userID, string loginName) {
            DeleteUserRequest inValue = new DeleteUserRequest();
            inValue.loginData = loginData;
            inValue.userID = userID;
            inValue.loginName = loginName;
            DeleteUserResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteUser(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(DeleteUserRequest request) {
            return base.Channel.DeleteUserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SavePlainAnnotationsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SavePlainAnnotations(SavePlainAnnotationsRequest request) {
            return base.Channel.SavePlainAnnotations(request);
        }
        
        public bool SavePlainAnnotations(ref LoginData loginData, string itemID, byte[] annoData, AnnotationDataType type) {
            SavePlainAnnotationsRequest inValue = new SavePlainAnnotationsRequest();
            inValue.loginData = loginData;
            inValue.itemID = itemID;
            inValue.annoData = annoData;
            inValue.type = type;
            SavePlainAnnotationsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SavePlainAnnotations(inValue);
            loginData = retVal.loginData;
            return retVal.SavePlainAnnotationsResult;
        }
        
        public System.Threading.Tasks.Task<SavePlainAnnotationsResponse> SavePlainAnnotationsAsync(SavePlainAnnotationsRequest request) {
            return base.Channel.SavePlainAnnotationsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPlainAnnotationsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetPlainAnnotations(GetPlainAnnotationsRequest request) {
            return base.Channel.GetPlainAnnotations(request);
        }
        
        public byte[] GetPlainAnnotations(ref LoginData loginData, string itemID, AnnotationDataType dataType) {
            GetPlainAnnotationsRequest inValue = new GetPlainAnnotationsRequest();
            inValue.loginData = loginData;
            inValue.itemID = itemID;
            inValue.dataType = dataType;
            GetPlainAnnotationsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetPlainAnnotations(inValue);
            loginData = retVal.loginData;
            return retVal.GetPlainAnnotationsResult;
        }
        
        public System.Threading.Tasks.Task<GetPlainAnnotationsResponse> GetPlainAnnotationsAsync(GetPlainAnnotationsRequest request) {
            return base.Channel.GetPlainAnnotationsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LoginResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.Login(LoginRequest request) {
            return base.Channel.Login(request);
        }
        
        public bool Login(ref LoginData loginData) {
            LoginRequest inValue = new LoginRequest();
            inValue.loginData = loginData;
            LoginResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).Login(inValue);
            loginData = retVal.loginData;
            return retVal.LoginResult;
        }
        
        public System.Threading.Tasks.Task<LoginResponse> LoginAsync(LoginRequest request) {
            return base.Channel.LoginAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogoutResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.Logout(LogoutRequest request) {
            return base.Channel.Logout(request);
        }
        
        public bool Logout(ref LoginData loginData) {
            LogoutRequest inValue = new LogoutRequest();
            inValue.loginData = loginData;
            LogoutResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).Logout(inValue);
            loginData = retVal.loginData;
            return retVal.LogoutResult;
        }
        
        public System.Threading.Tasks.Task<LogoutResponse> LogoutAsync(LogoutRequest request) {
            return base.Channel.LogoutAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CustomCallResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.CustomCall(CustomCallRequest request) {
            return base.Channel.CustomCall(request);
        }
        
        public string CustomCall(ref LoginData loginData, string function, string args) {
            CustomCallRequest inValue = new CustomCallRequest();
            inValue.loginData = loginData;
            inValue.function = function;
            inValue.args = args;
            CustomCallResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).CustomCall(inValue);
            loginData = retVal.loginData;
            return retVal.CustomCallResult;
        }
        
        public System.Threading.Tasks.Task<CustomCallResponse> CustomCallAsync(CustomCallRequest request) {
            return base.Channel.CustomCallAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PingSessionResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.PingSession(PingSessionRequest request) {
            return base.Channel.PingSession(request);
        }
        
        public bool PingSession(ref LoginData loginData) {
            PingSessionRequest inValue = new PingSessionRequest();
            inValue.loginData = loginData;
            PingSessionResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).PingSession(inValue);
            loginData = retVal.loginData;
            return retVal.PingSessionResult;
        }
        
        public System.Threading.Tasks.Task<PingSessionResponse> PingSessionAsync(PingSessionRequest request) {
            return base.Channel.PingSessionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocument(GetDocumentRequest request) {
            return base.Channel.GetDocument(request);
        }
        
        public ResponseDocument GetDocument(ref LoginData loginData, string documentId, bool loadItemData, bool smallDocument, bool smallFieldList, bool mergeBackgroundImage) {
            GetDocumentRequest inValue = new GetDocumentRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.loadItemData = loadItemData;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            inValue.mergeBackgroundImage = mergeBackgroundImage;
            GetDocumentResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocument(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentResponse> GetDocumentAsync(GetDocumentRequest request) {
            return base.Channel.GetDocumentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentWithDownloadTypeResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentWithDownloadType(GetDocumentWithDownloadTypeRequest request) {
            return base.Channel.GetDocumentWithDownloadType(request);
        }
        
        public ResponseDocument GetDocumentWithDownloadType(ref LoginData loginData, string documentId, bool loadItemData, bool smallDocument, bool smallFieldList, ItemDownloadType itemDownloadType) {
            GetDocumentWithDownloadTypeRequest inValue = new GetDocumentWithDownloadTypeRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.loadItemData = loadItemData;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            inValue.itemDownloadType = itemDownloadType;
            GetDocumentWithDownloadTypeResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentWithDownloadType(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentWithDownloadTypeResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentWithDownloadTypeResponse> GetDocumentWithDownloadTypeAsync(GetDocumentWithDownloadTypeRequest request) {
            return base.Channel.GetDocumentWithDownloadTypeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteDocumentResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteDocument(DeleteDocumentRequest request) {
            return base.Channel.DeleteDocument(request);
        }
        
        public bool DeleteDocument(ref LoginData loginData, string documentId, bool moveToTrashBin) {
            DeleteDocumentRequest inValue = new DeleteDocumentRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.moveToTrashBin = moveToTrashBin;
            DeleteDocumentResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteDocument(inValue);
            loginData = retVal.loginData;
            return retVal.DeleteDocumentResult;
        }
        
        public System.Threading.Tasks.Task<DeleteDocumentResponse> DeleteDocumentAsync(DeleteDocumentRequest request) {
            return base.Channel.DeleteDocumentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentLinkListResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentLinkList(GetDocumentLinkListRequest request) {
            return base.Channel.GetDocumentLinkList(request);
        }
        
        public ResponseDocumentLink[] GetDocumentLinkList(ref LoginData loginData, string documentId) {
            GetDocumentLinkListRequest inValue = new GetDocumentLinkListRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            GetDocumentLinkListResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentLinkList(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentLinkListResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentLinkListResponse> GetDocumentLinkListAsync(GetDocumentLinkListRequest request) {
            return base.Channel.GetDocumentLinkListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddDocumentLinkResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.AddDocumentLink(AddDocumentLinkRequest request) {
            return base.Channel.AddDocumentLink(request);
        }
        
        public bool AddDocumentLink(ref LoginData loginData, string documentIdSource, string documentIdDestination, bool bidirectional) {
            AddDocumentLinkRequest inValue = new AddDocumentLinkRequest();
            inValue.loginData = loginData;
            inValue.documentIdSource = documentIdSource;
            inValue.documentIdDestination = documentIdDestination;
            inValue.bidirectional = bidirectional;
            AddDocumentLinkResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).AddDocumentLink(inValue);
            loginData = retVal.loginData;
            return retVal.AddDocumentLinkResult;
        }
        
        public System.Threading.Tasks.Task<AddDocumentLinkResponse> AddDocumentLinkAsync(AddDocumentLinkRequest request) {
            return base.Channel.AddDocumentLinkAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentVersionsWithDownloadtypeResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentVersionsWithDownloadtype(GetDocumentVersionsWithDownloadtypeRequest request) {
            return base.Channel.GetDocumentVersionsWithDownloadtype(request);
        }
        
        public ResponseDocument[] GetDocumentVersionsWithDownloadtype(ref LoginData loginData, string documentId, bool loadItemData, ItemDownloadType itemDownloadType) {
            GetDocumentVersionsWithDownloadtypeRequest inValue = new GetDocumentVersionsWithDownloadtypeRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.loadItemData = loadItemData;
            inValue.itemDownloadType = itemDownloadType;
            GetDocumentVersionsWithDownloadtypeResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentVersionsWithDownloadtype(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentVersionsWithDownloadtypeResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentVersionsWithDownloadtypeResponse> GetDocumentVersionsWithDownloadtypeAsync(GetDocumentVersionsWithDownloadtypeRequest request) {
            return base.Channel.GetDocumentVersionsWithDownloadtypeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentVersionsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentVersions(GetDocumentVersionsRequest request) {
            return base.Channel.GetDocumentVersions(request);
        }
        
        public ResponseDocument[] GetDocumentVersions(ref LoginData loginData, string documentId, bool loadItemData, bool mergeBackgroundImage) {
            GetDocumentVersionsRequest inValue = new GetDocumentVersionsRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.loadItemData = loadItemData;
            inValue.mergeBackgroundImage = mergeBackgroundImage;
            GetDocumentVersionsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentVersions(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentVersionsResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentVersionsResponse> GetDocumentVersionsAsync(GetDocumentVersionsRequest request) {
            return base.Channel.GetDocumentVersionsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetFieldPropertiesResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetFieldProperties(GetFieldPropertiesRequest request) {
            return base.Channel.GetFieldProperties(request);
        }
        
        public ResponseFieldProperties GetFieldProperties(ref LoginData loginData, string docClassId, string fieldId, IndexActionType type) {
            GetFieldPropertiesRequest inValue = new GetFieldPropertiesRequest();
            inValue.loginData = loginData;
            inValue.docClassId = docClassId;
            inValue.fieldId = fieldId;
            inValue.type = type;
            GetFieldPropertiesResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetFieldProperties(inValue);
            loginData = retVal.loginData;
            return retVal.GetFieldPropertiesResult;
        }
        
        public System.Threading.Tasks.Task<GetFieldPropertiesResponse> GetFieldPropertiesAsync(GetFieldPropertiesRequest request) {
            return base.Channel.GetFieldPropertiesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetFieldPropertiesWithDataResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetFieldPropertiesWithData(GetFieldPropertiesWithDataRequest request) {
            return base.Channel.GetFieldPropertiesWithData(request);
        }
        
        public ResponseFieldProperties GetFieldPropertiesWithData(ref LoginData loginData, string docClassId, string fieldId, RequestField[] requestFields, IndexActionType type) {
            GetFieldPropertiesWithDataRequest inValue = new GetFieldPropertiesWithDataRequest();
            inValue.loginData = loginData;
            inValue.docClassId = docClassId;
            inValue.fieldId = fieldId;
            inValue.requestFields = requestFields;
            inValue.type = type;
            GetFieldPropertiesWithDataResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetFieldPropertiesWithData(inValue);
            loginData = retVal.loginData;
            return retVal.GetFieldPropertiesWithDataResult;
        }
        
        public System.Threading.Tasks.Task<GetFieldPropertiesWithDataResponse> GetFieldPropertiesWithDataAsync(GetFieldPropertiesWithDataRequest request) {
            return base.Channel.GetFieldPropertiesWithDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentCheckoutInfoResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentCheckoutInfo(GetDocumentCheckoutInfoRequest request) {
            return base.Channel.GetDocumentCheckoutInfo(request);
        }
        
        public ResponseCheckOutInfo GetDocumentCheckoutInfo(ref LoginData loginData, string documentId) {
            GetDocumentCheckoutInfoRequest inValue = new GetDocumentCheckoutInfoRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            GetDocumentCheckoutInfoResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentCheckoutInfo(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentCheckoutInfoResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentCheckoutInfoResponse> GetDocumentCheckoutInfoAsync(GetDocumentCheckoutInfoRequest request) {
            return base.Channel.GetDocumentCheckoutInfoAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentResultingPermissionResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentResultingPermission(GetDocumentResultingPermissionRequest request) {
            return base.Channel.GetDocumentResultingPermission(request);
        }
        
        public ResponsePermissions GetDocumentResultingPermission(ref LoginData loginData, string documentId) {
            GetDocumentResultingPermissionRequest inValue = new GetDocumentResultingPermissionRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            GetDocumentResultingPermissionResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentResultingPermission(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentResultingPermissionResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentResultingPermissionResponse> GetDocumentResultingPermissionAsync(GetDocumentResultingPermissionRequest request) {
            return base.Channel.GetDocumentResultingPermissionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveDocumentPermissionsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.RemoveDocumentPermissions(RemoveDocumentPermissionsRequest request) {
            return base.Channel.RemoveDocumentPermissions(request);
        }
        
        public bool RemoveDocumentPermissions(ref LoginData loginData, string documentId) {
            RemoveDocumentPermissionsRequest inValue = new RemoveDocumentPermissionsRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            RemoveDocumentPermissionsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).RemoveDocumentPermissions(inValue);
            loginData = retVal.loginData;
            return retVal.RemoveDocumentPermissionsResult;
        }
        
        public System.Threading.Tasks.Task<RemoveDocumentPermissionsResponse> RemoveDocumentPermissionsAsync(RemoveDocumentPermissionsRequest request) {
            return base.Channel.RemoveDocumentPermissionsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemListResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemList(GetItemListRequest request) {
            return base.Channel.GetItemList(request);
        }
        
        public ResponseItem[] GetItemList(ref LoginData loginData, string documentId, bool loadItemData, bool mergeBackgroundImage) {
            GetItemListRequest inValue = new GetItemListRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.loadItemData = loadItemData;
            inValue.mergeBackgroundImage = mergeBackgroundImage;
            GetItemListResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemList(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemListResult;
        }
        
        public System.Threading.Tasks.Task<GetItemListResponse> GetItemListAsync(GetItemListRequest request) {
            return base.Channel.GetItemListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemListWithDownloadTypeResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemListWithDownloadType(GetItemListWithDownloadTypeRequest request) {
            return base.Channel.GetItemListWithDownloadType(request);
        }
        
        public ResponseItem[] GetItemListWithDownloadType(ref LoginData loginData, string documentId, bool loadItemData, ItemDownloadType itemDownloadType) {
            GetItemListWithDownloadTypeRequest inValue = new GetItemListWithDownloadTypeRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.loadItemData = loadItemData;
            inValue.itemDownloadType = itemDownloadType;
            GetItemListWithDownloadTypeResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemListWithDownloadType(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemListWithDownloadTypeResult;
        }
        
        public System.Threading.Tasks.Task<GetItemListWithDownloadTypeResponse> GetItemListWithDownloadTypeAsync(GetItemListWithDownloadTypeRequest request) {
            return base.Channel.GetItemListWithDownloadTypeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CheckOutItemResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.CheckOutItem(CheckOutItemRequest request) {
            return base.Channel.CheckOutItem(request);
        }
        
        public byte[] CheckOutItem(ref LoginData loginData, string itemId, short numberOfDays) {
            CheckOutItemRequest inValue = new CheckOutItemRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.numberOfDays = numberOfDays;
            CheckOutItemResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).CheckOutItem(inValue);
            loginData = retVal.loginData;
            return retVal.CheckOutItemResult;
        }
        
        public System.Threading.Tasks.Task<CheckOutItemResponse> CheckOutItemAsync(CheckOutItemRequest request) {
            return base.Channel.CheckOutItemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CheckInItemResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.CheckInItem(CheckInItemRequest request) {
            return base.Channel.CheckInItem(request);
        }
        
        public ResponseItem CheckInItem(ref LoginData loginData, string itemId, CheckInOperation operation, byte[] itemData) {
            CheckInItemRequest inValue = new CheckInItemRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.operation = operation;
            inValue.itemData = itemData;
            CheckInItemResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).CheckInItem(inValue);
            loginData = retVal.loginData;
            return retVal.CheckInItemResult;
        }
        
        public System.Threading.Tasks.Task<CheckInItemResponse> CheckInItemAsync(CheckInItemRequest request) {
            return base.Channel.CheckInItemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddItemResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.AddItem(AddItemRequest request) {
            return base.Channel.AddItem(request);
        }
        
        public ResponseItem AddItem(ref LoginData loginData, string documentId, RequestItem item) {
            AddItemRequest inValue = new AddItemRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.item = item;
            AddItemResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).AddItem(inValue);
            loginData = retVal.loginData;
            return retVal.AddItemResult;
        }
        
        public System.Threading.Tasks.Task<AddItemResponse> AddItemAsync(AddItemRequest request) {
            return base.Channel.AddItemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddItemToDocumentResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.AddItemToDocument(AddItemToDocumentRequest request) {
            return base.Channel.AddItemToDocument(request);
        }
        
        public ResponseItem AddItemToDocument(ref LoginData loginData, string documentId, string itemId) {
            AddItemToDocumentRequest inValue = new AddItemToDocumentRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.itemId = itemId;
            AddItemToDocumentResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).AddItemToDocument(inValue);
            loginData = retVal.loginData;
            return retVal.AddItemToDocumentResult;
        }
        
        public System.Threading.Tasks.Task<AddItemToDocumentResponse> AddItemToDocumentAsync(AddItemToDocumentRequest request) {
            return base.Channel.AddItemToDocumentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemDataResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemData(GetItemDataRequest request) {
            return base.Channel.GetItemData(request);
        }
        
        public byte[] GetItemData(ref LoginData loginData, string itemId, bool mergeBackgroundImage) {
            GetItemDataRequest inValue = new GetItemDataRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.mergeBackgroundImage = mergeBackgroundImage;
            GetItemDataResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemData(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemDataResult;
        }
        
        public System.Threading.Tasks.Task<GetItemDataResponse> GetItemDataAsync(GetItemDataRequest request) {
            return base.Channel.GetItemDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemDataWithDownloadTypeResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemDataWithDownloadType(GetItemDataWithDownloadTypeRequest request) {
            return base.Channel.GetItemDataWithDownloadType(request);
        }
        
        public byte[] GetItemDataWithDownloadType(ref LoginData loginData, string itemId, ItemDownloadType itemDownloadType) {
            GetItemDataWithDownloadTypeRequest inValue = new GetItemDataWithDownloadTypeRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.itemDownloadType = itemDownloadType;
            GetItemDataWithDownloadTypeResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemDataWithDownloadType(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemDataWithDownloadTypeResult;
        }
        
        public System.Threading.Tasks.Task<GetItemDataWithDownloadTypeResponse> GetItemDataWithDownloadTypeAsync(GetItemDataWithDownloadTypeRequest request) {
            return base.Channel.GetItemDataWithDownloadTypeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemThumbnailDataResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemThumbnailData(GetItemThumbnailDataRequest request) {
            return base.Channel.GetItemThumbnailData(request);
        }
        
        public byte[] GetItemThumbnailData(ref LoginData loginData, string itemId) {
            GetItemThumbnailDataRequest inValue = new GetItemThumbnailDataRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            GetItemThumbnailDataResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemThumbnailData(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemThumbnailDataResult;
        }
        
        public System.Threading.Tasks.Task<GetItemThumbnailDataResponse> GetItemThumbnailDataAsync(GetItemThumbnailDataRequest request) {
            return base.Channel.GetItemThumbnailDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProvideItemDataResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.ProvideItemData(ProvideItemDataRequest request) {
            return base.Channel.ProvideItemData(request);
        }
        
        public string ProvideItemData(ref LoginData loginData, string itemId) {
            ProvideItemDataRequest inValue = new ProvideItemDataRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            ProvideItemDataResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).ProvideItemData(inValue);
            loginData = retVal.loginData;
            return retVal.ProvideItemDataResult;
        }
        
        public System.Threading.Tasks.Task<ProvideItemDataResponse> ProvideItemDataAsync(ProvideItemDataRequest request) {
            return base.Channel.ProvideItemDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItem(GetItemRequest request) {
            return base.Channel.GetItem(request);
        }
        
        public ResponseItem GetItem(ref LoginData loginData, string itemId, bool loadData, bool mergeBackgroundImage) {
            GetItemRequest inValue = new GetItemRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.loadData = loadData;
            inValue.mergeBackgroundImage = mergeBackgroundImage;
            GetItemResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItem(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemResult;
        }
        
        public System.Threading.Tasks.Task<GetItemResponse> GetItemAsync(GetItemRequest request) {
            return base.Channel.GetItemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemWithDownloadTypeResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemWithDownloadType(GetItemWithDownloadTypeRequest request) {
            return base.Channel.GetItemWithDownloadType(request);
        }
        
        public ResponseItem GetItemWithDownloadType(ref LoginData loginData, string itemId, bool loadData, ItemDownloadType itemDownloadType) {
            GetItemWithDownloadTypeRequest inValue = new GetItemWithDownloadTypeRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.loadData = loadData;
            inValue.itemDownloadType = itemDownloadType;
            GetItemWithDownloadTypeResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemWithDownloadType(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemWithDownloadTypeResult;
        }
        
        public System.Threading.Tasks.Task<GetItemWithDownloadTypeResponse> GetItemWithDownloadTypeAsync(GetItemWithDownloadTypeRequest request) {
            return base.Channel.GetItemWithDownloadTypeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemVersionsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemVersions(GetItemVersionsRequest request) {
            return base.Channel.GetItemVersions(request);
        }
        
        public ResponseItem[] GetItemVersions(ref LoginData loginData, string itemId, bool loadData) {
            GetItemVersionsRequest inValue = new GetItemVersionsRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.loadData = loadData;
            GetItemVersionsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemVersions(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemVersionsResult;
        }
        
        public System.Threading.Tasks.Task<GetItemVersionsResponse> GetItemVersionsAsync(GetItemVersionsRequest request) {
            return base.Channel.GetItemVersionsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFolderDocumentsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserFolderDocuments(GetUserFolderDocumentsRequest request) {
            return base.Channel.GetUserFolderDocuments(request);
        }
        
        public ResponseDocument[] GetUserFolderDocuments(ref LoginData loginData, string userFolderId, int numDocuments, bool loadItemList, bool smallDocument, bool smallFieldList) {
            GetUserFolderDocumentsRequest inValue = new GetUserFolderDocumentsRequest();
            inValue.loginData = loginData;
            inValue.userFolderId = userFolderId;
            inValue.numDocuments = numDocuments;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            GetUserFolderDocumentsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserFolderDocuments(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserFolderDocumentsResult;
        }
        
        public System.Threading.Tasks.Task<GetUserFolderDocumentsResponse> GetUserFolderDocumentsAsync(GetUserFolderDocumentsRequest request) {
            return base.Channel.GetUserFolderDocumentsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFolderDocumentsByPageResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserFolderDocumentsByPage(GetUserFolderDocumentsByPageRequest request) {
            return base.Channel.GetUserFolderDocumentsByPage(request);
        }
        
        public ResponseDocument[] GetUserFolderDocumentsByPage(ref LoginData loginData, ref int totalNumberOfDocuments, string userFolderId, int numDocuments, bool loadItemList, bool smallDocument, bool smallFieldList, int pageNo) {
            GetUserFolderDocumentsByPageRequest inValue = new GetUserFolderDocumentsByPageRequest();
            inValue.loginData = loginData;
            inValue.totalNumberOfDocuments = totalNumberOfDocuments;
            inValue.userFolderId = userFolderId;
            inValue.numDocuments = numDocuments;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            inValue.pageNo = pageNo;
            GetUserFolderDocumentsByPageResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserFolderDocumentsByPage(inValue);
            loginData = retVal.loginData;
            totalNumberOfDocuments = retVal.totalNumberOfDocuments;
            return retVal.GetUserFolderDocumentsByPageResult;
        }
        
        public System.Threading.Tasks.Task<GetUserFolderDocumentsByPageResponse> GetUserFolderDocumentsByPageAsync(GetUserFolderDocumentsByPageRequest request) {
            return base.Channel.GetUserFolderDocumentsByPageAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFolderNextDocumentsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserFolderNextDocuments(GetUserFolderNextDocumentsRequest request) {
            return base.Channel.GetUserFolderNextDocuments(request);
        }
        
        public ResponseDocument[] GetUserFolderNextDocuments(ref LoginData loginData, string userFolderId, int numDocuments, bool loadItemList, bool smallDocument, bool smallFieldList) {
            GetUserFolderNextDocumentsRequest inValue = new GetUserFolderNextDocumentsRequest();
            inValue.loginData = loginData;
            inValue.userFolderId = userFolderId;
            inValue.numDocuments = numDocuments;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            GetUserFolderNextDocumentsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserFolderNextDocuments(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserFolderNextDocumentsResult;
        }
        
        public System.Threading.Tasks.Task<GetUserFolderNextDocumentsResponse> GetUserFolderNextDocumentsAsync(GetUserFolderNextDocumentsRequest request) {
            return base.Channel.GetUserFolderNextDocumentsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteItemResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteItem(DeleteItemRequest request) {
            return base.Channel.DeleteItem(request);
        }
        
        public bool DeleteItem(ref LoginData loginData, string itemId) {
            DeleteItemRequest inValue = new DeleteItemRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            DeleteItemResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteItem(inValue);
            loginData = retVal.loginData;
            return retVal.DeleteItemResult;
        }
        
        public System.Threading.Tasks.Task<DeleteItemResponse> DeleteItemAsync(DeleteItemRequest request) {
            return base.Channel.DeleteItemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocClassesResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocClasses(GetDocClassesRequest request) {
            return base.Channel.GetDocClasses(request);
        }
        
        public ResponseDocClass[] GetDocClasses(ref LoginData loginData, bool loadComplete, bool withPermissions, bool withTranslations) {
            GetDocClassesRequest inValue = new GetDocClassesRequest();
            inValue.loginData = loginData;
            inValue.loadComplete = loadComplete;
            inValue.withPermissions = withPermissions;
            inValue.withTranslations = withTranslations;
            GetDocClassesResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocClasses(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocClassesResult;
        }
        
        public System.Threading.Tasks.Task<GetDocClassesResponse> GetDocClassesAsync(GetDocClassesRequest request) {
            return base.Channel.GetDocClassesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetChildDocClassesResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetChildDocClasses(GetChildDocClassesRequest request) {
            return base.Channel.GetChildDocClasses(request);
        }
        
        public ResponseDocClass[] GetChildDocClasses(ref LoginData loginData, string parentId, bool loadComplete, bool withPermissions) {
            GetChildDocClassesRequest inValue = new GetChildDocClassesRequest();
            inValue.loginData = loginData;
            inValue.parentId = parentId;
            inValue.loadComplete = loadComplete;
            inValue.withPermissions = withPermissions;
            GetChildDocClassesResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetChildDocClasses(inValue);
            loginData = retVal.loginData;
            return retVal.GetChildDocClassesResult;
        }
        
        public System.Threading.Tasks.Task<GetChildDocClassesResponse> GetChildDocClassesAsync(GetChildDocClassesRequest request) {
            return base.Channel.GetChildDocClassesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocClassResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocClass(GetDocClassRequest request) {
            return base.Channel.GetDocClass(request);
        }
        
        public ResponseDocClass GetDocClass(ref LoginData loginData, string docClassId, bool withTranslations) {
            GetDocClassRequest inValue = new GetDocClassRequest();
            inValue.loginData = loginData;
            inValue.docClassId = docClassId;
            inValue.withTranslations = withTranslations;
            GetDocClassResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocClass(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocClassResult;
        }
        
        public System.Threading.Tasks.Task<GetDocClassResponse> GetDocClassAsync(GetDocClassRequest request) {
            return base.Channel.GetDocClassAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocClassWithFieldPropertiesResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocClassWithFieldProperties(GetDocClassWithFieldPropertiesRequest request) {
            return base.Channel.GetDocClassWithFieldProperties(request);
        }
        
        public ResponseDocClass GetDocClassWithFieldProperties(ref LoginData loginData, string docClassId) {
            GetDocClassWithFieldPropertiesRequest inValue = new GetDocClassWithFieldPropertiesRequest();
            inValue.loginData = loginData;
            inValue.docClassId = docClassId;
            GetDocClassWithFieldPropertiesResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocClassWithFieldProperties(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocClassWithFieldPropertiesResult;
        }
        
        public System.Threading.Tasks.Task<GetDocClassWithFieldPropertiesResponse> GetDocClassWithFieldPropertiesAsync(GetDocClassWithFieldPropertiesRequest request) {
            return base.Channel.GetDocClassWithFieldPropertiesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFoldersResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserFolders(GetUserFoldersRequest request) {
            return base.Channel.GetUserFolders(request);
        }
        
        public ResponseUserFolder[] GetUserFolders(ref LoginData loginData, bool smallUserFolder) {
            GetUserFoldersRequest inValue = new GetUserFoldersRequest();
            inValue.loginData = loginData;
            inValue.smallUserFolder = smallUserFolder;
            GetUserFoldersResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserFolders(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserFoldersResult;
        }
        
        public System.Threading.Tasks.Task<GetUserFoldersResponse> GetUserFoldersAsync(GetUserFoldersRequest request) {
            return base.Channel.GetUserFoldersAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetChildUserFoldersResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetChildUserFolders(GetChildUserFoldersRequest request) {
            return base.Channel.GetChildUserFolders(request);
        }
        
        public ResponseUserFolder[] GetChildUserFolders(ref LoginData loginData, string parentId, bool smallUserFolder) {
            GetChildUserFoldersRequest inValue = new GetChildUserFoldersRequest();
            inValue.loginData = loginData;
            inValue.parentId = parentId;
            inValue.smallUserFolder = smallUserFolder;
            GetChildUserFoldersResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetChildUserFolders(inValue);
            loginData = retVal.loginData;
            return retVal.GetChildUserFoldersResult;
        }
        
        public System.Threading.Tasks.Task<GetChildUserFoldersResponse> GetChildUserFoldersAsync(GetChildUserFoldersRequest request) {
            return base.Channel.GetChildUserFoldersAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFolderResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserFolder(GetUserFolderRequest request) {
            return base.Channel.GetUserFolder(request);
        }
        
        public ResponseUserFolder GetUserFolder(ref LoginData loginData, string userFolderId) {
            GetUserFolderRequest inValue = new GetUserFolderRequest();
            inValue.loginData = loginData;
            inValue.userFolderId = userFolderId;
            GetUserFolderResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserFolder(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserFolderResult;
        }
        
        public System.Threading.Tasks.Task<GetUserFolderResponse> GetUserFolderAsync(GetUserFolderRequest request) {
            return base.Channel.GetUserFolderAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFoldersBySearchKeyResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserFoldersBySearchKey(GetUserFoldersBySearchKeyRequest request) {
            return base.Channel.GetUserFoldersBySearchKey(request);
        }
        
        public ResponseUserFolder[] GetUserFoldersBySearchKey(ref LoginData loginData, string searchKey) {
            GetUserFoldersBySearchKeyRequest inValue = new GetUserFoldersBySearchKeyRequest();
            inValue.loginData = loginData;
            inValue.searchKey = searchKey;
            GetUserFoldersBySearchKeyResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserFoldersBySearchKey(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserFoldersBySearchKeyResult;
        }
        
        public System.Threading.Tasks.Task<GetUserFoldersBySearchKeyResponse> GetUserFoldersBySearchKeyAsync(GetUserFoldersBySearchKeyRequest request) {
            return base.Channel.GetUserFoldersBySearchKeyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveDocumentResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveDocument(SaveDocumentRequest request) {
            return base.Channel.SaveDocument(request);
        }
        
        public ResponseDocument SaveDocument(ref LoginData loginData, RequestDocument document) {
            SaveDocumentRequest inValue = new SaveDocumentRequest();
            inValue.loginData = loginData;
            inValue.document = document;
            SaveDocumentResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveDocument(inValue);
            loginData = retVal.loginData;
            return retVal.SaveDocumentResult;
        }
        
        public System.Threading.Tasks.Task<SaveDocumentResponse> SaveDocumentAsync(SaveDocumentRequest request) {
            return base.Channel.SaveDocumentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.Search(SearchRequest request) {
            return base.Channel.Search(request);
        }
        
        public ResponseDocument[] Search(ref LoginData loginData, string docClassID, string userFolderID, string fulltextSearchValue, RequestField[] searchFields, RequestSearchOperators searchOperators, bool loadItemList, bool smallDocument, bool smallFieldList) {
            SearchRequest inValue = new SearchRequest();
            inValue.loginData = loginData;
            inValue.docClassID = docClassID;
            inValue.userFolderID = userFolderID;
            inValue.fulltextSearchValue = fulltextSearchValue;
            inValue.searchFields = searchFields;
            inValue.searchOperators = searchOperators;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            SearchResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).Search(inValue);
            loginData = retVal.loginData;
            return retVal.SearchResult;
        }
        
        public System.Threading.Tasks.Task<SearchResponse> SearchAsync(SearchRequest request) {
            return base.Channel.SearchAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FastSearchResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.FastSearch(FastSearchRequest request) {
            return base.Channel.FastSearch(request);
        }
        
        public ResponseDocument[] FastSearch(ref LoginData loginData, string docClassID, string userFolderID, string fulltextSearchValue, RequestField[] searchFields, RequestSearchOperators searchOperator, RequestFieldID[] returnFields) {
            FastSearchRequest inValue = new FastSearchRequest();
            inValue.loginData = loginData;
            inValue.docClassID = docClassID;
            inValue.userFolderID = userFolderID;
            inValue.fulltextSearchValue = fulltextSearchValue;
            inValue.searchFields = searchFields;
            inValue.searchOperator = searchOperator;
            inValue.returnFields = returnFields;
            FastSearchResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).FastSearch(inValue);
            loginData = retVal.loginData;
            return retVal.FastSearchResult;
        }
        
        public System.Threading.Tasks.Task<FastSearchResponse> FastSearchAsync(FastSearchRequest request) {
            return base.Channel.FastSearchAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchNextResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SearchNext(SearchNextRequest request) {
            return base.Channel.SearchNext(request);
        }
        
        public ResponseDocument[] SearchNext(ref LoginData loginData, int maxResults, bool loadItemList, bool smallDocument, bool smallFieldList) {
            SearchNextRequest inValue = new SearchNextRequest();
            inValue.loginData = loginData;
            inValue.maxResults = maxResults;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            SearchNextResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SearchNext(inValue);
            loginData = retVal.loginData;
            return retVal.SearchNextResult;
        }
        
        public System.Threading.Tasks.Task<SearchNextResponse> SearchNextAsync(SearchNextRequest request) {
            return base.Channel.SearchNextAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FastSearchNextResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.FastSearchNext(FastSearchNextRequest request) {
            return base.Channel.FastSearchNext(request);
        }
        
        public ResponseDocument[] FastSearchNext(ref LoginData loginData, int maxResults, bool loadItemList, bool smallDocument, bool smallFieldList, RequestFieldID[] returnFields) {
            FastSearchNextRequest inValue = new FastSearchNextRequest();
            inValue.loginData = loginData;
            inValue.maxResults = maxResults;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            inValue.returnFields = returnFields;
            FastSearchNextResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).FastSearchNext(inValue);
            loginData = retVal.loginData;
            return retVal.FastSearchNextResult;
        }
        
        public System.Threading.Tasks.Task<FastSearchNextResponse> FastSearchNextAsync(FastSearchNextRequest request) {
            return base.Channel.FastSearchNextAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QuickSearchResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.QuickSearch(QuickSearchRequest request) {
            return base.Channel.QuickSearch(request);
        }
        
        public ResponseDocument[] QuickSearch(ref LoginData loginData, string searchValue, int maxResults, bool loadItemList, bool smallDocument, bool smallFieldList) {
            QuickSearchRequest inValue = new QuickSearchRequest();
            inValue.loginData = loginData;
            inValue.searchValue = searchValue;
            inValue.maxResults = maxResults;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            QuickSearchResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).QuickSearch(inValue);
            loginData = retVal.loginData;
            return retVal.QuickSearchResult;
        }
        
        public System.Threading.Tasks.Task<QuickSearchResponse> QuickSearchAsync(QuickSearchRequest request) {
            return base.Channel.QuickSearchAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveUserResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveUser(SaveUserRequest request) {
            return base.Channel.SaveUser(request);
        }
        
        public ResponseUser SaveUser(ref LoginData loginData, RequestUser user) {
            SaveUserRequest inValue = new SaveUserRequest();
            inValue.loginData = loginData;
            inValue.user = user;
            SaveUserResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveUser(inValue);
            loginData = retVal.loginData;
            return retVal.SaveUserResult;
        }
        
        public System.Threading.Tasks.Task<SaveUserResponse> SaveUserAsync(SaveUserRequest request) {
            return base.Channel.SaveUserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveUserFolderResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveUserFolder(SaveUserFolderRequest request) {
            return base.Channel.SaveUserFolder(request);
        }
        
        public ResponseUserFolder SaveUserFolder(ref LoginData loginData, RequestUserFolder userFolder, bool UseParentPermissions) {
            SaveUserFolderRequest inValue = new SaveUserFolderRequest();
            inValue.loginData = loginData;
            inValue.userFolder = userFolder;
            inValue.UseParentPermissions = UseParentPermissions;
            SaveUserFolderResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveUserFolder(inValue);
            loginData = retVal.loginData;
            return retVal.SaveUserFolderResult;
        }
        
        public System.Threading.Tasks.Task<SaveUserFolderResponse> SaveUserFolderAsync(SaveUserFolderRequest request) {
            return base.Channel.SaveUserFolderAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetInboxMailsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetInboxMails(GetInboxMailsRequest request) {
            return base.Channel.GetInboxMails(request);
        }
        
        public ResponseMail[] GetInboxMails(ref LoginData loginData, bool onlyNew) {
            GetInboxMailsRequest inValue = new GetInboxMailsRequest();
            inValue.loginData = loginData;
            inValue.onlyNew = onlyNew;
            GetInboxMailsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetInboxMails(inValue);
            loginData = retVal.loginData;
            return retVal.GetInboxMailsResult;
        }
        
        public System.Threading.Tasks.Task<GetInboxMailsResponse> GetInboxMailsAsync(GetInboxMailsRequest request) {
            return base.Channel.GetInboxMailsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetOutboxMailsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetOutboxMails(GetOutboxMailsRequest request) {
            return base.Channel.GetOutboxMails(request);
        }
        
        public ResponseMail[] GetOutboxMails(ref LoginData loginData, bool onlyNew) {
            GetOutboxMailsRequest inValue = new GetOutboxMailsRequest();
            inValue.loginData = loginData;
            inValue.onlyNew = onlyNew;
            GetOutboxMailsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetOutboxMails(inValue);
            loginData = retVal.loginData;
            return retVal.GetOutboxMailsResult;
        }
        
        public System.Threading.Tasks.Task<GetOutboxMailsResponse> GetOutboxMailsAsync(GetOutboxMailsRequest request) {
            return base.Channel.GetOutboxMailsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetReminderResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetReminder(GetReminderRequest request) {
            return base.Channel.GetReminder(request);
        }
        
        public ResponseMail[] GetReminder(ref LoginData loginData) {
            GetReminderRequest inValue = new GetReminderRequest();
            inValue.loginData = loginData;
            GetReminderResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetReminder(inValue);
            loginData = retVal.loginData;
            return retVal.GetReminderResult;
        }
        
        public System.Threading.Tasks.Task<GetReminderResponse> GetReminderAsync(GetReminderRequest request) {
            return base.Channel.GetReminderAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMailResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetMail(GetMailRequest request) {
            return base.Channel.GetMail(request);
        }
        
        public ResponseMail GetMail(ref LoginData loginData, string mailId, bool isWorkflowMail, bool useExternalWorkFlow, int workflowID, string workflowTaskID, string workflowProcID) {
            GetMailRequest inValue = new GetMailRequest();
            inValue.loginData = loginData;
            inValue.mailId = mailId;
            inValue.isWorkflowMail = isWorkflowMail;
            inValue.useExternalWorkFlow = useExternalWorkFlow;
            inValue.workflowID = workflowID;
            inValue.workflowTaskID = workflowTaskID;
            inValue.workflowProcID = workflowProcID;
            GetMailResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetMail(inValue);
            loginData = retVal.loginData;
            return retVal.GetMailResult;
        }
        
        public System.Threading.Tasks.Task<GetMailResponse> GetMailAsync(GetMailRequest request) {
            return base.Channel.GetMailAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMailDocumentsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetMailDocuments(GetMailDocumentsRequest request) {
            return base.Channel.GetMailDocuments(request);
        }
        
        public ResponseDocument[] GetMailDocuments(ref LoginData loginData, string mailId, bool loadItemList, bool smallDocument, bool smallFieldList, bool isWorkflowMail, bool useExternalWorkFlow, int workflowID, string workflowTaskID, string workflowProcID) {
            GetMailDocumentsRequest inValue = new GetMailDocumentsRequest();
            inValue.loginData = loginData;
            inValue.mailId = mailId;
            inValue.loadItemList = loadItemList;
            inValue.smallDocument = smallDocument;
            inValue.smallFieldList = smallFieldList;
            inValue.isWorkflowMail = isWorkflowMail;
            inValue.useExternalWorkFlow = useExternalWorkFlow;
            inValue.workflowID = workflowID;
            inValue.workflowTaskID = workflowTaskID;
            inValue.workflowProcID = workflowProcID;
            GetMailDocumentsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetMailDocuments(inValue);
            loginData = retVal.loginData;
            return retVal.GetMailDocumentsResult;
        }
        
        public System.Threading.Tasks.Task<GetMailDocumentsResponse> GetMailDocumentsAsync(GetMailDocumentsRequest request) {
            return base.Channel.GetMailDocumentsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ContinueWorkflowResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.ContinueWorkflow(ContinueWorkflowRequest request) {
            return base.Channel.ContinueWorkflow(request);
        }
        
        public bool ContinueWorkflow(ref LoginData loginData, string mailId, string stampId, string remark, bool useExternalWorkFlow, int workflowID, string workflowTaskID, string workflowProcID) {
            ContinueWorkflowRequest inValue = new ContinueWorkflowRequest();
            inValue.loginData = loginData;
            inValue.mailId = mailId;
            inValue.stampId = stampId;
            inValue.remark = remark;
            inValue.useExternalWorkFlow = useExternalWorkFlow;
            inValue.workflowID = workflowID;
            inValue.workflowTaskID = workflowTaskID;
            inValue.workflowProcID = workflowProcID;
            ContinueWorkflowResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).ContinueWorkflow(inValue);
            loginData = retVal.loginData;
            return retVal.ContinueWorkflowResult;
        }
        
        public System.Threading.Tasks.Task<ContinueWorkflowResponse> ContinueWorkflowAsync(ContinueWorkflowRequest request) {
            return base.Channel.ContinueWorkflowAsync(request);
        }
        
        public string Version() {
            return base.Channel.Version();
        }
        
        public System.Threading.Tasks.Task<string> VersionAsync() {
            return base.Channel.VersionAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveDocumentNoteResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveDocumentNote(SaveDocumentNoteRequest request) {
            return base.Channel.SaveDocumentNote(request);
        }
        
        public bool SaveDocumentNote(ref LoginData loginData, string documentId, RequestNote note) {
            SaveDocumentNoteRequest inValue = new SaveDocumentNoteRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.note = note;
            SaveDocumentNoteResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveDocumentNote(inValue);
            loginData = retVal.loginData;
            return retVal.SaveDocumentNoteResult;
        }
        
        public System.Threading.Tasks.Task<SaveDocumentNoteResponse> SaveDocumentNoteAsync(SaveDocumentNoteRequest request) {
            return base.Channel.SaveDocumentNoteAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveItemNoteResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveItemNote(SaveItemNoteRequest request) {
            return base.Channel.SaveItemNote(request);
        }
        
        public bool SaveItemNote(ref LoginData loginData, string itemId, RequestNote note) {
            SaveItemNoteRequest inValue = new SaveItemNoteRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.note = note;
            SaveItemNoteResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveItemNote(inValue);
            loginData = retVal.loginData;
            return retVal.SaveItemNoteResult;
        }
        
        public System.Threading.Tasks.Task<SaveItemNoteResponse> SaveItemNoteAsync(SaveItemNoteRequest request) {
            return base.Channel.SaveItemNoteAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentNotesResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocumentNotes(GetDocumentNotesRequest request) {
            return base.Channel.GetDocumentNotes(request);
        }
        
        public ResponseNote[] GetDocumentNotes(ref LoginData loginData, string documentId) {
            GetDocumentNotesRequest inValue = new GetDocumentNotesRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            GetDocumentNotesResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocumentNotes(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocumentNotesResult;
        }
        
        public System.Threading.Tasks.Task<GetDocumentNotesResponse> GetDocumentNotesAsync(GetDocumentNotesRequest request) {
            return base.Channel.GetDocumentNotesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemNotesResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetItemNotes(GetItemNotesRequest request) {
            return base.Channel.GetItemNotes(request);
        }
        
        public ResponseNote[] GetItemNotes(ref LoginData loginData, string itemId) {
            GetItemNotesRequest inValue = new GetItemNotesRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            GetItemNotesResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetItemNotes(inValue);
            loginData = retVal.loginData;
            return retVal.GetItemNotesResult;
        }
        
        public System.Threading.Tasks.Task<GetItemNotesResponse> GetItemNotesAsync(GetItemNotesRequest request) {
            return base.Channel.GetItemNotesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteDocumentNoteResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteDocumentNote(DeleteDocumentNoteRequest request) {
            return base.Channel.DeleteDocumentNote(request);
        }
        
        public bool DeleteDocumentNote(ref LoginData loginData, string documentId, string noteId) {
            DeleteDocumentNoteRequest inValue = new DeleteDocumentNoteRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.noteId = noteId;
            DeleteDocumentNoteResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteDocumentNote(inValue);
            loginData = retVal.loginData;
            return retVal.DeleteDocumentNoteResult;
        }
        
        public System.Threading.Tasks.Task<DeleteDocumentNoteResponse> DeleteDocumentNoteAsync(DeleteDocumentNoteRequest request) {
            return base.Channel.DeleteDocumentNoteAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteItemNoteResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteItemNote(DeleteItemNoteRequest request) {
            return base.Channel.DeleteItemNote(request);
        }
        
        public bool DeleteItemNote(ref LoginData loginData, string itemId, string noteId) {
            DeleteItemNoteRequest inValue = new DeleteItemNoteRequest();
            inValue.loginData = loginData;
            inValue.itemId = itemId;
            inValue.noteId = noteId;
            DeleteItemNoteResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteItemNote(inValue);
            loginData = retVal.loginData;
            return retVal.DeleteItemNoteResult;
        }
        
        public System.Threading.Tasks.Task<DeleteItemNoteResponse> DeleteItemNoteAsync(DeleteItemNoteRequest request) {
            return base.Channel.DeleteItemNoteAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccountingTableResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetAccountingTable(GetAccountingTableRequest request) {
            return base.Channel.GetAccountingTable(request);
        }
        
        public ResponseAccountingTable GetAccountingTable(ref LoginData loginData, string documentId, bool withFields) {
            GetAccountingTableRequest inValue = new GetAccountingTableRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.withFields = withFields;
            GetAccountingTableResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetAccountingTable(inValue);
            loginData = retVal.loginData;
            return retVal.GetAccountingTableResult;
        }
        
        public System.Threading.Tasks.Task<GetAccountingTableResponse> GetAccountingTableAsync(GetAccountingTableRequest request) {
            return base.Channel.GetAccountingTableAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveAccountingTableResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveAccountingTable(SaveAccountingTableRequest request) {
            return base.Channel.SaveAccountingTable(request);
        }
        
        public ResponseAccountingTable SaveAccountingTable(ref LoginData loginData, RequestAccountingTable accountingTable) {
            SaveAccountingTableRequest inValue = new SaveAccountingTableRequest();
            inValue.loginData = loginData;
            inValue.accountingTable = accountingTable;
            SaveAccountingTableResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveAccountingTable(inValue);
            loginData = retVal.loginData;
            return retVal.SaveAccountingTableResult;
        }
        
        public System.Threading.Tasks.Task<SaveAccountingTableResponse> SaveAccountingTableAsync(SaveAccountingTableRequest request) {
            return base.Channel.SaveAccountingTableAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccountingDocClassesResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetAccountingDocClasses(GetAccountingDocClassesRequest request) {
            return base.Channel.GetAccountingDocClasses(request);
        }
        
        public ResponseAccountingDocClass[] GetAccountingDocClasses(ref LoginData loginData) {
            GetAccountingDocClassesRequest inValue = new GetAccountingDocClassesRequest();
            inValue.loginData = loginData;
            GetAccountingDocClassesResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetAccountingDocClasses(inValue);
            loginData = retVal.loginData;
            return retVal.GetAccountingDocClassesResult;
        }
        
        public System.Threading.Tasks.Task<GetAccountingDocClassesResponse> GetAccountingDocClassesAsync(GetAccountingDocClassesRequest request) {
            return base.Channel.GetAccountingDocClassesAsync(request);
        }
        
        public System.IO.Stream GetItemDataStream(string sessionID, string itemID, ItemDownloadType itemDownloadType) {
            return base.Channel.GetItemDataStream(sessionID, itemID, itemDownloadType);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> GetItemDataStreamAsync(string sessionID, string itemID, ItemDownloadType itemDownloadType) {
            return base.Channel.GetItemDataStreamAsync(sessionID, itemID, itemDownloadType);
        }
        
        public ResponseItem AddItemDataStream(string sessionID, string documentId, RequestStreamItem item) {
            return base.Channel.AddItemDataStream(sessionID, documentId, item);
        }
        
        public System.Threading.Tasks.Task<ResponseItem> AddItemDataStreamAsync(string sessionID, string documentId, RequestStreamItem item) {
            return base.Channel.AddItemDataStreamAsync(sessionID, documentId, item);
        }
        
        public FeatureInfoItem[] GetFeatureInfo() {
            return base.Channel.GetFeatureInfo();
        }
        
        public System.Threading.Tasks.Task<FeatureInfoItem[]> GetFeatureInfoAsync() {
            return base.Channel.GetFeatureInfoAsync();
        }
        
        public ResponseItem UploadItemData(System.IO.Stream stream) {
            return base.Channel.UploadItemData(stream);
        }
        
        public System.Threading.Tasks.Task<ResponseItem> UploadItemDataAsync(System.IO.Stream stream) {
            return base.Channel.UploadItemDataAsync(stream);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteMailResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.DeleteMail(DeleteMailRequest request) {
            return base.Channel.DeleteMail(request);
        }
        
        public bool DeleteMail(ref LoginData loginData, string mailId, MailOrigin mailOrigin) {
            DeleteMailRequest inValue = new DeleteMailRequest();
            inValue.loginData = loginData;
            inValue.mailId = mailId;
            inValue.mailOrigin = mailOrigin;
            DeleteMailResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).DeleteMail(inValue);
            loginData = retVal.loginData;
            return retVal.DeleteMailResult;
        }
        
        public System.Threading.Tasks.Task<DeleteMailResponse> DeleteMailAsync(DeleteMailRequest request) {
            return base.Channel.DeleteMailAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFavoritesUserFolderResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserFavoritesUserFolder(GetUserFavoritesUserFolderRequest request) {
            return base.Channel.GetUserFavoritesUserFolder(request);
        }
        
        public ResponseUserFavoriteUserFolder[] GetUserFavoritesUserFolder(ref LoginData loginData, bool smallUserFolder) {
            GetUserFavoritesUserFolderRequest inValue = new GetUserFavoritesUserFolderRequest();
            inValue.loginData = loginData;
            inValue.smallUserFolder = smallUserFolder;
            GetUserFavoritesUserFolderResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserFavoritesUserFolder(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserFavoritesUserFolderResult;
        }
        
        public System.Threading.Tasks.Task<GetUserFavoritesUserFolderResponse> GetUserFavoritesUserFolderAsync(GetUserFavoritesUserFolderRequest request) {
            return base.Channel.GetUserFavoritesUserFolderAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IsCurrentUserAdminResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.IsCurrentUserAdmin(IsCurrentUserAdminRequest request) {
            return base.Channel.IsCurrentUserAdmin(request);
        }
        
        public bool IsCurrentUserAdmin(ref LoginData loginData) {
            IsCurrentUserAdminRequest inValue = new IsCurrentUserAdminRequest();
            inValue.loginData = loginData;
            IsCurrentUserAdminResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).IsCurrentUserAdmin(inValue);
            loginData = retVal.loginData;
            return retVal.IsCurrentUserAdminResult;
        }
        
        public System.Threading.Tasks.Task<IsCurrentUserAdminResponse> IsCurrentUserAdminAsync(IsCurrentUserAdminRequest request) {
            return base.Channel.IsCurrentUserAdminAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocClassFieldsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetDocClassFields(GetDocClassFieldsRequest request) {
            return base.Channel.GetDocClassFields(request);
        }
        
        public ResponseField[] GetDocClassFields(ref LoginData loginData, string docClassId, bool withFieldProperties, RequestField[] filterFields, FieldGroup[] filterFieldGroups) {
            GetDocClassFieldsRequest inValue = new GetDocClassFieldsRequest();
            inValue.loginData = loginData;
            inValue.docClassId = docClassId;
            inValue.withFieldProperties = withFieldProperties;
            inValue.filterFields = filterFields;
            inValue.filterFieldGroups = filterFieldGroups;
            GetDocClassFieldsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetDocClassFields(inValue);
            loginData = retVal.loginData;
            return retVal.GetDocClassFieldsResult;
        }
        
        public System.Threading.Tasks.Task<GetDocClassFieldsResponse> GetDocClassFieldsAsync(GetDocClassFieldsRequest request) {
            return base.Channel.GetDocClassFieldsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateDocumentFieldsResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.UpdateDocumentFields(UpdateDocumentFieldsRequest request) {
            return base.Channel.UpdateDocumentFields(request);
        }
        
        public void UpdateDocumentFields(ref LoginData loginData, string documentId, RequestField[] requestFields) {
            UpdateDocumentFieldsRequest inValue = new UpdateDocumentFieldsRequest();
            inValue.loginData = loginData;
            inValue.documentId = documentId;
            inValue.requestFields = requestFields;
            UpdateDocumentFieldsResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).UpdateDocumentFields(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<UpdateDocumentFieldsResponse> UpdateDocumentFieldsAsync(UpdateDocumentFieldsRequest request) {
            return base.Channel.UpdateDocumentFieldsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddDocumentLinksResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.AddDocumentLinks(AddDocumentLinksRequest request) {
            return base.Channel.AddDocumentLinks(request);
        }
        
        public bool AddDocumentLinks(ref LoginData loginData, string documentIdSource, string[] documentIdDestination, bool bidirectional) {
            AddDocumentLinksRequest inValue = new AddDocumentLinksRequest();
            inValue.loginData = loginData;
            inValue.documentIdSource = documentIdSource;
            inValue.documentIdDestination = documentIdDestination;
            inValue.bidirectional = bidirectional;
            AddDocumentLinksResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).AddDocumentLinks(inValue);
            loginData = retVal.loginData;
            return retVal.AddDocumentLinksResult;
        }
        
        public System.Threading.Tasks.Task<AddDocumentLinksResponse> AddDocumentLinksAsync(AddDocumentLinksRequest request) {
            return base.Channel.AddDocumentLinksAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserDocClassPermissionResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUserDocClassPermission(GetUserDocClassPermissionRequest request) {
            return base.Channel.GetUserDocClassPermission(request);
        }
        
        public UserPermissionResponse GetUserDocClassPermission(ref LoginData loginData, string docClassId, string userName) {
            GetUserDocClassPermissionRequest inValue = new GetUserDocClassPermissionRequest();
            inValue.loginData = loginData;
            inValue.docClassId = docClassId;
            inValue.userName = userName;
            GetUserDocClassPermissionResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUserDocClassPermission(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserDocClassPermissionResult;
        }
        
        public System.Threading.Tasks.Task<GetUserDocClassPermissionResponse> GetUserDocClassPermissionAsync(GetUserDocClassPermissionRequest request) {
            return base.Channel.GetUserDocClassPermissionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveDocumentPermissionResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveDocumentPermission(SaveDocumentPermissionRequest request) {
            return base.Channel.SaveDocumentPermission(request);
        }
        
        public bool SaveDocumentPermission(ref LoginData loginData, BasePermissionRequest permission, string documentID, string entityID, PermissionEntityType entityType) {
            SaveDocumentPermissionRequest inValue = new SaveDocumentPermissionRequest();
            inValue.loginData = loginData;
            inValue.permission = permission;
            inValue.documentID = documentID;
            inValue.entityID = entityID;
            inValue.entityType = entityType;
            SaveDocumentPermissionResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveDocumentPermission(inValue);
            loginData = retVal.loginData;
            return retVal.SaveDocumentPermissionResult;
        }
        
        public System.Threading.Tasks.Task<SaveDocumentPermissionResponse> SaveDocumentPermissionAsync(SaveDocumentPermissionRequest request) {
            return base.Channel.SaveDocumentPermissionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveDocClassPermissionResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveDocClassPermission(SaveDocClassPermissionRequest request) {
            return base.Channel.SaveDocClassPermission(request);
        }
        
        public bool SaveDocClassPermission(ref LoginData loginData, DocClassPermissionRequest permission, string documentClassID, string entityID, PermissionEntityType entityType) {
            SaveDocClassPermissionRequest inValue = new SaveDocClassPermissionRequest();
            inValue.loginData = loginData;
            inValue.permission = permission;
            inValue.documentClassID = documentClassID;
            inValue.entityID = entityID;
            inValue.entityType = entityType;
            SaveDocClassPermissionResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveDocClassPermission(inValue);
            loginData = retVal.loginData;
            return retVal.SaveDocClassPermissionResult;
        }
        
        public System.Threading.Tasks.Task<SaveDocClassPermissionResponse> SaveDocClassPermissionAsync(SaveDocClassPermissionRequest request) {
            return base.Channel.SaveDocClassPermissionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveUserFolderPermissionResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SaveUserFolderPermission(SaveUserFolderPermissionRequest request) {
            return base.Channel.SaveUserFolderPermission(request);
        }
        
        public bool SaveUserFolderPermission(ref LoginData loginData, UserFolderPermissionRequest permission, string userFolderID, string entityID, PermissionEntityType entityType) {
            SaveUserFolderPermissionRequest inValue = new SaveUserFolderPermissionRequest();
            inValue.loginData = loginData;
            inValue.permission = permission;
            inValue.userFolderID = userFolderID;
            inValue.entityID = entityID;
            inValue.entityType = entityType;
            SaveUserFolderPermissionResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SaveUserFolderPermission(inValue);
            loginData = retVal.loginData;
            return retVal.SaveUserFolderPermissionResult;
        }
        
        public System.Threading.Tasks.Task<SaveUserFolderPermissionResponse> SaveUserFolderPermissionAsync(SaveUserFolderPermissionRequest request) {
            return base.Channel.SaveUserFolderPermissionAsync(request);
        }
        
        public string[] GetLoginConfigurations() {
            return base.Channel.GetLoginConfigurations();
        }
        
        public System.Threading.Tasks.Task<string[]> GetLoginConfigurationsAsync() {
            return base.Channel.GetLoginConfigurationsAsync();
        }
        
        public ResponseViewerMailMessage GetModelOfMsgOrEml(string fileName) {
            return base.Channel.GetModelOfMsgOrEml(fileName);
        }
        
        public System.Threading.Tasks.Task<ResponseViewerMailMessage> GetModelOfMsgOrEmlAsync(string fileName) {
            return base.Channel.GetModelOfMsgOrEmlAsync(fileName);
        }
        
        public System.IO.Stream GetAttachmentOfEmlOrMsg(int mode, string fileName, int index) {
            return base.Channel.GetAttachmentOfEmlOrMsg(mode, fileName, index);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> GetAttachmentOfEmlOrMsgAsync(int mode, string fileName, int index) {
            return base.Channel.GetAttachmentOfEmlOrMsgAsync(mode, fileName, index);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUsersResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUsers(GetUsersRequest request) {
            return base.Channel.GetUsers(request);
        }
        
        public ResponseUser[] GetUsers(ref LoginData loginData, bool loadWorkgroups) {
            GetUsersRequest inValue = new GetUsersRequest();
            inValue.loginData = loginData;
            inValue.loadWorkgroups = loadWorkgroups;
            GetUsersResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUsers(inValue);
            loginData = retVal.loginData;
            return retVal.GetUsersResult;
        }
        
        public System.Threading.Tasks.Task<GetUsersResponse> GetUsersAsync(GetUsersRequest request) {
            return base.Channel.GetUsersAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.GetUser(GetUserRequest request) {
            return base.Channel.GetUser(request);
        }
        
        public ResponseUser GetUser(ref LoginData loginData, string userId, string loginName) {
            GetUserRequest inValue = new GetUserRequest();
            inValue.loginData = loginData;
            inValue.userId = userId;
            inValue.loginName = loginName;
            GetUserResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).GetUser(inValue);
            loginData = retVal.loginData;
            return retVal.GetUserResult;
        }
        
        public System.Threading.Tasks.Task<GetUserResponse> GetUserAsync(GetUserRequest request) {
            return base.Channel.GetUserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetUserExpiredResponse draderex.DMS.Torvinor.Lanletro.IScanviewWebservice.SetUserExpired(SetUserExpiredRequest request) {
            return base.Channel.SetUserExpired(request);
        }
        
        public void SetUserExpired(ref LoginData loginData, string userId, string loginName) {
            SetUserExpiredRequest inValue = new SetUserExpiredRequest();
            inValue.loginData = loginData;
            inValue.userId = userId;
            inValue.loginName = loginName;
            SetUserExpiredResponse retVal = ((draderex.DMS.Torvinor.Lanletro.IScanviewWebservice)(this)).SetUserExpired(inValue);
            loginData = retVal.loginData;
        }
        
        public System.Threading.Tasks.Task<SetUserExpiredResponse> SetUserExpiredAsync(SetUserExpiredRequest request) {
            return base.Channel.SetUserExpiredAsync(request);
        }
    }
    #pragma warning restore 1591
}
