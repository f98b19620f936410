namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Table Parameters
    /// <parameter name="VariableLength">Parameter for VariableLength Elements</parameter>
    /// <parameter name="ColumnLength">Parameter for FixedLength Elements (Not Implemented!)</parameter>
    /// </summary>
    public class GDPdUTableParameter : GDPdUNamedParameter
    {
        private GDPdUVariableParameter _variableLength;
        private ColumnLength _columnLength;
        private string _url;
        private string _description;
        /// <summary>
        /// Not written to the index; the builder passes it to the stored procedure that returns
        /// column types.
        /// </summary>
        private string _filename;
        private string _digitGroupingSymbol;
        /// <summary>
        /// Written as given; the builder always sets ".".
        /// </summary>
        private string _decimalSymbol;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public GDPdUTableParameter()
        {
            // Created up front so callers can set delimiters and add columns without assigning it.
            _variableLength = new GDPdUVariableParameter();
        }

        /// <summary>
        /// VariableLength parameter for table
        /// </summary>
        public GDPdUVariableParameter VariableLength
        {
            get
            {
                return (_variableLength);
            }
            set
            {
                _variableLength = value;
            }
        }

        /// <summary>
        /// ColumnLength parameter for table
        /// </summary>
        public ColumnLength ColumnLengthType
        {
            get
            {
                return (_columnLength);
            }
            set
            {
                _columnLength = value;
            }
        }

        /// <summary>
        /// URL of this table
        /// </summary>
        public string Url
        {
            get
            {
                return (_url);
            }
            set
            {
                _url = value;
            }
        }

        /// <summary>
        /// Description of this table
        /// </summary>
        public string Description
        {
            get
            {
                return (_description);
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Filename of this table
        /// </summary>
        public string Filename
        {
            get
            {
                return (_filename);
            }
            set
            {
                _filename = value;
            }
        }

        /// <summary>
        /// Symbol used for digit grouping
        /// </summary>
        public string DigitGroupingSymbol
        {
            get
            {
                return (_digitGroupingSymbol);
            }
            set
            {
                _digitGroupingSymbol = value;
            }
        }

        /// <summary>
        /// Symbol used for decimal
        /// </summary>
        public string DecimalSymbol
        {
            get
            {
                return (_decimalSymbol);
            }
            set
            {
                _decimalSymbol = value;
            }
        }
    }

}
