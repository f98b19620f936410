/*
 * Runs DmsBatchClient calls against the database folder that ProDbFixture prepares, with one
 * fixture shared by every class in the ProDb collection. Each test saves documents with its own
 * fresh title, keeps the returned ID and then reads back metadata, files, versions, locks and
 * previews by that ID. Ok checks the header slots of a result and hands on only the values after
 * them. Failures are asserted by the error code in slot 2, without Ok.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DalreRel.Tools.ProFile.Connector;
using Xunit;

namespace DalreRel.Tools.ProFile.Tests
{
    /// <summary>The batch calls as the DRADEREX host makes them: ["1", function, code, message, base message, values...].</summary>
    [Collection("ProDb")]
    public class DmsBatchClientTests
    {
        private readonly ProDbFixture db;
        /// <summary>
        /// A new client per test instance, as xUnit builds one instance per test.
        /// </summary>
        private readonly DmsBatchClient client = new DmsBatchClient();
        // Every test marks its documents with its own title, so searches see only them.
        private readonly string title = Guid.NewGuid().ToString("N");

        public DmsBatchClientTests(ProDbFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// A success has null, empty code and null in slots 1 to 3; otherwise the assertion shows
        /// the whole array joined by '|'. Skip(5) drops the five header slots.
        /// </summary>
        private static string[] Ok(string[] result)
        {
            Assert.True(result[1] == null && result[2] == "" && result[3] == null, string.Join("|", result));
            return result.Skip(5).ToArray();
        }

        private string Save(string name, byte[] content, string type = "Letter")
        {
            // The third argument is false for XML fields, while the JSON test passes true; the
            // first value is the new document's ID.
            return Ok(client.SaveNewDocument(db.NewFile(name, content), "<Fields><Field><ID>DocumentType</ID><Value>" + type + "</Value></Field><Field><ID>Title</ID><Value>" + title + "</Value></Field></Fields>", false))[0];
        }

        [Fact]
        public void SaveNewDocument_ThenMetaDataAndFile()
        {
            string id = Save("a.txt", new byte[] { 65, 66 });
            var fields = new ProfileFieldsDocument();
            fields.SetXml(Ok(client.GetDocumentMetaData(id, false))[0]);
            Assert.Equal(new[] { title }, Ok(fields.GetFieldElement("Title", "Value")));
            // The type saved as Letter comes back as the path "/Document/Letter/".
            Assert.Equal("/Document/Letter/", Ok(fields.GetFieldElement("DocumentType", "Value"))[0]);

            // The file is copied into the work folder and its path is returned.
            string file = Ok(client.RetrieveDocumentFile(id, Path.Combine(db.Folder, "work")))[0];
            Assert.Equal(new byte[] { 65, 66 }, File.ReadAllBytes(file));
        }

        [Fact]
        public void SaveNewDocumentFromJson_AndSearchByXmlAndJson()
        {
            string json = "{\"Fields\":{\"Field\":[{\"ID\":\"DocumentType\",\"Value\":\"Drawing\"},{\"ID\":\"Title\",\"Value\":\"" + title + "\"},{\"ID\":\"DrawingNo\",\"Value\":\"Z-9\"}]}}";
            string id = Ok(client.SaveNewDocument(db.NewFile("d.txt", new byte[1]), json, true))[0];
            // A second document with the same title but no DrawingNo, so the searches must pick
            // out the drawing alone.
            Save("other.txt", new byte[1]);
            // The pattern "z-*" has to match the stored "Z-9".
            Assert.Equal(new[] { id }, Ok(client.SearchDocumentIDsByXmlQuery("<Fields><Field><ID>Title</ID><Value>" + title + "</Value></Field><Field><ID>DrawingNo</ID><Value>z-*</Value></Field></Fields>")));
            Assert.Equal(new[] { id }, Ok(client.SearchDocumentIDsByJsonQuery("{\"Fields\":{\"Field\":[{\"ID\":\"Title\",\"Value\":\"" + title + "\"},{\"ID\":\"DocumentType\",\"Value\":\"/Document/Drawing/\"}]}}")));
        }

        [Fact]
        public void DocumentTypesAndTemplates()
        {
            var types = new ProfileDocumentTypesDocument();
            types.SetXml(Ok(client.GetDocumentTypes(false))[0]);
            // Types come back as pairs of title and number, in this order.
            Assert.Equal(new[] { "Drawing", "1", "Letter", "2", "Specification", "3" }, Ok(types.GetDocumentTypes()));

            var fields = new ProfileFieldsDocument();
            fields.SetXml(Ok(client.GetDocumentQueryTemplate("<DocumentType><Descriptor><Title>Drawing</Title></Descriptor></DocumentType>", false))[0]);
            Assert.Equal(new[] { "" }, Ok(fields.GetFieldElement("DrawingNo", "Value")));
            // The descriptor begins with name and value pairs such as Configured and DataType.
            Assert.Equal(new[] { "Configured", "true", "DataType", "String" }, Ok(fields.GetFieldDescriptor("DrawingNo")).Take(4));
            Assert.StartsWith("{\"DocumentTypes\"", Ok(client.GetDocumentTypes(true))[0]);
        }

        [Fact]
        public void QueryTemplateFindsItsType_CreationTemplateInTheNotationAsked_UnknownTypeIsReported()
        {
            string id = Save("q.txt", new byte[1]);
            string query = Ok(client.GetDocumentQueryTemplate("<DocumentType><Descriptor><Title>Letter</Title></Descriptor></DocumentType>", false))[0];
            // The Letter query template finds every Letter, so only containment of the new ID is
            // checked.
            Assert.Contains(id, Ok(client.SearchDocumentIDsByXmlQuery(query)));

            Assert.StartsWith("{\"Fields\"", Ok(client.GetDocumentCreationTemplate("<DocumentType><Descriptor><Title>Letter</Title></Descriptor></DocumentType>", true))[0]);
            // An unknown type gives error code 3 in slot 2.
            Assert.Equal("3", client.GetDocumentCreationTemplate("<DocumentType><Descriptor><Title>Memo</Title></Descriptor></DocumentType>", false)[2]);
        }

        [Fact]
        public void CheckOutAndIn_MakesANewVersion_ThatTheLinkStatesResolve()
        {
            string id = Save("v1.txt", new byte[] { 1 });
            string file = Ok(client.CheckOutDocument(id, Path.Combine(db.Folder, "work")))[0];
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(file));
            File.WriteAllBytes(file, new byte[] { 2 });
            // Checking the changed file back in adds a second version.
            Ok(client.CheckInDocument(id, file));

            string[] versions = Ok(client.GetDocumentAllVersions(id));
            Assert.Equal(2, versions.Length);
            // The first version keeps the original ID, and "C" resolves to the newer one, as does
            // the latest-version call, while null gives the ID back unchanged.
            Assert.Equal(id, versions[0]);
            Assert.Equal(versions[1], Ok(client.GetDocumentLatestVersion(id))[0]);
            Assert.Equal(versions[1], Ok(client.GetDocumentId(id, "C"))[0]);
            Assert.Equal(id, Ok(client.GetDocumentId(id, null))[0]);
            // No version is released yet: the approved state falls back to the linked version.
            Assert.Equal(id, Ok(client.GetDocumentId(id, "a"))[0]);
        }

        [Fact]
        public void LockedDocuments_AndCheckInWithoutCheckOut_GiveTheDmsErrorHeader()
        {
            string id = Save("l.txt", new byte[] { 1 });
            string[] notCheckedOut = client.CheckInDocument(id, db.NewFile("l.txt", new byte[] { 2 }));
            // Even this failure has "1" in slot 0; the function name, code 4 and message sit in
            // slots 1 to 3.
            Assert.Equal(new[] { "1", "CheckInDocument", "4", "The document is not checked out.", "" }, notCheckedOut);

            Ok(client.LockDocument(id));
            // Locking an already locked document still succeeds.
            Ok(client.LockDocument(id));
            Ok(client.UnlockDocument(id));
            // An unknown ID gives code 2.
            Assert.Equal("2", client.RetrieveDocumentFile("no-such-id", db.Folder)[2]);
            Assert.Equal(new[] { Environment.UserName }, Ok(client.GetCurrentUsr()));
        }

        [Fact]
        public void PreviewFiles_StoredOrThumbnailOfAnImage()
        {
            var png = new MemoryStream();
            new Bitmap(256, 64).Save(png, ImageFormat.Png);
            string image = Save("p.png", png.ToArray(), "Drawing");
            string preview = Ok(client.RetrieveDocumentPreviewFile(image, Path.Combine(db.Folder, "work")))[0];
            using (var thumbnail = new Bitmap(preview))
            {
                // A 256 x 64 image yields a 128 x 32 thumbnail: both sides halved, so the aspect
                // ratio is kept.
                Assert.Equal(new Size(128, 32), thumbnail.Size);
            }

            string text = Save("t.txt", new byte[] { 1 });
            // A text file with no stored preview gives code 8; after SaveDocumentPreviewFile its
            // bytes come back instead.
            Assert.Equal("8", client.RetrieveDocumentPreviewFile(text, db.Folder)[2]);
            Ok(client.SaveDocumentPreviewFile(text, db.NewFile("t.pdf", new byte[] { 7 })));
            Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(Ok(client.RetrieveDocumentPreviewFile(text, Path.Combine(db.Folder, "work")))[0]));
        }
    }
}
