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
    [System.Xml.Serialization.XmlRootAttribute("text")]
    public class Text {
        
        private string m_sId;
        
        private EContentFormat m_nContentFormat;
        
        private string m_sValue;
        
        public Text() {
            this.m_nContentFormat = EContentFormat.plain;
        }

        #region helpers
        /// <summary>
        /// The token description
        /// </summary>
        public string Token
        {
            get { return("#" + Id + "#").ToLower(); }
        }
        #endregion


        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string Id {
            get {
                return this.m_sId;
            }
            set {
                this.m_sId = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("contentformat")]
        [System.ComponentModel.DefaultValueAttribute(EContentFormat.plain)]
        public EContentFormat ContentFormat {
            get {
                return this.m_nContentFormat;
            }
            set {
                this.m_nContentFormat = value;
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
