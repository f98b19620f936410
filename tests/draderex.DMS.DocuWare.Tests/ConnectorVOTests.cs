/*
 * Runs the DocuWare ConnectorVO end to end against a store kept in a fresh temp folder per test.
 * The connector URL is the file URI of the Platform folder inside it, where store.xml and a files
 * folder hold the cabinets, documents and content. Create opens a connector whose document type
 * field is DOCTYPE, Store writes a file and stores it with fields given as name/value pairs, and
 * Dict and Found assert status "1" before deserializing the payload as one dictionary or as a list
 * of them. CheckIn edits store.xml directly to add a version, so the version tests can follow both
 * the old and the current id. Test parallelization is off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using draderex.DMS.DocuWare;
using Xunit;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draderex.DMS.DocuWare.Tests
{
    /// <summary>The jobs of ConnectorVO as the DRADEREX host calls them, against a fresh DocuWare stand-in store.</summary>
    public class ConnectorVOTests : IDisposable
    {
        /// <summary>
        /// A separate folder for each test instance, deleted with all its content in Dispose, so
        /// each test starts from an empty folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "docuware-" + Guid.NewGuid().ToString("N"));
        private readonly ConnectorVO vo = new ConnectorVO();

        public ConnectorVOTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The file URI of folder/Platform, used as the platform URL of every connector.
        /// </summary>
        private string Url => new Uri(folder + "/Platform").AbsoluteUri;

        /// <summary>
        /// Every connector uses DOCTYPE as its document type field; the id is element 3.
        /// </summary>
        private int Create()
        {
            string[] result = vo.Create(Url, "u", "p", "Demo", "DOCTYPE");
            Assert.Equal("1", result[0]);
            return int.Parse(result[3]);
        }

        /// <summary>
        /// Builds a dictionary from alternating names and values; ("AMOUNT", new[] {"50", ""}) maps
        /// AMOUNT to an object[] holding "50" and "", which search reads as an open-ended range. An
        /// odd count throws IndexOutOfRangeException on the last name.
        /// </summary>
        private static string Serialize(params object[] pairs)
        {
            var dictionary = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2) dictionary[(string)pairs[i]] = pairs[i + 1] is string[] range ? range.Cast<object>().ToArray() : pairs[i + 1];
            return SimpleSerializer.Serialize(dictionary);
        }

        /// <summary>
        /// Writes "content of &lt;name&gt;" and stores it by cabinet id with an empty cabinet name.
        /// Returns the foreign id: cabinet id, document id and version joined by '@', where the
        /// version is empty in CAB2.
        /// </summary>
        private string Store(int id, string name, string cabinetId, params object[] fields)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "content of " + name);
            string[] result = vo.StoreDocument(id, path, Serialize(fields), cabinetId, "");
            Assert.True(result[0] == "1", result[2]);
            return result[3];
        }

        /// <summary>
        /// Asserts success and reads the payload as one dictionary.
        /// </summary>
        private static Dictionary<string, object> Dict(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return (Dictionary<string, object>)SimpleSerializer.Deserialize(result[3]);
        }

        /// <summary>
        /// Asserts success and reads the payload as a list of dictionaries.
        /// </summary>
        private static List<Dictionary<string, object>> Found(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return ((List<object>)SimpleSerializer.Deserialize(result[3])).Cast<Dictionary<string, object>>().ToList();
        }

        /// <summary>A DocuWare user checks in a new version: the current one keeps the id, the old one gets a new id.</summary>
        private void CheckIn(string cabinetId, int docId, string content)
        {
            string file = Path.Combine(folder, "Platform", "store.xml");
            XElement store = XElement.Load(file);
            XElement cabinet = store.Elements("cabinet").Single(c => (string)c.Attribute("id") == cabinetId);
            // Finds the document by its current id; after a check-in that id belongs to the new
            // version, so another call with the same id adds one more version.
            XElement current = cabinet.Elements("document").Single(d => (int)d.Attribute("id") == docId);
            // A deep copy becomes the new version and keeps every attribute, the id included.
            XElement next = new XElement(current);
            // The cabinet's next attribute is the next free document id; the old version takes it
            // and the attribute is advanced.
            int newId = (int)cabinet.Attribute("next");
            cabinet.SetAttributeValue("next", newId + 1);
            // The old version moves to the new id, so the current version keeps docId.
            current.SetAttributeValue("id", newId);
            // major counts up and shows as the version, so 1.0 becomes 2.0.
            next.SetAttributeValue("major", (int)current.Attribute("major") + 1);
            next.SetAttributeValue("file", "v" + newId + ".txt");
            // The modification time is offset by the new id in minutes, so old and new versions
            // differ.
            next.SetAttributeValue("modified", DateTime.Now.AddMinutes(newId).ToString("s"));
            // The new content goes to files/v<newId>.txt, the file the new version points to.
            File.WriteAllText(Path.Combine(folder, "Platform", "files", "v" + newId + ".txt"), content);
            cabinet.Add(next);
            store.Save(file);
        }

        [Fact]
        public void CreateAndDestroyHandOutAndForgetConnectorIds()
        {
            int first = Create();
            int second = Create();
            // Ids count up by one per Create.
            Assert.Equal(first + 1, second);
            // Destroy returns the status and two empty texts.
            Assert.Equal(new[] { "1", "", "" }, vo.Destroy(first));
            string[] after = vo.GetFileCabinets(first, false);
            Assert.Equal("0", after[0]);
            Assert.Equal("Unknown connector identifier '" + first + "'", after[1]);
            // A second Destroy fails without throwing, and the other connector keeps working.
            Assert.Equal("0", vo.Destroy(first)[0]);
            Assert.Equal("1", vo.GetFileCabinets(second, false)[0]);

            // A value that is not a URL fails at Create, with -1 as id in element 3.
            string[] bad = vo.Create("no url", "u", "p", "Demo", "DOCTYPE");
            Assert.Equal(new[] { "0", "-1" }, new[] { bad[0], bad[3] });
        }

        [Fact]
        public void GetFileCabinetsListsIdsAndNamesSortedWithOrWithoutBaskets()
        {
            int id = Create();
            // Without baskets only the two cabinets come back, serialized as a dictionary from id
            // to name in id order.
            Assert.Equal("o:2:s:4:CAB1:s:7:Archive:s:4:CAB2:s:14:Correspondence::", vo.GetFileCabinets(id, false)[3]);
            // With baskets, TRAY1 follows the cabinets.
            Assert.Equal(new[] { "CAB1", "CAB2", "TRAY1" }, Dict(vo.GetFileCabinets(id, true)).Keys);
        }

        [Fact]
        public void StoreDocumentByIdNameOrMetadataAndReadItsMetadata()
        {
            int id = Create();
            // Stored in CAB1 by id as document 1, version 1.0; the trailing spaces of "12.50  "
            // are gone when it is read back.
            Assert.Equal("CAB1@1@1.0", Store(id, "a.pdf", "CAB1", "DOCTYPE", "Invoice", "AMOUNT", "12.50  "));
            // With no cabinet id, the cabinet is found by the name Correspondence, which is CAB2.
            string byName = vo.StoreDocument(id, Path.Combine(folder, "a.pdf"), Serialize("DOCTYPE", "Letter"), "", "Correspondence")[3];
            Assert.Equal("CAB2@1@", byName);
            // With neither id nor name, the cabinet comes from the draderexFileCabinetName field;
            // CAB2 hands out its next id, 2.
            string byMetadata = vo.StoreDocument(id, Path.Combine(folder, "a.pdf"), Serialize("draderexFileCabinetName", "Correspondence", "DOCTYPE", "Memo"), "", "")[3];
            Assert.Equal("CAB2@2@", byMetadata);

            var metadata = Dict(vo.GetDocumentMetadata(id, "CAB1@1@1.0", ""));
            Assert.Equal("Invoice", metadata["DOCTYPE"]);
            Assert.Equal("12.50", metadata["AMOUNT"]);
            // Fields that were never given read back as empty strings.
            Assert.Equal("", metadata["COMPANY"]);
            // DWDOCID is the document id part of the foreign id.
            Assert.Equal("1", metadata["DWDOCID"]);
            Assert.Equal("CAB1", metadata["draderexFileCabinetId"]);
            Assert.Equal("Archive", metadata["draderexFileCabinetName"]);
            // The title is the file name without its extension.
            Assert.Equal("a", metadata["draderexDocTitle"]);
            // The type id joins the cabinet id and the DOCTYPE value, and the type name joins the
            // cabinet name and the DOCTYPE value.
            Assert.Equal("CAB1:Invoice", metadata["draderexDocTypeId"]);
            Assert.Equal("Archive:Invoice", metadata["draderexDocTypeName"]);
            Assert.Equal("CAB1@1@1.0", metadata["draderexForeignId"]);
            Assert.Equal("Memo", Dict(vo.GetDocumentMetadata(id, byMetadata, ""))["DOCTYPE"]);
        }

        [Fact]
        public void StoreDocumentFailsWithoutCabinetOrFileOrWithAnUnknownField()
        {
            int id = Create();
            // Stores once so that x.txt exists for the failures below.
            Store(id, "x.txt", "CAB1");
            string path = Path.Combine(folder, "x.txt");
            // Without a cabinet id, a cabinet name or a cabinet field, storing fails.
            Assert.Equal("0", vo.StoreDocument(id, path, "o:0::", "", "")[0]);
            // An unknown cabinet name fails.
            Assert.Equal("0", vo.StoreDocument(id, path, "o:0::", "", "Nowhere")[0]);
            // An empty file path fails.
            Assert.Equal("0", vo.StoreDocument(id, "", "o:0::", "CAB1", "")[0]);
            // Metadata that is a serialized list and not a dictionary fails.
            Assert.Equal("0", vo.StoreDocument(id, path, "a:0::", "CAB1", "")[0]);
            // A field the cabinet does not have fails, and element 1 names it.
            string[] unknown = vo.StoreDocument(id, path, Serialize("COLOUR", "red"), "CAB1", "");
            Assert.Equal("0", unknown[0]);
            Assert.Contains("COLOUR", unknown[1]);
        }

        [Fact]
        public void FrozenLinksKeepTheStoredVersionAndCurrentLinksFollowNewVersions()
        {
            int id = Create();
            string foreignId = Store(id, "v.txt", "CAB1", "DOCTYPE", "Drawing");
            // After the check-in, document 1 holds version 2.0 and the stored version 1.0 has
            // moved to id 2.
            CheckIn("CAB1", 1, "second");

            var frozen = Dict(vo.GetDocumentMetadata(id, foreignId, ""));
            Assert.Equal("CAB1@2@1.0", frozen["draderexForeignId"]);
            // Link state C takes the current version: id 1, version 2.0.
            var current = Dict(vo.GetDocumentMetadata(id, foreignId, "C"));
            Assert.Equal("CAB1@1@2.0", current["draderexForeignId"]);
            Assert.NotEqual(frozen["DWMODDATETIME"], current["DWMODDATETIME"]);
            // A foreign id without a version gives the current version even with an empty link
            // state.
            Assert.Equal("CAB1@1@2.0", Dict(vo.GetDocumentMetadata(id, "CAB1@1@", ""))["draderexForeignId"]);

            // Files follow the same rule: the frozen link gets the first content, and the current
            // id gets the checked-in content.
            Assert.Equal("content of v.txt", File.ReadAllText(vo.RetrieveDocumentFile(id, foreignId, folder, false)[3]));
            Assert.Equal("second", File.ReadAllText(vo.RetrieveDocumentFile(id, "CAB1@1@2.0", folder, false)[3]));
        }

        [Fact]
        public void UnknownDocumentsAndCabinetsGiveTheErrorArray()
        {
            int id = Create();
            // Element 1 names the id 99, element 2 the exception type, and the array has four
            // elements even on failure.
            string[] missing = vo.GetDocumentMetadata(id, "CAB1@99@", "");
            Assert.Equal("0", missing[0]);
            Assert.Equal(4, missing.Length);
            Assert.Contains("99", missing[1]);
            Assert.Contains("InvalidOperationException", missing[2]);
            // An unknown cabinet and a foreign id without '@' fail as well.
            Assert.Equal("0", vo.GetDocumentMetadata(id, "CAB9@1@", "")[0]);
            Assert.Equal("0", vo.GetDocumentMetadata(id, "CAB1", "")[0]);
            Assert.Equal("0", vo.RetrieveDocumentFile(id, "CAB1@99@", folder, false)[0]);
        }

        [Fact]
        public void SearchMatchesValuesRangesOrderAndCount()
        {
            int id = Create();
            // Two invoices and a letter in CAB1 and one invoice in CAB2, with amounts 120.50, 80,
            // 9 and 300.
            Store(id, "1.txt", "CAB1", "DOCTYPE", "Invoice", "COMPANY", "ACME Ltd", "AMOUNT", "120.50", "DOCNO", "R-1");
            Store(id, "2.txt", "CAB1", "DOCTYPE", "Invoice", "COMPANY", "Bolt", "AMOUNT", "80", "DOCNO", "R-2");
            Store(id, "3.txt", "CAB1", "DOCTYPE", "Letter", "COMPANY", "acme", "AMOUNT", "9", "DOCNO", "L-1");
            Store(id, "4.txt", "CAB2", "DOCTYPE", "Invoice", "COMPANY", "Crane", "AMOUNT", "300", "DOCNO", "R-3");
            // Searches the ';'-separated cabinets and returns the DOCNO values in result order.
            Func<string, string, string[]> docNos = (filter, cabinets) => Found(vo.SearchDocuments(id, filter, cabinets, "", false))
                .Select(m => (string)m["DOCNO"]).ToArray();

            // An exact value in CAB1 gives both CAB1 invoices.
            Assert.Equal(new[] { "R-1", "R-2" }, docNos(Serialize("DOCTYPE", "Invoice"), "CAB1"));
            // A trailing '*' matches by prefix and ignores case, so both "ACME Ltd" and "acme"
            // match.
            Assert.Equal(new[] { "R-1", "L-1" }, docNos(Serialize("COMPANY", "acme*"), "CAB1"));
            // From 50 with an open end, ordered by AMOUNT across both cabinets: 80, 120.50, 300 in
            // numeric order, while the letter at 9 drops out.
            Assert.Equal(new[] { "R-2", "R-1", "R-3" }, docNos(Serialize("AMOUNT", new[] { "50", "" }, "draderexOrderBy", "AMOUNT"), "CAB1;CAB2"));
            // Up to 200, ordered by DOCTYPE and then AMOUNT; spaces after the comma and "ASC" are
            // accepted, giving the invoices at 80 and 120.50 and then the letter.
            Assert.Equal(new[] { "R-2", "R-1", "L-1" }, docNos(Serialize("AMOUNT", new[] { "", "200" }, "draderexOrderBy", "DOCTYPE,  AMOUNT ASC"), "CAB1"));
            // Up to 100 leaves L-1 (9) and R-2 (80), and DOCTYPE DESC puts the letter first.
            Assert.Equal(new[] { "L-1", "R-2" }, docNos(Serialize("AMOUNT", new[] { "", "100" }, "draderexOrderBy", "DOCTYPE DESC"), "CAB1"));
            // draderexResultCount 1 keeps only the first hit, which is the largest amount.
            Assert.Equal(new[] { "R-1" }, docNos(Serialize("DOCTYPE", "Invoice", "draderexOrderBy", "AMOUNT DESC", "draderexResultCount", "1"), "CAB1"));
            // A draderexFileCabinetId condition does not narrow a search whose cabinets are given:
            // R-3 from CAB2 is still found.
            Assert.Equal(new[] { "R-1", "R-2", "R-3" }, docNos(Serialize("DOCTYPE", "Invoice", "draderexFileCabinetId", "CAB1", "draderexOrderBy", "DOCNO"), "CAB1;CAB2"));
            // No hit gives status 1 and an empty serialized list.
            Assert.Equal("a:0::", vo.SearchDocuments(id, Serialize("DOCTYPE", "Offer"), "CAB1", "", false)[3]);
            // An unknown cabinet fails.
            Assert.Equal("0", vo.SearchDocuments(id, Serialize("DOCTYPE", "Invoice"), "CAB7", "", false)[0]);
        }

        [Fact]
        public void SearchTakesTheCabinetAndDialogFromTheConditions()
        {
            int id = Create();
            Store(id, "1.txt", "CAB1", "DOCTYPE", "Invoice", "COMPANY", "ACME");
            Store(id, "2.txt", "CAB2", "DOCTYPE", "Invoice", "COMPANY", "ACME");
            // With an empty cabinet list, the cabinets come from the conditions; without such a
            // condition both cabinets are searched.
            Func<string, int> count = filter => Found(vo.SearchDocuments(id, filter, "", "", false)).Count;

            Assert.Equal(2, count(Serialize("COMPANY", "ACME")));
            // A quoted draderexFileCabinetName is unescaped and picks CAB2.
            Assert.Equal(1, count(Serialize("COMPANY", "ACME", "draderexFileCabinetName", "\"Correspondence\"")));
            // The "Invoices" dialog of CAB1 has no COMPANY field: no result unless missing fields are allowed.
            Assert.Equal(0, count(Serialize("COMPANY", "ACME", "draderexFileCabinetId", "CAB1", "draderexDialogName", "Invoices")));
            // draderexWithMissingFields "1" finds the document although the dialog lacks the
            // COMPANY field.
            Assert.Equal(1, count(Serialize("COMPANY", "ACME", "draderexFileCabinetId", "CAB1", "draderexDialogName", "Invoices", "draderexWithMissingFields", "1")));
            // An unknown dialog fails.
            Assert.Equal("0", vo.SearchDocuments(id, Serialize("draderexDialogName", "Nothing"), "CAB1", "", false)[0]);
        }

        [Fact]
        public void SearchAllVersionsListsEveryVersionNewestFirst()
        {
            int id = Create();
            Store(id, "v.txt", "CAB1", "DOCTYPE", "Drawing");
            // CAB2 gives no version, so its foreign id ends in '@'.
            Store(id, "n.txt", "CAB2", "DOCTYPE", "Drawing");
            // Three check-ins leave document 1 at version 4.0 and move versions 1.0, 2.0 and 3.0
            // to ids 2, 3 and 4.
            CheckIn("CAB1", 1, "2");
            CheckIn("CAB1", 1, "3");
            CheckIn("CAB1", 1, "4");
            var found = Found(vo.SearchDocuments(id, Serialize("DOCTYPE", "Drawing"), "CAB1;CAB2", "", true));
            // CAB1 comes newest first, then the CAB2 document.
            Assert.Equal(new[] { "CAB1@1@4.0", "CAB1@4@3.0", "CAB1@3@2.0", "CAB1@2@1.0", "CAB2@1@" }, found.Select(m => (string)m["draderexForeignId"]));
            // Without all versions there is one result per document.
            Assert.Equal(2, Found(vo.SearchDocuments(id, Serialize("DOCTYPE", "Drawing"), "CAB1;CAB2", "", false)).Count);
        }

        [Fact]
        public void RetrieveDocumentFileNumbersExistingNamesAndAddsTheIdForUniqueNames()
        {
            int id = Create();
            string foreignId = Store(id, "r.pdf", "CAB2");
            string target = Path.Combine(folder, "out");
            Directory.CreateDirectory(target);
            // The first retrieval keeps the stored name.
            Assert.Equal(Path.Combine(target, "r.pdf"), vo.RetrieveDocumentFile(id, foreignId, target, false)[3]);
            // r.pdf now exists, so "(1)" is added before the extension.
            Assert.Equal(Path.Combine(target, "r(1).pdf"), vo.RetrieveDocumentFile(id, foreignId, target, false)[3]);
            string unique = vo.RetrieveDocumentFile(id, foreignId, target, true)[3];
            // Unique names add the cabinet id and the document id.
            Assert.Equal(Path.Combine(target, "r_CAB2_1.pdf"), unique);
            Assert.Equal("content of r.pdf", File.ReadAllText(unique));
        }

        [Fact]
        public void WebClientLinkAndBackToTheForeignId()
        {
            int id = Create();
            string foreignId = Store(id, "w.txt", "CAB1");
            CheckIn("CAB1", 1, "new");
            // The store's guid attribute is part of the web client URLs.
            string guid = (string)XElement.Load(Path.Combine(folder, "Platform", "store.xml")).Attribute("guid");

            // Mode 0 with an empty link state points to id 2, where the check-in moved the stored
            // version, with p=V.
            string viewFile = vo.GetDocumentWebClientUri(id, foreignId, "", 0)[3];
            Assert.Equal("file://" + folder + "/WebClient/" + guid + "/Integration?fc=CAB1&did=2&p=V", viewFile);
            // Link state C with mode 1 points to the current id 1, with p=RLV.
            string viewDocument = vo.GetDocumentWebClientUri(id, foreignId, "C", 1)[3];
            Assert.EndsWith("Integration?fc=CAB1&did=1&p=RLV", viewDocument);

            // URLs map back: did=2 gives the old version and did=1 the current one.
            Assert.Equal("CAB1@2@1.0", vo.GetForeignIdFromUrl(id, viewFile)[3]);
            Assert.Equal("CAB1@1@2.0", vo.GetForeignIdFromUrl(id, viewDocument)[3]);
            // A URL without did fails, and so does an empty one.
            Assert.Equal("0", vo.GetForeignIdFromUrl(id, "http://h/DocuWare/WebClient/1/Integration?fc=CAB1&p=V")[0]);
            Assert.Equal("0", vo.GetForeignIdFromUrl(id, "")[0]);
        }

        [Fact]
        public void SetDocumentMetadataUpdatesFieldsAndMovesToAnotherCabinet()
        {
            int id = Create();
            string foreignId = Store(id, "m.txt", "CAB1", "DOCTYPE", "Letter", "COMPANY", "Old");
            // Starts from the full metadata, which includes the cabinet fields.
            var metadata = Dict(vo.GetDocumentMetadata(id, foreignId, ""));
            metadata["COMPANY"] = "New  ";
            // The trailing spaces are trimmed and the foreign id stays the same.
            var updated = Dict(vo.SetDocumentMetadata(id, foreignId, SimpleSerializer.Serialize(metadata)));
            Assert.Equal("New", updated["COMPANY"]);
            Assert.Equal("CAB1@1@1.0", updated["draderexForeignId"]);

            // Metadata without draderexFileCabinetId fails.
            string[] noCabinet = vo.SetDocumentMetadata(id, foreignId, Serialize("COMPANY", "x"));
            Assert.Equal("0", noCabinet[0]);

            // A different cabinet id moves the document to CAB2 as document 1; fields not given
            // keep their values and DOCNO is set.
            var moved = Dict(vo.SetDocumentMetadata(id, foreignId, Serialize("draderexFileCabinetId", "CAB2", "DOCNO", "7")));
            Assert.Equal("CAB2@1@", moved["draderexForeignId"]);
            Assert.Equal("New", moved["COMPANY"]);
            Assert.Equal("7", moved["DOCNO"]);
            // The old foreign id no longer exists.
            Assert.Equal("0", vo.GetDocumentMetadata(id, foreignId, "")[0]);
            // The file moved along with the document.
            Assert.Equal("content of m.txt", File.ReadAllText(vo.RetrieveDocumentFile(id, "CAB2@1@", folder, true)[3]));
        }
    }
}
