using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace draderex.ProFileDmsClient.Tests
{
    /// <summary>Starts the PRO.FILE stand-in server from bin/ on free 127.0.0.1 ports with a fresh store, and stops it after the tests.
    /// Its logins last <see cref="TicketLifetime"/> seconds.</summary>
    public sealed class ProFileServerFixture : IDisposable
    {
        public const int TicketLifetime = 5;
        private readonly Process process;

        public int Port { get; private set; }
        public string Folder { get; private set; }

        public ProFileServerFixture()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Program.sln")))
            {
                dir = dir.Parent;
            }
            Folder = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N"));
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "bin", "ProFileServer.exe") + "\" 0 \"" + Folder + "\" " + TicketLifetime)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Match ready;
            while (!(ready = Regex.Match(process.StandardOutput.ReadLine(), @"listening on net\.tcp://127\.0\.0\.1:(\d+)-")).Success) { }
            Port = int.Parse(ready.Groups[1].Value);
            // Mono's service host writes what goes wrong inside it to standard output: keep reading, or a full pipe stops the server.
            new System.Threading.Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        /// <summary>The address of one service: Authentication, Document, File or Link.</summary>
        public string Url(string service)
        {
            int offset = Array.IndexOf(new[] { "Authentication", "Document", "File", "Link" }, service);
            return "net.tcp://127.0.0.1:" + (Port + offset) + "/Procad.Profile.Services.Process.Services." + service + "Service";
        }

        public DmsClient NewClient()
        {
            return new DmsClient(Url("Authentication"), Url("Document"), Url("File"), Url("Link"));
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("ProFileServer")]
    public class ProFileServerCollection : ICollectionFixture<ProFileServerFixture>
    {
    }
}
