// Stand-in for the DRADEREX remote hub (SignalR 2 hub "RemoteHub", the "WanUP server") that draderex.RemoteClient.SignalR
// (029) and the remote client (004) talk to. Holds only what that client uses: the SignalR 2 wire protocol over the
// longPolling transport (negotiate, connect, reconnect, start, poll, send, abort, ping; serverSentEvents and webSockets
// are refused), the hub methods Subscribe(string) and CommitLink(DraderexDocLinkInformation), and the client callbacks
// OnSubscribed, OnProvideDocuments, OnShowDocument, OnLinkCommitted, OnErrorCommitLink.
// Usage: mono RemoteHub.exe [url]  (default http://localhost:9992/); prints the url, then reads commands from stdin:
//   provide <machine> <file.json|{json}>   push a record (DraderexInformation) to the machine subscribed under that name
//   show <machine> <documentGuid>          ask that machine to open a DMS document
//   clients | links                        print the subscribed machines | the committed links
// CommitLink is accepted (true, OnLinkCommitted) for a link with a ProfileID to the record last provided to the calling
// machine (same Ref_RecID) and recorded ("link <json>" on stdout); otherwise it is refused (false, OnErrorCommitLink).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RemoteHub
{
    class Program
    {
        class HubConnection
        {
            public string Id, Machine;
            public long Cursor;
            public readonly Queue<JObject> Messages = new Queue<JObject>();
        }

        static readonly Dictionary<string, HubConnection> s_connections = new Dictionary<string, HubConnection>();
        static readonly Dictionary<string, JObject> s_records = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        static readonly List<JObject> s_links = new List<JObject>();

        static void Main(string[] args)
        {
            string strUrl = args.Length > 0 ? args[0] : "http://localhost:9992/";
            var listener = new HttpListener();
            listener.Prefixes.Add(strUrl.TrimEnd('/') + "/signalr/");
            listener.Start();
            Console.WriteLine(strUrl);
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    Task.Run(() =>
                    {
                        try
                        {
                            Serve(context);
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine(ex);
                            // A hub call that throws, such as Subscribe given an object where a
                            // string is expected, ends here as HTTP 500 with no invocation id,
                            // whereas a SignalR 2 server answers such a call with a result
                            // carrying the error in E.
                            Reply(context, 500, new JObject { ["Error"] = ex.Message });
                        }
                    });
                }
            }) { IsBackground = true }.Start();
            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                try
                {
                    Command(strLine.Trim());
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error " + ex.Message);
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }

        static void Command(string strLine)
        {
            string[] parts = strLine.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return;
            switch (parts[0])
            {
                case "provide":
                    var record = JObject.Parse(parts[2].StartsWith("{") ? parts[2] : File.ReadAllText(parts[2]));
                    lock (s_records)
                        s_records[parts[1]] = record;
                    Console.WriteLine("provided " + parts[1] + " " + Push(parts[1], "OnProvideDocuments", record));
                    break;
                case "show":
                    Console.WriteLine("shown " + parts[1] + " " + Push(parts[1], "OnShowDocument", new JValue(Guid.Parse(parts[2]))));
                    break;
                case "clients":
                    lock (s_connections)
                        Console.WriteLine("clients " + string.Join(" ", s_connections.Values.Where(c => c.Machine != null).Select(c => c.Machine).Distinct()));
                    break;
                case "links":
                    lock (s_links)
                        Console.WriteLine("links " + new JArray(s_links).ToString(Formatting.None));
                    break;
                default:
                    Console.WriteLine("error unknown command " + parts[0]);
                    break;
            }
        }

        /// <summary>Queues a client callback for every connection subscribed under the machine name; returns their count.</summary>
        static int Push(string strMachine, string strMethod, params JToken[] args)
        {
            List<HubConnection> targets;
            lock (s_connections)
                targets = s_connections.Values.Where(c => string.Equals(c.Machine, strMachine, StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var connection in targets)
                Enqueue(connection, strMethod, args);
            return targets.Count;
        }

        static void Enqueue(HubConnection connection, string strMethod, params JToken[] args)
        {
            lock (connection)
            {
                connection.Messages.Enqueue(new JObject { ["H"] = "RemoteHub", ["M"] = strMethod, ["A"] = new JArray(args) });
                Monitor.PulseAll(connection);
            }
        }

        static void Serve(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string strAction = context.Request.Url.AbsolutePath.TrimEnd('/');
            strAction = strAction.Substring(strAction.LastIndexOf('/') + 1);
            string strTransport = query["transport"];
            if (strAction == "negotiate")
            {
                string strId = Guid.NewGuid().ToString();
                // ConnectionToken is just the connection id here, while a SignalR 2 server sends a
                // protected token that also carries the user identity, so on a real server the two
                // differ.
                Reply(context, 200, new JObject
                {
                    ["Url"] = "/signalr", ["ConnectionToken"] = strId, ["ConnectionId"] = strId,
                    ["KeepAliveTimeout"] = 20.0, ["DisconnectTimeout"] = 30.0, ["ConnectionTimeout"] = 110.0,
                    ["TryWebSockets"] = false, ["ProtocolVersion"] = query["clientProtocol"] ?? "1.5",
                    ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
                });
                return;
            }
            if (strAction == "ping")
            {
                Reply(context, 200, new JObject { ["Response"] = "pong" });
                return;
            }
            if (strTransport != "longPolling" || query["connectionToken"] == null)
            {
                Reply(context, 404, new JObject { ["Error"] = "Protocol error: Unknown transport." });
                return;
            }
            // A token this server has not issued (the hub was restarted) is taken as a new connection, as SignalR does.
            HubConnection connection;
            lock (s_connections)
            {
                if (!s_connections.TryGetValue(query["connectionToken"], out connection))
                    s_connections[query["connectionToken"]] = connection = new HubConnection { Id = query["connectionToken"] };
            }
            switch (strAction)
            {
                case "connect":
                    Reply(context, 200, new JObject { ["C"] = connection.Cursor.ToString(), ["S"] = 1, ["M"] = new JArray() });
                    break;
                case "start":
                    Reply(context, 200, new JObject { ["Response"] = "started" });
                    break;
                case "reconnect":
                case "poll":
                    Poll(context, connection);
                    break;
                case "send":
                    string strBody = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string strData = strBody.Split('&').Where(p => p.StartsWith("data=")).Select(p => WebUtility.UrlDecode(p.Substring(5))).FirstOrDefault();
                    Reply(context, 200, Invoke(connection, JObject.Parse(strData)));
                    break;
                case "abort":
                    lock (s_connections)
                        s_connections.Remove(connection.Id);
                    lock (connection)
                        Monitor.PulseAll(connection);
                    Reply(context, 200, null);
                    break;
                default:
                    Reply(context, 404, new JObject { ["Error"] = "Unknown action " + strAction });
                    break;
            }
        }

        /// <summary>Holds the long poll until a callback is queued (at most 10 s) and answers with all queued callbacks.</summary>
        static void Poll(HttpListenerContext context, HubConnection connection)
        {
            var messages = new JArray();
            lock (connection)
            {
                // The wait is at most 10 s even though negotiate advertises a ConnectionTimeout of
                // 110 s, which SignalR uses as its long-poll hold, so the client polls far more
                // often than against a real server.
                if (connection.Messages.Count == 0)
                    Monitor.Wait(connection, 10000);
                while (connection.Messages.Count > 0)
                    messages.Add(connection.Messages.Dequeue());
                // The messageId the client sends back is never read, and the queue is emptied
                // before the reply is written, so callbacks in an answer that never reaches the
                // client are gone, whereas SignalR resends from the cursor the client passes.
                connection.Cursor += messages.Count;
            }
            Reply(context, 200, new JObject { ["C"] = connection.Cursor.ToString(), ["M"] = messages });
        }

        /// <summary>Runs one hub invocation {"H","M","A","I"} and returns the answer {"I","R"} or {"I","E"}.</summary>
        static JObject Invoke(HubConnection connection, JObject invocation)
        {
            var result = new JObject { ["I"] = invocation["I"] };
            string strMethod = (string)invocation["M"];
            var args = (JArray)invocation["A"] ?? new JArray();
            if (!string.Equals((string)invocation["H"], "RemoteHub", StringComparison.OrdinalIgnoreCase))
                result["E"] = "'" + invocation["H"] + "' Hub could not be resolved.";
            else if (strMethod == "Subscribe" && args.Count == 1)
            {
                connection.Machine = (string)args[0];
                Console.WriteLine("subscribed " + connection.Machine);
                Enqueue(connection, "OnSubscribed", connection.Machine);
            }
            else if (strMethod == "CommitLink" && args.Count == 1 && args[0] is JObject link)
            {
                JObject record = null;
                lock (s_records)
                    s_records.TryGetValue(connection.Machine ?? "", out record);
                bool bAccepted = record != null && !string.IsNullOrEmpty((string)link["ProfileID"])
                    && string.Equals((string)link["Ref_RecID"], (string)record["Ref_RecID"], StringComparison.OrdinalIgnoreCase);
                if (bAccepted)
                {
                    lock (s_links)
                        s_links.Add(link);
                    Console.WriteLine("link " + link.ToString(Formatting.None));
                }
                else
                    Console.WriteLine("refused " + link.ToString(Formatting.None));
                Enqueue(connection, bAccepted ? "OnLinkCommitted" : "OnErrorCommitLink", link);
                result["R"] = bAccepted;
            }
            else
                result["E"] = "'" + strMethod + "' method could not be resolved.";
            return result;
        }

        static void Reply(HttpListenerContext context, int nStatus, JObject body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body == null ? "" : body.ToString(Formatting.None));
            context.Response.StatusCode = nStatus;
            context.Response.ContentType = "application/json; charset=UTF-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
