// Stand-in for the PRO.FILE DMS web service host: serves the authentication, document, file and link services over
// net.tcp on 127.0.0.1, with the bindings draderex.ProFileDmsClient uses. Mono's ServiceHost cannot share a port between
// hosts, so the services listen on four ports: <port> authentication, +1 document, +2 file, +3 link, each under the
// path the client appends to a base address (/Procad.Profile.Services.Process.Services.<Name>Service).
// Usage: ProFileServer.exe <port> [<store folder> [<ticket lifetime in seconds>]]
//        (port 0: four free ports; default folder: <temp>/ProFileServer; default lifetime: 8 hours)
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
                port = Enumerable.Range(port, 4).All(Free) ? port : 0;
            }
            if (args.Length > 2)
            {
                Store.TicketLifetime = TimeSpan.FromSeconds(double.Parse(args[2]));
            }
            Store.Open(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "ProFileServer"));
            string address = "net.tcp://127.0.0.1:{0}/Procad.Profile.Services.Process.Services.{1}Service";
            Open(new AuthenticationService(), typeof(draderex.ProFileDmsClient.AuthenticationService.IAuthentication), Binding(false, SecurityMode.Transport), string.Format(address, port, "Authentication"));
            Open(new DocumentService(), typeof(draderex.ProFileDmsClient.DocumentService.IDocument), Binding(false, SecurityMode.None), string.Format(address, port + 1, "Document"));
            Open(new FileService(), typeof(draderex.ProFileDmsClient.FileService.IFile), Binding(true, SecurityMode.None), string.Format(address, port + 2, "File"));
            Open(new LinkService(), typeof(draderex.ProFileDmsClient.LinkService.ILink), Binding(false, SecurityMode.None), string.Format(address, port + 3, "Link"));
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
                return port < 65533;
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

        private static void Open(object service, Type contract, NetTcpBinding binding, string address)
        {
            var host = new ServiceHost(service);
            host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.AddServiceEndpoint(contract, binding, address);
            host.Open();
        }
    }
}
