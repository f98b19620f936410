/*
 * Runs ConnectorVO of the CIMDatabase connector end to end against the server that
 * CimServerFixture shares across the "CimServer" collection. Each test opens connectors through
 * Create, which records their ids so that Dispose destroys them afterwards. Documents are written
 * as files into the server's folder and stored with serialized metadata that Store always marks
 * with the test's own remark. Search puts a remark condition in front of every filter, so tests
 * sharing the server never see each other's documents. Connector calls return a string array:
 * element 0 is the status "1" or "0", element 2 is the error text the helpers use as assertion
 * message, and element 3 is the serialized payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

namespace draderex.DMS.CIMDatabase.Tests
{
    /// <summary>The jobs of ConnectorVO as the DRADEREX host calls them, against the CIM stand-in server.</summary>
    [Collection("CimServer")]
    public class ConnectorVOTests : IDisposable
    {
        /// <summary>
        /// Shared through the collection fixture; it supplies Url and Folder, the directory where
        /// the test files are written and read back.
        /// </summary>
        private readonly CimServerFixture server;
        /// <summary>
        /// xunit builds a new class instance for each test, so each test gets its own ConnectorVO,
        /// id list and remark.
        /// </summary>
        private readonly ConnectorVO vo = new ConnectorVO();
        /// <summary>
        /// Connector ids handed out by Create, which Dispose destroys.
        /// </summary>
        private readonly List<int> ids = new List<int>();
        // Every test marks its documents with its own remark, so searches see only them.
        private readonly string remark = Guid.NewGuid().ToString("N");

        /// <summary>
        /// xunit injects the shared fixture because of the Collection attribute on the class.
        /// </summary>
        public ConnectorVOTests(CimServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Runs after each test and destroys every recorded connector, including one opened with a
        /// wrong password; a connector the test already destroyed only gets status 0 here, which is
        /// not checked.
        /// </summary>
        public void Dispose()
        {
            foreach (int id in ids)
            {
                vo.Destroy(id);
            }
        }

        /// <summary>
        /// Asserts status "1" and both records and returns the id from element 3. Creation succeeds
        /// even with a wrong password; the failure only shows on the first call that reaches the
        /// server, as FailuresComeBackAsStatusZero checks.
        /// </summary>
        private int Create(string password = "p")
        {
            string[] result = vo.Create(server.Url, "u", password);
            Assert.Equal("1", result[0]);
            ids.Add(int.Parse(result[3]));
            return int.Parse(result[3]);
        }

        private static string Serialize(Dictionary<string, object> metadata)
        {
            return SimpleSerializer.Serialize(metadata);
        }

        /// <summary>
        /// Writes content to a file of that name in the server folder, adds the remark to the
        /// caller's dictionary (changing it) and stores the file under docTypeId. Returns the
        /// foreign id from element 3. Files of the same name are overwritten.
        /// </summary>
        private string Store(int id, string name, string content, Dictionary<string, object> metadata, string docTypeId)
        {
            string file = Path.Combine(server.Folder, name);
            File.WriteAllText(file, content);
            metadata["remark"] = remark;
            string[] result = vo.StoreDocument(id, file, Serialize(metadata), docTypeId);
            Assert.True(result[0] == "1", result[2]);
            return result[3];
        }

        /// <summary>
        /// Asserts success, with the error text as message, and deserializes the payload as a
        /// dictionary.
        /// </summary>
        private static Dictionary<string, object> Dict(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return (Dictionary<string, object>)SimpleSerializer.Deserialize(result[3]);
        }

        /// <summary>
        /// The filter becomes the remark condition alone when the filter is empty, or the remark
        /// condition joined by " and " to it; "pages lt 8" gives "remark eq '&lt;remark&gt;' and
        /// pages lt 8". The payload is a serialized list of dictionaries.
        /// </summary>
        private List<Dictionary<string, object>> Search(int id, string filter, string orderBy, bool allVersions, bool allFiles)
        {
            string[] result = vo.SearchDocuments(id, "remark eq '" + remark + "'" + (filter == "" ? "" : " and " + filter), orderBy, allVersions, allFiles);
            Assert.True(result[0] == "1", result[2]);
            return ((List<object>)SimpleSerializer.Deserialize(result[3])).Cast<Dictionary<string, object>>().ToList();
        }

        [Fact]
        public void DocumentTypesListTheSecondLevelCategories()
        {
            // Types are keyed by the two category codes joined by ':' and valued by the German
            // names; the first-level category "A" on its own is not listed, which leaves three
            // entries.
            var types = Dict(vo.GetDocumentTypes(Create()));
            Assert.Equal("Allgemein:Briefe", types["A:B"]);
            Assert.Equal("Zeichnungen:Montage", types["Z:M"]);
            Assert.DoesNotContain("A", types.Keys);
            Assert.Equal(3, types.Count);
        }

        [Fact]
        public void StoreDocumentCreatesTheDocumentWithDefaultsAndItsFile()
        {
            int id = Create();
            // Pages goes in as "4.0" and reads back as "4", so the value is converted to the
            // field's integer type.
            string foreignId = Store(id, "in.txt", "hello", new Dictionary<string, object> { { "pages", "4.0" } }, "A:B");
            // A new document's foreign id is "D", six digits and '@' with an empty index.
            Assert.Matches("^D[0-9]{6}@$", foreignId);

            // An empty link state reads the exact version the foreign id names.
            var metadata = Dict(vo.GetDocumentMetadata(id, foreignId, ""));
            // Without a titel in the metadata, the title defaults to the file name without its
            // extension.
            Assert.Equal("in", metadata["titel"]);
            Assert.Equal("document", metadata["cdb_classname"]);
            Assert.Equal("4", metadata["pages"]);
            // Fields of the primary file come back with the "cdbf:" prefix.
            Assert.Equal("in.txt", metadata["cdbf:cdbf_name"]);
            Assert.Equal("1", metadata["cdbf:cdbf_primary"]);
        }

        [Fact]
        public void GetDocumentMetadataFlattensTheDocumentAndReadsNullsAsEmpty()
        {
            int id = Create();
            string foreignId = Store(id, "m.txt", "m", new Dictionary<string, object> { { "titel", "Plan" } }, "Z:M");

            var metadata = Dict(vo.GetDocumentMetadata(id, foreignId, ""));
            // The foreign id is z_nummer and z_index joined by '@'.
            Assert.Equal(foreignId, metadata["z_nummer"] + "@" + metadata["z_index"]);
            Assert.Equal("Plan", metadata["titel"]);
            // weight was never set, and its null value reads back as an empty string.
            Assert.Equal("", metadata["weight"]);
            // Related objects are flattened into paths such as relship:files.targets[0].cdbf_name.
            Assert.Equal("m.txt", metadata["relship:files.targets[0].cdbf_name"]);
            // The draderex: fields give the type id in the form GetDocumentTypes uses, plus its
            // German and English names.
            Assert.Equal("Z:M", metadata["draderex:DocumentTypeId"]);
            Assert.Equal("Zeichnungen:Montage", metadata["draderex:DocumentTypeDE"]);
            Assert.Equal("Drawings:Assembly", metadata["draderex:DocumentTypeEN"]);
        }

        [Fact]
        public void SearchDocumentsAppliesFilterOrderAndFiles()
        {
            int id = Create();
            // Three documents: a in A:B with 2 pages, and b and c in A:R with 10 and 7 pages.
            Store(id, "a.txt", "a", new Dictionary<string, object> { { "pages", "2" } }, "A:B");
            Store(id, "b.txt", "b", new Dictionary<string, object> { { "pages", "10" } }, "A:R");
            Store(id, "c.txt", "c", new Dictionary<string, object> { { "pages", "7" } }, "A:R");

            // Category R gives b and c, and descending pages puts b (10) before c (7).
            Assert.Equal(new[] { "b", "c" }, Search(id, "z_categ2 eq 'R'", "pages desc", false, false).Select(m => (string)m["titel"]));
            // pages lt 8 keeps a (2) and c (7), ordered by titel ascending.
            Assert.Equal(new[] { "a", "c" }, Search(id, "pages lt 8", "titel", false, true).Select(m => (string)m["titel"]));
            // Only a is in category B, and its file name comes back with the cdbf: prefix.
            Assert.Equal("a.txt", Search(id, "z_categ2 eq 'B'", "", false, false).Single()["cdbf:cdbf_name"]);
            // No document has first category Z, so the result is an empty list and not an error.
            Assert.Empty(Search(id, "z_categ1 eq 'Z'", "", false, false));
        }

        [Fact]
        public void RetrieveDocumentFileWritesTheStoredContent()
        {
            int id = Create();
            string foreignId = Store(id, "r.txt", "stored content", new Dictionary<string, object>(), "A:B");
            // A folder named by the remark keeps this test's retrieved files apart from those of
            // other tests.
            string folder = Path.Combine(server.Folder, remark);
            Directory.CreateDirectory(folder);

            // With unique names the file is named stem, '_', the file's cdbf:cdb_object_id and the
            // extension.
            string[] unique = vo.RetrieveDocumentFile(id, foreignId, folder, true);
            Assert.True(unique[0] == "1", unique[2]);
            string objectId = (string)Dict(vo.GetDocumentMetadata(id, foreignId, ""))["cdbf:cdb_object_id"];
            Assert.Equal(Path.Combine(folder, "r_" + objectId + ".txt"), unique[3]);
            Assert.Equal("stored content", File.ReadAllText(unique[3]));
            // Without unique names the stored name r.txt is kept.
            Assert.Equal(Path.Combine(folder, "r.txt"), vo.RetrieveDocumentFile(id, foreignId, folder, false)[3]);
        }

        [Fact]
        public void SetDocumentMetadataUpdatesTheDocument()
        {
            int id = Create();
            string foreignId = Store(id, "s.txt", "s", new Dictionary<string, object>(), "A:B");

            // The changed metadata comes back; z_categ2 going from B to R changes the type to A:R,
            // Allgemein:Rechnungen.
            var changed = Dict(vo.SetDocumentMetadata(id, foreignId, Serialize(new Dictionary<string, object> { { "titel", "Neu" }, { "z_categ2", "R" } })));
            Assert.Equal("Neu", changed["titel"]);
            Assert.Equal("Allgemein:Rechnungen", changed["draderex:DocumentTypeDE"]);
            // Reading again shows that the change was stored and not only echoed back.
            Assert.Equal("Neu", Dict(vo.GetDocumentMetadata(id, foreignId, ""))["titel"]);
        }

        [Fact]
        public void DestroyEndsTheConnector()
        {
            int id = Create();
            // Shows the connector works before it is destroyed.
            Assert.Equal("1", vo.GetDocumentTypes(id)[0]);
            string[] result = vo.Destroy(id);
            // Destroy returns only three elements: the status and two empty texts.
            Assert.Equal(new[] { "1", "", "" }, result);
            // On a destroyed id, element 1 carries the unknown-identifier message.
            Assert.Equal("Unknown connector identifier '" + id + "'", vo.GetDocumentTypes(id)[1]);
            // A second Destroy of the same id fails with status 0 instead of throwing.
            Assert.Equal("0", vo.Destroy(id)[0]);
        }

        [Fact]
        public void LinkStatesPickTheExactOrTheLatestVersion()
        {
            int id = Create();
            string first = Store(id, "v.txt", "v", new Dictionary<string, object> { { "titel", "first" } }, "A:B");
            // The first version has an empty index, so trimming '@' leaves the document number.
            string number = first.TrimEnd('@');
            // The same z_nummer with index "a" creates a second version whose foreign id ends in
            // "@a".
            Assert.Equal(number + "@a", Store(id, "v.txt", "v", new Dictionary<string, object> { { "z_nummer", number }, { "z_index", "a" }, { "titel", "second" } }, "A:B"));

            // An empty link state gives the exact version, the first.
            Assert.Equal("first", Dict(vo.GetDocumentMetadata(id, first, ""))["titel"]);
            // Link states "C" and "A" both resolve to the latest version, index a.
            Assert.Equal("second", Dict(vo.GetDocumentMetadata(id, first, "C"))["titel"]);
            Assert.Equal("second", Dict(vo.GetDocumentMetadata(id, first, "A"))["titel"]);
            // Without allVersions only the latest version is found.
            Assert.Equal(new[] { "second" }, Search(id, "", "", false, false).Select(m => (string)m["titel"]));
            // With allVersions both are found; descending z_index puts "a" before the empty index,
            // so second comes first.
            Assert.Equal(new[] { "second", "first" }, Search(id, "", "z_index desc", true, false).Select(m => (string)m["titel"]));
        }

        [Fact]
        public void ValuesAreTypedByTheClassSchema()
        {
            int id = Create();
            // t holds values that parse: pages "3.9" is found as 3, "ja" as true, and 31.01.2024
            // as a date.
            Store(id, "t.txt", "t", new Dictionary<string, object> { { "pages", "3.9" }, { "weight", "2.5" }, { "released", "ja" }, { "doc_date", "31.01.2024" } }, "A:B");
            // f holds values that do not parse: pages "x" is found as 0 and released "2" as false,
            // while the compact date is still read as 31 January 2024.
            Store(id, "f.txt", "f", new Dictionary<string, object> { { "pages", "x" }, { "released", "2" }, { "doc_date", "20240131" } }, "A:B");

            Assert.Equal(new[] { "t" }, Search(id, "pages eq 3 and weight gt 2 and released eq true", "", false, false).Select(m => (string)m["titel"]));
            Assert.Equal(new[] { "f" }, Search(id, "pages eq 0 and released eq false", "", false, false).Select(m => (string)m["titel"]));
            // Both date forms match the same ISO date.
            Assert.Equal(2, Search(id, "doc_date eq '2024-01-31T00:00:00'", "", false, false).Count);
        }

        [Fact]
        public void FailuresComeBackAsStatusZero()
        {
            // The wrong password fails on the first server call, with HTTP status 401 in element 1
            // and Unauthorized in element 2.
            string[] wrongPassword = vo.GetDocumentTypes(Create("wrong"));
            Assert.Equal("0", wrongPassword[0]);
            Assert.Contains("401", wrongPassword[1]);
            Assert.Contains("Unauthorized", wrongPassword[2]);

            int id = Create();
            // A path that does not exist fails, and the search over all versions shows that no
            // document was left behind.
            string[] missingFile = vo.StoreDocument(id, Path.Combine(server.Folder, "missing.txt"), Serialize(new Dictionary<string, object> { { "remark", remark } }), "A:B");
            Assert.Equal("0", missingFile[0]);
            Assert.Empty(Search(id, "", "", true, false));

            // A foreign id without a document fails, and the error text names it.
            string[] missingDocument = vo.GetDocumentMetadata(id, "X999@", "");
            Assert.Equal("0", missingDocument[0]);
            Assert.Contains("No document X999@", missingDocument[2]);
            // A relative file name with metadata that is a serialized string rather than a
            // dictionary also gives status 0.
            Assert.Equal("0", vo.StoreDocument(id, "x", "s:1:x:", "A:B")[0]);
        }
    }
}
