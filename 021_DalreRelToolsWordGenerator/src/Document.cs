namespace DalreRel.Tools.Word.Generator
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    /// <summary >@brief Root element of an xml tokenized document</summary >
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp-com:xml-compendium")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:draderex-erp-com:xml-compendium", IsNullable=false, ElementName="document")]
    public class Document {
        private Text[] m_objText;
        
        private Image[] m_objImage;
        
        private Table[] m_objTable;

        private Files[] m_objFiles;

        #region helpers
        /// <summary>
        /// Gets if the specified token exists.
        /// </summary>
        /// <param name="token">The token to search for over the Document</param>
        /// <returns>True if the token exists</returns>
        public bool IsToken(string token)
        {
            //Check token exists
            if (string.IsNullOrEmpty(token)) return false;

            //Check tokens
            if (Text != null)
                foreach (Text objToken in Text)
                    if (objToken.Token == token) return true;

            //Check images..
            if (Image != null)
                foreach (Image objImage in Image)
                    if (objImage.Token == token) return true;

            //Check tables...
            if (Table != null)
                foreach (Table objTable in Table)
                    if (objTable.Token == token) return true;

            //Check files...
            if (Files != null)
                foreach (Files objFiles in Files)
                    if (objFiles.Token == token) return true;

            return false;
        }

        /// <summary>
        /// Gets if the table headers o rows exists.
        /// </summary>
        /// <param name="tableToken">The id to search for over the Document</param>
        /// <param name="token">The token to search for on a rows</param>
        /// <param name="row">-1 for checking headers</param>
        /// <returns>True if the token exists</returns>
        public bool IsTableToken(string tableToken, string token, int row)
        {
            //Check Tables exists
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(tableToken)) return false;
            if (Table == null) return false;

            //Search table
            foreach (Table objTable in Table)
                if (objTable.Token == tableToken)
                {
                    if ((objTable.Header != null) && (row == -1))
                    {
                        //Search headers
                        if (objTable.Header.Text != null)
                            foreach (Text objToken in objTable.Header.Text)
                                if (objToken.Token == token) return true;
                        //Search header images
                        if (objTable.Header.Image != null)
                            foreach (Image objImage in objTable.Header.Image)
                                if (objImage.Token == token) return true;
                    }
                    else
                    {
                        if (objTable.Rows == null) break;

                        //Search rows
                        foreach (Row objRow in objTable.Rows)
                        {
                            if (objRow.Text != null)
                                foreach (Text objToken in objRow.Text)
                                    if (objToken.Token == token) return true;
                            //Search rows images
                            if (objRow.Image != null)
                                foreach (Image objImage in objRow.Image)
                                    if (objImage.Token == token) return true;
                        }
                    }
                    break;
                }
            return false;
        }

        /// <summary>
        /// Gets a text token
        /// </summary>
        /// <param name="token">The token to search for over the Document</param>
        /// <returns>The text token</returns>
        public Text GetText(string token)
        {
            //Check token exists
            if (Text != null)
                foreach (Text objToken in Text)
                    if (objToken.Token == token) return objToken;

            return null;
        }

        /// <summary>
        /// Gets a text table token
        /// </summary>
        /// <param name="tableToken">The id to search for over the Document</param>
        /// <param name="token">The token to search for on a rows</param>
        /// <param name="row">-1 for searching on table headers</param>
        /// <returns>The text token</returns>
        public Text GetText(string tableToken, string token, int row)
        {
            //Check Table exists
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(tableToken)) return null;
            if (Table == null) return null;

            //Search table...
            foreach (Table objTable in Table)
                if (objTable.Token == tableToken)
                {
                    if (row == -1)
                    {
                        if (objTable.Header == null || objTable.Header.Text == null) break;

                        //Search headers
                        foreach (Text objToken in objTable.Header.Text)
                            if (objToken.Token == token) return objToken;
                    }
                    else
                    {
                        if (objTable.Rows == null) break;
                        if (row < 0 || row >= objTable.Rows.Length) return null;
                        if (objTable.Rows[row].Text == null) break;

                        //Search rows
                        foreach (Text objToken in objTable.Rows[row].Text)
                            if (objToken.Token == token) return objToken;
                    }
                    break;
                }

            return null;
        }

        /// <summary>
        /// Gets an image token
        /// </summary>
        /// <param name="token">The token to search for over the Document</param>
        /// <returns>The image token</returns>
        public Image GetImage(string token)
        {
            //Check token exists
            if (Image != null)
                foreach (Image objToken in Image)
                    if (objToken.Token == token) return objToken;

            return null;
        }

        /// <summary>
        /// Gets a text table token
        /// </summary>
        /// <param name="tableToken">The id to search for over the Document</param>
        /// <param name="token">The token to search for on a rows</param>
        /// <param name="row">-1 for searching on table headers</param>
        /// <returns>The image token</returns>
        public Image GetImage(string tableToken, string token, int row)
        {
            //Check Table exists
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(tableToken)) return null;
            if (Table == null) return null;

            //Search table...
            foreach (Table objTable in Table)
                if (objTable.Token == tableToken)
                {
                    if (row == -1)
                    {
                        if (objTable.Header == null || objTable.Header.Image == null) break;

                        //Search headers
                        foreach (Image objToken in objTable.Header.Image)
                            if (objToken.Token == token) return objToken;
                    }
                    else
                    {
                        if (objTable.Rows == null) break;
                        if (row < 0 || row >= objTable.Rows.Length) return null;
                        if (objTable.Rows[row].Image == null) break;

                        //Search rows
                        foreach (Image objToken in objTable.Rows[row].Image)
                            if (objToken.Token == token) return objToken;
                    }
                    break;
                }

            return null;
        }

        /// <summary>
        /// Gets a table token description
        /// </summary>
        /// <param name="token">The token to search for over the Document</param>
        /// <returns>The table token description</returns>
        public Table GetTable(string token)
        {
            //Check token exists
            if (Table != null)
                foreach (Table objToken in Table)
                    if (objToken.Token == token) return objToken;

            return null;
        }

        /// <summary>
        /// Gets a file token
        /// </summary>
        /// <param name="token">The token to search for over the Document</param>
        /// <returns>The file token</returns>
        public Files GetFiles(string token)
        {
            //Check token exists
            if (Files != null)
                foreach (Files objToken in Files)
                    if (objToken.Token == token) return objToken;

            return null;
        }
        #endregion

        /// <summary >@brief An array of text metas that direct to a token table</summary >
        [System.Xml.Serialization.XmlElementAttribute("text")]
        public Text[] Text {
            get {
                return this.m_objText;
            }
            set {
                this.m_objText = value;
            }
        }
        
        /// <summary >@brief An array of image metas that direct to a token table</summary >
        [System.Xml.Serialization.XmlElementAttribute("image")]
        public Image[] Image {
            get {
                return this.m_objImage;
            }
            set {
                this.m_objImage = value;
            }
        }
        
        /// <summary >@brief An array of lists to apply in a table</summary >
        [System.Xml.Serialization.XmlElementAttribute("table")]
        public Table[] Table {
            get {
                return this.m_objTable;
            }
            set {
                this.m_objTable = value;
            }
        }

        /// <summary>@brief An array of files to attach over the result document</summary>
        [System.Xml.Serialization.XmlElementAttribute("files")]
        public Files[] Files
        {
            get
            {
                return this.m_objFiles;
            }
            set
            {
                this.m_objFiles = value;
            }
        }
    }
}
