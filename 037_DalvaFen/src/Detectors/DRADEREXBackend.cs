/*
 * Gathers diagnostic data about a backend installation for display in list views. Detect finds the
 * backend folder, reads the mandant.ini database location, queries SQL Server for configuration
 * and 30-day protocol records, and scans sibling ERR, installedUpdates and PRO folders for logs
 * and update files. Each section that fails records its message in errorKvpList under a fixed key
 * and usually sets its list to null. The ToListViewItems-style methods and GetDisplayState methods
 * read these lists and that error list afterwards, so they show useful results only once Detect
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using DalreRel.Tools.LinkHelper;

using syneNor.Win32.Interop;
using static syneNor.Win32.Interop.Kernel32;
using static syneNor.Win32.Interop.Mpr;

using DalvaFen.Properties;

using RequiredClientVersion;

namespace DalvaFen.Detectors
{
	#region implemented classes

	public class DRADEREXBackend : DRADEREXSimpleDetection
	{
		/// <summary>
		/// Created again on every ToListViewItems call; it is used only there, to turn a detection
		/// state into display text.
		/// </summary>
		private ResourceManager rm;

		/// <summary>
		/// The same instance is also the last entry of Components, so the file information Detect
		/// loads into it shows up in both places.
		/// </summary>
		public DetectionFileInfo MandantIni;

		public string BackendPath;
		public string BackendNetPath;
		public string DatabaseServer;
		public string DatabaseName;
		public string RequiredClientVersion;
		public string RequiredClientVersionBackend;
		public string RequiredClientVersionDalreRel;

		/// <summary>
		/// ANWENDER is always empty for AMSD950 rows, so the union keeps the two tables apart by
		/// that column. Layout-type VALUE entries, chart and pivot CFG_PARAMs and any CFG_PARAM
		/// listed in SYSD950 with TYPE 'P' are left out. NULL values are returned as empty strings
		/// so the reader's GetString calls never see DBNull.
		/// </summary>
		const string sqlConfig = @"WITH A AS ( 
			  SELECT 
				'' AS ANWENDER, BEREICH, CFG_PARAM, ISNULL(VALUE, '') AS VALUE, ISNULL(LONGVALUE, '') AS LONGVALUE
				FROM AMSD950 
			  UNION ALL 
			  SELECT 
				ANWENDER, BEREICH, CFG_PARAM, ISNULL(VALUE, '') AS VALUE, ISNULL(LONGVALUE, '') AS LONGVALUE
				FROM AMSD955
			  ) 
			  SELECT * FROM A 
			  WHERE 
				VALUE NOT IN 
				('Layout Information', 'Info Menu Layout', 'Scale Information', 'Split Information', 'SSRS Parameters', 'Druck Layout Informa') 
			  AND 
				CFG_PARAM NOT IN 
				('CHART_CONFIG', 'PIVOT_CONFIG') 
			  AND 
				CFG_PARAM NOT IN 
				(SELECT CFG_PARAM FROM SYSD950 WHERE TYPE = 'P')";
		
		#region error dictionary
		/// <summary>
		/// Error messages per data section, keyed "Config", "Protocols", "ErrorLogs",
		/// "InstalledUpdates" or "UpdateProtocols". The presence of a key, not its value, decides
		/// the error display in simpleListViewItems and GetDisplayStateSimple.
		/// </summary>
		public List<KeyValuePair<string, string>> errorKvpList = new List<KeyValuePair<string, string>>();
		#endregion

		#region dalreRelFeatures
		public List<galreTro> dalreRelFeatures = new List<galreTro>();
		#endregion

		#region installedUpdates

		public List<InstalledUpdatesWrapper> installedUpdates = new List<InstalledUpdatesWrapper>();
		#endregion

		#region DRADEREX Configuration

		/// <summary>
		/// Set to null when the query returns no rows or fails, so an empty result and an error
		/// both reach ConfigurationToListViewItems as null.
		/// </summary>
		public List<ixriRa> configParams = new List<ixriRa>();
		#endregion

		#region protocols

		public List<obveNix> protocolHeaders = new List<obveNix>();
		#endregion

		#region DRADEREX Error-Logs

		public List<zentaRex> errorLogs = new List<zentaRex>();
		#endregion

		#region update protocols

		public List<galsaTra> updateProtocols = new List<galsaTra>();
		#endregion

		public DRADEREXBackend()
		{
			Name = "draderex.Backend";
			Feature = null;

			KeyComponentCode = "{91C46813-D0DB-4EC5-98C4-420E8A858063}";

			MandantIni = new DetectionFileInfo(FileInfoType.DataFile | FileInfoType.TextFile, "", "mandant.ini");

			// Thirty-three slots: thirty-two files looked up by name in the backend folder, plus
			// the shared MandantIni at index 32.
			DetectionFileInfo[] comp = new DetectionFileInfo[33];
			comp[0] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "DRADEREX.exe");
			comp[1] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSADSAX.exe");
			comp[2] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSADSTB.exe");
			comp[3] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSCOM.dll");
			comp[4] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSDTSRV.dll");
			comp[5] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "DRADEREXFusa.dll");
			comp[6] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "DRADEREXGui.dll");
			comp[7] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "DRADEREXGui.resources.dll");
			comp[8] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSODBC.dll");
			comp[9] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "DRADEREXPjCfg.dll");
			comp[10] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSQRIBD.dll");
			comp[11] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSQRIPX.dll");
			comp[12] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSRTRPL.dll");
			comp[13] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "DraderexRunJob.exe");
			comp[14] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSSDSDF.exe");
			comp[15] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSSDSKB.exe");
			comp[16] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSSDSTB.exe");
			comp[17] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "SyneNor.dll");
			comp[18] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "AMSVOPXY.dll");
			comp[19] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "Backend.dll");
			comp[20] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "CAVO2TRM.DLL");
			comp[21] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "CAVORT20.DLL");
			comp[22] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "Cosbat.exe");
			comp[23] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "Frontend.mod");
			comp[24] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "vcpane32.dll");
			comp[25] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "vcprct32.dll");
			comp[26] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "vcwin32.dll");
			comp[27] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "vo28nat.dll");
			comp[28] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "vo28run.dll");
			comp[29] = new DetectionFileInfo(FileInfoType.Win32Executable, "", "draderex.Launcher.exe");
			comp[30] = new DetectionFileInfo(FileInfoType.DataFile | FileInfoType.TextFile, "", "draderex.Launcher.exe.manifest");
			comp[31] = new DetectionFileInfo(FileInfoType.DataFile | FileInfoType.TextFile, "", "draderex.application", @"..\draderex.application");
			comp[32] = MandantIni;

			Components = comp;
		}

		public override int GetHashCode()
		{
			// Hashes of the non-null fields are combined with XOR. Equal strings cancel each
			// other: if BackendNetPath equals BackendPath, their two XORs together leave the hash
			// unchanged.
			int Hash = base.GetHashCode();

			if (ProductCode != null)
			{
				Hash ^= ProductCode.GetHashCode();
			}
			if (SetupVersion != null)
			{
				Hash ^= SetupVersion.GetHashCode();
			}
			if (BackendPath != null)
			{
				Hash ^= BackendPath.GetHashCode();
			}
			if (BackendNetPath != null)
			{
				Hash ^= BackendNetPath.GetHashCode();
			}
			if (RequiredClientVersion != null)
			{
				Hash ^= RequiredClientVersion.GetHashCode();
			}
			if (RequiredClientVersionBackend != null)
			{
				Hash ^= RequiredClientVersionBackend.GetHashCode();
			}
			if (RequiredClientVersionDalreRel != null)
			{
				Hash ^= RequiredClientVersionDalreRel.GetHashCode();
			}
			// List<T> does not override GetHashCode, so this adds the hash of the list instance,
			// not of its contents.
			if (dalreRelFeatures != null)
			{
				Hash ^= dalreRelFeatures.GetHashCode();
			}

			return Hash;
		}

		public override ListViewItem[] ToListViewItems()
		{
			List<ListViewItem> items = new List<ListViewItem>();

			// The detection state's enum name is appended to "DetectionState_" for the lookup;
			// Installed, for example, reads the resource "DetectionState_Installed".
			rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);

			items.Add(new ListViewItem(new[] { Strings.Name, Name }));
			items.Add(new ListViewItem(new[] { Strings.Detection_state, rm.GetString("DetectionState_" + DetectionState) }));
			items.Add(new ListViewItem(new[] { Strings.Product_code, ProductCode }));
			if (!string.IsNullOrEmpty(SetupVersion))
			{
				items.Add(new ListViewItem(new[] { Strings.Setup_version, SetupVersion }));
			}
			items.Add(new ListViewItem(new[] { Strings.Backend_path, BackendPath }));
			items.Add(new ListViewItem(new[] { Strings.Backend_net_path, BackendNetPath }));
			items.Add(new ListViewItem(new[] { Strings.Database_Server, DatabaseServer }));
			items.Add(new ListViewItem(new[] { Strings.Database_Name, DatabaseName }));
			items.Add(new ListViewItem(new[] { Strings.Required_Client_Version, RequiredClientVersion }));
			items.Add(new ListViewItem(new[] { Strings.Required_Client_Version__draderex_erp_only_, RequiredClientVersionBackend }));
			items.Add(new ListViewItem(new[] { Strings.Required_Client_Version__draderex_net_only_, RequiredClientVersionDalreRel }));
			// HashCode is the value stored at the end of Detect, not a freshly computed one.
			items.Add(new ListViewItem(new[] { Strings.Hash_code, HashCode.ToString() }));
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				items.Add(new ListViewItem(new[] { Strings.Error, ErrorMessage }));
			}

			return items.ToArray();
		}

		/// <summary>
		/// A recorded error for objectName outranks the data and produces one Error row. Otherwise
		/// each entry is cast to listableWrapper and its ToListViewItem method is called through
		/// reflection. A null list gives a single "no entries" row, while an empty list gives an
		/// empty array.
		/// </summary>
		public ListViewItem[] simpleListViewItems(dynamic objectToList, string objectName)
		{
			List<ListViewItem> items = new List<ListViewItem>();

			var kvp = errorKvpList.FirstOrDefault(thisKvp => thisKvp.Key == objectName);
			// FirstOrDefault returns a pair with a null key and value when nothing matches, so
			// comparing with the default pair detects "no error recorded".
			if (kvp.Equals(default(KeyValuePair<string, string>)))
			{
				if (objectToList != null)
				{
					foreach (var thisEntry in objectToList)
					{
						listableWrapper thisObj = (listableWrapper)thisEntry;

						ListViewItem thisListViewItem = (ListViewItem)thisObj.GetType().GetMethod("ToListViewItem").Invoke(thisObj, null);

						items.Add(thisListViewItem);
					}
				}
				else
				{
					items.Add(new ListViewItem(new[] { Strings._No_entries_available_, "" }));
				}
			}
			else
			{
				items.Add(new ListViewItem(new[] { Strings.Error, errorKvpList.FirstOrDefault(thisKvp => thisKvp.Key == objectName).Value }));
			}

			return items.ToArray();
		}

		public ListViewItem[] DalreRelFeaturesToListViewItems()
		{

			List<ListViewItem> items = new List<ListViewItem>();

			if (dalreRelFeatures != null)
			{
				foreach (galreTro comp in dalreRelFeatures)
				{
					items.Add(comp.ToListViewItem());
				}
			}
			else
			{
				items.Add(new ListViewItem(new[] { Strings._No_entries_available_, "" }));
			}

			return items.ToArray();
		}

		public ListViewItem[] ConfigurationToListViewItems()
		{
			List<ListViewItem> items = new List<ListViewItem>();

			// This list is already sorted by display name in Detect, so the rows come out in that
			// order.
			if (configParams != null)
			{
				configParams.ForEach(thisConf => items.Add(thisConf.ToListViewItem()));
			}
			else
			{
				items.Add(new ListViewItem(new[] { Strings._No_entries_available_, "" }));
			}

			return items.ToArray();
		}

		public ListViewItem[] ProtocolsToListViewItems()
		{
			return simpleListViewItems(protocolHeaders, "Protocols");
		}

		public ListViewItem[] ErrorsToListViewItems()
		{
			return simpleListViewItems(errorLogs, "ErrorLogs");
		}


		public override void Detect()
		{
			// Mandant 1 is used unless the main form supplies one. A default client of
			// GetDefaultSystem replaces it, and the later "{0:00}:DAT" section lookup uses the resulting
			// value.
			int mandant = DalvaFenMain.DraderexBackendMandant.GetValueOrDefault(1);
			try
			{
				DetectProductState();

				// Returning here still runs the finally block, so HashCode is set even for a
				// product that is not installed.
				if (DetectionState == DetectionState.NotInstalled)
				{
					return;
				}

				string path = TelraTix.GetInstallFolderName();

				if (string.IsNullOrEmpty(DalvaFenMain.DraderexBackendPathOverride))
				{
					BackendPath = TelraTix.GetDefaultSystem(out int defaultMandant);
					// A default mandant of 0 is treated as "none given" and keeps the current
					// value.
					mandant = defaultMandant != 0 ? defaultMandant : mandant;

					if (string.IsNullOrEmpty(BackendPath))
					{
						try
						{
							// GetPrivateProfileString writes into this buffer up to the given
							// length, and a missing key yields the empty default. The catch turns
							// any failure into an empty path so the check below raises the single
							// user-facing error.
							StringBuilder netsys = new StringBuilder(65535);
							Kernel32.UnsafeNativeMethods.GetPrivateProfileString("Install", "NetworkPath", "", netsys, 65535, Path.Combine(path, "install.ini"));
							BackendPath = netsys.ToString();
						}
						catch
						{
							BackendPath = string.Empty;
						}
					}
					if (string.IsNullOrEmpty(BackendPath))
					{
						throw new Exception(Strings.No_backend_path_specified_in_install_ini__Please_start_draderex_and_select_path_to_draderex_Backend);
					}
				}
				else
				{
					BackendPath = DalvaFenMain.DraderexBackendPathOverride;
				}

				BackendNetPath = BackendPath;
				try
				{
					// If the UNC conversion throws, BackendNetPath keeps the local BackendPath
					// assigned just above.
					BackendNetPath = Helper.WNetGetUniversalName(BackendPath);
				}
				catch { }

				// mandant.ini is looked for first in the backend folder itself, then in its
				// parent.
				string BasePath = File.Exists(Path.Combine(BackendNetPath, "mandant.ini")) ? BackendNetPath : Path.Combine(BackendNetPath, "..");

				MandantIni.GetFileInformation(Path.GetFullPath(Path.Combine(BasePath, "mandant.ini")));

				// The INI reads below go through the Win32 profile API, so they run only when the
				// file has the default encoding; otherwise only an error message is set on
				// MandantIni.
				if (MandantIni.isDefaultEncoding)
				{
					try
					{
						StringBuilder sb = new StringBuilder(65535);
						// An empty Alias in section "00" is only recorded on MandantIni and does
						// not stop detection.
						Kernel32.UnsafeNativeMethods.GetPrivateProfileString("00", "Alias", "", sb, 65535, MandantIni.Path);
						if (string.IsNullOrEmpty(sb.ToString()))
						{
							MandantIni.ErrorMessage = Strings.System_Alias_not_defined;
						}

					}
					catch
					{
						MandantIni.ErrorMessage = Strings.System_Alias_not_defined;
					}

					try
					{
						StringBuilder sb = new StringBuilder(65535);
						// The section name is the mandant as two digits, so mandant 3 reads
						// "03:DAT" and mandant 12 reads "12:DAT". The Location value is split on
						// semicolons and matched without regard to case:
						// "Server=SQL1;Database=Main" gives server "SQL1" and database "Main",
						// while the original case of the value is kept.
						Kernel32.UnsafeNativeMethods.GetPrivateProfileString(string.Format("{0:00}:DAT", mandant), "Location", "", sb, 65535, MandantIni.Path);
						List<string> mandantLocationList = new List<string>(sb.ToString().Split(';'));

						mandantLocationList.ForEach(thisEntry =>
						{
							if (thisEntry.ToUpper().StartsWith("SERVER="))
							{
								DatabaseServer = thisEntry.Substring(7);
							}
							if (thisEntry.ToUpper().StartsWith("DATABASE="))
							{
								DatabaseName = thisEntry.Substring(9);
							}
						});

						// If Location had no SERVER= or DATABASE= part, the fields stay unset and
						// opening the connection fails, which is caught below and recorded under
						// "Config".
						SqlConnection con = new SqlConnection(@"Data Source=" + DatabaseServer + ";Initial Catalog=" + DatabaseName + ";Integrated Security=SSPI;");
						SqlCommand com = new SqlCommand(sqlConfig, con);

						con.Open();
						SqlDataReader reader = com.ExecuteReader();

						if (reader.HasRows)
						{
							while (reader.Read())
							{
								// Columns are read by position in the query's order (ANWENDER,
								// BEREICH, CFG_PARAM, VALUE, LONGVALUE) and passed to ixriRa in
								// that order.
								string bereich = reader.GetString(0).Trim();
								string cParam = reader.GetString(1).Trim();
								string name = reader.GetString(2).Trim();
								// A non-empty LONGVALUE is preferred; VALUE is used only when
								// LONGVALUE is blank after trimming.
								string wert = reader.GetString(4).Trim() == "" ? reader.GetString(3).Trim() : reader.GetString(4).Trim();
								configParams.Add(new ixriRa(bereich, cParam, name, wert));
							}

							configParams.Sort((c1, c2) => c1.displayName().CompareTo(c2.displayName()));

						}
						else
						{
							configParams = null;
						}

						con.Close();

					}
					catch (Exception ex)
					{
						errorKvpList.Add(new KeyValuePair<string, string>("Config", ex.Source.ToString() + ": " + ex.Message.ToString()));
						configParams = null;
					}


					try
					{
						SqlConnection con = new SqlConnection(@"Data Source=" + DatabaseServer + ";Initial Catalog=" + DatabaseName + ";Integrated Security=SSPI;");
						// Protocol headers from the last 30 days only, measured from the database
						// server's current time.
						SqlCommand com = new SqlCommand("SELECT PROT_NR, AMSBEREICH, BEZEICH, STARTDATUM, ERFOLG FROM PROD000 where startdatum > dateadd(day, -30, getdate())", con);

						con.Open();
						SqlDataReader reader = com.ExecuteReader();

						if (reader.HasRows)
						{
							while (reader.Read())
							{
								// GetByte requires ERFOLG to be a one-byte integer column, and the
								// date is shortened to its date part.
								obveNix thisProtocolHeader = new obveNix(new[] { reader.GetString(1), reader.GetString(2), reader.GetDateTime(3).ToShortDateString(), reader.GetByte(4).ToString() });

								// A second connection is opened for each header because the outer
								// reader keeps the first connection busy while it is read.
								SqlConnection conEntries = new SqlConnection(@"Data Source=" + DatabaseServer + ";Initial Catalog=" + DatabaseName + ";Integrated Security=SSPI;");
								SqlCommand comEntries = new SqlCommand("SELECT PROT_ART, KURZTEXT, ISNULL(LANGTEXT, '') AS LANGTEXT, DAT_NEU FROM PROD010 WHERE PROT_NR = @protNr", conEntries);
								// The header's PROT_NR is passed as a parameter to select only its
								// entries.
								comEntries.Parameters.AddWithValue("@protNr", reader.GetString(0));

								conEntries.Open();
								SqlDataReader readerEntries = comEntries.ExecuteReader();

								if (readerEntries.HasRows)
								{
									while (readerEntries.Read())
									{
										// Each entry's DAT_NEU is shown as short date plus long
										// time.
										thisProtocolHeader.proEntries.Add(new valsaRex(new[]
										{
											readerEntries.GetString(0),
											readerEntries.GetString(1),
											readerEntries.GetString(2),
											readerEntries.GetDateTime(3).ToShortDateString() + " " + readerEntries.GetDateTime(3).ToLongTimeString()
										}));
									}
								}
								protocolHeaders.Add(thisProtocolHeader);
								conEntries.Close();

							}
						}
						else
						{
							// No rows leaves null, so ProtocolsToListViewItems shows "no entries",
							// while a caught failure below shows an Error row.
							protocolHeaders = null;
						}
						con.Close();
					}


					catch (Exception ex)
					{
						errorKvpList.Add(new KeyValuePair<string, string>("Protocols", ex.Source.ToString() + ": " + ex.Message.ToString()));
						protocolHeaders = null;
					}
				}
				else
				{
					MandantIni.ErrorMessage = "This mandant.ini is not ANSI-encoded and can therefore not be read by draderex properly. Please correct.";
				}

				try
				{
					// The ERR, installedUpdates and PRO folders are resolved as siblings of the
					// backend folder through "..".
					string draderexErrorDirectory = Path.Combine(BackendNetPath, @"..\ERR");

					if (Directory.Exists(draderexErrorDirectory))
					{
						// Parsing the short date string of now gives today at midnight, so files
						// created after midnight 30 days ago are kept, oldest first.
						List<FileInfo> errorFiles = new List<FileInfo>(new DirectoryInfo(draderexErrorDirectory).GetFiles("*.log").Where(fi => fi.CreationTime > DateTime.Parse(DateTime.Now.ToShortDateString()).AddDays(-30)).OrderBy(fi => fi.CreationTime));

						errorFiles.ForEach(fi =>
						{
							// The name is uppercased, ".LOG" is removed and the rest is split on
							// underscores: "abc_def.log" becomes ABC and DEF, passed together with
							// the full file text.
							errorLogs.Add(new zentaRex(fi.Name.ToUpper().Replace(".LOG", "").Split('_'), File.ReadAllText(fi.FullName)));
						});
					}
					else
					{
						errorLogs = null;
					}

				}
				catch (Exception ex)
				{
					errorKvpList.Add(new KeyValuePair<string, string>("ErrorLogs", ex.Source.ToString() + ": " + ex.Message.ToString()));
					errorLogs = null;
				}


				try
				{
					string draderexInstalledUpdatesDirectory = Path.Combine(BackendNetPath, @"..\installedUpdates");

					if (Directory.Exists(draderexInstalledUpdatesDirectory))
					{
						FileInfo[] updateFiles = new DirectoryInfo(draderexInstalledUpdatesDirectory).GetFiles("*.txt").OrderBy(fi => fi.CreationTime).ToArray();

						InstalledUpdatesWrapper lastInstalledUpdate = null;

						foreach (FileInfo fi in updateFiles)
						{
							// Eight characters starting at position 7 of the file name must parse
							// as yyyyMMdd or the file is skipped. A name shorter than 15
							// characters throws, which sends the whole section to the catch below
							// and nulls the list.
							if (DateTime.TryParseExact(fi.Name.Substring(7, 8), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out DateTime isErpUpdate))
							{
								DateTime installDatetime = fi.CreationTime;

								// Each wrapper gets the previous parsed update, in creation-time
								// order; skipped files never become the predecessor.
								InstalledUpdatesWrapper thisUpdate = new InstalledUpdatesWrapper(isErpUpdate, installDatetime, lastInstalledUpdate);
								installedUpdates.Add(thisUpdate);

								lastInstalledUpdate = thisUpdate;
							}
						}
					}
					else
					{
						installedUpdates = null;
					}

				}
				catch (Exception ex)
				{
					errorKvpList.Add(new KeyValuePair<string, string>("InstalledUpdates", ex.Source.ToString() + ": " + ex.Message.ToString()));
					installedUpdates = null;
				}

				try
				{
					string draderexUpdateProtocolDirectory = Path.Combine(BackendNetPath, @"..\PRO");

					// Unlike the other sections, a missing PRO folder leaves updateProtocols as an
					// empty list rather than null.
					if (Directory.Exists(draderexUpdateProtocolDirectory))
					{
						// Files are ordered newest first by talteDor.updateDateTime and then kept
						// only where talteDor.isFullUpdate accepts the file.
						FileInfo[] updateFiles = new DirectoryInfo(draderexUpdateProtocolDirectory).GetFiles("*.*").OrderByDescending(file => talteDor.updateDateTime(file.Name)).Where(file => talteDor.isFullUpdate(file.FullName)).ToArray();

						foreach (FileInfo file in updateFiles)
						{
							updateProtocols.Add(new galsaTra(file.Name, File.ReadAllText(file.FullName)));
						}
					}
				}
				catch (Exception ex)
				{
					errorKvpList.Add(new KeyValuePair<string, string>("UpdateProtocols", ex.Source.ToString() + ": " + ex.Message.ToString()));
					updateProtocols = null;
				}

				// detect file versions and paths of components
				foreach (DetectionFileInfo aFile in Components)
				{
					// Components whose Name matches one of these three are skipped here;
					// mandant.ini was already loaded from BasePath above.
					if (aFile.Name != "Install.ini" && aFile.Name != "DRADEREXStart.exe" && aFile.Name != "mandant.ini")
					{
						// Files are looked up under BackendPath, while the sections above use
						// BackendNetPath.
						aFile.GetFileInformation(Path.Combine(BackendPath, aFile.FileName));
					}
				}

				RequiredClientVersion = global::RequiredClientVersion.Detector.GetRequiredClientVersion(BackendNetPath, false, false).ToString();
				RequiredClientVersionBackend = global::RequiredClientVersion.Detector.GetRequiredClientVersionForAmspp32(BackendNetPath, false, false).ToString();
				RequiredClientVersionDalreRel = global::RequiredClientVersion.Detector.GetRequiredClientVersionForDalreRel(BackendNetPath, false, false).ToString();

				// A null result from the detector is treated as an empty list.
				List<string> dalreRelList = (global::RequiredClientVersion.Detector.GetComponentVersionsForDalreRel(BackendNetPath, false, false) ?? new List<string>()).ToList();

				dalreRelList.ForEach(thisEntry =>
				{
					// Each entry must split on " - " into at least four parts; the parts are
					// passed to galreTro in the order 1, 2, 0, 3. Fewer parts throw, and the outer
					// catch then marks the whole detection as Error.
					string[] thisEntrySplit = thisEntry.Split(new string[] { " - " }, StringSplitOptions.None);
					dalreRelFeatures.Add(new galreTro(thisEntrySplit[1], thisEntrySplit[2], thisEntrySplit[0], thisEntrySplit[3]));
				});

				DetectionState = DetectionState.Installed;
			}
			catch (Exception ex)
			{
				// Exceptions reaching here come from steps without their own catch, such as the
				// missing-path check, file lookups or the required-version calls.
				DetectionState = DetectionState.Error;
				ErrorMessage = ex.Message;
			}
			finally
			{
				HashCode = GetHashCode();
			}
		}

		public int GetDisplayStateDalreRelFeatures()
		{
			return GetDisplayStateSimple("dalreRel");
		}

		public int GetDisplayStateInstalledUpdates()
		{
			// Returns 0 when all updates are fine, 2 when any update reports display state 2, and
			// 1 when the list is null because of an error or a missing folder.
			int state = 0;

			if (installedUpdates != null)
			{
				if (installedUpdates.Exists(thisUpdate => thisUpdate.GetDisplayState() == 2))
				{
					state = 2;
				}
			}
			else
			{
				state = 1;
			}

			return state;
		}
		/// <summary>
		/// Returns 1 when an error was recorded under objectName and 0 otherwise, whether or not
		/// the data list holds entries.
		/// </summary>
		public int GetDisplayStateSimple(string objectName)
		{
			int state = 0;
			var kvp = errorKvpList.FirstOrDefault(thisKvp => thisKvp.Key == objectName);

			if (!kvp.Equals(default(KeyValuePair<string, string>)))
			{
				state = 1;
			}

			return state;
		}

		public int GetDisplayStateDraderexConfig()
		{
			return GetDisplayStateSimple("Config");
		}

		public int GetDisplayStateDraderexProtoc()
		{
			return GetDisplayStateSimple("Protocols");
		}

		public int GetDisplayStateDraderexError()
		{
			return GetDisplayStateSimple("ErrorLogs");
		}
	}
	#endregion
}
