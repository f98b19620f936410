// Stand-in for the PRO.FILE DMS server's data: a folder with store.xml (users, document types, documents, links)
// and files/ (one file per document version). Only what the four services of the stand-in need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ProFileServer
{
    internal static class Store
    {
        /// <summary>The fields every document type has: id, title, data type, length, flags (m mandatory, l multiple lines, s system).</summary>
        private static readonly string[][] commonFields =
        {
            new[] { "DocumentType", "Document type", "String", "40", "ms" },
            new[] { "DocumentNumber", "Document number", "String", "20", "s" },
            new[] { "Title", "Title", "String", "80", "m" },
            new[] { "Description", "Description", "String", "255", "l" },
            new[] { "DocumentDate", "Document date", "Date", "0", "" },
        };

        private const string DefaultStore = @"<profile next=""1"">
  <user name=""admin"" password=""admin"" />
  <type name=""Drawing""><field id=""DrawingNo"" title=""Drawing number"" type=""String"" length=""20"" /></type>
  <type name=""Invoice""><field id=""CustomerNo"" title=""Customer number"" type=""String"" length=""10"" flags=""m"" /><field id=""Amount"" title=""Amount"" type=""Number"" length=""12"" scale=""2"" /></type>
  <type name=""Letter"" />
</profile>";

        private static string file;
        internal static string Folder;
        internal static XElement Root;
        private static readonly Dictionary<string, KeyValuePair<string, DateTime>> tickets = new Dictionary<string, KeyValuePair<string, DateTime>>();

        /// <summary>How long a login lasts; a ticket used later is refused and the client must log in again.</summary>
        internal static TimeSpan TicketLifetime = TimeSpan.FromHours(8);

        internal static string NewTicket(string user)
        {
            string ticket = Guid.NewGuid().ToString("N");
            tickets[ticket] = new KeyValuePair<string, DateTime>(user, DateTime.UtcNow + TicketLifetime);
            return ticket;
        }

        internal static void EndTicket(string ticket)
        {
            tickets.Remove(ticket ?? "");
        }

        /// <summary>The user of a ticket that is known and not expired, else null.</summary>
        internal static string User(string ticket)
        {
            KeyValuePair<string, DateTime> login;
            return ticket != null && tickets.TryGetValue(ticket, out login) && login.Value > DateTime.UtcNow ? login.Key : null;
        }

        internal static void Open(string folder)
        {
            Folder = folder;
            file = Path.Combine(folder, "store.xml");
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            if (!File.Exists(file))
            {
                File.WriteAllText(file, DefaultStore);
            }
            Root = XElement.Load(file);
        }

        internal static void Save()
        {
            Root.Save(file);
        }

        internal static string FilePath(string id)
        {
            return Path.Combine(Folder, "files", id);
        }

        internal static IEnumerable<XElement> Documents => Root.Elements("document");

        internal static XElement Document(string id)
        {
            return Documents.FirstOrDefault(d => string.Equals((string)d.Attribute("id"), id, StringComparison.OrdinalIgnoreCase));
        }

        internal static XElement Type(string name)
        {
            return Root.Elements("type").FirstOrDefault(t => string.Equals((string)t.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The field definitions of a type: id, title, data type, length, flags, scale.</summary>
        internal static IEnumerable<string[]> FieldDefinitions(XElement type)
        {
            return commonFields.Concat(type.Elements("field").Select(f => new[] { (string)f.Attribute("id"), (string)f.Attribute("title"), (string)f.Attribute("type") ?? "String", (string)f.Attribute("length") ?? "0", (string)f.Attribute("flags") ?? "", (string)f.Attribute("scale") ?? "0" }));
        }

        internal static string Value(XElement document, string id)
        {
            switch (id)
            {
                case "DocumentType": return (string)document.Attribute("type");
                case "DocumentNumber": return (string)document.Attribute("number");
            }
            return (string)document.Elements("f").FirstOrDefault(f => (string)f.Attribute("id") == id);
        }

        internal static void SetValue(XElement document, string id, string value)
        {
            document.Elements("f").Where(f => (string)f.Attribute("id") == id).Remove();
            if (!string.IsNullOrEmpty(value))
            {
                document.Add(new XElement("f", new XAttribute("id", id), value));
            }
        }

        /// <summary>Text compares without case; "*" in the wanted value matches any text.</summary>
        internal static bool Matches(string actual, string wanted)
        {
            return Regex.IsMatch(actual ?? "", "^" + Regex.Escape(wanted).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
        }

        internal static string NewNumber()
        {
            int next = (int)Root.Attribute("next");
            Root.SetAttributeValue("next", next + 1);
            return "D" + next.ToString("000000");
        }
    }
}
