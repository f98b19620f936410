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
    [System.Xml.Serialization.XmlRootAttribute("files")]
    public class Files {
        
        private File[] m_arrFile;
        
        private string m_sId;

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
        [System.Xml.Serialization.XmlElementAttribute("file")]
        public File[] File {
            get {
                return this.m_arrFile;
            }
            set {
                this.m_arrFile = value;
            }
        }
        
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
    }
}
