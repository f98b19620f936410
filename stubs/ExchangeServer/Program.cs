// Stand-in for an Exchange server's web services (EWS, Exchange 2007 SOAP), as the mail tools
// (043 DalreRel.Tools.Network) call them. Holds only CreateItem (messages, saved or sent),
// CreateAttachment (file attachments) and SendItem, on one in-memory store of items with ids and
// change keys. A sent message is stored as an .eml file in a folder, its envelope in front as
// X-Sender/X-Receiver lines (the pickup-folder form).
// Usage: mono ExchangeServer.exe [port] [folder] [user:password ...]; port 0 picks a free one, the
// folder defaults to $TMPDIR/mail. Prints "http://127.0.0.1:<port>/EWS/Exchange.asmx" and serves until
// killed. With user:password pairs every request needs HTTP Basic authentication with one of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using StandIns;

namespace ExchangeServer
{
    class Program
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace M = "http://schemas.microsoft.com/exchange/services/2006/messages";
        static readonly XNamespace T = "http://schemas.microsoft.com/exchange/services/2006/types";

        class Item
        {
            public string Folder, ChangeKey;
            public XElement Message;
            public List<XElement> Attachments = new List<XElement>();
        }

        static string s_strFolder;
        static Dictionary<string, string> s_dictUsers = new Dictionary<string, string>();
        static Dictionary<string, Item> s_dictItems = new Dictionary<string, Item>();

        static void Main(string[] args)
        {
            int nPort = args.Length > 0 ? int.Parse(args[0]) : 80;
            s_strFolder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "mail");
            for (int i = 2; i < args.Length; i++)
            {
                int n = args[i].IndexOf(':');
                s_dictUsers[args[i].Substring(0, n)] = args[i].Substring(n + 1);
            }
            Directory.CreateDirectory(s_strFolder);
            var listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            Console.WriteLine("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/EWS/Exchange.asmx");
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
                    var headers = request.Headers;
                    var body = request.Body;

                    int nStatus = 200;
                    string strAnswer = "";
                    // Only HTTP Basic credentials from the command line are checked, and with no
                    // user:password pairs every request is let through; Exchange always asks for
                    // credentials and can also take NTLM or Negotiate.
                    if (s_dictUsers.Count > 0 && !Authenticated(headers))
                        nStatus = 401;
                    else
                    {
                        var call = XDocument.Parse(Encoding.UTF8.GetString(body)).Root.Element(Soap + "Body").Elements().First();
                        XElement response;
                        lock (s_dictItems)
                        {
                            if (call.Name == M + "CreateItem")
                                response = CreateItem(call);
                            else if (call.Name == M + "CreateAttachment")
                                response = CreateAttachment(call);
                            else if (call.Name == M + "SendItem")
                                response = SendItem(call);
                            else
                            {
                                // Only CreateItem, CreateAttachment and SendItem are answered
                                // here, and any other operation, such as GetItem or FindItem,
                                // which Exchange supports, gets a SOAP fault with status 500.
                                nStatus = 500;
                                response = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"),
                                    new XElement("faultstring", "The request is invalid: " + call.Name.LocalName + " is not supported."));
                            }
                        }
                        strAnswer = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "m", M.NamespaceName), new XAttribute(XNamespace.Xmlns + "t", T.NamespaceName),
                            new XElement(Soap + "Body", response))).ToString(SaveOptions.DisableFormatting);
                    }
                    var abAnswer = Encoding.UTF8.GetBytes(strAnswer);
                    HttpExchange.Answer(stream, "HTTP/1.1 " + nStatus + (nStatus == 200 ? " OK" : nStatus == 401 ? " Unauthorized\r\nWWW-Authenticate: Basic realm=\"127.0.0.1\"" : " Internal Server Error") +
                        "\r\nContent-Type: text/xml; charset=utf-8\r\n", abAnswer);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }

        static bool Authenticated(Dictionary<string, string> headers)
        {
            string strAuth, strKnown;
            if (!headers.TryGetValue("Authorization", out strAuth) || !strAuth.StartsWith("Basic "))
                return false;
            string strPair = Encoding.UTF8.GetString(Convert.FromBase64String(strAuth.Substring(6).Trim()));
            int n = strPair.IndexOf(':');
            return n > 0 && s_dictUsers.TryGetValue(strPair.Substring(0, n), out strKnown) && strKnown == strPair.Substring(n + 1);
        }

        static XElement Answer(string strName, string strError, params object[] content)
        {
            return new XElement(M + (strName + "ResponseMessage"), new XAttribute("ResponseClass", strError == null ? "Success" : "Error"),
                strError == null ? null : new XElement(M + "MessageText", strError.Substring(strError.IndexOf(' ') + 1)),
                new XElement(M + "ResponseCode", strError == null ? "NoError" : strError.Substring(0, strError.IndexOf(' '))),
                strError == null ? content : null);
        }

        static XElement ItemId(string strId)
        {
            return new XElement(T + "ItemId", new XAttribute("Id", strId), new XAttribute("ChangeKey", s_dictItems[strId].ChangeKey));
        }

        // the item an ItemId names, or the error text for a missing or stale one
        static Item Find(XElement itemId, out string strError)
        {
            Item item;
            strError = null;
            if (itemId == null || !s_dictItems.TryGetValue((string)itemId.Attribute("Id") ?? "", out item))
            {
                strError = "ErrorItemNotFound The specified object was not found in the store.";
                return null;
            }
            if (itemId.Attribute("ChangeKey") != null && (string)itemId.Attribute("ChangeKey") != item.ChangeKey)
                strError = "ErrorStaleObject The change key passed in the request does not match the current change key for the item.";
            return item;
        }

        static string FolderName(XElement folderId, string strDefault)
        {
            var distinguished = folderId == null ? null : folderId.Element(T + "DistinguishedFolderId");
            return distinguished == null ? strDefault : (string)distinguished.Attribute("Id");
        }

        static XElement CreateItem(XElement call)
        {
            string strDisposition = (string)call.Attribute("MessageDisposition") ?? "SaveOnly";
            var answers = new XElement(M + "ResponseMessages");
            foreach (var message in call.Element(M + "Items").Elements(T + "Message"))
            {
                string strId = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                var item = new Item { Folder = FolderName(call.Element(M + "SavedItemFolderId"), "drafts"), ChangeKey = NewChangeKey(), Message = message };
                s_dictItems[strId] = item;
                string strError = strDisposition == "SaveOnly" ? null : Send(item);
                // With SendAndSaveCopy the saved copy goes to sentitems whatever SavedItemFolderId
                // names, while Exchange saves it in the named folder; only SaveOnly items keep the
                // named folder, or drafts.
                if (strDisposition == "SendOnly" || strError != null)
                    s_dictItems.Remove(strId);
                else if (strDisposition == "SendAndSaveCopy")
                    item.Folder = "sentitems";
                answers.Add(Answer("CreateItem", strError, new XElement(M + "Items",
                    new XElement(T + "Message", strDisposition == "SendOnly" ? null : ItemId(strId)))));
            }
            return new XElement(M + "CreateItemResponse", answers);
        }

        static XElement CreateAttachment(XElement call)
        {
            string strError;
            var parentId = call.Element(M + "ParentItemId");
            var item = Find(parentId, out strError);
            var attachments = call.Element(M + "Attachments").Elements(T + "FileAttachment").ToList();
            var answers = new XElement(M + "ResponseMessages");
            if (strError != null)
                answers.Add(attachments.Select(a => Answer("CreateAttachment", strError)));
            else
            {
                item.Attachments.AddRange(attachments);
                item.ChangeKey = NewChangeKey();
                string strId = (string)parentId.Attribute("Id");
                // Attachment ids here are the parent item id, a colon and the attachment's index
                // in the item; Exchange hands out opaque ids instead.
                answers.Add(attachments.Select(a => Answer("CreateAttachment", null, new XElement(M + "Attachments",
                    new XElement(T + "FileAttachment", new XElement(T + "AttachmentId",
                        new XAttribute("Id", strId + ":" + item.Attachments.IndexOf(a)), new XAttribute("RootItemId", strId),
                        new XAttribute("RootItemChangeKey", item.ChangeKey)), a.Element(T + "Name"))))));
            }
            return new XElement(M + "CreateAttachmentResponse", answers);
        }

        static XElement SendItem(XElement call)
        {
            var answers = new XElement(M + "ResponseMessages");
            foreach (var itemId in call.Element(M + "ItemIds").Elements(T + "ItemId"))
            {
                string strError;
                var item = Find(itemId, out strError);
                if (strError == null)
                    strError = Send(item);
                if (strError == null)
                {
                    if ((string)call.Attribute("SaveItemToFolder") == "true")
                        item.Folder = FolderName(call.Element(M + "SavedItemFolderId"), "sentitems");
                    else
                        s_dictItems.Remove((string)itemId.Attribute("Id"));
                }
                answers.Add(Answer("SendItem", strError));
            }
            return new XElement(M + "SendItemResponse", answers);
        }

        static string NewChangeKey()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Substring(0, 16);
        }

        static IEnumerable<string> Addresses(XElement message, string strList)
        {
            var list = message.Element(T + strList);
            return list == null ? Enumerable.Empty<string>() : list.Elements(T + "Mailbox").Select(m => (string)m.Element(T + "EmailAddress"));
        }

        // delivers the item's message into the folder; returns the error text of a refused message
        static string Send(Item item)
        {
            var mail = new MailMessage { SubjectEncoding = Encoding.UTF8, BodyEncoding = Encoding.UTF8 };
            try
            {
                // A message with neither Sender nor From throws below and is refused as invalid
                // recipients here; Exchange fills in the sending mailbox instead.
                var sender = item.Message.Element(T + "Sender") ?? item.Message.Element(T + "From");
                mail.From = new MailAddress((string)sender.Element(T + "Mailbox").Element(T + "EmailAddress"));
                foreach (var strAddress in Addresses(item.Message, "ToRecipients"))
                    mail.To.Add(new MailAddress(strAddress));
                foreach (var strAddress in Addresses(item.Message, "CcRecipients"))
                    mail.CC.Add(new MailAddress(strAddress));
                foreach (var strAddress in Addresses(item.Message, "BccRecipients"))
                    mail.Bcc.Add(new MailAddress(strAddress));
                foreach (var strAddress in Addresses(item.Message, "ReplyTo"))
                    mail.ReplyToList.Add(new MailAddress(strAddress));
            }
            catch (Exception)
            {
                return "ErrorInvalidRecipients At least one recipient isn't valid.";
            }
            if (mail.To.Count + mail.CC.Count + mail.Bcc.Count == 0)
                return "ErrorInvalidRecipients At least one recipient isn't valid.";
            mail.Subject = (string)item.Message.Element(T + "Subject") ?? "";
            var body = item.Message.Element(T + "Body");
            mail.Body = (string)body ?? "";
            mail.IsBodyHtml = body != null && (string)body.Attribute("BodyType") == "HTML";
            foreach (var attachment in item.Attachments)
                mail.Attachments.Add(new Attachment(new MemoryStream(Convert.FromBase64String((string)attachment.Element(T + "Content"))),
                    (string)attachment.Element(T + "Name")));
            // Mono's pickup writer leaves out the envelope and Reply-To: they are put in front here
            string strPickup = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ExchangeServer-" + System.Diagnostics.Process.GetCurrentProcess().Id)).FullName;
            new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = strPickup }.Send(mail);
            string strFile = Directory.GetFiles(strPickup).Single();
            var envelope = new StringBuilder("X-Sender: " + mail.From.Address + "\r\n");
            foreach (var address in mail.To.Concat(mail.CC).Concat(mail.Bcc))
                envelope.Append("X-Receiver: " + address.Address + "\r\n");
            if (mail.ReplyToList.Count > 0)
                envelope.Append("Reply-To: " + string.Join(", ", mail.ReplyToList.Select(a => a.Address)) + "\r\n");
            File.WriteAllText(Path.Combine(s_strFolder, Path.GetFileName(strFile)), envelope + File.ReadAllText(strFile));
            Directory.Delete(strPickup, true);
            Console.WriteLine("sent " + mail.Subject);
            return null;
        }
    }
}
