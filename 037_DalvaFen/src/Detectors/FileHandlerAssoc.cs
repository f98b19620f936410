/*
 * Records how a fixed set of file extensions and URL protocols are registered with Windows. Detect
 * first walks the extensions. Each key's default value gives a ProgID, and the ProgID's
 * shell\open\command gives the command; the ProgID's COM server paths and the extension's own
 * shell subkey serve as fallbacks. It then probes the known and registered protocol names the same
 * way. Every result goes into FileList, which GetHashCode folds into the stored HashCode and
 * ToTreeNodes turns into one node per entry.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalvaFen.Detectors
{
	public class FileHandlerAssoc : DetectInformationBase
	{
		/// <summary>
		/// Extensions probed under HKEY_CLASSES_ROOT in this order; each one produces exactly one
		/// FileList entry, even when its key is absent.
		/// </summary>
		readonly string[] fileExtensions = new string[] { ".draderex", ".amsdoc", ".amsdocument", ".amsrtf", ".amsver", ".amsws" };

		/// <summary>
		/// Protocol names probed in the second pass: the fixed known names merged with subkey names
		/// found in the registry, filled inside Detect.
		/// </summary>
		private string[] handlers;

		/// <summary>
		/// Results of both passes in probe order, extensions first and then URL handlers; read by
		/// GetHashCode and ToTreeNodes.
		/// </summary>
		public List<FileHandlerAssocWrapper> FileList = new List<FileHandlerAssocWrapper>();

		public FileHandlerAssoc() : base()
		{
			Name = Properties.Strings.File_and_Handler_Associations;
		}

		public override void Detect()
		{
			try
			{
				foreach (var fileExtension in fileExtensions)
				{
					// Null when the extension is not registered. The guarded reads below then
					// throw, get caught and leave their values empty, so a row with empty ProgID,
					// content type and command is still added.
					var keyClassesRoot = Registry.ClassesRoot.OpenSubKey(fileExtension);

					String progIDValue = "";
					try
					{
						// The key's default value names the ProgID that the command lookups below
						// start from.
						progIDValue = StringHelper.NormalizeAnsi((keyClassesRoot.GetValue(null) ?? "").ToString());
					}
					catch { }

					String contentTypeValue = "";
					try
					{
						// The value name is matched ignoring case before reading, so a missing
						// value leaves the content type empty.
						if (keyClassesRoot.GetValueNames().Any(name => String.Equals(name, "Content Type", StringComparison.InvariantCultureIgnoreCase)))
						{
							contentTypeValue = StringHelper.NormalizeAnsi((keyClassesRoot.GetValue("Content Type")).ToString());
						}

					}
					catch { }

					string commandValue = "";

					if (progIDValue != "")
					{
						try
						{
							using (var keyCommand = Registry.ClassesRoot.OpenSubKey(progIDValue + "\\shell\\open\\command"))
							{
								if (keyCommand != null)
								{
									commandValue = StringHelper.NormalizeAnsi((keyCommand.GetValue(null) ?? "").ToString());
								}
							}
						}
						catch
						{
						}

						// There is no open command under the ProgID, so fall back to its COM
						// class: read ProgID\CLSID and describe whichever server paths exist.
						if (commandValue == "")
						{
							try
							{
								string clsid = Registry.ClassesRoot.OpenSubKey(progIDValue + "\\CLSID").GetValue(null).ToString();
								string inprocServer32 = "";
								string localServer32 = "";
								try
								{
									using (var keyInprocServer32 = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid + "\\InprocServer32"))
									{
										if (keyInprocServer32 != null)
										{
											inprocServer32 = (StringHelper.NormalizeAnsi((keyInprocServer32.GetValue(null) ?? "").ToString()));
										}
									}
								}
								catch { }
								try
								{
									using (var keyLocalServer32 = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid + "\\LocalServer32"))
									{
										if (keyLocalServer32 != null)
										{
											localServer32 = (StringHelper.NormalizeAnsi((keyLocalServer32.GetValue(null) ?? "").ToString()));
										}
									}
								}
								catch { }
								// Each server part is appended only when non-empty, and
								// String.Format ignores unused arguments. With only LocalServer32
								// set, the result is "CLSID: <clsid> - LocalServer32: <path>".
								commandValue = String.Format("CLSID: {0}" + (inprocServer32 != "" ? @" - InprocServer32: {1}" : "") + (localServer32 != "" ? @" - LocalServer32: {2}" : ""), clsid, inprocServer32, localServer32);
							}
							catch
							{
								// A missing ProgID\CLSID key throws on the line above and leaves
								// the command empty.
								commandValue = "";
							}
						}
					}
					else if (keyClassesRoot != null)
					{
						// this is maybe a broken file type association
						foreach (var subkeyname in keyClassesRoot.GetSubKeyNames())
						{
							try
							{
								// Only a subkey named shell, in any case, is examined. The first
								// verb under it is used, and the default value of that verb's
								// command subkey becomes the command. Any failure, such as a shell
								// key with no verbs, resets the command to empty.
								if (subkeyname.ToLower() == "shell")
								{
									RegistryKey shellsubKey;
									shellsubKey = keyClassesRoot.OpenSubKey(subkeyname);

									var subNames1 = shellsubKey.GetSubKeyNames();
									RegistryKey shellsubKey1;
									shellsubKey1 = shellsubKey.OpenSubKey(subNames1[0]);

									foreach (var subkeyname1 in shellsubKey1.GetSubKeyNames())
									{
										if (subkeyname1.ToLower() == "command")
										{
											commandValue = StringHelper.NormalizeAnsi((shellsubKey1.OpenSubKey(subkeyname1)).GetValue(null).ToString());
										}
									}
								}

							}
							catch
							{
								commandValue = "";
							}
						}
					}

					FileList.Add(new FileHandlerAssocWrapper(fileExtension, AssocType.FileExtension, progIDValue, contentTypeValue, commandValue));
				}

				// Registered protocol names are the subkey names of this key in the 32-bit
				// registry view; when the key is absent, only the known names are probed.
				var handlerKey = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Example Vendor\draderex.Menu\Protocols");

				var knownProtocols = new List<String>();
				knownProtocols.Add(@"draderex");
				knownProtocols.Add(@"amsdoc");

				var registeredProtocols = new List<String>();

				if (handlerKey != null)
				{
					foreach (var proto in handlerKey.GetSubKeyNames())
					{
						registeredProtocols.Add(proto);
					}
				}

				// Union keeps the known names first and drops exact duplicates.
				handlers = knownProtocols.Union(registeredProtocols).ToArray();

				foreach (var handler in handlers)
				{
					String progIDValue = "";
					string commandValue = "";

					// For a protocol, the HKEY_CLASSES_ROOT key is named after the protocol
					// itself, so the default value and shell\open\command are read from it
					// directly; the content type column gets a placeholder.
					using (var handlerProgIDKey = Registry.ClassesRoot.OpenSubKey(handler))
					{
						try
						{
							if (handlerProgIDKey != null)
							{
								progIDValue = StringHelper.NormalizeAnsi((handlerProgIDKey.GetValue(null) ?? "").ToString());
							}
						}
						catch { }

						try
						{
							using (var keyCommand = Registry.ClassesRoot.OpenSubKey(handler + "\\shell\\open\\command"))
							{
								if (keyCommand != null)
								{
									commandValue = StringHelper.NormalizeAnsi((keyCommand.GetValue(null) ?? "").ToString());
								}
							}
						}
						catch
						{
						}
					}

					FileList.Add(new FileHandlerAssocWrapper(handler, AssocType.URLHandler, progIDValue, "---", commandValue));
				}
			}
			catch
			{ }
			finally
			{
				// Runs even when the outer catch swallowed an error, so HashCode reflects whatever
				// entries were added before the failure.
				HashCode = GetHashCode();
			}
		}

		/// <summary>
		/// XOR of the base hash with each entry's hash, so the result does not depend on entry
		/// order.
		/// </summary>
		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();
			foreach (var element in FileList)
			{
				hashCode = hashCode ^ element.GetHashCode();
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Name, Name }));
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Hash_code, this.HashCode.ToString() }));

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			var items = new List<TreeNode>();

			foreach (var element in FileList)
			{
				items.Add(element.ToTreeNode());
			}

			return items.ToArray();
		}

		/// <summary>
		/// Ok regardless of which associations were found.
		/// </summary>
		public override DisplayState GetDisplayState()
		{
			return DisplayState.Ok;
		}
	}

}
