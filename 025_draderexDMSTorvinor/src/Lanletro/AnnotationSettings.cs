using System.Runtime.Serialization;

namespace draderex.DMS.Torvinor.Lanletro {
    /// <summary>
    /// Represent settings for saving or modifying annotations.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AnnotationSettings", Namespace="http://www.lanletro.com/scanview")]
    public class AnnotationSettings : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AnnotationNoteTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CheckmarkSizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultLabelDocumentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultLabelItemField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FontField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] FontListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FontSizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HiliteColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LineColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LineSizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteBackgroundColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteBorderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteForegroundColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PrivateAnnotationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProtectedAnnotationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TextStampSuffixField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private StampTextModel[] TextStampsField;
        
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
        public string AnnotationNoteText {
            get {
                return this.AnnotationNoteTextField;
            }
            set {
                if ((object.ReferenceEquals(this.AnnotationNoteTextField, value) != true)) {
                    this.AnnotationNoteTextField = value;
                    this.RaisePropertyChanged("AnnotationNoteText");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CheckmarkSize {
            get {
                return this.CheckmarkSizeField;
            }
            set {
                if ((this.CheckmarkSizeField.Equals(value) != true)) {
                    this.CheckmarkSizeField = value;
                    this.RaisePropertyChanged("CheckmarkSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultLabelDocument {
            get {
                return this.DefaultLabelDocumentField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultLabelDocumentField, value) != true)) {
                    this.DefaultLabelDocumentField = value;
                    this.RaisePropertyChanged("DefaultLabelDocument");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultLabelItem {
            get {
                return this.DefaultLabelItemField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultLabelItemField, value) != true)) {
                    this.DefaultLabelItemField = value;
                    this.RaisePropertyChanged("DefaultLabelItem");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Font {
            get {
                return this.FontField;
            }
            set {
                if ((object.ReferenceEquals(this.FontField, value) != true)) {
                    this.FontField = value;
                    this.RaisePropertyChanged("Font");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] FontList {
            get {
                return this.FontListField;
            }
            set {
                if ((object.ReferenceEquals(this.FontListField, value) != true)) {
                    this.FontListField = value;
                    this.RaisePropertyChanged("FontList");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FontSize {
            get {
                return this.FontSizeField;
            }
            set {
                if ((this.FontSizeField.Equals(value) != true)) {
                    this.FontSizeField = value;
                    this.RaisePropertyChanged("FontSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HiliteColor {
            get {
                return this.HiliteColorField;
            }
            set {
                if ((object.ReferenceEquals(this.HiliteColorField, value) != true)) {
                    this.HiliteColorField = value;
                    this.RaisePropertyChanged("HiliteColor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LineColor {
            get {
                return this.LineColorField;
            }
            set {
                if ((object.ReferenceEquals(this.LineColorField, value) != true)) {
                    this.LineColorField = value;
                    this.RaisePropertyChanged("LineColor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LineSize {
            get {
                return this.LineSizeField;
            }
            set {
                if ((this.LineSizeField.Equals(value) != true)) {
                    this.LineSizeField = value;
                    this.RaisePropertyChanged("LineSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NoteBackgroundColor {
            get {
                return this.NoteBackgroundColorField;
            }
            set {
                if ((object.ReferenceEquals(this.NoteBackgroundColorField, value) != true)) {
                    this.NoteBackgroundColorField = value;
                    this.RaisePropertyChanged("NoteBackgroundColor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NoteBorder {
            get {
                return this.NoteBorderField;
            }
            set {
                if ((object.ReferenceEquals(this.NoteBorderField, value) != true)) {
                    this.NoteBorderField = value;
                    this.RaisePropertyChanged("NoteBorder");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NoteForegroundColor {
            get {
                return this.NoteForegroundColorField;
            }
            set {
                if ((object.ReferenceEquals(this.NoteForegroundColorField, value) != true)) {
                    this.NoteForegroundColorField = value;
                    this.RaisePropertyChanged("NoteForegroundColor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PrivateAnnotation {
            get {
                return this.PrivateAnnotationField;
            }
            set {
                if ((this.PrivateAnnotationField.Equals(value) != true)) {
                    this.PrivateAnnotationField = value;
                    this.RaisePropertyChanged("PrivateAnnotation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProtectedAnnotation {
            get {
                return this.ProtectedAnnotationField;
            }
            set {
                if ((this.ProtectedAnnotationField.Equals(value) != true)) {
                    this.ProtectedAnnotationField = value;
                    this.RaisePropertyChanged("ProtectedAnnotation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextStampSuffix {
            get {
                return this.TextStampSuffixField;
            }
            set {
                if ((object.ReferenceEquals(this.TextStampSuffixField, value) != true)) {
                    this.TextStampSuffixField = value;
                    this.RaisePropertyChanged("TextStampSuffix");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StampTextModel[] TextStamps {
            get {
                return this.TextStampsField;
            }
            set {
                if ((object.ReferenceEquals(this.TextStampsField, value) != true)) {
                    this.TextStampsField = value;
                    this.RaisePropertyChanged("TextStamps");
                }
            }
        }
        
        /// <summary>
        /// Represents events for property changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
