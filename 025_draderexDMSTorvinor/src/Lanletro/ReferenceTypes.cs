// The generated service-reference types that the rest of the reference uses but no file held:
// message contracts, data contracts, the fault and enums, with the members the callers use.
namespace draderex.DMS.Torvinor.Lanletro {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Login", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class LoginRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public LoginRequest() {
        }
        
        public LoginRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Logout", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class LogoutRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public LogoutRequest() {
        }
        
        public LogoutRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PingSession", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class PingSessionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public PingSessionRequest() {
        }
        
        public PingSessionRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetViewerSettings", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetViewerSettingsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetViewerSettingsRequest() {
        }
        
        public GetViewerSettingsRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnnotationSettings", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class GetAnnotationSettingsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public GetAnnotationSettingsRequest() {
        }
        
        public GetAnnotationSettingsRequest(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveViewerSettingsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveViewerSettingsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public SaveViewerSettingsResponse() {
        }
        
        public SaveViewerSettingsResponse(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveAnnotationsResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class SaveAnnotationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public SaveAnnotationsResponse() {
        }
        
        public SaveAnnotationsResponse(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteUserResponse", WrapperNamespace="http://www.lanletro.com/scanview", IsWrapped=true)]
    public class DeleteUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lanletro.com/scanview", Order=0)]
        public draderex.DMS.Torvinor.Lanletro.LoginData loginData;
        
        public DeleteUserResponse() {
        }
        
        public DeleteUserResponse(draderex.DMS.Torvinor.Lanletro.LoginData loginData) {
            this.loginData = loginData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoginData", Namespace="http://www.lanletro.com/scanview")]
    public class LoginData {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Username { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoLogin { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SessionID { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseItem", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseItem {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OriginalFileName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] ItemData { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseDocClass", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseDocClass {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DocClassType DocClassType { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestDocument", Namespace="http://www.lanletro.com/scanview")]
    public class RequestDocument {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DocClassID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RequestItem[] ItemList { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RequestField[] FieldList { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestItem", Namespace="http://www.lanletro.com/scanview")]
    public class RequestItem {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] ItemData { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OriginalFileName { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestField", Namespace="http://www.lanletro.com/scanview")]
    public class RequestField {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestSearchOperators", Namespace="http://www.lanletro.com/scanview")]
    public class RequestSearchOperators {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxResults { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InVersionSearch { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NoLikeSearch { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RecursiveDocClassSearch { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RecursiveUserFolderSearch { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SortByQual { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SortAscending { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OrSearch { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerFaultException", Namespace="http://www.lanletro.com/scanview")]
    public class ServerFaultException {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseField", Namespace="http://www.lanletro.com/scanview")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResponseDocumentField))]
    public class ResponseField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IDField;
        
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
        public string ID {
            get {
                return this.IDField;
            }
            set {
                if ((object.ReferenceEquals(this.IDField, value) != true)) {
                    this.IDField = value;
                    this.RaisePropertyChanged("ID");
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
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BasePermissionRequest", Namespace="http://www.lanletro.com/scanview")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UserFolderPermissionRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DocClassPermissionRequest))]
    public class BasePermissionRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DocClassPermissionRequest", Namespace="http://www.lanletro.com/scanview")]
    public class DocClassPermissionRequest : BasePermissionRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AnnSizeConverter", Namespace="http://www.lanletro.com/scanview")]
    public class AnnSizeConverter {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FeatureInfoItem", Namespace="http://www.lanletro.com/scanview")]
    public class FeatureInfoItem {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestAccountingTable", Namespace="http://www.lanletro.com/scanview")]
    public class RequestAccountingTable {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestFieldID", Namespace="http://www.lanletro.com/scanview")]
    public class RequestFieldID {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestNote", Namespace="http://www.lanletro.com/scanview")]
    public class RequestNote {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestStreamItem", Namespace="http://www.lanletro.com/scanview")]
    public class RequestStreamItem {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestUser", Namespace="http://www.lanletro.com/scanview")]
    public class RequestUser {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestUserFolder", Namespace="http://www.lanletro.com/scanview")]
    public class RequestUserFolder {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestWorkgroup", Namespace="http://www.lanletro.com/scanview")]
    public class RequestWorkgroup {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseAccountingDocClass", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseAccountingDocClass {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseAccountingTable", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseAccountingTable {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseDocumentLink", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseDocumentLink {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseFieldProperties", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseFieldProperties {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseMail", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseMail {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseNote", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseNote {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponsePermissions", Namespace="http://www.lanletro.com/scanview")]
    public class ResponsePermissions {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseUserDivision", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseUserDivision {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseUserFavoriteUserFolder", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseUserFavoriteUserFolder {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseUserFolder", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseUserFolder {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseUserWorkgroup", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseUserWorkgroup {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseWorkgroup", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseWorkgroup {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserPermissionResponse", Namespace="http://www.lanletro.com/scanview")]
    public class UserPermissionResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AnnotationDataType", Namespace="http://www.lanletro.com/scanview")]
    public enum AnnotationDataType {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CheckInOperation", Namespace="http://www.lanletro.com/scanview")]
    public enum CheckInOperation {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MailOrigin", Namespace="http://www.lanletro.com/scanview")]
    public enum MailOrigin {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PermissionEntityType", Namespace="http://www.lanletro.com/scanview")]
    public enum PermissionEntityType {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IndexActionType", Namespace="http://www.lanletro.com/scanview")]
    public enum IndexActionType {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ItemDownloadType", Namespace="http://www.lanletro.com/scanview")]
    public enum ItemDownloadType {
    }
}
