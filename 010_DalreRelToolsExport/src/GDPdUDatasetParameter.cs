using System;
using System.Collections.Generic;

namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Generalized parameter structure for a dataset
    /// <parameter name="MediaList">List of media</parameter>
    /// <parameter name="DataSetVersion">Version</parameter>
    /// <parameter name="DataSupplierName">Name  of data supplier</parameter>
    /// <parameter name="DataSupplierLocation">Location of data supplier</parameter>
    /// <parameter name="DataSupplierComment">Comments about data supplier</parameter>
    /// </summary>
    public class GDPdUDatasetParameter : GDPdUBaseParameter
    {
        /// <summary>
        /// One entry per media folder, written in list order.
        /// </summary>
        private List<GDPdUMediaParameter> _mediaList = new List<GDPdUMediaParameter>();

        /// <summary>
        /// Written as the Version element; the builder trims trailing blanks.
        /// </summary>
        private string _dataSetVersion;
        private string _dataSupplierName;
        private string _dataSupplierLocation;
        private string _dataSupplierComment;

        /// <summary>
        /// List of media
        /// </summary>
        public List<GDPdUMediaParameter> MediaList
        {
            get
            {
                return (_mediaList);
            }
        }

        /// <summary>
        /// Version
        /// </summary>
        public string DataSetVersion
        {
            get
            {
                return (_dataSetVersion);
            }
            set
            {
                _dataSetVersion = value;
            }
        }

        /// <summary>
        /// Name of the data supplier
        /// </summary>
        public string DataSupplierName
        {
            get
            {
                return (_dataSupplierName);
            }
            set
            {
                _dataSupplierName = value;
            }
        }

        /// <summary>
        /// Location of the data supplier
        /// </summary>
        public string DataSupplierLocation
        {
            get
            {
                return (_dataSupplierLocation);
            }
            set
            {
                _dataSupplierLocation = value;
            }
        }

        /// <summary>
        /// Comments about the data supplier
        /// </summary>
        public string DataSupplierComment
        {
            get
            {
                return (_dataSupplierComment);
            }
            set
            {
                _dataSupplierComment = value;
            }
        }
    }
}
