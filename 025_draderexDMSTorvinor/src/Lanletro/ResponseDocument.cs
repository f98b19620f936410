using System.Runtime.Serialization;

namespace draderex.DMS.Torvinor.Lanletro {
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseDocument", Namespace="http://www.lanletro.com/scanview")]
    public class ResponseDocument : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DocClassIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreatorIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreatorNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreationDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ModificatorIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ModificatorNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ModificationDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LastAccessDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsFreezedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InWorkflowField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InWorkflowDoneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsOldVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseVersionInformation VersionInformationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCheckedOutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseCheckOutInfo CheckoutInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseDocumentField[] FieldListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseItem[] ItemListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InfoRowField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string DocClassID {
            get {
                return this.DocClassIDField;
            }
            set {
                if ((object.ReferenceEquals(this.DocClassIDField, value) != true)) {
                    this.DocClassIDField = value;
                    this.RaisePropertyChanged("DocClassID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string CreatorID {
            get {
                return this.CreatorIDField;
            }
            set {
                if ((object.ReferenceEquals(this.CreatorIDField, value) != true)) {
                    this.CreatorIDField = value;
                    this.RaisePropertyChanged("CreatorID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string CreatorName {
            get {
                return this.CreatorNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CreatorNameField, value) != true)) {
                    this.CreatorNameField = value;
                    this.RaisePropertyChanged("CreatorName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                if ((object.ReferenceEquals(this.CreationDateField, value) != true)) {
                    this.CreationDateField = value;
                    this.RaisePropertyChanged("CreationDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ModificatorID {
            get {
                return this.ModificatorIDField;
            }
            set {
                if ((object.ReferenceEquals(this.ModificatorIDField, value) != true)) {
                    this.ModificatorIDField = value;
                    this.RaisePropertyChanged("ModificatorID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string ModificatorName {
            get {
                return this.ModificatorNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ModificatorNameField, value) != true)) {
                    this.ModificatorNameField = value;
                    this.RaisePropertyChanged("ModificatorName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string ModificationDate {
            get {
                return this.ModificationDateField;
            }
            set {
                if ((object.ReferenceEquals(this.ModificationDateField, value) != true)) {
                    this.ModificationDateField = value;
                    this.RaisePropertyChanged("ModificationDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string LastAccessDate {
            get {
                return this.LastAccessDateField;
            }
            set {
                if ((object.ReferenceEquals(this.LastAccessDateField, value) != true)) {
                    this.LastAccessDateField = value;
                    this.RaisePropertyChanged("LastAccessDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public bool IsFreezed {
            get {
                return this.IsFreezedField;
            }
            set {
                if ((this.IsFreezedField.Equals(value) != true)) {
                    this.IsFreezedField = value;
                    this.RaisePropertyChanged("IsFreezed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public bool InWorkflow {
            get {
                return this.InWorkflowField;
            }
            set {
                if ((this.InWorkflowField.Equals(value) != true)) {
                    this.InWorkflowField = value;
                    this.RaisePropertyChanged("InWorkflow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public bool InWorkflowDone {
            get {
                return this.InWorkflowDoneField;
            }
            set {
                if ((this.InWorkflowDoneField.Equals(value) != true)) {
                    this.InWorkflowDoneField = value;
                    this.RaisePropertyChanged("InWorkflowDone");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=12)]
        public bool IsOldVersion {
            get {
                return this.IsOldVersionField;
            }
            set {
                if ((this.IsOldVersionField.Equals(value) != true)) {
                    this.IsOldVersionField = value;
                    this.RaisePropertyChanged("IsOldVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public ResponseVersionInformation VersionInformation {
            get {
                return this.VersionInformationField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionInformationField, value) != true)) {
                    this.VersionInformationField = value;
                    this.RaisePropertyChanged("VersionInformation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=14)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public ResponseCheckOutInfo CheckoutInfo {
            get {
                return this.CheckoutInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.CheckoutInfoField, value) != true)) {
                    this.CheckoutInfoField = value;
                    this.RaisePropertyChanged("CheckoutInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=16)]
        public ResponseDocumentField[] FieldList {
            get {
                return this.FieldListField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldListField, value) != true)) {
                    this.FieldListField = value;
                    this.RaisePropertyChanged("FieldList");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=17)]
        public ResponseItem[] ItemList {
            get {
                return this.ItemListField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemListField, value) != true)) {
                    this.ItemListField = value;
                    this.RaisePropertyChanged("ItemList");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=18)]
        public string InfoRow {
            get {
                return this.InfoRowField;
            }
            set {
                if ((object.ReferenceEquals(this.InfoRowField, value) != true)) {
                    this.InfoRowField = value;
                    this.RaisePropertyChanged("InfoRow");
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
