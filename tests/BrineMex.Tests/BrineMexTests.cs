/*
 * Exercises the export tool end to end by running Parameter, Export, Configuration and ConfigForm
 * against a SQL server started once for the whole class from copied demo database files. Each test
 * runs in its own temporary folder, which holds config.xml and the Contacts folder that
 * OUTLOOK_STORE_DIR points at. Run builds the command line, calls Prepare, Start and Stop, and
 * requires ExportFinished to fire. Contacts, Prop and Contact then read the written contacts back
 * as XML files of Property elements, and the assertions check both those files and the export
 * protocol.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Program.Tests;
using Xunit;

// The Outlook stand-in's store folder is an environment variable of the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrineMex.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in from bin/ on a free 127.0.0.1 port with a copy of 002's demo database (Windows
    /// login through NTLM_USER_FILE), and stops it after the tests.
    /// </summary>
    public class DemoServer : IDisposable
    {
        /// <summary>
        /// Root is where SqlServerStandIn finds its files: 002_BrineMex/sqlserver holds the demo
        /// database and bin holds BrineMex.exe for RunProgram.
        /// </summary>
        public readonly string Root = SqlServerStandIn.Root;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "brinemex-" + Guid.NewGuid().ToString("N"));
        public readonly string Server;
        private readonly SqlServerStandIn _server;

        public DemoServer()
        {
            // The server is given copies of the database files, so the files under Root stay
            // unchanged and Dispose can delete the copies along with Folder.
            string data = Path.Combine(Folder, "sqlserver");
            Directory.CreateDirectory(data);
            foreach (string file in Directory.GetFiles(Path.Combine(Root, "002_BrineMex", "sqlserver")))
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            string users = Path.Combine(Folder, "ntlm.txt");
            // The one line grants the current user name a login in domain WORKGROUP. The variable
            // is set before the server is created.
            File.WriteAllText(users, "WORKGROUP:" + Environment.UserName + ":secret\n");
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
            _server = new SqlServerStandIn(data);
            Server = _server.Server;
        }

        public void Dispose()
        {
            // The server is stopped before Folder is deleted, so the folder goes only after
            // nothing is using its database copy.
            _server.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// xUnit creates one DemoServer for all tests of this class but a new BrineMexTests for each
    /// test, so every test gets a fresh, empty store and config file.
    /// </summary>
    public class BrineMexTests : IClassFixture<DemoServer>, IDisposable
    {
        private readonly DemoServer _server;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "brinemex-test-" + Guid.NewGuid().ToString("N"));
        private readonly string _configFile;

        public BrineMexTests(DemoServer server)
        {
            _server = server;
            Directory.CreateDirectory(Path.Combine(_folder, "store", "Contacts"));
            Environment.SetEnvironmentVariable("OUTLOOK_STORE_DIR", Path.Combine(_folder, "store"));
            _configFile = Path.Combine(_folder, "config.xml");
            // The config targets the folder Contacts and sets the phone prefix "+49 ", the
            // Draderex application DEMO with client 1, link creation on, and one replacement pair.
            File.WriteAllText(_configFile, "<Config><OutlookEntryId>Contacts</OutlookEntryId><PhonePrefix>+49 </PhonePrefix>"
                + "<DraderexApplication>DEMO</DraderexApplication><DraderexClient>1</DraderexClient><DraderexLink>True</DraderexLink>"
                + "<ReplacementChars><ReplacementChar><Old>_x002F_</Old><New>_x0020_</New></ReplacementChar></ReplacementChars></Config>");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private Export Run(string view, params string[] args)
        {
            // Extra arguments such as "-cleanup" or "-id:User1" are appended after the four fixed
            // ones.
            Parameter parameter = new Parameter(new[] { "-s:" + _server.Server, "-d:demo", "-view:" + view, "-configfile:" + _configFile }.Concat(args).ToArray());
            Export export = new Export(parameter, new Configuration(_configFile));
            bool finished = false;
            export.ExportFinished += () => finished = true;
            // Stop runs even when Prepare fails, and the assertion demands ExportFinished in both
            // cases, so a failed preparation must still end the export.
            if (export.Prepare())
                export.Start();
            export.Stop();
            Assert.True(finished);
            return export;
        }

        private XElement[] Contacts()
        {
            // The files are read fresh on each call, so counts reflect the latest run.
            return Directory.GetFiles(Path.Combine(_folder, "store", "Contacts"), "*.xml").Select(XElement.Load).ToArray();
        }

        private static string Prop(XElement contact, string name)
        {
            // A property that was not written yields null, which the tests use to check that a
            // field was left out.
            return contact.Elements("Property").Where(p => (string)p.Attribute("Name") == name).Select(p => p.Value).FirstOrDefault();
        }

        private XElement Contact(string company)
        {
            // Single throws when the company appears zero times or more than once, so every lookup
            // also checks for duplicates.
            return Contacts().Single(c => Prop(c, "CompanyName") == company);
        }

        [Fact]
        public void ExportCopiesEveryRowOfTheViewIntoTheContactsFolderAndUpdatesOnTheNextRun()
        {
            Export export = Run("BrineMex_Kunden");
            Assert.False(export.InErrorState);
            Assert.Equal(3, Contacts().Length);
            XElement demo = Contact("Demo GmbH");
            Assert.Equal("draderexExported:6f9619ff-8b86-d011-b42d-00c04fc964ff", Prop(demo, "User4"));
            Assert.Equal("Anna", Prop(demo, "FirstName"));
            Assert.Equal("+49 0228 123-45", Prop(demo, "BusinessTelephoneNumber"));
            XElement link = demo.Element("Attachment");
            Assert.Equal("Demo GmbH.draderex", (string)link.Attribute("FileName"));
            // The .draderex attachment is base64 of UTF-16 text. Its address carries the record id
            // in a URL-encoded filter, where %20 is a space and %27 a quote.
            Assert.Contains("<address>KUNDEN.Kunden?filter=recordid%20in%20(%276f9619ff-8b86-d011-b42d-00c04fc964ff%27)</address>",
                System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(link.Value)));
            Assert.Equal("Rückruf dringend erbeten.\n\n", Prop(Contact("Muster KG"), "Body"));
            Assert.Null(Prop(Contact("Beispiel AG"), "BusinessTelephoneNumber"));
            // Beispiel AG's invalid phone number is dropped from the contact but noted in the
            // protocol.
            Assert.Contains("Ungültige Nummer (BusinessTelephoneNumber)", export.Protocol);

            // The second run must update in place: still three contacts, and Demo GmbH keeps a
            // single link attachment.
            Run("BrineMex_Kunden");
            Assert.Equal(3, Contacts().Length);
            Assert.Single(Contact("Demo GmbH").Elements("Attachment"));
        }

        [Fact]
        public void CleanupEmptiesTheFolderBeforeTheExport()
        {
            // This foreign contact is not part of the view, so only -cleanup can make it disappear
            // before the three view rows are written.
            File.WriteAllText(Path.Combine(_folder, "store", "Contacts", "0000.xml"), "<Item Class=\"ContactItem\"><Property Name=\"CompanyName\">Alt</Property></Item>");
            Run("BrineMex_Kunden", "-cleanup");
            Assert.Equal(new[] { "Beispiel AG", "Demo GmbH", "Muster KG" }, Contacts().Select(c => Prop(c, "CompanyName")).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void PhoneNumbersAreValidatedPrefixedAndReplaced()
        {
            Export export = Run("BrineMex_Telefon");
            // Valid numbers keep their parentheses and get the "+49 " prefix. Numbers with
            // letters, or with a slash followed by letters, are left out and listed in the
            // protocol after "Nummer:".
            Assert.Equal("+49 (228) 123-45", Prop(Contact("Klammer"), "BusinessTelephoneNumber"));
            Assert.Equal("+49 0228 123-45", Prop(Contact("Schraegstrich"), "BusinessTelephoneNumber"));
            Assert.Equal("+49 030 1234", Prop(Contact("Leerzeichen"), "BusinessTelephoneNumber"));
            Assert.Null(Prop(Contact("Buchstaben"), "BusinessTelephoneNumber"));
            Assert.Null(Prop(Contact("Schraegstrich-d"), "BusinessTelephoneNumber"));
            Assert.Contains("Nummer:\t0221 ABC 99", export.Protocol);
            Assert.Contains("Nummer:\t0228/dd", export.Protocol);

            // Turning validation off writes even the letter number, still with the prefix.
            Run("BrineMex_Telefon", "-noPhoneNumberValidation");
            Assert.Equal("+49 0221 ABC 99", Prop(Contact("Buchstaben"), "BusinessTelephoneNumber"));
        }

        [Theory]
        [InlineData("User1", "User1")]
        [InlineData("referredby", "ReferredBy")]
        [InlineData("Telefon", "User4")]
        public void TheIdFieldHoldsTheRecordIdAndFindsTheContactAgain(string id, string property)
        {
            Run("BrineMex_Kunden", "-id:" + id);
            Run("BrineMex_Kunden", "-id:" + id);
            Assert.Equal(3, Contacts().Length);
            Assert.Equal("draderexExported:c56a4180-65aa-42ec-a945-5fd21dec0538", Prop(Contact("Muster KG"), property));
        }

        [Fact]
        public void AViewWithoutARequiredColumnWritesNoContact()
        {
            Export export = Run("BrineMex_Ohne_Firma");
            Assert.True(export.InErrorState);
            // A view lacking a required column puts the export in error, names the missing field
            // and writes nothing.
            Assert.Contains("Folgende Pflichtfelder fehlen in der View BrineMex_Ohne_Firma: CompanyName", export.Protocol);
            Assert.Empty(Contacts());
        }

        [Fact]
        public void AFailedPreparationEndsTheExport()
        {
            Export export = Run("Gibt_Es_Nicht");
            Assert.True(export.InErrorState);
            Assert.Contains("Die SQL-View 'Gibt_Es_Nicht'ist unter der Datenbank 'demo' nicht installiert.", export.Protocol);

            // An empty config has no Outlook target folder, so preparation fails with its own
            // message.
            File.WriteAllText(_configFile, "<Config />");
            export = Run("BrineMex_Kunden", "-batch");
            Assert.True(export.InErrorState);
            Assert.Contains("kein Outlook-Ziel-Ordner ausgewählt", export.Protocol);
        }

        private int RunProgram(params string[] args)
        {
            // The child process inherits this process's environment, including OUTLOOK_STORE_DIR,
            // so its contacts land in the folder Contacts() reads. The test fails if the process
            // runs past 60 seconds.
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(_server.Root, "bin", "BrineMex.exe") + "\" " + string.Join(" ", args)) { UseShellExecute = false }))
            {
                Assert.True(program.WaitForExit(60000));
                return program.ExitCode;
            }
        }

        [Fact]
        public void BatchModeReturnsItsExitCode()
        {
            // Batch mode exits with 0 after a successful export and with 1 when the view does not
            // exist.
            Assert.Equal(0, RunProgram("-batch", "-s:" + _server.Server, "-d:demo", "-view:BrineMex_Kunden", "-configfile:" + _configFile));
            Assert.Equal(3, Contacts().Length);
            Assert.Equal(1, RunProgram("-batch", "-s:" + _server.Server, "-d:demo", "-view:Gibt_Es_Nicht", "-configfile:" + _configFile));
        }

        [Fact]
        public void TheSettingsDialogSavesTheConfigurationWithTheDefaultReplacements()
        {
            string configFile = Path.Combine(_folder, "neu.xml");
            using (ConfigForm form = new ConfigForm(configFile))
            {
                form.Show();
                // The form is disposed before the file is read back, and saving a new file must
                // produce the listed default replacements, with DraderexLink off.
                form.Controls.OfType<Button>().Single(b => b.Text == "Speichern").PerformClick();
            }
            Configuration saved = new Configuration(configFile);
            Assert.Equal(new object[] { "/", " ", "-", " " }, saved.PhoneReplacementChars.ToArray());
            Assert.False(saved.DraderexLink);
        }

        [Fact]
        public void SavedSettingsKeepTheirUmlauts()
        {
            Configuration config = new Configuration(_configFile);
            // Umlauts must survive SaveConfig and a fresh load, so the file's encoding has to keep
            // non-ASCII characters.
            config.DraderexApplication = "Büro Köln";
            config.SaveConfig();
            Assert.Equal("Büro Köln", new Configuration(_configFile).DraderexApplication);
        }

        [Fact]
        public void OnlyConfigModeOrServerDatabaseAndViewAreValidArguments()
        {
            Assert.True(new Parameter(new[] { "-config" }).ValidParams);
            // Option names may be in upper case or long form. Server and database without a view
            // are invalid, "-repeat:0700" gives seven hours, and "-repeat:7" gives TimeSpan.Zero.
            Assert.True(new Parameter(new[] { "-S:srv", "-database:db", "-v:view" }).ValidParams);
            Assert.False(new Parameter(new[] { "-s:srv", "-d:db" }).ValidParams);
            Assert.Equal(new TimeSpan(7, 0, 0), new Parameter(new[] { "-repeat:0700" }).RepeatTimeSpan);
            Assert.Equal(TimeSpan.Zero, new Parameter(new[] { "-repeat:7" }).RepeatTimeSpan);
        }
    }
}
