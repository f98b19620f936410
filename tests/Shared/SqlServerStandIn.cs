using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Program.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (bin/SqlServerStandIn.exe) on a free 127.0.0.1 port with the given data
    /// folder, and stops it on Dispose. Linked into the test projects whose parts read a SQL Server.
    /// </summary>
    internal sealed class SqlServerStandIn : IDisposable
    {
        /// <summary>The folder that holds Program.sln, found above the test assembly.</summary>
        public static readonly string Root = FindRoot();

        public readonly int Port;
        private readonly Process _server;

        public SqlServerStandIn(string dataFolder)
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(Root, "bin", "SqlServerStandIn.exe"), Port, dataFolder))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The stand-in prints one line once it listens.
            _server.StandardOutput.ReadLine();
        }

        /// <summary>The server setting the parts take: "127.0.0.1,port".</summary>
        public string Server
        {
            get { return "127.0.0.1," + Port; }
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
        }

        private static string FindRoot()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln")))
            {
                root = Path.GetDirectoryName(root);
            }
            return root;
        }
    }
}
