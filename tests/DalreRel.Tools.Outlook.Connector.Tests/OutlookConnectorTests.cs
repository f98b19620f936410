/*
 * Two test classes for the Outlook connector, run without parallelism because both touch
 * process-wide state. OutlookItemTests points OUTLOOK_STORE_DIR at a fresh temp folder. It reads
 * back the items the connector saves as one XML file each, in Calendar, Tasks and Drafts
 * subfolders. MailMessageInfoTests writes .msg files with MsgKit and registers a native MAPI
 * library path in the registry. It then checks what MailMessageInfo reads from a file or a stream,
 * and how it fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using MsgKit;
using Xunit;

// The Outlook stand-in's store folder and the registry are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreRel.Tools.Outlook.Connector.Tests
{
    public class OutlookItemTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance. Only the connector creates it, so Dispose checks that
        /// it exists first.
        /// </summary>
        private readonly string _store = Path.Combine(Path.GetTempPath(), "outlook-" + Guid.NewGuid().ToString("N"));

        public OutlookItemTests()
        {
            Environment.SetEnvironmentVariable("OUTLOOK_STORE_DIR", _store);
        }

        public void Dispose()
        {
            if (Directory.Exists(_store))
                Directory.Delete(_store, true);
        }

        private XElement Single(string folder)
        {
            // Single makes the test fail if the folder holds no item or several items.
            return XElement.Load(Directory.GetFiles(Path.Combine(_store, folder), "*.xml").Single());
        }

        private static string Prop(XElement item, string name)
        {
            // A missing property gives null, used to assert that something was not written.
            return item.Elements("Property").Where(p => (string)p.Attribute("Name") == name).Select(p => p.Value).FirstOrDefault();
        }

        [Fact]
        public void AddSavesAnAppointmentWithItsAttachment()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "link");
            // The end is passed empty and is expected to be stored equal to the start.
            new AppointmentItem().Add("Termin", "Besprechung", "2024-03-05T09:00:00", "", true, false, file);
            File.Delete(file);

            XElement appointment = Single("Calendar");
            Assert.Equal("Termin", Prop(appointment, "Subject"));
            Assert.Equal("2024-03-05T09:00:00", Prop(appointment, "Start"));
            Assert.Equal("2024-03-05T09:00:00", Prop(appointment, "End"));
            Assert.Equal("True", Prop(appointment, "ReminderSet"));
            // The attachment is stored under a fixed display name rather than its file name.
            Assert.Equal("Open this object to see the linked documents inside draderex.erp.", (string)appointment.Element("Attachment").Attribute("DisplayName"));
        }

        [Fact]
        public void ShowAsDialogDisplaysTheAppointmentWithTheDraderexId()
        {
            // Two appointments are written by hand, and ShowAsDialog must pick the one whose user
            // property matches the id.
            Directory.CreateDirectory(Path.Combine(_store, "Calendar"));
            foreach (string id in new[] { "4711", "4712" })
                new XElement("Item", new XAttribute("Class", "AppointmentItem"),
                    new XElement("Property", new XAttribute("Name", "Subject"), "Bericht " + id),
                    new XElement("UserProperty", new XAttribute("Name", "draderexActivityReportId"), id)).Save(Path.Combine(_store, "Calendar", id + ".xml"));

            string shown = null;
            // ShowAsDialog blocks in a modal form. A separate thread therefore polls up to 200
            // times every 50 ms for a form titled AppointmentItem..., records the title and closes
            // the form through Invoke.
            Thread closer = new Thread(() =>
            {
                for (int i = 0; i < 200 && shown == null; i++)
                {
                    Thread.Sleep(50);
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.StartsWith("AppointmentItem"));
                    if (form != null)
                    {
                        shown = form.Text;
                        form.Invoke((MethodInvoker)form.Close);
                    }
                }
            });
            closer.Start();
            new AppointmentItem().ShowAsDialog("4712");
            // Join ensures shown is read only after the closer thread has finished.
            closer.Join();
            Assert.Equal("AppointmentItem - Bericht 4712", shown);
        }

        [Fact]
        public void AddSavesATaskDueTomorrowWhenTheDueDateIsNoSortableDate()
        {
            // A due date that is not sortable becomes tomorrow. It is compared by date only, so
            // the time of day does not matter.
            new TaskItem().Add("Aufgabe", "Erledigen", "morgen", false, "", false, "");
            XElement task = Single("Tasks");
            Assert.Equal("Aufgabe", Prop(task, "Subject"));
            Assert.Equal(DateTime.Now.AddDays(1).Date, DateTime.Parse(Prop(task, "DueDate")).Date);
            // No reminder is requested, so ReminderSet is not written at all.
            Assert.Null(Prop(task, "ReminderSet"));
        }

        [Fact]
        public void AddPutsAnRtfBodyAsHtmlAtTheCaretOfTheNewMail()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "doc");
            // Attachment paths are joined by '@_@'. The second path does not exist, yet the call
            // still returns 0 and stores a single attachment.
            int result = new MailItem().Add("b@x.example", "", "", "Hallo", @"{\rtf1\ansi Hallo \b Welt\b0.}", "HTML", file + "@_@/nicht/da.txt", "", "", "0");
            File.Delete(file);

            Assert.Equal(0, result);
            XElement mail = Single("Drafts");
            Assert.Equal("b@x.example", Prop(mail, "To"));
            // In an HTML mail the RTF body is converted to HTML and placed inside the draft's
            // MsoNormal paragraph.
            Assert.Contains("<p class=MsoNormal><div style=\"font-size:12pt;\"><p style=\"margin:0;\">Hallo <strong>Welt</strong>.</p></div></p>", Prop(mail, "HTMLBody"));
            Assert.Equal(Path.GetFileName(file), (string)mail.Elements("Attachment").Single().Attribute("FileName"));
        }

        [Fact]
        public void AddKeepsAnRtfBodyAsTextInAPlainMail()
        {
            // With the Plain format the RTF text is kept unconverted.
            Assert.Equal(0, new MailItem().Add("b@x.example", "", "", "Text", @"{\rtf1 Hallo}", "Plain", "", "", "", "false"));
            XElement mail = Single("Drafts");
            Assert.Equal("olFormatPlain", Prop(mail, "BodyFormat"));
            Assert.Equal(@"{\rtf1 Hallo}", Prop(mail, "Body"));
        }

        [Fact]
        public void AddReturnsOneWhenTheMailCannotBeStored()
        {
            // A file at the store path prevents the store folder from being created, and Add
            // reports 1 instead of throwing.
            File.WriteAllText(_store, "");
            try
            {
                Assert.Equal(1, new MailItem().Add("b@x.example", "", "", "S", "B", "", "", "", "", "0"));
            }
            finally
            {
                File.Delete(_store);
            }
        }
    }

    public class MailMessageInfoTests : IDisposable
    {
        /// <summary>
        /// Created under HKLM for each test and removed in Dispose.
        /// </summary>
        private const string OutlookKey = @"SOFTWARE\Clients\Mail\Microsoft Outlook";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "msg-" + Guid.NewGuid().ToString("N"));

        public MailMessageInfoTests()
        {
            Directory.CreateDirectory(_folder);
            // The MAPI library of this machine: the native mapi32 stand-in beside the tests.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(OutlookKey))
                key.SetValue("DLLPathEx", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libmapi32.so"));
        }

        public void Dispose()
        {
            // false: no error if the key is already gone, as
            // AMissingFileOrOutlookInstallationFails deletes it.
            Registry.LocalMachine.DeleteSubKeyTree(OutlookKey, false);
            Directory.Delete(_folder, true);
        }

        private string Msg(string body, string html, string rtf)
        {
            string file = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".msg");
            // Saving inside the using block writes the file before the message object is disposed.
            using (Email email = new Email(new Sender("anna@demo.example", "Anna"), "Angebot"))
            {
                email.Recipients.AddTo("jan@beispiel.example", "Jan");
                email.ReceivedOn = new DateTime(2024, 3, 5, 9, 31, 0, DateTimeKind.Utc);
                email.BodyText = body;
                email.BodyHtml = html;
                if (rtf != null)
                {
                    email.BodyRtf = rtf;
                    // The RTF body is stored compressed; the Theory below expects BodyFormatted to
                    // return the original text.
                    email.BodyRtfCompressed = true;
                }
                email.Save(file);
            }
            return file;
        }

        [Fact]
        public void AMessageFileGivesSubjectDeliveryTimeAndBody()
        {
            MailMessageInfo info = new MailMessageInfo(Msg("Hallo Jan,\r\nbis morgen.", null, null));
            Assert.Equal("Angebot", info.Subject);
            // Both sides are compared in UTC, so the machine's time zone does not affect the
            // result.
            Assert.Equal(new DateTime(2024, 3, 5, 9, 31, 0, DateTimeKind.Utc), info.DateTimeSent.ToUniversalTime());
            Assert.Equal("Hallo Jan,\r\nbis morgen.", info.BodyPlainText);
            Assert.Equal(BodyType.PlainText, info.BodyType);
        }

        [Theory]
        [InlineData(null, null, BodyType.PlainText)]
        [InlineData("<html><body><p>Hallo <b>Jan</b></p></body></html>", null, BodyType.Html)]
        [InlineData(null, @"{\rtf1\ansi Hallo \b Jan\b0.\par}", BodyType.Rtf)]
        public void TheBodyTypeFollowsTheBodiesOfTheMessage(string html, string rtf, BodyType type)
        {
            // The stream constructor gets an in-memory copy of the file's bytes.
            using (MemoryStream content = new MemoryStream(File.ReadAllBytes(Msg("Hallo Jan", html, rtf))))
            {
                MailMessageInfo info = new MailMessageInfo(content);
                // HTML alone gives Html, RTF alone gives Rtf, and neither gives PlainText; the
                // plain body is returned in every case.
                Assert.Equal(type, info.BodyType);
                Assert.Equal("Hallo Jan", info.BodyPlainText);
                if (rtf != null)
                    Assert.Equal(rtf, info.BodyFormatted);
            }
        }

        [Fact]
        public void AMissingFileOrOutlookInstallationFails()
        {
            // STG_E_FILENOTFOUND
            Assert.Equal(unchecked((int)0x80030002), Record.Exception(() => new MailMessageInfo(Path.Combine(_folder, "fehlt.msg"))).HResult);

            // A message whose constructor failed gives its MAPI initialization back when it is finalized.
            GC.Collect();
            // Running finalizers now releases that instance's MAPI initialization before the key
            // is removed, so Initialize below has to find the library again.
            GC.WaitForPendingFinalizers();
            // Without a false flag this call throws if the key is missing; Dispose later tolerates
            // it being gone.
            Registry.LocalMachine.DeleteSubKeyTree(OutlookKey);
            InvalidOperationException ex = Assert.Throws<InvalidOperationException>(() => MailMessageInfo.Initialize());
            Assert.StartsWith("A valid installation of Microsoft Outlook was not found.", ex.Message);
        }
    }
}
