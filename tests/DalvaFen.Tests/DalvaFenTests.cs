/*
 * Integration tests of a version detection program that reads a machine's installed client and a
 * backend folder with its database. DemoSystem is shared through IClassFixture. It builds a
 * temporary backend folder, an installer database file and an NTLM user file named by environment
 * variables, and a SQL server process serving the demo database. Run launches DalvaFen.exe under
 * mono and returns its exit code. Before each test, DalvaFenTests resets private static options of
 * DalvaFenMain by reflection. A test then either runs the program in batch mode and reads the
 * saved .amsver XML, or calls the detection, save, load and form classes in process. Parallel runs
 * are switched off because the environment variables and static options are process-wide.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using DalvaFen;
using DalvaFen.Detectors;
using syneNor.CmdLineParser;
using Program.Tests;
using Xunit;

// The installer database, the backend path and the mail outbox are process-wide settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalvaFen.Tests
{
    /// <summary>
    /// Lays out a backend folder (mandant.ini with the clients' databases, bin with backend.dll, a plug-in that
    /// needs client 5.2, ERR, PRO and installedUpdates), declares the client product to the msi stand-in
    /// (MSI_DATABASE) and starts the SQL Server stand-in from bin/ with 037's demo database (Windows login
    /// through NTLM_USER_FILE); stops it after the tests.
    /// </summary>
    public class DemoSystem : IDisposable
    {
        /// <summary>
        /// Matches the section header written to msi.ini and the ProductCode given to each
        /// component in the msi test, so the components there are looked up under this product.
        /// </summary>
        public const string ProductCode = "{6B3F1D6C-0A51-4E1B-9B6E-2D0E0C5A7B11}";
        public readonly string Root = SqlServerStandIn.Root;
        /// <summary>
        /// A fresh folder per fixture holds everything the constructor writes; Dispose deletes it.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dalvafen-" + Guid.NewGuid().ToString("N"));
        public readonly string BackendBin;
        private readonly SqlServerStandIn _server;

        public DemoSystem()
        {
            // The database script is copied into a private data folder, the server is started on
            // it, and the port it reports is written into mandant.ini below.
            string data = Path.Combine(Folder, "sqlserver");
            Directory.CreateDirectory(data);
            File.Copy(Path.Combine(Root, "037_DalvaFen", "sqlserver", "demo.db.sql"), Path.Combine(data, "demo.db.sql"));
            _server = new SqlServerStandIn(data);
            int port = _server.Port;

            BackendBin = Path.Combine(Folder, "system", "bin");
            foreach (string dir in new[] { "bin", "ERR", "PRO", "installedUpdates" })
                Directory.CreateDirectory(Path.Combine(Folder, "system", dir));
            // Section 00 names the alias DEMO; clients 01 and 02 point to the databases demo and
            // filiale on the server's port. No section exists for client 3, which the backend
            // display-state test uses for its error case.
            File.WriteAllText(Path.Combine(Folder, "system", "mandant.ini"), "[00]\r\nAlias=DEMO\r\n\r\n[01:DAT]\r\nLocation=SERVER=127.0.0.1," + port + ";DATABASE=demo\r\n\r\n[02:DAT]\r\nLocation=SERVER=127.0.0.1," + port + ";DATABASE=filiale\r\n");
            // The same assembly is copied under both spellings, so a lookup finds it on a
            // case-sensitive file system whichever casing is used.
            File.Copy(Path.Combine(Root, "bin", "DalreRel.Tools.Network.dll"), Path.Combine(BackendBin, "backend.dll"));
            File.Copy(Path.Combine(Root, "bin", "DalreRel.Tools.Network.dll"), Path.Combine(BackendBin, "Backend.dll"));
            File.WriteAllText(Path.Combine(BackendBin, "x.amsplugin"), "<plugin><minclientversion>5.2</minclientversion></plugin>");
            File.WriteAllText(Path.Combine(BackendBin, "menu.amsnetinfo"), "<dalreRelInfo productName=\"draderex.Menu\" source=\"Setup\" productVersion=\"5.2.1.0\" />");
            // The single error log; its text comes back as the Tag of the only error row.
            File.WriteAllText(Path.Combine(Folder, "system", "ERR", "E_20261201_DEMO.log"), "Konto 4711 gesperrt");
            // The first protocol lists both install steps and the second only the first step. The
            // batch test expects only the first as a full update.
            File.WriteAllText(Path.Combine(Folder, "system", "PRO", "Update20261210120000.log"), "Installing sqlcbpre\r\nInstalling sqlcbpst\r\n");
            File.WriteAllText(Path.Combine(Folder, "system", "PRO", "Update20261211120000.log"), "Installing sqlcbpre\r\n");
            // the update released on 1 November is installed before the one released on 15 October
            File.WriteAllText(Path.Combine(Folder, "system", "installedUpdates", "Update_20261101.txt"), "");
            // The later-named update file is given a creation time two days back, so installation
            // order differs from the order of the names. The backend test expects display state 2
            // for installed updates with this layout.
            File.SetCreationTime(Path.Combine(Folder, "system", "installedUpdates", "Update_20261101.txt"), DateTime.Now.AddDays(-2));
            File.WriteAllText(Path.Combine(Folder, "system", "installedUpdates", "Update_20261015.txt"), "");

            string msi = Path.Combine(Folder, "msi.ini");
            File.WriteAllText(msi, "[" + ProductCode + "]\nProductName=draderex Client\nVersionString=5.2.0.0\nAssignmentType=1\n"
                + "Feature.draderex.VersionDetector=3\n{91C46813-D0DB-4EC5-98C4-420E8A858063}=" + Path.Combine(Root, "bin", "DalvaFen.exe") + "\n"
                + "{9BB052D0-BE79-D79C-D47D-05771CBDD1AE}=" + Path.Combine(Root, "bin", "DalvaFen.exe") + "\n"
                + "{0343DA92-AADB-4965-9E3F-3A28D5ECAC73}=" + Path.Combine(Folder, "missing.config") + "\n");
            Environment.SetEnvironmentVariable("MSI_DATABASE", msi);
            // A single entry for the current user, so the SQL server accepts the Windows login of
            // whoever runs the tests.
            string users = Path.Combine(Folder, "ntlm.txt");
            File.WriteAllText(users, "WORKGROUP:" + Environment.UserName + ":secret\n");
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
            // MONO_IOMAP=all makes Mono resolve paths case-insensitively and accept backslashes.
            // The process started by Run inherits this and the other variables set above.
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
        }

        /// <summary>
        /// Runs DalvaFen.exe from bin/ with the given command line, as its users start it.
        /// </summary>
        public int Run(string arguments)
        {
            // The executable path is quoted because Root may contain spaces. The wait is bounded
            // at 120 seconds, after which the test fails instead of hanging.
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Root, "bin", "DalvaFen.exe") + "\" " + arguments) { UseShellExecute = false }))
            {
                Assert.True(program.WaitForExit(120000), "DalvaFen did not end");
                return program.ExitCode;
            }
        }

        public void Dispose()
        {
            // The server is stopped first, because its data folder lies inside Folder and is
            // removed next.
            _server.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class DalvaFenTests : IClassFixture<DemoSystem>, IDisposable
    {
        /// <summary>
        /// Namespace of every element in the saved detection XML.
        /// </summary>
        private static readonly XNamespace Ns = "urn:schemas-aldator:dalvafen";
        private readonly DemoSystem _system;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dalvafen-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit builds a new instance for every test, so these options are reset each time. Tests
        /// that change _draderexBackendMandant or _legacyDetection therefore do not affect later
        /// ones.
        /// </summary>
        public DalvaFenTests(DemoSystem system)
        {
            _system = system;
            Directory.CreateDirectory(_folder);
            SetOption("_draderexBackendPathOverride", system.BackendBin);
            SetOption("_draderexBackendMandant", null);
            SetOption("_legacyDetection", false);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The options Main sets from the command line.
        /// </summary>
        private static void SetOption(string field, object value)
        {
            // Sets the private static field by name; a renamed field makes GetField return null,
            // and the call then throws.
            typeof(DalvaFenMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        private static string Value(ListViewItem[] items, string name)
        {
            // Returns the second column of the first row whose text equals name, or null when no
            // row matches.
            return items.Where(i => i.Text == name).Select(i => i.SubItems[1].Text).FirstOrDefault();
        }

        [Fact]
        public void Batch_SavesTheDetectionWithTheBackendAndItsDatabase()
        {
            string file = Path.Combine(_folder, "d.amsver");

            // Exit code 0 means the batch run saved the file; the paths are quoted here, unlike
            // the next test.
            Assert.Equal(0, _system.Run("batch -path:\"" + _system.BackendBin + "\" -file:\"" + file + "\""));

            XElement backend = XDocument.Load(file).Root.Element(Ns + "DRADEREXBackend");
            Assert.Equal("Installed", (string)backend.Element(Ns + "DetectionState"));
            Assert.Equal("demo", (string)backend.Element(Ns + "DatabaseName"));
            Assert.Equal("5.2.0.0", (string)backend.Element(Ns + "RequiredClientVersion"));
            Assert.Equal("draderex.Menu", (string)backend.Descendants(Ns + "galreTro").Single().Element(Ns + "Name"));
            // configuration without the layout rows, the chart settings and SYSD950's 'P' parameters
            Assert.Equal(new[] { "FORM_DEFAULT_WIDTH", "INTERNAL_PATH", "MANDANT_IN_TITELLEISTE", "KONTENRAHMEN" },
                backend.Descendants(Ns + "cfgParamName").Select(e => (string)e));
            Assert.Equal("DEMO", (string)backend.Descendants(Ns + "ixriRa").First().Element(Ns + "cfgUser"));
            // protocols of the last 30 days with their entries, one error log, full updates only
            Assert.Equal(new[] { "Tagesabschluss", "Buchungsexport" }, backend.Descendants(Ns + "proBezeich").Select(e => (string)e));
            Assert.Equal(2, backend.Descendants(Ns + "valsaRex").Count());
            Assert.Equal("DEMO", (string)backend.Descendants(Ns + "errUser").Single());
            Assert.Equal("Update20261210120000.log", (string)backend.Descendants(Ns + "proFile").Single());
        }

        [Fact]
        public void Batch_CompressedForAnotherClient_IsGzipAndReadsThatClientsDatabase()
        {
            string file = Path.Combine(_folder, "d.amsver");

            // Unquoted paths with -compress and client 2. The file starts with the gzip magic
            // bytes 1f 8b, and its backend reads the filiale database, which holds no
            // configuration rows.
            Assert.Equal(0, _system.Run("batch -path:" + _system.BackendBin + " -file:" + file + " -compress -mand:2"));

            byte[] data = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 0x1f, 0x8b }, data.Take(2).ToArray());
            DetectionInfo loaded = MainForm.LoadFromFile(file);
            Assert.Equal("filiale", loaded.DRADEREXBackend.DatabaseName);
            Assert.Empty(loaded.DRADEREXBackend.configParams);
        }

        [Fact]
        public void Batch_WithANonNumericClient_ShowsTheErrorAndOpensNoWindow()
        {
            string file = Path.Combine(_folder, "d.amsver");
            string shown = null;
            // Closes the first window that waits for the user, on the thread that runs Main.
            EventHandler close = (sender, e) =>
            {
                // Takes the most recently opened form other than the progress form, records its
                // title once, and closes it so Main can return.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => !(f is ProgressForm));
                if (shown == null && form != null)
                {
                    shown = form.Text;
                    form.Close();
                }
            };
            Application.Idle += close;
            try
            {
                // Main runs in this process on the test thread; the client value "eins" is not a
                // number.
                typeof(DalvaFenMain).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "batch", "-path:" + _system.BackendBin, "-file:" + file, "-mand:eins" } });
            }
            finally
            {
                // Removed in finally so the handler never fires during later tests.
                Application.Idle -= close;
            }

            Assert.Equal("Error", shown);
            // No detection file may be written after the error.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void Load_PlainAndCompressed_GiveTheSavedDetectionWithMatchingHashes()
        {
            // The plain file uses the detection's own file name and the compressed one a fixed
            // name; both must load back to the same content.
            DetectionInfo detection = new DetectionInfo();
            detection.DetectComponents();
            string plain = Path.Combine(_folder, detection.GetFilename());
            string compressed = Path.Combine(_folder, "c.amsver");
            MainForm.Save(detection, plain, MainForm.amsverFileType.amsver);
            MainForm.Save(detection, compressed, MainForm.amsverFileType.amsverCompressed);

            Assert.StartsWith("<?xml", File.ReadAllText(plain));
            foreach (string file in new[] { plain, compressed })
            {
                DetectionInfo loaded = MainForm.LoadFromFile(file);
                Assert.Equal(detection.HashCode, loaded.HashCode);
                // The Detection source row shows the path the detection was loaded from, which
                // differs for the two files.
                Assert.Equal(file, Value(loaded.ToListViewItems(), "Detection source"));
                Assert.Equal(DisplayState.Ok, loaded.GetDisplayState());
                Assert.Equal(detection.detectorsToRun.Length, loaded.detectorsToRun.Length);
                foreach (DetectInformationBase detector in loaded.detectorsToRun)
                    Assert.Equal(detector.HashCode, detector.GetHashCode());
                Assert.Equal(detection.DalvaFen.GetDisplayState(), loaded.DalvaFen.GetDisplayState());
                Assert.Null(Value(loaded.DalvaFen.ToListViewItems(), "Error"));
                Assert.Contains("System Information", loaded.ToTreeNodes().Select(n => n.Text));
            }
        }

        [Fact]
        public void Load_TamperedDetection_ShowsTheHashMismatch()
        {
            DetectionInfo detection = new DetectionInfo();
            detection.DetectComponents();
            string file = Path.Combine(_folder, "d.amsver");
            MainForm.Save(detection, file, MainForm.amsverFileType.amsver);
            // Changes SetupVersion in the XML without updating the stored hash. The saved XML must
            // contain exactly this element, or nothing changes and the assertion below fails.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<SetupVersion>5.2.0.0</SetupVersion>", "<SetupVersion>9.9.0.0</SetupVersion>"));

            DetectionInfo loaded = MainForm.LoadFromFile(file);

            Assert.StartsWith("Calculated hash code (", Value(loaded.DalvaFen.ToListViewItems(), "Error"));
        }

        [Fact]
        public void MainForm_ShowsTheDetectionOfThisMachine()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Application.DoEvents();
                // The tree sits in the first panel of the form's only split container.
                TreeView tree = form.Controls.OfType<SplitContainer>().Single().Panel1.Controls.OfType<TreeView>().Single();

                Assert.Equal(new[] { "System Information", "draderex.Backend", "draderex.Client", "draderex Client configuration files" }, tree.Nodes.Cast<TreeNode>().Take(4).Select(n => n.Text));
                Assert.Equal("Registry settings", tree.Nodes[tree.Nodes.Count - 1].Text);
                Assert.Contains("draderex.VersionDetector", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.StartsWith("draderex.VersionDetector (", form.Text);
            }
        }

        [Fact]
        public void SendAsEMail_HandsTheCompressedDetectionToTheMailProgram()
        {
            string outbox = Path.Combine(_folder, "mail");
            // The mail is written as an .eml file into this folder; the variable stays set for the
            // rest of the process.
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", outbox);
            using (MainForm form = new MainForm())
            {
                form.Show();
                Application.DoEvents();

                // Invokes the menu item's private click handler; the form is disposed before the
                // outbox is read.
                typeof(MainForm).GetMethod("sendAsEMailToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }

            string mail = File.ReadAllText(Directory.GetFiles(outbox, "*.eml").Single());
            Assert.Contains("To: ", mail);
            Assert.Contains("support@draderex-erp.com", mail);
            // The attachment name is built from today's date in yyyy-MM-dd form and the machine
            // name.
            Assert.Contains("filename=\"DRADEREXVersion-" + DateTime.Now.ToString("yyyy-MM-dd") + "-" + Environment.MachineName + ".amsver\"", mail);
        }

        [Fact]
        public void CommandLine_DefinesTheCommandsMainReads()
        {
            // The command definitions come from a resource embedded in the program's assembly.
            CmdLine cmdLine = CmdLine.Create(typeof(MainForm).Assembly.GetManifestResourceStream("DalvaFen.CommandLine.xml"));

            CmdLineArgs batch = cmdLine.Parse(new[] { "batch", "-path:C:\\draderex\\bin", "-file:a b.amsver", "-compress", "-mand:3" });
            Assert.Equal("batch", batch.Command);
            Assert.Equal("C:\\draderex\\bin", batch["path"]);
            Assert.Equal("a b.amsver", batch["file"]);
            Assert.True(batch.ContainsKey("compress"));
            Assert.Equal(3, Convert.ToInt32(batch["mand"]));
            Assert.False(cmdLine.Parse(new[] { "batch", "-path:p", "-file:f" }).ContainsKey("compress"));
            Assert.Equal("x.amsver", cmdLine.Parse(new[] { "load", "-file:x.amsver" })["file"]);
            Assert.Equal("\\\\srv\\draderex\\bin", cmdLine.Parse(new[] { "check", "-file:\\\\srv\\draderex\\bin" })["file"]);
            Assert.Equal("legacy", cmdLine.Parse(new[] { "legacy" }).Command);
            // "detect" is no defined command, so parsing throws.
            Assert.Throws<CmdLineParserException>(() => cmdLine.Parse(new[] { "detect" }));
        }

        [Fact]
        public void DetectComponents_LegacyModeAddsStaffPlanningAndOffice()
        {
            DetectionInfo normal = new DetectionInfo();
            normal.DetectComponents();
            SetOption("_legacyDetection", true);
            DetectionInfo legacy = new DetectionInfo();
            legacy.DetectComponents();

            // Except keeps the order of the legacy list, so the three added detectors are compared
            // in their detection order.
            string[] added = legacy.detectorsToRun.Select(d => d.GetType().Name).Except(normal.detectorsToRun.Select(d => d.GetType().Name)).ToArray();
            Assert.Equal(new[] { "DRADEREXStaffPlanning", "MicrosoftOfficeWebComponents", "MicrosoftOfficeCDO" }, added);
        }

        [Fact]
        public void Backend_DisplayStates_FollowTheFoldersAndTheDatabase()
        {
            DRADEREXBackend backend = new DRADEREXBackend();
            backend.Detect();

            Assert.Equal(DetectionState.Installed, backend.DetectionState);
            Assert.Equal(2, backend.GetDisplayStateInstalledUpdates());
            Assert.Equal(0, backend.GetDisplayStateDraderexConfig());
            // Each protocol row's text is cut before " (" to compare only its module and name.
            Assert.Equal(new[] { "ALL | Tagesabschluss", "FIBU | Buchungsexport" }, backend.ProtocolsToListViewItems().Select(i => i.Text.Substring(0, i.Text.IndexOf(" ("))));
            Assert.Equal("Konto 4711 gesperrt", backend.ErrorsToListViewItems().Single().Tag);

            // a client without a database section gives the error row instead of the configuration
            SetOption("_draderexBackendMandant", 3);
            DRADEREXBackend other = new DRADEREXBackend();
            other.Detect();
            // With no database, the configuration display state becomes 1 and configParams stays
            // null.
            Assert.Equal(1, other.GetDisplayStateDraderexConfig());
            Assert.Null(other.configParams);
        }

        [Fact]
        public void Language_WithACustomLcid_ShowsItsNumber()
        {
            // 0x1000 is the LCID that custom and unspecified locales report
            Assert.Equal("[0x1000]", DetectionInfo.languageIdToLanguageString(0x1000));
            // A known LCID gives its hex number followed by English and native names.
            Assert.Equal("[0x0407] - German (Germany) - Deutsch (Deutschland)", DetectionInfo.languageIdToLanguageString(0x0407));
        }

        [Fact]
        public void OdbcDriver_WithoutADriverFile_CanBeHashed()
        {
            ODBCDriverWrapper driver = new ODBCDriverWrapper { DriverName = "SQL Server" };

            // Without a driver file, the hash equals the hash of DriverName.
            Assert.Equal("SQL Server".GetHashCode(), driver.GetHashCode());
        }

        [Fact]
        public void MsiComponent_IsLocalOnlyWhenTheInstallerKnowsItsFile()
        {
            DetectionFileInfo local = new DetectionFileInfo(FileInfoType.NetMsi, "{9BB052D0-BE79-D79C-D47D-05771CBDD1AE}", "DalvaFen.exe") { ProductCode = DemoSystem.ProductCode };
            DetectionFileInfo absent = new DetectionFileInfo(FileInfoType.FileMsi, "{0343DA92-AADB-4965-9E3F-3A28D5ECAC73}", "DalvaFen.exe.config") { ProductCode = DemoSystem.ProductCode };
            DetectionFileInfo unknown = new DetectionFileInfo(FileInfoType.NetMsi, "{AC1B9B75-F104-4C17-A8F1-B25666E6FA27}", "syneNor.CmdLineParser.dll") { ProductCode = DemoSystem.ProductCode };

            // Each component is looked up in msi.ini under ProductCode.
            foreach (DetectionFileInfo component in new[] { local, absent, unknown })
                component.GetComponentInformation();

            // An id mapped to an existing file is LOCAL with that file's path and assembly
            // version. An id mapped to a missing file is NotInstalled, and an id absent from
            // msi.ini is NotAvailable.
            Assert.Equal(InstallStates.LOCAL, local.InstallState);
            Assert.Equal(Path.Combine(_system.Root, "bin", "DalvaFen.exe"), local.Path);
            Assert.Equal(typeof(MainForm).Assembly.GetName().Version.ToString(), local.AssemblyVersion);
            Assert.Equal(DisplayState.Ok, local.GetDisplayState());
            Assert.Equal(InstallStates.NotInstalled, absent.InstallState);
            Assert.Equal(InstallStates.NotAvailable, unknown.InstallState);
            Assert.Equal(DisplayState.NotAvailable, unknown.GetDisplayState());
        }
    }
}
