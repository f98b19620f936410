/*
 * Exercises ConnectorVO against a vault folder that the constructor seeds and publishes through
 * the MFILES_VAULTS environment variable, which is process-wide state; test parallelization is
 * disabled for the assembly. Calls return string arrays with the status at index 0, the failure
 * text at 1, details at 2 and the serialized payload at 3. Create opens a connector on the vault
 * with an approval definition and returns its integer id. Store writes a file and adds it through
 * a metadata card, which AnswerCard clicks from a background thread started just before the store
 * call. Searches take Filter's arrays of field, operator and value, and Found reduces each hit to
 * "id-version".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using draderex.DMS.MFiles;
using Xunit;
using SimpleSerializer = draderex.DMS.ProFx.SimpleSerializer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draderex.DMS.MFiles.Tests
{
    /// <summary>The jobs of ConnectorVO as the DRADEREX host calls them, against a fresh vault of the M-Files stand-in.</summary>
    public class ConnectorVOTests : IDisposable
    {
        /// <summary>
        /// Names both the vault folder under the test folder and the seed folder in the build
        /// output.
        /// </summary>
        private const string VaultGuid = "{C1F6B1E2-2C4B-4D5E-9A7B-3E0F5D6C7A81}";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mfiles-" + Guid.NewGuid().ToString("N"));
        private readonly ConnectorVO vo = new ConnectorVO();

        public ConnectorVOTests()
        {
            // the demo vault's seed (users, classes, properties, value lists) in a vault folder of its own
            Directory.CreateDirectory(Path.Combine(folder, "vaults", VaultGuid));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MFilesVaults", VaultGuid, "vault.xml"), Path.Combine(folder, "vaults", VaultGuid, "vault.xml"));
            // Set before any Create, so each connector opened in the test looks for vaults under
            // this folder.
            Environment.SetEnvironmentVariable("MFILES_VAULTS", Path.Combine(folder, "vaults"));
        }

        public void Dispose()
        {
            // Cleared first so no later code in the process looks into the folder that is about to
            // be deleted.
            Environment.SetEnvironmentVariable("MFILES_VAULTS", null);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Empty user and password are accepted here; the approval text pairs a property id with
        /// the value that marks a version as approved, which the link state "A" relies on.
        /// </summary>
        private int Create(string user = "", string password = "", string approval = "1020=Freigegeben")
        {
            string[] result = vo.Create(VaultGuid, user, password, "0", approval);
            Assert.Equal("1", result[0]);
            return int.Parse(result[3]);
        }

        private static Dictionary<string, object> Dict(string[] result)
        {
            Assert.True(result[0] == "1", result[2]);
            return (Dictionary<string, object>)SimpleSerializer.Deserialize(result[3]);
        }

        private static string Md(params string[] pairs)
        {
            var dict = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                dict[pairs[i]] = pairs[i + 1];
            return SimpleSerializer.Serialize(dict);
        }

        /// <summary>
        /// Each condition is one array of field, operator and value, such as { "1021", "2", "5" },
        /// serialized as an array of object arrays.
        /// </summary>
        private static string Filter(params string[][] conditions)
        {
            return SimpleSerializer.Serialize(conditions.Select(c => (object)c.Cast<object>().ToArray()).ToArray());
        }

        /// <summary>
        /// Each hit becomes mfiles.id and mfiles.version joined by "-", so object 3 in version 2
        /// reads "3-2".
        /// </summary>
        private List<string> Found(int id, bool allVersions, params string[][] conditions)
        {
            string[] result = vo.SearchDocuments(id, Filter(conditions), allVersions);
            Assert.True(result[0] == "1", result[2]);
            return ((List<object>)SimpleSerializer.Deserialize(result[3])).Cast<Dictionary<string, object>>()
                .Select(m => m["mfiles.id"] + "-" + m["mfiles.version"]).ToList();
        }

        /// <summary>Answers the stand-in's metadata card from another thread.</summary>
        private static void AnswerCard(bool ok)
        {
            new Thread(() =>
            {
                for (int i = 0; i < 200; i++)
                {
                    Thread.Sleep(100);
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.StartsWith("Hinzufügen von Dokument") && f.Visible);
                    if (form != null)
                    {
                        form.Invoke((Action)(() => ((Button)(ok ? form.AcceptButton : form.CancelButton)).PerformClick()));
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        private string Store(int id, string name, string content, string metadata)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            // Started before the store call so the card can be answered while that call waits on
            // it.
            AnswerCard(true);
            string[] result = vo.StoreDocumentIntegratedClient(id, path, metadata, "");
            Assert.True(result[0] == "1", result[2]);
            return result[3];
        }

        [Fact]
        public void OpenListsTheVaultClassesAndTheClient()
        {
            int id = Create("demo", "demo");
            Assert.Equal(new Dictionary<string, object> { { "0", "Dokument" }, { "1", "Rechnung" }, { "2", "Vertrag" } }, Dict(vo.GetDocumentTypes(id)));
            Assert.Equal("1", vo.IntegratedClientInstalled(id)[3]);
        }

        [Fact]
        public void MetadataCardStoresTheFileWithItsPropertiesOrIsCancelled()
        {
            int id = Create();
            string fid = Store(id, "angebot.txt", "offer", Md("1020", "Entwurf", "1021", "4711"));
            // The full id ends in object id and version; "0-1" without the version is resolved
            // later through a link state.
            Assert.Equal("0-1-1", fid);
            var metadata = Dict(vo.GetDocumentMetadata(id, fid, ""));
            Assert.Equal(new object[] { "angebot", "Entwurf", "4711", "1", "angebot.txt" },
                new[] { metadata["0"], metadata["1020"], metadata["1021"], metadata["mfiles.files.count"], metadata["mfiles.files[1].name"] });

            string path = Path.Combine(folder, "cancelled.txt");
            File.WriteAllText(path, "no");
            AnswerCard(false);
            string[] cancelled = vo.StoreDocumentIntegratedClient(id, path, Md(), "");
            // Cancelling the card is no failure: the status stays "1" and the payload is null.
            Assert.Equal(new[] { "1", null }, new[] { cancelled[0], cancelled[3] });
        }

        [Fact]
        public void UpdateMakesNewVersionsThatTheLinkStatesPick()
        {
            int id = Create();
            string fid = Store(id, "a.txt", "a", Md("1020", "Entwurf", "1021", "1"));
            var approved = Dict(vo.SetDocumentMetadata(id, fid, Md("1020", "Freigegeben")));
            // Changing one property makes version 2, keeping 1021 and the name "0" from version 1.
            Assert.Equal(new object[] { "2", "Freigegeben", "1", "a" }, new[] { approved["mfiles.version"], approved["1020"], approved["1021"], approved["0"] });
            Dict(vo.SetDocumentMetadata(id, "0-1", Md("1020", "Entwurf", "1021", "2")));

            // The full id "0-1-1" still reads version 1's values after later versions exist.
            Assert.Equal("Entwurf", Dict(vo.GetDocumentMetadata(id, "0-1-1", ""))["1020"]);
            Assert.Equal("3", Dict(vo.GetDocumentMetadata(id, "0-1", "C"))["mfiles.version"]);
            // "C" gives the latest version 3, while "A" gives version 2, the one whose 1020 holds
            // the approval value.
            Assert.Equal("2", Dict(vo.GetDocumentMetadata(id, "0-1", "A"))["mfiles.version"]);
            // without an approval definition "approved" is the latest version
            Assert.Equal("3", Dict(vo.GetDocumentMetadata(Create(approval: ""), "0-1", "A"))["mfiles.version"]);
            // no approved version at all
            Assert.Equal("0", vo.GetDocumentMetadata(Create(approval: "1020=Gesperrt"), "0-1", "A")[0]);
        }

        [Fact]
        public void SearchFindsByFullTextPropertiesAndWildcardsAndSorts()
        {
            int id = Create();
            Store(id, "angebot.txt", "offer for Meyer", Md("1020", "Entwurf", "1021", "20"));
            Store(id, "rechnung.txt", "invoice", Md("1020", "Freigegeben", "1021", "30"));
            Store(id, "notiz.txt", "note", Md("1020", "Entwurf"));
            vo.SetDocumentMetadata(id, "0-3", Md("1021", "10"));

            // "*" finds "angebot" by a part of its name but not by the word "Meyer", which is only
            // in the file content.
            Assert.Equal(new[] { "1-1" }, Found(id, false, new[] { "*", "1", "angeb" }));
            Assert.Empty(Found(id, false, new[] { "*", "1", "Meyer" }));
            // "**" also searches file content.
            Assert.Equal(new[] { "1-1" }, Found(id, false, new[] { "**", "1", "Meyer" }));
            // "freigegeben" matches the stored "Freigegeben", so this comparison ignores case.
            Assert.Equal(new[] { "2-1" }, Found(id, false, new[] { "1020", "1", "freigegeben" }));
            // Notiz has no "e" in its name; the hits come in order of 1021, 20 before 30.
            Assert.Equal(new[] { "1-1", "2-1" }, Found(id, false, new[] { "0", "1", "?*e*" }, new[] { "orderby", "1", "1021" }));
            Assert.Equal(new[] { "1-1", "3-2" }, Found(id, false, new[] { "0", "6", "*g" }));
            Assert.Equal(new[] { "2-1", "1-1", "3-2" }, Found(id, false, new[] { "1021", "2", "5" }, new[] { "orderby", "1", "1021 DESC" }));
            Assert.Equal(new[] { "3-2", "1-1", "2-1" }, Found(id, false, new[] { "orderby", "1", "1021 asc" }));
            // With allVersions, both versions of notiz are listed.
            Assert.Equal(new[] { "3-1", "3-2" }, Found(id, true, new[] { "0", "1", "notiz" }));
        }

        [Fact]
        public void RetrieveCopiesTheFileIntoThePath()
        {
            int id = Create();
            string fid = Store(id, "brief.txt", "letter", Md());
            string outFolder = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;

            string[] plain = vo.RetrieveDocumentFile(id, fid, "", outFolder, false);
            Assert.Equal(Path.Combine(outFolder, "brief.txt"), plain[3]);
            string[] unique = vo.RetrieveDocumentFile(id, "0-1", "C", outFolder, true);
            string guid = Dict(vo.GetDocumentMetadata(id, fid, ""))["mfiles.files[1].guid"].ToString();
            // Here the unique name uses the file GUID exactly as reported, without any trimming.
            Assert.Equal(Path.Combine(outFolder, "brief_" + guid + ".txt"), unique[3]);
            Assert.Equal("letter", File.ReadAllText(unique[3]));
        }

        [Fact]
        public void DestroyForgetsTheConnector()
        {
            int id = Create();
            Assert.Equal(new[] { "1", "", "" }, vo.Destroy(id));
            Assert.Equal("Unknown connector identifier '" + id + "'", vo.GetDocumentTypes(id)[1]);
            // A second Destroy on the same id fails.
            Assert.Equal("0", vo.Destroy(id)[0]);
        }

        [Fact]
        public void FailuresComeBackAsStatusZero()
        {
            Assert.Contains("Authentication failed", vo.GetDocumentTypes(Create("demo", "wrong"))[1]);
            // An unknown vault still gives Create a connector id; the connection error surfaces on
            // the first call.
            Assert.Equal("Keine Verbindung zu Vault {00000000-0000-0000-0000-000000000001}",
                vo.GetDocumentTypes(int.Parse(vo.Create("{00000000-0000-0000-0000-000000000001}", "", "", "0", "")[3]))[1]);
            int id = Create();
            Assert.Equal("0", vo.GetDocumentMetadata(id, "0-7-1", "")[0]);
            Assert.Contains("linkState", vo.GetDocumentMetadata(id, "0-7", "X")[1]);
            // An orderby naming "Name" instead of a property id fails the whole search.
            Assert.Equal("0", vo.SearchDocuments(id, Filter(new[] { "orderby", "1", "Name" }), false)[0]);
            Assert.Equal("0", vo.SearchDocuments(id, Filter(new[] { "", "1", "x" }), false)[0]);
            Assert.Equal("0", vo.SetDocumentMetadata(id, "0-7", Md("1020", "Entwurf"))[0]);
        }

        [Fact]
        public void TextIsConvertedByThePropertyType()
        {
            int id = Create();
            string fid = Store(id, "t.txt", "t", Md(
                "1020", "Unbekannt",      // lookup without a matching item: left out
                "1024", "REK",            // external value list: matched on the display id
                "1022", "12.5",
                "1025", "20240305143000",
                "1026", ".t.",
                "mfiles.id", "99"));      // not a property id: ignored
            var metadata = Dict(vo.GetDocumentMetadata(id, fid, ""));
            Assert.False(metadata.ContainsKey("1020"));
            // The 14-digit timestamp comes back as its first eight digits, ".t." as "Yes", and
            // mfiles.id reports the object's own id rather than the 99 passed in.
            Assert.Equal(new object[] { "Reklamation", "12.5", "20240305", "Yes", "1" },
                new[] { metadata["1024"], metadata["1022"], metadata["1025"], metadata["1026"], metadata["mfiles.id"] });

            metadata = Dict(vo.SetDocumentMetadata(id, fid, Md("1024", "Reklamation", "1026", "nein", "1021", "7.9", "1025", "20240306")));
            // "nein" becomes "No", and "7.9" on an integer property becomes "7", with the fraction
            // cut off.
            Assert.Equal(new object[] { "Reklamation", "No", "7", "20240306" }, new[] { metadata["1024"], metadata["1026"], metadata["1021"], metadata["1025"] });
            // a value that does not convert makes the search return nothing
            Assert.Empty(Found(id, false, new[] { "1021", "1", "abc" }));
            Assert.Equal(new[] { "1-2" }, Found(id, false, new[] { "1024", "1", "Reklamation" }));
        }
    }
}
