using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

namespace draderex.DMS.Torvinor.Tests
{
    /// <summary>The jobs of ConnectorVO as the DRADEREX host calls them, against the Torvinor stand-in server.</summary>
    [Collection("TorvinorServer")]
    public class ConnectorVOTests : IDisposable
    {
        private readonly TorvinorServerFixture server;
        private readonly ConnectorVO vo = new ConnectorVO();
        /// <summary>
        /// Holds every connector id made through Create, so that Dispose can destroy it.
        /// </summary>
        private readonly List<int> ids = new List<int>();
        // Every test gives its documents its own NAME, so searches see only them.
        private readonly string name = Guid.NewGuid().ToString("N");

        /// <summary>
        /// xUnit passes in the one collection fixture, so all tests in the collection share one
        /// server and one store.
        /// </summary>
        public ConnectorVOTests(TorvinorServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// The return value is ignored because a connector that a test has already destroyed only
        /// gives status "0" again here, as DestroyEndsTheConnector shows.
        /// </summary>
        public void Dispose()
        {
            foreach (int id in ids)
            {
                vo.Destroy(id);
            }
        }

        private int Create(string password = "p", string docTypesHide = "20", string docTypesHideUser = "")
        {
            // The session URL, the hidden type lists and the " (ohne Dokumente)" suffix are passed
            // here. The suffix later shows up on type names. A wrong password still gives status
            // "1" here, and the failure only appears on a later call.
            string[] result = vo.Create(server.Url + "scanview", "u", password, "", "", docTypesHide, docTypesHideUser, server.Url + "session", " (ohne Dokumente)");
            Assert.Equal("1", result[0]);
            ids.Add(int.Parse(result[3]));
            return int.Parse(result[3]);
        }

        private string Store(int id, string file, string content, Dictionary<string, object> metadata, string docTypeId)
        {
            // The file sits inside the fixture folder, so it is removed together with that folder
            // when the fixture is disposed.
            string path = Path.Combine(server.Folder, file);
            File.WriteAllText(path, content);
            string[] result = vo.StoreDocument(id, path, SimpleSerializer.Serialize(metadata), docTypeId);
            Assert.True(result[0] == "1", result[2]);
            // Index 3 holds the foreign document id that later calls take.
            return result[3];
        }

        private static Dictionary<string, object> Dict(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return (Dictionary<string, object>)SimpleSerializer.Deserialize(result[3]);
        }

        /// <summary>
        /// Each condition is a string triple of field, code and value. Its elements are cast to
        /// object arrays so that the serializer writes nested object arrays.
        /// </summary>
        private static string Filter(params string[][] conditions)
        {
            return SimpleSerializer.Serialize(conditions.Select(c => (object)c.Cast<object>().ToArray()).ToArray());
        }

        private static List<Dictionary<string, object>> Hits(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return ((List<object>)SimpleSerializer.Deserialize(result[3])).Cast<Dictionary<string, object>>().ToList();
        }

        [Fact]
        public void DocumentTypesListTheClassTreeWithoutHiddenClasses()
        {
            // One connector stores a document of class 11 first. A fresh connector then lists the
            // types, and only 11 lacks the " (ohne Dokumente)" suffix.
            Store(Create(), "t.pdf", "t", new Dictionary<string, object> { { "NAME", name } }, "11");

            var types = Dict(vo.GetDocumentTypes(Create()));
            // Hiding "20" by default also leaves out 21, so only 10, 11 and 12 remain.
            Assert.Equal(new Dictionary<string, object>
            {
                { "10", "Patient (ohne Dokumente)" },
                { "11", "Pat/Stammdaten" },
                { "12", "Pat/Befunde (ohne Dokumente)" },
            }, types);
            // The user list "11; 12;" is read despite its spaces and trailing semicolon. It hides
            // 11 and 12 and leaves 10, 20 and 21.
            Assert.Equal(new[] { "10", "20", "21" }, Dict(vo.GetDocumentTypes(Create(docTypesHide: "", docTypesHideUser: "11; 12;"))).Keys);
        }

        [Fact]
        public void StoreDocumentSendsTheClassFieldsAndTheFile()
        {
            int id = Create();
            string foreignId = Store(id, "in.pdf", "%PDF stored", new Dictionary<string, object> { { "NAME", name }, { "NR", "42" }, { "BETRAG", "9" } }, "11");
            // Foreign ids are lowercase GUIDs in braces, 38 characters in all.
            Assert.Matches("^\\{[0-9a-f-]{36}\\}$", foreignId);

            var metadata = Dict(vo.GetDocumentMetadata(id, foreignId, ""));
            Assert.Equal("42", metadata["NR"]);
            // BETRAG is dropped for class 11, so only the fields that class knows are sent.
            Assert.DoesNotContain("BETRAG", metadata.Keys);

            // With an empty docTypeId, the class comes from the torvinorDoctype entry in the
            // metadata, here 21.
            string other = Store(id, "r.pdf", "r", new Dictionary<string, object> { { "torvinorDoctype", "21" }, { "BETRAG", "9" } }, "");
            Assert.Equal("21", Dict(vo.GetDocumentMetadata(id, other, ""))["torvinorDoctype"]);
        }

        [Fact]
        public void GetDocumentMetadataGivesFieldsAndTorvinorValues()
        {
            int id = Create();
            string foreignId = Store(id, "in.pdf", "x", new Dictionary<string, object> { { "NAME", name }, { "NR", "42" } }, "11");

            // Besides the stored fields, the result carries the torvinor* values derived from the
            // file and class. The info row joins the class name with the field values:
            // "Stammdaten: <name>, 42".
            Assert.Equal(new Dictionary<string, object>
            {
                { "NAME", name },
                { "NR", "42" },
                { "torvinorFileName", "in.pdf" },
                { "torvinorFileExtension", ".pdf" },
                { "torvinorDocumentID", foreignId },
                { "torvinorDoctype", "11" },
                { "torvinorInfoRow", "Stammdaten: " + name + ", 42" },
            }, Dict(vo.GetDocumentMetadata(id, foreignId, "C")));
        }

        [Fact]
        public void SearchDocumentsMatchesClassAndFieldsExactly()
        {
            int id = Create();
            string first = Store(id, "a.pdf", "a", new Dictionary<string, object> { { "NAME", name }, { "NR", "1" } }, "11");
            Store(id, "b.pdf", "b", new Dictionary<string, object> { { "NAME", name }, { "NR", "2" } }, "11");
            Store(id, "c.pdf", "c", new Dictionary<string, object> { { "NAME", name } }, "90000001");

            // Both the class and the NAME filters apply, so the document of class 90000001 is
            // excluded. The hits come back as "2" and then "1".
            Assert.Equal(new[] { "2", "1" }, Hits(vo.SearchDocuments(id, Filter(new[] { "torvinorDoctype", "1", "11" }, new[] { "NAME", "1", name }), false)).Select(m => (string)m["NR"]));
            // The unknown field COLOUR does not narrow the search, so all three documents with
            // this NAME match.
            Assert.Equal(3, Hits(vo.SearchDocuments(id, Filter(new[] { "NAME", "1", name }, new[] { "COLOUR", "1", "red" }), false)).Count);
            Assert.Equal(new[] { "1" }, Hits(vo.SearchDocuments(id, Filter(new[] { "NAME", "2", name }, new[] { "NR", "5", "1" }), false)).Select(m => (string)m["NR"]));
            // An 8-character prefix of the name finds nothing with code "1", so that code needs
            // the whole value.
            Assert.Empty(Hits(vo.SearchDocuments(id, Filter(new[] { "NAME", "1", name.Substring(0, 8) }), false)));
            // The torvinorDocumentID condition returns that document even though NAME "nobody"
            // matches none.
            Assert.Equal(first, Hits(vo.SearchDocuments(id, Filter(new[] { "torvinorDocumentID", "1", first }, new[] { "NAME", "1", "nobody" }), false)).Single()["torvinorDocumentID"]);
        }

        [Fact]
        public void RetrieveDocumentFileWritesTheStoredBytes()
        {
            int id = Create();
            string foreignId = Store(id, "in.pdf", "%PDF content", new Dictionary<string, object> { { "NAME", name } }, "11");
            string folder = Path.Combine(server.Folder, name);
            Directory.CreateDirectory(folder);

            // With true, the file is named in_<foreignId>.pdf so that it cannot clash with an
            // existing file.
            string[] unique = vo.RetrieveDocumentFile(id, foreignId, "", folder, true);
            Assert.True(unique[0] == "1", unique[2]);
            Assert.Equal(Path.Combine(folder, "in_" + foreignId + ".pdf"), unique[3]);
            Assert.Equal("%PDF content", File.ReadAllText(unique[3]));

            // With false, an existing in.pdf is overwritten by the stored bytes rather than given
            // a new name.
            File.WriteAllText(Path.Combine(folder, "in.pdf"), "old");
            Assert.Equal(Path.Combine(folder, "in.pdf"), vo.RetrieveDocumentFile(id, foreignId, "", folder, false)[3]);
            Assert.Equal("%PDF content", File.ReadAllText(Path.Combine(folder, "in.pdf")));
        }

        [Fact]
        public void SetDocumentMetadataSavesTheChangedFields()
        {
            int id = Create();
            string foreignId = Store(id, "in.pdf", "x", new Dictionary<string, object> { { "NAME", name }, { "NR", "42" } }, "11");

            // The result is the whole saved metadata, so NAME, which was not sent, is still
            // present.
            var saved = Dict(vo.SetDocumentMetadata(id, foreignId, SimpleSerializer.Serialize(new Dictionary<string, object> { { "NR", "43" } })));
            Assert.Equal("43", saved["NR"]);
            Assert.Equal(name, saved["NAME"]);
            Assert.Equal("43", Dict(vo.GetDocumentMetadata(id, foreignId, ""))["NR"]);
        }

        [Fact]
        public void GetTokenUsesTheCredentialsOfTheGivenConnector()
        {
            int id = Create();
            int wrong = Create("wrong");
            string[] token = vo.GetToken(id);
            Assert.True(token[0] == "1", token[2]);
            // A valid login gives a 32-character lowercase hex token.
            Assert.Matches("^[0-9a-f]{32}$", token[3]);

            string[] refused = vo.GetToken(wrong);
            Assert.Equal("0", refused[0]);
            Assert.Equal("Invalid user name or password.", refused[1]);
        }

        [Fact]
        public void DestroyEndsTheConnector()
        {
            int id = Create();
            Assert.Equal("1", vo.GetDocumentTypes(id)[0]);
            // A successful Destroy returns exactly "1" with two empty strings.
            Assert.Equal(new[] { "1", "", "" }, vo.Destroy(id));
            Assert.Equal("0", vo.GetDocumentTypes(id)[0]);
            Assert.Equal("0", vo.Destroy(id)[0]);
        }

        [Fact]
        public void FailuresComeBackAsStatusZero()
        {
            // Create succeeds even with the wrong password. The refusal only comes back as "Login
            // failed" when the connector is first used.
            int refused = Create("wrong");
            Assert.Equal("Login failed", vo.GetDocumentTypes(refused)[1]);
            // a later call logs in again instead of using the refused session
            Assert.Equal("Login failed", vo.GetDocumentTypes(refused)[1]);

            int id = Create();
            // This id was never stored, so the server reports that it does not exist.
            string[] missing = vo.GetDocumentMetadata(id, "{00000000-0000-0000-0000-000000000001}", "");
            Assert.Equal("0", missing[0]);
            Assert.Contains("does not exist", missing[1]);

            // A condition with only two elements instead of three is rejected with status "0".
            string[] badCondition = vo.SearchDocuments(id, SimpleSerializer.Serialize(new object[] { new object[] { "NAME", name } }), false);
            Assert.Equal("0", badCondition[0]);
            // A path to a file that does not exist makes StoreDocument fail with status "0".
            Assert.Equal("0", vo.StoreDocument(id, Path.Combine(server.Folder, "missing.pdf"), "o:0::", "11")[0]);
        }
    }
}
