namespace draderex.DMS.Torvinor.Lanletro {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.lanletro.com/scanview", ConfigurationName="Lanletro.IScanviewWebservice")]
    public interface IScanviewWebservice {
        
        // CODEGEN: Generating message contract since member DeleteDocumentLink is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentLink", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentLinkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentLinkServerFaultExcept" +
            "ionFault", Name="ServerFaultException")]
        DeleteDocumentLinkResponse DeleteDocumentLink(DeleteDocumentLinkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentLink", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentLinkResponse")]
        System.Threading.Tasks.Task<DeleteDocumentLinkResponse> DeleteDocumentLinkAsync(DeleteDocumentLinkRequest request);
        
        // CODEGEN: Generating message contract since member SetWorkflowState is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SetWorkflowState", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SetWorkflowStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SetWorkflowStateServerFaultException" +
            "Fault", Name="ServerFaultException")]
        SetWorkflowStateResponse SetWorkflowState(SetWorkflowStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SetWorkflowState", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SetWorkflowStateResponse")]
        System.Threading.Tasks.Task<SetWorkflowStateResponse> SetWorkflowStateAsync(SetWorkflowStateRequest request);
        
        // CODEGEN: Generating message contract since member GetWorkflowState is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetWorkflowState", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetWorkflowStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetWorkflowStateServerFaultExcept" +
            "ionFault", Name="ServerFaultException")]
        GetWorkflowStateResponse GetWorkflowState(GetWorkflowStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetWorkflowState", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetWorkflowStateResponse")]
        System.Threading.Tasks.Task<GetWorkflowStateResponse> GetWorkflowStateAsync(GetWorkflowStateRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentPermissions is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentPermissions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentPermissionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentPermissionsServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        GetDocumentPermissionsResponse GetDocumentPermissions(GetDocumentPermissionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentPermissions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentPermissionsResponse")]
        System.Threading.Tasks.Task<GetDocumentPermissionsResponse> GetDocumentPermissionsAsync(GetDocumentPermissionsRequest request);
        
        // CODEGEN: Generating message contract since member SaveWorkgroup is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveWorkgroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveWorkgroupServerFaultExce" +
            "ptionFault", Name="ServerFaultException")]
        SaveWorkgroupResponse SaveWorkgroup(SaveWorkgroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveWorkgroupResponse")]
        System.Threading.Tasks.Task<SaveWorkgroupResponse> SaveWorkgroupAsync(SaveWorkgroupRequest request);
        
        // CODEGEN: Generating message contract since member AfterDocumentSaveComplete is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AfterDocumentSaveComplete", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AfterDocumentSaveCompleteRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/AfterDocumentSaveCompleteServe" +
            "rFaultExceptionFault", Name="ServerFaultException")]
        AfterDocumentSaveCompleteResponse AfterDocumentSaveComplete(AfterDocumentSaveCompleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AfterDocumentSaveComplete", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AfterDocumentSaveCompleteRespo" +
            "nse")]
        System.Threading.Tasks.Task<AfterDocumentSaveCompleteResponse> AfterDocumentSaveCompleteAsync(AfterDocumentSaveCompleteRequest request);
        
        // CODEGEN: Generating message contract since member AddUserToWorkgroup is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddUserToWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddUserToWorkgroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddUserToWorkgroupServerFaultE" +
            "xceptionFault", Name="ServerFaultException")]
        AddUserToWorkgroupResponse AddUserToWorkgroup(AddUserToWorkgroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddUserToWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddUserToWorkgroupResponse")]
        System.Threading.Tasks.Task<AddUserToWorkgroupResponse> AddUserToWorkgroupAsync(AddUserToWorkgroupRequest request);
        
        // CODEGEN: Generating message contract since member RemoveUserFromWorkgroup is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromWorkgroupRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromWorkgroupServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        RemoveUserFromWorkgroupResponse RemoveUserFromWorkgroup(RemoveUserFromWorkgroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromWorkgroupRespons" +
            "e")]
        System.Threading.Tasks.Task<RemoveUserFromWorkgroupResponse> RemoveUserFromWorkgroupAsync(RemoveUserFromWorkgroupRequest request);
        
        // CODEGEN: Generating message contract since member DeleteWorkgroup is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteWorkgroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteWorkgroupServerFaultExce" +
            "ptionFault", Name="ServerFaultException")]
        DeleteWorkgroupResponse DeleteWorkgroup(DeleteWorkgroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteWorkgroup", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteWorkgroupResponse")]
        System.Threading.Tasks.Task<DeleteWorkgroupResponse> DeleteWorkgroupAsync(DeleteWorkgroupRequest request);
        
        // CODEGEN: Generating message contract since member RemoveUserFromAllWorkgroups is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromAllWorkgroups", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromAllWorkgroupsR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromAllWorkgroupsS" +
            "erverFaultExceptionFault", Name="ServerFaultException")]
        RemoveUserFromAllWorkgroupsResponse RemoveUserFromAllWorkgroups(RemoveUserFromAllWorkgroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromAllWorkgroups", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveUserFromAllWorkgroupsR" +
            "esponse")]
        System.Threading.Tasks.Task<RemoveUserFromAllWorkgroupsResponse> RemoveUserFromAllWorkgroupsAsync(RemoveUserFromAllWorkgroupsRequest request);
        
        // CODEGEN: Generating message contract since member DownloadFileToTemp is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DownloadFileToTemp", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DownloadFileToTempResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/DownloadFileToTempServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        DownloadFileToTempResponse DownloadFileToTemp(DownloadFileToTempRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DownloadFileToTemp", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DownloadFileToTempResponse")]
        System.Threading.Tasks.Task<DownloadFileToTempResponse> DownloadFileToTempAsync(DownloadFileToTempRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFileFromTemp", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFileFromTempResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFileFromTempServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        System.IO.Stream GetFileFromTemp(string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFileFromTemp", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFileFromTempResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetFileFromTempAsync(string fileName);
        
        // CODEGEN: Generating message contract since member GetAnnotationsXML is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationsXML", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationsXMLResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationsXMLServerFault" +
            "ExceptionFault", Name="ServerFaultException")]
        GetAnnotationsXMLResponse GetAnnotationsXML(GetAnnotationsXMLRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationsXML", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationsXMLResponse")]
        System.Threading.Tasks.Task<GetAnnotationsXMLResponse> GetAnnotationsXMLAsync(GetAnnotationsXMLRequest request);
        
        // CODEGEN: Generating message contract since member GetViewerSettings is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetViewerSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetViewerSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetViewerSettingsServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        GetViewerSettingsResponse GetViewerSettings(GetViewerSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetViewerSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetViewerSettingsResponse")]
        System.Threading.Tasks.Task<GetViewerSettingsResponse> GetViewerSettingsAsync(GetViewerSettingsRequest request);
        
        // CODEGEN: Generating message contract since member SaveViewerSettings is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveViewerSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveViewerSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveViewerSettingsServerFau" +
            "ltExceptionFault", Name="ServerFaultException")]
        SaveViewerSettingsResponse SaveViewerSettings(SaveViewerSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveViewerSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveViewerSettingsResponse")]
        System.Threading.Tasks.Task<SaveViewerSettingsResponse> SaveViewerSettingsAsync(SaveViewerSettingsRequest request);
        
        // CODEGEN: Generating message contract since member SaveAnnotationSettings is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationSettingsServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        SaveAnnotationSettingsResponse SaveAnnotationSettings(SaveAnnotationSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationSettingsResponse")]
        System.Threading.Tasks.Task<SaveAnnotationSettingsResponse> SaveAnnotationSettingsAsync(SaveAnnotationSettingsRequest request);
        
        // CODEGEN: Generating message contract since member GetAnnotationSettings is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationSettingsServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        GetAnnotationSettingsResponse GetAnnotationSettings(GetAnnotationSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationSettings", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAnnotationSettingsResponse")]
        System.Threading.Tasks.Task<GetAnnotationSettingsResponse> GetAnnotationSettingsAsync(GetAnnotationSettingsRequest request);
        
        // CODEGEN: Generating message contract since member SaveAnnotations is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationsServerFau" +
            "ltExceptionFault", Name="ServerFaultException")]
        SaveAnnotationsResponse SaveAnnotations(SaveAnnotationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAnnotationsResponse")]
        System.Threading.Tasks.Task<SaveAnnotationsResponse> SaveAnnotationsAsync(SaveAnnotationsRequest request);
        
        // CODEGEN: Generating message contract since member DeleteUser is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteUser", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteUserServerFaultExc" +
            "eptionFault", Name="ServerFaultException")]
        DeleteUserResponse DeleteUser(DeleteUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteUser", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteUserResponse")]
        System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(DeleteUserRequest request);
        
        // CODEGEN: Generating message contract since member SavePlainAnnotations is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SavePlainAnnotations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SavePlainAnnotationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SavePlainAnnotationsServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        SavePlainAnnotationsResponse SavePlainAnnotations(SavePlainAnnotationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SavePlainAnnotations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SavePlainAnnotationsResponse")]
        System.Threading.Tasks.Task<SavePlainAnnotationsResponse> SavePlainAnnotationsAsync(SavePlainAnnotationsRequest request);
        
        // CODEGEN: Generating message contract since member GetPlainAnnotations is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetPlainAnnotations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetPlainAnnotationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetPlainAnnotationsServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        GetPlainAnnotationsResponse GetPlainAnnotations(GetPlainAnnotationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetPlainAnnotations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetPlainAnnotationsResponse")]
        System.Threading.Tasks.Task<GetPlainAnnotationsResponse> GetPlainAnnotationsAsync(GetPlainAnnotationsRequest request);
        
        // CODEGEN: Generating message contract since member Login is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Login", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/LoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/LoginServerFaultException" +
            "Fault", Name="ServerFaultException")]
        LoginResponse Login(LoginRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Login", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/LoginResponse")]
        System.Threading.Tasks.Task<LoginResponse> LoginAsync(LoginRequest request);
        
        // CODEGEN: Generating message contract since member Logout is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Logout", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/LogoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/LogoutServerFaultExceptionF" +
            "ault", Name="ServerFaultException")]
        LogoutResponse Logout(LogoutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Logout", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/LogoutResponse")]
        System.Threading.Tasks.Task<LogoutResponse> LogoutAsync(LogoutRequest request);
        
        // CODEGEN: Generating message contract since member CustomCall is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/CustomCall", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/CustomCallResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/CustomCallServerFaultExce" +
            "ptionFault", Name="ServerFaultException")]
        CustomCallResponse CustomCall(CustomCallRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/CustomCall", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/CustomCallResponse")]
        System.Threading.Tasks.Task<CustomCallResponse> CustomCallAsync(CustomCallRequest request);
        
        // CODEGEN: Generating message contract since member PingSession is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/PingSession", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/PingSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/PingSessionServerFaultE" +
            "xceptionFault", Name="ServerFaultException")]
        PingSessionResponse PingSession(PingSessionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/PingSession", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/PingSessionResponse")]
        System.Threading.Tasks.Task<PingSessionResponse> PingSessionAsync(PingSessionRequest request);
        
        // CODEGEN: Generating message contract since member GetDocument is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentServerFault" +
            "ExceptionFault", Name="ServerFaultException")]
        GetDocumentResponse GetDocument(GetDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentResponse")]
        System.Threading.Tasks.Task<GetDocumentResponse> GetDocumentAsync(GetDocumentRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentWithDownloadType is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentWithDownloadTypeRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentWithDownloadType" +
            "ServerFaultExceptionFault", Name="ServerFaultException")]
        GetDocumentWithDownloadTypeResponse GetDocumentWithDownloadType(GetDocumentWithDownloadTypeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentWithDownloadTypeRes" +
            "ponse")]
        System.Threading.Tasks.Task<GetDocumentWithDownloadTypeResponse> GetDocumentWithDownloadTypeAsync(GetDocumentWithDownloadTypeRequest request);
        
        // CODEGEN: Generating message contract since member DeleteDocument is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentServerFau" +
            "ltExceptionFault", Name="ServerFaultException")]
        DeleteDocumentResponse DeleteDocument(DeleteDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentResponse")]
        System.Threading.Tasks.Task<DeleteDocumentResponse> DeleteDocumentAsync(DeleteDocumentRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentLinkList is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentLinkList", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentLinkListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentLinkListServe" +
            "rFaultExceptionFault", Name="ServerFaultException")]
        GetDocumentLinkListResponse GetDocumentLinkList(GetDocumentLinkListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentLinkList", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentLinkListResponse")]
        System.Threading.Tasks.Task<GetDocumentLinkListResponse> GetDocumentLinkListAsync(GetDocumentLinkListRequest request);
        
        // CODEGEN: Generating message contract since member AddDocumentLink is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLink", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinkServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        AddDocumentLinkResponse AddDocumentLink(AddDocumentLinkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLink", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinkResponse")]
        System.Threading.Tasks.Task<AddDocumentLinkResponse> AddDocumentLinkAsync(AddDocumentLinkRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentVersionsWithDownloadtype is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsWithDownloadtyp" +
            "e", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsWithDownloa" +
            "dtypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsWithDow" +
            "nloadtypeServerFaultExceptionFault", Name="ServerFaultException")]
        GetDocumentVersionsWithDownloadtypeResponse GetDocumentVersionsWithDownloadtype(GetDocumentVersionsWithDownloadtypeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsWithDownloadtyp" +
            "e", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsWithDownloa" +
            "dtypeResponse")]
        System.Threading.Tasks.Task<GetDocumentVersionsWithDownloadtypeResponse> GetDocumentVersionsWithDownloadtypeAsync(GetDocumentVersionsWithDownloadtypeRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentVersions is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        GetDocumentVersionsResponse GetDocumentVersions(GetDocumentVersionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentVersionsResponse")]
        System.Threading.Tasks.Task<GetDocumentVersionsResponse> GetDocumentVersionsAsync(GetDocumentVersionsRequest request);
        
        // CODEGEN: Generating message contract since member GetFieldProperties is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldProperties", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        GetFieldPropertiesResponse GetFieldProperties(GetFieldPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldProperties", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesResponse")]
        System.Threading.Tasks.Task<GetFieldPropertiesResponse> GetFieldPropertiesAsync(GetFieldPropertiesRequest request);
        
        // CODEGEN: Generating message contract since member GetFieldPropertiesWithData is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesWithData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesWithDataRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesWithData" +
            "ServerFaultExceptionFault", Name="ServerFaultException")]
        GetFieldPropertiesWithDataResponse GetFieldPropertiesWithData(GetFieldPropertiesWithDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesWithData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFieldPropertiesWithDataRes" +
            "ponse")]
        System.Threading.Tasks.Task<GetFieldPropertiesWithDataResponse> GetFieldPropertiesWithDataAsync(GetFieldPropertiesWithDataRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentCheckoutInfo is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentCheckoutInfo", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentCheckoutInfoResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentCheckoutInfoSer" +
            "verFaultExceptionFault", Name="ServerFaultException")]
        GetDocumentCheckoutInfoResponse GetDocumentCheckoutInfo(GetDocumentCheckoutInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentCheckoutInfo", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentCheckoutInfoResp" +
            "onse")]
        System.Threading.Tasks.Task<GetDocumentCheckoutInfoResponse> GetDocumentCheckoutInfoAsync(GetDocumentCheckoutInfoRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentResultingPermission is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentResultingPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentResultingPermissio" +
            "nResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentResultingPermi" +
            "ssionServerFaultExceptionFault", Name="ServerFaultException")]
        GetDocumentResultingPermissionResponse GetDocumentResultingPermission(GetDocumentResultingPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentResultingPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentResultingPermissio" +
            "nResponse")]
        System.Threading.Tasks.Task<GetDocumentResultingPermissionResponse> GetDocumentResultingPermissionAsync(GetDocumentResultingPermissionRequest request);
        
        // CODEGEN: Generating message contract since member RemoveDocumentPermissions is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveDocumentPermissions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveDocumentPermissionsRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveDocumentPermission" +
            "sServerFaultExceptionFault", Name="ServerFaultException")]
        RemoveDocumentPermissionsResponse RemoveDocumentPermissions(RemoveDocumentPermissionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveDocumentPermissions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/RemoveDocumentPermissionsRespon" +
            "se")]
        System.Threading.Tasks.Task<RemoveDocumentPermissionsResponse> RemoveDocumentPermissionsAsync(RemoveDocumentPermissionsRequest request);
        
        // CODEGEN: Generating message contract since member GetItemList is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemList", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        GetItemListResponse GetItemList(GetItemListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemList", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListResponse")]
        System.Threading.Tasks.Task<GetItemListResponse> GetItemListAsync(GetItemListRequest request);
        
        // CODEGEN: Generating message contract since member GetItemListWithDownloadType is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListWithDownloadTypeRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListWithDownloadTy" +
            "peServerFaultExceptionFault", Name="ServerFaultException")]
        GetItemListWithDownloadTypeResponse GetItemListWithDownloadType(GetItemListWithDownloadTypeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemListWithDownloadTypeRespo" +
            "nse")]
        System.Threading.Tasks.Task<GetItemListWithDownloadTypeResponse> GetItemListWithDownloadTypeAsync(GetItemListWithDownloadTypeRequest request);
        
        // CODEGEN: Generating message contract since member CheckOutItem is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/CheckOutItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/CheckOutItemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/CheckOutItemServerFault" +
            "ExceptionFault", Name="ServerFaultException")]
        CheckOutItemResponse CheckOutItem(CheckOutItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/CheckOutItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/CheckOutItemResponse")]
        System.Threading.Tasks.Task<CheckOutItemResponse> CheckOutItemAsync(CheckOutItemRequest request);
        
        // CODEGEN: Generating message contract since member CheckInItem is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/CheckInItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/CheckInItemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/CheckInItemServerFault" +
            "ExceptionFault", Name="ServerFaultException")]
        CheckInItemResponse CheckInItem(CheckInItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/CheckInItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/CheckInItemResponse")]
        System.Threading.Tasks.Task<CheckInItemResponse> CheckInItemAsync(CheckInItemRequest request);
        
        // CODEGEN: Generating message contract since member AddItem is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemServerFaultExcep" +
            "tionFault", Name="ServerFaultException")]
        AddItemResponse AddItem(AddItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemResponse")]
        System.Threading.Tasks.Task<AddItemResponse> AddItemAsync(AddItemRequest request);
        
        // CODEGEN: Generating message contract since member AddItemToDocument is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemToDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemToDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemToDocumentServ" +
            "erFaultExceptionFault", Name="ServerFaultException")]
        AddItemToDocumentResponse AddItemToDocument(AddItemToDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemToDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemToDocumentResponse")]
        System.Threading.Tasks.Task<AddItemToDocumentResponse> AddItemToDocumentAsync(AddItemToDocumentRequest request);
        
        // CODEGEN: Generating message contract since member GetItemData is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        GetItemDataResponse GetItemData(GetItemDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataResponse")]
        System.Threading.Tasks.Task<GetItemDataResponse> GetItemDataAsync(GetItemDataRequest request);
        
        // CODEGEN: Generating message contract since member GetItemDataWithDownloadType is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataWithDownloadTypeRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataWithDownloadTy" +
            "peServerFaultExceptionFault", Name="ServerFaultException")]
        GetItemDataWithDownloadTypeResponse GetItemDataWithDownloadType(GetItemDataWithDownloadTypeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataWithDownloadTypeRespo" +
            "nse")]
        System.Threading.Tasks.Task<GetItemDataWithDownloadTypeResponse> GetItemDataWithDownloadTypeAsync(GetItemDataWithDownloadTypeRequest request);
        
        // CODEGEN: Generating message contract since member GetItemThumbnailData is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemThumbnailData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemThumbnailDataRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemThumbnailDataServe" +
            "rFaultExceptionFault", Name="ServerFaultException")]
        GetItemThumbnailDataResponse GetItemThumbnailData(GetItemThumbnailDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemThumbnailData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemThumbnailDataRespons" +
            "e")]
        System.Threading.Tasks.Task<GetItemThumbnailDataResponse> GetItemThumbnailDataAsync(GetItemThumbnailDataRequest request);
        
        // CODEGEN: Generating message contract since member ProvideItemData is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/ProvideItemData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/ProvideItemDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/ProvideItemDataServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        ProvideItemDataResponse ProvideItemData(ProvideItemDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/ProvideItemData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/ProvideItemDataResponse")]
        System.Threading.Tasks.Task<ProvideItemDataResponse> ProvideItemDataAsync(ProvideItemDataRequest request);
        
        // CODEGEN: Generating message contract since member GetItem is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemServerFaultEx" +
            "ceptionFault", Name="ServerFaultException")]
        GetItemResponse GetItem(GetItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemResponse")]
        System.Threading.Tasks.Task<GetItemResponse> GetItemAsync(GetItemRequest request);
        
        // CODEGEN: Generating message contract since member GetItemWithDownloadType is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemWithDownloadTypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemWithDownloadTypeS" +
            "erverFaultExceptionFault", Name="ServerFaultException")]
        GetItemWithDownloadTypeResponse GetItemWithDownloadType(GetItemWithDownloadTypeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemWithDownloadType", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemWithDownloadTypeResponse")]
        System.Threading.Tasks.Task<GetItemWithDownloadTypeResponse> GetItemWithDownloadTypeAsync(GetItemWithDownloadTypeRequest request);
        
        // CODEGEN: Generating message contract since member GetItemVersions is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemVersions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemVersionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemVersionsServe" +
            "rFaultExceptionFault", Name="ServerFaultException")]
        GetItemVersionsResponse GetItemVersions(GetItemVersionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemVersions", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemVersionsResponse")]
        System.Threading.Tasks.Task<GetItemVersionsResponse> GetItemVersionsAsync(GetItemVersionsRequest request);
        
        // CODEGEN: Generating message contract since member GetUserFolderDocuments is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocuments", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsSer" +
            "verFaultExceptionFault", Name="ServerFaultException")]
        GetUserFolderDocumentsResponse GetUserFolderDocuments(GetUserFolderDocumentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocuments", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsRespons" +
            "e")]
        System.Threading.Tasks.Task<GetUserFolderDocumentsResponse> GetUserFolderDocumentsAsync(GetUserFolderDocumentsRequest request);
        
        // CODEGEN: Generating message contract since member GetUserFolderDocumentsByPage is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsByPage", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsByPag" +
            "eResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsBy" +
            "PageServerFaultExceptionFault", Name="ServerFaultException")]
        GetUserFolderDocumentsByPageResponse GetUserFolderDocumentsByPage(GetUserFolderDocumentsByPageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsByPage", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderDocumentsByPag" +
            "eResponse")]
        System.Threading.Tasks.Task<GetUserFolderDocumentsByPageResponse> GetUserFolderDocumentsByPageAsync(GetUserFolderDocumentsByPageRequest request);
        
        // CODEGEN: Generating message contract since member GetUserFolderNextDocuments is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderNextDocuments", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderNextDocuments" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderNextDocumen" +
            "tsServerFaultExceptionFault", Name="ServerFaultException")]
        GetUserFolderNextDocumentsResponse GetUserFolderNextDocuments(GetUserFolderNextDocumentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderNextDocuments", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderNextDocuments" +
            "Response")]
        System.Threading.Tasks.Task<GetUserFolderNextDocumentsResponse> GetUserFolderNextDocumentsAsync(GetUserFolderNextDocumentsRequest request);
        
        // CODEGEN: Generating message contract since member DeleteItem is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItemServerFaultExc" +
            "eptionFault", Name="ServerFaultException")]
        DeleteItemResponse DeleteItem(DeleteItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItem", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItemResponse")]
        System.Threading.Tasks.Task<DeleteItemResponse> DeleteItemAsync(DeleteItemRequest request);
        
        // CODEGEN: Generating message contract since member GetDocClasses is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClasses", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassesServerFau" +
            "ltExceptionFault", Name="ServerFaultException")]
        GetDocClassesResponse GetDocClasses(GetDocClassesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClasses", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassesResponse")]
        System.Threading.Tasks.Task<GetDocClassesResponse> GetDocClassesAsync(GetDocClassesRequest request);
        
        // CODEGEN: Generating message contract since member GetChildDocClasses is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildDocClasses", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildDocClassesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildDocClassesSer" +
            "verFaultExceptionFault", Name="ServerFaultException")]
        GetChildDocClassesResponse GetChildDocClasses(GetChildDocClassesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildDocClasses", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildDocClassesResponse")]
        System.Threading.Tasks.Task<GetChildDocClassesResponse> GetChildDocClassesAsync(GetChildDocClassesRequest request);
        
        // CODEGEN: Generating message contract since member GetDocClass is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClass", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        GetDocClassResponse GetDocClass(GetDocClassRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClass", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassResponse")]
        System.Threading.Tasks.Task<GetDocClassResponse> GetDocClassAsync(GetDocClassRequest request);
        
        // CODEGEN: Generating message contract since member GetDocClassWithFieldProperties is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassWithFieldPropert" +
            "ies", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassWithFieldPropertie" +
            "sResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassWithFieldPropert" +
            "iesServerFaultExceptionFault", Name="ServerFaultException")]
        GetDocClassWithFieldPropertiesResponse GetDocClassWithFieldProperties(GetDocClassWithFieldPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassWithFieldPropert" +
            "ies", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassWithFieldPropertie" +
            "sResponse")]
        System.Threading.Tasks.Task<GetDocClassWithFieldPropertiesResponse> GetDocClassWithFieldPropertiesAsync(GetDocClassWithFieldPropertiesRequest request);
        
        // CODEGEN: Generating message contract since member GetUserFolders is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolders", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        GetUserFoldersResponse GetUserFolders(GetUserFoldersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolders", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersResponse")]
        System.Threading.Tasks.Task<GetUserFoldersResponse> GetUserFoldersAsync(GetUserFoldersRequest request);
        
        // CODEGEN: Generating message contract since member GetChildUserFolders is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildUserFolders", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildUserFoldersRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildUserFolders" +
            "ServerFaultExceptionFault", Name="ServerFaultException")]
        GetChildUserFoldersResponse GetChildUserFolders(GetChildUserFoldersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildUserFolders", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetChildUserFoldersRespo" +
            "nse")]
        System.Threading.Tasks.Task<GetChildUserFoldersResponse> GetChildUserFoldersAsync(GetChildUserFoldersRequest request);
        
        // CODEGEN: Generating message contract since member GetUserFolder is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        GetUserFolderResponse GetUserFolder(GetUserFolderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFolderResponse")]
        System.Threading.Tasks.Task<GetUserFolderResponse> GetUserFolderAsync(GetUserFolderRequest request);
        
        // CODEGEN: Generating message contract since member GetUserFoldersBySearchKey is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersBySearchKey", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersBySearchKeyRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersBySearchK" +
            "eyServerFaultExceptionFault", Name="ServerFaultException")]
        GetUserFoldersBySearchKeyResponse GetUserFoldersBySearchKey(GetUserFoldersBySearchKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersBySearchKey", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFoldersBySearchKeyRe" +
            "sponse")]
        System.Threading.Tasks.Task<GetUserFoldersBySearchKeyResponse> GetUserFoldersBySearchKeyAsync(GetUserFoldersBySearchKeyRequest request);
        
        // CODEGEN: Generating message contract since member SaveDocument is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentServerFau" +
            "ltExceptionFault", Name="ServerFaultException")]
        SaveDocumentResponse SaveDocument(SaveDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocument", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentResponse")]
        System.Threading.Tasks.Task<SaveDocumentResponse> SaveDocumentAsync(SaveDocumentRequest request);
        
        // CODEGEN: Generating message contract since member Search is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Search", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SearchResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SearchServerFaultExce" +
            "ptionFault", Name="ServerFaultException")]
        SearchResponse Search(SearchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Search", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SearchResponse")]
        System.Threading.Tasks.Task<SearchResponse> SearchAsync(SearchRequest request);
        
        // CODEGEN: Generating message contract since member FastSearch is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearch", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchServerFa" +
            "ultExceptionFault", Name="ServerFaultException")]
        FastSearchResponse FastSearch(FastSearchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearch", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchResponse")]
        System.Threading.Tasks.Task<FastSearchResponse> FastSearchAsync(FastSearchRequest request);
        
        // CODEGEN: Generating message contract since member SearchNext is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SearchNext", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SearchNextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SearchNextServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        SearchNextResponse SearchNext(SearchNextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SearchNext", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SearchNextResponse")]
        System.Threading.Tasks.Task<SearchNextResponse> SearchNextAsync(SearchNextRequest request);
        
        // CODEGEN: Generating message contract since member FastSearchNext is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchNext", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchNextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchNextServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        FastSearchNextResponse FastSearchNext(FastSearchNextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchNext", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/FastSearchNextResponse")]
        System.Threading.Tasks.Task<FastSearchNextResponse> FastSearchNextAsync(FastSearchNextRequest request);
        
        // CODEGEN: Generating message contract since member QuickSearch is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/QuickSearch", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/QuickSearchResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/QuickSearchServerFaul" +
            "tExceptionFault", Name="ServerFaultException")]
        QuickSearchResponse QuickSearch(QuickSearchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/QuickSearch", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/QuickSearchResponse")]
        System.Threading.Tasks.Task<QuickSearchResponse> QuickSearchAsync(QuickSearchRequest request);
        
        // CODEGEN: Generating message contract since member SaveUser is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUser", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserServerFaultExc" +
            "eptionFault", Name="ServerFaultException")]
        SaveUserResponse SaveUser(SaveUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUser", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserResponse")]
        System.Threading.Tasks.Task<SaveUserResponse> SaveUserAsync(SaveUserRequest request);
        
        // CODEGEN: Generating message contract since member SaveUserFolder is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderServerFa" +
            "ultExceptionFault", Name="ServerFaultException")]
        SaveUserFolderResponse SaveUserFolder(SaveUserFolderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderResponse")]
        System.Threading.Tasks.Task<SaveUserFolderResponse> SaveUserFolderAsync(SaveUserFolderRequest request);
        
        // CODEGEN: Generating message contract since member GetInboxMails is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetInboxMails", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetInboxMailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetInboxMailsServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        GetInboxMailsResponse GetInboxMails(GetInboxMailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetInboxMails", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetInboxMailsResponse")]
        System.Threading.Tasks.Task<GetInboxMailsResponse> GetInboxMailsAsync(GetInboxMailsRequest request);
        
        // CODEGEN: Generating message contract since member GetOutboxMails is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetOutboxMails", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetOutboxMailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetOutboxMailsServe" +
            "rFaultExceptionFault", Name="ServerFaultException")]
        GetOutboxMailsResponse GetOutboxMails(GetOutboxMailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetOutboxMails", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetOutboxMailsResponse")]
        System.Threading.Tasks.Task<GetOutboxMailsResponse> GetOutboxMailsAsync(GetOutboxMailsRequest request);
        
        // CODEGEN: Generating message contract since member GetReminder is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetReminder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetReminderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetReminderServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        GetReminderResponse GetReminder(GetReminderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetReminder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetReminderResponse")]
        System.Threading.Tasks.Task<GetReminderResponse> GetReminderAsync(GetReminderRequest request);
        
        // CODEGEN: Generating message contract since member GetMail is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetMail", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailServerFaultE" +
            "xceptionFault", Name="ServerFaultException")]
        GetMailResponse GetMail(GetMailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetMail", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailResponse")]
        System.Threading.Tasks.Task<GetMailResponse> GetMailAsync(GetMailRequest request);
        
        // CODEGEN: Generating message contract since member GetMailDocuments is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailDocuments", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailDocumentsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailDocumentsServ" +
            "erFaultExceptionFault", Name="ServerFaultException")]
        GetMailDocumentsResponse GetMailDocuments(GetMailDocumentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailDocuments", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetMailDocumentsResponse")]
        System.Threading.Tasks.Task<GetMailDocumentsResponse> GetMailDocumentsAsync(GetMailDocumentsRequest request);
        
        // CODEGEN: Generating message contract since member ContinueWorkflow is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/ContinueWorkflow", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/ContinueWorkflowResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/ContinueWorkflowServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        ContinueWorkflowResponse ContinueWorkflow(ContinueWorkflowRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/ContinueWorkflow", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/ContinueWorkflowResponse")]
        System.Threading.Tasks.Task<ContinueWorkflowResponse> ContinueWorkflowAsync(ContinueWorkflowRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Version", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/VersionResponse")]
        string Version();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/Version", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/VersionResponse")]
        System.Threading.Tasks.Task<string> VersionAsync();
        
        // CODEGEN: Generating message contract since member SaveDocumentNote is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentNoteResponse")]
        SaveDocumentNoteResponse SaveDocumentNote(SaveDocumentNoteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentNoteResponse")]
        System.Threading.Tasks.Task<SaveDocumentNoteResponse> SaveDocumentNoteAsync(SaveDocumentNoteRequest request);
        
        // CODEGEN: Generating message contract since member SaveItemNote is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveItemNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveItemNoteResponse")]
        SaveItemNoteResponse SaveItemNote(SaveItemNoteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveItemNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveItemNoteResponse")]
        System.Threading.Tasks.Task<SaveItemNoteResponse> SaveItemNoteAsync(SaveItemNoteRequest request);
        
        // CODEGEN: Generating message contract since member GetDocumentNotes is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentNotes", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentNotesResponse")]
        GetDocumentNotesResponse GetDocumentNotes(GetDocumentNotesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentNotes", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocumentNotesResponse")]
        System.Threading.Tasks.Task<GetDocumentNotesResponse> GetDocumentNotesAsync(GetDocumentNotesRequest request);
        
        // CODEGEN: Generating message contract since member GetItemNotes is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemNotes", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemNotesResponse")]
        GetItemNotesResponse GetItemNotes(GetItemNotesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemNotes", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemNotesResponse")]
        System.Threading.Tasks.Task<GetItemNotesResponse> GetItemNotesAsync(GetItemNotesRequest request);
        
        // CODEGEN: Generating message contract since member DeleteDocumentNote is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentNoteResponse")]
        DeleteDocumentNoteResponse DeleteDocumentNote(DeleteDocumentNoteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteDocumentNoteResponse")]
        System.Threading.Tasks.Task<DeleteDocumentNoteResponse> DeleteDocumentNoteAsync(DeleteDocumentNoteRequest request);
        
        // CODEGEN: Generating message contract since member DeleteItemNote is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItemNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItemNoteResponse")]
        DeleteItemNoteResponse DeleteItemNote(DeleteItemNoteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItemNote", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteItemNoteResponse")]
        System.Threading.Tasks.Task<DeleteItemNoteResponse> DeleteItemNoteAsync(DeleteItemNoteRequest request);
        
        // CODEGEN: Generating message contract since member GetAccountingTable is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingTable", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingTableResponse")]
        GetAccountingTableResponse GetAccountingTable(GetAccountingTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingTable", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingTableResponse")]
        System.Threading.Tasks.Task<GetAccountingTableResponse> GetAccountingTableAsync(GetAccountingTableRequest request);
        
        // CODEGEN: Generating message contract since member SaveAccountingTable is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAccountingTable", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAccountingTableResponse")]
        SaveAccountingTableResponse SaveAccountingTable(SaveAccountingTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAccountingTable", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveAccountingTableResponse")]
        System.Threading.Tasks.Task<SaveAccountingTableResponse> SaveAccountingTableAsync(SaveAccountingTableRequest request);
        
        // CODEGEN: Generating message contract since member GetAccountingDocClasses is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingDocClasses", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingDocClassesRespons" +
            "e")]
        GetAccountingDocClassesResponse GetAccountingDocClasses(GetAccountingDocClassesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingDocClasses", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAccountingDocClassesRespons" +
            "e")]
        System.Threading.Tasks.Task<GetAccountingDocClassesResponse> GetAccountingDocClassesAsync(GetAccountingDocClassesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataStream", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataStreamResponse")]
        System.IO.Stream GetItemDataStream(string sessionID, string itemID, draderex.DMS.Torvinor.Lanletro.ItemDownloadType itemDownloadType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataStream", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetItemDataStreamResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetItemDataStreamAsync(string sessionID, string itemID, draderex.DMS.Torvinor.Lanletro.ItemDownloadType itemDownloadType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemDataStream", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemDataStreamResponse")]
        draderex.DMS.Torvinor.Lanletro.ResponseItem AddItemDataStream(string sessionID, string documentId, draderex.DMS.Torvinor.Lanletro.RequestStreamItem item);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemDataStream", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddItemDataStreamResponse")]
        System.Threading.Tasks.Task<draderex.DMS.Torvinor.Lanletro.ResponseItem> AddItemDataStreamAsync(string sessionID, string documentId, draderex.DMS.Torvinor.Lanletro.RequestStreamItem item);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFeatureInfo", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFeatureInfoResponse")]
        draderex.DMS.Torvinor.Lanletro.FeatureInfoItem[] GetFeatureInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetFeatureInfo", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetFeatureInfoResponse")]
        System.Threading.Tasks.Task<draderex.DMS.Torvinor.Lanletro.FeatureInfoItem[]> GetFeatureInfoAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/UploadItemData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/UploadItemDataResponse")]
        draderex.DMS.Torvinor.Lanletro.ResponseItem UploadItemData(System.IO.Stream stream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/UploadItemData", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/UploadItemDataResponse")]
        System.Threading.Tasks.Task<draderex.DMS.Torvinor.Lanletro.ResponseItem> UploadItemDataAsync(System.IO.Stream stream);
        
        // CODEGEN: Generating message contract since member DeleteMail is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteMail", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteMailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteMailServerFaultE" +
            "xceptionFault", Name="ServerFaultException")]
        DeleteMailResponse DeleteMail(DeleteMailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteMail", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/DeleteMailResponse")]
        System.Threading.Tasks.Task<DeleteMailResponse> DeleteMailAsync(DeleteMailRequest request);
        
        // CODEGEN: Generating message contract since member GetUserFavoritesUserFolder is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFavoritesUserFolder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFavoritesUserFolderRespo" +
            "nse")]
        GetUserFavoritesUserFolderResponse GetUserFavoritesUserFolder(GetUserFavoritesUserFolderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFavoritesUserFolder", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserFavoritesUserFolderRespo" +
            "nse")]
        System.Threading.Tasks.Task<GetUserFavoritesUserFolderResponse> GetUserFavoritesUserFolderAsync(GetUserFavoritesUserFolderRequest request);
        
        // CODEGEN: Generating message contract since member IsCurrentUserAdmin is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/IsCurrentUserAdmin", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/IsCurrentUserAdminResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/IsCurrentUserAdminServerF" +
            "aultExceptionFault", Name="ServerFaultException")]
        IsCurrentUserAdminResponse IsCurrentUserAdmin(IsCurrentUserAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/IsCurrentUserAdmin", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/IsCurrentUserAdminResponse")]
        System.Threading.Tasks.Task<IsCurrentUserAdminResponse> IsCurrentUserAdminAsync(IsCurrentUserAdminRequest request);
        
        // CODEGEN: Generating message contract since member GetDocClassFields is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassFields", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassFieldsServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        GetDocClassFieldsResponse GetDocClassFields(GetDocClassFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassFields", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetDocClassFieldsResponse")]
        System.Threading.Tasks.Task<GetDocClassFieldsResponse> GetDocClassFieldsAsync(GetDocClassFieldsRequest request);
        
        // CODEGEN: Generating message contract since member UpdateDocumentFields is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/UpdateDocumentFields", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/UpdateDocumentFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/UpdateDocumentFieldsSer" +
            "verFaultExceptionFault", Name="ServerFaultException")]
        UpdateDocumentFieldsResponse UpdateDocumentFields(UpdateDocumentFieldsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/UpdateDocumentFields", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/UpdateDocumentFieldsResponse")]
        System.Threading.Tasks.Task<UpdateDocumentFieldsResponse> UpdateDocumentFieldsAsync(UpdateDocumentFieldsRequest request);
        
        // CODEGEN: Generating message contract since member AddDocumentLinks is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinks", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinksResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinksSer" +
            "verFaultExceptionFault", Name="ServerFaultException")]
        AddDocumentLinksResponse AddDocumentLinks(AddDocumentLinksRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinks", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/AddDocumentLinksResponse")]
        System.Threading.Tasks.Task<AddDocumentLinksResponse> AddDocumentLinksAsync(AddDocumentLinksRequest request);
        
        // CODEGEN: Generating message contract since member GetUserDocClassPermission is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserDocClassPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserDocClassPermissionResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserDocClassPermission" +
            "ServerFaultExceptionFault", Name="ServerFaultException")]
        GetUserDocClassPermissionResponse GetUserDocClassPermission(GetUserDocClassPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserDocClassPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserDocClassPermissionResp" +
            "onse")]
        System.Threading.Tasks.Task<GetUserDocClassPermissionResponse> GetUserDocClassPermissionAsync(GetUserDocClassPermissionRequest request);
        
        // CODEGEN: Generating message contract since member SaveDocumentPermission is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentPermissionS" +
            "erverFaultExceptionFault", Name="ServerFaultException")]
        SaveDocumentPermissionResponse SaveDocumentPermission(SaveDocumentPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocumentPermissionResponse")]
        System.Threading.Tasks.Task<SaveDocumentPermissionResponse> SaveDocumentPermissionAsync(SaveDocumentPermissionRequest request);
        
        // CODEGEN: Generating message contract since member SaveDocClassPermission is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocClassPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocClassPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocClassPermissionSe" +
            "rverFaultExceptionFault", Name="ServerFaultException")]
        SaveDocClassPermissionResponse SaveDocClassPermission(SaveDocClassPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocClassPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveDocClassPermissionResponse")]
        System.Threading.Tasks.Task<SaveDocClassPermissionResponse> SaveDocClassPermissionAsync(SaveDocClassPermissionRequest request);
        
        // CODEGEN: Generating message contract since member SaveUserFolderPermission is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderPermissionResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderPermission" +
            "ServerFaultExceptionFault", Name="ServerFaultException")]
        SaveUserFolderPermissionResponse SaveUserFolderPermission(SaveUserFolderPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderPermission", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SaveUserFolderPermissionResponse" +
            "")]
        System.Threading.Tasks.Task<SaveUserFolderPermissionResponse> SaveUserFolderPermissionAsync(SaveUserFolderPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetLoginConfigurations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetLoginConfigurationsRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetLoginConfigurationsSe" +
            "rverFaultExceptionFault", Name="ServerFaultException")]
        string[] GetLoginConfigurations();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetLoginConfigurations", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetLoginConfigurationsRespon" +
            "se")]
        System.Threading.Tasks.Task<string[]> GetLoginConfigurationsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetModelOfMsgOrEml", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetModelOfMsgOrEmlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetModelOfMsgOrEmlServe" +
            "rFaultExceptionFault", Name="ServerFaultException")]
        draderex.DMS.Torvinor.Lanletro.ResponseViewerMailMessage GetModelOfMsgOrEml(string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetModelOfMsgOrEml", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetModelOfMsgOrEmlResponse")]
        System.Threading.Tasks.Task<draderex.DMS.Torvinor.Lanletro.ResponseViewerMailMessage> GetModelOfMsgOrEmlAsync(string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAttachmentOfEmlOrMsg", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAttachmentOfEmlOrMsgResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAttachmentOfEmlOrMsgS" +
            "erverFaultExceptionFault", Name="ServerFaultException")]
        System.IO.Stream GetAttachmentOfEmlOrMsg(int mode, string fileName, int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetAttachmentOfEmlOrMsg", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetAttachmentOfEmlOrMsgResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetAttachmentOfEmlOrMsgAsync(int mode, string fileName, int index);
        
        // CODEGEN: Generating message contract since member GetUsers is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUsers", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUsersServerFaultEx" +
            "ceptionFault", Name="ServerFaultException")]
        GetUsersResponse GetUsers(GetUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUsers", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUsersResponse")]
        System.Threading.Tasks.Task<GetUsersResponse> GetUsersAsync(GetUsersRequest request);
        
        // CODEGEN: Generating message contract since member GetUser is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUser", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserServerFaultE" +
            "xceptionFault", Name="ServerFaultException")]
        GetUserResponse GetUser(GetUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/GetUser", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/GetUserResponse")]
        System.Threading.Tasks.Task<GetUserResponse> GetUserAsync(GetUserRequest request);
        
        // CODEGEN: Generating message contract since member SetUserExpired is not RPC compatible.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SetUserExpired", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SetUserExpiredResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(draderex.DMS.Torvinor.Lanletro.ServerFaultException), Action="http://www.lanletro.com/scanview/IScanviewWebservice/SetUserExpiredServer" +
            "FaultExceptionFault", Name="ServerFaultException")]
        SetUserExpiredResponse SetUserExpired(SetUserExpiredRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lanletro.com/scanview/IScanviewWebservice/SetUserExpired", ReplyAction="http://www.lanletro.com/scanview/IScanviewWebservice/SetUserExpiredResponse")]
        System.Threading.Tasks.Task<SetUserExpiredResponse> SetUserExpiredAsync(SetUserExpiredRequest request);
    }
}
