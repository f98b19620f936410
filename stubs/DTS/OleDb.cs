// Stand-in for System.Data.OleDb with the providers SQLOLEDB and Microsoft.Jet.OLEDB.4.0 (Provider.cs): Mono's
// OleDbConnection throws NotImplementedException. It holds only the members SQL2Access calls, declared in
// SQL2Access's namespace so that SQL2Access's own names bind to them before its "using System.Data.OleDb;".
// The schema rowsets Tables, Columns and Provider_Types come from the SQL Server stand-in and the SQLite file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using DTS;

namespace SQL2Access
{
	public static class OleDbSchemaGuid
	{
		public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Provider_Types = new Guid("c8b5222c-5cf3-11ce-ade5-00aa0044773d");
	}

	public class OleDbConnection : IDisposable
	{
		// TYPE_NAME, DATA_TYPE, COLUMN_SIZE, CREATE_PARAMS, IS_LONG, BEST_MATCH of each provider's Provider_Types.
		private static readonly object[][] SqlServerTypes =
		{
			new object[] { "smallint", 2, 5L, null, false, true }, new object[] { "int", 3, 10L, null, false, true },
			new object[] { "real", 4, 7L, null, false, true }, new object[] { "float", 5, 15L, null, false, true },
			new object[] { "money", 6, 19L, null, false, true }, new object[] { "smallmoney", 6, 10L, null, false, false },
			new object[] { "bit", 11, 1L, null, false, true }, new object[] { "tinyint", 17, 3L, null, false, true },
			new object[] { "bigint", 20, 19L, null, false, true }, new object[] { "uniqueidentifier", 72, 16L, null, false, true },
			new object[] { "binary", 128, 8000L, "length", false, false }, new object[] { "varbinary", 128, 8000L, "max length", false, true },
			new object[] { "image", 128, 2147483647L, null, true, false }, new object[] { "char", 129, 8000L, "length", false, false },
			new object[] { "varchar", 129, 8000L, "max length", false, true }, new object[] { "text", 129, 2147483647L, null, true, false },
			new object[] { "nchar", 130, 4000L, "length", false, false }, new object[] { "nvarchar", 130, 4000L, "max length", false, true },
			new object[] { "ntext", 130, 1073741823L, null, true, false }, new object[] { "decimal", 131, 38L, "precision,scale", false, true },
			new object[] { "numeric", 131, 38L, "precision,scale", false, false }, new object[] { "datetime", 135, 23L, null, false, true },
			new object[] { "smalldatetime", 135, 16L, null, false, false }
		};
		private static readonly object[][] JetTypes =
		{
			new object[] { "Short", 2, 5L, null, false, true }, new object[] { "Long", 3, 10L, null, false, true },
			new object[] { "Single", 4, 7L, null, false, true }, new object[] { "Double", 5, 15L, null, false, true },
			new object[] { "Currency", 6, 19L, null, false, true }, new object[] { "DateTime", 7, 8L, null, false, true },
			new object[] { "Bit", 11, 2L, null, false, true }, new object[] { "Byte", 17, 3L, null, false, true },
			new object[] { "GUID", 72, 16L, null, false, true }, new object[] { "BigBinary", 128, 4000L, "max length", false, false },
			new object[] { "LongBinary", 128, 1073741823L, null, true, false }, new object[] { "VarBinary", 128, 510L, "max length", false, true },
			new object[] { "LongText", 130, 536870910L, null, true, false }, new object[] { "VarChar", 130, 255L, "max length", false, true },
			new object[] { "Decimal", 131, 28L, "precision,scale", false, true }
		};

		private DbConnection connection;
		private readonly DbConnectionStringBuilder properties;

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
			properties = new DbConnectionStringBuilder { ConnectionString = connectionString };
		}

		public string ConnectionString { get; private set; }
		public string Provider { get { return Property("Provider"); } }
		public string DataSource { get { return Property("Data Source"); } }
		public string Database { get { return Property("Initial Catalog"); } }
		/// <summary>
		/// Unlike a real OleDbConnection, which returns Open, Closed and the other states itself,
		/// the state here is read from the wrapped connection and is Closed while none is held.
		/// </summary>
		public ConnectionState State { get { return connection == null ? ConnectionState.Closed : connection.State; } }
		internal DbConnection Inner { get { return connection; } }

		private string Property(string name)
		{
			object value;
			return properties.TryGetValue(name, out value) ? Convert.ToString(value) : "";
		}

		/// <summary>
		/// Calling Open while a connection is held just replaces it here, unlike the real
		/// OleDbConnection, which throws InvalidOperationException when opened twice.
		/// </summary>
		public void Open()
		{
			string security = Property("Integrated Security");
			connection = DTS.Provider.Open(Provider, DataSource, Database, Property("User ID"), Property("Password"),
				security.Equals("SSPI", StringComparison.OrdinalIgnoreCase) || security.Equals("true", StringComparison.OrdinalIgnoreCase), 15);
		}

		public void Close()
		{
			if (connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}

		public void Dispose()
		{
			Close();
		}

		// Restrictions: Tables (catalog, schema, table, type), Columns (catalog, schema, table, column),
		// Provider_Types (data type, best match).
		public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
		{
			object[] r = new object[4];
			Array.Copy(restrictions, r, Math.Min(restrictions.Length, 4));
			if (schema == OleDbSchemaGuid.Provider_Types)
			{
				return ProviderTypes(r[0], r[1]);
			}
			if (schema == OleDbSchemaGuid.Tables)
			{
				return Tables(r[2] as string);
			}
			if (schema == OleDbSchemaGuid.Columns)
			{
				return Columns((string)r[2], r[3] as string);
			}
			// Only the Tables, Columns and Provider_Types rowsets are answered; the real provider
			// also serves many others.
			throw new ArgumentException("Schema rowset not supported: " + schema);
		}

		private DataTable ProviderTypes(object dataType, object bestMatch)
		{
			// Holds only six of the Provider_Types columns that the real rowset returns.
			DataTable table = new DataTable("Provider_Types");
			table.Columns.Add("TYPE_NAME", typeof(string));
			table.Columns.Add("DATA_TYPE", typeof(int));
			table.Columns.Add("COLUMN_SIZE", typeof(long));
			table.Columns.Add("CREATE_PARAMS", typeof(string));
			table.Columns.Add("IS_LONG", typeof(bool));
			table.Columns.Add("BEST_MATCH", typeof(bool));
			foreach (object[] type in DTS.Provider.Is(Provider, DTS.Provider.Jet) ? JetTypes : SqlServerTypes)
			{
				if ((dataType == null || Convert.ToInt32(dataType) == (int)type[1]) && (bestMatch == null || Convert.ToBoolean(bestMatch) == (bool)type[5]))
				{
					table.Rows.Add(type);
				}
			}
			return table;
		}

		private DataTable Tables(string name)
		{
			DataTable table = new DataTable("Tables");
			table.Columns.Add("TABLE_CATALOG", typeof(string));
			table.Columns.Add("TABLE_SCHEMA", typeof(string));
			table.Columns.Add("TABLE_NAME", typeof(string));
			table.Columns.Add("TABLE_TYPE", typeof(string));
			// Both stand-ins keep their tables in SQLite.
			using (DbCommand command = connection.CreateCommand())
			{
				command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' ORDER BY name";
				using (DbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						if (name == null || string.Equals(name, reader.GetString(0), StringComparison.OrdinalIgnoreCase))
						{
							// Catalog and schema are always null and every row is typed TABLE, so
							// views and system tables never appear and the type restriction is
							// ignored, unlike the real Tables rowset.
							table.Rows.Add(null, null, reader.GetString(0), "TABLE");
						}
					}
				}
			}
			return table;
		}

		private DataTable Columns(string tableName, string columnName)
		{
			// Holds only a subset of the real Columns rowset's columns.
			DataTable table = new DataTable("Columns");
			table.Columns.Add("TABLE_NAME", typeof(string));
			table.Columns.Add("COLUMN_NAME", typeof(string));
			table.Columns.Add("ORDINAL_POSITION", typeof(long));
			table.Columns.Add("DATA_TYPE", typeof(int));
			table.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(long));
			table.Columns.Add("NUMERIC_PRECISION", typeof(int));
			table.Columns.Add("NUMERIC_SCALE", typeof(short));
			table.Columns.Add("IS_NULLABLE", typeof(bool));
			if (Tables(tableName).Rows.Count == 0)
			{
				return table;
			}
			using (DbCommand command = connection.CreateCommand())
			{
				// name, declared type, length, precision, scale, nullable of each column
				List<object[]> columns = new List<object[]>();
				if (DTS.Provider.Is(Provider, DTS.Provider.Jet))
				{
					command.CommandText = string.Format("PRAGMA table_info([{0}])", tableName);
					using (DbDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							Match size = Regex.Match(reader.GetString(2), @"\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\)");
							columns.Add(new object[] { reader.GetString(1), Regex.Match(reader.GetString(2), @"^\s*(\w*)").Groups[1].Value,
								size.Success ? int.Parse(size.Groups[1].Value) : 0, size.Success ? int.Parse(size.Groups[1].Value) : 0,
								size.Groups[2].Success ? int.Parse(size.Groups[2].Value) : 0, Convert.ToInt64(reader[3]) == 0 && Convert.ToInt64(reader[5]) == 0 });
						}
					}
				}
				else
				{
					command.CommandText = string.Format("SELECT * FROM [{0}] WHERE 1 = 0", tableName);
					using (DbDataReader reader = command.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
					{
						foreach (DataRow column in reader.GetSchemaTable().Rows)
						{
							columns.Add(new object[] { column["ColumnName"], column["DataTypeName"], column["ColumnSize"], column["NumericPrecision"], column["NumericScale"], column["AllowDBNull"] });
						}
					}
				}
				object[][] types = DTS.Provider.Is(Provider, DTS.Provider.Jet) ? JetTypes : SqlServerTypes;
				for (int i = 0; i < columns.Count; i++)
				{
					object[] column = columns[i];
					if (columnName != null && !string.Equals(columnName, (string)column[0], StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					object[] type = Array.Find(types, t => string.Equals((string)t[0], (string)column[1], StringComparison.OrdinalIgnoreCase)) ?? Affinity((string)column[1]);
					bool sized = "length".Equals(type[3]) || "max length".Equals(type[3]) || (bool)type[4];
					bool numeric = "precision,scale".Equals(type[3]);
					table.Rows.Add(tableName, column[0], i + 1, type[1], sized ? (object)Convert.ToInt64(column[2]) : DBNull.Value,
						numeric ? column[3] : DBNull.Value, numeric ? column[4] : DBNull.Value, column[5]);
				}
			}
			return table;
		}

		// The type of a column not declared with one of the provider's type names, after SQLite's affinity rules.
		private static object[] Affinity(string declared)
		{
			string type = declared.ToUpperInvariant();
			if (type.Contains("INT"))
			{
				return new object[] { declared, 3, 10L, null, false, true };
			}
			if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB"))
			{
				return new object[] { declared, 5, 15L, null, false, true };
			}
			return new object[] { declared, 130, 0L, "max length", false, true };
		}
	}

	public class OleDbCommand : IDisposable
	{
		private readonly string commandText;
		private readonly OleDbConnection connection;

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			commandText = cmdText;
			this.connection = connection;
		}

		/// <summary>
		/// Defaults to 0, which ADO.NET treats as no time limit once copied to the inner command; a
		/// real OleDbCommand starts at 30 seconds.
		/// </summary>
		public int CommandTimeout { get; set; }

		// The command is made on the connection as it is open when the reader is asked for.
		public OleDbDataReader ExecuteReader(CommandBehavior behavior)
		{
			DbCommand command = connection.Inner.CreateCommand();
			command.CommandText = commandText;
			command.CommandTimeout = CommandTimeout;
			return new OleDbDataReader(command.ExecuteReader(behavior));
		}

		/// <summary>
		/// Does nothing here, unlike the real OleDbCommand.Dispose, which releases the command.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class OleDbDataReader : IDisposable
	{
		private readonly DbDataReader reader;

		internal OleDbDataReader(DbDataReader reader)
		{
			this.reader = reader;
		}

		public int FieldCount { get { return reader.FieldCount; } }

		public object this[string name] { get { return reader[name]; } }

		public string GetName(int ordinal)
		{
			return reader.GetName(ordinal);
		}

		public bool Read()
		{
			return reader.Read();
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}
}
