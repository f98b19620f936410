/*
 * Runs SQL2Access transfers in both directions between the demo database of the server that
 * SqlServerStandIn starts and an .mdb path, which each test creates empty and reads back through
 * Mono.Data.Sqlite. DemoServer is a class fixture, so one server and one database serve every test
 * in the class, while each test instance gets its own temporary folder and file. Parameter builds
 * a TransferParameter whose source and destination connections swap with the direction. Run
 * executes it and collects the trimmed progress lines, and Access and SqlServer return result rows
 * as pipe-joined strings to compare. Tests that change the working directory rely on Dispose to
 * put it back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Mono.Data.Sqlite;
using SQL2Access;
using SQL2Access.Extensions;
using Program.Tests;
using Xunit;

// The system-mask and licence tests change the working directory of the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SQL2Access.Tests
{
	/// <summary>
	/// Starts the SQL Server stand-in from bin/ on a free 127.0.0.1 port with a database "demo" made from the
	/// script below (Windows login through NTLM_USER_FILE, as SQL2Access logs on), and stops it after the tests.
	/// </summary>
	public class DemoServer : IDisposable
	{
		/// <summary>
		/// Temporary folder that holds the server's data folder and the login file; Dispose removes
		/// it.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "sql2access-" + Guid.NewGuid().ToString("N"));
		public readonly string Server;
		private readonly SqlServerStandIn _server;

		public DemoServer()
		{
			string data = Path.Combine(Folder, "sqlserver");
			Directory.CreateDirectory(data);
			// Rows 1 and 2 carry different system masks, and row 3 has NULL in every column but
			// RECORDID and NAME, which gives the empty fields the export and mask tests expect.
			File.WriteAllText(Path.Combine(data, "demo.db.sql"),
				"CREATE TABLE customers (RECORDID int NOT NULL PRIMARY KEY, NAME nvarchar(40), UMSATZ decimal(12,2), ANGELEGT datetime, SYSTEMMASK varchar(8));\n"
				+ "INSERT INTO customers VALUES (1, 'Alpha', 12.5, '2024-01-02 00:00:00', '00000001');\n"
				+ "INSERT INTO customers VALUES (2, 'Beta', 100.25, '2024-02-03 10:00:00', '00000010');\n"
				+ "INSERT INTO customers VALUES (3, 'Gamma', NULL, NULL, NULL);\n");
			string users = Path.Combine(Folder, "ntlm.txt");
			// One line with a domain, the current user's name and a password, so the Windows login
			// of the user running the tests is known to the server.
			File.WriteAllText(users, "WORKGROUP:" + Environment.UserName + ":secret\n");
			// Set before the server process starts, because a started process inherits this
			// process's environment.
			Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
			_server = new SqlServerStandIn(data);
			Server = _server.Server;
		}

		public void Dispose()
		{
			// The server is stopped before the data folder it was given is deleted.
			_server.Dispose();
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// xUnit builds a new instance for each test, so the constructor, the fields and Dispose run
	/// once per test, while the one DemoServer is shared.
	/// </summary>
	public class SQL2AccessTests : IClassFixture<DemoServer>, IDisposable
	{
		private readonly DemoServer _server;
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "sql2access-test-" + Guid.NewGuid().ToString("N"));
		private readonly string _access;
		/// <summary>
		/// Captured at construction so that Dispose can put back the working directory that the
		/// licence and system-mask tests change.
		/// </summary>
		private readonly string _directory = Directory.GetCurrentDirectory();

		public SQL2AccessTests(DemoServer server)
		{
			_server = server;
			_access = Path.Combine(_folder, "data", "x", "out.mdb");
			Directory.CreateDirectory(Path.GetDirectoryName(_access));
			// A zero-byte file at data/x/out.mdb. The licence test relies on this depth, because
			// the file's grandparent is the data folder.
			File.WriteAllBytes(_access, new byte[0]);
		}

		public void Dispose()
		{
			// Restored before the folder is deleted, because the working directory may lie inside
			// that folder.
			Directory.SetCurrentDirectory(_directory);
			Directory.Delete(_folder, true);
		}

		// The connections as SQL2AccessCmd builds them; the first is always the source.
		private TransferParameter Parameter(bool export, string table, string query, string suffix, OverwriteMethod method, string filter, bool mask, bool fail)
		{
			// Export reads from the SQL Server connection and writes to the Access one, and import
			// swaps them. mask and fail are passed on as the system-mask switch and fail on error,
			// and on import the suffix extends the destination name, as _imp turns orders into
			// orders_imp.
			string sql = string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog=demo;Integrated Security=SSPI", _server.Server);
			string access = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;User Id=Admin;Data Source={0};Persist Security Info=False", _access);
			return new TransferParameter(_access, new OleDbConnection(export ? sql : access), table, query, new OleDbConnection(export ? access : sql), null, suffix, method, filter, mask, fail, true);
		}

		private static bool Run(TransferParameter parameter, List<string> output)
		{
			using (SQL2Access transfer = new SQL2Access(parameter))
			{
				// Each output text is trimmed before it is kept, so the expected lines carry no
				// surrounding whitespace or line ends.
				transfer.OutputOccurred += text => output.Add(text.Trim());
				// Execute's boolean is returned, and the using block disposes the transfer even
				// when Execute throws.
				return transfer.Execute();
			}
		}

		private List<string> Access(string sql)
		{
			List<string> rows = new List<string>();
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + _access))
			{
				connection.Open();
				SqliteCommand command = new SqliteCommand(sql, connection);
				using (SqliteDataReader reader = command.ExecuteReader())
					while (reader.Read())
					{
						object[] values = new object[reader.FieldCount];
						reader.GetValues(values);
						// The columns are joined with |, and a DBNull value becomes an empty
						// string. So row 3 of customers, with three NULL columns, reads
						// 3|Gamma|||.
						rows.Add(string.Join("|", values));
					}
			}
			return rows;
		}

		private void AccessExecute(string sql)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + _access))
			{
				connection.Open();
				new SqliteCommand(sql, connection).ExecuteNonQuery();
			}
		}

		private List<string> SqlServer(string sql)
		{
			List<string> rows = new List<string>();
			// Logs on with a SQL login instead of the Windows login the transfers use, and builds
			// rows the same way Access does.
			using (SqlConnection connection = new SqlConnection(string.Format("Data Source={0};Initial Catalog=demo;User ID=sa;Password=x", _server.Server)))
			{
				connection.Open();
				using (SqlDataReader reader = new SqlCommand(sql, connection).ExecuteReader())
					while (reader.Read())
					{
						object[] values = new object[reader.FieldCount];
						reader.GetValues(values);
						rows.Add(string.Join("|", values));
					}
			}
			return rows;
		}

		[Fact]
		public void ExportToMissingTableCreatesItFromTheSourceSchemaAndCopiesAllRows()
		{
			List<string> output = new List<string>();
			Assert.True(Run(Parameter(true, "customers", null, "", OverwriteMethod.Nothing, null, false, true), output));

			// A missing destination table adds a create step ahead of the copy, and the copy
			// reports three rows.
			Assert.Equal(new[] { "create table customers.", "finished create table customers.", "transform data to customers.", "3 Rows copied.", "finished transform data to customers." }, output);
			// SQL Server types mapped to Jet's: int, nvarchar(40), decimal(12,2) with its precision and scale, datetime.
			Assert.Equal("CREATE TABLE customers ([RECORDID] Long , \n[NAME] VarChar (40), \n[UMSATZ] Decimal (12, 2), \n[ANGELEGT] DateTime , \n[SYSTEMMASK] VarChar (8))",
				Access("SELECT sql FROM sqlite_master WHERE name = 'customers'")[0].Replace(Environment.NewLine, "\n"));
			// Row 2 is left out of this check. The expected date goes through DateTime.ToString
			// under the current culture, as string.Join formats the value read back.
			Assert.Equal(new[] { "1|Alpha|12.5|" + new DateTime(2024, 1, 2) + "|00000001", "3|Gamma|||" },
				Access("SELECT RECORDID, NAME, UMSATZ, ANGELEGT, SYSTEMMASK FROM customers WHERE RECORDID <> 2 ORDER BY RECORDID"));
		}

		[Fact]
		public void ExportWithNothingAppendsToTheExistingTable()
		{
			// Only RECORDID and NAME are set on row 9, so its other columns stay NULL.
			AccessExecute("CREATE TABLE customers ([RECORDID] Long, [NAME] VarChar(40), [UMSATZ] Decimal(12, 2), [ANGELEGT] DateTime, [SYSTEMMASK] VarChar(8)); INSERT INTO customers (RECORDID, NAME) VALUES (9, 'Old')");
			List<string> output = new List<string>();
			Assert.True(Run(Parameter(true, "customers", null, "", OverwriteMethod.Nothing, null, false, true), output));

			Assert.Equal("transform data to customers.", output[0]);
			// With Nothing, no create or delete step runs, and the three source rows are added
			// beside row 9.
			Assert.Equal(new[] { "1|Alpha", "2|Beta", "3|Gamma", "9|Old" }, Access("SELECT RECORDID, NAME FROM customers ORDER BY RECORDID"));
		}

		[Fact]
		public void ExportWithOverwriteReplacesRowsByRecordIdThroughATemporaryTable()
		{
			AccessExecute("CREATE TABLE customers ([RECORDID] Long, [NAME] VarChar(40)); INSERT INTO customers VALUES (2, 'Old'); INSERT INTO customers VALUES (9, 'Kept')");
			List<string> output = new List<string>();
			TransferParameter parameter = Parameter(true, "customers", null, "", OverwriteMethod.Overwrite, null, false, true);
			// The temporary table's name is read before the run, because the step names contain
			// it.
			string temporary = parameter.DestinationTemporaryTableName;
			Assert.True(Run(parameter, output));

			// Lines that start with finished or end in Rows copied. are dropped, which leaves only
			// the order in which the steps start.
			Assert.Equal(new[] { "create table " + temporary + ".", "transform data to " + temporary + ".", "delete data from customers.", "transform data to customers.", "drop table " + temporary + "." },
				output.FindAll(line => !line.StartsWith("finished") && !line.EndsWith("Rows copied.")));
			// Row 2 Old is replaced by Beta and row 9 Kept survives, so the delete step removes
			// only rows that also come from the source.
			Assert.Equal(new[] { "1|Alpha", "2|Beta", "3|Gamma", "9|Kept" }, Access("SELECT RECORDID, NAME FROM customers ORDER BY RECORDID"));
			// Only customers is left afterwards, so the temporary table does not outlive the run.
			Assert.Equal(new[] { "customers" }, Access("SELECT name FROM sqlite_master WHERE type = 'table'"));
		}

		[Fact]
		public void ExportWithTruncateDeletesTheFilteredRowsBeforeCopying()
		{
			AccessExecute("CREATE TABLE customers ([RECORDID] Long, [NAME] VarChar(40)); INSERT INTO customers VALUES (7, 'Gone'); INSERT INTO customers VALUES (8, 'Kept')");
			List<string> output = new List<string>();
			// The filter picks the destination rows that the truncate step deletes (7 but not 8),
			// and the query limits the copy to RECORDID 1, which leaves 1 and 8.
			Assert.True(Run(Parameter(true, "customers", "SELECT RECORDID, NAME FROM customers WHERE RECORDID = 1", "", OverwriteMethod.Truncate, "NAME = 'Gone'", false, true), output));

			Assert.Equal("truncate table customers.", output[0]);
			Assert.Equal(new[] { "1|Alpha", "8|Kept" }, Access("SELECT RECORDID, NAME FROM customers ORDER BY RECORDID"));
		}

		[Fact]
		public void ExportWithDropRecreatesTheTableFromTheSourceSchema()
		{
			// The existing table shares no column with the source, and after the drop and create
			// all three rows are copied into it.
			AccessExecute("CREATE TABLE customers ([OTHER] VarChar(10)); INSERT INTO customers VALUES ('x')");
			List<string> output = new List<string>();
			Assert.True(Run(Parameter(true, "customers", null, "", OverwriteMethod.Drop, null, false, true), output));

			Assert.Equal(new[] { "drop table customers.", "finished drop table customers.", "create table customers." }, output.GetRange(0, 3));
			Assert.Equal(new[] { "1|Alpha", "2|Beta", "3|Gamma" }, Access("SELECT RECORDID, NAME FROM customers ORDER BY RECORDID"));
		}

		[Fact]
		public void ImportCreatesTheSqlServerTableFromTheAccessSchemaAndCopiesAllRows()
		{
			AccessExecute("CREATE TABLE orders ([ORDERID] Long NOT NULL, [TEXT] VarChar (20), [AMOUNT] Decimal (10, 2), [DUE] DateTime, [NOTE] LongText, [DONE] Bit);"
				+ "INSERT INTO orders VALUES (1, 'first', 10.5, '2024-03-04 00:00:00', 'a note', 1); INSERT INTO orders VALUES (2, 'second', NULL, NULL, NULL, 0)");
			List<string> output = new List<string>();
			// Import reads the orders table from the .mdb file and writes it to SQL Server under
			// the table name plus _imp.
			Assert.True(Run(Parameter(false, "orders", null, "_imp", OverwriteMethod.Nothing, null, false, true), output));

			Assert.Equal("create table orders_imp.", output[0]);
			// Jet types mapped to SQL Server's.
			Assert.Equal("CREATE TABLE orders_imp ([ORDERID] int , \n[TEXT] nvarchar (20), \n[AMOUNT] decimal (10, 2), \n[DUE] datetime , \n[NOTE] ntext , \n[DONE] bit )",
				SqlServer("SELECT sql FROM sqlite_master WHERE name = 'orders_imp'")[0].Replace(Environment.NewLine, "\n"));
			// Row 2's NULL AMOUNT and NOTE read as empty fields, which gives 2|second||.
			Assert.Equal(new[] { "1|first|10.5|a note", "2|second||" }, SqlServer("SELECT ORDERID, TEXT, AMOUNT, NOTE FROM orders_imp ORDER BY ORDERID"));
		}

		[Fact]
		public void AFailingStepFailsThePackageOrIsReportedAfterTheRunWithoutFailOnError()
		{
			// The existing table lacks NAME, which the pump writes.
			AccessExecute("CREATE TABLE customers ([RECORDID] Long)");
			List<string> output = new List<string>();
			// fail is true here, so the failed copy stops the package, Run returns false and no
			// row reaches customers.
			Assert.False(Run(Parameter(true, "customers", "SELECT RECORDID, NAME FROM customers", "", OverwriteMethod.Nothing, null, false, true), output));
			Assert.Contains("Package failed because Step 'transform data to customers' failed.", output);
			Assert.Contains(output, line => line.Contains("no column named NAME"));
			Assert.Empty(Access("SELECT * FROM customers"));

			// Without fail on error the package runs on, and each failed step is listed with its error.
			output.Clear();
			// With fail false the run still returns false, and the error is reported on a line
			// that names the step.
			Assert.False(Run(Parameter(true, "customers", "SELECT RECORDID, NAME FROM customers", "", OverwriteMethod.Nothing, null, false, false), output));
			Assert.Contains(output, line => line.StartsWith("'transform data to customers' failed") && line.Contains("no column named NAME"));
		}

		[Fact]
		public void SystemMaskFilterKeepsTheMasksTheLicenceAccepts()
		{
			// The demo system's licence (amspjcfg.ini) has the system mask 0000000F; a missing mask reads as blank.
			Directory.SetCurrentDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo-system", "bin"));
			// mask true makes the parameter add the licence's system-mask condition to
			// SourceQuery. With no query given, the query is SELECT * over the table, with a
			// double space before WHERE.
			TransferParameter parameter = Parameter(true, "customers", null, "", OverwriteMethod.Nothing, null, true, true);
			Assert.Equal("SELECT * FROM customers  WHERE (SystemMask IS NULL OR SystemMask in (NULL, '00000001', ''))", parameter.SourceQuery);
			List<string> output = new List<string>();
			// Row 2, whose mask 00000010 is not in the list, is not exported.
			Assert.True(Run(parameter, output));
			// A row without a mask is kept.
			Assert.Equal(new[] { "1|00000001", "3|" }, Access("SELECT RECORDID, SYSTEMMASK FROM customers ORDER BY RECORDID"));

			// A query's own condition is put in parentheses before the mask condition, which comes before an ORDER BY.
			Assert.Equal("SELECT * FROM customers WHERE (RECORDID = 2 OR RECORDID = 1 ) AND (SystemMask IS NULL OR SystemMask in (NULL, '00000001', ''))",
				Parameter(true, "customers", "SELECT * FROM customers WHERE RECORDID = 2 OR RECORDID = 1", "", OverwriteMethod.Nothing, null, true, true).SourceQuery);
			// The ORDER BY is moved behind the mask condition, and the query's own condition keeps
			// its trailing space inside the parentheses.
			Assert.Equal("SELECT * FROM customers WHERE (RECORDID <> 2 ) AND (SystemMask IS NULL OR SystemMask in (NULL, '00000001', '')) ORDER BY RECORDID",
				Parameter(true, "customers", "SELECT * FROM customers WHERE RECORDID <> 2 ORDER BY RECORDID", "", OverwriteMethod.Nothing, null, true, true).SourceQuery);
		}

		[Fact]
		public void LicenceIsSearchedBelowTheAccessFilesGrandparentWhenTheWorkingDirectoryHasNone()
		{
			// The licence file sits in data/bin, next to data/x, which holds the .mdb file.
			string licence = Path.Combine(_folder, "data", "bin");
			Directory.CreateDirectory(licence);
			File.WriteAllBytes(Path.Combine(licence, "amspjcfg.dll"), new byte[0]);
			Directory.CreateDirectory(Path.Combine(_folder, "empty"));
			// The working directory starts in an empty folder that has no licence file.
			Directory.SetCurrentDirectory(Path.Combine(_folder, "empty"));

			Parameter(true, "customers", null, "", OverwriteMethod.Nothing, null, false, true).EnsureCurrentDirectoryHasLicense();

			// The method moves the working directory to the folder where it found the licence, and
			// Dispose later restores it.
			Assert.Equal(licence, Directory.GetCurrentDirectory());
		}

		[Fact]
		public void TruncateScriptIsADeleteExceptWithoutFilterFromAnAccessSource()
		{
			OleDbConnection sql = new OleDbConnection("Provider=SQLOLEDB;Data Source=(local);Initial Catalog=demo;Integrated Security=SSPI");
			OleDbConnection access = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;User Id=Admin;Data Source=x.mdb");
			// The connection decides the script: with the SQLOLEDB connection a null filter gives
			// a plain DELETE, and with the Jet connection an empty filter gives TRUNCATE TABLE.
			Assert.Equal("DELETE FROM T", Scripting.GetTruncateTableScript(sql, "T", null));
			Assert.Equal("DELETE FROM T WHERE A = 1 ", Scripting.GetTruncateTableScript(sql, "T", "A = 1"));
			Assert.Equal("TRUNCATE TABLE T", Scripting.GetTruncateTableScript(access, "T", ""));
			// A filter gives a DELETE with a WHERE clause and a trailing space for both
			// connections.
			Assert.Equal("DELETE FROM T WHERE A = 1 ", Scripting.GetTruncateTableScript(access, "T", "A = 1"));
		}
	}
}
