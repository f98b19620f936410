using System.Collections.Generic;

namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Parameters for a media
    /// <parameter name="TableList">List of tables in this media</parameter>
    /// </summary>
    public class GDPdUMediaParameter : GDPdUNamedParameter
    {
        private List<GDPdUTableParameter> _tableList = new List<GDPdUTableParameter>();

        /// <summary>
        /// List of tables in this media
        /// </summary>
        public List<GDPdUTableParameter> TableList
        {
            get
            {
                return (_tableList);
            }
        }
    }
}
