/*
 * Turns a GDPdUDatasetParameter tree into GDPdU index XML and writes it to a file. Load starts a
 * fresh XmlDocument with a declaration and a DOCTYPE. The private helpers then walk the tree
 * top-down: DataSet to DataSupplier and Media, Media to Table, Table to VariableLength, and
 * VariableLength to primary keys, columns and foreign keys. Each helper builds its element and
 * appends it to the parent it is given, so child order in the XML follows call order. Delimiter
 * characters are gathered in _delimiter while building, and Save hands them to
 * XmlEscapingTextWriter, so Save must follow Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;

namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Class that represents the document informations of the export
    /// </summary>
    public class GDPdUDocument
    {
        /// <summary>
        /// Null until Load runs; Document returns it as is and Save writes it, so both rely on a
        /// prior Load.
        /// </summary>
        private XmlDocument _gdpdu;
        /// <summary>
        /// Delimiter are found in Column- or Recordinformation
        /// These are stored in this List to build the character array for the text escaping
        /// </summary>
        private List<char> _delimiter = new List<char>();

        /// <summary>
        /// Load a column information
        /// </summary>
        /// <param name="gdpdu">The XmlDocument for the creation of nodes</param>
        /// <param name="column">The containing node</param>
        /// <param name="parameter">The column parameter</param>
        void ______loadColumn(XmlDocument gdpdu, XmlElement column, GDPdUColumn parameter)
        {
            // Create Columnname
            XmlElement name = gdpdu.CreateElement("Name");
            // Name comes first, then Description, then at most one type element; primary key
            // columns and ordinary columns share this layout, since both wrappers delegate here.
            name.InnerText = parameter.Name;
            column.AppendChild(name);
            // Create Columndescription
            XmlElement description = gdpdu.CreateElement("Description");
            description.InnerText = parameter.Description;
            column.AppendChild(description);
            // Column is numeric
            switch (parameter.Type.SimpleType)
            {
                // Numeric always writes an Accuracy child, even when it is 0; Accuracy 2 gives
                // <Numeric><Accuracy>2</Accuracy></Numeric>.
                case SimpleTypeEnum.Numeric:
                    XmlElement numeric = gdpdu.CreateElement("Numeric");
                    XmlElement accuracy = gdpdu.CreateElement("Accuracy");
                    accuracy.InnerText = parameter.Type.Accuracy.ToString();
                    numeric.AppendChild(accuracy);
                    column.AppendChild(numeric);
                    break;
                // Column is alphanumeric
                case SimpleTypeEnum.AlphaNumeric:
                    XmlElement alphanumeric = gdpdu.CreateElement("AlphaNumeric");
                    column.AppendChild(alphanumeric);
                    // If column has a maximum length add it
                    if (parameter.MaxLength > 0)
                    {
                        // MaxLength is appended to the column itself, as a sibling after the empty
                        // AlphaNumeric element rather than inside it; MaxLength 40 gives
                        // <AlphaNumeric/><MaxLength>40</MaxLength>, while a value of 0 leaves only
                        // <AlphaNumeric/>.
                        XmlElement maxlength = gdpdu.CreateElement("MaxLength");
                        maxlength.InnerText = parameter.MaxLength.ToString();
                        column.AppendChild(maxlength);
                    }
                    break;
                // Column is of type datetime
                case SimpleTypeEnum.Date:
                    // Dates always get the fixed format DD.MM.YYYY, whatever source type was
                    // mapped to Date; a SimpleType outside these three cases writes no type
                    // element at all.
                    XmlElement date = gdpdu.CreateElement("Date");
                    XmlElement format = gdpdu.CreateElement("Format");
                    format.InnerText = "DD.MM.YYYY";
                    date.AppendChild(format);
                    column.AppendChild(date);
                    break;
            }
        }

        /// <summary>
        /// Load a primary key column into the variable length parameter
        /// </summary>
        void _____loadVariablePrimaryKey(XmlDocument gdpdu, XmlElement variable, GDPdUColumn parameter)
        {
            // Wraps the shared column layout in a VariablePrimaryKey element and appends it to the
            // VariableLength element.
            XmlElement primarykey = gdpdu.CreateElement("VariablePrimaryKey");
            ______loadColumn(gdpdu, primarykey, parameter);
            variable.AppendChild(primarykey);
        }

        /// <summary>
        /// Load a Column in the VariableLength Parameter
        /// </summary>
        void _____loadVariableColumn(XmlDocument gdpdu, XmlElement variable, GDPdUColumn parameter)
        {
            XmlElement column = gdpdu.CreateElement("VariableColumn");
            ______loadColumn(gdpdu, column, parameter);
            variable.AppendChild(column);
        }

        /// <summary>
        /// Load a foreignkey in the VariableLength Element
        /// </summary>
        void _____loadForeignKey(XmlDocument gdpdu, XmlElement variable, GDPdUForeignKey parameter)
        {
            // Writes one Name per key field in list order, then a single References; FieldList [A,
            // B] referencing T gives
            // <ForeignKey><Name>A</Name><Name>B</Name><References>T</References></ForeignKey>, and
            // an empty FieldList yields only References.
            XmlElement foreignkey = gdpdu.CreateElement("ForeignKey");
            foreach (string name in parameter.FieldList)
            {
                XmlElement foreignkeyname = gdpdu.CreateElement("Name");
                foreignkeyname.InnerText = name;
                foreignkey.AppendChild(foreignkeyname);
            }
            XmlElement reference = gdpdu.CreateElement("References");
            reference.InnerText = parameter.References;
            foreignkey.AppendChild(reference);
            variable.AppendChild(foreignkey);
        }

        /// <summary>
        /// Load Variable Length Information in the Table Element
        /// </summary>
        void ____loadVariableLength(XmlDocument gdpdu, XmlElement table, GDPdUVariableParameter parameter)
        {
            if (parameter.ColumnHeader)
            {
                // With a header row the data starts at record 2, so Range/From is set to 2; it is
                // appended to the table before VariableLength, which keeps Range ahead of it in
                // the Table element.
                XmlElement range = gdpdu.CreateElement("Range");
                XmlElement from = gdpdu.CreateElement("From");
                from.InnerText = "2";
                range.AppendChild(from);
                table.AppendChild(range);
            }
            XmlElement variable = gdpdu.CreateElement("VariableLength");
            // Column Delimiter
            XmlElement columndelimiter = gdpdu.CreateElement("ColumnDelimiter");
            columndelimiter.InnerText = parameter.ColumnDelimiter;
            // Every delimiter character goes into _delimiter for the escaping writer used by Save;
            // ColumnDelimiter ';' and RecordDelimiter CR LF add ';', CR and LF. The list is never
            // cleared, so a second Load adds to the characters from the first.
            _delimiter.AddRange(parameter.ColumnDelimiter.ToCharArray());
            variable.AppendChild(columndelimiter);
            // Record Delimiter
            XmlElement recorddelimiter = gdpdu.CreateElement("RecordDelimiter");
            recorddelimiter.InnerText = parameter.RecordDelimiter;
            _delimiter.AddRange(parameter.RecordDelimiter.ToCharArray());
            variable.AppendChild(recorddelimiter);
            // Text Encapsulator
            XmlElement textencapsulator = gdpdu.CreateElement("TextEncapsulator");
            // An empty encapsulator still writes an empty TextEncapsulator element; only its text
            // is skipped.
            if (parameter.TextEncapsulator.Length > 0)
            {
                textencapsulator.InnerText = parameter.TextEncapsulator;
            }
            variable.AppendChild(textencapsulator);
            // Primary Key Columns
            foreach (GDPdUColumn column in parameter.PrimaryKeyList)
            {
                _____loadVariablePrimaryKey(gdpdu, variable, column);
            }
            foreach (GDPdUColumn column in parameter.ColumnList)
            {
                _____loadVariableColumn(gdpdu, variable, column);
            }
            // Load Foreign Keys
            foreach (GDPdUForeignKey foreignkey in parameter.ForeignKeyList)
            {
                _____loadForeignKey(gdpdu, variable, foreignkey);
            }
            table.AppendChild(variable);
        }

        /// <summary>
        /// Load a table information into the media element
        /// </summary>
        void ___loadTable(XmlDocument gdpdu, XmlElement media, GDPdUTableParameter parameter)
        {
            // Table children come in the order URL, Name, Description, DecimalSymbol,
            // DigitGroupingSymbol, then the optional Range and the VariableLength element added by
            // ____loadVariableLength.
            XmlElement table = gdpdu.CreateElement("Table");
            XmlElement url = gdpdu.CreateElement("URL");
            url.InnerText = parameter.Url;
            table.AppendChild(url);
            XmlElement name = gdpdu.CreateElement("Name");
            name.InnerText = parameter.Name;
            table.AppendChild(name);
            XmlElement description = gdpdu.CreateElement("Description");
            description.InnerText = parameter.Description;
            table.AppendChild(description);
            XmlElement decimalsymbol = gdpdu.CreateElement("DecimalSymbol");
            decimalsymbol.InnerText = parameter.DecimalSymbol;
            table.AppendChild(decimalsymbol);
            XmlElement digitgroupingsymbol = gdpdu.CreateElement("DigitGroupingSymbol");
            digitgroupingsymbol.InnerText = parameter.DigitGroupingSymbol;
            table.AppendChild(digitgroupingsymbol);
            ____loadVariableLength(gdpdu, table, parameter.VariableLength);
            media.AppendChild(table);
        }

        /// <summary>
        /// Load media information into dataset element
        /// </summary>
        void __loadMedia(XmlDocument gdpdu, XmlElement dataset, GDPdUMediaParameter parameter)
        {
            // Media gets its Name first, then one Table per entry of TableList; an empty list
            // gives a Media holding only its Name.
            XmlElement media = gdpdu.CreateElement("Media");
            XmlElement name = gdpdu.CreateElement("Name");
            name.InnerText = parameter.Name;
            media.AppendChild(name);
            foreach (GDPdUTableParameter table in parameter.TableList)
            {
                ___loadTable(gdpdu, media, table);
            }
            dataset.AppendChild(media);
        }

        /// <summary>
        /// Load datasupplier into dataset element
        /// </summary>
        void __loadDataSupplier(XmlDocument gdpdu, XmlElement dataset, GDPdUDatasetParameter parameter)
        {
            // DataSupplier always carries Name, Location and Comment, taken from the dataset-level
            // supplier fields.
            XmlElement datasupplier = gdpdu.CreateElement("DataSupplier");
            XmlElement name = gdpdu.CreateElement("Name");
            name.InnerText = parameter.DataSupplierName;
            datasupplier.AppendChild(name);
            XmlElement location = gdpdu.CreateElement("Location");
            location.InnerText = parameter.DataSupplierLocation;
            datasupplier.AppendChild(location);
            XmlElement comment = gdpdu.CreateElement("Comment");
            comment.InnerText = parameter.DataSupplierComment;
            datasupplier.AppendChild(comment);
            dataset.AppendChild(datasupplier);
        }

        /// <summary>
        /// Load the dataset information
        /// </summary>
        void _loadDataSet(XmlDocument gdpdu, GDPdUDatasetParameter parameter)
        {
            // DataSet holds Version, then DataSupplier, then the Media elements in MediaList
            // order, and becomes the document root.
            XmlElement dataset = gdpdu.CreateElement("DataSet");
            XmlElement version = gdpdu.CreateElement("Version");
            version.InnerText = parameter.DataSetVersion;
            dataset.AppendChild(version);
            __loadDataSupplier(gdpdu, dataset, parameter);
            foreach (GDPdUMediaParameter media in parameter.MediaList)
            {
                __loadMedia(gdpdu, dataset, media);
            }
            gdpdu.AppendChild(dataset);
        }

        /// <summary>
        /// Creates an XML-Document as instructed in the PDF - 4 - Documentation
        /// </summary>
        /// <returns>True when the document has been created</returns>
        public bool Load(GDPdUDatasetParameter parameter)
        {
            // Each call replaces the previous document; the declaration and the DOCTYPE (root name
            // DataSet, the DTD file as system id) have to be added before the root element.
            _gdpdu = new XmlDocument();
            _gdpdu.AppendChild(_gdpdu.CreateXmlDeclaration("1.0", "UTF-8", null));
            _gdpdu.AppendChild(_gdpdu.CreateDocumentType("DataSet", null, "gdpdu-01-08-2002.dtd", null));
            _loadDataSet(_gdpdu, parameter);
            // The result is always true; any failure while building surfaces as an exception
            // instead.
            return true;
        }

        /// <summary>
        /// Get the GDPdU document
        /// </summary>
        public XmlDocument Document
        {
            get
            {
                return (_gdpdu);
            }
        }

        /// <summary>
        /// Write the GDPdU document as index.xml
        /// </summary>
        public bool Save(string filename)
        {
            // Writes the DOM through XmlEscapingTextWriter, passing the delimiter characters
            // collected during Load. An IOException becomes an ApplicationException naming the
            // file, other exceptions pass through unchanged, and success always returns true.
            try
            {
                // Open escaping textwriter with UTF-8 encoding
                using (XmlWriter gdpdu = new XmlEscapingTextWriter(filename, Encoding.UTF8, _delimiter.ToArray()))
                {
                    // Save file
                    _gdpdu.WriteTo(gdpdu);
                    gdpdu.Flush();
                    gdpdu.Close();
                }
            }
            catch (IOException e)
            {
                throw new ApplicationException(String.Format("Error saving document to file {0}", filename), e);
            }
            return (true);
        }
    }
}
