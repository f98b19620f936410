/*
 * Registers a DTS connection in a package for either a SQL Server or a Jet database, choosing the
 * setup from the ADO.NET connection's Provider string. The numeric ID given here is how tasks
 * later bind to the connection, through the three constants below. Each connection is created with
 * Connections.New, configured, then added to the package, and Dispose releases it.
 */
using System;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsConnection : IDisposable
    {
        /// <summary>
        /// DtsPackage creates one connection per ID. ID 1 is on the source database, and IDs 2 and
        /// 3 are both on the destination database. Data pump and SQL tasks refer to connections
        /// only by these numbers.
        /// </summary>
        public const int CONNECTION_ID_SOURCE = 1;
        public const int CONNECTION_ID_DESTINATION = 2;
        public const int CONNECTION_ID_SOURCE_TEMP = 3;

        protected DTS.Connection connection;

        public DtsConnection(DTS.Package2Class package, OleDbConnection oleDbConn, int id)
        {
            Initialize(package, oleDbConn, id);
        }

        private void Initialize(Package2Class package, OleDbConnection oleDbConn, int id)
        {
            // Provider is compared without regard to case, so sqloledb matches SQLOLEDB. Any other
            // provider registers no connection.
            if (String.Compare(oleDbConn.Provider, "SQLOLEDB", StringComparison.InvariantCultureIgnoreCase) == 0)
                InitializeOleDbConnection(package, oleDbConn, id);
            if (String.Compare(oleDbConn.Provider, "Microsoft.Jet.OLEDB.4.0", StringComparison.InvariantCultureIgnoreCase) == 0)
                InitializeJetConnection(package, oleDbConn, id);
        }

        /// <summary>
        /// Jet connections use the Admin account without a trusted login and are marked reusable.
        /// The database file path comes from the ADO.NET DataSource.
        /// </summary>
        private void InitializeJetConnection(Package2Class package, OleDbConnection oleDbConn, int id)
        {
            connection = package.Connections.New("Microsoft.Jet.OLEDB.4.0");
            connection.ConnectionProperties.Item("User ID").Value = "Admin";
            connection.ConnectionProperties.Item("Data Source").Value = oleDbConn.DataSource;
            connection.Name = String.Format("Microsoft Access ({0})", id);
            connection.ID = id;
            connection.Reusable = true;
            connection.ConnectImmediate = false;
            connection.DataSource = oleDbConn.DataSource;
            connection.UserID = "Admin";
            // The connection timeout is in seconds.
            connection.ConnectionTimeout = 60;
            connection.UseTrustedConnection = false;
            connection.UseDSL = false;
            package.Connections.Add(connection);
        }

        /// <summary>
        /// SQL Server connections log on with Windows integrated security (SSPI). They take both
        /// the server and the catalog from the ADO.NET connection and are marked not reusable.
        /// </summary>
        private void InitializeOleDbConnection(DTS.Package2Class package, OleDbConnection conn, int id)
        {
            connection = package.Connections.New("SQLOLEDB");
            connection.ConnectionProperties.Item("Integrated Security").Value = "SSPI";
            connection.ConnectionProperties.Item("Persist Security Info").Value = true;
            connection.ConnectionProperties.Item("Initial Catalog").Value = conn.Database;
            connection.ConnectionProperties.Item("Data Source").Value = conn.DataSource;
            connection.ConnectionProperties.Item("Application Name").Value = "SQL2Access";
            connection.ConnectionProperties.Item("Workstation ID").Value = "SYS|SYSTEM  |SYS|SYSTEM";
            connection.Name = String.Format("Microsoft OLE DB Provider for SQL Server ({0})", id);
            connection.ID = id;
            connection.Reusable = false;
            connection.ConnectImmediate = false;
            connection.DataSource = conn.DataSource;
            connection.ConnectionTimeout = 60;
            connection.Catalog = conn.Database;
            connection.UseTrustedConnection = true;
            connection.UseDSL = false;
            package.Connections.Add(connection);
        }

        public void Dispose()
        {
            // The provider connection is released before the COM wrapper, because the wrapper
            // cannot be called after FinalReleaseComObject.
            connection.ReleaseConnection();
            Marshal.FinalReleaseComObject(connection);
        }
    }
}
