/*
 * Checks that AppointmentItem and TaskItem store entries as XML files in per-user archive folders
 * under DAVID_DATA_DIR, with attachments placed in a folder named by the item's id attribute. Each
 * test instance sets that variable to its own temporary folder, writes a small attachment file
 * there, and deletes the whole tree in Dispose. Items reads every XML file of one archive and
 * returns an empty array when the archive folder was never created.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace DalreRel.Tools.David.Connector.Tests
{
  // The connector writes into the DvApi32 stand-in's personal archives under DAVID_DATA_DIR.
  public class DavidConnectorTests : IDisposable
  {
    readonly string data = Path.Combine(Path.GetTempPath(), "david" + Guid.NewGuid().ToString("N"));
    readonly string attachment;

    public DavidConnectorTests()
    {
      Environment.SetEnvironmentVariable("DAVID_DATA_DIR", data);
      Directory.CreateDirectory(data);
      attachment = Path.Combine(data, "offer.txt");
      File.WriteAllText(attachment, "offer");
    }

    public void Dispose()
    {
      Directory.Delete(data, true);
    }

    /// <summary>
    /// Archives sit below a folder named after the current OS user, so the path matches whichever
    /// account runs the tests.
    /// </summary>
    string Archive(string name)
    {
      return Path.Combine(data, Environment.UserName, name);
    }

    XElement[] Items(string archive)
    {
      return Directory.Exists(Archive(archive)) ? Directory.GetFiles(Archive(archive), "*.xml").Select(f => XElement.Load(f)).ToArray() : new XElement[0];
    }

    [Fact]
    public void AppointmentAdd_StoresCalendarItemWithReminderAndAttachment()
    {
      new AppointmentItem().Add("Review", "Agenda", "2024-03-05T09:00:00", "2024-03-05T10:30:00", true, false, attachment);

      var item = Items("PersonalCalendar").Single();
      Assert.Equal("Review", (string)item.Element("Subject"));
      Assert.Equal("Agenda", (string)item.Element("Body"));
      Assert.Equal("2024-03-05T09:00:00", (string)item.Element("StartTime"));
      Assert.Equal("2024-03-05T10:30:00", (string)item.Element("StopTime"));
      Assert.Equal("1", (string)item.Element("Reminder"));
      Assert.Equal("offer", File.ReadAllText(Path.Combine(Archive("PersonalCalendar"), (string)item.Attribute("id"), "offer.txt")));

      // Only the first boolean differs from the call above, and Reminder becomes 0, so that
      // argument drives the reminder flag.
      new AppointmentItem().Add("Quiet", "", "2024-03-05T09:00:00", "2024-03-05T10:30:00", false, false, "");
      Assert.Equal("0", (string)Items("PersonalCalendar").Single(i => (string)i.Element("Subject") == "Quiet").Element("Reminder"));
    }

    [Fact]
    public void TaskAddEx_StoresToDoWithStartDueAndAttachment_UnreadableStartLeftUnset()
    {
      new TaskItem().AddEx("Call", "Customer", "2024-03-05T08:00:00", "2024-03-06T08:00:00", false, "", false, attachment);
      // An empty start is not an error for AddEx: this item is saved without a StartTime element,
      // unlike Add with an empty due value, which throws in the last test.
      new TaskItem().AddEx("Later", "", "", "2024-03-06T08:00:00", false, "", false, "");

      var items = Items("PersonalToDo");
      var call = items.Single(i => (string)i.Element("Subject") == "Call");
      Assert.Equal("2024-03-05T08:00:00", (string)call.Element("StartTime"));
      Assert.Equal("2024-03-06T08:00:00", (string)call.Element("DueTime"));
      Assert.True(File.Exists(Path.Combine(Archive("PersonalToDo"), (string)call.Attribute("id"), "offer.txt")));
      var later = items.Single(i => (string)i.Element("Subject") == "Later");
      Assert.Null(later.Element("StartTime"));
      Assert.Equal("2024-03-06T08:00:00", (string)later.Element("DueTime"));
    }

    [Fact]
    public void TaskAddEx_SetsTheRequestedReminder()
    {
      // With the reminder flag set, the given reminder time is stored unchanged beside Reminder 1.
      new TaskItem().AddEx("Call", "", "", "2024-03-06T08:00:00", true, "2024-03-06T07:30:00", false, "");

      var item = Items("PersonalToDo").Single();
      Assert.Equal("1", (string)item.Element("Reminder"));
      Assert.Equal("2024-03-06T07:30:00", (string)item.Element("ReminderTime"));
    }

    [Fact]
    public void TaskAdd_DerivesTimesAndReminderFromDueDate()
    {
      // Add takes only a due value; the test expects DueTime one hour, StartTime two hours and
      // ReminderTime four hours after it, so 08:00 gives 09:00, 10:00 and 12:00, and Reminder is
      // on although the flag passed is false.
      new TaskItem().Add("Call", "x", "2024-03-06T08:00:00", false, "", false, "");

      var item = Items("PersonalToDo").Single();
      Assert.Equal("2024-03-06T09:00:00", (string)item.Element("DueTime"));
      Assert.Equal("2024-03-06T10:00:00", (string)item.Element("StartTime"));
      Assert.Equal("2024-03-06T12:00:00", (string)item.Element("ReminderTime"));
      Assert.Equal("1", (string)item.Element("Reminder"));
    }

    [Fact]
    public void UnreadableDateOrMissingAttachment_ThrowsAndSavesNothing()
    {
      // Each call throws before anything is written: a start value in another format than the
      // other tests use, an empty due value and a missing attachment file all leave both archives
      // without items.
      Assert.Throws<FormatException>(() => new AppointmentItem().Add("X", "", "05.03.2024", "2024-03-05T10:30:00", false, false, ""));
      Assert.Throws<FormatException>(() => new TaskItem().Add("X", "", "", false, "", false, ""));
      Assert.Throws<FileNotFoundException>(() => new TaskItem().AddEx("X", "", "", "", false, "", false, Path.Combine(data, "missing.txt")));

      Assert.Empty(Items("PersonalCalendar"));
      Assert.Empty(Items("PersonalToDo"));
    }
  }
}
