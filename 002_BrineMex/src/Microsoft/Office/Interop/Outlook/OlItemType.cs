/*
 * Kinds of Outlook item, numbered from 0 in the order written, so olContactItem is 2. The order
 * must match the COM type library.
 */
namespace Microsoft.Office.Interop.Outlook
{
	using System.Runtime.InteropServices;

	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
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
}
