using System.Runtime.Serialization;

namespace draderex.DMS.Torvinor.Lanletro {
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseCheckOutInfo", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseCheckOutInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CheckOutUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CheckOutUserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CheckOutDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AvailableDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCheckedOutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCheckOutToCurrentUserField;
        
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
        public string CheckOutUserID {
            get {
                return this.CheckOutUserIDField;
            }
            set {
                if ((object.ReferenceEquals(this.CheckOutUserIDField, value) != true)) {
                    this.CheckOutUserIDField = value;
                    this.RaisePropertyChanged("CheckOutUserID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckOutUserName {
            get {
                return this.CheckOutUserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CheckOutUserNameField, value) != true)) {
                    this.CheckOutUserNameField = value;
                    this.RaisePropertyChanged("CheckOutUserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string CheckOutDate {
            get {
                return this.CheckOutDateField;
            }
            set {
                if ((object.ReferenceEquals(this.CheckOutDateField, value) != true)) {
                    this.CheckOutDateField = value;
                    this.RaisePropertyChanged("CheckOutDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string AvailableDate {
            get {
                return this.AvailableDateField;
            }
            set {
                if ((object.ReferenceEquals(this.AvailableDateField, value) != true)) {
                    this.AvailableDateField = value;
                    this.RaisePropertyChanged("AvailableDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool IsCheckedOut {
            get {
                return this.IsCheckedOutField;
            }
            set {
                if ((this.IsCheckedOutField.Equals(value) != true)) {
                    this.IsCheckedOutField = value;
                    this.RaisePropertyChanged("IsCheckedOut");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool IsCheckOutToCurrentUser {
            get {
                return this.IsCheckOutToCurrentUserField;
            }
            set {
                if ((this.IsCheckOutToCurrentUserField.Equals(value) != true)) {
                    this.IsCheckOutToCurrentUserField = value;
                    this.RaisePropertyChanged("IsCheckOutToCurrentUser");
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
