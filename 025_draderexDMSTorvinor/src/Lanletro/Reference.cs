namespace draderex.DMS.Torvinor.Lanletro {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserFolderPermissionRequest", Namespace="http://www.lanletro.com/scanview")]
    public class UserFolderPermissionRequest : BasePermissionRequest {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool VisibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InsertField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PrintOnServerField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Visible {
            get {
                return this.VisibleField;
            }
            set {
                if ((this.VisibleField.Equals(value) != true)) {
                    this.VisibleField = value;
                    this.RaisePropertyChanged("Visible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool Insert {
            get {
                return this.InsertField;
            }
            set {
                if ((this.InsertField.Equals(value) != true)) {
                    this.InsertField = value;
                    this.RaisePropertyChanged("Insert");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool PrintOnServer {
            get {
                return this.PrintOnServerField;
            }
            set {
                if ((this.PrintOnServerField.Equals(value) != true)) {
                    this.PrintOnServerField = value;
                    this.RaisePropertyChanged("PrintOnServer");
                }
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseViewerMailMessage", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseViewerMailMessage : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SubjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LABELTOField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReceipientField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageBodyTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MailAttachmentModel[] AttachmentListField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Date {
            get {
                return this.DateField;
            }
            set {
                if ((object.ReferenceEquals(this.DateField, value) != true)) {
                    this.DateField = value;
                    this.RaisePropertyChanged("Date");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string From {
            get {
                return this.FromField;
            }
            set {
                if ((object.ReferenceEquals(this.FromField, value) != true)) {
                    this.FromField = value;
                    this.RaisePropertyChanged("From");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject {
            get {
                return this.SubjectField;
            }
            set {
                if ((object.ReferenceEquals(this.SubjectField, value) != true)) {
                    this.SubjectField = value;
                    this.RaisePropertyChanged("Subject");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string LABELTO {
            get {
                return this.LABELTOField;
            }
            set {
                if ((object.ReferenceEquals(this.LABELTOField, value) != true)) {
                    this.LABELTOField = value;
                    this.RaisePropertyChanged("LABELTO");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string Receipient {
            get {
                return this.ReceipientField;
            }
            set {
                if ((object.ReferenceEquals(this.ReceipientField, value) != true)) {
                    this.ReceipientField = value;
                    this.RaisePropertyChanged("Receipient");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string MessageBodyText {
            get {
                return this.MessageBodyTextField;
            }
            set {
                if ((object.ReferenceEquals(this.MessageBodyTextField, value) != true)) {
                    this.MessageBodyTextField = value;
                    this.RaisePropertyChanged("MessageBodyText");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public MailAttachmentModel[] AttachmentList {
            get {
                return this.AttachmentListField;
            }
            set {
                if ((object.ReferenceEquals(this.AttachmentListField, value) != true)) {
                    this.AttachmentListField = value;
                    this.RaisePropertyChanged("AttachmentList");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MailAttachmentModel", Namespace="http://schemas.datacontract.org/2004/07/Lanletro.Scanview.WCF")]
    public class MailAttachmentModel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FileIconUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FileUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileIconUrl {
            get {
                return this.FileIconUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.FileIconUrlField, value) != true)) {
                    this.FileIconUrlField = value;
                    this.RaisePropertyChanged("FileIconUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileUrl {
            get {
                return this.FileUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.FileUrlField, value) != true)) {
                    this.FileUrlField = value;
                    this.RaisePropertyChanged("FileUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteDocumentLink", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteDocumentLinkRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentIdSource;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string documentIdDestination;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool bidirectional;
        
        public DeleteDocumentLinkRequest() {
        }
        
        public DeleteDocumentLinkRequest(LoginData loginData, string documentIdSource, string documentIdDestination, bool bidirectional) {
            this.loginData = loginData;
            this.documentIdSource = documentIdSource;
            this.documentIdDestination = documentIdDestination;
            this.bidirectional = bidirectional;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteDocumentLinkResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteDocumentLinkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool DeleteDocumentLinkResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public DeleteDocumentLinkResponse() {
        }
        
        public DeleteDocumentLinkResponse(bool DeleteDocumentLinkResult, LoginData loginData) {
            this.DeleteDocumentLinkResult = DeleteDocumentLinkResult;
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetWorkflowState", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SetWorkflowStateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool isInWorkflow;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public string lockId;
        
        public SetWorkflowStateRequest() {
        }
        
        public SetWorkflowStateRequest(LoginData loginData, string documentID, bool isInWorkflow, string lockId) {
            this.loginData = loginData;
            this.documentID = documentID;
            this.isInWorkflow = isInWorkflow;
            this.lockId = lockId;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetWorkflowStateResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SetWorkflowStateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool SetWorkflowStateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SetWorkflowStateResponse() {
        }
        
        public SetWorkflowStateResponse(bool SetWorkflowStateResult, LoginData loginData) {
            this.SetWorkflowStateResult = SetWorkflowStateResult;
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetWorkflowState", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetWorkflowStateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentID;
        
        public GetWorkflowStateRequest() {
        }
        
        public GetWorkflowStateRequest(LoginData loginData, string documentID) {
            this.loginData = loginData;
            this.documentID = documentID;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetWorkflowStateResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetWorkflowStateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool GetWorkflowStateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetWorkflowStateResponse() {
        }
        
        public GetWorkflowStateResponse(bool GetWorkflowStateResult, LoginData loginData) {
            this.GetWorkflowStateResult = GetWorkflowStateResult;
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentPermissions", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentPermissionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool includeUser;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool includeDivision;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public bool includeWorkgroup;
        
        public GetDocumentPermissionsRequest() {
        }
        
        public GetDocumentPermissionsRequest(LoginData loginData, string documentId, bool includeUser, bool includeDivision, bool includeWorkgroup) {
            this.loginData = loginData;
            this.documentId = documentId;
            this.includeUser = includeUser;
            this.includeDivision = includeDivision;
            this.includeWorkgroup = includeWorkgroup;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentPermissionsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetDocumentPermissionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public BasePermissionResponse[] GetDocumentPermissionsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public GetDocumentPermissionsResponse() {
        }
        
        public GetDocumentPermissionsResponse(BasePermissionResponse[] GetDocumentPermissionsResult, LoginData loginData) {
            this.GetDocumentPermissionsResult = GetDocumentPermissionsResult;
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveWorkgroup", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveWorkgroupRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public RequestWorkgroup workgroup;
        
        public SaveWorkgroupRequest() {
        }
        
        public SaveWorkgroupRequest(LoginData loginData, RequestWorkgroup workgroup) {
            this.loginData = loginData;
            this.workgroup = workgroup;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveWorkgroupResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveWorkgroupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public ResponseWorkgroup SaveWorkgroupResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public SaveWorkgroupResponse() {
        }
        
        public SaveWorkgroupResponse(ResponseWorkgroup SaveWorkgroupResult, LoginData loginData) {
            this.SaveWorkgroupResult = SaveWorkgroupResult;
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AfterDocumentSaveComplete", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AfterDocumentSaveCompleteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string documentId;
        
        public AfterDocumentSaveCompleteRequest() {
        }
        
        public AfterDocumentSaveCompleteRequest(LoginData loginData, string documentId) {
            this.loginData = loginData;
            this.documentId = documentId;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AfterDocumentSaveCompleteResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AfterDocumentSaveCompleteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        public AfterDocumentSaveCompleteResponse() {
        }
        
        public AfterDocumentSaveCompleteResponse(LoginData loginData) {
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddUserToWorkgroup", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddUserToWorkgroupRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string userID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string loginName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public System.Nullable<int> workgroupID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public string workgroupName;
        
        public AddUserToWorkgroupRequest() {
        }
        
        public AddUserToWorkgroupRequest(LoginData loginData, string userID, string loginName, System.Nullable<int> workgroupID, string workgroupName) {
            this.loginData = loginData;
            this.userID = userID;
            this.loginName = loginName;
            this.workgroupID = workgroupID;
            this.workgroupName = workgroupName;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddUserToWorkgroupResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class AddUserToWorkgroupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        public AddUserToWorkgroupResponse() {
        }
        
        public AddUserToWorkgroupResponse(LoginData loginData) {
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveUserFromWorkgroup", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class RemoveUserFromWorkgroupRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string userID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string loginName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public System.Nullable<int> workgroupID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public string workgroupName;
        
        public RemoveUserFromWorkgroupRequest() {
        }
        
        public RemoveUserFromWorkgroupRequest(LoginData loginData, string userID, string loginName, System.Nullable<int> workgroupID, string workgroupName) {
            this.loginData = loginData;
            this.userID = userID;
            this.loginName = loginName;
            this.workgroupID = workgroupID;
            this.workgroupName = workgroupName;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveUserFromWorkgroupResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class RemoveUserFromWorkgroupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        public RemoveUserFromWorkgroupResponse() {
        }
        
        public RemoveUserFromWorkgroupResponse(LoginData loginData) {
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteWorkgroup", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteWorkgroupRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public System.Nullable<int> workgroupID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string workgroupName;
        
        public DeleteWorkgroupRequest() {
        }
        
        public DeleteWorkgroupRequest(LoginData loginData, System.Nullable<int> workgroupID, string workgroupName) {
            this.loginData = loginData;
            this.workgroupID = workgroupID;
            this.workgroupName = workgroupName;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteWorkgroupResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteWorkgroupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public bool DeleteWorkgroupResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public DeleteWorkgroupResponse() {
        }
        
        public DeleteWorkgroupResponse(bool DeleteWorkgroupResult, LoginData loginData) {
            this.DeleteWorkgroupResult = DeleteWorkgroupResult;
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveUserFromAllWorkgroups", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class RemoveUserFromAllWorkgroupsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string userID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public string loginName;
        
        public RemoveUserFromAllWorkgroupsRequest() {
        }
        
        public RemoveUserFromAllWorkgroupsRequest(LoginData loginData, string userID, string loginName) {
            this.loginData = loginData;
            this.userID = userID;
            this.loginName = loginName;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveUserFromAllWorkgroupsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class RemoveUserFromAllWorkgroupsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        public RemoveUserFromAllWorkgroupsResponse() {
        }
        
        public RemoveUserFromAllWorkgroupsResponse(LoginData loginData) {
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadFileToTemp", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DownloadFileToTempRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string itemId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public bool usePreview;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public bool withItemDetails;
        
        public DownloadFileToTempRequest() {
        }
        
        public DownloadFileToTempRequest(LoginData loginData, string itemId, bool usePreview, bool withItemDetails) {
            this.loginData = loginData;
            this.itemId = itemId;
            this.usePreview = usePreview;
            this.withItemDetails = withItemDetails;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadFileToTempResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DownloadFileToTempResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public FileModel DownloadFileToTempResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public LoginData loginData;
        
        public DownloadFileToTempResponse() {
        }
        
        public DownloadFileToTempResponse(FileModel DownloadFileToTempResult, LoginData loginData) {
            this.DownloadFileToTempResult = DownloadFileToTempResult;
            this.loginData = loginData;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnnotationsXML", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetAnnotationsXMLRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public LoginData loginData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=1)]
        public string itemId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=2)]
        public AnnSizeConverter converter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=3)]
        public int startPage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=4)]
        public bool seperateAnnotations;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=5)]
        public bool loadPictureData;
        
        public GetAnnotationsXMLRequest() {
        }
        
        public GetAnnotationsXMLRequest(LoginData loginData, string itemId, AnnSizeConverter converter, int startPage, bool seperateAnnotations, bool loadPictureData) {
            this.loginData = loginData;
            this.itemId = itemId;
            this.converter = converter;
            this.startPage = startPage;
            this.seperateAnnotations = seperateAnnotations;
            this.loadPictureData = loadPictureData;
        }
    }
}
