namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Parameter segment for named GDPdU Xml Documents Elements
    /// <parameter name="Name">Name of Element</parameter>
    /// </summary>
    public class GDPdUNamedParameter : GDPdUBaseParameter
    {
        private string _name;

        /// <summary>
        /// Name of Element
        /// </summary>
        public string Name
        {
            get
            {
                return (_name);
            }
            set
            {
                _name = value;
            }
        }
    }
}
