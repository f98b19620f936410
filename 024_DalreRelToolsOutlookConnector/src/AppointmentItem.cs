using System;
using System.Reflection;
using System.Runtime.InteropServices;


using System.Globalization;

using Microsoft.Office.Interop.Outlook;



namespace DalreRel.Tools.Outlook.Connector {
public class AppointmentItem {

	public string attachmentDisplayName = "Open this object to see the linked documents inside draderex.erp.";

	public void Add( string subject, string body, string startDate, string endDate, bool remind, bool display, string attachmentFile ) {
		this.AddWithReminder( subject, body, startDate, endDate, remind, 0, display, attachmentFile );
	}

	public void AddWithReminder( string subject, string body, string startDate, string endDate, bool remind, int reminderMinutesBeforeStart, bool display, string attachmentFile ) {
		// A missing end date makes a zero-length appointment that starts and ends at the same
		// moment.
		if( endDate == null || endDate == "" ) {
			endDate = startDate;
		}

		// Outlook's Application class attaches to or starts the local mail client.
		Application appApplication	= new Application();
		Microsoft.Office.Interop.Outlook.AppointmentItem appt		= (Microsoft.Office.Interop.Outlook.AppointmentItem)appApplication.CreateItem( OlItemType.olAppointmentItem );


		if( !string.IsNullOrEmpty( attachmentFile ) ) {
			// olByValue	1	The entire file is added to the item body and is available to the recipient of the item.
			appt.Attachments.Add( attachmentFile, OlAttachmentType.olByValue, 1, this.attachmentDisplayName );
		}

		appt.Subject = subject;
		appt.Body = body;
		// The "s" pattern needs sortable ISO form, e.g. "2024-03-05T14:30:00"; any other shape
		// throws FormatException, and nothing here catches it.
		appt.Start = DateTime.ParseExact( startDate, "s", CultureInfo.InvariantCulture );
		appt.End = DateTime.ParseExact( endDate, "s", CultureInfo.InvariantCulture );
		appt.ReminderSet = remind;
		// Add passes zero, so a reminder set through it fires at the start time.
		appt.ReminderMinutesBeforeStart = reminderMinutesBeforeStart;
		// Saving before Display stores the appointment even when the caller never shows it.
		appt.Save();

		if( display ) {
			appt.Display(null);
		}
	} // end Add

	public void ShowAsDialog( string globalAppointmentId ) {
		if (globalAppointmentId == null)
			throw new ArgumentNullException("globalAppointmentId");

		Application appApplication	= new Application();
		NameSpace nsMapi			= appApplication.GetNamespace( "MAPI" ) as NameSpace;
		// Logon with a dialog allowed and a new session, so a profile prompt can appear when no
		// session exists.
		nsMapi.Logon(null, null, true, true);
		MAPIFolder calFolder		= nsMapi.GetDefaultFolder( OlDefaultFolders.olFolderCalendar );


		// Every calendar item is walked until a match; with no match the method returns quietly
		// and shows nothing.
		foreach( Microsoft.Office.Interop.Outlook.AppointmentItem userApptItem in calFolder.Items ) {


			UserProperty userProp = userApptItem.UserProperties.Find("draderexActivityReportId");
			// The user property is compared to the reference as it stands, so only an exact,
			// case-sensitive match counts.
			if (userProp != null && globalAppointmentId.Equals( userProp.Value ) ) {
				NativeMethods.AllowSetForegroundWindow( uint.MaxValue ); // Lets any process bring its window to the foreground
				userApptItem.Display( Missing.Value );
				return;
			} // end if match
		} // end foreach( AppointmentItem userApptItem in calFolder.Items )
	} // end ShowAsDialog

} // end class AppointmentItem     
} // end namespace DalreRel.Tools.Outlook.Connector
