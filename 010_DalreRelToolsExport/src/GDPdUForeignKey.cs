using System.Collections.Generic;

namespace DalreRel.Tools.Export
{
    /// <summary>
    /// ForeignKey Parameters
    /// <parameter name="FieldList">List of columnnames of fields in the table</parameter>
    /// <parameter name="References">addressed table</parameter>
    /// </summary>
    public class GDPdUForeignKey : GDPdUBaseParameter
    {
        /// <summary>
        /// Initialised so AddRange can be called without setting the list first.
        /// </summary>
        private List<string> _fieldlist = new List<string>();
        private string _references;

        /// <summary>
        /// List of fieldnames of the key
        /// </summary>
        public List<string> FieldList
        {
            get
            {
                return (_fieldlist);
            }
            set
            {
                _fieldlist = value;
            }
        }

        /// <summary>
        /// Table that is addressed by this key
        /// </summary>
        public string References
        {
            get
            {
                return (_references);
            }
            set
            {
                _references = value;
            }
        }

    }

}
