/*
 * Exercises the newer-API Connector through its .NET surface against a file store in a temporary
 * folder for each test. The constructor builds one Connector from a file URI, credentials, a type
 * field name, a "Status=Released" rule and an option string. Every test uses that Connector, and
 * Dispose closes its session before deleting the folder. Store writes a file and stores it with a
 * Title, and Where wraps field, operator and value triples as SearchConditions. Results come back
 * as ForeignId values or Metadata maps, not string arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using draderex.DMS.ProFx;
using Xunit;
using Connector = draderex.DMS.ProFx.Next.Connector;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draderex.DMS.ProFx.Next.Tests
{
    /// <summary>The jobs of the newer-API Connector, created as a .NET caller does, against a fresh Procad stand-in store.</summary>
    public class ConnectorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "profxnext-" + Guid.NewGuid().ToString("N"));
        private readonly Connector connector;

        public ConnectorTests()
        {
            Directory.CreateDirectory(folder);
            connector = new Connector(new Uri(folder + "/store").AbsoluteUri, "u", "p", "DocumentType", "Status=Released", false,
                "DMS_DOCTYPE_HIDE@_@Specification@_@DMS_SEARCH_LIMIT@_@2");
        }

        public void Dispose()
        {
            // Closed before deletion so the store folder is released by the connector first.
            connector.CloseSession();
            Directory.Delete(folder, true);
        }

        private string Path_(string name, string content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        private ForeignId Store(string name, string title, string type = "DRAWING")
        {
            return connector.StoreDocument(Path_(name, "content of " + name), new Metadata { { "Title", title } }, type);
        }

        private static SearchConditions Where(params string[][] conditions)
        {
            return new SearchConditions(conditions.Select(c => (object)c.Cast<object>().ToList()).ToList());
        }

        [Fact]
        public void StoreSearchAndRetrieve()
        {
            Assert.Equal(new[] { "DRAWING", "LETTER" }, connector.GetDocumentTypes().Keys.ToArray());
            ForeignId id = Store("a.txt", "b");
            Store("b.txt", "a");
            Store("c.txt", "c", "Letter");

            // draderexOrderBy sorts the two drawings by Title, so "a" comes before "b".
            var found = connector.SearchDocuments(Where(new[] { "DocumentType", "1", "Drawing" }, new[] { "draderexOrderBy", "1", "Title" }), false);
            Assert.Equal(new[] { "a", "b" }, found.Select(m => m["Title"]).ToArray());
            Assert.Equal(2, connector.SearchDocuments(Where(new[] { "Title", "6", "z" }), false).Length);

            string file = connector.RetrieveDocumentFile(id, "", folder, true);
            Assert.Equal("content of a.txt", File.ReadAllText(file));
        }

        [Fact]
        public void GetDocumentAfterStoreOpensItsSession()
        {
            ForeignId id = Store("g.txt", "g");
            // GetDocument works right after a store without an explicit InitSession.
            Assert.Equal(id.ProfileGuid, connector.GetDocument(id).Guid);
        }

        [Fact]
        public void LinkStatesStatusAndVersions()
        {
            ForeignId v1 = Store("v.txt", "v");
            // Status "3" cannot be reached directly from a new document, only after "2".
            Assert.False(connector.ChangeStatus(v1, "", "3"));
            Assert.True(connector.ChangeStatus(v1, "", "2"));
            Assert.True(connector.ChangeStatus(v1, "", "3"));
            // GetStatus reports the number together with its name.
            Assert.Equal("3 - Released", connector.GetStatus(v1, ""));
            ForeignId v2 = connector.CreateVersion(v1, Path_("v2.txt", "second"));

            Assert.Equal("Released", connector.GetDocumentMetadata(v1, "")["Status"]);
            // "C" on version 1 resolves to the newer version 2.
            Assert.Equal(v2.ProfileGuid.ToString(), connector.GetDocumentMetadata(v1, "C")["Guid"]);
            // "A" on version 2 resolves to version 1, the one holding Status Released as set in
            // the constructor.
            Assert.Equal(v1.ProfileGuid.ToString(), connector.GetDocumentMetadata(v2, "A")["Guid"]);
            Assert.Equal(2, connector.SearchDocuments(Where(new[] { "Title", "1", "v" }), true).Length);
            Assert.Single(connector.SearchDocuments(Where(new[] { "Title", "1", "v" }), false));
        }

        [Fact]
        public void MetadataLocksAndNeutralNames()
        {
            ForeignId id = Store("m.txt", "old");
            Metadata changed = connector.SetDocumentMetadata(id, new Metadata { { "Title", "new" }, { "DocumentType", "Letter" }, { "DocumentDate", "31.12.2024" } });
            // A day.month.year date comes back as yyyyMMdd digits.
            Assert.Equal(new[] { "new", "Letter", "20241231" }, new[] { changed["Title"], changed["DocumentType"], changed["DocumentDate"] });

            connector.lockDocument(id);
            Assert.True(connector.IsDocumentLocked(id));
            connector.unlockDocument(id);
            Assert.False(connector.IsDocumentLocked(id));

            Assert.Equal(new[] { "Guid", "DocumentType", "OrgFileName", "FileExt", "Id" }, new[] { connector.GetNeutralNameGuid(), connector.GetNeutralNameDocumentType(),
                connector.GetNeutralNameFileName(), connector.GetNeutralNameExtension(), connector.GetNeutralNameIDNR() });
        }

        [Fact]
        public void LinkDocumentWithPartAndSearchParts()
        {
            ForeignId drawing = Store("p.txt", "shaft");
            string file = Path.Combine(folder, "store", "store.xml");
            XElement store = XElement.Load(file);
            Guid part = Guid.NewGuid();
            store.Add(new XElement("entity", new XAttribute("guid", part), new XAttribute("class", "/Part/"), new XAttribute("family", part),
                new XAttribute("changed", 0), new XElement("f", new XAttribute("n", "ArticleNo"), "4711")));
            // The part entity is written straight into store.xml, and the session is closed, so
            // the following calls run in a new session that sees it.
            store.Save(file);
            connector.CloseSession();

            Assert.Equal(part, connector.LinkDocumentWithPart(drawing, "4711", "ArticleNo").ProfileGuid);
            // Parts are found by their own field and filtered by the linked document's type.
            var found = connector.SearchParts(Where(new[] { "ArticleNo", "1", "4711" }, new[] { "DocumentType", "1", "Drawing" }), false);
            Assert.Equal("shaft", Assert.Single(found)["Title"]);
        }

        [Fact]
        public void IntegratedClientStoresWithTheTemplateFilled()
        {
            // InitSession is opened before the thread starts, and the thread waits up to about 20
            // seconds for the client form, clicking its accept button on the form's own thread.
            Assert.True(connector.IntegratedClientInstalled());
            connector.InitSession();
            new Thread(() =>
            {
                for (int i = 0; i < 200; i++)
                {
                    Thread.Sleep(100);
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.StartsWith("PRO.FILE") && f.Visible);
                    if (form != null)
                    {
                        form.Invoke((Action)(() => ((Button)form.AcceptButton).PerformClick()));
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
            ForeignId id = connector.StoreDocumentIntegratedClient(Path_("i.txt", "x"), new Metadata { { "Title", "given" } }, "Letter");
            Metadata metadata = connector.GetDocumentMetadata(id, "");
            // The accepted template keeps the given Title and the type passed to the store call.
            Assert.Equal(new[] { "given", "Letter" }, new[] { metadata["Title"], metadata["DocumentType"] });
        }
    }
}
