/*
 * Exercises each job of ConnectorVO against a file-based archive that is seeded into a temporary
 * folder for each test. Every ConnectorVO call returns a string array: index 0 is "1" on success
 * and "0" on failure, index 1 carries the failure text, index 2 is used as the assertion message,
 * and index 3 holds the payload, often serialized with SimpleSerializer. Create opens a connector
 * and yields the integer id that every later call takes. Md builds the serialized field maps that
 * storing, searching and metadata calls consume, and Dict or Found decode the answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using draderex.DMS.EloIx;
using Xunit;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draderex.DMS.EloIx.Tests
{
    /// <summary>The jobs of ConnectorVO as the DRADEREX host calls them, against a fresh archive of the ELO stand-in.</summary>
    public class ConnectorVOTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a randomly named folder
        /// and starts from the unchanged seed.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "eloix-" + Guid.NewGuid().ToString("N"));
        private readonly ConnectorVO vo = new ConnectorVO();

        /// <summary>
        /// Only archive.xml is copied from the build output; everything the tests store lands
        /// beside it and goes when Dispose deletes the folder recursively.
        /// </summary>
        public ConnectorVOTests()
        {
            // the demo archive's seed (users, masks) in an archive folder of its own
            Directory.CreateDirectory(Path.Combine(folder, "archive"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EloArchive", "archive.xml"), Path.Combine(folder, "archive", "archive.xml"));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The archive folder as a file URI, which Create hands to ConnectorVO.Create as the
        /// connection address.
        /// </summary>
        private string Url => new Uri(Path.Combine(folder, "archive")).AbsoluteUri;

        /// <summary>
        /// Only the status of Create is asserted, so a wrong password still yields an id and fails
        /// later, as the last test shows.
        /// </summary>
        private int Create(string user = "elo", string password = "elo")
        {
            string[] result = vo.Create(Url, user, password);
            Assert.Equal("1", result[0]);
            return int.Parse(result[3]);
        }

        /// <summary>
        /// Arguments alternate key and value, so Md("KDNR", "1") gives a one-entry map; a repeated
        /// key keeps its last value, and Md() serializes an empty map.
        /// </summary>
        private static string Md(params string[] pairs)
        {
            var dict = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                dict[pairs[i]] = pairs[i + 1];
            return SimpleSerializer.Serialize(dict);
        }

        /// <summary>
        /// Passing index 2 as the message makes a failed call show the connector's detail text in
        /// the test output.
        /// </summary>
        private static Dictionary<string, object> Dict(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return (Dictionary<string, object>)SimpleSerializer.Deserialize(result[3]);
        }

        /// <summary>
        /// Conditions go through Md, so each field can appear only once per search; the payload is
        /// a serialized list holding one metadata map per hit.
        /// </summary>
        private List<Dictionary<string, object>> Found(int id, bool allVersions, params string[] conditions)
        {
            string[] result = vo.SearchDocuments(id, Md(conditions), allVersions);
            Assert.True(result[0] == "1", result[2]);
            return ((List<object>)SimpleSerializer.Deserialize(result[3])).Cast<Dictionary<string, object>>().ToList();
        }

        /// <summary>
        /// The file is written under the given name, which is why the name and extension reappear
        /// in the stored metadata; the returned id is index 3.
        /// </summary>
        private string Store(int id, string name, string content, string metadata, string mask = "1")
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            string[] result = vo.StoreDocument(id, path, metadata, mask);
            Assert.True(result[0] == "1", result[2]);
            return result[3];
        }

        [Fact]
        public void DocumentTypesListTheDocumentMasksWithAccess()
        {
            Assert.Equal(new Dictionary<string, object> { { "0", "Freie Eingabe" }, { "1", "Kundenakte" }, { "2", "Rechnung" } }, Dict(vo.GetDocumentTypes(Create())));
        }

        [Fact]
        public void StoreKeepsFileFieldsAndFolder()
        {
            int id = Create();
            // The folder path starts with the ¶ separator, BELEGART holds a ¶ inside its value,
            // and UNBEKANNT is a field the mask lacks.
            string fid = Store(id, "in.pdf", "invoice 123", Md("_ELO_OBJARCPATH", "¶Kunden¶Meyer", "KDNR", "123", "BELEGART", "Rechnung¶Mahnung", "UNBEKANNT", "x"));
            // The id is a GUID in parentheses followed by "@"; later calls append "1" after the
            // "@" and still reach the same document.
            Assert.Matches(@"^\([0-9A-F-]{36}\)@$", fid);

            var metadata = Dict(vo.GetDocumentMetadata(id, fid + "1", ""));
            // The short name is the file name without its extension, the version starts at "1",
            // and mask "1" is reported as "Kundenakte".
            Assert.Equal(new object[] { "123", "Rechnung¶Mahnung", "¶Kunden¶Meyer", "in.pdf", "in", "1", "Kundenakte", "pdf" },
                new[] { metadata["KDNR"], metadata["BELEGART"], metadata["_ELO_OBJARCPATH"], metadata["_ELO_OBJFILENAME"], metadata["_ELO_OBJSHORT"], metadata["_ELO_OBJVERSION"], metadata["_ELO_OBJMASKNAME"], metadata["_ELO_OBJEXT"] });
            // only the mask's fields (and the file name) are stored
            Assert.False(metadata.ContainsKey("UNBEKANNT"));
            // the folder is found again, not made twice
            Store(id, "b.pdf", "b", Md("_ELO_OBJARCPATH", "Kunden¶Meyer", "KDNR", "124"));
            // The second path lacks the leading ¶, yet both documents turn up under
            // "¶Kunden¶Meyer".
            Assert.Equal(2, Found(id, false, "_ELO_OBJARCPATH", "¶Kunden¶Meyer").Count);
        }

        [Fact]
        public void RetrieveDownloadsTheVersionIntoThePath()
        {
            int id = Create();
            string fid = Store(id, "brief.txt", "letter", Md("KDNR", "1"));
            string outFolder = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;

            Assert.Equal(Path.Combine(outFolder, "brief.txt"), vo.RetrieveDocumentFile(id, fid, outFolder, false)[3]);
            string docGuid = Dict(vo.GetDocumentMetadata(id, fid, ""))["_ELO_OBJDOCGUID"].ToString();
            string unique = vo.RetrieveDocumentFile(id, fid, outFolder, true)[3];
            // With the unique flag, the document GUID stripped of its parentheses goes before the
            // extension: "brief.txt" becomes "brief_<guid>.txt".
            Assert.Equal(Path.Combine(outFolder, "brief_" + docGuid.Trim('(', ')') + ".txt"), unique);
            Assert.Equal("letter", File.ReadAllText(unique));
        }

        [Fact]
        public void VersioningAddsVersionsThatTheLinkStatesPick()
        {
            int id = Create();
            string fid = Store(id, "v.txt", "first", Md("KDNR", "7", "KDNAME", "Alt"));
            string again = Store(id, "v2.txt", "second", Md("KDNR", "7", "KDNAME", "Neu", "_ELO_VERSIONING", "Single", "_ELO_VERSIONMATCHBY", "KDNR;BELEGART"));
            Assert.Equal(fid, again);

            // With link state "", the id ending in "1" reports version 1, while "C" and "A" both
            // resolve to the new version 2.
            Assert.Equal("1", Dict(vo.GetDocumentMetadata(id, fid + "1", ""))["_ELO_OBJVERSION"]);
            Assert.Equal("2", Dict(vo.GetDocumentMetadata(id, fid + "1", "C"))["_ELO_OBJVERSION"]);
            Assert.Equal("2", Dict(vo.GetDocumentMetadata(id, fid + "1", "A"))["_ELO_OBJVERSION"]);
            // Fields read through that id already carry the second store's KDNAME, yet the file
            // retrieved on the next line is still version 1's content.
            Assert.Equal("Neu", Dict(vo.GetDocumentMetadata(id, fid + "1", ""))["KDNAME"]);
            Assert.Equal("first", File.ReadAllText(vo.RetrieveDocumentFile(id, fid + "1", Directory.CreateDirectory(Path.Combine(folder, "out")).FullName, false)[3]));
            Assert.Equal(new[] { "2", "1" }, Found(id, true, "KDNR", "7").Select(m => m["_ELO_OBJVERSION"]));

            // two matches: Single makes a new document, Latest versions the newest one
            string second = Store(id, "w.txt", "other", Md("KDNR", "7"));
            // Two documents now hold KDNR 7, so "Single" picks neither and a third document is
            // created.
            string third = Store(id, "x.txt", "third", Md("KDNR", "7", "_ELO_VERSIONING", "Single", "_ELO_VERSIONMATCHBY", "KDNR"));
            Assert.DoesNotContain(third, new[] { fid, second });
            // "Latest" versions the newest match, which is the document just created.
            Assert.Equal(third, Store(id, "y.txt", "latest", Md("KDNR", "7", "_ELO_VERSIONING", "Latest", "_ELO_VERSIONMATCHBY", "KDNR")));
            // no match key has a value: a new document, no version of another one
            Assert.DoesNotContain(Store(id, "z.txt", "unrelated", Md("KDNAME", "Anders", "_ELO_VERSIONING", "Latest", "_ELO_VERSIONMATCHBY", "KDNR")), new[] { fid, second, third });
        }

        [Fact]
        public void DuplicatesAreUsedOrUpdated()
        {
            int id = Create();
            string fid = Store(id, "d.txt", "same", Md("KDNR", "1"));
            // The same content "same" with "Use" returns the existing id and leaves its KDNR at
            // "1".
            Assert.Equal(fid, Store(id, "e.txt", "same", Md("KDNR", "2", "_ELO_DUPLICATE", "Use")));
            Assert.Equal("1", Dict(vo.GetDocumentMetadata(id, fid, ""))["KDNR"]);
            // "Update" also returns the existing id but overwrites its fields with the new values.
            Assert.Equal(fid, Store(id, "f.txt", "same", Md("KDNR", "3", "_ELO_DUPLICATE", "Update")));
            Assert.Equal("3", Dict(vo.GetDocumentMetadata(id, fid, ""))["KDNR"]);
            // Different content counts as no duplicate, so a new id comes back even with "Use".
            Assert.NotEqual(fid, Store(id, "g.txt", "different", Md("KDNR", "4", "_ELO_DUPLICATE", "Use")));
        }

        [Fact]
        public void SearchMatchesFieldsSystemValuesAndPages()
        {
            int id = Create();
            Store(id, "a.txt", "a", Md("_ELO_OBJARCPATH", "¶A", "KDNR", "100", "_ELO_OBJMEMO", "erste"));
            Store(id, "b.txt", "b", Md("_ELO_OBJARCPATH", "¶B", "KDNR", "200", "RENR", "R1"), "2");
            Store(id, "c.txt", "c", Md("_ELO_OBJARCPATH", "¶B", "KDNR", "201"));

            // "2*" matches values starting with 2, so KDNR 200 and 201 are found but not 100.
            Assert.Equal(new object[] { "b", "c" }, Found(id, false, "KDNR", "2*").Select(m => m["_ELO_OBJSHORT"]));
            Assert.Equal(new object[] { "b" }, Found(id, false, "KDNR", "2*", "_ELO_OBJMASKNO", "2").Select(m => m["_ELO_OBJSHORT"]));
            // The short name is given as "C" against the stored "c", so this match ignores case.
            Assert.Equal(new object[] { "c" }, Found(id, false, "_ELO_OBJARCPATH", "¶B", "_ELO_OBJSHORT", "C").Select(m => m["_ELO_OBJSHORT"]));
            // An empty mask number does not restrict the search.
            Assert.Equal(new object[] { "a" }, Found(id, false, "_ELO_OBJMEMO", "erst*", "_ELO_OBJMASKNO", "").Select(m => m["_ELO_OBJSHORT"]));
            // Without a wildcard the whole value must match, and no KDNR is exactly "2".
            Assert.Empty(Found(id, false, "KDNR", "2"));

            for (int i = 0; i < 100; i++)
                Store(id, "p" + i + ".txt", "p" + i, Md("KDNR", "9"));
            Assert.Equal(100, Found(id, false, "KDNR", "9").Select(m => m["_ELO_OBJGUID"]).Distinct().Count());
            // An empty condition map returns every document: the 3 earlier ones plus the 100.
            Assert.Equal(103, Found(id, false).Count);
        }

        [Fact]
        public void SetMetadataMovesAndChangesTheMask()
        {
            int id = Create();
            string fid = Store(id, "m.txt", "m", Md("_ELO_OBJARCPATH", "¶Eingang", "KDNR", "5", "KDNAME", "Meyer"));
            var stored = Dict(vo.SetDocumentMetadata(id, fid, Md("_ELO_OBJARCPATH", "¶Archiv¶2024", "_ELO_OBJMASKNO", "2", "RENR", "R-9", "_ELO_OBJSHORT", "Rechnung 9")));
            // KDNR survives the mask switch, RENR is added, and ELO_FNAME carries the file name.
            Assert.Equal(new object[] { "¶Archiv¶2024", "2", "Rechnung", "5", "R-9", "Rechnung 9", "m.txt" },
                new[] { stored["_ELO_OBJARCPATH"], stored["_ELO_OBJMASKNO"], stored["_ELO_OBJMASKNAME"], stored["KDNR"], stored["RENR"], stored["_ELO_OBJSHORT"], stored["ELO_FNAME"] });
            Assert.False(stored.ContainsKey("KDNAME"));
            Assert.False(stored.ContainsKey("_ELO_OBJVERSION"));
            // Searching the parent folder "¶Archiv" finds the document stored in "¶Archiv¶2024".
            Assert.Single(Found(id, false, "_ELO_OBJARCPATH", "¶Archiv"));
            Assert.Empty(Found(id, false, "_ELO_OBJARCPATH", "¶Eingang"));
        }

        [Fact]
        public void DestroyLogsOutAndForgetsTheConnector()
        {
            int id = Create();
            Assert.Equal(new[] { "1", "", "" }, vo.Destroy(id));
            // After Destroy, the id is unknown and every call fails with this text at index 1.
            Assert.Equal("Unknown connector identifier '" + id + "'", vo.GetDocumentTypes(id)[1]);
        }

        [Fact]
        public void FailuresComeBackAsStatusZeroWithTheServerText()
        {
            // the server's "[TICKET:..][text]" is cut to the text plus the details
            Assert.Equal("Login failed: unknown user name or wrong password. ELOIX:5001", vo.GetDocumentTypes(Create("elo", "falsch"))[1]);
            int sso = Create("", "");
            Assert.Equal("1", vo.GetDocumentTypes(sso)[0]);
            Assert.Equal("Object not found: (00000000-0000-0000-0000-000000000000) ELOIX:5023", vo.GetDocumentMetadata(sso, "(00000000-0000-0000-0000-000000000000)@1", "")[1]);
            // without a document type the mask is "-1"
            string path = Path.Combine(folder, "x.txt");
            File.WriteAllText(path, "x");
            Assert.Equal("0", vo.StoreDocument(sso, path, Md(), "")[0]);
            // An unreadable URL makes Create itself fail.
            Assert.Equal(new[] { "0", "-1" }, new[] { vo.Create("kein url", "a", "b")[0], vo.Create("kein url", "a", "b")[3] });
        }
    }
}
