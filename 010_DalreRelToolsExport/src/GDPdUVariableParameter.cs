using System;
using System.Collections.Generic;

namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Parameters for VariableLength elements
    /// <parameter name="PrimaryKeyList">List of PrimaryKey fields</parameter>
    /// <parameter name="ColumnList">List of column fields</parameter>
    /// <parameter name="ColumnDelimiter">String used for column delimiter</parameter>
    /// <parameter name="RecordDelimiter">String used for record delimiter</parameter>
    /// <parameter name="TextEncapsulator">String used for text encapsulator</parameter>
    /// </summary>
    public class GDPdUVariableParameter : GDPdUBaseParameter
    {
        /// <summary>
        /// When true, the written index tells readers the data starts on the second record.
        /// </summary>
        private bool _columnHeader;
        private List<GDPdUColumn> _primaryKeyList = new List<GDPdUColumn>();
        private List<GDPdUColumn> _columnList = new List<GDPdUColumn>();
        private List<GDPdUForeignKey> _foreignKeyList = new List<GDPdUForeignKey>();
        /// <summary>
        /// Must be non-null before the document is built, because its characters are collected for
        /// escaping.
        /// </summary>
        private string _columnDelimiter;
        private string _recordDelimiter;
        /// <summary>
        /// An empty string still yields an empty TextEncapsulator element.
        /// </summary>
        private string _textEncapspulator;

        /// <summary>
        /// Export is containing columnnames in first row
        /// </summary>
        public bool ColumnHeader
        {
            get
            {
                return (_columnHeader);
            }
            set
            {
                _columnHeader = value;
            }
        }

        /// <summary>
        /// List of primary keys as fields and their types
        /// </summary>
        public List<GDPdUColumn> PrimaryKeyList
        {
            get
            {
                return (_primaryKeyList);
            }
        }

        /// <summary>
        /// List of non primary key columns as fields and their types
        /// </summary>
        public List<GDPdUColumn> ColumnList
        {
            get
            {
                return (_columnList);
            }
        }

        /// <summary>
        /// List of foreign keys as fields and their references
        /// </summary>
        public List<GDPdUForeignKey> ForeignKeyList
        {
            get
            {
                return (_foreignKeyList);
            }
        }

        /// <summary>
        /// String for delimiting columns in VariableLength files
        /// </summary>
        public string ColumnDelimiter
        {
            get
            {
                return (_columnDelimiter);
            }
            set
            {
                _columnDelimiter = value;
            }
        }

        /// <summary>
        /// String for delimiting records in VariableLength files
        /// </summary>
        public string RecordDelimiter
        {
            get
            {
                return (_recordDelimiter);
            }
            set
            {
                _recordDelimiter = value;
            }
        }

        /// <summary>
        /// String for encapsulating text in VariableLength fields
        /// </summary>
        public string TextEncapsulator
        {
            get
            {
                return (_textEncapspulator);
            }
            set
            {
                _textEncapspulator = value;
            }
        }
    }
}
