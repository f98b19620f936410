/*
 * Checks ProFileBatchClient, which returns plain values and throws ProFileException with a mapped
 * code instead of result arrays. Documents it reads are first saved through DmsBatchClient in the
 * shared fixture database.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace DalreRel.Tools.ProFile.Tests
{
    /// <summary>The typed client the remote client (004) uses: values back, failures as ProFileException with a code.</summary>
    [Collection("ProDb")]
    public class ProFileBatchClientTests
    {
        private readonly ProDbFixture db;

        public ProFileBatchClientTests(ProDbFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void DocumentTypesTemplateAndFile()
        {
            var client = new ProFileBatchClient();
            XDocument types = XDocument.Parse(client.GetDocumentTypes(false));
            // All descendants of the first DocumentType, in document order; the checks expect the
            // title at position 1 and the number at position 2.
            var first = types.Descendants(types.Root.GetDefaultNamespace() + "DocumentType").First().Descendants().ToList();
            Assert.Equal("Drawing", first[1].Value);
            Assert.Equal("1", first[2].Value);

            XDocument template = XDocument.Parse(client.GetDocumentCreationTemplate("<DocumentType xmlns=\"http://www.procad.de/ProfileDocumentTypesSchema.xsd\"><Descriptor><Title>Drawing</Title></Descriptor></DocumentType>", false));
            // Some field of the Drawing template must have the ID DrawingNo.
            Assert.Contains(template.Root.Elements(), f => f.Elements().Any(e => e.Name.LocalName == "ID" && e.Value == "DrawingNo"));

            // Slot 5 of the save result is the new document's ID.
            string id = new Connector.DmsBatchClient().SaveNewDocument(db.NewFile("r.txt", new byte[] { 9 }), "<Fields><Field><ID>DocumentType</ID><Value>Letter</Value></Field></Fields>", false)[5];
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(client.RetrieveDocumentFile(id, Path.Combine(db.Folder, "work"))));
        }

        [Fact]
        public void Failures_CarryTheMappedCode()
        {
            // A random GUID is an unknown document; the code is mapped and the original failure
            // kept as InnerException.
            var e = Assert.Throws<ProFileException>(() => new ProFileBatchClient().RetrieveDocumentFile(Guid.NewGuid().ToString(), db.Folder));
            Assert.Equal(ProFileExceptionCode.UnknownDocument, e.DmsCode);
            Assert.NotNull(e.InnerException);
            string id = new Connector.DmsBatchClient().SaveNewDocument(db.NewFile("f.txt", new byte[1]), "<Fields><Field><ID>DocumentType</ID><Value>Letter</Value></Field></Fields>", false)[5];
            // A target folder that does not exist maps to PathNotFound.
            e = Assert.Throws<ProFileException>(() => new ProFileBatchClient().RetrieveDocumentFile(id, Path.Combine(db.Folder, "missing")));
            Assert.Equal(ProFileExceptionCode.PathNotFound, e.DmsCode);
        }
    }
}
