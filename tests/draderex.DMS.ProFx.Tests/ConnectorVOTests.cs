/*
 * Runs each connector job of ConnectorVO against a file-backed store that lives in a new temp
 * folder per test, and checks the string array every job returns. Index 0 of that array is "1" on
 * success or "0" on failure, index 1 or 2 carries the error text, and index 3 carries the payload,
 * often in the colon-and-length text that SimpleSerializer reads. Create opens a connector on the
 * store URL and yields the numeric id that every later job needs. Store then files a document and
 * hands back its braced guid for the calls that follow. Parallel runs are off for the assembly, so
 * the dialog search in AnswerDialog sees only the form of the running test.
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

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draderex.DMS.ProFx.Tests
{
    /// <summary>The jobs of ConnectorVO as the DRADEREX host calls them, against a fresh Procad stand-in store.</summary>
    public class ConnectorVOTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder; the "N"
        /// format is 32 hex digits with no hyphens.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "profx-" + Guid.NewGuid().ToString("N"));
        private readonly ConnectorVO vo = new ConnectorVO();

        public ConnectorVOTests()
        {
            // Must exist before File writes into it or Create places the store in its "store"
            // subfolder.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive, so the store and any files retrieved into the folder go with it.
            Directory.Delete(folder, true);
        }

        private string Url => new Uri(folder + "/store").AbsoluteUri;

        private int Create(string konfigParams = "")
        {
            string[] result = vo.CreateDebugWithKonfigParams(Url, "u", "p", "DocumentType", "Status=Released", false, konfigParams);
            Assert.Equal("1", result[0]);
            return int.Parse(result[3]);
        }

        /// <summary>
        /// This helper is named File, so inside the class the static IO type has to be written as
        /// System.IO.File.
        /// </summary>
        private string File(string name, string content)
        {
            string path = Path.Combine(folder, name);
            System.IO.File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// result[2] is passed as the assertion message so a failed store shows its reason;
        /// result[3] is the new document's guid in braces.
        /// </summary>
        private string Store(int id, string name, string metadata, string docType = "Drawing")
        {
            string[] result = vo.StoreDocument(id, File(name, "content of " + name), metadata, docType);
            Assert.True(result[0] == "1", result[2]);
            return result[3];
        }

        /// <summary>
        /// Objects come back from SimpleSerializer as Dictionary&lt;string, object&gt;, so the cast
        /// holds only for an object payload.
        /// </summary>
        private static Dictionary<string, object> Dict(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return (Dictionary<string, object>)SimpleSerializer.Deserialize(result[3]);
        }

        private static object Deserialize(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return SimpleSerializer.Deserialize(result[3]);
        }

        /// <summary>
        /// Each condition is {field, comparator code, value} and is serialized as a nested array,
        /// e.g. {"Title","1","abc"} becomes "a:1:a:3:s:5:Title:s:1:1:s:3:abc:::".
        /// </summary>
        private static string Filter(params string[][] conditions)
        {
            return SimpleSerializer.Serialize(conditions.Select(c => (object)c.Cast<object>().ToArray()).ToArray());
        }

        [Fact]
        public void DocumentTypesListTheStoreClassesMinusHiddenOnes()
        {
            // Letter and Specification are hidden, one by each hide key, so only Drawing is left,
            // keyed by its upper-case name.
            int id = Create("DMS_DOCTYPE_HIDE@_@Letter@_@DMS_DOCTYPE_HIDE_USER@_@Specification");
            var types = Dict(vo.GetDocumentTypes(id));
            Assert.Equal(new Dictionary<string, object> { { "DRAWING", "Drawing" } }, types);
        }

        [Fact]
        public void StoreSearchAndRetrieveGiveBackTheFileAndItsMetadata()
        {
            int id = Create();
            // The metadata is a two-pair object: Title=abc and DocumentDate=20240304.
            string guid = Store(id, "a.pdf", "o:2:s:5:Title:s:3:abc:s:12:DocumentDate:s:8:20240304::");
            // The store returns the registry form: braces around 36 lower-case hex digits and
            // hyphens.
            Assert.Matches("^\\{[0-9a-f-]{36}\\}$", guid);

            var found = (List<object>)SimpleSerializer.Deserialize(vo.SearchDocuments(id, Filter(new[] { "Title", "1", "abc" }), false)[3]);
            var metadata = (Dictionary<string, object>)Assert.Single(found);
            Assert.Equal("abc", metadata["Title"]);
            Assert.Equal("20240304", metadata["DocumentDate"]);
            Assert.Equal("Drawing", metadata["DocumentType"]);
            // The original file name is kept as OrgFileName next to the given fields, and
            // DocumentType comes from the docType argument.
            Assert.Equal("a.pdf", metadata["OrgFileName"]);

            string[] file = vo.RetrieveDocumentFile(id, guid, "", folder, true);
            Assert.Equal("1", file[0]);
            // The file is named with "_", the guid in "D" form (no braces) and the original
            // extension .pdf.
            Assert.EndsWith("_" + new Guid(guid).ToString() + ".pdf", file[3]);
            Assert.Equal("content of a.pdf", System.IO.File.ReadAllText(file[3]));
        }

        [Fact]
        public void SearchAppliesComparatorsTypeOrderAndLimit()
        {
            // With a search limit of 2, the last search below returns two rows.
            int id = Create("DMS_SEARCH_LIMIT@_@2");
            Store(id, "1.pdf", "o:1:s:5:Title:s:1:b::");
            Store(id, "2.pdf", "o:1:s:5:Title:s:1:c::");
            // The only Letter document, so type filters drop it.
            Store(id, "3.pdf", "o:1:s:5:Title:s:1:a::", "Letter");
            Func<string, string[]> titles = filter => ((List<object>)Deserialize(vo.SearchDocuments(id, filter, false)))
                .Select(m => (string)((Dictionary<string, object>)m)["Title"]).ToArray();

            // Comparator 2 with "b" keeps b and c, so it includes the bound, and "Title DESC" puts
            // c first.
            Assert.Equal(new[] { "c", "b" }, titles(Filter(new[] { "Title", "2", "b" }, new[] { "draderexOrderBy", "1", "Title DESC" })));
            Assert.Equal(new[] { "b", "c" }, titles(Filter(new[] { "DocumentType", "1", "Drawing" }, new[] { "draderexOrderBy", "1", "Title" })));
            // The class path "/Document/Drawing/" selects the same documents as the plain type
            // name.
            Assert.Equal(new[] { "b", "c" }, titles(Filter(new[] { "DocumentType", "1", "/Document/Drawing/" }, new[] { "draderexOrderBy", "1", "Title" })));
            // Comparator 6 with "b" keeps a and c; sorting by type first puts Drawing c before
            // Letter a, and the extra spaces after the comma are accepted.
            Assert.Equal(new[] { "c", "a" }, titles(Filter(new[] { "Title", "6", "b" }, new[] { "draderexOrderBy", "1", "DocumentType,  Title ASC" })));
            // Each of the three titles sorts below "z", yet only two rows come back.
            Assert.Equal(2, titles(Filter(new[] { "Title", "5", "z" })).Length);

            // A field the store does not know fails the whole search with a message that names the
            // field.
            string[] unknown = vo.SearchDocuments(id, Filter(new[] { "Colour", "1", "red" }), false);
            Assert.Equal("0", unknown[0]);
            Assert.Contains("Field Colour not found!", unknown[1]);
        }

        [Fact]
        public void LinkStatesResolveFrozenCurrentAndApprovedVersions()
        {
            int id = Create();
            string v1 = Store(id, "v.txt", "o:1:s:5:Title:s:2:v1::");
            // From a new document, the direct move to status 3 is refused (payload "0"), while
            // going through status 2 first is accepted.
            Assert.Equal("0", vo.ChangeStatus(id, v1, "", "3")[3]);
            Assert.Equal("1", vo.ChangeStatus(id, v1, "", "2")[3]);
            Assert.Equal("1", vo.ChangeStatus(id, v1, "", "3")[3]);
            Assert.Equal("3 - Released", vo.GetStatus(id, v1, "")[3]);
            // Once a document is Released, the only change offered is to status 4.
            Assert.Equal(new Dictionary<string, object> { { "4", "4 - Obsolete" } }, Dict(vo.GetStatusChanges(id, v1, "")));

            // The payload is the new version's guid, serialized as a string.
            string v2 = (string)SimpleSerializer.Deserialize(vo.CreateVersion(id, v1, File("v2.txt", "second"))[3]);
            Assert.NotEqual(new Guid(v1), new Guid(v2));

            // Link state "" keeps the version asked for, "C" follows to the newest version (v2,
            // still In Work), and "A" asked on v2 goes back to the released v1.
            Assert.Equal("Released", Dict(vo.GetDocumentMetadata(id, v1, ""))["Status"]);
            Assert.Equal("In Work", Dict(vo.GetDocumentMetadata(id, v1, "C"))["Status"]);
            Assert.Equal(new Guid(v1).ToString(), Dict(vo.GetDocumentMetadata(id, v2, "A"))["Guid"]);
            // GetDocument answers with the resolved guid in "D" form, here v2 for a current link
            // on v1.
            Assert.Equal(new Guid(v2).ToString(), SimpleSerializer.Deserialize(vo.GetDocument(id, v1, "C")[3]));
            Assert.Equal("second", System.IO.File.ReadAllText(vo.RetrieveDocumentFile(id, v1, "C", folder, false)[3]));

            // A link state other than "", "C" or "A" fails with a message naming linkState.
            string[] wrongState = vo.GetDocumentMetadata(id, v1, "X");
            Assert.Equal("0", wrongState[0]);
            Assert.Contains("linkState", wrongState[1]);
            string[] missing = vo.GetDocumentMetadata(id, Guid.NewGuid().ToString("B"), "");
            Assert.Equal("0", missing[0]);
            Assert.StartsWith("document not available", missing[1]);
        }

        [Fact]
        public void GetDocumentAfterStoreOpensItsSession()
        {
            int id = Create();
            string guid = Store(id, "g.txt", "o:0::");
            // A frozen lookup of a document stored a moment ago succeeds and returns its guid
            // without braces.
            string[] found = vo.GetDocument(id, guid, "");
            Assert.True(found[0] == "1", found[1]);
            Assert.Equal(new Guid(guid).ToString(), SimpleSerializer.Deserialize(found[3]));
        }

        [Fact]
        public void SetDocumentMetadataChangesFieldsTypeAndStatus()
        {
            int id = Create();
            string guid = Store(id, "m.txt", "o:1:s:5:Title:s:3:old::");
            // StatusId 2 changes the Status text to "In Review", and the Id of "X" does not
            // replace the stored Id.
            var changed = Dict(vo.SetDocumentMetadata(id, guid, "o:4:s:5:Title:s:3:new:s:12:DocumentType:s:6:Letter:s:8:StatusId:s:1:2:s:2:Id:s:1:X::"));
            Assert.Equal("new", changed["Title"]);
            Assert.Equal("Letter", changed["DocumentType"]);
            Assert.Equal("In Review", changed["Status"]);
            Assert.NotEqual("X", changed["Id"]);
            // The returned metadata equals a fresh read, so the change is stored and not only
            // echoed.
            Assert.Equal(changed, Dict(vo.GetDocumentMetadata(id, guid, "")));
        }

        [Fact]
        public void UploadAttachementReplacesTheFileWithoutANewVersion()
        {
            int id = Create();
            string guid = Store(id, "u.txt", "o:0::");
            // The current link still resolves to the same guid afterwards, so the new content
            // replaces the file in place instead of adding a version.
            Assert.Equal("1", vo.UploadDocumentAttachement(id, guid, File("w.txt", "replaced"))[0]);
            Assert.Equal("replaced", System.IO.File.ReadAllText(vo.RetrieveDocumentFile(id, guid, "C", folder, false)[3]));
            Assert.Equal(new Guid(guid).ToString(), SimpleSerializer.Deserialize(vo.GetDocument(id, guid, "C")[3]));
        }

        [Fact]
        public void LockAndUnlockDocument()
        {
            int id = Create();
            string guid = Store(id, "l.txt", "o:0::");
            Assert.Equal("0", vo.IsDocumentLocked(id, guid)[3]);
            Assert.Equal("1", vo.LockDocument(id, guid)[0]);
            Assert.Equal("1", vo.IsDocumentLocked(id, guid)[3]);
            // Locking an already locked document fails instead of being ignored.
            Assert.Equal("0", vo.LockDocument(id, guid)[0]);
            Assert.Equal("1", vo.UnlockDocument(id, guid)[0]);
            Assert.Equal("0", vo.IsDocumentLocked(id, guid)[3]);
        }

        [Fact]
        public void LinkDocumentWithPartAndSearchThroughParts()
        {
            int id = Create();
            string drawing = Store(id, "p.txt", "o:1:s:5:Title:s:5:shaft::");
            Store(id, "q.txt", "o:1:s:5:Title:s:6:letter::", "Letter");
            // The store is the XML file store.xml, so the test can add a part entity by hand:
            // class "/Part/", its own guid as family, and an ArticleNo field.
            string file = Path.Combine(folder, "store", "store.xml");
            XElement store = XElement.Load(file);
            Guid partGuid = Guid.NewGuid();
            store.Add(new XElement("entity", new XAttribute("guid", partGuid), new XAttribute("class", "/Part/"), new XAttribute("family", partGuid),
                new XAttribute("changed", 0), new XElement("f", new XAttribute("n", "ArticleNo"), "4711")));
            store.Save(file);
            // Every part call below goes through this second connector, which is opened after the
            // edited file was saved.
            int id2 = Create();

            // An article number with no matching part gives a null payload; a match returns the
            // part guid in braces.
            Assert.Null(vo.LinkDocumentWithPart(id2, drawing, "0815", "ArticleNo")[3]);
            Assert.Equal(partGuid.ToString("B"), vo.LinkDocumentWithPart(id2, drawing, "4711", "ArticleNo")[3]);
            var letter = vo.SearchDocuments(id2, Filter(new[] { "Title", "1", "letter" }), false)[3];
            vo.LinkDocumentWithPart(id2, (string)((Dictionary<string, object>)((List<object>)SimpleSerializer.Deserialize(letter))[0])["Guid"], "4711", "ArticleNo");

            // Both documents linked to article 4711 come back; the extra DocumentType condition
            // narrows them to the drawing "shaft".
            var all = (List<object>)SimpleSerializer.Deserialize(vo.SearchParts(id2, Filter(new[] { "ArticleNo", "1", "4711" }), false)[3]);
            Assert.Equal(2, all.Count);
            var drawings = (List<object>)SimpleSerializer.Deserialize(vo.SearchParts(id2, Filter(new[] { "ArticleNo", "1", "4711" }, new[] { "DocumentType", "1", "Drawing" }), false)[3]);
            Assert.Equal("shaft", ((Dictionary<string, object>)Assert.Single(drawings))["Title"]);
        }

        [Fact]
        public void NeutralNamesAreTheFieldNames()
        {
            int id = Create();
            Assert.Equal("Guid", SimpleSerializer.Deserialize(vo.GetNeutralNameGuid(id)[3]));
            Assert.Equal("OrgFileName", SimpleSerializer.Deserialize(vo.GetNeutralNameFileName(id)[3]));
            Assert.Equal("FileExt", SimpleSerializer.Deserialize(vo.GetNeutralNameExtension(id)[3]));
            Assert.Equal("DocumentType", SimpleSerializer.Deserialize(vo.GetNeutralNameDocumentType(id)[3]));
            Assert.Equal("Id", SimpleSerializer.Deserialize(vo.GetNeutralNameIDNR(id)[3]));
        }

        [Fact]
        public void DestroyForgetsTheConnectorAndUnknownIdsFail()
        {
            int id = Create();
            string[] destroyed = vo.Destroy(id);
            // On success Destroy returns exactly three elements, with no payload.
            Assert.Equal(new[] { "1", "", "" }, destroyed);
            string[] after = vo.GetDocumentTypes(id);
            Assert.Equal("0", after[0]);
            Assert.Equal("Unknown connector identifier '" + id + "'", after[1]);
            Assert.Equal("0", vo.Destroy(id)[0]);
            // A URL that cannot be parsed fails with id "-1".
            string[] bad = vo.Create("no url", "u", "p", "DocumentType", "");
            Assert.Equal(new[] { "0", "-1" }, new[] { bad[0], bad[3] });
            // A path that is not a file, together with metadata that is an empty array instead of
            // an object, makes StoreDocument fail.
            Assert.Equal("0", vo.StoreDocument(Create(), "x", "a:0::", "Drawing")[0]);
        }

        /// <summary>Answers the stand-in's desktop dialog: sets a field (when given) and presses OK.</summary>
        private static void AnswerDialog(Action<Form> answer)
        {
            // The thread is started before the job that opens the dialog, so it is already polling
            // when the dialog shows; it checks every 100 ms for up to 200 rounds, about 20
            // seconds.
            new Thread(() =>
            {
                for (int i = 0; i < 200; i++)
                {
                    Thread.Sleep(100);
                    // Only a visible form whose title has this prefix counts.
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.StartsWith("PRO.FILE") && f.Visible);
                    if (form != null)
                    {
                        // Invoke runs the answer on the thread that owns the form, which Windows
                        // Forms requires for control access.
                        form.Invoke((Action)(() => answer(form)));
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        [Fact]
        public void IntegratedClientStoresEditsAndSelectsDocuments()
        {
            int id = Create();
            Assert.Equal("1", vo.IntegratedClientInstalled(id)[3]);

            AnswerDialog(form => ((Button)form.AcceptButton).PerformClick());
            // Pressing OK keeps the given Title, DocumentDate and type Letter, as the read-back
            // below shows.
            string[] stored = vo.StoreDocumentIntegratedClient(id, File("i.txt", "interactive"), "o:2:s:5:Title:s:5:given:s:12:DocumentDate:s:8:20240102::", "Letter");
            Assert.True(stored[0] == "1", stored[2]);
            var metadata = Dict(vo.GetDocumentMetadata(id, stored[3], ""));
            Assert.Equal(new object[] { "given", "Letter", "20240102", "i.txt" }, new[] { metadata["Title"], metadata["DocumentType"], metadata["DocumentDate"], metadata["OrgFileName"] });

            AnswerDialog(form => ((Button)form.CancelButton).PerformClick());
            string[] cancelled = vo.StoreDocumentIntegratedClient(id, File("j.txt", "no"), "o:0::", "Letter");
            // Cancel is no failure: index 0 stays "1" and the payload is null.
            Assert.Equal(new[] { "1", null }, new[] { cancelled[0], cancelled[3] });

            AnswerDialog(form => ((Button)form.AcceptButton).PerformClick());
            string[] edited = vo.EditDocumentIntegratedClientNew(id, stored[3], "", "Id");
            Assert.True(edited[0] == "1", edited[2]);

            // The selection dialog's first control is a list box; picking row 0 and pressing OK
            // returns the document stored above, in the same braced form.
            AnswerDialog(form => { ((ListBox)form.Controls[0]).SelectedIndex = 0; ((Button)form.AcceptButton).PerformClick(); });
            var selected = (List<object>)SimpleSerializer.Deserialize(vo.GetSelectedDocumentsIntegratedClient(id)[3]);
            Assert.Equal(stored[3], Assert.Single(selected));
        }
    }
}
