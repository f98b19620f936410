/*
 * Produces an HTML system report. It runs msinfo32 with /report into a temporary file, waits for
 * the process to exit, and converts the tab-separated text into headings and tables. Detect stores
 * the HTML, or an error text, in msinfoResult and then stores its hash. The external process, its
 * output drain thread and the temporary file all live within one call of _GetAdvancedSystemInfo,
 * which cleans them up in finally.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Security.Policy;
using System.Windows.Forms;
using System.Text;
using System.IO;
using DalvaFen;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DalvaFen.Detectors;
using System.Management;
using DalvaFen.Detectors;

namespace DalvaFen.Detectors
{
	class MSInfo32 : DetectInformationBase
	{
		/// <summary>
		/// Holds either the HTML report or a text starting with "Error: "; empty until Detect runs.
		/// </summary>
		public string msinfoResult = "";


		public override Int32 GetHashCode()
		{
			// Starts from zero rather than the base hash, so only the report text contributes.
			Int32 hashCode = 0;
			if (msinfoResult != null) hashCode = hashCode ^ msinfoResult.GetHashCode();
			return hashCode;
		}

		public override void Detect()
		{
			msinfoResult = _GetAdvancedSystemInfo();
			HashCode = GetHashCode();
        }

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();
			return listViewItems.ToArray();
		}

		private String _GetAdvancedSystemInfo()
		{
			string tempFile = null;
			var msInfo32Proc = new Process();
			try
			{
				string result = string.Empty;
				// Prefers the copy under the system directory and otherwise uses the shared
				// program files path without checking it. A missing file then surfaces as an
				// exception from Start, which becomes an "Error: " string below.
				if (File.Exists(Environment.ExpandEnvironmentVariables(@"%SystemRoot%\System32\msinfo32.exe")))
				{
					msInfo32Proc.StartInfo.FileName = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\System32\msinfo32.exe");
				}
				else
				{
					msInfo32Proc.StartInfo.FileName = Environment.ExpandEnvironmentVariables(@"%CommonProgramFiles%\Microsoft Shared\MSInfo\msinfo32.exe");
				}

				// A random GUID name in the temp folder receives the report through /report; the
				// finally block deletes it.
				tempFile = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}");

				msInfo32Proc.StartInfo.Arguments = string.Format("/report \"{0}\"", tempFile);
				msInfo32Proc.StartInfo.UseShellExecute = false;
				msInfo32Proc.StartInfo.CreateNoWindow = true;
				msInfo32Proc.StartInfo.RedirectStandardOutput = true;
				msInfo32Proc.StartInfo.RedirectStandardError = false;
				msInfo32Proc.Start();

				var reader650 = new StreamReader(msInfo32Proc.StandardOutput.BaseStream, Encoding.GetEncoding(850));
				// Standard output is redirected, so it is read on a background thread to keep the
				// pipe from filling while the main thread waits. The text collected here is later
				// overwritten by the report file's contents.
				var outputDrain = new Thread(() =>
				{
					try
					{
						while (!reader650.EndOfStream)
						{
							result += ((char)reader650.Read());
							// we wait until all data is read from stream
							if (reader650.EndOfStream)
							{
								Thread.Sleep(50);
							}
						}
					}
					catch
					{
					}
				});
				outputDrain.IsBackground = true;
				outputDrain.Start();

				// Waits at most 300000 ms, which is five minutes; the drain thread is joined only
				// after a normal exit.
				var normalExit = msInfo32Proc.WaitForExit(300000);
				if (normalExit)
				{
					outputDrain.Join();
				}

				while (normalExit && !reader650.EndOfStream)
				{
					result += ((char)reader650.Read());
				}

				if (normalExit)
				{
					// The report file, not standard output, becomes the result.
					var file = new StreamReader(tempFile);
					result = file.ReadToEnd();
					file.Close();

					// Format the text as HTML
					var xmlreplace = new System.Text.RegularExpressions.Regex("\r\nSystem Name:");
					result = xmlreplace.Replace(result, "<br/>System Name:");

					// The wrapper returned below opens an h1 around the report's leading text; the
					// System Summary header closes it and starts the first section heading.
					xmlreplace = new System.Text.RegularExpressions.Regex(@"\[System Summary\]\t\r\n");
					result = xmlreplace.Replace(result, "</h1><h2>System Summary</h2>");

					xmlreplace = new System.Text.RegularExpressions.Regex("\r\n\\[");
					result = xmlreplace.Replace(result, "</table><h2>");

					xmlreplace = new System.Text.RegularExpressions.Regex(@"\]\r\n");
					result = xmlreplace.Replace(result, "</h2><table><tr><td>");

					// These rules run in order, after the section-header rules. For a row
					// "Item\tValue\t\r\n", this rule gives "Item\tValue</td></tr><tr><td>", and
					// the tab rule then gives "Item</td><td>Value</td></tr><tr><td>".
					xmlreplace = new System.Text.RegularExpressions.Regex(@"\t\r\n");
					result = xmlreplace.Replace(result, "</td></tr><tr><td>");

					xmlreplace = new System.Text.RegularExpressions.Regex(@"\t");
					result = xmlreplace.Replace(result, "</td><td>");

					// Line breaks left over after the structural ones have become tags are
					// dropped.
					xmlreplace = new System.Text.RegularExpressions.Regex(@"\r\n");
					result = xmlreplace.Replace(result, "");

					return "<html><head><style type='text/css'>body, table {font-face:'Arial';font-size:10pt;} h1 {font-size:16pt;} h2 {font-size:13pt;}</style></head><body><h1>" + result.Trim() + "</body></html>";
				}
				else
				{
					// On timeout the process is killed; the same error text is returned whether or
					// not Kill succeeds.
					try
					{
						msInfo32Proc.Kill();
						return "Error: Timeout occured.";
					}
					catch
					{
						return "Error: Timeout occured.";
					}
				}
			}
			catch (Exception ex)
			{
				return "Error: " + ex.Message;
			}
			finally
			{
				// Cleanup runs on every path, including timeouts and exceptions, and its own
				// failures are ignored so they cannot replace the returned text.
				try
				{
					if ((tempFile != null) && File.Exists(tempFile))
					{
						File.Delete(tempFile);
					}
					
				}
				catch
				{
				}
				try
				{
					msInfo32Proc.Close();
				}
				catch
				{ }
			}
		}


	}
}
