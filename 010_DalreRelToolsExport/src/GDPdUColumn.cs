namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Column Parameters
    /// <parameter name="Description">Description of column</parameter>
    /// <parameter name="Type">Type information of column</parameter>
    /// <parameter name="MaxLength">Maximum Length of column</parameter>
    /// </summary>
    public class GDPdUColumn : GDPdUNamedParameter
    {
        private string _description;
        private GDPdUColumnType _type;
        /// <summary>
        /// Stays 0 unless the source type carries a length; 0 suppresses the MaxLength element.
        /// </summary>
        private int _maxlength;

        /// <summary>
        /// Constructor to initialize standard values
        /// </summary>
        public GDPdUColumn()
        {
            _type = new GDPdUColumnType();
            _type.SimpleType = SimpleTypeEnum.AlphaNumeric;
        }

        /// <summary>
        /// Description of column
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
        /// Type of column
        /// </summary>
        public GDPdUColumnType Type
        {
            get
            {
                return (_type);
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Maximum length of column
        /// </summary>
        public int MaxLength
        {
            get
            {
                return (_maxlength);
            }
            set
            {
                _maxlength = value;
            }
        }

    }

}
