namespace syneNor.CmdLineParser.Internal {
    using System.Xml.Serialization;
    using System;
    using System.Diagnostics.CodeAnalysis;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11")]
    public class CommandValueType : OptionValueType {
        private string descriptionField;

        private string indexNameField;

        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IndexName {
            get {
                return this.indexNameField;
            }
            set {
                this.indexNameField = value;
            }
        }

        /// <remarks/>
        public string RenderHelp(bool detailsOn) {
            string helpString = string.Empty;
            if (detailsOn) {
                helpString += string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                                            "<{0}> - {1}", 
                                            DisplayType, 
                                            Description);

                helpString += !string.IsNullOrEmpty(DefaultValue) ? " (default: " + DefaultValue + ")" : string.Empty;
            } else {
                helpString += string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                                            "<{0}>", 
                                            DisplayType);
            }

            return helpString;
        }
    }
}
