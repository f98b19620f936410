// Stand-in for the CIM Database REST server that draderex.DMS.CIMDatabase (022) talks to. Holds only the calls the
// connector makes: session (Basic auth, CSRFToken cookie, X-Csrf-Token on writes, __quit__), document categories,
// the document class schema, document search ($filter with eq/ne/gt/ge/lt/le joined by "and", $orderby, all_versions),
// read/create/update of documents, their versions and files (multipart upload, download).
// Users, categories and schema come from CimServer.data.json; documents and files are kept on disk in the store folder.
// Usage: mono CimServer.exe [port] [storefolder]; prints "http://127.0.0.1:<port>/" and serves until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CimServer
{
    class Program
    {
        const string DocPath = "/api/v1/collection/document";
        static JObject s_data;
        static string s_strBase, s_strStore;
        static readonly HashSet<string> s_setTokens = new HashSet<string>();

        static void Main(string[] args)
        {
            int nPort = args.Length > 0 ? int.Parse(args[0]) : 0;
            if (nPort == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            s_strStore = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "CimServer");
            Directory.CreateDirectory(Path.Combine(s_strStore, "documents"));
            Directory.CreateDirectory(Path.Combine(s_strStore, "files"));
            s_data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CimServer.data.json")));
            s_strBase = "http://127.0.0.1:" + nPort + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(s_strBase);
            listener.Start();
            Console.WriteLine(s_strBase);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Serve(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    Reply(context, 500, new JObject { ["message"] = ex.Message });
                }
            }
        }

        static void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            string strPath = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string strAuth = request.Headers["Authorization"] ?? "";
            string[] user = strAuth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(strAuth.Substring(6))).Split(new[] { ':' }, 2) : null;
            if (user == null || user.Length < 2 || (string)s_data["users"][user[0]] != user[1])
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"CIM\"");
                Reply(context, 401, new JObject { ["message"] = "Unauthorized" });
                return;
            }
            string strToken = request.Headers["X-Csrf-Token"];
            if (strPath == "/server/sessioninfo")
            {
                strToken = Guid.NewGuid().ToString("N");
                s_setTokens.Add(strToken);
                context.Response.AddHeader("Set-Cookie", "CSRFToken=" + strToken + "; Path=/");
                Reply(context, 200, new JObject { ["user"] = user[0] });
                return;
            }
            if (request.HttpMethod != "GET" && (strToken == null || !s_setTokens.Contains(strToken)))
            {
                Reply(context, 403, new JObject { ["message"] = "CSRF token missing or invalid" });
                return;
            }
            if (strPath == "/server/__quit__")
            {
                if (strToken != null)
                    s_setTokens.Remove(strToken);
                Reply(context, 200, new JObject());
            }
            else if (strPath == "/api/v1/collection/doc_categs")
                Reply(context, 200, new JObject { ["result_complete"] = true, ["objects"] = s_data["doc_categs"] });
            else if (strPath == "/api/v1/class/document")
                Reply(context, 200, new JObject { ["attributes"] = s_data["attributes"] });
            else if (strPath.StartsWith("/api/v1/file/"))
            {
                string strFile = Path.Combine(s_strStore, "files", Path.GetFileName(strPath));
                if (!File.Exists(strFile))
                {
                    Reply(context, 404, new JObject { ["message"] = "No file " + Path.GetFileName(strPath) });
                    return;
                }
                byte[] content = File.ReadAllBytes(strFile);
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = content.Length;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            }
            else if (strPath == DocPath && request.HttpMethod == "GET")
                Reply(context, 200, new JObject { ["objects"] = new JArray(Search(request.QueryString["$filter"], request.QueryString["$orderby"], request.QueryString["all_versions"] == "1").Select(Render)) });
            else if (strPath == DocPath && request.HttpMethod == "POST")
                Create(context, (JObject)ReadJson(request));
            else if (strPath.StartsWith(DocPath + "/"))
            {
                string[] parts = strPath.Substring(DocPath.Length + 1).Split(new[] { '/' }, 2);
                JObject doc = Load(parts[0]);
                if (doc == null)
                    Reply(context, 404, new JObject { ["message"] = "No document " + parts[0] });
                else if (parts.Length == 1 && request.HttpMethod == "PUT")
                {
                    Assign(doc, (JObject)ReadJson(request));
                    Save(doc);
                    Reply(context, 200, Render(doc));
                }
                else if (parts.Length == 1)
                    Reply(context, 200, Render(doc));
                else if (parts[1] == "relship/Versions")
                    Reply(context, 200, new JObject { ["targets"] = new JArray(Search("z_nummer eq '" + ((string)doc["z_nummer"]).Replace("'", "''") + "'", null, true).Select(v => s_strBase + DocPath.Substring(1) + "/" + Key(v))) });
                else if (parts[1] == "files" && request.HttpMethod == "POST")
                    AddFile(context, doc);
                else
                    Reply(context, 404, new JObject { ["message"] = "Unknown path " + strPath });
            }
            else
                Reply(context, 404, new JObject { ["message"] = "Unknown path " + strPath });
        }

        static void Reply(HttpListenerContext context, int nStatus, JToken answer)
        {
            byte[] content = Encoding.UTF8.GetBytes(answer.ToString());
            context.Response.StatusCode = nStatus;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }

        static JToken ReadJson(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                return Parse(reader.ReadToEnd());
        }

        // Dates stay the text the client sent, as the server stores and compares them.
        static JToken Parse(string strJson)
        {
            return JsonConvert.DeserializeObject<JToken>(strJson, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        static string Key(JObject doc)
        {
            return doc["z_nummer"] + "@" + doc["z_index"];
        }

        static JObject Load(string strKey)
        {
            string strFile = Path.Combine(s_strStore, "documents", strKey + ".json");
            return strKey.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && File.Exists(strFile) ? (JObject)Parse(File.ReadAllText(strFile)) : null;
        }

        static void Save(JObject doc)
        {
            File.WriteAllText(Path.Combine(s_strStore, "documents", Key(doc) + ".json"), doc.ToString());
        }

        static IEnumerable<JObject> All()
        {
            return Directory.GetFiles(Path.Combine(s_strStore, "documents"), "*.json").Select(f => (JObject)Parse(File.ReadAllText(f)));
        }

        // Only attributes of the class schema are stored; the category names follow the category ids.
        static void Assign(JObject doc, JObject values)
        {
            foreach (var property in values.Properties())
                if (property.Name != "z_nummer" && property.Name != "z_index" && s_data["attributes"].Any(a => (string)a["name"] == property.Name))
                    doc[property.Name] = property.Value;
            for (int i = 1; i <= 2; i++)
            {
                var categ = s_data["doc_categs"].FirstOrDefault(c => (string)c["categ_id"] == (string)doc["z_categ" + i] && (i == 1 || (string)c["parent_id"] == (string)doc["z_categ1"]));
                doc["category" + i + "_name_de"] = categ == null ? null : categ["name"];
                doc["category" + i + "_name_en"] = categ == null ? null : categ["name_en"];
            }
        }

        // A document given with z_nummer (and z_index) is created as that version, else it gets the next number.
        static void Create(HttpListenerContext context, JObject values)
        {
            var doc = new JObject();
            if (values["z_nummer"] != null && (string)values["z_nummer"] != "")
            {
                doc["z_nummer"] = (string)values["z_nummer"];
                doc["z_index"] = (string)values["z_index"] ?? "";
                if (Load(Key(doc)) != null)
                {
                    Reply(context, 409, new JObject { ["message"] = "Document " + Key(doc) + " exists" });
                    return;
                }
            }
            else
            {
                doc["z_nummer"] = "D" + (1001 + All().Select(d => (string)d["z_nummer"]).Distinct().Count()).ToString("000000");
                doc["z_index"] = "";
            }
            doc["cdb_object_id"] = Guid.NewGuid().ToString();
            doc["files"] = new JArray();
            Assign(doc, values);
            Save(doc);
            Reply(context, 201, Render(doc));
        }

        // The whole body is read as Latin-1, so the file's bytes come through unchanged.
        static void AddFile(HttpListenerContext context, JObject doc)
        {
            var latin1 = Encoding.GetEncoding(28591);
            string strBody;
            using (var reader = new StreamReader(context.Request.InputStream, latin1))
                strBody = reader.ReadToEnd();
            var match = Regex.Match(context.Request.ContentType ?? "", "boundary=\"?([^\";]+)");
            string strBoundary = match.Success ? match.Groups[1].Value : strBody.TrimStart().Split('\r', '\n')[0].Substring(2);
            var parts = new Dictionary<string, string>();
            foreach (string strPart in strBody.Split(new[] { "--" + strBoundary }, StringSplitOptions.None))
            {
                int nHead = strPart.IndexOf("\r\n\r\n");
                var name = Regex.Match(nHead < 0 ? "" : strPart.Substring(0, nHead), "name=\"([^\"]*)\"");
                if (name.Success)
                    parts[name.Groups[1].Value] = strPart.Substring(nHead + 4, Math.Max(0, strPart.Length - nHead - 4 - (strPart.EndsWith("\r\n") ? 2 : 0)));
            }
            if (!parts.ContainsKey("content"))
            {
                Reply(context, 400, new JObject { ["message"] = "multipart part 'content' missing" });
                return;
            }
            var metadata = parts.ContainsKey("metadata") ? JObject.Parse(Encoding.UTF8.GetString(latin1.GetBytes(parts["metadata"]))) : new JObject();
            var file = new JObject
            {
                ["cdb_object_id"] = Guid.NewGuid().ToString(),
                ["cdbf_name"] = (string)metadata["cdbf_name"] ?? "file",
                ["cdbf_primary"] = (int?)metadata["cdbf_primary"] ?? 0,
            };
            File.WriteAllBytes(Path.Combine(s_strStore, "files", (string)file["cdb_object_id"]), latin1.GetBytes(parts["content"]));
            if ((int)file["cdbf_primary"] == 1)
                foreach (var other in doc["files"])
                    other["cdbf_primary"] = 0;
            ((JArray)doc["files"]).Add(file);
            Save(doc);
            file["@id"] = s_strBase + "api/v1/file/" + file["cdb_object_id"];
            Reply(context, 201, file);
        }

        // The document as the server shows it: every schema attribute (null when unset), its address and its files.
        static JObject Render(JObject doc)
        {
            var result = new JObject();
            foreach (var attribute in s_data["attributes"])
                result[(string)attribute["name"]] = doc[(string)attribute["name"]] ?? JValue.CreateNull();
            result["cdb_object_id"] = doc["cdb_object_id"];
            result["@id"] = s_strBase + DocPath.Substring(1) + "/" + Key(doc);
            result["relship:files"] = new JObject
            {
                ["targets"] = new JArray(doc["files"].Select(f => new JObject((JObject)f) { ["@id"] = s_strBase + "api/v1/file/" + f["cdb_object_id"] })),
            };
            return result;
        }

        static int Compare(JToken token, string strValue)
        {
            string strHave = token == null || token.Type == JTokenType.Null ? "" : (string)token;
            double d1, d2;
            if (double.TryParse(strHave, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d1)
                && double.TryParse(strValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d2))
                return d1.CompareTo(d2);
            return token != null && token.Type == JTokenType.Boolean ? string.Compare(strHave, strValue, StringComparison.OrdinalIgnoreCase) : string.CompareOrdinal(strHave, strValue);
        }

        static IEnumerable<JObject> Search(string strFilter, string strOrderBy, bool bAllVersions)
        {
            IEnumerable<JObject> docs = All().ToList();
            foreach (string strTerm in Regex.Split(strFilter ?? "", @"\s+and\s+", RegexOptions.IgnoreCase).Where(t => t.Trim() != ""))
            {
                var term = Regex.Match(strTerm, @"^\s*([\w:.]+)\s+(eq|ne|gt|ge|lt|le)\s+('(?:[^']|'')*'|\S+)\s*$", RegexOptions.IgnoreCase);
                if (!term.Success)
                    throw new ArgumentException("Invalid $filter term: " + strTerm);
                string strField = term.Groups[1].Value, strOp = term.Groups[2].Value.ToLowerInvariant(), strValue = term.Groups[3].Value;
                if (strValue.StartsWith("'"))
                    strValue = strValue.Substring(1, strValue.Length - 2).Replace("''", "'");
                docs = docs.Where(d =>
                {
                    int n = Compare(d[strField], strValue);
                    return strOp == "eq" ? n == 0 : strOp == "ne" ? n != 0 : strOp == "gt" ? n > 0 : strOp == "ge" ? n >= 0 : strOp == "lt" ? n < 0 : n <= 0;
                }).ToList();
            }
            if (!bAllVersions)
                docs = docs.GroupBy(d => (string)d["z_nummer"]).Select(g => g.OrderBy(d => (string)d["z_index"], StringComparer.Ordinal).Last()).ToList();
            var sorted = docs.OrderBy(d => 0);
            foreach (string strOrder in (strOrderBy ?? "").Split(',').Where(o => o.Trim() != ""))
            {
                string[] order = strOrder.Trim().Split(' ');
                Comparer<JObject> comparer = Comparer<JObject>.Create((a, b) => Compare(a[order[0]], b[order[0]] == null || b[order[0]].Type == JTokenType.Null ? "" : (string)b[order[0]]));
                sorted = order.Length > 1 && order[1].Equals("desc", StringComparison.OrdinalIgnoreCase) ? sorted.ThenByDescending(d => d, comparer) : sorted.ThenBy(d => d, comparer);
            }
            return sorted;
        }
    }
}
