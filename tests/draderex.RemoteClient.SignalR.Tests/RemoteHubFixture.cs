using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace draderex.RemoteClient.SignalR.Tests
{
    /// <summary>Starts the RemoteHub stand-in from bin/ on a free 127.0.0.1 port, feeds its command line and reads its output.</summary>
    public sealed class RemoteHubFixture : IDisposable
    {
        private readonly Process process;
        private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        public string Address { get; }

        public RemoteHubFixture()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Program.sln")))
                dir = dir.Parent;
            Address = "http://localhost:" + FreePort();
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "bin", "RemoteHub.exe") + "\" " + Address + "/")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            });
            // The final null Data marks the end of output and is not queued.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            WaitLine("http://");
        }

        public static int FreePort()
        {
            // Port 0 makes the system pick a free port; the probe stops at once so the hub can
            // bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Sends one command line and returns the hub's next output line that starts with the given word.</summary>
        public string Command(string line, string answer)
        {
            process.StandardInput.WriteLine(line);
            return WaitLine(answer);
        }

        public string WaitLine(string start)
        {
            string line;
            // Lines that don't match are consumed and lost. Twenty seconds without any new line
            // ends the search with TimeoutException.
            while (lines.TryTake(out line, TimeSpan.FromSeconds(20)))
            {
                if (line.StartsWith(start))
                    return line;
            }
            throw new TimeoutException("RemoteHub gave no line starting with " + start);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
