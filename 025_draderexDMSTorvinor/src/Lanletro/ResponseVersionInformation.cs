using System.Runtime.Serialization;

namespace draderex.DMS.Torvinor.Lanletro {
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseVersionInformation", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseVersionInformation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long VersionNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionLabelField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionUserNameField;
        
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
        public long VersionNumber {
            get {
                return this.VersionNumberField;
            }
            set {
                if ((this.VersionNumberField.Equals(value) != true)) {
                    this.VersionNumberField = value;
                    this.RaisePropertyChanged("VersionNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string VersionDate {
            get {
                return this.VersionDateField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionDateField, value) != true)) {
                    this.VersionDateField = value;
                    this.RaisePropertyChanged("VersionDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string VersionInfo {
            get {
                return this.VersionInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionInfoField, value) != true)) {
                    this.VersionInfoField = value;
                    this.RaisePropertyChanged("VersionInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string VersionLabel {
            get {
                return this.VersionLabelField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionLabelField, value) != true)) {
                    this.VersionLabelField = value;
                    this.RaisePropertyChanged("VersionLabel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string VersionUserID {
            get {
                return this.VersionUserIDField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionUserIDField, value) != true)) {
                    this.VersionUserIDField = value;
                    this.RaisePropertyChanged("VersionUserID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string VersionUserName {
            get {
                return this.VersionUserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionUserNameField, value) != true)) {
                    this.VersionUserNameField = value;
                    this.RaisePropertyChanged("VersionUserName");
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
