// Stand-in for the two VAT-id check services the VAT tools call: the EU VIES SOAP service
// (checkVat, checkVatApprox) and the German federal tax office's eVatR query (HTTP GET, XML-RPC
// style answer). Holds only the calls the project makes, answered from VatCheckServer.data.txt.
// Usage: mono VatCheckServer.exe [port] [datafile]; prints "http://127.0.0.1:<port>/" and serves until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using StandIns;

namespace VatCheckServer
{
    class Program
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Types = "urn:ec.europa.eu:taxud:vies:services:checkVat:types";
        static Dictionary<string, string[]> s_dictIds = new Dictionary<string, string[]>();

        static void Main(string[] args)
        {
            int nPort = args.Length > 0 ? int.Parse(args[0]) : 0;
            string strData = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VatCheckServer.data.txt");
            foreach (var line in File.ReadAllLines(strData).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var fields = line.Split('\t');
                s_dictIds[fields[0]] = fields;
            }
            var listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            Console.WriteLine("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var request = HttpExchange.Read(stream);
                    var body = request.Body;
                    var parts = request.Parts;
                    int nStatus = 200;
                    string strAnswer;
                    if (parts[0] == "GET")
                        strAnswer = Evatr(HttpUtility.ParseQueryString(parts[1].Contains("?") ? parts[1].Substring(parts[1].IndexOf('?') + 1) : ""));
                    else
                        strAnswer = Vies(XDocument.Parse(Encoding.UTF8.GetString(body)), ref nStatus);

                    var abAnswer = Encoding.UTF8.GetBytes(strAnswer);
                    HttpExchange.Answer(stream, "HTTP/1.1 " + nStatus + (nStatus == 200 ? " OK" : " Internal Server Error") +
                        "\r\nContent-Type: text/xml; charset=utf-8\r\n", abAnswer);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }

        static string[] Find(string strId)
        {
            string[] fields;
            return s_dictIds.TryGetValue(strId, out fields) ? fields : null;
        }

        // A:match, B:no match, C:not asked, D:not given by the member state
        static string Erg(string strAsked, string strKnown)
        {
            if (string.IsNullOrWhiteSpace(strAsked)) return "C";
            if (strKnown == "---") return "D";
            return string.Equals(strAsked.Trim(), strKnown, StringComparison.OrdinalIgnoreCase) ? "A" : "B";
        }

        static string Evatr(System.Collections.Specialized.NameValueCollection query)
        {
            string strSrc = query["UstId_1"] ?? "", strId = query["UstId_2"] ?? "";
            var known = Find(strId);
            // This stub gives only 206, 201 or 200, chosen from the data file. The real eVatR
            // service also returns other error codes for cases this stub never produces.
            string strCode = !strSrc.StartsWith("DE") || Find(strSrc) == null ? "206" : known == null || known[1].StartsWith("FAULT:") ? "201" : "200";
            bool bValid = strCode == "200";
            // Druck is only echoed back in this stub. With Druck=ja, the real eVatR service also
            // orders an official printed confirmation sent by post, which never happens here.
            var values = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("UstId_1", strSrc),
                new KeyValuePair<string, string>("ErrorCode", strCode),
                new KeyValuePair<string, string>("UstId_2", strId),
                new KeyValuePair<string, string>("Druck", query["Druck"] ?? "nein"),
                new KeyValuePair<string, string>("Erg_PLZ", bValid ? Erg(query["PLZ"], known[3]) : ""),
                new KeyValuePair<string, string>("Ort", query["Ort"] ?? ""),
                new KeyValuePair<string, string>("Datum", DateTime.Now.ToString("dd.MM.yyyy")),
                new KeyValuePair<string, string>("PLZ", query["PLZ"] ?? ""),
                new KeyValuePair<string, string>("Erg_Ort", bValid ? Erg(query["Ort"], known[4]) : ""),
                new KeyValuePair<string, string>("Uhrzeit", DateTime.Now.ToString("HH:mm:ss")),
                new KeyValuePair<string, string>("Erg_Name", bValid ? Erg(query["Firmenname"], known[1]) : ""),
                new KeyValuePair<string, string>("Gueltig_ab", ""),
                new KeyValuePair<string, string>("Gueltig_bis", ""),
                new KeyValuePair<string, string>("Strasse", query["Strasse"] ?? ""),
                new KeyValuePair<string, string>("Firmenname", query["Firmenname"] ?? ""),
                new KeyValuePair<string, string>("Erg_Str", bValid ? Erg(query["Strasse"], known[2]) : ""),
            };
            return new XDocument(new XElement("params", values.Select(kv =>
                new XElement("param", new XElement("value", new XElement("array", new XElement("data",
                    new XElement("value", new XElement("string", kv.Key)),
                    new XElement("value", new XElement("string", kv.Value))))))))).ToString();
        }

        static string Vies(XDocument request, ref int nStatus)
        {
            var call = request.Root.Element(Soap + "Body").Elements().First();
            Func<string, string> arg = name => (string)call.Element(Types + name) ?? "";
            string strCountry = arg("countryCode"), strNumber = arg("vatNumber");
            // requestDate is written as a bare yyyy-MM-dd date. The real VIES service writes it
            // with a time-zone offset, such as +01:00.
            var response = new XElement(Types + (call.Name.LocalName + "Response"),
                new XElement(Types + "countryCode", strCountry),
                new XElement(Types + "vatNumber", strNumber),
                new XElement(Types + "requestDate", DateTime.Today.ToString("yyyy-MM-dd")));
            try
            {
                if (strCountry.Length != 2 || strNumber.Length == 0 || !strNumber.All(char.IsLetterOrDigit))
                    throw new ArgumentException("INVALID_INPUT");
                var known = Find(strCountry + strNumber);
                if (known != null && known[1].StartsWith("FAULT:"))
                    throw new ArgumentException(known[1].Substring(6));
                response.Add(new XElement(Types + "valid", known != null ? "true" : "false"));
                string strAddress = known == null ? "---" : known[2] == "---" ? "---" : known[2] + "\n" + known[3] + " " + known[4];
                if (call.Name.LocalName == "checkVat")
                {
                    response.Add(new XElement(Types + "name", known == null ? "---" : known[1]), new XElement(Types + "address", strAddress));
                }
                else
                {
                    if (Find(arg("requesterCountryCode") + arg("requesterVatNumber")) == null)
                        throw new ArgumentException("INVALID_REQUESTER_INFO");
                    response.Add(new XElement(Types + "traderName", known == null ? "" : known[1]),
                        new XElement(Types + "traderCompanyType", "---"),
                        new XElement(Types + "traderAddress", strAddress),
                        new XElement(Types + "traderStreet", known == null ? "" : known[2]),
                        new XElement(Types + "traderPostcode", known == null ? "" : known[3]),
                        new XElement(Types + "traderCity", known == null ? "" : known[4]));
                    string[] astrAsked = { "traderName", "traderStreet", "traderPostcode", "traderCity" };
                    for (int i = 0; i < astrAsked.Length; i++)
                    {
                        string strErg = known == null ? "C" : Erg(arg(astrAsked[i]), known[i + 1]);
                        if (strErg == "A" || strErg == "B")
                            response.Add(new XElement(Types + (astrAsked[i] + "Match"), strErg == "A" ? "1" : "2"));
                    }
                    response.Add(new XElement(Types + "requestIdentifier", "WAPI" + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpper()));
                }
            }
            catch (ArgumentException ex)
            {
                nStatus = 500;
                response = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
            }
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", response))).ToString();
        }
    }
}
