namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Represents the type definition for a column
    /// <parameter name="SimpleType">Unformatted type of column</parameter>
    /// <parameter name="Accuracy">Number of digits after comma (for numeric fields only)</parameter>
    /// </summary>
    public class GDPdUColumnType: GDPdUBaseParameter
    {
        private SimpleTypeEnum _simpletype;
        /// <summary>
        /// Defaults to 0 when no scale is found in the type definition.
        /// </summary>
        private int _accuracy;

        /// <summary>
        /// Unformatted type of column
        /// </summary>
        public SimpleTypeEnum SimpleType
        {
            get
            {
                return (_simpletype);
            }
            set
            {
                _simpletype = value;
            }
        }

        /// <summary>
        /// Number of digits after comma
        /// </summary>
        public int Accuracy
        {
            get
            {
                return(_accuracy);
            }
            set
            {
                _accuracy = value;
            }
        }
    }

}
