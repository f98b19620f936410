/*
 * Static helpers that read OLE DB schema information and build the SQL text a transfer needs:
 * column lists, query field names, table existence checks, a CREATE TABLE statement with provider
 * type mapping, and truncate or delete scripts. Each method that talks to the database opens the
 * passed connection and closes it again before returning, so callers hand in closed connections.
 * The type mapping works as a pipeline: GenerateCreateTableScript reads source columns in ordinal
 * order, GetDestinType asks the destination provider for a matching type per column, and
 * ColumnToString formats the column definition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace SQL2Access
{
	public static class Scripting
	{
		private static DataTable GetProviderTypes(OleDbConnection connection)
		{
			DataTable destinTypes = new DataTable();
			connection.Open();

			if (connection.State == ConnectionState.Open)
			{
				destinTypes = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[] { });
			}
			connection.Close();

			return destinTypes;
		}

		/// <summary>
		/// TRUNCATE is only produced when there is no filter and the provider is not SQLOLEDB;
		/// otherwise a DELETE is built, e.g. table T with filter "x=1" gives "DELETE FROM T WHERE
		/// x=1 ".
		/// </summary>
		public static string GetTruncateTableScript(OleDbConnection sourceConnection, string tableName, string filter)
		{
			if (string.IsNullOrEmpty(filter) && sourceConnection.Provider != "SQLOLEDB")
			{
				return string.Format("TRUNCATE TABLE {0}", tableName);
			}
			else
			{
				return string.IsNullOrEmpty(filter) ? string.Format("DELETE FROM {0}", tableName) : string.Format("DELETE FROM {0} WHERE {1} ", tableName, filter);
			}
		}

		/// <summary>
		/// Example: table Orders, query "SELECT * FROM Orders WHERE x=1", temp TMPabc gives "DELETE
		/// FROM Orders WHERE RECORDID IN (SELECT RECORDID FROM TMPabc WHERE X=1 )". The appended
		/// space lets "FROM ORDERS " also match when the table name ends the query, and the whole
		/// query text is uppercased.
		/// </summary>
		public static string GetDeleteDataScript(string tableName, string query, string temporaryTableName)
		{
			query = query + " ";
			return string.Format("DELETE FROM {0} WHERE RECORDID IN (SELECT RECORDID {1})", tableName, (query.ToUpper().Replace("FROM " + tableName.ToUpper() + " ", "FROM " + temporaryTableName + " ")).Substring(query.ToUpper().IndexOf("FROM")));
		}


		/// <summary>
		/// The restriction array is catalog, schema, table name; if the connection does not reach
		/// the Open state an empty list is returned.
		/// </summary>
		public static List<DataRow> GetColumns(OleDbConnection connection, string tableName)
		{
			DataTable sourceColumns = new DataTable(tableName);
			connection.Open();

			if (connection.State == System.Data.ConnectionState.Open)
			{
				sourceColumns = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName });
			}
			connection.Close();
			DataRow[] rows = new DataRow[sourceColumns.Rows.Count];
			sourceColumns.Rows.CopyTo(rows, 0);
			List<DataRow> columns = new List<DataRow>(rows);

			return columns;
		}

		/// <summary>
		/// SchemaOnly returns only column metadata, so the field names are read without fetching
		/// rows; an empty or null query gives an empty list without opening the connection.
		/// </summary>
		public static List<string> GetQueryFields(OleDbConnection connection, string query)
		{
			List<string> fields = new List<string>();

			if (!string.IsNullOrEmpty(query))
			{
				connection.Open();
				using (OleDbCommand cmd = new OleDbCommand(query, connection))
				{
					cmd.CommandTimeout = 180;
					using (OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
					{
						for (int c = 0; c < reader.FieldCount; c++)
						{
							fields.Add(reader.GetName(c));
						}
					}
				}
				connection.Close();
			}

			return fields;
		}

		/// <summary>
		/// Returns an empty string when no source column passes the requiredFields check; an empty
		/// requiredFields list means every source column is used.
		/// </summary>
		public static string GenerateCreateTableScript(OleDbConnection sourceConnection, string sourceTablename,
					OleDbConnection destinationConnection, string destinTableName, List<string> requiredFields)
		{

			String create = "";
			sourceConnection.Open();
			if (sourceConnection.State == ConnectionState.Open)
			{
				DataTable sourceColumns = sourceConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, sourceTablename });
				if (sourceColumns.Rows.Count > 0)
				{
					DataRow[] sourceColumnsOrdered = sourceColumns.Select("", "ORDINAL_POSITION ASC");
					foreach (DataRow column in sourceColumnsOrdered)
					{
						// Field names are matched case-insensitively against COLUMN_NAME, so
						// "name" in the query selects column Name.
						if (requiredFields.Count == 0 || requiredFields.Exists(fieldname => string.Compare(fieldname,
                                                                                  column["COLUMN_NAME"].ToString(),
																				  StringComparison.InvariantCultureIgnoreCase) == 0))
						{
							// Each definition is written as a newline, the text and ", ";
							// GetDestinType opens and closes the destination connection once for
							// each column.
							create += string.Format("{0}{1}", Environment.NewLine, Scripting.ColumnToString(column, Scripting.GetDestinType(column, destinationConnection)) + ", ");
						}
					}
				}
				else
				{
					throw new Exception(string.Format("No fields found for table {0} in {1}{2}{1}Provider={3}", sourceTablename, Environment.NewLine, sourceConnection.DataSource, sourceConnection.Provider));
				}
			}
			else
			{
				throw new Exception(string.Format("Source Connection cannot be opened.{0}{1}", Environment.NewLine, sourceConnection.ConnectionString));
			}
			sourceConnection.Close();
			// Substring drops the first character and the trailing ", ", e.g. two columns give
			// "CREATE TABLE D ([Id] int , [Name] varchar (80))" after the newline separators.
			create = (create.Length > 3) ? string.Format("CREATE TABLE {0} ({1})", destinTableName, create.ToString().Substring(1, create.Length - 3)) : "";

			return create;
		}

		/// <summary>
		/// The destination type's CREATE_PARAMS decides the suffix: "max length" or "length" with
		/// length 80 gives "(80)", "precision,scale" with 8 and 2 gives "(8, 2)", anything else
		/// gives none.
		/// </summary>
		private static string ColumnToString(DataRow column, DataRow type)
		{
			string definition = "";
			switch (Convert.ToString(type["CREATE_PARAMS"]).ToLower())
			{
				case "max length":
					//Max length specified in the data type of the column, e.g. a VARCHAR(80) column would require the length to be specified. 
					definition = "(" + (column["CHARACTER_MAXIMUM_LENGTH"] == null ? null : column["CHARACTER_MAXIMUM_LENGTH"].ToString()) + ")";
					break;
				case "length":
					//Length specified indicates that the CHARACTER_MAXIMUM_LENGTH column indicates the length. Some types, such as DBTYPE_WSTR (nvarchar) charge either 2 or 4 bytes for the terminating character. 
					definition = "(" + (column["CHARACTER_MAXIMUM_LENGTH"] == null ? null : column["CHARACTER_MAXIMUM_LENGTH"].ToString()) + ")";
					break;
				case "precision,scale":
					//Precision and scale are specified in the data type of the column, e.g. a DECIMAL(8, 2) column would require the precision and the scale to be specified.
					definition = "(" + (column["NUMERIC_PRECISION"] == null ? null : column["NUMERIC_PRECISION"].ToString()) + ", " + (column["NUMERIC_SCALE"] == null ? null : column["NUMERIC_SCALE"].ToString()) + ")";
					break;
				default:
					break;
			}
			return new StringBuilder().AppendFormat("[{0}] {1} {2}", column["COLUMN_NAME"], type["TYPE_NAME"], definition).ToString();
		}

		/// <summary>
		/// Looks up provider types by the source DATA_TYPE, then by DATA_TYPE plus one, then by a
		/// fixed type code with BEST_MATCH true, throwing when all three come back empty.
		/// </summary>
		private static DataRow GetDestinType(DataRow type, OleDbConnection connection)
		{
			short oleTypeText = 7;
			DataRow ret = null;

			connection.Open();
			if (connection.State == System.Data.ConnectionState.Open)
			{
				// Only the code used in the last fallback differs between SQLOLEDB and other
				// providers.
				if (connection.Provider == "SQLOLEDB")
				{
					oleTypeText = 135;
				}

				DataTable destinType = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[] { Convert.ToUInt16(type["DATA_TYPE"]), null });
				if (destinType.Rows.Count == 0)
				{
					destinType.Dispose();
					destinType = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[] { Convert.ToUInt16(Convert.ToInt32(type["DATA_TYPE"]) + 1), null });

					if (destinType.Rows.Count == 0)
					{
						destinType.Dispose();
						//in some cases, text value is not instanced with +1 offsett. This is often the case with SQL Server. 
						destinType = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[] { Convert.ToUInt16(oleTypeText), true });
						if (destinType.Rows.Count == 0)
						{
							throw new ApplicationException("Cannot find type " + type["DATA_TYPE"].ToString());
						}
					}
				}

				// A single candidate is taken as is; only with several candidates does the column
				// size matter.
				if (destinType.Rows.Count == 1)
				{
					ret = destinType.Rows[0];
				}
				else
				{
					string filter = "";
					string order = "BEST_MATCH DESC";
					// A source length of zero puts long types first in the ordering.
					if (!Convert.IsDBNull(type["CHARACTER_MAXIMUM_LENGTH"]) && Convert.ToInt32(type["CHARACTER_MAXIMUM_LENGTH"]) == 0)
					{
						order = "IS_LONG DESC";
					}
					DataRow[] rows = destinType.Select(filter, order);

					// Only the first row of the sorted candidates is examined, because the loop
					// always breaks after one pass; its CREATE_PARAMS decides the size filter.
					foreach (var temp in rows)
					{
						string param = "", orderBy = "COLUMN_SIZE ASC";
						switch (temp[destinType.Columns["CREATE_PARAMS"].Ordinal].ToString())
						{
							case "length":
								param = "COLUMN_SIZE >= " + (type["CHARACTER_MAXIMUM_LENGTH"] == null ? null : type["CHARACTER_MAXIMUM_LENGTH"].ToString()) + " AND CREATE_PARAMS = 'length'";
								break;
							case "max length":
								param = "COLUMN_SIZE >= " + (type["CHARACTER_MAXIMUM_LENGTH"] == null ? null : type["CHARACTER_MAXIMUM_LENGTH"].ToString()) + " AND CREATE_PARAMS = 'max length'";
								break;
							case "precision,scale": //we can't go beyond this, just hit our nearest best.
								// Precision and scale are summed as a minimum size, e.g. 8 and 2
								// give "COLUMN_SIZE >= 10".
								param = "COLUMN_SIZE >= " + Convert.ToString(Convert.ToInt32(type["NUMERIC_PRECISION"]) + Convert.ToInt32(type["NUMERIC_SCALE"]));
								break;
							default:
								if (!Convert.IsDBNull(type["CHARACTER_MAXIMUM_LENGTH"]) && Convert.ToInt32(type["CHARACTER_MAXIMUM_LENGTH"]) == 0)
								{
									param = "COLUMN_SIZE >= " + (type["CHARACTER_MAXIMUM_LENGTH"] == null ? null : type["CHARACTER_MAXIMUM_LENGTH"].ToString()) + " AND IS_LONG = 1";
									orderBy = "COLUMN_SIZE DESC";
								}
								else
								{
									param = "BEST_MATCH = 1";
								}
								break;
						}

						// Smallest fitting size first, e.g. length 80 with candidates of 255 and
						// 65535 picks 255; with no match the largest candidate is used.
						DataRow[] match = destinType.Select(param, orderBy);
						if (match.Length == 0)
						{
							ret = destinType.Select("", "COLUMN_SIZE DESC")[0];
						}
						else
						{
							ret = match[0];
						}
						break;
					}
				}
			}
			// If the connection never opened, null is returned.
			connection.Close();
			return ret;
		}

		/// <summary>
		/// When the destination exists and overwrite is set, only source columns whose names also
		/// occur in the destination (case-insensitive) are kept; otherwise the required fields or,
		/// for an empty list, all source columns.
		/// </summary>
		public static List<DataRow> GetCommonColumns(OleDbConnection sourceConnection, string sourceTableName, OleDbConnection destinationConnection, string destinationTableName, List<string> requiredFields, bool overwrite)
		{
			List<DataRow> commonColumns = new List<DataRow>();
			List<DataRow> srcColumns = GetColumns(sourceConnection, sourceTableName);
			List<DataRow> destinColumns = GetColumns(destinationConnection, destinationTableName);

			// ist Zieltabelle vorhanden? (Sollte implizit immer vorliegen im Falle des SQL2Access-Dienst)
			if (ExistsTable(destinationConnection, destinationTableName) & overwrite)
			{
				srcColumns.ForEach(srcCol =>
								   {
									   if (destinColumns.Exists(dstCol => (string.Compare(srcCol["COLUMN_NAME"].ToString(), dstCol["COLUMN_NAME"].ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)))
									   {
										   commonColumns.Add(srcCol);
									   }
								   });
			}
			else // falls destination table nicht existiert, wird sie komplett erstellt, RequiredFields setzen
			{
				if (requiredFields.Count > 0)
				{
					srcColumns.ForEach(srcCol =>
									   {
										   if (requiredFields.Exists(dstCol => (string.Compare(srcCol["COLUMN_NAME"].ToString(), dstCol, StringComparison.InvariantCultureIgnoreCase) == 0)))
										   {
											   commonColumns.Add(srcCol);
										   }
									   });
				}
				else
				{
					commonColumns = srcColumns;
				}
			}

			return commonColumns;
		}

		/// <summary>
		/// Keeps tables whose names start with the filter, compared case-insensitively after
		/// trimming its trailing spaces; an empty filter returns all tables.
		/// </summary>
		public static List<string> GetTableNames(OleDbConnection connection, string filter)
		{
			List<string> tables = new List<string>();
			connection.Open();

			if (connection.State == System.Data.ConnectionState.Open)
			{
				DataTable schemaTables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

				foreach (DataRow table in schemaTables.Rows)
				{
					if (Convert.ToString(table["TABLE_NAME"]).ToUpper().StartsWith(filter.TrimEnd().ToUpper()))
					{
						tables.Add(Convert.ToString(table["TABLE_NAME"]));
					}
				}
			}
			connection.Close();

			return tables;
		}

		/// <summary>
		/// The name first acts as a prefix filter and then must match exactly, so "Order" finds
		/// "Orders" in the list but still returns false.
		/// </summary>
		public static bool ExistsTable(OleDbConnection connection, string tableName)
		{
			List<string> tables = GetTableNames(connection, tableName);
			return tables.Exists(table => string.Compare(tableName, table, StringComparison.InvariantCultureIgnoreCase) == 0);
		}
	}
}
