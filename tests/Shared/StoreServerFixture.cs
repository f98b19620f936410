using System;
using System.Diagnostics;
using System.IO;

namespace Program.Tests
{
    /// <summary>
    /// Starts a stand-in server from bin/ (`mono bin/&lt;exe&gt; 0 &lt;store&gt;`) on a free 127.0.0.1 port with a fresh store in
    /// a temporary folder, reads the address it prints, and stops it and removes the folder on Dispose. Linked into the
    /// test projects of the connectors whose stand-in keeps a folder store.
    /// </summary>
    public abstract class StoreServerFixture : IDisposable
    {
        private readonly Process process;

        public string Url { get; private set; }
        public string Folder { get; private set; }

        protected StoreServerFixture(string exe, string prefix)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Program.sln")))
            {
                dir = dir.Parent;
            }
            Folder = Path.Combine(Path.GetTempPath(), prefix + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "bin", exe) + "\" 0 \"" + Path.Combine(Folder, "store") + "\"")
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
}
