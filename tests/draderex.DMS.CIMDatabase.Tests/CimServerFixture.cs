using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace draderex.DMS.CIMDatabase.Tests
{
    /// <summary>Starts the CIM stand-in server from bin/ on a free 127.0.0.1 port with a fresh store, and stops it after the tests.</summary>
    public sealed class CimServerFixture : IDisposable
    {
        private readonly Process process;

        public string Url { get; private set; }
        public string Folder { get; private set; }

        public CimServerFixture()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Program.sln")))
            {
                dir = dir.Parent;
            }
            Folder = Path.Combine(Path.GetTempPath(), "cim-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "bin", "CimServer.exe") + "\" 0 \"" + Path.Combine(Folder, "store") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Url = process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("CimServer")]
    public class CimServerCollection : ICollectionFixture<CimServerFixture>
    {
    }
}
