/*
 * Detects the WebView2 runtime. It reads the pv value of its EdgeUpdate client key in the 32-bit
 * registry view and parses it as a Version. A parseable value means Installed, while an
 * unparseable value, a missing key or a missing value means NotInstalled. The list view shows the
 * name, state and stored hash; the version itself only feeds the hash.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using DalvaFen;
using System.Security.Principal;
using System.Security.Policy;
using System.Windows.Forms;
using System.Text;
using DalvaFen;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DalvaFen.Detectors;
using System.Management;
using DalvaFen.Detectors;

namespace DalvaFen.Detectors
{
	public class WebView2 : DetectInformationBase
	{
		public Version webView2Version;

		public WebView2() : base()
		{
			Name = "WebView 2";
		}

		public override void Detect()
		{
			try
			{
				// A missing key or value makes this line throw, and the catch maps that to
				// NotInstalled rather than an error state.
				if (Version.TryParse(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}").GetValue("pv").ToString(), out webView2Version))
				{
					DetectionState = DetectionState.Installed;
				}
				else
				{
					DetectionState = DetectionState.NotInstalled;
				}
			}
			catch
			{
				DetectionState = DetectionState.NotInstalled;
			}

			HashCode = GetHashCode();
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();
						
			// State labels are looked up as DetectionState_ plus the enum name in the Strings
			// resources.
			var _rm = new System.Resources.ResourceManager("DalvaFen.Properties.Strings", this.GetType().Assembly);

			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Name, Name }));
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Detection_state, _rm.GetString("DetectionState_" + DetectionState.ToString()) }));
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Hash_code, this.HashCode.ToString() }));

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			return new TreeNode[0];
		}

		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// When parsing failed, webView2Version stays null and only the base hash is used.
		/// </summary>
		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();

			if (webView2Version != null)
			{
				hashCode = hashCode ^ webView2Version.GetHashCode();
			}

			return hashCode;
		}
	}
}
