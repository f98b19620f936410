using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace draderex.DMS.Torvinor.Tests
{
    /// <summary>Starts the Torvinor stand-in server from bin/ on a free 127.0.0.1 port with a fresh store, and stops it after the tests.</summary>
    public sealed class TorvinorServerFixture : IDisposable
    {
        private readonly Process process;

        public string Url { get; private set; }
        public string Folder { get; private set; }

        public TorvinorServerFixture()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Program.sln")))
            {
                dir = dir.Parent;
            }
            Folder = Path.Combine(Path.GetTempPath(), "torvinor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "bin", "TorvinorServer.exe") + "\" 0 \"" + Path.Combine(Folder, "store") + "\"")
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

    [CollectionDefinition("TorvinorServer")]
    public class TorvinorServerCollection : ICollectionFixture<TorvinorServerFixture>
    {
    }
}
