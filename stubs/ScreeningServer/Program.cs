// Stand-in for the three screening services the tools call: the Z3 address screening service
// (SOAP 1.1 over https with Basic authentication), the Across SearchTerms service (WCF
// wsHttpBinding SOAP 1.2, and its REST form) and the SAM embargo-list service host (SOAP 1.1).
// Holds only the calls the project makes, answered from ScreeningServer.data.txt.
// Usage: mono ScreeningServer.exe [httpPort] [httpsPort] [datafile]; prints the http and the https
// address (certificate ScreeningServer.pfx for 127.0.0.1) and serves until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using StandIns;

namespace ScreeningServer
{
    class Program
    {
        static readonly XNamespace Soap11 = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Soap12 = "http://www.w3.org/2003/05/soap-envelope";
        static readonly XNamespace Wsa = "http://www.w3.org/2005/08/addressing";
        static readonly XNamespace Tempuri = "http://tempuri.org/";
        static readonly XNamespace Sam = "http://schemas.datacontract.org/2004/07/SAMServiceHost";
        static readonly XNamespace Z3 = "urn:IZ3AddressScreening";
        static readonly XNamespace TermsLib = "http://schemas.datacontract.org/2004/07/SearchTermsServiceLib";
        static readonly XNamespace Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
        static List<string[]> s_listData = new List<string[]>();
        static HashSet<string> s_setCookies = new HashSet<string>();
        static X509Certificate2 s_cert;

        static void Main(string[] args)
        {
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            string strData = args.Length > 2 ? args[2] : Path.Combine(strDir, "ScreeningServer.data.txt");
            s_listData = File.ReadAllLines(strData).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t')).ToList();
            s_cert = new X509Certificate2(Path.Combine(strDir, "ScreeningServer.pfx"), "standin");
            var http = Listen(args.Length > 0 ? int.Parse(args[0]) : 0, false);
            var https = Listen(args.Length > 1 ? int.Parse(args[1]) : 0, true);
            Console.WriteLine("http://127.0.0.1:" + http + "/");
            Console.WriteLine("https://127.0.0.1:" + https + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        static int Listen(int nPort, bool bTls)
        {
            var listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client, bTls));
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        static IEnumerable<string[]> Rows(string strKind)
        {
            return s_listData.Where(r => r[0] == strKind);
        }

        static void Serve(TcpClient client, bool bTls)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    if (bTls)
                    {
                        var ssl = new SslStream(stream);
                        ssl.AuthenticateAsServer(s_cert, false, SslProtocols.Tls12, false);
                        stream = ssl;
                    }
                    var httpRequest = HttpExchange.Read(stream);
                    var parts = httpRequest.Parts;
                    var headers = httpRequest.Headers;
                    var body = httpRequest.Body;

                    string strHead, strAnswer;
                    if (bTls && !Authorized(headers))
                    {
                        strHead = "HTTP/1.1 401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"Z3\"\r\nContent-Type: text/plain; charset=utf-8\r\n";
                        strAnswer = "Unauthorized";
                    }
                    else if (parts[0] == "GET")
                    {
                        strHead = "HTTP/1.1 200 OK\r\nContent-Type: application/xml; charset=utf-8\r\n";
                        strAnswer = TermsRest(HttpUtility.ParseQueryString(parts[1].Contains("?") ? parts[1].Substring(parts[1].IndexOf('?') + 1) : ""));
                    }
                    else
                    {
                        var request = XDocument.Parse(Encoding.UTF8.GetString(body));
                        XNamespace env = request.Root.Name.Namespace;
                        var call = request.Root.Element(env + "Body").Elements().First();
                        XElement result;
                        bool bFault = false;
                        try
                        {
                            result = call.Name.LocalName == "screenAddress" && bTls ? ScreenAddress(call)
                                : call.Name.LocalName == "GetTerms" ? GetTerms(call)
                                : Blacklist(call);
                        }
                        catch (ArgumentException ex)
                        {
                            bFault = true;
                            result = env == Soap12
                                ? new XElement(env + "Fault", new XElement(env + "Code", new XElement(env + "Value", "s:Receiver")),
                                    new XElement(env + "Reason", new XElement(env + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), ex.Message)))
                                : new XElement(env + "Fault", new XElement("faultcode", "s:Server"), new XElement("faultstring", ex.Message));
                        }
                        var envelope = new XElement(env + "Envelope", new XAttribute(XNamespace.Xmlns + "s", env.NamespaceName));
                        if (env == Soap12)
                        {
                            string strAction = bFault ? "http://www.w3.org/2005/08/addressing/soap/fault" : (string)request.Root.Element(env + "Header").Element(Wsa + "Action") + "Response";
                            envelope.Add(new XElement(env + "Header", new XAttribute(XNamespace.Xmlns + "a", Wsa.NamespaceName),
                                new XElement(Wsa + "Action", new XAttribute(env + "mustUnderstand", "1"), strAction),
                                new XElement(Wsa + "RelatesTo", (string)request.Root.Element(env + "Header").Element(Wsa + "MessageID"))));
                        }
                        envelope.Add(new XElement(env + "Body", result));
                        strHead = "HTTP/1.1 " + (bFault ? "500 Internal Server Error" : "200 OK") + "\r\nContent-Type: " +
                            (env == Soap12 ? "application/soap+xml" : "text/xml") + "; charset=utf-8\r\n";
                        strAnswer = envelope.ToString(SaveOptions.DisableFormatting);
                    }
                    HttpExchange.Answer(stream, strHead, Encoding.UTF8.GetBytes(strAnswer));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }

        static bool Authorized(Dictionary<string, string> headers)
        {
            string strAuth;
            if (!headers.TryGetValue("Authorization", out strAuth) || !strAuth.StartsWith("Basic "))
                return false;
            var user = Encoding.UTF8.GetString(Convert.FromBase64String(strAuth.Substring(6))).Split(new[] { ':' }, 2);
            return Rows("user").Any(r => r[1] == user[0] && r[2] == user[1]);
        }

        // a listed name matches when one name contains the other (case-insensitive) in the same country
        static IEnumerable<string[]> Matches(string strKind, string strName, string strCountry)
        {
            strName = (strName ?? "").Trim();
            return Rows(strKind).Where(r => strName.Length > 0 && string.Equals(r[2], (strCountry ?? "").Trim(), StringComparison.OrdinalIgnoreCase) &&
                (strName.IndexOf(r[1], StringComparison.OrdinalIgnoreCase) >= 0 || r[1].IndexOf(strName, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        static XElement ScreenAddress(XElement call)
        {
            var request = call.Elements().First();
            var response = new XElement(Z3 + "return");
            if (string.IsNullOrEmpty((string)request.Element("mandator")) || string.IsNullOrEmpty((string)request.Element("searchProfileName")))
            {
                response.Add(new XElement("state", "ERROR"), new XElement("message", "mandator and searchProfileName are required"));
            }
            else
            {
                response.Add(new XElement("state", "OK"));
                foreach (var entity in request.Elements("entities"))
                {
                    var hits = Matches("watch", (string)entity.Element("name"), (string)entity.Element("country")).ToList();
                    response.Add(new XElement("queryResults",
                        new XElement("screeningInfo", new XElement("hitType", hits.Count > 0 ? "ADDRESS_HIT" : "NO_HIT"), new XElement("addressHits", hits.Count)),
                        hits.Select(h => new XElement("result", new XElement("name", h[1]), new XElement("country", h[2]), new XElement("city", h[3]),
                            new XElement("zip", h[4]), new XElement("address", h[5]), new XElement("remark", h[6])))));
                }
            }
            return new XElement(Z3 + "screenAddressResponse", response);
        }

        static XElement GetTerms(XElement call)
        {
            string strTerm = (string)call.Element(Tempuri + "term") ?? "";
            int nLcid = (int)call.Element(Tempuri + "lcidSource");
            var results = new XElement("results");
            foreach (var row in Rows("term").Where(r => r[3] == nLcid.ToString()))
            {
                var result = new XElement("result", new XElement("term", new XAttribute("id", row[1]), new XAttribute("type", row[2]), row[4]),
                    new XElement("definitions", new XElement("definition", new XAttribute("lcid", row[3]), row[5])),
                    row.Length > 6 ? row[6].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':'))
                        .Select(p => new XElement("preferred", new XAttribute("termID", p[0]), p[1])) : null);
                foreach (var pos in Positions(strTerm, row[4]))
                    result.Add(new XElement("position", new XAttribute("s", pos.Item1.ToString("D8")), new XAttribute("e", pos.Item2.ToString("D8"))));
                if (result.Elements("position").Any())
                    results.Add(result);
            }
            return new XElement(Tempuri + "GetTermsResponse", new XElement(Tempuri + "GetTermsResult", results.ToString(SaveOptions.DisableFormatting)));
        }

        // 1-based, inclusive positions of whole-word occurrences
        static IEnumerable<Tuple<int, int>> Positions(string strText, string strTerm)
        {
            for (int i = 0; (i = strText.IndexOf(strTerm, i, StringComparison.OrdinalIgnoreCase)) >= 0; i += strTerm.Length)
            {
                bool bStart = i == 0 || !char.IsLetterOrDigit(strText[i - 1]);
                bool bEnd = i + strTerm.Length == strText.Length || !char.IsLetterOrDigit(strText[i + strTerm.Length]);
                if (bStart && bEnd)
                    yield return Tuple.Create(i + 1, i + strTerm.Length);
            }
        }

        static string TermsRest(System.Collections.Specialized.NameValueCollection query)
        {
            string strTerm = query["term"] ?? "";
            return new XElement(TermsLib + "ArrayOfSearchResult", new XAttribute(XNamespace.Xmlns + "i", "http://www.w3.org/2001/XMLSchema-instance"),
                Rows("term").Where(r => r[2] == "DoNotUse" && Positions(strTerm, r[4]).Any()).Select(r =>
                    new XElement(TermsLib + "SearchResult", new XElement(TermsLib + "DoNotUseTerm", r[4]),
                        new XElement(TermsLib + "StandardSynonyms", new XAttribute(XNamespace.Xmlns + "a", Arrays.NamespaceName),
                            (r.Length > 6 ? r[6] : "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => new XElement(Arrays + "string", p.Split(':')[1]))))))
                .ToString(SaveOptions.DisableFormatting);
        }

        static XElement Blacklist(XElement call)
        {
            var request = call.Elements().First();
            Func<string, string> arg = name => (string)request.Element(Sam + name);
            switch (call.Name.LocalName)
            {
                case "Login":
                    if (!Rows("user").Any(r => r[1] == arg("Username") && r[2] == arg("Password")))
                        throw new ArgumentException("Login failed");
                    string strCookie = Guid.NewGuid().ToString("N");
                    lock (s_setCookies) s_setCookies.Add(strCookie);
                    return new XElement(Tempuri + "LoginResponse", new XElement(Tempuri + "LoginResult", new XAttribute(XNamespace.Xmlns + "a", Sam.NamespaceName),
                        new XElement(Sam + "Cookie", strCookie)));
                case "Check":
                    lock (s_setCookies)
                        if (!s_setCookies.Contains(arg("Cookie") ?? ""))
                            throw new ArgumentException("Not logged in");
                    // a match scores 2 when the name is the listed one, 1 when one contains the other
                    var matches = Matches("embargo", arg("Name"), arg("Country")).Select(r => string.Equals(r[1], (arg("Name") ?? "").Trim(), StringComparison.OrdinalIgnoreCase) ? 2 : 1).ToList();
                    return new XElement(Tempuri + "CheckResponse", new XElement(Tempuri + "CheckResult", new XAttribute(XNamespace.Xmlns + "a", Sam.NamespaceName),
                        new XElement(Sam + "EmbargoMatch", matches.Select(m => new XElement(Sam + "EmbargoMatch", new XElement(Sam + "SimpleResult", m)))),
                        new XElement(Sam + "SimpleResult", matches.Count > 0 ? 1 : 0)));
                case "Logout":
                    lock (s_setCookies) s_setCookies.Remove(arg("Cookie") ?? "");
                    return new XElement(Tempuri + "LogoutResponse");
            }
            throw new ArgumentException("Unknown operation " + call.Name.LocalName);
        }
    }
}
