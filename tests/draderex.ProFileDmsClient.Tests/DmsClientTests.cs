/*
 * Tests a DMS client end to end against a server shared through the xUnit "ProFileServer"
 * collection fixture, so these tests run one after another, not in parallel. xUnit builds a new
 * instance for each test, so the constructor logs in a new client and Dispose closes it around
 * every test. Each test covers one area: login, document creation, save and search, locks, file
 * versions, previews, links, login expiry, and call preconditions. Documents are tagged with a
 * per-instance random title, so searches and key lookups on that title only find documents made by
 * the running test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace draderex.ProFileDmsClient.Tests
{
    /// <summary>The jobs of DmsClient over the four services of the stand-in server.</summary>
    [Collection("ProFileServer")]
    public class DmsClientTests : IDisposable
    {
        private readonly ProFileServerFixture server;
        /// <summary>
        /// A client already logged in for each test; tests needing a second user or a clean state
        /// make their own client from the fixture.
        /// </summary>
        private readonly IDmsClient client;
        // Every test marks its documents with its own title, so searches see only them.
        private readonly string title = Guid.NewGuid().ToString("N");

        public DmsClientTests(ProFileServerFixture server)
        {
            this.server = server;
            client = server.NewClient();
            // Every test starts with this trusted login in English, so helpers such as Create can
            // call the server right away.
            client.LoginAsTrusted("en");
        }

        public void Dispose()
        {
            client.Dispose();
        }

        /// <summary>
        /// Fills the server's creation template for the given type, sets only the Title field to
        /// this test's tag, and returns the new document's id. Any other mandatory field of the
        /// type stays empty, which is why the invalid-document test builds its fields by hand.
        /// </summary>
        private string Create(string type = "Drawing")
        {
            Field[] fields = client.GetCreationTemplate(type);
            fields.Single(f => f.ID == "Title").Value = title;
            return client.Create(new DocumentMetaData { MetaData = fields });
        }

        /// <summary>
        /// Takes ownership of the stream and disposes it after copying it into memory, so callers
        /// pass in streams they don't close themselves.
        /// </summary>
        private static byte[] Read(Stream stream)
        {
            using (stream)
            {
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        [Fact]
        public void LoginWithUserAndPassword_WrongPasswordIsAnAuthenticationError()
        {
            using (IDmsClient other = server.NewClient())
            {
                // Logs in once successfully so the later failure is known to come from the
                // password, not from the server being unreachable.
                other.Login("admin", "admin", "de");
                Assert.Contains("Drawing", other.GetDocumentTypes());
                // The exception is expected to name the failing interface method and the URL of
                // the authentication service it called.
                var e = Assert.Throws<DmsClientAuthenticationException>(() => other.Login("admin", "wrong", "de"));
                Assert.Equal("IAuthentication.Login", e.Method);
                Assert.Equal(server.Url("Authentication"), e.ServiceUrl);
            }
        }

        [Fact]
        public void CreateSaveAndSearchDocuments()
        {
            Field[] template = client.GetCreationTemplate("Drawing");
            Assert.Equal("Drawing", template.Single(f => f.ID == "DocumentType").Value);
            Assert.True(template.Single(f => f.ID == "Title").Descriptor.Mandatory);
            string id = Create();

            // The cast picks the IDocument GetMetaData, since IFile also declares a GetMetaData
            // and the client implements both.
            DocumentMetaData metaData = ((IDocument)client).GetMetaData(id);
            metaData.MetaData.Single(f => f.ID == "DrawingNo").Value = "Z-17";
            client.Save(metaData);

            Field[] query = client.GetQueryTemplate("Drawing");
            // The lower-case pattern "z-*" is expected to match the saved "Z-17", so the search
            // must treat * as a wildcard and ignore case.
            query.Single(f => f.ID == "DrawingNo").Value = "z-*";
            query.Single(f => f.ID == "Title").Value = title;
            Assert.Equal(new[] { id }, client.Search(query));
            Assert.Empty(client.FilteredSearch(query, true, 0));
            Assert.Equal("Z-17", ((IDocument)client).GetMetaData(id).MetaData.Single(f => f.ID == "DrawingNo").Value);
        }

        [Fact]
        public void CreateWithoutMandatoryFieldOrOfUnknownType_IsAnOperationError()
        {
            // An Invoice created with only Title set lacks its mandatory CustomerNo, and the error
            // message is expected to name that field.
            Field[] fields = client.GetCreationTemplate("Invoice");
            fields.Single(f => f.ID == "Title").Value = title;
            var e = Assert.Throws<DmsClientOperationException>(() => client.Create(new DocumentMetaData { MetaData = fields }));
            Assert.Contains("CustomerNo", e.Message);
            Assert.Throws<DmsClientOperationException>(() => client.GetCreationTemplate("NoSuchType"));
        }

        [Fact]
        public void LockIsSeenByOtherUsersAndRefusesTheirChanges()
        {
            string id = Create();
            client.Lock(id);
            Assert.Equal(LockInfo.Locked, client.IsLocked(id));
            using (IDmsClient other = server.NewClient())
            {
                other.Login("admin", "admin");
                // The owner sees Locked, while any other user sees LockedBySomebody, and the
                // server refuses that user's save.
                Assert.Equal(LockInfo.LockedBySomebody, other.IsLocked(id));
                Assert.Throws<DmsClientOperationException>(() => other.Save(((IDocument)other).GetMetaData(id)));
            }
            client.Unlock(id);
            Assert.Equal(LockInfo.NotLocked, client.IsLocked(id));
        }

        [Fact]
        public void CheckInRetrieveAndCheckOutFiles_NewVersionGetsItsOwnId()
        {
            string id = Create();
            byte[] first = { 1, 2, 3 };
            // The first check-in returns the document's own id, but a second check-in of the same
            // id returns a new version id while the old id still returns the first bytes.
            Assert.Equal(id, client.CheckInDocument(true, id, "a.pdf", new MemoryStream(first)));
            Assert.Equal(first, Read(client.RetrieveDocument(id)));
            Assert.Equal("a.pdf", ((IFile)client).GetMetaData(id).OriginalFileName);

            string version = client.CheckInDocument(true, id, "a.pdf", new MemoryStream(new byte[] { 4, 5 }));
            Assert.NotEqual(id, version);
            Assert.Equal(new byte[] { 4, 5 }, Read(client.CheckOutDocument(version)));
            // Checking out a version is expected to lock it for the client that checked it out.
            Assert.Equal(LockInfo.Locked, client.IsLocked(version));
            Assert.Equal(first, Read(client.RetrieveDocument(id)));
            Assert.NotEqual(((IFile)client).GetMetaData(id), ((IFile)client).GetMetaData(version));
        }

        [Fact]
        public void PreviewOfAnImageIsAThumbnail_OtherFilesHaveNone()
        {
            string image = Create(), pdf = Create();
            var png = new MemoryStream();
            // A 400x200 image scaled so its longer side is 128 keeps the 2:1 ratio, giving the
            // 128x64 thumbnail checked below.
            new Bitmap(400, 200).Save(png, ImageFormat.Png);
            client.CheckInDocument(true, image, "plan.png", new MemoryStream(png.ToArray()));
            client.CheckInDocument(true, pdf, "a.pdf", new MemoryStream(new byte[] { 1 }));

            DocumentPreview[] previews = client.GetDocumentPreview(new[] { image, pdf });
            using (var thumbnail = new Bitmap(new MemoryStream(previews[0].Data)))
            {
                Assert.Equal(new Size(128, 64), thumbnail.Size);
            }
            // The array overload leaves out documents with no preview, so only the image id comes
            // back, while the single-id overload returns null for the PDF.
            Assert.Equal(new[] { image }, previews.Select(p => p.DocumentID));
            Assert.Null(client.GetDocumentPreview(pdf));
            // A document with no checked-in file cannot be retrieved.
            Assert.Throws<DmsClientOperationException>(() => client.RetrieveDocument(Create()));
        }

        [Fact]
        public void LinksMakeTheObjectStructure()
        {
            string id = Create();
            string order = "ORDER-" + title;
            client.LinkCreate(id, order);
            // Creating the same link a second time is an operation error.
            Assert.Throws<DmsClientOperationException>(() => client.LinkCreate(id, order));
            Assert.Equal(new[] { id }, client.GetObjectStructure(order, LinkType.CADDocumentStructure, SearchDirection.Down, 1).Select(l => l.ObjectID));
            Assert.Equal(new[] { order }, client.GetObjectStructure(id, LinkType.CADDocumentStructure, SearchDirection.Up, 1).Select(l => l.ObjectID));
            // The key-field lookup finds the document because its title is unique to this test.
            Assert.Equal(id, client.GetProfileIDFromKeyField(ProfileObjectType.Document, new[] { new KeyField { Name = "Title", Value = title } }));
            client.LinkDelete(id, order);
            Assert.Empty(client.GetObjectStructure(order, LinkType.CADDocumentStructure, SearchDirection.Down, 1));
        }

        [Fact]
        public void ExpiredTicketIsRenewedWithTheSameLogin()
        {
            string id = Create();
            // With TicketLifetime 5 this sleeps 5 × 1000 + 500 = 5500 ms, half a second past the
            // end of the login, so the next call must log in again by itself.
            System.Threading.Thread.Sleep(ProFileServerFixture.TicketLifetime * 1000 + 500);
            Assert.Equal(title, ((IDocument)client).GetMetaData(id).MetaData.Single(f => f.ID == "Title").Value);

            // A check-in that meets the expired ticket is sent again in full.
            string other = Create();
            System.Threading.Thread.Sleep(ProFileServerFixture.TicketLifetime * 1000 + 500);
            client.CheckInDocument(true, other, "a.pdf", new MemoryStream(new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, Read(client.RetrieveDocument(other)));
        }

        [Fact]
        public void CallsNeedALoginAndAnUndisposedClient()
        {
            IDmsClient fresh = server.NewClient();
            // A client that was never logged in refuses calls with InvalidOperationException, and
            // once disposed it refuses even a login with ObjectDisposedException.
            Assert.Throws<InvalidOperationException>(() => fresh.GetDocumentTypes());
            fresh.Dispose();
            Assert.Throws<ObjectDisposedException>(() => fresh.LoginAsTrusted());
        }
    }
}
