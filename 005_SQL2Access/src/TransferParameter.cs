/*
 * Holds the settings of one transfer (connections, source table or query, destination name,
 * overwrite method and flags) and derives the SQL scripts on demand. The constructor checks both
 * connections and fills the fields in a fixed order, because the destination name falls back to
 * the source table name. Several getters query the database each time they are read:
 * RequiredFields, the create scripts and DestinationTableExists. When the system mask option is
 * set, the source query is rewritten so it keeps only rows whose mask passes the configured check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using DRADEREX.Win32;

namespace SQL2Access
{
	public class TransferParameter
	{
		private string sourceTableName = "";
		private string destinationTableSuffix = "";
		private string destinationTableName = "";     // reference of source table name only if not specified explicitly
		/// <summary>
		/// "TMP" followed by the 32 hex digits of a new GUID without dashes, so each instance gets
		/// its own temporary table name.
		/// </summary>
		private string destinationTemporaryTableName = "TMP" + System.Guid.NewGuid().ToString().Replace("-", "");
		private OleDbConnection sourceConnection;
		private OleDbConnection destinationConnection;
		private string sourceTempQuery = "";
		private string sourceQuery;
		private bool considerSystemMask;
		private bool destinationTableExists;
		private bool destinationTableExists_isSet;
		private bool verboseOutput;
		private OverwriteMethod overwriteMethod;
		private string overwriteFilter = "";
		private bool failOnError = true;


		public TransferParameter(string fileName, OleDbConnection source, string srcTableName, string srcQuery, OleDbConnection destin, string dstTableName, string dsTableSuffix, OverwriteMethod method, string overwrite, bool mask, bool fail, bool verbose)
		{
			Initialize(fileName, source, srcTableName, srcQuery, destin, dstTableName, dsTableSuffix, method, overwrite, mask, fail, verbose);
		}


		public event SendText OutputOccurred;

		public OleDbConnection SourceConnection
		{
			get { return this.sourceConnection; }
			set { this.sourceConnection = value; }
		}

		public OleDbConnection DestinationConnection
		{
			get { return this.destinationConnection; }
			set { this.destinationConnection = value; }
		}

		private void SetDestinationTableName(string name, string suffix)
		{
			// An empty name falls back to the source table, e.g. name "" with source Orders and
			// suffix "_bak" gives "Orders_bak".
			destinationTableName = string.Format("{0}{1}", (string.IsNullOrEmpty(name) ? sourceTableName : name), suffix);
		}

		public string SourceTableName
		{
			get { return this.sourceTableName; }
		}

		public string DestinationTableSuffix
		{
			get { return this.destinationTableSuffix; }
		}

		public string DestinationTableName
		{
			get { return this.destinationTableName; }
		}

		public string DestinationTemporaryTableName
		{
			get { return this.destinationTemporaryTableName; }
		}

		public bool DestinationTableExists
		{
			get
			{
				// While the flag is false the value is fetched through Scripting.ExistsTable on
				// the destination connection.
				if (!destinationTableExists_isSet)
				{
					destinationTableExists = Scripting.ExistsTable(destinationConnection, this.destinationTableName);
				}
				return destinationTableExists;
			}
		}

		private void SetSourceQueryAndTableName(string query, string table, bool mask)
		{
			// Either a query or a table name is required; with only a table the query becomes
			// "SELECT * FROM table".
			if (string.IsNullOrEmpty(query) && string.IsNullOrEmpty(table))
			{
				throw new System.ArgumentException("Query or table name missing");
			}

			if (string.IsNullOrEmpty(query))
			{
				sourceTableName = table;
				sourceQuery = "SELECT * FROM " + table;
			}
			else
			{
				// The given table name is kept even with an explicit query; the mask filter and
				// create scripts read columns from it.
				sourceTableName = table;
				sourceQuery = query;
			}

			considerSystemMask = mask;
			// CheckLateBoundConfiguration returns true unless it throws, so the filter is applied
			// whenever mask is set.
			if (considerSystemMask && CheckLateBoundConfiguration())
			{
				sourceQuery = SetSystemMaskFilter(this.sourceTableName, this.sourceQuery);
			}
		}

		public string SourceTempQuery
		{
			get { return this.sourceTempQuery; }
			set { this.sourceTempQuery = value; }
		}

		public string SourceQuery
		{
			get { return this.sourceQuery; }
		}

		public bool ConsiderSystemMask
		{
			get { return this.considerSystemMask; }
		}

		public bool VerboseOutput
		{
			get { return this.verboseOutput; }
			set { this.verboseOutput = value; }
		}

		public OverwriteMethod OverwriteMethod
		{
			get { return this.overwriteMethod; }
		}

		public string OverwriteFilter
		{
			get { return this.overwriteFilter; }
			set { this.overwriteFilter = value; }
		}

		public bool FailOnError
		{
			get { return this.failOnError; }
			set { this.failOnError = value; }
		}


		public string Name
		{
			get { return "SQL2Access"; }
		}

		public string Description
		{
			get { return "Transfers data between a sql server and an access database."; }
		}

		public string Scripting_CreateTableScript
		{
			get
			{
				// Regenerated on every read, which opens the source and destination connections
				// again.
				return Scripting.GenerateCreateTableScript(this.sourceConnection, this.sourceTableName,
					this.destinationConnection, this.destinationTableName, this.RequiredFields);
			}
		}

		public string Scripting_DropTableScript
		{
			get { return String.Format("DROP TABLE {0}", this.destinationTableName); }
		}

		public string Scripting_CreateTempTableScript
		{
			get
			{
				// Reuses the destination script and only swaps the table name for the temporary
				// one.
				string tmptable = this.Scripting_CreateTableScript.Replace("CREATE TABLE " + this.destinationTableName, "CREATE TABLE " + this.destinationTemporaryTableName);
				return tmptable;
			}
		}

		public string Scripting_DropTempTableScript
		{
			get
			{
				string drop = this.Scripting_DropTableScript;
				return drop.Replace("DROP TABLE " + this.destinationTableName, "DROP TABLE " + this.destinationTemporaryTableName);
			}
		}

		public string Scripting_OverwriteScript
		{
			get
			{
				switch (this.overwriteMethod)
				{
					case OverwriteMethod.Overwrite:
						// Overwrite deletes destination rows found in the temporary table; Drop
						// reuses the drop script; Truncate uses the overwrite filter.
						return Scripting.GetDeleteDataScript(this.destinationTableName, this.sourceQuery, this.destinationTemporaryTableName);
					case OverwriteMethod.Drop:
						return this.Scripting_DropTableScript;
					case OverwriteMethod.Truncate:
						return Scripting.GetTruncateTableScript(this.sourceConnection, this.destinationTableName, this.overwriteFilter);
					default:
						return "";
				}
			}
		}

		public List<string> RequiredFields
		{
			// Runs a schema-only read of the source query on every access.
			get { return Scripting.GetQueryFields(this.sourceConnection, this.sourceQuery); }
		}

		public string FileName { get; private set; }


		#region private functions
		private void Initialize(string fileName, OleDbConnection source, string srcTableName, string srcQuery, OleDbConnection destin, string dstTableName, string dsTableSuffix, OverwriteMethod method, string overwrite, bool mask, bool fail, bool verbose)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (destin == null)
			{
				throw new ArgumentNullException("destin");
			}

			// The source query and table name are set before the destination name, since
			// SetDestinationTableName falls back to sourceTableName.
			this.FileName = fileName;
			this.sourceConnection = source;
			this.SetSourceQueryAndTableName(srcQuery, srcTableName, mask);
			this.destinationConnection = destin;
			this.SetDestinationTableName(dstTableName, dsTableSuffix);
			this.overwriteMethod = method;
			this.overwriteFilter = overwrite;
			this.failOnError = fail;
			this.verboseOutput = verbose;
		}

		private bool CheckLateBoundConfiguration()
		{
			// FibuDiamant
			if ((AMSPJCFG.ProductType() & uint.Parse("00004000", System.Globalization.NumberStyles.HexNumber)) != 0)
			{
				// Each product-type bit test sets the matching connected flag before mask checks
				// run.
				AMSPJCFG.FibuDiamantConnected(true);
			}

			// PDM
			if ((AMSPJCFG.ProductType() & uint.Parse("00008000", System.Globalization.NumberStyles.HexNumber)) != 0)
			{
				AMSPJCFG.PDMConnected(true);
			}

			// ServicePortal
			try
			{
				// EntryPointNotFoundException, raised when a native library lacks the called
				// export, is ignored here so a missing entry point does not stop the transfer.
				if ((AMSPJCFG.ProductType() & uint.Parse("00000400", System.Globalization.NumberStyles.HexNumber)) != 0)
				{
					AMSPJCFG.ServicePortalConnected(true);
				}
			}
			catch (System.EntryPointNotFoundException) {}

			// AMSconnect
			try
			{
				if ((AMSPJCFG.ProductType() & uint.Parse("00100000", System.Globalization.NumberStyles.HexNumber)) != 0)
				{
					AMSPJCFG.DraderexConnectConnected(true);
				}
			}
			catch (System.EntryPointNotFoundException) {}

			// methods return false if latebound dll is not registered. No need to stop the process.
			return true;
		}

		private string SetSystemMaskFilter(string table, string query)
		{
			// Leaves the query unchanged when the source table has no SYSTEMMASK column.
			List<string> maskList = new List<string>();
			StringBuilder filteredQuery = new StringBuilder(query);
			StringBuilder filter = new StringBuilder("");
			bool existsSystemMaskField = false;

			// find out if table includes SYSTEMMASK
			List<DataRow> columns = Scripting.GetColumns(this.sourceConnection, this.sourceTableName);
			foreach (DataRow column in columns)
			{
				if (column["COLUMN_NAME"].ToString().ToUpper() == "SYSTEMMASK")
				{
					// Seeds the IN list with NULL and the filter also tests IS NULL, so rows
					// without a mask are always kept once the column exists.
					filter.Append(", NULL");
					existsSystemMaskField = true;
					break;
				}
			}

			if (existsSystemMaskField)
			{
				// find different masks used in the SQL-Server
				string maskQuery = "SELECT DISTINCT SystemMask FROM " + table;
				// Reads each distinct mask value of the source table, trimming trailing spaces.
				OleDbCommand cmd = new OleDbCommand(maskQuery, this.sourceConnection);
				this.sourceConnection.Open();
				cmd.CommandTimeout = 180;

				OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.SequentialAccess);
				while (reader.Read())
				{
					maskList.Add(reader["SystemMask"].ToString().TrimEnd());
				}
				this.sourceConnection.Close();
			}

			if (maskList.Count > 0)
			{
				foreach (string mask in maskList)
				{
					// A blank mask is parsed as zero; masks that pass InSystemMask are added to
					// the IN list as quoted text.
					string intMask = mask.Trim().Length == 0 ? "00000000" : mask;
					uint uMask = uint.Parse(intMask, System.Globalization.NumberStyles.HexNumber);
					if (DRADEREX.Win32.AMSPJCFG.InSystemMask(uMask))
					{
						filter.AppendFormat(", '{0}'", mask);
						if (this.verboseOutput)
						{
							WriteOutput(string.Format("Mask '{0}'({1}) in SystemMask.", mask, uMask));
						}
					}
					else
					{
						if (this.verboseOutput)
						{
							WriteOutput(string.Format("Mask '{0}'({1}) not in SystemMask.", mask, uMask));
						}
					}
				}
			}

			if (filter.Length > 0)
			{
				filter.Remove(0, 1); // remove first comma colon
				int wherePos = filteredQuery.ToString().ToUpper().IndexOf(" WHERE ");
				if (wherePos >= 0)
				{
					filteredQuery.Insert(wherePos + 7, "(");
					// Inserting at index 1 puts the text after that leading space. For example,
					// "SELECT * FROM T WHERE a=1 OR b=2" becomes "... WHERE (a=1 OR b=2 ) AND
					// (SystemMask IS NULL OR SystemMask in (NULL, '1'))".
					filter.Insert(1, ") AND (SystemMask IS NULL OR SystemMask in (");
				}
				else
				{
					// Without a WHERE, e.g. "SELECT * FROM T ORDER BY x" becomes "SELECT * FROM T
					// WHERE (SystemMask IS NULL OR SystemMask in (NULL)) ORDER BY x".
					filter.Insert(1, " WHERE (SystemMask IS NULL OR SystemMask in (");
				}
				filter.Append("))");
				string upperQuery = filteredQuery.ToString().ToUpper();
				int tailPos = filteredQuery.Length;
				// The filter goes before the earliest GROUP BY, HAVING or ORDER BY after any
				// WHERE, or at the end of the query.
				foreach (string clause in new string[] { " GROUP BY ", " HAVING ", " ORDER BY " })
				{
					int clausePos = upperQuery.IndexOf(clause, wherePos >= 0 ? wherePos : 0);
					if (clausePos >= 0 && clausePos < tailPos)
					{
						tailPos = clausePos;
					}
				}
				filteredQuery.Insert(tailPos, filter.ToString());
				if (this.verboseOutput)
				{
					WriteOutput("Additional filter on SystemMask set to query!");
				}
			}
			return filteredQuery.ToString();
		}

		private void WriteOutput(string text)
		{
			if (OutputOccurred == null)
			{
				System.Console.WriteLine(text);
			}
			else
			{
				// Subscribers receive the text after a line break; console output has none.
				OutputOccurred(string.Format("\r\n{0}", text));
			}
		}
		#endregion

		public delegate void SendText(string text);
	}
}
