// Stand-in for the OLE DB providers that the SQL Server DTS runtime and SQL2Access open (SQLOLEDB and
// Microsoft.Jet.OLEDB.4.0), which Mono lacks. Holds only what SQL2Access's package and schema reads need:
// SQLOLEDB goes to SQL Server (here the SQL Server stand-in) through SqlClient; the Access file is an SQLite
// file at its path (the Access file's plain stand-in), which must exist as Jet's must (an empty file will do).
using System;
using System.Data.Common;
using System.Data.SqlClient;
using Mono.Data.Sqlite;

namespace DTS
{
	internal static class Provider
	{
		public const string SqlServer = "SQLOLEDB";
		public const string Jet = "Microsoft.Jet.OLEDB.4.0";

		public static bool Is(string provider, string name)
		{
			return string.Equals(provider, name, StringComparison.OrdinalIgnoreCase);
		}

		public static DbConnection Open(string provider, string dataSource, string catalog, string userId, string password, bool trusted, int timeout)
		{
			DbConnection connection;
			if (Is(provider, SqlServer))
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = dataSource, InitialCatalog = catalog ?? "", IntegratedSecurity = trusted, ConnectTimeout = timeout > 0 ? timeout : 15 };
				if (!trusted)
				{
					builder.UserID = userId ?? "";
					builder.Password = password ?? "";
				}
				connection = new SqlConnection(builder.ConnectionString);
			}
			else if (Is(provider, Jet))
			{
				connection = new SqliteConnection(string.Format("Data Source={0};FailIfMissing=True", dataSource));
			}
			else
			{
				throw new InvalidOperationException(string.Format("The '{0}' provider is not registered on the local machine.", provider));
			}
			connection.Open();
			return connection;
		}

		public static int Execute(DbConnection connection, string sql, int timeout)
		{
			using (DbCommand command = connection.CreateCommand())
			{
				command.CommandText = sql;
				command.CommandTimeout = timeout;
				return command.ExecuteNonQuery();
			}
		}
	}
}
