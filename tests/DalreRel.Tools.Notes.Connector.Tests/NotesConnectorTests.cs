/*
 * Tests the Notes connector's appointment and task creation against a file-based mail database
 * under a fresh NOTES_DATA_DIR per test. Each stored document is an XML file in the user's .nsf
 * folder, read back with Documents and Item. Profile writes a calendar profile that supplies
 * defaults, and $Alarms.folder lists the documents that have reminders. Tests that open an editor
 * or message box start Answer first; it closes the next visible form from a worker thread and
 * hands back its text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace DalreRel.Tools.Notes.Connector.Tests
{
  // The connector writes into the Domino stand-in's mail database under NOTES_DATA_DIR; message boxes and the
  // editor are answered from another thread (run with DISPLAY set, as the README's test command does).
  public class NotesConnectorTests : IDisposable
  {
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own data directory, set in the
    /// environment before any connector call.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "notes" + Guid.NewGuid().ToString("N"));
    readonly string attachment;

    public NotesConnectorTests()
    {
      Environment.SetEnvironmentVariable("NOTES_DATA_DIR", data);
      Directory.CreateDirectory(data);
      attachment = Path.Combine(data, "offer.txt");
      File.WriteAllText(attachment, "offer");
    }

    public void Dispose()
    {
      Directory.Delete(data, true);
    }

    string MailDb
    {
      // The mail database is a directory named after the current user with an .nsf suffix.
      get { return Path.Combine(data, "mail", Environment.UserName + ".nsf"); }
    }

    List<XElement> Documents()
    {
      // Profile documents are skipped so that tests writing a calendar profile still count only
      // stored items; a missing database means no documents.
      return Directory.Exists(MailDb)
        ? Directory.GetFiles(MailDb, "*.xml").Where(f => !f.EndsWith(".profile.xml")).Select(f => XElement.Load(f)).ToList()
        : new List<XElement>();
    }

    static string Item(XElement document, string name)
    {
      var item = document.Elements("item").FirstOrDefault(i => (string)i.Attribute("name") == name);
      // Multi-value items are joined with '|'. A missing item gives null, which lets tests assert
      // that an item was not written.
      return item == null ? null : string.Join("|", item.Elements("v").Select(v => v.Value));
    }

    void Profile(params string[] numberItems)
    {
      Directory.CreateDirectory(MailDb);
      // Each argument is split at its first '=' only, so a value may itself contain '=' as the
      // Owner value does. Owner is stored as text and every other item as a number.
      new XElement("document", numberItems.Select(n => n.Split(new[] { '=' }, 2)).Select(p => new XElement("item",
        new XAttribute("name", p[0]), new XAttribute("type", p[0] == "Owner" ? "text" : "number"), new XElement("v", p[1]))))
        .Save(Path.Combine(MailDb, "CalendarProfile.profile.xml"));
    }

    // answers the next dialog (message box or editor) and returns its message or title
    static Task<string> Answer(DialogResult result)
    {
      return Task.Run(() =>
      {
        // Polls up to 300 times every 100 ms, about 30 seconds, and gives null if no visible form
        // appears.
        for (int i = 0; i < 300; i++)
        {
          Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
          if (form != null)
          {
            // A form with a non-public msgbox_text field yields that field's text; any other form,
            // such as the editor, yields its title.
            var message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            string text = message != null ? (string)message.GetValue(form) : form.Text;
            // Setting DialogResult on the form's own thread through Invoke ends its modal loop
            // with that result.
            form.Invoke(new Action(() => form.DialogResult = result));
            return text;
          }
          Thread.Sleep(100);
        }
        return null;
      });
    }

    [Fact]
    public void AppointmentAdd_Silent_StoresAppointmentWithDefaultDurationAlarmAndAttachment()
    {
      // Start equals end here. The stored end becomes one hour after the start, and the reminder
      // offset is -30 minutes.
      new AppointmentItem().Add("Review", "Agenda", "2024-03-05T09:00:00", "2024-03-05T09:00:00", true, false, attachment, "", "pw");

      var doc = Documents().Single();
      Assert.Equal("Appointment", Item(doc, "Form"));
      Assert.Equal("Review", Item(doc, "Subject"));
      Assert.Equal("2024-03-05T09:00:00", Item(doc, "StartDateTime"));
      Assert.Equal("2024-03-05T10:00:00", Item(doc, "EndDateTime"));
      Assert.Equal("-30", Item(doc, "$AlarmOffset"));
      Assert.Equal("1", Item(doc, "Alarms"));
      Assert.Equal(Environment.UserName, Item(doc, "Chair"));
      Assert.Contains("Agenda", Item(doc, "Body"));
      string unid = (string)doc.Attribute("unid");
      // Attachments are stored in a subfolder named after the document's unid attribute.
      Assert.Equal("offer", File.ReadAllText(Path.Combine(MailDb, unid, "offer.txt")));
      Assert.Equal(new[] { unid }, File.ReadAllLines(Path.Combine(MailDb, "$Alarms.folder")));
    }

    [Fact]
    public async Task AppointmentAdd_Shown_OpensEditorAndStoresOnSave_SeveralDaysAllowed()
    {
      var editor = Answer(DialogResult.OK);
      // With these flags the editor opens, and an end on a later day is stored as given.
      new AppointmentItem().Add("Trip", "Plan", "2024-03-05T22:00:00", "2024-03-07T01:00:00", false, true, attachment, "", "");

      Assert.Equal("Notes - Appointment: Trip", await editor);
      var doc = Documents().Single();
      Assert.Equal("2024-03-07T01:00:00", Item(doc, "EndDateTime"));
      Assert.Null(Item(doc, "$Alarm"));
      Assert.True(File.Exists(Path.Combine(MailDb, (string)doc.Attribute("unid"), "offer.txt")));
    }

    [Fact]
    public void TaskAddEx_Silent_StoresTaskWithDueStateAndReminderOffset()
    {
      // The reminder lies three days before the due time, stored as 3 × 1440 = 4320 minutes, i.e.
      // -4320. The start is still in the future, which gives DueState 2.
      new TaskItem().AddEx("Call back", "Customer", "2099-01-10T08:00:00", "2099-01-12T08:00:00", true, "2099-01-09T08:00:00", false, "", "", "pw");

      var doc = Documents().Single();
      Assert.Equal("Task", Item(doc, "Form"));
      Assert.Equal("2099-01-12T08:00:00", Item(doc, "DueDateTime"));
      Assert.Equal("2", Item(doc, "DueState"));
      Assert.Equal("-4320", Item(doc, "$AlarmOffset"));
      Assert.Equal(new[] { (string)doc.Attribute("unid") }, File.ReadAllLines(Path.Combine(MailDb, "$Alarms.folder")));
    }

    [Fact]
    public async Task TaskAdd_Shown_StartsOnDueDate_CancelStoresNothing_SaveStores()
    {
      // Cancel in the editor leaves the database empty. The same call confirmed with OK then
      // stores one task whose start equals the due date.
      var editor = Answer(DialogResult.Cancel);
      new TaskItem().Add("Call", "x", "2099-01-12T08:00:00", false, "2099-01-12T08:00:00", true, "", "", "");
      Assert.Equal("Notes - Task: Call", await editor);
      Assert.Empty(Documents());

      editor = Answer(DialogResult.OK);
      new TaskItem().Add("Call", "x", "2099-01-12T08:00:00", false, "2099-01-12T08:00:00", true, attachment, "", "");
      await editor;
      var doc = Documents().Single();
      Assert.Equal("2099-01-12T08:00:00", Item(doc, "StartDateTime"));
      Assert.Equal("2099-01-12T08:00:00", Item(doc, "DueDateTime"));
    }

    [Fact]
    public void CalendarProfile_GivesDurationLeadsAndOwner()
    {
      Profile("DefaultDuration=90", "AppointmentLead=15", "TaskLead=2", "Owner=CN=Eva Example/O=Org");

      // Profile values replace the defaults: DefaultDuration 90 ends the appointment 90 minutes
      // after its start, AppointmentLead 15 gives -15, and Owner becomes Chair.
      new AppointmentItem().Add("A", "", "2024-03-05T09:00:00", "2024-03-05T09:00:00", true, false, "", "", "");
      // a reminder less than a day before the due time gives way to the profile's TaskLead (days)
      new TaskItem().AddEx("T", "", "2099-01-10T08:00:00", "2099-01-12T08:00:00", true, "2099-01-12T06:00:00", false, "", "", "");

      var docs = Documents();
      var appointment = docs.Single(d => Item(d, "Form") == "Appointment");
      var task = docs.Single(d => Item(d, "Form") == "Task");
      Assert.Equal("2024-03-05T10:30:00", Item(appointment, "EndDateTime"));
      Assert.Equal("-15", Item(appointment, "$AlarmOffset"));
      Assert.Equal("CN=Eva Example/O=Org", Item(appointment, "Chair"));
      // TaskLead 2 days gives 2 × 1440 = 2880 minutes before the due time.
      Assert.Equal("-2880", Item(task, "$AlarmOffset"));
    }

    /// <summary>
    /// Start and due both past give 0, a past start with a future due gives 1, and a future start
    /// gives 2.
    /// </summary>
    [Theory]
    [InlineData("2000-01-10T08:00:00", "2000-01-12T08:00:00", "0")]
    [InlineData("2000-01-10T08:00:00", "2099-01-12T08:00:00", "1")]
    [InlineData("2099-01-10T08:00:00", "2099-01-12T08:00:00", "2")]
    public void TaskDueState_OverdueRunningOrFuture(string start, string due, string state)
    {
      new TaskItem().AddEx("T", "", start, due, false, due, false, "", "", "");

      Assert.Equal(state, Item(Documents().Single(), "DueState"));
    }

    [Theory]
    [InlineData("appointment", "2024-03-05T22:00:00", "2024-03-06T01:00:00", "müssen am gleichen Tag sein")]
    [InlineData("appointment", "05.03.2024 09:00", "2024-03-05T10:00:00", "Datenstrings")]
    [InlineData("task", "2024-03-05T09:00:00", "2024-03-06T09:00:00", "Datenstrings")]
    public async Task InvalidDates_ShowMessageAndStoreNothing(string job, string start, string end, string message)
    {
      // Answer must start before the call, since the call blocks until the message box is closed.
      var box = Answer(DialogResult.OK);
      if (job == "appointment")
        new AppointmentItem().Add("X", "", start, end, false, false, "", "", "");
      else
        // remindTime is checked even without a reminder
        new TaskItem().AddEx("X", "", start, end, false, "", false, "", "", "");

      Assert.Contains(message, await box);
      Assert.Empty(Documents());
    }
  }
}
