/*
 * Detect copies the entries of one named Windows event log into Entries, filtered by age unless
 * the static switch is set, sorts them newest first and stores their hash code whatever the
 * outcome. The list view shows the name, count, hash and any error, and the tree view shows one
 * node per entry. GetDisplayState compares the stored hash with a fresh one to flag entries that
 * changed after Detect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
	/// <summary>
	/// Reads the entries of the event log "draderex", by default only those of the last 30 days;
	/// Detection > Remove Eventlog Timespan Limit reads all of them.
	/// </summary>
	public class Eventlog : DetectInformationBase
	{
		/// <summary>
		/// A plain copy of the fields kept from each EventLogEntry.
		/// </summary>
		public class EventlogEntry
		{
			public EventLogEntryType EntryType;
			public DateTime TimeGenerated;
			public string Source;
			public long InstanceId;
			public string Message;
		}

		public const string LogName = "draderex";

		/// <summary>
		/// Set by the main form's menu; not part of a saved detection.
		/// </summary>
		public static bool NoTimespanLimit = false;

		public List<EventlogEntry> Entries = new List<EventlogEntry>();

		public Eventlog() : base()
		{
			Name = Strings.Event_Log;
		}

		public override void Detect()
		{
			try
			{
				// A missing log counts as NotInstalled with an error message rather than Error;
				// finally still stores the hash of the empty list.
				if (!EventLog.Exists(LogName))
				{
					DetectionState = DetectionState.NotInstalled;
					ErrorMessage = Strings.Event_log_draderex_not_found_;
					return;
				}

				// Example: with the switch off, an entry from 31 days ago is older than the limit
				// and skipped, while DateTime.MinValue lets every entry through; both sides are
				// local times.
				DateTime limit = NoTimespanLimit ? DateTime.MinValue : DateTime.Now.AddDays(-30);
				using (EventLog log = new EventLog(LogName))
				{
					foreach (EventLogEntry entry in log.Entries)
					{
						if (entry.TimeGenerated < limit)
						{
							continue;
						}
						Entries.Add(new EventlogEntry { EntryType = entry.EntryType, TimeGenerated = entry.TimeGenerated, Source = entry.Source, InstanceId = entry.InstanceId, Message = StringHelper.NormalizeAnsi(entry.Message) });
					}
				}
				// newest first
				Entries.Sort((e1, e2) => e2.TimeGenerated.CompareTo(e1.TimeGenerated));
				DetectionState = DetectionState.Installed;
			}
			catch (Exception ex)
			{
				// A failure part way keeps the entries added so far, and the hash stored in
				// finally covers them.
				DetectionState = DetectionState.Error;
				ErrorMessage = ex.Message;
			}
			finally
			{
				HashCode = GetHashCode();
			}
		}

		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();
			foreach (var entry in Entries)
			{
				// XOR per entry of time and message hashes: order does not matter, two entries
				// with equal time and message cancel out, and a null message counts as empty.
				hashCode = hashCode ^ entry.TimeGenerated.GetHashCode() ^ (entry.Message ?? "").GetHashCode();
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			listViewItems.Add(new ListViewItem(new string[] { Strings.Name, LogName }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Number_of_entries, Entries.Count.ToString() }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				listViewItems.Add(new ListViewItem(new string[] { Strings.Error, ErrorMessage }));
			}

			return listViewItems.ToArray();
		}

		/// <summary>
		/// One node per entry with the entry type's icon (3 information, 4 warning, 5 error).
		/// </summary>
		public override TreeNode[] ToTreeNodes()
		{
			var nodes = new List<TreeNode>();

			// With an error message, the error node comes first and any entries still follow; the
			// placeholder appears only when there is neither an error nor any entry.
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				nodes.Add(new TreeNodeEx(ErrorMessage, 1, ErrorMessage));
			}
			else if (Entries.Count == 0)
			{
				nodes.Add(new TreeNodeEx(Strings._No_entries_available_, 0, Strings._No_entries_available_));
			}
			foreach (var entry in Entries)
			{
				// Any type other than Error or Warning, audit types included, gets the information
				// icon.
				int icon = entry.EntryType == EventLogEntryType.Error ? (int)DisplayState.EventLogError : entry.EntryType == EventLogEntryType.Warning ? (int)DisplayState.EventLogWarning : (int)DisplayState.EventLogInformation;
				nodes.Add(new TreeNodeEx(entry.TimeGenerated.ToString() + " - " + entry.Source, icon, entry.Message));
			}

			return nodes.ToArray();
		}

		public override DisplayState GetDisplayState()
		{
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				// An error message outranks a hash mismatch.
				return DisplayState.NotAvailable;
			}
			if (HashCode != GetHashCode())
			{
				return DisplayState.Warning;
			}
			return DisplayState.Ok;
		}
	}
}
