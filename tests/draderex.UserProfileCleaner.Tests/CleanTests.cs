/*
 * Drives the profile cleaner's MainDialog end to end on Mono. Each test seeds files below
 * temporary roaming and local folders or keys in the registry, ticks check boxes, presses
 * btnClean, and asserts what was removed and what the message boxes said. Clean runs the dialog on
 * its own STA thread and scripts the answers to the message boxes in order. Every test instance
 * gets fresh folders, and Dispose removes the registry keys the tests create, so tests do not see
 * each other's data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace draderex.UserProfileCleaner.Tests
{
    /// <summary>
    /// Runs the cleaner's dialog as a user does: ticks boxes, presses Clean and answers the message
    /// boxes, on a profile laid out in a temporary folder (roaming = XDG_CONFIG_HOME, local =
    /// XDG_DATA_HOME, registry = Mono's registry in the HOME that test.runsettings gives).
    /// </summary>
    public class CleanTests : IDisposable
    {
        /// <summary>
        /// Company folder under both roaming and local, where start files, amscfg files, autosave
        /// files and print settings are seeded.
        /// </summary>
        const string Company = "draderex.velnevel+quanoto GmbH";
        const string DraderexKey = @"Software\Velnevel&Velrevia\DRADEREX";
        const string FileExtsKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts";
        const string ManifestDeploymentKey = @"SOFTWARE\draderex.erp\ManifestDeployment";
        /// <summary>
        /// Text of the final message box when every selected action succeeded.
        /// </summary>
        const string Succeeded = "Deleting selected user configuration data succeeded.";

        /// <summary>
        /// previousDirectory is kept because the favorites test changes
        /// Environment.CurrentDirectory, which applies to the whole process.
        /// </summary>
        readonly string root, roaming, local, previousDirectory;

        public CleanTests()
        {
            // xUnit creates a new instance for each test, so every test gets its own GUID-named
            // profile folder.
            root = Path.Combine(Path.GetTempPath(), "upc-" + Guid.NewGuid().ToString("N"));
            roaming = Directory.CreateDirectory(Path.Combine(root, "roaming")).FullName;
            local = Directory.CreateDirectory(Path.Combine(root, "local")).FullName;
            // Environment variables apply to the whole process, so they are set before any dialog
            // thread starts.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", roaming);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", local);
            previousDirectory = Environment.CurrentDirectory;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            // The false argument keeps the deletion quiet when a test never created the key.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Velnevel&Velrevia", false);
            Registry.CurrentUser.DeleteSubKeyTree(FileExtsKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\draderex.erp", false);
            Directory.Delete(root, true);
        }

        #region jobs

        [Fact]
        public void SelectSystem_RemovesStartFilesInRoamingAndLocal()
        {
            // amsstart.xml and amsstartsettings.xml must go from both locations, while other.xml
            // in the same folder must stay.
            string r1 = Seed(roaming, Company, "amsstart.xml"), r2 = Seed(roaming, Company, "amsstartsettings.xml");
            string l1 = Seed(local, Company, "amsstart.xml"), other = Seed(roaming, Company, "other.xml");

            // Yes answers the confirmation box and OK the summary, the answer sequence most tests
            // here use.
            var shown = Clean(Tick("cbxSelectSystem"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            Assert.False(File.Exists(r1) || File.Exists(r2) || File.Exists(l1));
            Assert.True(File.Exists(other));
        }

        [Fact]
        public void StoredLogon_RemovesTheThreeDefaultsOnly()
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(DraderexKey))
            {
                // Language is seeded next to the three Default values to show that unrelated
                // values survive.
                foreach (string name in new[] { "DefaultMandant", "DefaultService", "DefaultUser", "Language" }) { k.SetValue(name, "x"); }
            }

            Clean(Tick("cbxLogonInfo"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(DraderexKey))
            {
                Assert.Equal(new[] { "Language" }, k.GetValueNames());
            }
        }

        [Fact]
        public void ClientUI_RemovesMenuAppSettingsFoldersAndAmscfgFiles()
        {
            // Folders named after the MenuApp executable with _Url_ are expected to go under any
            // company folder, including version subfolders. Other.exe's folder is not touched.
            string f1 = Seed(roaming, @"draderex.velnevel+quanoto_GmbH/DalreRel.Win.MenuApp.exe_Url_a1/1.0", "user.config");
            string f2 = Seed(local, @"draderex.Solution_AG/DalreRel.Win.MenuApp.exe_Url_b2", "user.config");
            string cfg = Seed(local, Company, "menu.amscfg"), other = Seed(roaming, @"draderex.Solution_AG/Other.exe", "user.config");

            var shown = Clean(Tick("cbxClientUI"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            // The grandparent of f1 is the _Url_ folder itself, so the whole folder must be gone,
            // not just its version subfolder.
            Assert.False(Directory.Exists(Path.GetDirectoryName(Path.GetDirectoryName(f1))));
            Assert.False(Directory.Exists(Path.GetDirectoryName(f2)) || File.Exists(cfg));
            Assert.True(File.Exists(other));
        }

        [Fact]
        public void LocalHelpAndBrowserCache_RemoveTheirFolders()
        {
            string help = Seed(local, "draderex.erp/help", "index.htm");
            string cache = Seed(local, "draderex.erp/draderex.Menu/WebView2Cache/EBWebView", "data");

            var shown = Clean(Tick("cbxLocalHelpCopies", "cbxLocalBrowserCache"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            Assert.False(Directory.Exists(Path.GetDirectoryName(help)));
            // The cache folder is removed as a whole, while its parent folder remains.
            Assert.False(Directory.Exists(Path.Combine(local, "draderex.erp/draderex.Menu/WebView2Cache")));
            Assert.True(Directory.Exists(Path.Combine(local, "draderex.erp/draderex.Menu")));
        }

        [Fact]
        public void LocalBinCopies_CleansTheOnlineCacheAndRemovesTheCacheFolder()
        {
            // Manifest deployment is set up (its key exists) without a CachePath: the default folder is used.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(ManifestDeploymentKey)) { k.SetValue("Enabled", 1); }
            string system = Seed(local, "draderex.erp/system", "amsgui.dll");

            var shown = Clean(Tick("cbxLocalBinCopies"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            // The default cache folder itself must be gone, not only the file seeded in it.
            Assert.False(Directory.Exists(Path.GetDirectoryName(system)));
        }

        [Fact]
        public void FileExtensions_RemovesDraderexExtensionsOnly()
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(FileExtsKey))
            {
                // The .amsdoc key has a subkey, so removing it has to take the subtree. .txt is
                // not one of the cleaner's extensions and must stay.
                foreach (string ext in new[] { @".amsdoc\OpenWithList", ".amsws", ".txt" }) { k.CreateSubKey(ext).SetValue("a", "x"); }
            }

            var shown = Clean(Tick("cbxFileExtensions"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(FileExtsKey))
            {
                Assert.Equal(new[] { ".txt" }, k.GetSubKeyNames());
            }
        }

        [Fact]
        public void AutoSavedWorkspaces_RemovesAutosaveFilesOnly()
        {
            string a1 = Seed(roaming, Company, "autosave.1.amsws"), a2 = Seed(local, Company, "autosave.2.amsws");
            string stored = Seed(roaming, Company, "mine.amsws");

            Clean(Tick("cbxWorkspacesAutosave"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.False(File.Exists(a1) || File.Exists(a2));
            Assert.True(File.Exists(stored));
        }

        [Fact]
        public void UserForm_RemovesTheSelectedFormWithItsResources()
        {
            // The form list is expected to name each form by its folder and the middle part of its
            // file name, so Sales with Order.Edit shows as "Sales: Order".
            string forms = @"draderex.Solution AG/draderex.erp/Forms/Sales";
            // The .de.resx file next to the form counts as its resource and goes with it.
            string order = Seed(roaming, forms, "draderexFormModule.Order.Edit.xml"), resx = Seed(roaming, forms, "draderexFormModule.Order.Edit.de.resx");
            string invoice = Seed(roaming, forms, "draderexFormModule.Invoice.Edit.xml");
            string[] entries = null;

            // The after step runs once cleaning has returned, so entries captures the list as
            // refreshed by the clean.
            Clean(d =>
            {
                Tick("cbxUserForm")(d);
                ComboBox combo = Find<ComboBox>(d, "cmbUserForms");
                Assert.True(combo.Enabled);
                // The form is selected by its displayed text rather than by position, so the
                // list's order does not matter.
                combo.SelectedIndex = combo.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf("Sales: Order");
            }, Reply(DialogResult.Yes), Reply(DialogResult.OK), d => entries = Find<ComboBox>(d, "cmbUserForms").Items.Cast<object>().Select(o => o.ToString()).ToArray());

            Assert.False(File.Exists(order) || File.Exists(resx));
            Assert.True(File.Exists(invoice));
            Assert.Equal(new[] { "Sales: Invoice" }, entries);
        }

        [Fact]
        public void UserForm_ChosenForm_StaysChosen_WhenAnotherBoxIsTicked()
        {
            string order = Seed(roaming, @"draderex.Solution AG/draderex.erp/Forms/Sales", "draderexFormModule.Order.Edit.xml");

            var shown = Clean(d =>
            {
                Tick("cbxUserForm")(d);
                Find<ComboBox>(d, "cmbUserForms").SelectedIndex = 0;
                // Ticking another box afterwards must keep the combo's selection, or the chosen
                // form would not be removed.
                Tick("cbxWorkspacesAutosave")(d);
            }, Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            Assert.False(File.Exists(order));
        }

        [Fact]
        public void PrinterSettings_RemovesReportKeysAndPrintIni()
        {
            // Windows is seeded as a key outside the printer settings and must remain.
            SeedDraderexSubKeys("DefaultReports", "PrinterConfig", "Windows");
            string ini1 = Seed(roaming, Company, "VCPrintControlSettings.ini"), ini2 = Seed(local, Company, "VCPrintControlSettings.ini");

            var shown = Clean(Tick("cbxPrinterSettings"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            Assert.False(File.Exists(ini1) || File.Exists(ini2));
            Assert.Equal(new[] { "windows" }, DraderexSubKeys());
        }

        [Fact]
        public void InfoWindowPositions_RemovesWindowsKey()
        {
            SeedDraderexSubKeys("Windows", "PrinterConfig");

            Clean(Tick("cbxInfoPos"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(new[] { "printerconfig" }, DraderexSubKeys());
        }

        #endregion

        #region rules and error paths

        [Fact]
        public void FavoritesAndStoredWorkspaces_WithoutAFavoritesFolder_DeleteNothingBesideTheWorkingDirectory()
        {
            // Mono has no Favorites folder (GetFolderPath gives ""), as Windows when the folder is missing.
            Environment.CurrentDirectory = root;
            // Relative paths built on an empty Favorites path would resolve against root, where
            // these files sit. Both files must survive.
            string fav = Seed(root, "draderex", "link.url"), ws = Seed(root, "draderex.Workspaces", "a.amsws");

            var shown = Clean(Tick("cbxFavorites", "cbxWorkspacesFavorites"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            Assert.True(File.Exists(fav) && File.Exists(ws));
        }

        [Fact]
        public void FailedAction_IsListedInTheSummary_AndTheOthersStillRun()
        {
            // No local help copies: deleting their folder fails.
            string start = Seed(roaming, Company, "amsstart.xml");

            // The summary names each failed action by its caption, and the other ticked action
            // still runs.
            var shown = Clean(Tick("cbxLocalHelpCopies", "cbxSelectSystem"), Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal("Deleting selected user configuration data finished with the following messages: "
                + Environment.NewLine + "The execution of action 'Remove local help copies' failed.", shown.Last());
            Assert.False(File.Exists(start));
        }

        [Fact]
        public void RemoveAll_MarksEveryAction_RunsThemAll_AndUntickingRestoresTheChoice()
        {
            string start = Seed(roaming, Company, "amsstart.xml"), autosave = Seed(local, Company, "autosave.1.amsws");
            Seed(local, "draderex.erp/help", "index.htm");
            Seed(local, "draderex.erp/draderex.Menu/WebView2Cache", "data");
            // Other is a key no action covers, and it must survive a full run.
            SeedDraderexSubKeys("Windows", "PrinterConfig", "Other");
            string[] names = { "cbxSelectSystem", "cbxLogonInfo", "cbxClientUI", "cbxFavorites", "cbxLocalBinCopies", "cbxLocalHelpCopies",
                "cbxLocalBrowserCache", "cbxFileExtensions", "cbxWorkspacesFavorites", "cbxWorkspacesAutosave", "cbxUserForm",
                "cbxPrinterSettings", "cbxInfoPos" };

            var shown = Clean(d =>
            {
                // cbxLogonInfo is ticked before cbxRemoveAll, so unticking RemoveAll can be seen
                // to bring back exactly that choice.
                Tick("cbxLogonInfo", "cbxRemoveAll")(d);
                Assert.All(names, n => Assert.False(Find<CheckBox>(d, n).Enabled));
                // While RemoveAll is on, the boxes the user had not ticked show Indeterminate.
                Assert.All(names.Where(n => n != "cbxLogonInfo"), n => Assert.Equal(CheckState.Indeterminate, Find<CheckBox>(d, n).CheckState));

                Find<CheckBox>(d, "cbxRemoveAll").Checked = false;
                Assert.Equal(new[] { "cbxLogonInfo" }, names.Where(n => Find<CheckBox>(d, n).Checked));
                Assert.True(Find<CheckBox>(d, "cbxSelectSystem").Enabled);

                // Ticked again before Clean is pressed, so every action runs.
                Find<CheckBox>(d, "cbxRemoveAll").Checked = true;
            }, Reply(DialogResult.Yes), Reply(DialogResult.OK));

            Assert.Equal(Succeeded, shown.Last());
            Assert.False(File.Exists(start) || File.Exists(autosave) || Directory.Exists(Path.Combine(local, "draderex.erp/help")));
            // Only the unrelated key survives, because Windows and PrinterConfig are removed by
            // their actions.
            Assert.Equal(new[] { "other" }, DraderexSubKeys());
        }

        [Fact]
        public void RunningClient_IsWarned_AndCleanWaitsOnRetryUntilItHasEnded()
        {
            string start = Seed(roaming, Company, "amsstart.xml");
            // Registers a fake client in the running object table, which the cleaner checks both
            // when the dialog opens and before cleaning.
            using (var client = new RunningClient())
            {
                // The answers are OK to the opening warning, Yes to confirm, Retry while the
                // client is still registered, then a reply that revokes the client and answers
                // Retry so the next check passes, and OK to the summary.
                var shown = Clean(Tick("cbxSelectSystem"), Reply(DialogResult.OK), Reply(DialogResult.Yes), Reply(DialogResult.Retry),
                    () => { client.Dispose(); return DialogResult.Retry; }, Reply(DialogResult.OK));

                // shown[0] is the opening warning and shown[1] the confirmation. shown[2] and
                // shown[3] are the two identical running-client prompts.
                Assert.EndsWith("before proceeding with any clean action.", shown[0]);
                Assert.EndsWith("before proceeding to avoid unexpected results.", shown[2]);
                Assert.Equal(shown[2], shown[3]);
                Assert.Equal(new[] { Succeeded }, shown.Skip(4));
                Assert.False(File.Exists(start));
            }
        }

        [Fact]
        public void RunningClient_AbortOrNo_DeleteNothing_IgnoreGoesOn()
        {
            string start = Seed(roaming, Company, "amsstart.xml");
            using (new RunningClient())
            {
                // Abort after confirming ends the run after three boxes, with no summary and
                // nothing deleted.
                var shown = Clean(Tick("cbxSelectSystem"), Reply(DialogResult.OK), Reply(DialogResult.Yes), Reply(DialogResult.Abort));
                Assert.Equal(3, shown.Count);
                Assert.True(File.Exists(start));

                // No at the confirmation stops after two boxes.
                shown = Clean(Tick("cbxSelectSystem"), Reply(DialogResult.OK), Reply(DialogResult.No));
                Assert.Equal(2, shown.Count);
                Assert.True(File.Exists(start));

                // Ignore goes on despite the running client, and the start file is removed.
                shown = Clean(Tick("cbxSelectSystem"), Reply(DialogResult.OK), Reply(DialogResult.Yes), Reply(DialogResult.Ignore), Reply(DialogResult.OK));
                Assert.Equal(Succeeded, shown.Last());
                Assert.False(File.Exists(start));
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// A draderex client as it stands in the running object table: its object under the file
        /// moniker "&lt;bin path&gt;\amsgui.dll?client=&lt;id&gt;", until disposed.
        /// </summary>
        sealed class RunningClient : IDisposable
        {
            [DllImport("ole32.dll")]
            static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable pprot);

            [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
            static extern int CreateFileMoniker(string lpszPathName, out IMoniker ppmk);

            readonly IRunningObjectTable rot;
            /// <summary>
            /// The cookie is 0 while nothing is registered. This lets Dispose run twice: once
            /// inside a Retry answer and again at the end of the using block.
            /// </summary>
            int cookie;

            public RunningClient()
            {
                IMoniker moniker;
                GetRunningObjectTable(0, out rot);
                // CreateFileMoniker does not require the path to exist. Only the moniker's name
                // matters to whoever looks it up.
                CreateFileMoniker(@"C:\draderex\bin\amsgui.dll?client=1", out moniker);
                // Flag 1 is ROTFLAGS_REGISTRATIONKEEPSALIVE, so the table holds a strong reference
                // to the object until it is revoked.
                cookie = rot.Register(1, new ClientObject(), moniker);
            }

            public void Dispose()
            {
                if (cookie != 0) { rot.Revoke(cookie); }
                cookie = 0;
            }
        }

        /// <summary>
        /// Marked ComVisible so an instance can be registered as a COM object in the table.
        /// </summary>
        [ComVisible(true)]
        public class ClientObject { }

        static string Seed(string rootPath, string folder, string file)
        {
            // Creates the folder chain as needed, writes the file name as its content and returns
            // the full path. Seeding the same file twice just overwrites it.
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(rootPath, folder)).FullName, file);
            File.WriteAllText(path, file);
            return path;
        }

        static void SeedDraderexSubKeys(params string[] names)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(DraderexKey))
            {
                // CreateSubKey opens a key that already exists, so repeated names do no harm.
                foreach (string name in names) { k.CreateSubKey(name).SetValue("x", 1); }
            }
        }

        /// <summary>Mono's registry gives key names in lower case.</summary>
        static string[] DraderexSubKeys()
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(DraderexKey))
            {
                // Also sorted, so the assertions do not depend on the order the registry returns.
                return k.GetSubKeyNames().Select(n => n.ToLowerInvariant()).OrderBy(n => n).ToArray();
            }
        }

        static T Find<T>(Control dialog, string name) where T : Control
        {
            // Searches the whole control tree, and Single requires the name to be unique there.
            return (T)dialog.Controls.Find(name, true).Single();
        }

        static Action<MainDialog> Tick(params string[] names)
        {
            // Setting Checked raises CheckedChanged just as a click does, so the dialog updates
            // its dependent controls.
            return d => { foreach (string name in names) { Find<CheckBox>(d, name).Checked = true; } };
        }

        /// <summary>
        /// Answers are functions rather than values, so an answer can also act, as the
        /// running-client test does when it revokes the client.
        /// </summary>
        static Func<DialogResult> Reply(DialogResult result)
        {
            return () => result;
        }

        static List<string> Clean(Action<MainDialog> prepare, params Func<DialogResult>[] answers)
        {
            return Clean(prepare, answers, null);
        }

        /// <summary>
        /// Overload for the user-form test: exactly two answers plus a step that runs after
        /// cleaning.
        /// </summary>
        static List<string> Clean(Action<MainDialog> prepare, Func<DialogResult> a1, Func<DialogResult> a2, Action<MainDialog> after)
        {
            return Clean(prepare, new[] { a1, a2 }, after);
        }

        /// <summary>
        /// Shows the dialog on a UI thread of its own, prepares it, presses Clean and answers the
        /// message boxes in turn (a box with no answer left is cancelled). Returns their texts.
        /// </summary>
        static List<string> Clean(Action<MainDialog> prepare, Func<DialogResult>[] answers, Action<MainDialog> after)
        {
            var shown = new List<string>();
            // Answers are used in order. The queue must be empty at the end, which proves every
            // scripted answer was needed.
            var queue = new Queue<Func<DialogResult>>(answers);
            Exception error = null;
            // A thread of its own gives the dialog its own message handling. The test thread only
            // waits, so a hang is caught by the timeout.
            var thread = new Thread(() =>
            {
                try
                {
                    using (var dialog = new MainDialog())
                    using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
                    {
                        // The last answered box is remembered because it stays visible until its
                        // DialogResult closes it. Without this, the next tick would record it a
                        // second time.
                        Form answered = null;
                        timer.Tick += (s, e) =>
                        {
                            // MessageBoxForm is Mono's message box form. The text is read from its
                            // private msgbox_text field through reflection.
                            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f != answered);
                            if (box == null) { return; }
                            answered = box;
                            shown.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                            // A box with no scripted answer gets Cancel. Assert.Empty(queue) still
                            // passes then, so extra boxes show only in the returned texts.
                            box.DialogResult = queue.Count > 0 ? queue.Dequeue()() : DialogResult.Cancel;
                        };
                        timer.Start();
                        // Show rather than ShowDialog is used. The modal message boxes run nested
                        // message loops in which the timer keeps ticking.
                        dialog.Show();
                        // Lets the dialog finish loading and show its opening warning before the
                        // test prepares it.
                        Application.DoEvents();
                        prepare(dialog);
                        Find<Button>(dialog, "btnClean").PerformClick();
                        // The dialog must be enabled again once cleaning returns.
                        Assert.True(dialog.Enabled);
                        after?.Invoke(dialog);
                        timer.Stop();
                        dialog.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions, failed asserts included, are handed to the test thread, because
                    // one thrown on this thread would not fail the test.
                    error = ex;
                }
            });
            // Windows Forms needs a single-threaded apartment on its UI thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The 60-second limit catches hangs, such as a box that never closes.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the dialog did not finish");
            if (error != null) { throw new Exception("dialog failed", error); }
            Assert.Empty(queue);
            return shown;
        }

        #endregion
    }
}
