/*
 * Collects the preview handlers registered under the machine's PreviewHandlers key, then walks
 * every extension key in HKEY_CLASSES_ROOT and attaches each extension to the handler its ShellEx
 * entry names. Detect fills HandlerList, sorts it by handler name and stores a hash of the result,
 * which the list view reports. The tree view gives one node per handler, or a single placeholder
 * node when none were found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
	/// <summary>
	/// Lists the registered shell preview handlers and the file types that use them.
	/// </summary>
	public class PreviewHandlers : DetectInformationBase
	{
		/// <summary>
		/// Subkey path appended to an extension key, as in ".txt\" followed by this path; the
		/// default value found there is compared against the handler IDs.
		/// </summary>
		const string previewHandlerShellEx = @"ShellEx\{8895b1c6-b41f-4c1c-a562-0d564250836f}";

		public List<PreviewHandlerWrapper> HandlerList = new List<PreviewHandlerWrapper>();

		public PreviewHandlers() : base()
		{
			Name = Strings.Preview_Handlers;
		}

		public override void Detect()
		{
			try
			{
				using (var handlersKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\PreviewHandlers"))
				{
					if (handlersKey != null)
					{
						foreach (var clsid in handlersKey.GetValueNames())
						{
							// Passes the value data (empty string when missing) and the value
							// name; the extension loop below matches extensions against handlerID.
							HandlerList.Add(new PreviewHandlerWrapper((handlersKey.GetValue(clsid) ?? "").ToString(), clsid));
						}
					}
				}

				// The file types name their preview handler under ShellEx of the extension key.
				foreach (var extension in Registry.ClassesRoot.GetSubKeyNames().Where(name => name.StartsWith(".")))
				{
					using (var shellExKey = Registry.ClassesRoot.OpenSubKey(extension + "\\" + previewHandlerShellEx))
					{
						var clsid = shellExKey == null ? null : shellExKey.GetValue(null) as string;
						// IDs are compared ignoring case; an extension whose ID is not in
						// HandlerList is skipped.
						var handler = clsid == null ? null : HandlerList.FirstOrDefault(h => string.Equals(h.handlerID, clsid, StringComparison.OrdinalIgnoreCase));
						if (handler != null)
						{
							handler.assocExtensions.Add(extension);
						}
					}
				}
				HandlerList.Sort((h1, h2) => h1.handlerName.CompareTo(h2.handlerName));
				DetectionState = DetectionState.Installed;
			}
			catch (Exception ex)
			{
				DetectionState = DetectionState.Error;
				ErrorMessage = ex.Message;
			}
			finally
			{
				// Runs in finally, so a hash is stored after an error too, covering whatever was
				// collected up to that point.
				HashCode = GetHashCode();
			}
		}

		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();
			foreach (var handler in HandlerList)
			{
				// XOR makes the result independent of list order, and the extension count lets an
				// added or removed association change it.
				hashCode = hashCode ^ handler.handlerName.GetHashCode() ^ handler.handlerID.GetHashCode() ^ handler.assocExtensions.Count;
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			listViewItems.Add(new ListViewItem(new string[] { Strings.Name, Name }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Number_of_entries, HandlerList.Count.ToString() }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				listViewItems.Add(new ListViewItem(new string[] { Strings.Error, ErrorMessage }));
			}

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			var nodes = new List<TreeNode>();
			HandlerList.ForEach(handler => nodes.Add(handler.ToTreeNode()));
			if (nodes.Count == 0)
			{
				nodes.Add(new TreeNodeEx(Strings._No_entries_available_, 2, Strings._No_entries_available_));
			}
			return nodes.ToArray();
		}
	}
}
