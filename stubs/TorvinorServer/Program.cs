// Stand-in for the Lanletro Scanview web service (SOAP 1.1) and the Lanletro session web service that the Torvinor
// connector draderex.DMS.Torvinor (025) talks to. Holds only the operations and members the connector calls: Login,
// Logout, GetDocClasses, GetChildDocClasses, GetDocClassFields, GetDocument, SaveDocument, GetItem, Search, GetToken.
// Users and document classes come from TorvinorServer.data.xml; documents and their files are kept on disk in the
// store folder. Usage: mono TorvinorServer.exe [port] [storefolder]; prints "http://127.0.0.1:<port>/" and serves
// <url>scanview and <url>session until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace TorvinorServer
{
    /// <summary>
    /// One Service instance, used by both endpoints and run one call at a time, keeps in memory the
    /// session IDs that Login hands out. Every operation except Login, Logout and GetToken rejects
    /// a SessionID not in that set, so a client must log in first. Classes are looked up by id
    /// anywhere in the data tree. Each document is an XML file named by its id in the store folder,
    /// and its item bytes sit in an items subfolder. Class listings, item lookups and searches read
    /// all document files on each call, and GetToken's token is tied to no session.
    /// </summary>
    static class Ns
    {
        public const string Scanview = "http://www.lanletro.com/scanview";
        public const string Action = Scanview + "/IScanviewWebservice/";
        public const string Token = "http://www.lanletro.com/Webclient/SessionWebService/Token";
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class LoginData
    {
        [DataMember] public string Username;
        [DataMember] public string Password;
        [DataMember] public bool AutoLogin;
        [DataMember] public string SessionID;
    }

    [DataContract(Namespace = Ns.Scanview)]
    public enum DocClassType
    {
        [EnumMember] Normal = 0,
        [EnumMember] ParentWithDocuments = 2,
        [EnumMember] ParentWithoutDocuments = 3,
        [EnumMember] NormalWithDocuments = 5,
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class ResponseDocClass
    {
        [DataMember] public string ID;
        [DataMember] public string Name;
        [DataMember] public DocClassType DocClassType;
    }

    [DataContract(Namespace = Ns.Scanview)]
    [KnownType(typeof(ResponseDocumentField))]
    public class ResponseField
    {
        [DataMember] public string ID;
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class ResponseDocumentField : ResponseField
    {
        [DataMember] public string Value;
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class ResponseItem
    {
        [DataMember] public string ID;
        [DataMember] public string OriginalFileName;
        [DataMember] public byte[] ItemData;
    }

    // The Order values are those of the service's schema, which the client reads in sequence.
    [DataContract(Namespace = Ns.Scanview)]
    public class ResponseDocument
    {
        [DataMember] public string ID;
        [DataMember(Order = 1)] public string DocClassID;
        [DataMember(Order = 16)] public ResponseDocumentField[] FieldList;
        [DataMember(Order = 17)] public ResponseItem[] ItemList;
        [DataMember(Order = 18)] public string InfoRow;
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class RequestField
    {
        [DataMember] public string ID;
        [DataMember] public string Value;
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class RequestItem
    {
        [DataMember] public byte[] ItemData;
        [DataMember] public string OriginalFileName;
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class RequestDocument
    {
        [DataMember] public string ID;
        [DataMember] public string DocClassID;
        [DataMember] public RequestItem[] ItemList;
        [DataMember] public RequestField[] FieldList;
    }

    [DataContract(Namespace = Ns.Scanview)]
    public class RequestSearchOperators
    {
        [DataMember] public int MaxResults;
        [DataMember] public bool NoLikeSearch;
        [DataMember] public bool OrSearch;
        [DataMember] public bool RecursiveDocClassSearch;
        [DataMember] public bool SortAscending;
    }

    [ServiceContract(Namespace = Ns.Scanview, Name = "IScanviewWebservice")]
    public interface IScanviewWebservice
    {
        [OperationContract(Action = Ns.Action + "Login", ReplyAction = Ns.Action + "LoginResponse")]
        bool Login(ref LoginData loginData);

        [OperationContract(Action = Ns.Action + "Logout", ReplyAction = Ns.Action + "LogoutResponse")]
        bool Logout(ref LoginData loginData);

        [OperationContract(Action = Ns.Action + "GetDocClasses", ReplyAction = Ns.Action + "GetDocClassesResponse")]
        ResponseDocClass[] GetDocClasses(ref LoginData loginData, bool loadComplete, bool withPermissions, bool withTranslations);

        [OperationContract(Action = Ns.Action + "GetChildDocClasses", ReplyAction = Ns.Action + "GetChildDocClassesResponse")]
        ResponseDocClass[] GetChildDocClasses(ref LoginData loginData, string parentId, bool loadComplete, bool withPermissions);

        [OperationContract(Action = Ns.Action + "GetDocClassFields", ReplyAction = Ns.Action + "GetDocClassFieldsResponse")]
        ResponseField[] GetDocClassFields(ref LoginData loginData, string docClassId, bool withFieldProperties, RequestField[] filterFields, string[] filterFieldGroups);

        [OperationContract(Action = Ns.Action + "GetDocument", ReplyAction = Ns.Action + "GetDocumentResponse")]
        ResponseDocument GetDocument(ref LoginData loginData, string documentId, bool loadItemData, bool smallDocument, bool smallFieldList, bool mergeBackgroundImage);

        [OperationContract(Action = Ns.Action + "SaveDocument", ReplyAction = Ns.Action + "SaveDocumentResponse")]
        ResponseDocument SaveDocument(ref LoginData loginData, RequestDocument document);

        [OperationContract(Action = Ns.Action + "GetItem", ReplyAction = Ns.Action + "GetItemResponse")]
        ResponseItem GetItem(ref LoginData loginData, string itemId, bool loadData, bool mergeBackgroundImage);

        [OperationContract(Action = Ns.Action + "Search", ReplyAction = Ns.Action + "SearchResponse")]
        ResponseDocument[] Search(ref LoginData loginData, string docClassID, string userFolderID, string fulltextSearchValue, RequestField[] searchFields, RequestSearchOperators searchOperators, bool loadItemList, bool smallDocument, bool smallFieldList);
    }

    [ServiceContract(Namespace = Ns.Token, Name = "SessionWebServiceSoap")]
    public interface ISessionWebService
    {
        [OperationContract(Action = Ns.Token + "/GetToken")]
        string GetToken(string username, string password);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public class Service : IScanviewWebservice, ISessionWebService
    {
        readonly XElement m_data;
        readonly string m_strStore;
        readonly HashSet<string> m_setSessions = new HashSet<string>();

        public Service(XElement data, string strStore)
        {
            m_data = data;
            m_strStore = strStore;
            Directory.CreateDirectory(Path.Combine(strStore, "items"));
        }

        bool ValidUser(string strUser, string strPassword)
        {
            return m_data.Elements("user").Any(u => (string)u.Attribute("name") == strUser && (string)u.Attribute("password") == strPassword);
        }

        void Check(LoginData loginData)
        {
            if (loginData == null || loginData.SessionID == null || !m_setSessions.Contains(loginData.SessionID))
                throw new FaultException("Session is not logged in.");
        }

        XElement Class(string strId)
        {
            var docClass = m_data.Descendants("class").FirstOrDefault(c => (string)c.Attribute("id") == strId);
            if (docClass == null)
                throw new FaultException("Document class " + strId + " does not exist.");
            return docClass;
        }

        IEnumerable<XElement> Documents()
        {
            return Directory.GetFiles(m_strStore, "*.xml").Select(XElement.Load);
        }

        XElement Document(string strId)
        {
            string strFile = Path.Combine(m_strStore, strId + ".xml");
            if (strId == null || strId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(strFile))
                throw new FaultException("Document " + strId + " does not exist.");
            return XElement.Load(strFile);
        }

        // A class says whether it holds documents; a class with child classes is a parent class.
        ResponseDocClass ToResponse(XElement docClass)
        {
            string strId = (string)docClass.Attribute("id");
            bool bDocuments = Documents().Any(d => (string)d.Attribute("class") == strId);
            return new ResponseDocClass
            {
                ID = strId,
                Name = (string)docClass.Attribute("name"),
                DocClassType = docClass.Elements("class").Any()
                    ? (bDocuments ? DocClassType.ParentWithDocuments : DocClassType.ParentWithoutDocuments)
                    : (bDocuments ? DocClassType.NormalWithDocuments : DocClassType.Normal),
            };
        }

        ResponseDocument ToResponse(XElement doc, bool bItemData)
        {
            var fields = doc.Elements("field").Select(f => new ResponseDocumentField { ID = (string)f.Attribute("id"), Value = f.Value }).ToArray();
            return new ResponseDocument
            {
                ID = (string)doc.Attribute("id"),
                DocClassID = (string)doc.Attribute("class"),
                FieldList = fields,
                ItemList = doc.Elements("item").Select(i => ToItem(i, bItemData)).ToArray(),
                InfoRow = (string)Class((string)doc.Attribute("class")).Attribute("name") + ": " + string.Join(", ", fields.Select(f => f.Value)),
            };
        }

        ResponseItem ToItem(XElement item, bool bItemData)
        {
            string strId = (string)item.Attribute("id");
            return new ResponseItem
            {
                ID = strId,
                OriginalFileName = (string)item.Attribute("name"),
                ItemData = bItemData ? File.ReadAllBytes(Path.Combine(m_strStore, "items", strId)) : null,
            };
        }

        public bool Login(ref LoginData loginData)
        {
            if (loginData == null || !ValidUser(loginData.Username, loginData.Password))
                return false;
            loginData.SessionID = Guid.NewGuid().ToString("N");
            m_setSessions.Add(loginData.SessionID);
            return true;
        }

        public bool Logout(ref LoginData loginData)
        {
            return loginData != null && loginData.SessionID != null && m_setSessions.Remove(loginData.SessionID);
        }

        public ResponseDocClass[] GetDocClasses(ref LoginData loginData, bool loadComplete, bool withPermissions, bool withTranslations)
        {
            Check(loginData);
            return m_data.Elements("class").Select(ToResponse).ToArray();
        }

        public ResponseDocClass[] GetChildDocClasses(ref LoginData loginData, string parentId, bool loadComplete, bool withPermissions)
        {
            Check(loginData);
            return Class(parentId).Elements("class").Select(ToResponse).ToArray();
        }

        // Without a class id the fields of every class are given.
        public ResponseField[] GetDocClassFields(ref LoginData loginData, string docClassId, bool withFieldProperties, RequestField[] filterFields, string[] filterFieldGroups)
        {
            Check(loginData);
            var fields = string.IsNullOrEmpty(docClassId) ? m_data.Descendants("class").Elements("field") : Class(docClassId).Elements("field");
            return fields.Select(f => (string)f.Attribute("id")).Distinct().Select(id => new ResponseField { ID = id }).ToArray();
        }

        public ResponseDocument GetDocument(ref LoginData loginData, string documentId, bool loadItemData, bool smallDocument, bool smallFieldList, bool mergeBackgroundImage)
        {
            Check(loginData);
            return ToResponse(Document(documentId), loadItemData);
        }

        // A document without ID is created; with an ID its fields are replaced by the given ones and its items added.
        public ResponseDocument SaveDocument(ref LoginData loginData, RequestDocument document)
        {
            Check(loginData);
            XElement doc;
            if (string.IsNullOrEmpty(document.ID))
                doc = new XElement("document", new XAttribute("id", Guid.NewGuid().ToString("B")), new XAttribute("created", DateTime.UtcNow.Ticks));
            else
                doc = Document(document.ID);
            var docClass = Class(string.IsNullOrEmpty(document.DocClassID) ? (string)doc.Attribute("class") : document.DocClassID);
            doc.SetAttributeValue("class", (string)docClass.Attribute("id"));
            foreach (var field in document.FieldList ?? new RequestField[0])
            {
                if (!docClass.Elements("field").Any(f => (string)f.Attribute("id") == field.ID))
                    throw new FaultException("Field " + field.ID + " does not belong to document class " + docClass.Attribute("id").Value + ".");
                doc.Elements("field").Where(f => (string)f.Attribute("id") == field.ID).Remove();
                doc.Add(new XElement("field", new XAttribute("id", field.ID), field.Value ?? ""));
            }
            foreach (var item in document.ItemList ?? new RequestItem[0])
            {
                string strItemId = Guid.NewGuid().ToString("N");
                File.WriteAllBytes(Path.Combine(m_strStore, "items", strItemId), item.ItemData ?? new byte[0]);
                doc.Add(new XElement("item", new XAttribute("id", strItemId), new XAttribute("name", item.OriginalFileName ?? "")));
            }
            doc.Save(Path.Combine(m_strStore, (string)doc.Attribute("id") + ".xml"));
            return ToResponse(doc, false);
        }

        public ResponseItem GetItem(ref LoginData loginData, string itemId, bool loadData, bool mergeBackgroundImage)
        {
            Check(loginData);
            var item = Documents().Elements("item").FirstOrDefault(i => (string)i.Attribute("id") == itemId);
            if (item == null)
                throw new FaultException("Item " + itemId + " does not exist.");
            return ToItem(item, loadData);
        }

        // Fields are compared exactly (NoLikeSearch) or as patterns with * and ?, else as parts of the value;
        // all fields must match unless OrSearch.
        public ResponseDocument[] Search(ref LoginData loginData, string docClassID, string userFolderID, string fulltextSearchValue, RequestField[] searchFields, RequestSearchOperators searchOperators, bool loadItemList, bool smallDocument, bool smallFieldList)
        {
            Check(loginData);
            var operators = searchOperators ?? new RequestSearchOperators();
            var classes = new HashSet<string>();
            if (!string.IsNullOrEmpty(docClassID))
            {
                var docClass = Class(docClassID);
                foreach (var c in operators.RecursiveDocClassSearch ? docClass.DescendantsAndSelf("class") : new[] { docClass })
                    classes.Add((string)c.Attribute("id"));
            }
            Func<string, string, bool> match = (strValue, strWanted) => operators.NoLikeSearch ? strValue == strWanted
                : strWanted.IndexOfAny(new[] { '*', '?' }) >= 0 ? Regex.IsMatch(strValue, "^" + Regex.Escape(strWanted).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase)
                : strValue.IndexOf(strWanted, StringComparison.OrdinalIgnoreCase) >= 0;
            var conditions = (searchFields ?? new RequestField[0]).Select(f => (Func<XElement, bool>)(doc =>
                doc.Elements("field").Any(d => (string)d.Attribute("id") == f.ID && match(d.Value, f.Value ?? "")))).ToList();
            if (!string.IsNullOrEmpty(fulltextSearchValue))
                conditions.Add(doc => doc.Elements("field").Any(d => d.Value.IndexOf(fulltextSearchValue, StringComparison.OrdinalIgnoreCase) >= 0));
            var hits = Documents().Where(d => classes.Count == 0 || classes.Contains((string)d.Attribute("class")))
                .Where(d => conditions.Count == 0 || (operators.OrSearch ? conditions.Any(c => c(d)) : conditions.All(c => c(d))));
            hits = operators.SortAscending ? hits.OrderBy(d => (long)d.Attribute("created")) : hits.OrderByDescending(d => (long)d.Attribute("created"));
            return (operators.MaxResults > 0 ? hits.Take(operators.MaxResults) : hits).Select(d => ToResponse(d, false)).ToArray();
        }

        public string GetToken(string username, string password)
        {
            if (!ValidUser(username, password))
                throw new FaultException("Invalid user name or password.");
            return Guid.NewGuid().ToString("N");
        }
    }

    class Program
    {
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
            string strStore = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "TorvinorServer");
            var data = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorvinorServer.data.xml"));
            string strBase = "http://127.0.0.1:" + nPort + "/";
            var service = new Service(data, strStore);
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 100000000 };
            binding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            var scanview = new ServiceHost(service, new Uri(strBase + "scanview"));
            scanview.AddServiceEndpoint(typeof(IScanviewWebservice), binding, "");
            scanview.Open();
            var session = new ServiceHost(service, new Uri(strBase + "session"));
            session.AddServiceEndpoint(typeof(ISessionWebService), binding, "");
            session.Open();
            Console.WriteLine(strBase);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
