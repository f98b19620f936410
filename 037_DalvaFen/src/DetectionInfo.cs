/*
 * Collects a snapshot of this machine and of a set of installed-software detectors, and turns it
 * into rows and tree nodes for a Windows Forms view. DetectComponents runs the backend and
 * ProjectDLL detection first, then every detector in the run list by reflection, then fills the
 * machine fields, the base64 systeminfo.exe output and the language codes. It finishes by storing
 * the XOR hash of all of these. ToListViewItems and ToTreeNodes only read what detection or
 * deserialization left in the public fields. Check and GetDisplayState compare the stored Version
 * with the running assembly version.
 */
using syneNor.Win32.Interop;
using DalvaFen.Detectors;
using DalvaFen.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Detector = DalvaFen.Detectors;
using System.Reflection;

namespace DalvaFen
{
	/// <summary>
	/// The public fields are the XML-serialized form of a detection; ToListViewItems, ToTreeNodes
	/// and GetHashCode read them back.
	/// </summary>
	[XmlRoot(Namespace = "urn:schemas-aldator:dalvafen")]
	public class DetectionInfo
	{
		public string Version;
		public string RuntimeVersion;
		public string Machine;
		public string MachineOS;
		public string ProcessorArchitecture;
        /// <summary>
        /// The three language codes are Windows LCIDs; 0 means the value was not found and is shown
        /// as an empty string.
        /// </summary>
        public int regionLanguageCode;
        public int instalLanguageCode;
        public int nonuniLanguageCode;
        /// <summary>
        /// When empty, the list view reports the data as coming from this system; otherwise it
        /// shows this file name as the source.
        /// </summary>
        public string loadedFromFilename;
		public int ProcessorCount;
		public string User;
		public string LogonDomain;
		public DateTime Date;
		public string ScreenResolution;
		public int ScreenCount;
        public ScreenInfo[] ScreenInfos;
        /// <summary>
        /// Holds systeminfo.exe output as base64 of Encoding.Default bytes; ToTreeNodes decodes it
        /// with the same encoding.
        /// </summary>
        public string SystemInfo;
		public string HotFixes;
		/// <summary>
		/// Also base64 text, decoded in ToTreeNodes; when empty, the tree shows a hint to press F3
		/// instead.
		/// </summary>
		public string MSInfo32;
		/// <summary>
		/// True only when systeminfo.exe exited with code 0; on a failure SystemInfo holds the
		/// error text instead.
		/// </summary>
		public bool SystemInfoSuccess;
		public bool WmicSuccess;

        public Boolean EventLogSuccess;
		public DateTime lastHotFixInstalled = new DateTime(1,1,1);

        public DRADEREXBackend DRADEREXBackend;
		public ProjectDll ProjectDLL;
        public DRADEREXClient DRADEREXClient;
        public WebView2 WebView2;
        public BrineMex BrineMex;
        public Detector.DalvaFen DalvaFen;
        public AMSDCS AMSDCS;
        public CrystalReportsRuntime CrystalReportsRuntime;
        public ODBCDrivers ODBCDrivers;
        public FileHandlerAssoc FileHandlerAssoc;
        public InstalledHotfixes InstalledHotfixes;
        public InstalledPrograms InstalledPrograms;
        public PreviewHandlers PreviewHandlers;
        public TelephonySettings TelephonySettings;
        public Eventlog Eventlog;
        public EnvironmentVariables EnvironmentVariables;
        public DRADEREXStaffPlanning DRADEREXStaffPlanning;
        public MicrosoftOfficeCDO MicrosoftOfficeCDO;
        public MicrosoftOfficeWebComponents MicrosoftOfficeWebComponents;
		/// <summary>
		/// The hash stored at the end of DetectComponents and shown as the last list view row.
		/// </summary>
		public Int32 HashCode;

        /// <summary>
        /// The working run list; its order sets the order of detection, hashing and the fallback
        /// tree order.
        /// </summary>
        private List<DetectInformationBase> _detectorsToRun = null;
        /// <summary>
        /// Array copy of the run list made in DetectComponents after any legacy detectors are
        /// removed; GetHashCode reads this array, not the list.
        /// </summary>
        public DetectInformationBase[] detectorsToRun;

        /// <summary>
        /// Static, so every new DetectionInfo overwrites it for all instances.
        /// </summary>
        public static string StringResourcesPath = "";

        public DetectionInfo()
		{
            // FullName starts with the simple assembly name before the first comma, so an assembly
            // named DalvaFen gives "DalvaFen.Properties.Strings".
            StringResourcesPath = this.GetType().Assembly.FullName.Substring(0, this.GetType().Assembly.FullName.IndexOf(",")) + ".Properties.Strings";
            DRADEREXBackend = new DRADEREXBackend();
            ProjectDLL = new ProjectDll();
            DRADEREXClient = new DRADEREXClient();
            WebView2 = new WebView2();
            BrineMex = new BrineMex();
            DalvaFen = new Detector.DalvaFen();
            AMSDCS = new AMSDCS();
            CrystalReportsRuntime = new CrystalReportsRuntime();
            ODBCDrivers = new ODBCDrivers();
            FileHandlerAssoc = new FileHandlerAssoc();
            InstalledHotfixes = new InstalledHotfixes();
            InstalledPrograms = new InstalledPrograms();
            PreviewHandlers = new PreviewHandlers();
            TelephonySettings = new TelephonySettings();
            Eventlog = new Eventlog();
            EnvironmentVariables = new EnvironmentVariables();
            DRADEREXStaffPlanning = new DRADEREXStaffPlanning();
            MicrosoftOfficeCDO = new MicrosoftOfficeCDO();
            MicrosoftOfficeWebComponents = new MicrosoftOfficeWebComponents();
            // DRADEREXBackend and ProjectDLL stay out of this list because DetectComponents runs
            // them first and in a fixed order, since ProjectDLL needs the backend path.
            _detectorsToRun = new List<DetectInformationBase>()
            {
                DRADEREXClient,
                WebView2,
                DRADEREXStaffPlanning,
                BrineMex,
                DalvaFen,
                AMSDCS,
                CrystalReportsRuntime,
                MicrosoftOfficeWebComponents,
                MicrosoftOfficeCDO,
                ODBCDrivers,
                FileHandlerAssoc,
                InstalledPrograms,
                InstalledHotfixes,
                TelephonySettings,
                PreviewHandlers,
                Eventlog,
                EnvironmentVariables 
            };
		}
        /// <summary>
        /// Call this with data that already holds a Version; it only warns and changes nothing.
        /// </summary>
        public void Check(Form parent)
        {
            // VersionChecking
            // if version of Main Assembly does not match the current version warn the user
            if (Version != Assembly.GetExecutingAssembly().GetName().Version.ToString())
            {
                // Modal box owned by parent, so it blocks until the user closes it.
                MessageBox.Show(parent, 
					string.Format(Strings.Version_mismatch__Detection_was_made_with_version___0____This_is_version___1____This_could_cause_errors_in_hash_codes__Please_use_a_proper_version_, 
					Version, 
					Assembly.GetExecutingAssembly().GetName().Version.ToString()), 
					Strings.Warning, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Asterisk);
            }
        }

        public void DetectComponents()
        {
            // The initial count is replaced below once the real number of detectors is known.
            ProgressForm progress = new ProgressForm(17);

            // Every step runs inside try so the finally block always closes the progress form,
            // even when a detector throws.
            try
            {
                progress.Show();
                progress.Next(DRADEREXBackend.Name);
				DRADEREXBackend.Detect();
                progress.Next(ProjectDLL.Name);
                // Must follow DRADEREXBackend.Detect because it reads BackendNetPath, which that
                // call fills.
                ProjectDLL.Detect(DRADEREXBackend.BackendNetPath);

                // if existent (beacause we need backendpath) detect standard language file too
                if (ProjectDLL.GetDisplayState() != DisplayState.NotAvailable)
                {
                    List<DetectionFileInfo> components = new List<DetectionFileInfo>(DRADEREXBackend.Components);
                    // The help file name embeds the standard language as four hex digits, e.g. a
                    // standardLanguage of 1031 gives "DRADEREX0407.chm".
                    DetectionFileInfo fileInfo = new DetectionFileInfo(FileInfoType.DataFile | FileInfoType.FileSystemComponent | FileInfoType.AlternateFileStreams, "", "DRADEREX" + ProjectDLL.standardLanguage.ToString("X4") + ".chm");
                    // The file is looked up under BackendPath, not BackendNetPath.
                    fileInfo.GetFileInformation(System.IO.Path.Combine(DRADEREXBackend.BackendPath, fileInfo.Name));
                    components.Add(fileInfo);
                    // Re-sorting by name puts the added .chm entry in name order with the other
                    // components.
                    components.Sort(delegate(DetectionFileInfo f1, DetectionFileInfo f2)
                    {
                        return f1.Name.CompareTo(f2.Name);
                    });
                    DRADEREXBackend.Components = components.ToArray();
                    // The backend hash is stored again here because its component list has changed
                    // since DRADEREXBackend.Detect() ran.
                    DRADEREXBackend.HashCode = DRADEREXBackend.GetHashCode();
                }

                // Outside legacy mode these three detectors are dropped, so they are neither run,
                // hashed nor shown; List.Remove returns false without error if one is already
                // gone.
                if (!DalvaFenMain.LegacyDetection)
                {
                    _detectorsToRun.Remove(DRADEREXStaffPlanning);
                    _detectorsToRun.Remove(MicrosoftOfficeCDO);
                    _detectorsToRun.Remove(MicrosoftOfficeWebComponents);
                }

                // Snapshot taken after the removals so GetHashCode and ToTreeNodes see the same
                // set that ran.
                detectorsToRun = _detectorsToRun.ToArray();
                // The count is set again here because removing the legacy detectors changes it;
                // two steps cover DRADEREXBackend and ProjectDLL, the final Next("") is one more.
                progress.setMaxProgress(detectorsToRun.Length + 2);

                foreach (var detect in detectorsToRun)
                {
                    // Each detector type needs exactly one public parameterless GetName and
                    // Detect; none gives a null method and a NullReferenceException, and overloads
                    // make GetMethod throw AmbiguousMatchException.
                    object name = detect.GetType().GetMethod("GetName").Invoke(detect, null);
                    progress.Next(name.ToString());
                    detect.GetType().GetMethod("Detect").Invoke(detect, null);
                }

                // BEGIN Initialisation

                Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Version and the other machine fields are filled only after all detectors ran, so
                // a detector exception leaves them unset.
                RuntimeVersion = Environment.Version.ToString();
                Machine = Environment.MachineName;
                string friendlyOSName = GetOSFriendlyName().Trim();
                // The WMI caption is appended in parentheses only when it is non-empty; a failed
                // WMI query returns "" and adds nothing.
                MachineOS = Environment.OSVersion.ToString() + (friendlyOSName != "" ? " (" + friendlyOSName + ")" : "");
                // PROCESSOR_ARCHITEW6432 exists only for a 32-bit process on 64-bit Windows;
                // whenever it is absent the value falls back to "x86".
                ProcessorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") ?? "x86";
                ProcessorCount = Environment.ProcessorCount;
                User = Environment.UserName;
                LogonDomain = Environment.UserDomainName;
                // Date feeds both the hash and the saved file name in GetFilename.
                Date = DateTime.Now;
                ScreenCount = Screen.AllScreens.Length;
                List<ScreenInfo> si = new List<ScreenInfo>();
                foreach (Screen screen in Screen.AllScreens)
				{
                    ScreenInfo sctmp = new ScreenInfo();
                    sctmp.XPos = screen.WorkingArea.X;
                    // Resolution uses the full screen bounds, while XPos uses the working area's
                    // left edge.
                    sctmp.Resolution = string.Format("{0} x {1}", screen.Bounds.Width, screen.Bounds.Height);
                    sctmp.Primary= screen.Primary;
                    si.Add(sctmp);
                }
                // Sorting by XPos lists screens from left to right, so "Screen 1" in the list view
                // is the leftmost one.
                si.Sort(delegate (ScreenInfo s1, ScreenInfo s2)
                {
                    return s1.XPos.CompareTo(s2.XPos);
                });
                ScreenInfos = si.ToArray();
                CultureInfo currCultureInfo = CultureInfo.CurrentCulture;
				// _GetSystemInfo can block for up to 15 seconds while systeminfo.exe runs.
				SystemInfo = Convert.ToBase64String(Encoding.Default.GetBytes(_GetSystemInfo(out SystemInfoSuccess)));
                // A registry value that is not valid hex text makes Int32.Parse throw here, which
                // leaves HashCode unset.
                detectLanguages();
                // Must run last, after detectorsToRun and all fields are set, because GetHashCode
                // reads them.
                HashCode = GetHashCode();
                progress.Next("");
            }
            finally
            {
                // Errors from closing are swallowed so they cannot replace an exception thrown in
                // the try block.
                try
                {
                    progress.CanClose = true;
                    progress.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// XOR of every field's hash, so field order does not matter and null fields are skipped.
        /// Equal parts cancel: with both success flags true, 1 ^ 1 gives 0, the same as both false.
        /// </summary>
        public override int GetHashCode()
        {
            int hashcode = 0;

            if (Version != null)
                hashcode ^= Version.GetHashCode();
            if (RuntimeVersion != null)
                hashcode ^= RuntimeVersion.GetHashCode();
            if (Machine != null)
                hashcode ^= Machine.GetHashCode();
            hashcode ^= ProcessorCount.GetHashCode();
            if (ProcessorArchitecture != null)
                hashcode ^= ProcessorArchitecture.GetHashCode();
            if (User != null)
                hashcode ^= User.GetHashCode();
            hashcode ^= Date.GetHashCode();
            if (ScreenResolution != null)
                hashcode ^= ScreenResolution.GetHashCode();
            hashcode ^= ScreenCount;
            if (SystemInfo != null)
                hashcode ^= SystemInfo.GetHashCode();
            hashcode ^= SystemInfoSuccess.GetHashCode();
            hashcode ^= WmicSuccess.GetHashCode();
            if (MSInfo32 != null)
                hashcode ^= MSInfo32.GetHashCode();

			if (DRADEREXBackend != null)
                hashcode ^= DRADEREXBackend.GetHashCode();
			
            // detectorsToRun must be set first; before DetectComponents it is null and the foreach
            // throws NullReferenceException.
            foreach (var detect in detectorsToRun)
            {
                // Reflection finds the detector's own public GetHashCode override, or object's if
                // it has none.
                var method = detect.GetType().GetMethod("GetHashCode");
                int h = 0;
                try
                {
                    h = Convert.ToInt32(method.Invoke(detect, null));
                }
                catch
                {
                    // A detector whose hash call throws adds 0, which leaves the total unchanged.
                    h = 0;
                }

                hashcode ^= h;
            }	

			return hashcode;
		}

		/// <summary>
		/// Each row has two columns, a localized label and its value, in display order.
		/// </summary>
		public ListViewItem[] ToListViewItems()
		{
			List<ListViewItem> items = new List<ListViewItem>();
			items.Add(new ListViewItem(new string[] { Strings.DalvaFen_version, Version }));
            items.Add(new ListViewItem(new string[] { "Legacy Mode", DalvaFenMain.LegacyDetection.ToString() }));
            items.Add(new ListViewItem(new string[] { Strings._NET_Framework_version, RuntimeVersion }));
            items.Add(new ListViewItem(new string[] { Strings.Machine_name, Machine }));
			items.Add(new ListViewItem(new string[] { Strings.Machine_OS, MachineOS }));
			items.Add(new ListViewItem(new string[] { Strings.Processor_Architecture, ProcessorArchitecture }));
			items.Add(new ListViewItem(new string[] { Strings.Processor_Count, ProcessorCount.ToString() }));
			items.Add(new ListViewItem(new string[] { Strings.Number_of_Screens, ScreenCount.ToString() }));
			int i = 0;
			if (ScreenInfos != null)
                foreach(ScreenInfo tmpScreen in ScreenInfos)
                    items.Add(new ListViewItem(new string[] { Strings.Screen + " " + (++i).ToString(), tmpScreen.Resolution + (tmpScreen.Primary ? " (" + Strings.Primary + ")" : "") }));
			items.Add(new ListViewItem(new string[] { Strings.Logged_on_user, User }));
			items.Add(new ListViewItem(new string[] { Strings.Domain, LogonDomain }));

			items.Add(new ListViewItem(new string[] { Strings.Date, Date.ToString() }));

            items.Add(new ListViewItem(new string[] { Strings.Language + " (Region)", languageIdToLanguageString(regionLanguageCode) }));
            items.Add(new ListViewItem(new string[] { Strings.Language + " (Installation)", languageIdToLanguageString(instalLanguageCode) }));
            items.Add(new ListViewItem(new string[] { Strings.Language + " (non-Unicode)", languageIdToLanguageString(nonuniLanguageCode) }));

            // An empty file name means live data, labelled as this system.
            items.Add(new ListViewItem(new string[] { Strings.Detection_source, string.IsNullOrEmpty(loadedFromFilename) ? Strings.This_system : loadedFromFilename }));
            items.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));

            return items.ToArray();
		}

		/// <summary>
		/// Builds the system node, the backend node with its children, the client node and then one
		/// node per remaining detector. On any exception it shows the error and returns only the
		/// nodes added so far.
		/// </summary>
		public TreeNode[] ToTreeNodes()
		{
			List<TreeNode> items = new List<TreeNode>();
            try
            {
                var node = new TreeNodeEx(Strings.System_Information, (int)GetDisplayState(), ToListViewItems());
                // Status 0 means success and 2 failure here. A null SystemInfo makes
                // FromBase64String throw, so the catch below returns an empty array.
                var sNode = new TreeNodeEx(Strings.Details, SystemInfoSuccess ? 0 : 2, Strings.Output_of_systeminfo_exe_ + "\r\n\r\n" + Encoding.Default.GetString(Convert.FromBase64String(SystemInfo)));
                sNode.Nodes.Add(new TreeNodeEx(Strings.Advanced, !string.IsNullOrEmpty(MSInfo32) ? 0 : 2, !string.IsNullOrEmpty(MSInfo32) ? Encoding.Default.GetString(Convert.FromBase64String(MSInfo32)) : Strings.Advanced_system_information_not_yet_detected__Hit_F3_to_do_so));

                // Hotfixes and environment variables appear under Details rather than as top-level
                // nodes.
                var ihfNode = new TreeNodeEx(InstalledHotfixes.Name, (int)InstalledHotfixes.GetDisplayState(), InstalledHotfixes.ToListViewItems(), InstalledHotfixes.ToTreeNodes());
                var evnNode = new TreeNodeEx(Strings.Environment_variables, (int)EnvironmentVariables.GetDisplayState(), EnvironmentVariables.ToListViewItems(), EnvironmentVariables.ToTreeNodes());
                
                sNode.Nodes.Add(ihfNode);
                sNode.Nodes.Add(evnNode);
                
                var elNode = new TreeNodeEx(Strings.Event_Log, (int)Eventlog.GetDisplayState(), string.Empty, Eventlog.ToTreeNodes());
                
                var prgNode = new TreeNodeEx(InstalledPrograms.Name, (int)InstalledPrograms.GetDisplayState(), InstalledPrograms.ToListViewItems(), InstalledPrograms.ToTreeNodes());
                
                var phNode = new TreeNodeEx(PreviewHandlers.Name, (int)PreviewHandlers.GetDisplayState(), PreviewHandlers.ToListViewItems(), PreviewHandlers.ToTreeNodes());

                node.Nodes.AddRange(new TreeNode[] { 
					sNode, 
					elNode,
					prgNode,
					phNode,
					});
                
                items.Add(node);
                
                var backendNode = new TreeNodeEx(DRADEREXBackend.Name, (int)DRADEREXBackend.GetDisplayState(), DRADEREXBackend.ToListViewItems());
                var dalreRelFeaturesNode = new TreeNodeEx("dalrerel Features", DRADEREXBackend.GetDisplayStateDalreRelFeatures(), DRADEREXBackend.DalreRelFeaturesToListViewItems());

                var configNode = new TreeNodeEx(Strings.Configuration, (int)DRADEREXBackend.GetDisplayStateDraderexConfig(), DRADEREXBackend.ConfigurationToListViewItems());
                var draderexProtocNode = new TreeNodeEx(Strings.Protocols, (int)DRADEREXBackend.GetDisplayStateDraderexProtoc(), DRADEREXBackend.ProtocolsToListViewItems());
                var draderexErrorNode = new TreeNodeEx(Strings.Error_Logs, (int)DRADEREXBackend.GetDisplayStateDraderexError(), DRADEREXBackend.ErrorsToListViewItems());
                var installedUpdatesNode = new TreeNodeEx(Strings.Installed_Updates, (int)DRADEREXBackend.GetDisplayStateInstalledUpdates(),"");
                var draderexUpdateProcNode = new TreeNodeEx("Update Protocols", 0, "");

                // An empty or missing list gets a single "None" child so the node is never bare;
                // the protocol header list below gets no such placeholder.
                if (DRADEREXBackend.installedUpdates is not null && DRADEREXBackend.installedUpdates.Count > 0)
                {
                    DRADEREXBackend.installedUpdates.ForEach(delegate (InstalledUpdatesWrapper thisUpdate) {
									installedUpdatesNode.Nodes.Add(thisUpdate.ToTreeNode());
					});
                }
                else
                {
                    installedUpdatesNode.Nodes.Add(new TreeNodeEx(Strings.None, ""));
                }

                if (DRADEREXBackend.protocolHeaders is not null && DRADEREXBackend.protocolHeaders.Count > 0)
                {
                    DRADEREXBackend.protocolHeaders.ForEach(delegate (obveNix thisProto) {
									draderexProtocNode.Nodes.Add(thisProto.ToTreeNode());
					});
                }

                if (DRADEREXBackend.errorLogs is not null && DRADEREXBackend.errorLogs.Count > 0)
                {
                    DRADEREXBackend.errorLogs.ForEach(delegate (zentaRex thisError) {
									draderexErrorNode.Nodes.Add(thisError.ToTreeNode());
					});
                }
                else
                {
                    draderexErrorNode.Nodes.Add(new TreeNodeEx(Strings.None, ""));
                }

                if (DRADEREXBackend.updateProtocols is not null && DRADEREXBackend.updateProtocols.Count > 0)
                {
                    DRADEREXBackend.updateProtocols.ForEach(delegate (galsaTra thisProto) {
									draderexUpdateProcNode.Nodes.Add(thisProto.ToTreeNode());
					});
                }
                else
                {
                    draderexUpdateProcNode.Nodes.Add(new TreeNodeEx(Strings.None, ""));
                }

                backendNode.Nodes.AddRange(new TreeNode[] { 
						dalreRelFeaturesNode,
						configNode,
						draderexProtocNode,
						draderexErrorNode,
						installedUpdatesNode,
						draderexUpdateProcNode
				});

                // License data from ProjectDLL sits under the backend node, followed by the
                // backend's own extra nodes.
                TreeNodeEx licInfoNode = new TreeNodeEx(Strings.Licenseinformation, (int)ProjectDLL.GetDisplayState(), ProjectDLL.ToListViewItems());

                licInfoNode.Nodes.AddRange(ProjectDLL.ToTreeNode());
                backendNode.Nodes.Add(licInfoNode);
                backendNode.Nodes.AddRange(DRADEREXBackend.ToTreeNodes());

                items.Add(backendNode);
                items.Add(new TreeNodeEx(DRADEREXClient.Name, (int)DRADEREXClient.GetDisplayState(), DRADEREXClient.ToListViewItems(), DRADEREXClient.ToTreeNodes()));
                // The client configuration node is added only when there is at least one config
                // file; any error here is ignored so the rest of the tree is still built.
                var clientConfiguration = new TreeNodeEx(Strings.draderex_Client_configuration_files, 0, "");
                try
                {
                    if (DRADEREXClient.ConfigFiles != null && DRADEREXClient.ConfigFiles.Length > 0)
                    {
                        foreach (var item in DRADEREXClient.ConfigFiles)
                            clientConfiguration.Nodes.Add(item.ToTreeNode());
                        items.Add(clientConfiguration);
                    }
                }
                catch { }
                // Falls back to the full run list when detectorsToRun was never set, for example
                // before any detection.
                foreach (DetectInformationBase detr in detectorsToRun != null ? detectorsToRun : _detectorsToRun.ToArray())
                    if (!new string[] { "DRADEREXClient", "InstalledPrograms", "InstalledHotfixes", "PreviewHandlers", "Eventlog", "EnvironmentVariables"}.Contains(detr.GetType().Name))
                    {
                        TreeNodeEx sNodeTmp = (TreeNodeEx)detr.GetType().GetMethod("ReturnAsTreeNode").Invoke(detr, null);
                        items.Add(sNodeTmp);
                    }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
			return items.ToArray();
		}
		
		/// <summary>
		/// A version mismatch is the only case that yields Warning; everything else yields Ok.
		/// </summary>
		public DisplayState GetDisplayState()
        {
            // Version mismatch
            if (Version != Assembly.GetExecutingAssembly().GetName().Version.ToString())
                return DisplayState.Warning;
            // Everything fine
            return DisplayState.Ok;
        }

        public string GetFilename()
		{
            // Gives a name like "DRADEREXVersion-yyyy-MM-dd-MACHINE.amsver", using the detection
            // date and machine name.
            return string.Format("DRADEREXVersion-{0}-{1}.amsver", Date.ToString("yyyy-MM-dd"), Machine);
		}

        /// <summary>
        /// Runs systeminfo.exe hidden and returns its output. On a timeout, a non-zero exit code or
        /// an exception it returns a message instead and leaves systemInfoSuccess false.
        /// </summary>
        private string _GetSystemInfo( out bool systemInfoSuccess)
        {
            systemInfoSuccess = false;
            Process infoProc = new Process();
            try
            {
                infoProc.StartInfo.FileName = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\System32\systeminfo.exe");
                infoProc.StartInfo.Arguments = null;
                infoProc.StartInfo.UseShellExecute = false;
                infoProc.StartInfo.CreateNoWindow = true;

                infoProc.StartInfo.RedirectStandardOutput = true;
                infoProc.StartInfo.RedirectStandardError = true;
                infoProc.Start();
                string res = string.Empty;

                // Output is decoded with code page 850, the OEM console code page systeminfo.exe
                // writes in.
                System.IO.StreamReader sro = new System.IO.StreamReader(infoProc.StandardOutput.BaseStream, Encoding.GetEncoding(850));
                // The output is read in the background, so the wait below can still time out
                // while the process keeps its output open.
                var readTask = sro.ReadToEndAsync();

                // Waits at most 15000 ms, i.e. 15 seconds.
                bool exited = infoProc.WaitForExit(15000);
                if (exited)
                {
                    res += readTask.Result;
                }

                if (!exited)
                {
                    try
                    {
                        // Kill can throw if the process already ended, which is ignored because
                        // the timeout text is returned either way.
                        infoProc.Kill();
                    }
                    catch { }
                    return "Timeout occured.";
                }
                res += sro.ReadToEnd();
                string err = infoProc.StandardError.ReadToEnd();
                // A non-zero exit code returns the code and stderr text; the success flag stays
                // false.
                if (infoProc.ExitCode != 0)
                    return "Exit code: " + infoProc.ExitCode.ToString() + "\r\n" + err;
 
                systemInfoSuccess = true;
                return res.Trim();
            }
            catch(Exception e)
            {
                return e.Message;
            }
            finally
            {
                try
                {
                    infoProc.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the Caption of the first Win32_OperatingSystem instance, "Unknown" if there is
        /// none, or "" if the WMI query throws.
        /// </summary>
        public string GetOSFriendlyName()
        {
            string result = "";


            try
            {
                object val = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Caption")).FirstOrDefault();
                result = val != null ? val.ToString() : "Unknown";
            }
            catch
            { }

            return result;

        }

        /// <summary>
        /// One entry per screen, sorted by XPos in DetectComponents.
        /// </summary>
        public class ScreenInfo
        {
            public string Resolution;
            public int XPos;
            public bool Primary;
        }

        // Get a string-representation from a language-id
        public static string languageIdToLanguageString(int lcid)
        {
            // Zero and negative values give an empty string. An id that CultureInfo does not
            // accept gives only its hex value.
            if (lcid > 0)
            {
                try
                {
                    // For example 1031 gives "[0x0407] - German (Germany) - Deutsch
                    // (Deutschland)".
                    CultureInfo cui = new CultureInfo(lcid);
                    return string.Format("[0x{0}] - {1} - {2}", lcid.ToString("X4"), cui.EnglishName, cui.NativeName);
                }
                catch (CultureNotFoundException)
                {
                    return string.Format("[0x{0}]", lcid.ToString("X4"));
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Fills the three language codes. The registry values are hex text, e.g. "0407" parses to
        /// 1031, and a missing key or value gives 0.
        /// </summary>
        private void detectLanguages()
        {
            // get region lcid
            CultureInfo currCultureInfo = CultureInfo.CurrentCulture;
            // The region code comes from the current culture, not from the registry.
            regionLanguageCode = currCultureInfo.LCID;

            // get languages from registry
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Nls\Language");
            string tmpRegValue = String.Empty;

            // non-unicode
            tmpRegValue = rk?.GetValue("Default")?.ToString().Replace('\0', '\x0014').Trim();
            if (tmpRegValue == null)
                nonuniLanguageCode = 0;
            else
                nonuniLanguageCode = Int32.Parse(tmpRegValue, NumberStyles.HexNumber);

            // from installation
            tmpRegValue = rk?.GetValue("InstallLanguage")?.ToString().Replace('\0', '\x0014').Trim();
            if (tmpRegValue == null)
                instalLanguageCode = 0;
            else
                instalLanguageCode = Int32.Parse(tmpRegValue, NumberStyles.HexNumber);

            // rk is null when the key does not exist; the null-conditional calls above then give 0
            // for both codes.
            rk?.Close();
        }
    }

}
