// Stand-in for the PRO.FILE DMS web service host: serves the authentication, document, file and link services over
// net.tcp on 127.0.0.1, with the bindings draderex.ProFileDmsClient uses. Mono's ServiceHost cannot share a port between
// hosts, so the services listen on four ports: <port> authentication, +1 document, +2 file, +3 link, each under the
// path the client appends to a base address (/Procad.Profile.Services.Process.Services.<Name>Service). The hosts themselves
// listen on <port>+4 to +7; see Forward for why a relay stands between.
// Usage: ProFileServer.exe <port> [<store folder> [<ticket lifetime in seconds>]]
//        (port 0: eight free ports; default folder: <temp>/ProFileServer; default lifetime: 8 hours)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;

namespace ProFileServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8735;
            while (port == 0)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                port = Enumerable.Range(port, 8).All(Free) ? port : 0;
            }
            if (args.Length > 2)
            {
                Store.TicketLifetime = TimeSpan.FromSeconds(double.Parse(args[2]));
            }
            Store.Open(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "ProFileServer"));
            Open(new AuthenticationService(), typeof(draderex.ProFileDmsClient.AuthenticationService.IAuthentication), Binding(false, SecurityMode.Transport), port, "Authentication");
            Open(new DocumentService(), typeof(draderex.ProFileDmsClient.DocumentService.IDocument), Binding(false, SecurityMode.None), port + 1, "Document");
            Open(new FileService(), typeof(draderex.ProFileDmsClient.FileService.IFile), Binding(true, SecurityMode.None), port + 2, "File");
            Open(new LinkService(), typeof(draderex.ProFileDmsClient.LinkService.ILink), Binding(false, SecurityMode.None), port + 3, "Link");
            Console.WriteLine("ProFileServer listening on net.tcp://127.0.0.1:" + port + "-" + (port + 3) + " with store " + Store.Folder);
            Thread.Sleep(Timeout.Infinite);
        }

        private static bool Free(int port)
        {
            try
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                listener.Stop();
                return port < 65529;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static NetTcpBinding Binding(bool streamed, SecurityMode security)
        {
            return new NetTcpBinding
            {
                MaxReceivedMessageSize = 52428800,
                TransferMode = streamed ? TransferMode.Streamed : TransferMode.Buffered,
                ReaderQuotas = { MaxStringContentLength = 52428800, MaxArrayLength = 52428800 },
                Security = { Mode = security }
            };
        }

        /// <summary>Serves one contract under its address on <paramref name="port"/>; the host listens on port + 4.</summary>
        private static void Open(object service, Type contract, NetTcpBinding binding, int port, string name)
        {
            string address = "net.tcp://127.0.0.1:{0}/Procad.Profile.Services.Process.Services." + name + "Service";
            var host = new ServiceHost(service);
            host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.AddServiceEndpoint(contract, binding, string.Format(address, port), new Uri(string.Format(address, port + 4)));
            host.Open();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Forward(client, port + 4)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Passes one client connection on to the host. Mono's net.tcp listener loses a connection that comes in while
        /// one of its sessions is closing (ObjectDisposedException in TcpChannelListener.AcceptTcpClient, the connection is left
        /// unread) and the client then waits for the answer to its preamble for ever. So while the host has not answered, what
        /// the client sent is kept, and after five seconds without an answer it is sent again on a new connection.</summary>
        private static void Forward(TcpClient client, int target)
        {
            var sent = new MemoryStream();
            var gate = new object();
            bool answered = false;
            TcpClient host = Connect(target);
            var upstream = new Thread(() =>
            {
                var data = new byte[65536];
                try
                {
                    int count;
                    while ((count = client.GetStream().Read(data, 0, data.Length)) > 0)
                    {
                        lock (gate)
                        {
                            if (!answered)
                            {
                                sent.Write(data, 0, count);
                            }
                            host.GetStream().Write(data, 0, count);
                        }
                    }
                    lock (gate)
                    {
                        host.Client.Shutdown(SocketShutdown.Send);
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
            }) { IsBackground = true };
            upstream.Start();
            var buffer = new byte[65536];
            try
            {
                int count;
                while (true)
                {
                    try
                    {
                        count = host.GetStream().Read(buffer, 0, buffer.Length);
                        break;
                    }
                    catch (IOException)
                    {
                        lock (gate)
                        {
                            host.Close();
                            host = Connect(target);
                            host.GetStream().Write(sent.GetBuffer(), 0, (int)sent.Length);
                        }
                    }
                }
                lock (gate)
                {
                    answered = true;
                    host.ReceiveTimeout = 0;
                }
                for (; count > 0; count = host.GetStream().Read(buffer, 0, buffer.Length))
                {
                    client.GetStream().Write(buffer, 0, count);
                }
                client.Client.Shutdown(SocketShutdown.Send);
                upstream.Join();
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
            finally
            {
                client.Close();
                host.Close();
            }
        }

        private static TcpClient Connect(int port)
        {
            var client = new TcpClient { ReceiveTimeout = 5000 };
            client.Connect(IPAddress.Loopback, port);
            return client;
        }
    }
}
