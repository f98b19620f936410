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
    [System.Xml.Serialization.XmlRootAttribute("header")]
    public class Header {
        
        private Text[] m_arrText;
        
        private Image[] m_arrImage;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("text")]
        public Text[] Text {
            get {
                return this.m_arrText;
            }
            set {
                this.m_arrText = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("image")]
        public Image[] Image {
            get {
                return this.m_arrImage;
            }
            set {
                this.m_arrImage = value;
            }
        }
    }
}
