// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook), which cannot be had here. It holds only
// the members that BrineMex and DalreRel.Tools.Outlook.Connector call; the interop interfaces that BrineMex carried
// as decompiled copies live here now.
// The store is the folder OUTLOOK_STORE_DIR (default <LocalApplicationData>/Outlook/Store). Every sub folder is a
// mail folder whose EntryID is its path below the store ("Contacts/Kunden"); the default folders Calendar, Contacts,
// Tasks and Drafts are made on first use, and a folder's item type is that of the default folder it lies in
// (others hold mail). Every saved item is one <id>.xml file in its folder: <Item Class="ContactItem"> with
// <Property Name="...">, <UserProperty Name="..."> and <Attachment FileName="..." DisplayName="..."> (base64) elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType
	{
		olMailItem,
		olAppointmentItem,
		olContactItem,
		olTaskItem,
		olJournalItem,
		olNoteItem,
		olPostItem,
		olDistributionListItem
	}

	public enum OlAttachmentType
	{
		olByValue = 1,
		olByReference = 4,
		olEmbeddeditem = 5,
		olOLE = 6
	}

	public enum OlDefaultFolders
	{
		olFolderCalendar = 9,
		olFolderContacts = 10,
		olFolderTasks = 13,
		olFolderDrafts = 16
	}

	public enum OlBodyFormat
	{
		olFormatUnspecified = 0,
		olFormatPlain = 1,
		olFormatHTML = 2,
		olFormatRichText = 3
	}

	public interface _Application
	{
		NameSpace GetNamespace(string Type);
		object CreateItem(OlItemType ItemType);
	}

	/// <summary>
	/// Because of CoClass, new Application() builds an ApplicationClass, which is a plain managed
	/// object with no COM activation. The real interop starts or attaches to an Outlook process
	/// instead.
	/// </summary>
	[ComImport]
	[Guid("00063001-0000-0000-C000-000000000046")]
	[CoClass(typeof(ApplicationClass))]
	public interface Application : _Application
	{
	}

	public class ApplicationClass : Application
	{
		public NameSpace GetNamespace(string Type)
		{
			if (Type != "MAPI")
				throw new COMException("The namespace type is not supported.", unchecked((int)0x80004005));
			return new NameSpaceClass();
		}

		public object CreateItem(OlItemType ItemType)
		{
			return OutlookItem.Create(ItemType, Store.DefaultFolderOf(ItemType));
		}
	}

	public interface _NameSpace
	{
		MAPIFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore);
		void Logon([Optional] object Profile, [Optional] object Password, [Optional] object ShowDialog, [Optional] object NewSession);
		MAPIFolder PickFolder();
		MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
	}

	public interface NameSpace : _NameSpace
	{
	}

	class NameSpaceClass : NameSpace
	{
		/// <summary>
		/// Here an EntryID is a folder path below the store and EntryIDStore is ignored. In
		/// Outlook, EntryIDs are opaque hex strings and EntryIDStore selects the store to search.
		/// </summary>
		public MAPIFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore)
		{
			if (string.IsNullOrEmpty(EntryIDFolder) || EntryIDFolder.Contains("..") || !Directory.Exists(Store.PathOf(EntryIDFolder)))
				throw new COMException("The operation failed. An object could not be found.", unchecked((int)0x8004010F));
			return new Folder(EntryIDFolder);
		}

		/// <summary>
		/// This stub ignores every argument and chooses no profile. The call only makes the four
		/// default folders, whereas Outlook logs on to the named or default profile and can show
		/// its profile dialog.
		/// </summary>
		public void Logon([Optional] object Profile, [Optional] object Password, [Optional] object ShowDialog, [Optional] object NewSession)
		{
			Store.Open();
		}

		public MAPIFolder PickFolder()
		{
			using (PickFolderForm form = new PickFolderForm())
				return form.ShowDialog() == DialogResult.OK ? form.Picked : null;
		}

		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			// Any value other than calendar, contacts or tasks gives the Drafts folder in this
			// stub, for example a cast inbox number. Outlook returns the default folder that
			// matches the value.
			switch (FolderType)
			{
				case OlDefaultFolders.olFolderCalendar: return new Folder("Calendar");
				case OlDefaultFolders.olFolderContacts: return new Folder("Contacts");
				case OlDefaultFolders.olFolderTasks: return new Folder("Tasks");
				default: return new Folder("Drafts");
			}
		}
	}

	public interface MAPIFolder
	{
		OlItemType DefaultItemType { get; }
		string EntryID { get; }
		Items Items { get; }
		string Name { get; set; }
		string FolderPath { get; }
	}

	class Folder : MAPIFolder
	{
		internal string Id;

		internal Folder(string id)
		{
			Id = id.Replace('\\', '/').Trim('/');
			Directory.CreateDirectory(Store.PathOf(Id));
		}

		public OlItemType DefaultItemType
		{
			get
			{
				switch (Id.Split('/')[0])
				{
					case "Calendar": return OlItemType.olAppointmentItem;
					case "Contacts": return OlItemType.olContactItem;
					case "Tasks": return OlItemType.olTaskItem;
					default: return OlItemType.olMailItem;
				}
			}
		}

		public string EntryID { get { return Id; } }

		public Items Items { get { return new ItemsClass(this); } }

		public string Name
		{
			get { return Path.GetFileName(Id); }
			set
			{
				string parent = Path.GetDirectoryName(Id);
				string id = string.IsNullOrEmpty(parent) ? value : parent + "/" + value;
				Directory.Move(Store.PathOf(Id), Store.PathOf(id));
				Id = id;
			}
		}

		public string FolderPath { get { return "\\\\Personal Folders\\" + Id.Replace('/', '\\'); } }

		internal string Dir { get { return Store.PathOf(Id); } }
	}

	public interface _Items : IEnumerable
	{
		int Count { get; }
		object Add([Optional] object Type);
		object Find(string Filter);
		object GetFirst();
		void Remove(int Index);
	}

	public interface Items : _Items
	{
	}

	class ItemsClass : Items
	{
		static readonly Regex filterRegex = new Regex(@"^\s*\[(\w+)\]\s*=\s*'((?:[^']|'')*)'\s*$");
		readonly Folder folder;

		internal ItemsClass(Folder folder)
		{
			this.folder = folder;
		}

		string[] Files()
		{
			string[] files = Directory.GetFiles(folder.Dir, "*.xml");
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		public int Count { get { return Files().Length; } }

		/// <summary>
		/// Only an OlItemType or an int chooses the type here. A message class string is ignored
		/// and the folder's default type is used, whereas Outlook accepts such a string to create
		/// an item of a custom form.
		/// </summary>
		public object Add([Optional] object Type)
		{
			OlItemType type = Type is OlItemType || Type is int ? (OlItemType)Type : folder.DefaultItemType;
			return OutlookItem.Create(type, folder);
		}

		/// <summary>
		/// Only one exact equality of the form [Name] = 'value' is understood, with '' standing for
		/// a quote, so [Subject] = 'It''s' looks for It's. It is compared ordinally against stored
		/// properties, and no match gives null. Outlook's Find takes the full filter syntax, with
		/// other operators and AND/OR.
		/// </summary>
		public object Find(string Filter)
		{
			Match match = filterRegex.Match(Filter ?? "");
			if (!match.Success)
				throw new COMException("Cannot parse condition. Error at \"" + Filter + "\".", unchecked((int)0x80020009));
			string value = match.Groups[2].Value.Replace("''", "'");
			return this.Cast<OutlookItem>().FirstOrDefault(item => item.Get(match.Groups[1].Value) == value);
		}

		public object GetFirst()
		{
			return this.Cast<object>().FirstOrDefault();
		}

		public void Remove(int Index)
		{
			string[] files = Files();
			if (Index < 1 || Index > files.Length)
				throw new COMException("Array index out of bounds.", unchecked((int)0x8002000B));
			File.Delete(files[Index - 1]);
		}

		/// <summary>
		/// Items come in ordinal file-name order, which for files made by Save follows their UTC
		/// tick prefix. Outlook gives no set order until Items.Sort is called.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (string file in Files())
				yield return OutlookItem.Load(file, folder);
		}
	}

	/// <summary>
	/// Base of the item classes: the properties by name, user properties and attachments, kept in one file per item.
	/// </summary>
	public abstract class OutlookItem
	{
		readonly Dictionary<string, string> properties = new Dictionary<string, string>();
		internal readonly Dictionary<string, object> userProperties = new Dictionary<string, object>();
		internal readonly List<Attachment> attachments = new List<Attachment>();
		internal Folder folder;
		internal string file;

		internal static OutlookItem Create(OlItemType type, Folder folder)
		{
			OutlookItem item;
			switch (type)
			{
				case OlItemType.olAppointmentItem: item = new AppointmentItem(); break;
				case OlItemType.olContactItem: item = new ContactItem(); break;
				case OlItemType.olTaskItem: item = new TaskItem(); break;
				case OlItemType.olMailItem: item = new MailItem(); break;
				// This stub throws for journal, note, post and distribution list items, whereas
				// Outlook creates every one of these types.
				default: throw new COMException("The item type is not supported.", unchecked((int)0x80004001));
			}
			item.folder = folder;
			return item;
		}

		internal static OutlookItem Load(string file, Folder folder)
		{
			XElement root = XElement.Load(file);
			OutlookItem item = Create((OlItemType)Enum.Parse(typeof(OlItemType), "ol" + (string)root.Attribute("Class")), folder);
			item.file = file;
			foreach (XElement e in root.Elements("Property"))
				item.properties[(string)e.Attribute("Name")] = e.Value;
			// After a reload, every user property value is the string that Save wrote, so a number
			// or date set before saving comes back as text. Outlook keeps the property's declared
			// type.
			foreach (XElement e in root.Elements("UserProperty"))
				item.userProperties[(string)e.Attribute("Name")] = e.Value;
			foreach (XElement e in root.Elements("Attachment"))
				item.attachments.Add(new AttachmentClass((string)e.Attribute("FileName"), (string)e.Attribute("DisplayName"), Convert.FromBase64String(e.Value)));
			return item;
		}

		internal string Get([CallerMemberName] string name = null)
		{
			string value;
			return properties.TryGetValue(name, out value) ? value : "";
		}

		internal void Set(string value, [CallerMemberName] string name = null)
		{
			properties[name] = value ?? "";
		}

		internal DateTime GetDate([CallerMemberName] string name = null)
		{
			string value = Get(name);
			return value.Length > 0 ? DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : new DateTime(4501, 1, 1);
		}

		internal void SetDate(DateTime value, [CallerMemberName] string name = null)
		{
			Set(value.ToString("s"), name);
		}

		public string Subject { get { return Get(); } set { Set(value); } }
		public string Body { get { return Get(); } set { Set(value); } }

		public Attachments Attachments { get { return new AttachmentsClass(this); } }

		public UserProperties UserProperties { get { return new UserPropertiesClass(this); } }

		public void Save()
		{
			Directory.CreateDirectory(folder.Dir);
			if (file == null)
				file = Path.Combine(folder.Dir, DateTime.UtcNow.Ticks.ToString("x16") + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xml");
			new XElement("Item", new XAttribute("Class", GetType().Name),
				properties.Select(p => new XElement("Property", new XAttribute("Name", p.Key), p.Value)),
				userProperties.Select(p => new XElement("UserProperty", new XAttribute("Name", p.Key), Convert.ToString(p.Value))),
				attachments.Cast<AttachmentClass>().Select(a => new XElement("Attachment", new XAttribute("FileName", a.FileName), new XAttribute("DisplayName", a.DisplayName ?? ""), Convert.ToBase64String(a.Data)))
			).Save(file);
		}

		/// <summary>
		/// The inspector is a read-only view of the item with a Save button; it is shown modally.
		/// </summary>
		public void Display([Optional] object Modal)
		{
			// Modal is ignored and the dialog always blocks. Outlook shows the inspector
			// modelessly unless Modal is true.
			using (InspectorForm form = new InspectorForm(this, properties))
				form.ShowDialog();
		}
	}

	public class ContactItem : OutlookItem
	{
		public string BillingInformation { get { return Get(); } set { Set(value); } }
		public string Categories { get { return Get(); } set { Set(value); } }
		public string Companies { get { return Get(); } set { Set(value); } }
		public string Mileage { get { return Get(); } set { Set(value); } }
		public string AssistantName { get { return Get(); } set { Set(value); } }
		public string AssistantTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string Business2TelephoneNumber { get { return Get(); } set { Set(value); } }
		public string BusinessAddress { get { return Get(); } set { Set(value); } }
		public string BusinessAddressCity { get { return Get(); } set { Set(value); } }
		public string BusinessAddressCountry { get { return Get(); } set { Set(value); } }
		public string BusinessAddressPostalCode { get { return Get(); } set { Set(value); } }
		public string BusinessAddressPostOfficeBox { get { return Get(); } set { Set(value); } }
		public string BusinessAddressState { get { return Get(); } set { Set(value); } }
		public string BusinessAddressStreet { get { return Get(); } set { Set(value); } }
		public string BusinessFaxNumber { get { return Get(); } set { Set(value); } }
		public string BusinessHomePage { get { return Get(); } set { Set(value); } }
		public string BusinessTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string CallbackTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string CarTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string CompanyMainTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string CompanyName { get { return Get(); } set { Set(value); } }
		public string ComputerNetworkName { get { return Get(); } set { Set(value); } }
		public string CustomerID { get { return Get(); } set { Set(value); } }
		public string Department { get { return Get(); } set { Set(value); } }
		public string Email1Address { get { return Get(); } set { Set(value); } }
		public string Email1AddressType { get { return Get(); } set { Set(value); } }
		public string Email1DisplayName { get { return Get(); } set { Set(value); } }
		public string Email2Address { get { return Get(); } set { Set(value); } }
		public string Email2AddressType { get { return Get(); } set { Set(value); } }
		public string Email2DisplayName { get { return Get(); } set { Set(value); } }
		public string Email3Address { get { return Get(); } set { Set(value); } }
		public string Email3AddressType { get { return Get(); } set { Set(value); } }
		public string Email3DisplayName { get { return Get(); } set { Set(value); } }
		public string FileAs { get { return Get(); } set { Set(value); } }
		public string FirstName { get { return Get(); } set { Set(value); } }
		public string FTPSite { get { return Get(); } set { Set(value); } }
		public string GovernmentIDNumber { get { return Get(); } set { Set(value); } }
		public string Hobby { get { return Get(); } set { Set(value); } }
		public string Home2TelephoneNumber { get { return Get(); } set { Set(value); } }
		public string HomeAddress { get { return Get(); } set { Set(value); } }
		public string HomeAddressCity { get { return Get(); } set { Set(value); } }
		public string HomeAddressCountry { get { return Get(); } set { Set(value); } }
		public string HomeAddressPostalCode { get { return Get(); } set { Set(value); } }
		public string HomeAddressPostOfficeBox { get { return Get(); } set { Set(value); } }
		public string HomeAddressState { get { return Get(); } set { Set(value); } }
		public string HomeAddressStreet { get { return Get(); } set { Set(value); } }
		public string HomeFaxNumber { get { return Get(); } set { Set(value); } }
		public string HomeTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string Initials { get { return Get(); } set { Set(value); } }
		public string InternetFreeBusyAddress { get { return Get(); } set { Set(value); } }
		public string ISDNNumber { get { return Get(); } set { Set(value); } }
		public string JobTitle { get { return Get(); } set { Set(value); } }
		public string Language { get { return Get(); } set { Set(value); } }
		public string LastName { get { return Get(); } set { Set(value); } }
		public string MailingAddress { get { return Get(); } set { Set(value); } }
		public string MailingAddressCity { get { return Get(); } set { Set(value); } }
		public string MailingAddressCountry { get { return Get(); } set { Set(value); } }
		public string MailingAddressPostalCode { get { return Get(); } set { Set(value); } }
		public string MailingAddressPostOfficeBox { get { return Get(); } set { Set(value); } }
		public string MailingAddressState { get { return Get(); } set { Set(value); } }
		public string MailingAddressStreet { get { return Get(); } set { Set(value); } }
		public string ManagerName { get { return Get(); } set { Set(value); } }
		public string MiddleName { get { return Get(); } set { Set(value); } }
		public string MobileTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string NetMeetingAlias { get { return Get(); } set { Set(value); } }
		public string NetMeetingServer { get { return Get(); } set { Set(value); } }
		public string NickName { get { return Get(); } set { Set(value); } }
		public string OfficeLocation { get { return Get(); } set { Set(value); } }
		public string OrganizationalIDNumber { get { return Get(); } set { Set(value); } }
		public string OtherAddress { get { return Get(); } set { Set(value); } }
		public string OtherAddressCity { get { return Get(); } set { Set(value); } }
		public string OtherAddressCountry { get { return Get(); } set { Set(value); } }
		public string OtherAddressPostalCode { get { return Get(); } set { Set(value); } }
		public string OtherAddressPostOfficeBox { get { return Get(); } set { Set(value); } }
		public string OtherAddressState { get { return Get(); } set { Set(value); } }
		public string OtherAddressStreet { get { return Get(); } set { Set(value); } }
		public string OtherFaxNumber { get { return Get(); } set { Set(value); } }
		public string OtherTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string PagerNumber { get { return Get(); } set { Set(value); } }
		public string PersonalHomePage { get { return Get(); } set { Set(value); } }
		public string PrimaryTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string Profession { get { return Get(); } set { Set(value); } }
		public string RadioTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string Spouse { get { return Get(); } set { Set(value); } }
		public string Suffix { get { return Get(); } set { Set(value); } }
		public string TelexNumber { get { return Get(); } set { Set(value); } }
		public string Title { get { return Get(); } set { Set(value); } }
		public string TTYTDDTelephoneNumber { get { return Get(); } set { Set(value); } }
		public string UserCertificate { get { return Get(); } set { Set(value); } }
		public string WebPage { get { return Get(); } set { Set(value); } }
		public string YomiCompanyName { get { return Get(); } set { Set(value); } }
		public string YomiFirstName { get { return Get(); } set { Set(value); } }
		public string YomiLastName { get { return Get(); } set { Set(value); } }
		public string IMAddress { get { return Get(); } set { Set(value); } }
		public string User1 { get { return Get(); } set { Set(value); } }
		public string User2 { get { return Get(); } set { Set(value); } }
		public string User3 { get { return Get(); } set { Set(value); } }
		public string User4 { get { return Get(); } set { Set(value); } }
		public string ReferredBy { get { return Get(); } set { Set(value); } }
	}

	public class AppointmentItem : OutlookItem
	{
		public DateTime Start { get { return GetDate(); } set { SetDate(value); } }
		public DateTime End { get { return GetDate(); } set { SetDate(value); } }
		public bool ReminderSet { get { return Get() == "True"; } set { Set(value.ToString()); } }
		public int ReminderMinutesBeforeStart { get { return Get().Length > 0 ? int.Parse(Get()) : 15; } set { Set(value.ToString()); } }
	}

	public interface _TaskItem
	{
		void Display([Optional] object Modal);
	}

	public class TaskItem : OutlookItem, _TaskItem
	{
		public DateTime StartDate { get { return GetDate(); } set { SetDate(value); } }
		public DateTime DueDate { get { return GetDate(); } set { SetDate(value); } }
		public DateTime ReminderTime { get { return GetDate(); } set { SetDate(value); } }
		public bool ReminderSet { get { return Get() == "True"; } set { Set(value.ToString()); } }
	}

	public interface Inspector
	{
	}

	class InspectorClass : Inspector
	{
	}

	public class MailItem : OutlookItem
	{
		/// <summary>
		/// What a new HTML mail holds once its inspector exists: Outlook's empty paragraph where the caret stands.
		/// </summary>
		const string NewHTMLBody = "<html xmlns:o=\"urn:schemas-microsoft-com:office:office\">\r\n<head>\r\n<style>\r\np.MsoNormal {margin:0cm;}\r\n</style>\r\n</head>\r\n<body lang=DE>\r\n<div class=WordSection1>\r\n<p class=MsoNormal><o:p>&nbsp;</o:p></p>\r\n</div>\r\n</body>\r\n</html>\r\n";

		public string To { get { return Get(); } set { Set(value); } }
		public string CC { get { return Get(); } set { Set(value); } }
		public string BCC { get { return Get(); } set { Set(value); } }
		public string HTMLBody { get { return Get(); } set { Set(value); } }

		public OlBodyFormat BodyFormat
		{
			get { return Get().Length > 0 ? (OlBodyFormat)Enum.Parse(typeof(OlBodyFormat), Get()) : OlBodyFormat.olFormatHTML; }
			set { Set(value.ToString()); }
		}

		public Inspector GetInspector
		{
			get
			{
				if (BodyFormat == OlBodyFormat.olFormatHTML && HTMLBody.Length == 0)
					HTMLBody = NewHTMLBody;
				return new InspectorClass();
			}
		}
	}

	public interface UserProperties
	{
		UserProperty Find(string Name, [Optional] object Custom);
	}

	public interface UserProperty
	{
		string Name { get; }
		object Value { get; set; }
	}

	class UserPropertiesClass : UserProperties
	{
		readonly OutlookItem item;

		internal UserPropertiesClass(OutlookItem item)
		{
			this.item = item;
		}

		public UserProperty Find(string Name, [Optional] object Custom)
		{
			return item.userProperties.ContainsKey(Name) ? new UserPropertyClass(item, Name) : null;
		}
	}

	class UserPropertyClass : UserProperty
	{
		readonly OutlookItem item;

		internal UserPropertyClass(OutlookItem item, string name)
		{
			this.item = item;
			Name = name;
		}

		public string Name { get; private set; }

		public object Value
		{
			get { return item.userProperties[Name]; }
			set { item.userProperties[Name] = value; }
		}
	}

	public interface Attachments : IEnumerable
	{
		int Count { get; }
		Attachment this[object Index] { get; }
		Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName);
		void Remove(int Index);
	}

	public interface Attachment
	{
		string FileName { get; }
		string DisplayName { get; }
	}

	class AttachmentClass : Attachment
	{
		internal readonly byte[] Data;

		internal AttachmentClass(string fileName, string displayName, byte[] data)
		{
			FileName = fileName;
			DisplayName = displayName;
			Data = data;
		}

		public string FileName { get; private set; }
		public string DisplayName { get; private set; }
	}

	class AttachmentsClass : Attachments
	{
		readonly OutlookItem item;

		internal AttachmentsClass(OutlookItem item)
		{
			this.item = item;
		}

		public int Count { get { return item.attachments.Count; } }

		public Attachment this[object Index] { get { return item.attachments[Convert.ToInt32(Index) - 1]; } }

		/// <summary>
		/// Source must be a path string here, and Type and Position are ignored, so the file's
		/// bytes are always copied in by value. Outlook also takes an item as Source and can attach
		/// by reference or embed an item when Type asks for it.
		/// </summary>
		public Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName)
		{
			string path = (string)Source;
			Attachment attachment = new AttachmentClass(Path.GetFileName(path), DisplayName as string ?? Path.GetFileName(path), File.ReadAllBytes(path));
			item.attachments.Add(attachment);
			return attachment;
		}

		public void Remove(int Index)
		{
			item.attachments.RemoveAt(Index - 1);
		}

		public IEnumerator GetEnumerator()
		{
			return item.attachments.GetEnumerator();
		}
	}

	/// <summary>
	/// Lets callers release the objects they got from this stand-in the way they release Outlook's COM objects:
	/// COM objects are released, the stand-in's managed objects need nothing.
	/// </summary>
	public static class ComObject
	{
		public static int ReleaseComObject(object o)
		{
			return Marshal.IsComObject(o) ? Marshal.ReleaseComObject(o) : 0;
		}

		public static int FinalReleaseComObject(object o)
		{
			return Marshal.IsComObject(o) ? Marshal.FinalReleaseComObject(o) : 0;
		}
	}

	static class Store
	{
		internal static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("OUTLOOK_STORE_DIR");
				return string.IsNullOrEmpty(root) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Outlook", "Store") : root;
			}
		}

		internal static void Open()
		{
			foreach (string name in new[] { "Calendar", "Contacts", "Tasks", "Drafts" })
				Directory.CreateDirectory(Path.Combine(Root, name));
		}

		internal static string PathOf(string id)
		{
			return Path.Combine(Root, id.Replace('\\', '/'));
		}

		internal static Folder DefaultFolderOf(OlItemType type)
		{
			Open();
			switch (type)
			{
				case OlItemType.olAppointmentItem: return new Folder("Calendar");
				case OlItemType.olContactItem: return new Folder("Contacts");
				case OlItemType.olTaskItem: return new Folder("Tasks");
				default: return new Folder("Drafts");
			}
		}
	}

	class PickFolderForm : Form
	{
		readonly ListBox list = new ListBox { Dock = DockStyle.Fill };
		internal MAPIFolder Picked;

		internal PickFolderForm()
		{
			Store.Open();
			Text = "Ordner auswählen";
			ClientSize = new System.Drawing.Size(320, 240);
			StartPosition = FormStartPosition.CenterScreen;
			foreach (string dir in Directory.GetDirectories(Store.Root, "*", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal))
				list.Items.Add(dir.Substring(Store.Root.Length).Trim('/'));
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
			Button cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK" };
			ok.Click += (s, e) => { if (list.SelectedItem != null) { Picked = new Folder((string)list.SelectedItem); DialogResult = DialogResult.OK; } };
			list.DoubleClick += (s, e) => ok.PerformClick();
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(list);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}

	class InspectorForm : Form
	{
		internal InspectorForm(OutlookItem item, Dictionary<string, string> properties)
		{
			Text = item.GetType().Name + " - " + item.Subject;
			ClientSize = new System.Drawing.Size(560, 400);
			StartPosition = FormStartPosition.CenterScreen;
			TextBox view = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
			view.Text = string.Join("\r\n", properties.Select(p => p.Key + ": " + p.Value.Replace("\r\n", "\n").Replace("\n", "\r\n\t"))
				.Concat(item.userProperties.Select(p => p.Key + " (user): " + p.Value))
				.Concat(item.attachments.Select(a => "Attachment: " + a.FileName + " (" + a.DisplayName + ")")));
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
			Button close = new Button { Text = "Schließen", DialogResult = DialogResult.Cancel };
			Button save = new Button { Text = "Speichern" };
			save.Click += (s, e) => { item.Save(); save.Enabled = false; };
			buttons.Controls.Add(close);
			buttons.Controls.Add(save);
			Controls.Add(view);
			Controls.Add(buttons);
			CancelButton = close;
		}
	}
}
