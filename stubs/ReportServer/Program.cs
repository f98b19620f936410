// Stand-in for the report server (SQL Server Reporting Services) that 039 reaches through SSRS_BASE_ADDRESS:
// the SOAP calls of the catalog service ReportService2005.asmx (FindItems, GetReportParameters) and of the
// execution service ReportExecution2005.asmx (LoadReport, SetExecutionParameters, Render,
// ListRenderingExtensions). Holds only the calls the project makes. Reports are the *.xml files of a folder
// (ReportServer.reports beside the program; subfolders are catalog folders), each with its parameters; Render
// writes a PDF, PNG or CSV page with the report's name, its parameter values and its lines.
// Usage: mono ReportServer.exe [port] [folder]; prints "http://127.0.0.1:<port>/ReportServer/" and serves until killed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using StandIns;

namespace ReportServer
{
    class Program
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Rs = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";
        static readonly string[][] Formats = { new[] { "PDF", "PDF", "pdf", "application/pdf" }, new[] { "IMAGE", "TIFF file", "png", "image/png" }, new[] { "CSV", "CSV (comma delimited)", "csv", "text/csv" } };
        static string s_strFolder;
        static readonly ConcurrentDictionary<string, Execution> s_executions = new ConcurrentDictionary<string, Execution>();

        class Execution
        {
            public string Path;
            public XElement Report;
            public Dictionary<string, List<string>> Values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        }

        class Fault : Exception
        {
            public Fault(string code, string message) : base(code + ": " + message) { }
        }

        static void Main(string[] args)
        {
            int nPort = args.Length > 0 ? int.Parse(args[0]) : 0;
            s_strFolder = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportServer.reports"));
            var listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            Console.WriteLine("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ReportServer/");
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
                    // The request path and SOAPAction header are not read, so the operations of
                    // both services are answered at any URL, unlike Reporting Services, which
                    // offers each set only on its own .asmx endpoint.
                    var body = HttpExchange.Read(stream).Body;

                    int nStatus = 200;
                    XElement header = null, answer;
                    try
                    {
                        var request = XDocument.Load(new MemoryStream(body)).Root;
                        answer = Call(request.Element(Soap + "Body").Elements().First(), request.Element(Soap + "Header"), ref header);
                    }
                    catch (Exception ex)
                    {
                        nStatus = 500;
                        // The error code travels only inside faultstring; Reporting Services also
                        // puts it in the fault's detail element as ErrorCode, which this answer
                        // lacks.
                        answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex is Fault ? ex.Message : ex.ToString()));
                    }
                    var abAnswer = Encoding.UTF8.GetBytes(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                        header == null ? null : new XElement(Soap + "Header", header), new XElement(Soap + "Body", answer))).ToString(SaveOptions.DisableFormatting));
                    HttpExchange.Answer(stream, "HTTP/1.1 " + nStatus + (nStatus == 200 ? " OK" : " Internal Server Error") +
                        "\r\nContent-Type: text/xml; charset=utf-8\r\n", abAnswer);
                }
                catch (IOException)
                {
                }
            }
        }

        static XElement Call(XElement call, XElement soapHeader, ref XElement header)
        {
            Func<string, string> arg = name => (string)call.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            var response = new XElement(Rs + (call.Name.LocalName + "Response"));
            switch (call.Name.LocalName)
            {
                case "FindItems":
                    string strFolder = (arg("Folder") ?? "/").TrimEnd('/');
                    string strDir = Path.Combine(s_strFolder, strFolder.TrimStart('/'));
                    if (!Directory.Exists(strDir))
                        throw new Fault("rsItemNotFound", "The item '" + (strFolder.Length == 0 ? "/" : strFolder) + "' cannot be found.");
                    // Each condition's Name is not read and the value is always matched against
                    // the report name, and the conditions are joined as "any" whatever
                    // BooleanOperator says, while Reporting Services matches the named property
                    // and honours the operator.
                    var conditions = call.Descendants().Where(e => e.Name.LocalName == "SearchCondition").Select(c => new
                    {
                        Contains = (string)c.Elements().FirstOrDefault(e => e.Name.LocalName == "Condition") != "Equals",
                        Value = (string)c.Elements().FirstOrDefault(e => e.Name.LocalName == "Value") ?? "",
                    }).ToList();
                    // Only Report items come back, found in every subfolder, whereas the catalog
                    // also lists folders and other item types.
                    response.Add(new XElement(Rs + "Items", Directory.GetFiles(strDir, "*.xml", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                        .Select(f => new { Name = Path.GetFileNameWithoutExtension(f), File = f })
                        .Where(f => conditions.Count == 0 || conditions.Any(c => c.Contains ? f.Name.IndexOf(c.Value, StringComparison.OrdinalIgnoreCase) >= 0 : string.Equals(f.Name, c.Value, StringComparison.OrdinalIgnoreCase)))
                        .Select(f => new XElement(Rs + "CatalogItem",
                            new XElement(Rs + "Name", f.Name),
                            new XElement(Rs + "Path", "/" + f.File.Substring(s_strFolder.Length + 1, f.File.Length - s_strFolder.Length - 5).Replace('\\', '/')),
                            new XElement(Rs + "Type", "Report"),
                            new XElement(Rs + "Description", (string)XDocument.Load(f.File).Root.Attribute("description"))))));
                    break;
                case "GetReportParameters":
                    response.Add(Parameters(LoadDefinition(arg("Report"))));
                    break;
                case "LoadReport":
                    var execution = new Execution { Path = arg("Report"), Report = LoadDefinition(arg("Report")) };
                    string strId = Guid.NewGuid().ToString("N");
                    // Executions stay for the life of the process, whereas Reporting Services
                    // drops an execution session after its timeout.
                    s_executions[strId] = execution;
                    header = new XElement(Rs + "ExecutionHeader", new XElement(Rs + "ExecutionID", strId));
                    response.Add(new XElement(Rs + "executionInfo", new XElement(Rs + "ReportPath", execution.Path), Parameters(execution.Report), new XElement(Rs + "ExecutionID", strId)));
                    break;
                case "SetExecutionParameters":
                    execution = FindExecution(soapHeader);
                    execution.Values.Clear();
                    foreach (var value in call.Descendants().Where(e => e.Name.LocalName == "ParameterValue"))
                    {
                        string strName = (string)value.Elements().FirstOrDefault(e => e.Name.LocalName == "Name");
                        var definition = execution.Report.Elements("parameter").FirstOrDefault(p => string.Equals((string)p.Attribute("name"), strName, StringComparison.OrdinalIgnoreCase));
                        if (definition == null)
                            throw new Fault("rsUnknownReportParameter", "The report parameter '" + strName + "' does not exist on this report.");
                        var strValue = (string)value.Elements().FirstOrDefault(e => e.Name.LocalName == "Value");
                        CheckValue(definition, strValue);
                        List<string> values;
                        if (!execution.Values.TryGetValue((string)definition.Attribute("name"), out values))
                            execution.Values[(string)definition.Attribute("name")] = values = new List<string>();
                        values.Add(strValue);
                    }
                    break;
                case "Render":
                    execution = FindExecution(soapHeader);
                    // DeviceInfo is not read: IMAGE always gives a PNG page, while Reporting
                    // Services gives TIFF unless DeviceInfo names another OutputFormat, and PDF is
                    // a single page however many lines there are.
                    var format = Formats.FirstOrDefault(f => string.Equals(f[0], arg("Format"), StringComparison.OrdinalIgnoreCase));
                    if (format == null)
                        throw new Fault("rsRenderingExtensionNotFound", "The rendering extension '" + arg("Format") + "' is not valid.");
                    response.Add(new XElement(Rs + "Result", Convert.ToBase64String(Render(execution, format[0]))),
                        new XElement(Rs + "Extension", format[2]), new XElement(Rs + "MimeType", format[3]), new XElement(Rs + "Encoding", format[0] == "CSV" ? "utf-8" : ""),
                        new XElement(Rs + "Warnings"), new XElement(Rs + "StreamIds"));
                    break;
                case "ListRenderingExtensions":
                    response.Add(new XElement(Rs + "Extensions", Formats.Select(f => new XElement(Rs + "Extension",
                        new XElement(Rs + "ExtensionType", "Render"), new XElement(Rs + "Name", f[0]), new XElement(Rs + "LocalizedName", f[1]), new XElement(Rs + "Visible", "true")))));
                    break;
                default:
                    throw new Fault("rsOperationNotSupported", "The operation '" + call.Name.LocalName + "' is not supported.");
            }
            return response;
        }

        static XElement LoadDefinition(string strPath)
        {
            string strFile = Path.Combine(s_strFolder, (strPath ?? "").TrimStart('/') + ".xml");
            if (string.IsNullOrEmpty(strPath) || !File.Exists(strFile))
                throw new Fault("rsItemNotFound", "The item '" + strPath + "' cannot be found.");
            return XDocument.Load(strFile).Root;
        }

        static Execution FindExecution(XElement soapHeader)
        {
            Execution execution;
            string strId = soapHeader == null ? null : (string)soapHeader.Descendants().FirstOrDefault(e => e.Name.LocalName == "ExecutionID");
            if (strId == null || !s_executions.TryGetValue(strId, out execution))
                throw new Fault("rsExecutionNotFound", "Execution '" + strId + "' cannot be found.");
            return execution;
        }

        static void CheckValue(XElement definition, string strValue)
        {
            string strName = (string)definition.Attribute("name");
            if (strValue == null)
            {
                if ((bool?)definition.Attribute("nullable") != true)
                    throw new Fault("rsParameterValueNullOrBlank", "The value of parameter '" + strName + "' is not valid.");
                return;
            }
            int n;
            // Only Integer parameters are checked for type; Boolean, DateTime and Float values
            // pass unchecked, where Reporting Services rejects a mismatch for those too.
            if ((string)definition.Attribute("type") == "Integer" && !int.TryParse(strValue, out n))
                throw new Fault("rsReportParameterTypeMismatch", "The value provided for the report parameter '" + strName + "' is not valid for its type.");
            if (definition.Elements("valid").Any() && !definition.Elements("valid").Any(v => (string)v.Attribute("value") == strValue))
                throw new Fault("rsInvalidReportParameter", "The value provided for the report parameter '" + strName + "' is not valid.");
        }

        static XElement Parameters(XElement report)
        {
            // AllowBlank, QueryParameter, PromptUser and ValidValuesQueryBased are fixed values
            // here, and State follows only from defaults and nullability, where Reporting Services
            // takes these from the report definition.
            return new XElement(Rs + "Parameters", report.Elements("parameter").Select(p => new XElement(Rs + "ReportParameter",
                new XElement(Rs + "Name", (string)p.Attribute("name")),
                new XElement(Rs + "Type", (string)p.Attribute("type") ?? "String"),
                new XElement(Rs + "Nullable", ((bool?)p.Attribute("nullable") ?? false).ToString().ToLower()),
                new XElement(Rs + "AllowBlank", "false"),
                new XElement(Rs + "MultiValue", ((bool?)p.Attribute("multiValue") ?? false).ToString().ToLower()),
                new XElement(Rs + "QueryParameter", "false"),
                new XElement(Rs + "Prompt", (string)p.Attribute("prompt")),
                new XElement(Rs + "PromptUser", "true"),
                new XElement(Rs + "ValidValuesQueryBased", "false"),
                p.Elements("valid").Any() ? new XElement(Rs + "ValidValues", p.Elements("valid").Select(v =>
                    new XElement(Rs + "ValidValue", new XElement(Rs + "Label", (string)v.Attribute("label")), new XElement(Rs + "Value", (string)v.Attribute("value"))))) : null,
                new XElement(Rs + "DefaultValuesQueryBased", "false"),
                p.Elements("default").Any() ? new XElement(Rs + "DefaultValues", p.Elements("default").Select(d => new XElement(Rs + "Value", (string)d))) : null,
                new XElement(Rs + "State", p.Elements("default").Any() || (bool?)p.Attribute("nullable") == true ? "HasValidValue" : "MissingValidValue"))));
        }

        /// <summary>The page: the report's name, each parameter with its value (set, else default), the report's lines.</summary>
        static byte[] Render(Execution execution, string strFormat)
        {
            var values = new List<KeyValuePair<string, string>>();
            foreach (var p in execution.Report.Elements("parameter"))
            {
                string strName = (string)p.Attribute("name");
                List<string> set;
                var value = execution.Values.TryGetValue(strName, out set) ? set : p.Elements("default").Select(d => (string)d).ToList();
                if (value.Count == 0 && (bool?)p.Attribute("nullable") != true)
                    throw new Fault("rsReportParameterValueNotSet", "The '" + strName + "' parameter is missing a value.");
                values.Add(new KeyValuePair<string, string>(strName, string.Join(", ", value.Select(v => v ?? "(NULL)"))));
            }
            if (strFormat == "CSV")
                return Encoding.UTF8.GetBytes("Report," + execution.Path + "\r\n" + string.Concat(values.Select(v => v.Key + "," + v.Value + "\r\n")));
            var lines = new List<string> { execution.Path.Substring(execution.Path.LastIndexOf('/') + 1), (string)execution.Report.Attribute("description"), "" };
            lines.AddRange(values.Select(v => v.Key + " = " + v.Value));
            lines.Add("");
            lines.AddRange(execution.Report.Elements("line").Select(l => values.Aggregate((string)l, (s, v) => s.Replace("{" + v.Key + "}", v.Value))));
            return strFormat == "PDF" ? Pdf(lines) : Png(lines);
        }

        static byte[] Png(List<string> lines)
        {
            using (var bitmap = new Bitmap(595, 842))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 12))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                for (int i = 0; i < lines.Count; i++)
                    graphics.DrawString(lines[i], font, Brushes.Black, 40, 40 + i * 22);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        static byte[] Pdf(List<string> lines)
        {
            var latin1 = Encoding.GetEncoding("ISO-8859-1");
            string strContent = "BT /F1 12 Tf 16 TL 50 790 Td " + string.Concat(lines.Select(l => "(" + (l ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T* ")) + "ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + latin1.GetByteCount(strContent) + " >>\nstream\n" + strContent + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            var sb = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(latin1.GetByteCount(sb.ToString()));
                sb.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int nXref = latin1.GetByteCount(sb.ToString());
            sb.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int n in offsets)
                sb.Append(n.ToString("D10")).Append(" 00000 n \n");
            sb.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(nXref).Append("\n%%EOF\n");
            return latin1.GetBytes(sb.ToString());
        }
    }
}
