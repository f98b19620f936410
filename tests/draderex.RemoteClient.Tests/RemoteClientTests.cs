/*
 * Tests the remote client's non-UI parts: DraderexDataParser on profile XML, the static
 * ProtocolService with its EntryAdded event, and ProFileService. ProDbFixture points
 * ProFileService's document client at a fresh database folder through an environment variable.
 * SaveDocument opens a modal save dialog, so the save test closes it from a WinForms timer and
 * lets the blocking call return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalreRel.Tools.ProFile;
using draderex.RemoteClient.Helpers;
using draderex.RemoteClient.Model;
using draderex.RemoteClient.Services;
using Xunit;

namespace draderex.RemoteClient.Tests
{
    /// <summary>Points the PRO.FILE client stand-in at a fresh database folder (PROFILE_PRODB) and removes it after the tests.</summary>
    public sealed class ProDbFixture : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "rc-prodb-" + Guid.NewGuid().ToString("N"));

        public ProDbFixture()
        {
            Directory.CreateDirectory(Folder);
            // The variable is set for the whole process before the tests run. The database goes
            // into a db subfolder, which Dispose deletes along with the folder.
            Environment.SetEnvironmentVariable("PROFILE_PRODB", Path.Combine(Folder, "db"));
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>The WPF-free logic of the remote client: the record parser, the protocol and the ProFile service.</summary>
    public class RemoteClientTests : IClassFixture<ProDbFixture>
    {
        private readonly ProDbFixture proDb;

        public RemoteClientTests(ProDbFixture proDb)
        {
            this.proDb = proDb;
        }

        [Fact]
        public void ProfileData_FirstRuleLeaves_BecomeAttributes_WithTheKnownType()
        {
            var parser = new DraderexDataParser("<data><rule><documentTypeName>Rechnung</documentTypeName><kunde><KDNR>1</KDNR></kunde></rule>"
                + "<rule><documentTypeName>Lieferschein</documentTypeName></rule></data>");

            // Only the first rule is read: each leaf, however deep, becomes a pair, and the second
            // rule's type name is not among the known types.
            Assert.Equal(new Dictionary<string, string> { { "documentTypeName", "Rechnung" }, { "KDNR", "1" } }, parser.Attributes);
            Assert.Equal(new[] { "Rechnung" }, parser.DocumentTypeNames);
        }

        [Fact]
        public void ProfileData_InvalidGivesNothing_RepeatedLeafKeepsTheFirst_AllTypesAreKnown()
        {
            var parser = new DraderexDataParser("<data><rule>");
            // Malformed XML gives a null Document and empty collections instead of an exception.
            Assert.Null(parser.Document);
            Assert.Empty(parser.Attributes);
            Assert.Empty(parser.DocumentTypeNames);

            parser = new DraderexDataParser("<data><rule><documentTypeName>Rechnung</documentTypeName><a>1</a><b><a>2</a></b>"
                + "<documentTypeName>Gutschrift</documentTypeName></rule></data>");
            // A repeated leaf name keeps its first value, so the nested a=2 and the second
            // documentTypeName are left out of Attributes, yet DocumentTypeNames holds both names.
            Assert.Equal(new Dictionary<string, string> { { "documentTypeName", "Rechnung" }, { "a", "1" } }, parser.Attributes);
            Assert.Equal(new[] { "Rechnung", "Gutschrift" }, parser.DocumentTypeNames);
        }

        [Fact]
        public void Protocol_KeepsEntriesInTimeOrder_EntriesOfTheSameTimeToo()
        {
            var added = new List<ProtocolEntry>();
            EventHandler<ProtocolEntry> handler = (s, e) => added.Add(e);
            // ProtocolService is static, so the handler is removed in finally to keep it from
            // collecting entries in later tests.
            ProtocolService.EntryAdded += handler;
            try
            {
                var time = new DateTime(2026, 1, 2, 3, 4, 5);
                ProtocolService.WriteEntry(time, "Kunde 4711", "b.pdf", "Letter", "Success", true);
                ProtocolService.WriteEntry(time, "Kunde 4711", "c.pdf", "Letter", "Cancelled", false);
                ProtocolService.WriteEntry(time.AddSeconds(-1), "Kunde 4711", "a.pdf", "Letter", "Success", true);

                // EntryAdded fires in call order while Protocol stays sorted by time. The earlier
                // a.pdf moves first, and the two entries with equal times keep their write order.
                Assert.Equal(new[] { "b.pdf", "c.pdf", "a.pdf" }, added.Select(e => e.DocumentTitle));
                var entries = ProtocolService.Protocol.Where(e => e.RecordDescription == "Kunde 4711").ToList();
                Assert.Equal(new[] { "a.pdf", "b.pdf", "c.pdf" }, entries.Select(e => e.DocumentTitle));
                // The last argument sets the status: true gives Success and false gives Error,
                // whatever the status text says.
                Assert.Equal(new[] { ProtocolEntryStatus.Success, ProtocolEntryStatus.Success, ProtocolEntryStatus.Error }, entries.Select(e => e.Status).ToArray());
                // c.pdf, written second at the same time as b.pdf, gets a reference time one tick
                // later, which keeps the two apart in the sort.
                Assert.Equal(time.AddTicks(1), entries[2].ReferenceTime);
            }
            finally
            {
                ProtocolService.EntryAdded -= handler;
            }
        }

        [Fact]
        public void DocumentTypes_AreLoadedWithNameAndId()
        {
            var types = new ProFileService().GetProFileDocumentTypes();

            Assert.Contains(types, t => t.Name == "Drawing" && t.ID > 0 && !t.IsKnownInDraderex);
            Assert.Contains(types, t => t.Name == "Letter");
        }

        [Fact]
        public void Template_FilledFromTheRecord_IsSavedInteractively_OrCancelled()
        {
            var service = new ProFileService();
            // Record values fill only fields the Drawing template has: Title takes Z-4711, and
            // KDNR has no field and is dropped.
            var template = service.CreateProFileTemplate("Drawing", new Dictionary<string, string> { { "Title", "Z-4711" }, { "KDNR", "1" } });

            // Fields are read by local name, so a namespace on ID or Value does not matter.
            var values = template.Root.Elements().ToDictionary(f => f.Elements().First(e => e.Name.LocalName == "ID").Value, f => f.Elements().First(e => e.Name.LocalName == "Value").Value);
            Assert.Equal("Z-4711", values["Title"]);
            Assert.False(values.ContainsKey("KDNR"));

            string file = Path.Combine(proDb.Folder, "Zeichnung.txt");
            File.WriteAllText(file, "Zeichnung");
            // SaveDocument blocks on the save dialog until Answer confirms it, then returns the
            // new id; retrieving that id into an out folder gives back the same content.
            string id = Answer(DialogResult.OK, () => service.SaveDocument(file, template.ToString()));
            string copy = new ProFileBatchClient().RetrieveDocumentFile(id, Directory.CreateDirectory(Path.Combine(proDb.Folder, "out")).FullName);
            Assert.Equal("Zeichnung", File.ReadAllText(copy));

            // ShellViewModel shows this code as Cancelled, any other as ProFileError
            var cancelled = Assert.Throws<ProFileException>(() => Answer(DialogResult.Cancel, () => service.SaveDocument(file, template.ToString())));
            // Cancelling the dialog makes SaveDocument throw with DmsCode UserAbort.
            Assert.Equal(ProFileExceptionCode.UserAbort, cancelled.DmsCode);
        }

        /// <summary>Answers the PRO.FILE save dialog the call opens.</summary>
        private static string Answer(DialogResult answer, Func<string> call)
        {
            // A WinForms timer ticks through the message loop, which the modal dialog keeps
            // running inside call, so every 300 ms it gets a chance to close the dialog.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // ToList copies OpenForms before the loop; setting DialogResult on a modal form
                // closes it with that answer.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Text.StartsWith("PRO.FILE")).ToList())
                {
                    form.DialogResult = answer;
                }
            };
            timer.Start();
            try
            {
                return call();
            }
            finally
            {
                // Disposing the timer stops its ticks once the call returns or throws.
                timer.Dispose();
            }
        }
    }
}
