/*
 * Runs SQL2AccessCmd.exe under mono as a separate process against the demo database of a server
 * started once per test class, and checks its exit code, its standard output and the rows it
 * leaves behind. Each test gets its own temporary folder, which is used as the working directory
 * and holds an empty out.mdb. Row counts are read back through Mono.Data.Sqlite and imported rows
 * through SqlClient.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Mono.Data.Sqlite;
using Program.Tests;
using Xunit;

namespace SQL2AccessCmd.Tests
{
	/// <summary>
	/// Starts the SQL Server stand-in from bin/ on a free 127.0.0.1 port with a database "demo" (Windows login
	/// through NTLM_USER_FILE, as SQL2AccessCmd logs on), and stops it after the tests.
	/// </summary>
	public class DemoServer : IDisposable
	{
		/// <summary>
		/// Taken from SqlServerStandIn: the folder above the test assembly that holds Program.sln,
		/// below which bin/SQL2AccessCmd.exe is found.
		/// </summary>
		public readonly string Root = SqlServerStandIn.Root;
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "sql2accesscmd-" + Guid.NewGuid().ToString("N"));
		public readonly string Server;
		private readonly SqlServerStandIn _server;

		public DemoServer()
		{
			string data = Path.Combine(Folder, "sqlserver");
			Directory.CreateDirectory(data);
			File.WriteAllText(Path.Combine(data, "demo.db.sql"),
				"CREATE TABLE customers (RECORDID int NOT NULL PRIMARY KEY, NAME nvarchar(40));\n"
				+ "INSERT INTO customers VALUES (1, 'Alpha');\nINSERT INTO customers VALUES (2, 'Beta');\nINSERT INTO customers VALUES (3, 'Gamma');\n");
			string users = Path.Combine(Folder, "ntlm.txt");
			File.WriteAllText(users, "WORKGROUP:" + Environment.UserName + ":secret\n");
			// Set process-wide before the server and the command processes start, so both inherit
			// it.
			Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
			_server = new SqlServerStandIn(data);
			Server = _server.Server;
		}

		public void Dispose()
		{
			_server.Dispose();
			Directory.Delete(Folder, true);
		}
	}

	public class SQL2AccessCmdTests : IClassFixture<DemoServer>, IDisposable
	{
		private readonly DemoServer _server;
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "sql2accesscmd-test-" + Guid.NewGuid().ToString("N"));
		private readonly string _access;

		public SQL2AccessCmdTests(DemoServer server)
		{
			_server = server;
			_access = Path.Combine(_folder, "data", "x", "out.mdb");
			Directory.CreateDirectory(Path.GetDirectoryName(_access));
			// A zero-byte file, which the command lines point at with -F.
			File.WriteAllBytes(_access, new byte[0]);
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		// Runs bin/SQL2AccessCmd.exe as its users do, from a folder without a licence DLL.
		private int Run(string arguments, out string output)
		{
			// The executable path is quoted, and the arguments are passed through as given.
			ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", Path.Combine(_server.Root, "bin", "SQL2AccessCmd.exe"), arguments))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				WorkingDirectory = _folder
			};
			using (Process process = Process.Start(start))
			{
				// Standard output is read to its end before the wait, so a full pipe cannot hold
				// the process back.
				output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		private long Count(string table)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + _access))
			{
				connection.Open();
				// Mono.Data.Sqlite returns COUNT(*) as a long, hence the cast. The table name goes
				// into the SQL as given.
				return (long)new SqliteCommand("SELECT COUNT(*) FROM " + table, connection).ExecuteScalar();
			}
		}

		[Fact]
		public void ExportCopiesTheSqlServerTableIntoTheAccessFile()
		{
			string output;
			// Exit code 0 means success, and the output holds the same step lines the library
			// reports.
			Assert.Equal(0, Run(string.Format("-S{0} -Ddemo -Tcustomers -F\"{1}\" -V", _server.Server, _access), out output));
			Assert.Contains("create table customers.", output);
			Assert.Contains("3 Rows copied.", output);
			Assert.Equal(3, Count("customers"));
		}

		[Fact]
		public void ImportCopiesTheAccessTableIntoSqlServerUnderTheSuffix()
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + _access))
			{
				connection.Open();
				new SqliteCommand("CREATE TABLE customers ([RECORDID] Long, [NAME] VarChar (40)); INSERT INTO customers VALUES (7, 'Seven')", connection).ExecuteNonQuery();
			}
			string output;
			// -IMPORT reverses the direction and -X_cmd adds the suffix, so the row is read back
			// from customers_cmd.
			Assert.Equal(0, Run(string.Format("-S{0} -Ddemo -Tcustomers -F\"{1}\" -IMPORT -X_cmd", _server.Server, _access), out output));
			using (SqlConnection connection = new SqlConnection(string.Format("Data Source={0};Initial Catalog=demo;User ID=sa;Password=x", _server.Server)))
			{
				connection.Open();
				Assert.Equal("Seven", new SqlCommand("SELECT NAME FROM customers_cmd WHERE RECORDID = 7", connection).ExecuteScalar());
			}
		}

		[Fact]
		public void OverwriteDigitSelectsTheMethodAndAnUnknownDigitAppends()
		{
			string output;
			string arguments = string.Format("-S{0} -Ddemo -Tcustomers -F\"{1}\" -V", _server.Server, _access);
			// The first run creates the table with 3 rows. -O3 drops and recreates it and -O2
			// truncates it, so each leaves 3; -O7 matches no method and appends, which leaves 6.
			Assert.Equal(0, Run(arguments, out output));
			Assert.Equal(0, Run(arguments + " -O3", out output));
			Assert.Contains("drop table customers.", output);
			Assert.Equal(3, Count("customers"));
			Assert.Equal(0, Run(arguments + " -O2", out output));
			Assert.Contains("truncate table customers.", output);
			Assert.Equal(3, Count("customers"));
			Assert.Equal(0, Run(arguments + " -O7", out output));
			Assert.DoesNotContain("drop table", output);
			Assert.DoesNotContain("truncate table", output);
			Assert.Equal(6, Count("customers"));
		}

		[Fact]
		public void HelpIsShownWhenTableDatabaseOrFileIsMissing()
		{
			string output;
			// Without -T the usage line is printed and the exit code is still 0. With no arguments
			// at all, nothing is printed.
			Assert.Equal(0, Run("-Ddemo -Fx.mdb", out output));
			Assert.Contains("SQL2AccessCmd [-S<server>] -D<database> -F<filename> -T<table>", output);
			Assert.Equal(0, Run("", out output));
			Assert.Equal("", output);
		}

		[Fact]
		public void AFailedTransferExitsWithMinusOneAndShowsTheCommandLine()
		{
			string output;
			// The expected code is 255, the low byte of -1 as a process exit status. Both the
			// table error and the command line used are printed.
			Assert.Equal(255, Run(string.Format("-S{0} -Ddemo -Tnosuch -F\"{1}\"", _server.Server, _access), out output));
			Assert.Contains("no such table: nosuch", output);
			// The printed command line starts with the executable name, followed by the arguments
			// as given.
			Assert.Contains("SQL2AccessCmd.exe -S" + _server.Server + " -Ddemo -Tnosuch", output);
		}
	}
}
