/*
 * Tests DmsBatchClient and DmsMetaDataDocument against the shared server fixture. Every call
 * answers with a string array whose first five slots are a header, followed by any values. Each
 * test creates a document first so that there is metadata to read.
 */
using System;
using System.Linq;
using draderex.ProFileDmsClient.Connector;
using Xunit;

namespace draderex.ProFileDmsClient.Tests
{
    /// <summary>The classes the DRADEREX host calls, with their result layout ["1", function, code, message, url, values...].</summary>
    [Collection("ProFileServer")]
    public class ConnectorTests
    {
        private readonly ProFileServerFixture server;

        public ConnectorTests(ProFileServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Logs in, sets the Title of the Letter creation template to "Offer" and returns the new
        /// document id; the client is disposed once the create returns.
        /// </summary>
        private string Create()
        {
            using (IDmsClient client = server.NewClient())
            {
                client.LoginAsTrusted();
                Field[] fields = client.GetCreationTemplate("Letter");
                fields.Single(f => f.ID == "Title").Value = "Offer";
                return client.Create(new DocumentMetaData { MetaData = fields });
            }
        }

        [Fact]
        public void GetDocumentMetaData_GivesTheXml_OrTheErrorHeader()
        {
            string id = Create();
            string[] result = new DmsBatchClient().GetDocumentMetaData(server.Url("Authentication"), server.Url("Document"), id);
            Assert.Equal(6, result.Length);
            // Success leaves function, message and url null and the code empty; slot 5 holds the
            // metadata XML.
            Assert.Equal(new[] { "1", null, "", null, null }, result.Take(5));
            Assert.Equal("Offer", DocumentMetaData.DeserializeXml(result[5]).MetaData.Single(f => f.ID == "Title").Value);

            string[] error = new DmsBatchClient().GetDocumentMetaData(server.Url("Authentication"), server.Url("Document"), "nope");
            // An unknown id gives the header alone, with the failing call, its message and the
            // document service address.
            Assert.Equal(new[] { "1", "IDocument.GetMetaData", "", "Unknown document 'nope'.", server.Url("Document") }, error);
        }

        [Fact]
        public void MetaDataDocument_EditsFieldsOfTheHeldXml()
        {
            string id = Create();
            string xml = new DmsBatchClient().GetDocumentMetaData(server.Url("Authentication"), server.Url("Document"), id)[5];
            var document = new DmsMetaDataDocument();
            Assert.Equal(5, document.SetXml(xml).Length);
            // The lower-case "title" still finds the Title field.
            Assert.Equal("Offer", document.GetFieldElement("title", "Value")[5]);
            document.SetFieldElement("Title", "Value", "Order");
            Assert.Contains("<Value>Order</Value>", document.GetXml()[5]);
            string[] descriptor = document.GetFieldDescriptor("Title");
            Assert.Equal(new[] { "Configured", "True", "DataType", "String", "Length", "80", "Mandatory", "True" }, descriptor.Skip(5).Take(8));
            // An unknown field gives the header without a value slot.
            Assert.Equal(5, document.GetFieldElement("Unknown", "Value").Length);

            // The element name "Descriptor" is refused, with a message in slot 3 and no url.
            string[] error = document.GetFieldElement("Title", "Descriptor");
            Assert.Equal(5, error.Length);
            Assert.StartsWith("The given element name is not supported.", error[3]);
            Assert.Null(error[4]);
        }
    }
}
