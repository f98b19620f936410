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
    [System.Xml.Serialization.XmlRootAttribute("table")]
    public class Table {
        
        private Header m_objHeader;
        
        private Row[] m_arrRows;
        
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
        [System.Xml.Serialization.XmlElementAttribute("header")]
        public Header Header {
            get {
                return this.m_objHeader;
            }
            set {
                this.m_objHeader = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("rows")]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false, ElementName="row")]
        public Row[] Rows {
            get {
                return this.m_arrRows;
            }
            set {
                this.m_arrRows = value;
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
