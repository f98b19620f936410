/*
 * Reads an export definition from SQL Server tables and turns it into a GDPdUDatasetParameter
 * tree. The constructor opens the connection. GetParameter reads the export row from DTXD000,
 * takes media from the destination folder's subfolders and adds DTXD010 tables to each; it then
 * fills every table's primary keys, columns and foreign keys from DTXD030 and DTXD020.
 * GetColumnParameterList supplies descriptions, and GDPdU types parsed from dbo.usp_tableinfo type
 * strings. Each reader is closed before the next command, and GetParameter closes the connection
 * when done, so one instance serves one GetParameter call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.IO;

namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Constructs a GDPdU parameter structure from export definition tables in a database
    /// </summary>
    public class GDPdUParameterBuilder
    {
        /// <summary>
        /// Opened by the constructor and shared by every query below until GetParameter closes it.
        /// </summary>
        private SqlConnection _conn;
        /// <summary>
        /// Matched against RECORDID in DTXD000.
        /// </summary>
        private Guid _exportid;
        /// <summary>
        /// Read from the DTXD000 row; it links that row to the structure, field and key rows, since
        /// DTXD010, DTXD020 and DTXD030 are all filtered by EXPORTNAME.
        /// </summary>
        private string _exportname;
        /// <summary>
        /// Its top-level subfolders become the media of the dataset.
        /// </summary>
        private string _destinationpath;
        /// <summary>
        /// The delimiter, encapsulator and header settings are read once from the export row and
        /// then copied into every table's VariableLength.
        /// </summary>
        private string _columndelimiter;
        private string _recorddelimiter;
        private string _textencapsulator;
        private bool _columnHeader;

        /// <summary>
        /// _parameter and _mediadirs are only ever appended to, never reset.
        /// </summary>
        private GDPdUDatasetParameter _parameter = new GDPdUDatasetParameter();
        private List<string> _mediadirs = new List<string>();

        /// <summary>
        /// Selects the data files in each media folder and is appended to table names to form each
        /// table's URL.
        /// </summary>
        private string _fileextension = ".dat";

        /// <summary>
        /// Constructor retrieves a connection to the definition database and instructs the export id
        /// </summary>
        /// <param name="connection">Connection string to draderex definition database</param>
        /// <param name="exportid">GUID tf the export definition</param>
        public GDPdUParameterBuilder(string connection, Guid exportid)
        {
            // The connection opens here and stays open across all of GetParameter's queries.
            _conn = new SqlConnection(connection);
            _conn.Open();
            if (_conn.State != System.Data.ConnectionState.Open)
            {
                throw new ApplicationException(String.Format("Unable to connect to definition database\r\n{0}.", connection));
            }
            _exportid = exportid;
        }

        /// <summary>
        /// Method that creates a GDPdUDatasetParameter
        /// </summary>
        /// <returns>GDPdUDatasetParameter corresponding to the present export definition</returns>
        public GDPdUDatasetParameter GetParameter()
        {
            // Create command for export
            SqlCommand export = new SqlCommand("SELECT * FROM DTXD000 WHERE RECORDID = @recordid", _conn);
            // RECORDID is compared with the Guid's default hyphenated string form.
            export.Parameters.AddWithValue("@recordid", _exportid.ToString());
            // Read export data
            SqlDataReader exportreader = export.ExecuteReader();
            // Only the first matching row is used; no row stops the export with an
            // ApplicationException.
            if (!exportreader.Read())
            {
                throw new ApplicationException(String.Format("Export definition '{0}' not found in database '{1}' on server '{2}'.", _exportid, _conn.Database, _conn.DataSource));
            }
            // Export target must be gdpdu / not dbexport
            string target = (DBNull.Value != exportreader["DTX_Target"]) ? exportreader["DTX_Target"] as string : "";
            // The comparison ignores case, so 'gdpdu' passes; a NULL target becomes empty and is
            // rejected.
            if(String.Compare(target, "GDPDU", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                throw new ApplicationException(String.Format("Wrong target system {0} in export definition", target));
            }
            // Export name is needed
            _exportname = (DBNull.Value != exportreader["ExportName"]) ? exportreader["ExportName"] as string : "";
            // Version of gdpdu
            _parameter.DataSetVersion = (DBNull.Value != exportreader["Version"]) ? exportreader["Version"] as string : "";
            // Trailing whitespace is stripped from the version before it goes into the XML.
            _parameter.DataSetVersion = _parameter.DataSetVersion.TrimEnd();
            // Datasupplier Information
            _parameter.DataSupplierName = (DBNull.Value != exportreader["Firma"]) ? exportreader["Firma"] as string : "";
            _parameter.DataSupplierLocation = (DBNull.Value != exportreader["Standort"]) ? exportreader["Standort"] as string : "";
            _parameter.DataSupplierComment = (DBNull.Value != exportreader["Kommentar"]) ? exportreader["Kommentar"] as string : "";
            // Export destination path
            _destinationpath = (DBNull.Value != exportreader["FilePath"]) ? exportreader["FilePath"] as string : "";
            // An empty or NULL FilePath aborts, because the media lookup below needs a folder.
            if (_destinationpath.Length == 0)
            {
                throw new ApplicationException(String.Format("No destination path found in export definition."));
            }
            // Read subdirectories - They contain media: if not subdirs contain virtual media
            DirectoryInfo destdir = new DirectoryInfo(_destinationpath);
            // Each top-level subfolder is one media; with no destination folder or no subfolders a
            // single "Virtual" media takes all tables.
            if (destdir.Exists)
            {
                foreach (DirectoryInfo subdir in destdir.GetDirectories("*", SearchOption.TopDirectoryOnly))
                {
                    // The bare folder name serves both as the media name in the XML and, combined
                    // with _destinationpath, as the folder whose .dat files are listed below.
                    _mediadirs.Add(subdir.Name);
                }
            }
            if (_mediadirs.Count == 0)
            {
                _mediadirs.Add("Virtual");
            }
            // Column delimiter information
            _columndelimiter = (DBNull.Value != exportreader["Feld_Trenn"]) ? exportreader["Feld_Trenn"] as string : "";
            // Trailing whitespace is removed, so ';  ' becomes ';'.
            _columndelimiter = _columndelimiter.TrimEnd();
            // Record delimiter information
            _recorddelimiter = (DBNull.Value != exportreader["Zeil_Trenn"]) ? Convert.ToString(exportreader["Zeil_Trenn"]) : "";
            // A line feed is always appended, so a stored CR yields CR LF and a NULL value yields
            // LF alone.
            _recorddelimiter += '\n';
            // Text encapsulator information (- currently not retrieved from definition -)
            _textencapsulator = "";
            // Column header exists?
            _columnHeader = (DBNull.Value != exportreader["Header"]) ? Convert.ToBoolean(exportreader["Header"]) : false;
            // The reader is closed before the next command runs, because a SqlConnection without
            // multiple active result sets allows one open reader at a time; the later Close calls
            // follow the same rule.
            exportreader.Close();

            string primarykeys;
            // Retrieve base informations about the tables to export
            // Deliver tables to each media directory
            foreach (string mediadir in _mediadirs)
            {
                GDPdUMediaParameter mediaparameter = new GDPdUMediaParameter();
                mediaparameter.Name = mediadir;
                List<string> files = new List<string>();
                // A virtual media has no folder, so its files list stays empty.
                if (mediadir != "Virtual")
                {
                    // Retrieve file information of files in this dir
                    DirectoryInfo mediainfo = new DirectoryInfo(Path.Combine(_destinationpath, mediadir));
                    foreach (FileInfo file in mediainfo.GetFiles("*" + _fileextension, SearchOption.TopDirectoryOnly))
                    {
                        // Replace strips every '.dat' occurrence from the file name, so
                        // 'KUNDEN.dat' gives 'KUNDEN', which is then compared with the structure
                        // names.
                        files.Add(file.Name.Replace(_fileextension, "").TrimEnd());
                    }
                }
                // Create command for export structure
                SqlCommand exportstructure = new SqlCommand("SELECT * FROM DTXD010 WHERE EXPORTNAME = @exportname", _conn);
                // The structure list is queried again for each media, and each media keeps only
                // the tables that pass the filter below.
                exportstructure.Parameters.AddWithValue("@exportname", _exportname);
                // Retrieve table information
                SqlDataReader exportstructureinfo = exportstructure.ExecuteReader();
                while (exportstructureinfo.Read())
                {
                    string tablename = (DBNull.Value != exportstructureinfo["Struktur"]) ? exportstructureinfo["Struktur"] as string : "";
                    tablename = tablename.TrimEnd();
                    // The virtual media takes every structure row; a real folder takes only tables
                    // named like one of its .dat files, so a folder without .dat files yields a
                    // Media with no tables. A real folder named Virtual is treated as the virtual
                    // media.
                    if ((mediadir == "Virtual" && files.Count == 0) || files.Contains(tablename))
                    {
                        GDPdUTableParameter tableparameter = new GDPdUTableParameter();
                        tableparameter.Name = tablename;
                        tableparameter.Description = (DBNull.Value != exportstructureinfo["Bezeich"]) ? exportstructureinfo["Bezeich"] as string : "";
                        // Filename is later passed to dbo.usp_tableinfo as @filename to look up
                        // the column types; Url names the data file as table name plus .dat.
                        tableparameter.Filename = (DBNull.Value != exportstructureinfo["Filename"]) ? exportstructureinfo["Filename"] as string : "";
                        tableparameter.Url = tablename + _fileextension;
                        // Decimal point and empty digit grouping are fixed for every table and
                        // written as DecimalSymbol and DigitGroupingSymbol.
                        tableparameter.DecimalSymbol = ".";
                        tableparameter.DigitGroupingSymbol = "";
                        tableparameter.VariableLength.ColumnDelimiter = _columndelimiter;
                        tableparameter.VariableLength.RecordDelimiter = _recorddelimiter;
                        tableparameter.VariableLength.TextEncapsulator = _textencapsulator;
                        mediaparameter.TableList.Add(tableparameter);
                    }
                }
                exportstructureinfo.Close();
                // Each media is added even when no table matched it.
                _parameter.MediaList.Add(mediaparameter);
            }
            // Retrieve primary and foreign key informations
            foreach (GDPdUMediaParameter media in _parameter.MediaList)
            {
                foreach (GDPdUTableParameter table in media.TableList)
                {
                    SqlCommand exportprimarykeys = new SqlCommand("SELECT KEY_PRIMAR FROM DTXD030 WHERE STR_PRIMAR = @tablename AND STR_FOREIG = '' AND EXPORTNAME = @exportname", _conn);
                    exportprimarykeys.Parameters.AddWithValue("@tablename", table.Name);
                    exportprimarykeys.Parameters.AddWithValue("@exportname", _exportname);
                    SqlDataReader primarykeyinfo = exportprimarykeys.ExecuteReader();
                    // The primary key row is the DTXD030 row whose STR_FOREIG is empty; only the
                    // first such row's KEY_PRIMAR is used, and a table without one aborts the
                    // whole export.
                    if (!primarykeyinfo.Read())
                    {
                        throw new ApplicationException(String.Format("Primary Key for table '{0}' not found in database '{1}' on server '{2}'.",table.Name, _exportid, _conn.Database, _conn.DataSource));
                    }
                    primarykeys = (DBNull.Value != primarykeyinfo["KEY_PRIMAR"]) ? primarykeyinfo["KEY_PRIMAR"] as string : "";
                    primarykeyinfo.Close();
                    // KEY_PRIMAR is a comma-separated list; 'ID,NR  ' splits into 'ID' and 'NR  ',
                    // and TrimEnd makes them 'ID' and 'NR'.
                    List<string> keylist = new List<string>(primarykeys.Split(','));
                    keylist = keylist.ConvertAll(item => item.TrimEnd());
                    // Primary key columns keep the order given in KEY_PRIMAR and are typed by
                    // GetColumnParameterList.
                    List<GDPdUColumn> columnparameters = GetColumnParameterList(table, keylist);
                    // Retrieve column information for primary key fields
                    table.VariableLength.PrimaryKeyList.AddRange(columnparameters);
                    // ColumnHeader is copied to every table, so GDPdUDocument adds Range/From 2 to
                    // each one.
                    table.VariableLength.ColumnHeader = _columnHeader;
                    // Create command for export columns
                    List<string> fieldlist = new List<string>();
                    // Reads all fields of the table in SORTHELPER order; fields already listed as
                    // primary keys are dropped, so each field appears once, either as
                    // VariablePrimaryKey or as VariableColumn.
                    SqlCommand exportprimarycolumns = new SqlCommand("select FIELDNAME from DTXD020 WHERE EXPORTNAME = @exportname and STRUKTUR = @tablename order by SORTHELPER", _conn);
                    exportprimarycolumns.Parameters.AddWithValue("@exportname", _exportname);
                    exportprimarycolumns.Parameters.AddWithValue("@tablename", table.Name);
                    // Retrieve column information
                    SqlDataReader exportprimarycolumninfo = exportprimarycolumns.ExecuteReader();
                    while (exportprimarycolumninfo.Read())
                    {
                        string columnname = (DBNull.Value != exportprimarycolumninfo["FIELDNAME"]) ? exportprimarycolumninfo["FIELDNAME"] as string : "";
                        // Skip primary keys
                        if (!keylist.Contains(columnname.Trim()))
                        {
                            fieldlist.Add(columnname.Trim());
                        }
                    }
                    exportprimarycolumninfo.Close();
                    // Retrieve column information for fields
                    columnparameters = GetColumnParameterList(table, fieldlist);
                    table.VariableLength.ColumnList.AddRange(columnparameters);
                    // Create command for foreign keys
                    SqlCommand exportforeignkeys = new SqlCommand("SELECT STR_PRIMAR, KEY_FOREIG FROM DTXD030 WHERE STR_FOREIG = @tablename AND STR_FOREIG <> '' AND EXPORTNAME = @exportname", _conn);
                    exportforeignkeys.Parameters.AddWithValue("@tablename", table.Name);
                    exportforeignkeys.Parameters.AddWithValue("@exportname", _exportname);
                    // Retrieve foreign key information
                    SqlDataReader foreignkeyinfo = exportforeignkeys.ExecuteReader();
                    while (foreignkeyinfo.Read())
                    {
                        string foreignkeys = (DBNull.Value != foreignkeyinfo["KEY_FOREIG"]) ? foreignkeyinfo["KEY_FOREIG"] as string : "";
                        string primarytable = (DBNull.Value != foreignkeyinfo["STR_PRIMAR"]) ? foreignkeyinfo["STR_PRIMAR"] as string : "";
                        List<string> foreignkeylist = new List<string>(foreignkeys.Split(','));
                        foreignkeylist = foreignkeylist.ConvertAll(item => item.TrimEnd());
                        GDPdUForeignKey foreignkey = new GDPdUForeignKey();
                        foreignkey.FieldList.AddRange(foreignkeylist);
                        foreignkey.References = primarytable.TrimEnd();
                        table.VariableLength.ForeignKeyList.Add(foreignkey);
                    }
                    foreignkeyinfo.Close();
                }
            }
            // After this Close, further queries on this instance fail, so GetParameter is a
            // one-time call.
            _conn.Close();
            return(_parameter);
        }

        /// <summary>
        /// Method to retrieve column information for given fields in given table
        /// </summary>
        /// <param name="table">GDPdUTableParameter of the table</param>
        /// <param name="fields">List of the field names</param>
        /// <returns>List of GDPdUColumn structures for the given fileds in the given table</returns>
        public List<GDPdUColumn> GetColumnParameterList(GDPdUTableParameter table, List<string> fields)
        {
            // Builds one GDPdUColumn per field, in the given order, running two queries per field:
            // the description from DTXD020 and the type string from dbo.usp_tableinfo; an empty
            // fields list returns an empty list without any query.
            List<GDPdUColumn> parameterlist = new List<GDPdUColumn>();
            foreach (string field in fields)
            {
                string columndescription = null;
                string columnname = null;
                string amsdatatyp = null;
                int accuracy = 0;
                int maxlength = 0;
                SimpleTypeEnum simpletypevalue = SimpleTypeEnum.AlphaNumeric;

                SqlCommand fieldinfoselect = new SqlCommand("SELECT BEZEICH FROM DTXD020 WHERE EXPORTNAME = @exportname AND STRUKTUR = @tablename AND FIELDNAME = @fieldname", _conn);
                fieldinfoselect.Parameters.AddWithValue("@exportname", _exportname);
                fieldinfoselect.Parameters.AddWithValue("@tablename", table.Name);
                fieldinfoselect.Parameters.AddWithValue("@fieldname", field);
                SqlDataReader fieldinfo = fieldinfoselect.ExecuteReader();
                // A field missing from DTXD020 for this export and table aborts with an
                // ApplicationException.
                if (!fieldinfo.Read())
                {
                    throw new ApplicationException(String.Format("Description for Field '{0}' not found in tabel '{1}' in database '{2}' on server '{3}'.", field, table.Name, _exportid, _conn.Database, _conn.DataSource));
                }
                columndescription = (DBNull.Value != fieldinfo["BEZEICH"]) ? fieldinfo["BEZEICH"] as string : "";
                fieldinfo.Close();
                // The procedure is called with the table's Filename and a second argument of 0;
                // its rows are scanned until column_name equals the field exactly and
                // case-sensitively, and that row's typedef is kept.
                SqlCommand freetableinfoselect = new SqlCommand("exec dbo.usp_tableinfo @filename,0 ", _conn);
                freetableinfoselect.Parameters.AddWithValue("@filename", table.Filename);
                SqlDataReader freetableinfo = freetableinfoselect.ExecuteReader();
                while (freetableinfo.Read())
                {
                    columnname = (DBNull.Value != freetableinfo["column_name"]) ? freetableinfo["column_name"] as string : "";
                    if (columnname == field)
                    {
                        amsdatatyp = (DBNull.Value != freetableinfo["typedef"]) ? freetableinfo["typedef"] as string : "";
                        break;
                    }
                }
                freetableinfo.Close();
                // Numeric = numeric numbers
                List<string> numerictype = new List<string>();
                numerictype.Add("bigint");
                numerictype.Add("decimal");
                numerictype.Add("int");
                numerictype.Add("numeric");
                numerictype.Add("smallint");
                numerictype.Add("money");
                numerictype.Add("tinyint");
                numerictype.Add("smallmoney");
                numerictype.Add("bit");
                numerictype.Add("float");
                numerictype.Add("real");
                numerictype.Add("DRADEREXLogic");
                // Alphanumeric = texts
                List<string> alphanumerictype = new List<string>();
                alphanumerictype.Add("char");
                alphanumerictype.Add("text");
                alphanumerictype.Add("varchar");
                alphanumerictype.Add("nchar");
                alphanumerictype.Add("ntext");
                alphanumerictype.Add("nvarchar");
                alphanumerictype.Add("binary");
                alphanumerictype.Add("image");
                alphanumerictype.Add("varbinary");
                alphanumerictype.Add("uniqueidentifier");
                alphanumerictype.Add("xml");
                alphanumerictype.Add("sql_variant");
                alphanumerictype.Add("AMSGUID");
                alphanumerictype.Add("DRADEREXRecID");
                // Date = date types
                List<string> datetype = new List<string>();
                datetype.Add("datetime");
                datetype.Add("smalldatetime");
                datetype.Add("timestamp");
                datetype.Add("AMSdate");
                datetype.Add("AMStime");
                // Retrieve information from this typedef
                if(numerictype.Exists(delegate(string value) { return (amsdatatyp.StartsWith(value, StringComparison.InvariantCultureIgnoreCase)); }))
                {
                    // For "decimal(10, 2)" the space is removed, then the text after the comma
                    // gives accuracy 2; "int" without brackets is Numeric with accuracy 0.
                    simpletypevalue = SimpleTypeEnum.Numeric;
                    amsdatatyp = amsdatatyp.Replace(", ", ",");
                    // Split keeps the text before the first space; without the Replace above,
                    // 'decimal(10, 2)' would be cut to 'decimal(10,'.
                    amsdatatyp = amsdatatyp.Split(" ".ToCharArray())[0];
                    int begin = amsdatatyp.IndexOf("(");
                    int end = amsdatatyp.IndexOf(")");
                    int dig_comma = amsdatatyp.IndexOf(",");
                    // When a comma is present, begin moves to it, so the substring runs from just
                    // after the comma to ')'.
                    if (dig_comma > begin)
                        begin = dig_comma;
                    if (begin >= 0)
                    {
                        simpletypevalue = SimpleTypeEnum.Numeric;
                        amsdatatyp = amsdatatyp.Substring(begin + 1, end - (begin + 1));
                        // From here on amsdatatyp holds only the digits, so the alphanumeric and
                        // date checks below no longer match it.
                        accuracy = Convert.ToInt32(amsdatatyp.Trim());
                    }
                }
                if (alphanumerictype.Exists(delegate(string value) { return (amsdatatyp.StartsWith(value, StringComparison.InvariantCultureIgnoreCase)); }))
                {
                    // For 'nvarchar(40)', begin is 8 and end is 11, so the substring '40' becomes
                    // MaxLength; a type without '(' such as 'text' keeps MaxLength 0, and
                    // GDPdUDocument then writes no MaxLength element.
                    int begin = amsdatatyp.IndexOf("(");
                    int end = amsdatatyp.IndexOf(")");
                    if (begin >= 0)
                    {
                        simpletypevalue = SimpleTypeEnum.AlphaNumeric;
                        amsdatatyp = amsdatatyp.Substring(begin + 1, end - (begin + 1));
                        maxlength = Convert.ToInt32(amsdatatyp.Trim());
                    }
                }
                if (datetype.Exists(delegate(string value) { return (amsdatatyp.StartsWith(value, StringComparison.InvariantCultureIgnoreCase)); }))
                {
                    // Date overrides any earlier match and leaves Accuracy and MaxLength at 0.
                    simpletypevalue = SimpleTypeEnum.Date;
                }
                GDPdUColumn column = new GDPdUColumn();
                column.Name = field;
                column.Description = columndescription;
                column.Type.SimpleType = simpletypevalue;
                // Accuracy is stored only for Numeric and MaxLength only for AlphaNumeric; the
                // other value keeps its default of 0.
                if (simpletypevalue == SimpleTypeEnum.Numeric)
                {
                    column.Type.Accuracy = accuracy;
                }
                if (simpletypevalue == SimpleTypeEnum.AlphaNumeric)
                {
                    column.MaxLength = maxlength;
                }
                parameterlist.Add(column);
            }
            return(parameterlist);
        }
    }
}
