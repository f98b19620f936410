namespace draderex.DMS.Torvinor.Lanletro {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "BasePermissionResponse", Namespace = "http://www.lanletro.com/scanview")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DocClassPermissionResponse))]
    public class BasePermissionResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool addItemsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool changeFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool changeItemsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool changePermissionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool deleteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool displayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool searchField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseUser userField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseUserDivision userDivisionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseUserWorkgroup userWorkgroupField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AddItems {
            get {
                return this.addItemsField;
            }
            set {
                if ((this.addItemsField.Equals(value) != true)) {
                    this.addItemsField = value;
                    this.RaisePropertyChanged("AddItems");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ChangeFields {
            get {
                return this.changeFieldsField;
            }
            set {
                if ((this.changeFieldsField.Equals(value) != true)) {
                    this.changeFieldsField = value;
                    this.RaisePropertyChanged("ChangeFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ChangeItems {
            get {
                return this.changeItemsField;
            }
            set {
                if ((this.changeItemsField.Equals(value) != true)) {
                    this.changeItemsField = value;
                    this.RaisePropertyChanged("ChangeItems");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ChangePermissions {
            get {
                return this.changePermissionsField;
            }
            set {
                if ((this.changePermissionsField.Equals(value) != true)) {
                    this.changePermissionsField = value;
                    this.RaisePropertyChanged("ChangePermissions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Delete {
            get {
                return this.deleteField;
            }
            set {
                if ((this.deleteField.Equals(value) != true)) {
                    this.deleteField = value;
                    this.RaisePropertyChanged("Delete");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Display {
            get {
                return this.displayField;
            }
            set {
                if ((this.displayField.Equals(value) != true)) {
                    this.displayField = value;
                    this.RaisePropertyChanged("Display");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Search {
            get {
                return this.searchField;
            }
            set {
                if ((this.searchField.Equals(value) != true)) {
                    this.searchField = value;
                    this.RaisePropertyChanged("Search");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseUser User {
            get {
                return this.userField;
            }
            set {
                if ((object.ReferenceEquals(this.userField, value) != true)) {
                    this.userField = value;
                    this.RaisePropertyChanged("User");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseUserDivision UserDivision {
            get {
                return this.userDivisionField;
            }
            set {
                if ((object.ReferenceEquals(this.userDivisionField, value) != true)) {
                    this.userDivisionField = value;
                    this.RaisePropertyChanged("UserDivision");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseUserWorkgroup UserWorkgroup {
            get {
                return this.userWorkgroupField;
            }
            set {
                if ((object.ReferenceEquals(this.userWorkgroupField, value) != true)) {
                    this.userWorkgroupField = value;
                    this.RaisePropertyChanged("UserWorkgroup");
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResponseUser", Namespace = "http://www.lanletro.com/scanview")]
    [System.SerializableAttribute()]
    public class ResponseUser : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string iDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool activatedField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string passwordField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string eMailField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseUserDivision userDivisionField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string mediaIDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string loginNameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseWorkgroup[] workgroupsField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string phoneNumberField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string faxNumberField;

        [System.ComponentModel.BrowsableAttribute(false)]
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
                return this.iDField;
            }
            set {
                if ((object.ReferenceEquals(this.iDField, value) != true)) {
                    this.iDField = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool Activated {
            get {
                return this.activatedField;
            }
            set {
                if ((this.activatedField.Equals(value) != true)) {
                    this.activatedField = value;
                    this.RaisePropertyChanged("Activated");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                if ((object.ReferenceEquals(this.nameField, value) != true)) {
                    this.nameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                if ((object.ReferenceEquals(this.passwordField, value) != true)) {
                    this.passwordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string EMail {
            get {
                return this.eMailField;
            }
            set {
                if ((object.ReferenceEquals(this.eMailField, value) != true)) {
                    this.eMailField = value;
                    this.RaisePropertyChanged("EMail");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public ResponseUserDivision UserDivision {
            get {
                return this.userDivisionField;
            }
            set {
                if ((object.ReferenceEquals(this.userDivisionField, value) != true)) {
                    this.userDivisionField = value;
                    this.RaisePropertyChanged("UserDivision");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string MediaID {
            get {
                return this.mediaIDField;
            }
            set {
                if ((object.ReferenceEquals(this.mediaIDField, value) != true)) {
                    this.mediaIDField = value;
                    this.RaisePropertyChanged("MediaID");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public string LoginName {
            get {
                return this.loginNameField;
            }
            set {
                if ((object.ReferenceEquals(this.loginNameField, value) != true)) {
                    this.loginNameField = value;
                    this.RaisePropertyChanged("LoginName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public ResponseWorkgroup[] Workgroups {
            get {
                return this.workgroupsField;
            }
            set {
                if ((object.ReferenceEquals(this.workgroupsField, value) != true)) {
                    this.workgroupsField = value;
                    this.RaisePropertyChanged("Workgroups");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
        public string PhoneNumber {
            get {
                return this.phoneNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.phoneNumberField, value) != true)) {
                    this.phoneNumberField = value;
                    this.RaisePropertyChanged("PhoneNumber");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 10)]
        public string FaxNumber {
            get {
                return this.faxNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.faxNumberField, value) != true)) {
                    this.faxNumberField = value;
                    this.RaisePropertyChanged("FaxNumber");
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "DocClassPermissionResponse", Namespace = "http://www.lanletro.com/scanview")]
    [System.SerializableAttribute()]
    public class DocClassPermissionResponse : BasePermissionResponse {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool visibleField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool insertField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool printOnServerField;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Visible {
            get {
                return this.visibleField;
            }
            set {
                if ((this.visibleField.Equals(value) != true)) {
                    this.visibleField = value;
                    this.RaisePropertyChanged("Visible");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool Insert {
            get {
                return this.insertField;
            }
            set {
                if ((this.insertField.Equals(value) != true)) {
                    this.insertField = value;
                    this.RaisePropertyChanged("Insert");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public bool PrintOnServer {
            get {
                return this.printOnServerField;
            }
            set {
                if ((this.printOnServerField.Equals(value) != true)) {
                    this.printOnServerField = value;
                    this.RaisePropertyChanged("PrintOnServer");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "FileModel", Namespace = "http://www.lanletro.com/scanview")]
    [System.SerializableAttribute()]
    public class FileModel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string currentUserNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fileDetailsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fileNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isFreezedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isOfficeDocumentField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrentUserName {
            get {
                return this.currentUserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.currentUserNameField, value) != true)) {
                    this.currentUserNameField = value;
                    this.RaisePropertyChanged("CurrentUserName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileDetails {
            get {
                return this.fileDetailsField;
            }
            set {
                if ((object.ReferenceEquals(this.fileDetailsField, value) != true)) {
                    this.fileDetailsField = value;
                    this.RaisePropertyChanged("FileDetails");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.fileNameField, value) != true)) {
                    this.fileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsFreezed {
            get {
                return this.isFreezedField;
            }
            set {
                if ((this.isFreezedField.Equals(value) != true)) {
                    this.isFreezedField = value;
                    this.RaisePropertyChanged("IsFreezed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsOfficeDocument {
            get {
                return this.isOfficeDocumentField;
            }
            set {
                if ((this.isOfficeDocumentField.Equals(value) != true)) {
                    this.isOfficeDocumentField = value;
                    this.RaisePropertyChanged("IsOfficeDocument");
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ViewerSettings", Namespace = "http://www.lanletro.com/scanview")]
    [System.SerializableAttribute()]
    public class ViewerSettings : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool displayDetailsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int lastTextStampIndexField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool mouseWheelZoomField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double scaleFactorField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool showAnnotationToolbarField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool showAnnotationToolbarExtField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool showSearchBarField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int sizeModeField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DisplayDetails {
            get {
                return this.displayDetailsField;
            }
            set {
                if ((this.displayDetailsField.Equals(value) != true)) {
                    this.displayDetailsField = value;
                    this.RaisePropertyChanged("DisplayDetails");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LastTextStampIndex {
            get {
                return this.lastTextStampIndexField;
            }
            set {
                if ((this.lastTextStampIndexField.Equals(value) != true)) {
                    this.lastTextStampIndexField = value;
                    this.RaisePropertyChanged("LastTextStampIndex");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MouseWheelZoom {
            get {
                return this.mouseWheelZoomField;
            }
            set {
                if ((this.mouseWheelZoomField.Equals(value) != true)) {
                    this.mouseWheelZoomField = value;
                    this.RaisePropertyChanged("MouseWheelZoom");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ScaleFactor {
            get {
                return this.scaleFactorField;
            }
            set {
                if ((this.scaleFactorField.Equals(value) != true)) {
                    this.scaleFactorField = value;
                    this.RaisePropertyChanged("ScaleFactor");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowAnnotationToolbar {
            get {
                return this.showAnnotationToolbarField;
            }
            set {
                if ((this.showAnnotationToolbarField.Equals(value) != true)) {
                    this.showAnnotationToolbarField = value;
                    this.RaisePropertyChanged("ShowAnnotationToolbar");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowAnnotationToolbarExt {
            get {
                return this.showAnnotationToolbarExtField;
            }
            set {
                if ((this.showAnnotationToolbarExtField.Equals(value) != true)) {
                    this.showAnnotationToolbarExtField = value;
                    this.RaisePropertyChanged("ShowAnnotationToolbarExt");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowSearchBar {
            get {
                return this.showSearchBarField;
            }
            set {
                if ((this.showSearchBarField.Equals(value) != true)) {
                    this.showSearchBarField = value;
                    this.RaisePropertyChanged("ShowSearchBar");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SizeMode {
            get {
                return this.sizeModeField;
            }
            set {
                if ((this.sizeModeField.Equals(value) != true)) {
                    this.sizeModeField = value;
                    this.RaisePropertyChanged("SizeMode");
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
}
