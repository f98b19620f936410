namespace DalreRel.Tools.Word.Generator
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp-com:xml-compendium")]
    [System.Xml.Serialization.XmlRootAttribute("file")]
    public class File {
        
        private EPagebreak m_nPagebreak;
        
        private string m_sValue;
        
        public File() {
            this.m_nPagebreak = EPagebreak.none;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("pagebreak")]
        [System.ComponentModel.DefaultValueAttribute(EPagebreak.none)]
        public EPagebreak Pagebreak {
            get {
                return this.m_nPagebreak;
            }
            set {
                this.m_nPagebreak = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.m_sValue != null ? m_sValue : "";
            }
            set {
                this.m_sValue = value;
            }
        }
    }
}
