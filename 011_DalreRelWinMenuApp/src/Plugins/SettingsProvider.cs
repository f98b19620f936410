using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DalreRel.Win.MenuApp.Interfaces;
using DalreRel.Win.MenuApp.Properties;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Microsoft.Win32;

namespace DalreRel.Win.MenuApp.Plugins
{
    public class SettingsProvider : ISettingsProvider, IPlugIn, IPlugInManagerRegister, ISettingsSupported, IDocumentProtocolHandler, IDocumentProtocolHandlerBase
    {
        /// <summary>
        /// Stays null until Register assigns the default user.config settings, and Save does
        /// nothing while it is null.
        /// </summary>
        private Properties.Settings _userSettings;
        private LocalSettingsStore _localSettings;
        private CommonSettingsStore _commonSettings;
        /// <summary>
        /// Created on demand by UIControl and recreated after it has been disposed.
        /// </summary>
        private SettingsProviderSettingsControl _settingsProviderSettingsControl;

        LocalSettingsStore ISettingsProvider.LocalSettings
        {
            get { return _localSettings; }
        }

        CommonSettingsStore ISettingsProvider.CommonSettings
        {
            get { return _commonSettings; }
        }

        /// <summary>
        /// Register must have run first, because when the loop reaches this class its own Load
        /// writes into _commonSettings and reads _userSettings. A plug-in whose file is missing or
        /// fails to parse (the error is logged) still gets Load called, with an empty dictionary,
        /// so it can apply its defaults.
        /// </summary>
        void ISettingsProvider.Load()
        {
            foreach (var singlePlugIn in PlugIn.GetPlugIns<ISettingsSupported>())
            {
                if (singlePlugIn.PersistSettingsSupported)
                {
                    string plugInName = singlePlugIn.GetType().Name;

                    var settings = new Dictionary<string, string>();

                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        string settingsFileName = Path.Combine(PlugIn.EnvironmentInfo.SettingsStoragePath, plugInName + ".amscfg");
                        if (File.Exists(settingsFileName))
                        {
                            xmlDoc.Load(settingsFileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        PlugIn.DiagnosticsManager.LogError(ex);
                    }
                    // DocumentElement is null when nothing was loaded, so the empty dictionary is
                    // passed on. The root's name is not checked. Each child element becomes one
                    // key holding its inner text, and text or comment nodes are skipped.
                    XmlElement root = xmlDoc.DocumentElement;
                    if (root != null)
                    {
                        foreach (XmlNode node in root.ChildNodes)
                        {
                            XmlElement child = node as XmlElement;
                            if (child != null)
                            {
                                // Element names must be unique within a file, because
                                // Dictionary.Add throws on a repeated key.
                                settings.Add(child.Name, child.InnerText);
                            }
                        }
                    }

                    singlePlugIn.Load(settings);
                }
            }
        }

        void ISettingsProvider.Save()
        {
            // Before Register has run there is nothing to write, so the whole save is skipped.
            if (_userSettings != null)
            {
                // The folder is created first because XmlDocument.Save does not create missing
                // directories.
                if (!Directory.Exists(PlugIn.EnvironmentInfo.SettingsStoragePath))
                    Directory.CreateDirectory(PlugIn.EnvironmentInfo.SettingsStoragePath);
                foreach (var singlePlugIn in PlugIn.GetPlugIns<ISettingsSupported>())
                {
                    // Each plug-in is saved inside its own try, so a failure is logged and the
                    // remaining plug-ins are still written.
                    try
                    {
                        if (!singlePlugIn.PersistSettingsSupported)
                        {
                            continue;
                        }

                        // A null result still produces a file that holds only the empty root
                        // element, which Load later reads as an empty dictionary.
                        var settings = singlePlugIn.Save() ?? new Dictionary<string, string>();

                        string plugInName = singlePlugIn.GetType().Name;

                        XmlDocument xmlDoc = new XmlDocument();
                        // The root element is named after the plug-in's type name, and Load
                        // ignores that name.
                        XmlElement root = xmlDoc.CreateElement(plugInName);
                        xmlDoc.AppendChild(root);

                        foreach (string propName in settings.Keys)
                        {
                            // Null values are left out, so on the next Load that key is missing
                            // and the plug-in falls back to its default. For example, a null
                            // MainForm_Workspace_LoadFromFile is then read from user.config.
                            if (settings[propName] != null)
                            {
                                XmlElement elt = XmlHelper.AddElement(root, propName);
                                elt.InnerText = settings[propName];
                            }
                        }

                        xmlDoc.Save(Path.Combine(PlugIn.EnvironmentInfo.SettingsStoragePath, plugInName + ".amscfg"));
                    }
                    catch (Exception ex)
                    {
                        PlugIn.DiagnosticsManager.LogError(ex);
                    }
                }

                // The combined PlugInSettings value is cleared because plug-in data is kept in the
                // .amscfg files written above.
                _userSettings.PlugInSettings = string.Empty;

                // Save the application configuration file to store the changes.
                try
                {
                    // Only ConfigurationErrorsException is caught and logged as a warning, so any
                    // other exception from saving user.config reaches the caller.
                    _userSettings.Save();
                }
                catch (System.Configuration.ConfigurationErrorsException cex)
                {
                    PlugIn.DiagnosticsManager.LogWarning(string.Format("{0} occured while saving user.config onfiguration file.\r\n{1}", cex.Message, cex));
                }
            }
        }


        /// <summary>
        /// The registry state decides what happens. ResetToDefault requests a reset once and writes
        /// Default back, so the next run loads normally. AlwaysUseDefault requests a reset every
        /// time and leaves the registry as it is. The session parameters may already request a
        /// reset, and this code only ever sets that flag to true.
        /// </summary>
        void IPlugInManagerRegister.Register(IPlugInManager plugInManager)
        {
            // Read once before anything else, because the ResetToDefault branch overwrites the
            // stored value.
            SettingsLoadState settingsLoadState = this.SettingsLoadState;

            // Both stores are recreated on every call, before user.config is reset or upgraded.
            _localSettings = new LocalSettingsStore(Properties.Settings.Default);
            _commonSettings = new CommonSettingsStore();

            if (settingsLoadState == SettingsLoadState.ResetToDefault)
            {
                PlugIn.DRADEREXSessionProxy.Parameters.ResetSettings = true;
                this.SettingsLoadState = SettingsLoadState.Default;
            }
            else if (settingsLoadState == SettingsLoadState.AlwaysUseDefault)
            {
                PlugIn.DRADEREXSessionProxy.Parameters.ResetSettings = true;
            }

            // The reset or upgrade below runs only the first time _userSettings is assigned.
            if (_userSettings == null)
            {
                _userSettings = Properties.Settings.Default;
                if (PlugIn.DRADEREXSessionProxy.Parameters.ResetSettings)
                {
                    // draderex.menu is startet with the parameter /reset or with SettingsLoadState == SettingsLoadState.Default.
                    _userSettings.Reset();
                    // Prevent for updating the config file settings on startup.
                    _userSettings.Config_UpdatedFromPreviousVersion = true;

                    // Save the application configuration file to store the changes.
                    try
                    {
                        _userSettings.Save();
                    }
                    catch (System.Configuration.ConfigurationErrorsException cex)
                    {
                        PlugIn.DiagnosticsManager.LogWarning(string.Format("{0} occured while saving user.config onfiguration file.\r\n{1}", cex.Message, cex));
                    }

                    // Remove the plug-in settings stored in amscfg xml files
                    try
                    {
                        // Only top-level .amscfg files are removed. A failure on one file is
                        // logged and the loop goes on. The outer catch covers GetFiles itself
                        // failing, for example when the storage folder does not exist.
                        foreach (string settingsFile in Directory.GetFiles(PlugIn.EnvironmentInfo.SettingsStoragePath, "*.amscfg", SearchOption.TopDirectoryOnly))
                        {
                            try
                            {
                                File.Delete(settingsFile);
                            }
                            catch (Exception ex)
                            {
                                PlugIn.DiagnosticsManager.LogError(ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PlugIn.DiagnosticsManager.LogError(ex);
                    }
                }
                else if (!_userSettings.Config_UpdatedFromPreviousVersion)
                {
                    // Upgrade pulls values from a previous user.config. The flag set next, saved
                    // below, keeps this from repeating on later runs.
                    _userSettings.Upgrade();
                    _userSettings.Config_UpdatedFromPreviousVersion = true;

                    // Migrate the PlugIn settings from settings 'PlugInSettings' to separate files.
                    if (!string.IsNullOrEmpty(_userSettings.PlugInSettings))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        try
                        {
                            // Unparsable XML is ignored. DocumentElement then stays null, so no
                            // files are written, but PlugInSettings is still cleared.
                            xmlDoc.LoadXml(_userSettings.PlugInSettings);
                        }
                        catch
                        {
                        }
                        XmlElement root = xmlDoc.DocumentElement;
                        if (root != null && root.ChildNodes != null)
                        {
                            // Each child element of the combined root holds one plug-in's settings
                            // and is written whole as that plug-in's file. A child named
                            // SettingsProvider becomes SettingsProvider.amscfg with that child as
                            // its root, which is the shape Load reads.
                            foreach (var child in root.ChildNodes.OfType<XmlElement>())
                            {
                                try
                                {
                                    // The false argument overwrites any existing file of the same
                                    // name.
                                    using (StreamWriter sw = new StreamWriter(Path.Combine(PlugIn.EnvironmentInfo.SettingsStoragePath, child.Name + ".amscfg"), false, Encoding.UTF8))
                                    {
                                        sw.Write(child.OuterXml);
                                        sw.Flush();
                                        sw.Close();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    PlugIn.DiagnosticsManager.LogError(ex);
                                }
                            }
                        }

                        _userSettings.PlugInSettings = null;
                    }

                    // Save the application configuration file to store the changes.
                    try
                    {
                        _userSettings.Save();
                    }
                    catch (System.Configuration.ConfigurationErrorsException cex)
                    {
                        PlugIn.DiagnosticsManager.LogWarning(string.Format("{0} occured while saving user.config onfiguration file.\r\n{1}", cex.Message, cex));
                    }
                }
            }
        }

        /// <summary>
        /// Backed by a DWORD value under a fixed key in HKEY_CURRENT_USER, outside user.config, so
        /// it survives the reset it triggers.
        /// </summary>
        private SettingsLoadState SettingsLoadState
        {
            get
            {
                var keyName = @"Software\Fabrikam Example\draderex.Menu";
                RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, false);

                // A missing key reads as Default.
                if (key == null)
                {
                    return SettingsLoadState.Default;
                }

                try
                {
                    // A missing value reads as 0. A value of another registry type makes the
                    // unboxing cast throw, and the result falls back to Default.
                    return (SettingsLoadState)(int)key.GetValue("SettingsLoadState", 0);
                }
                catch
                {
                    return SettingsLoadState.Default;
                }
                finally
                {
                    // Closes the key in both the success and the fallback case.
                    key.Close();
                }
            }
            set
            {
                // All errors, including lack of write access, are swallowed, so a failed write
                // leaves the stored state unchanged without notice.
                try
                {
                    var keyName = @"Software\Fabrikam Example\draderex.Menu";
                    // CreateSubKey opens the key for writing and creates it when it is missing.
                    RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName);

                    if (key == null)
                    {
                        return;
                    }

                    try
                    {
                        key.SetValue("SettingsLoadState", (int)value, RegistryValueKind.DWord);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        key.Close();
                    }
                }
                catch
                {
                }
            }
        }


        bool ISettingsSupported.PersistSettingsSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Every setting follows one rule: use the file value when the key exists and parses,
        /// otherwise use the user.config value. For example, MainForm_MessagePollInterval set to
        /// "abc" fails int.TryParse, so the user.config interval is used. bool.TryParse ignores
        /// case, so the True and False written by Save read back.
        /// </summary>
        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
            // A null dictionary is treated as empty, so every value then comes from user.config.
            settings = settings ?? new Dictionary<string, string>();
            bool b;
            if (settings.ContainsKey("MainForm_MessageShowNotificationInTray") && bool.TryParse(settings["MainForm_MessageShowNotificationInTray"], out b))
            {
                _commonSettings.MainForm_MessageShowNotificationInTray = b;
            }
            else
            {
                _commonSettings.MainForm_MessageShowNotificationInTray = _userSettings.MainForm_MessageShowNotificationInTray;
            }

            if (settings.ContainsKey("MainForm_RunAsTerminal") && bool.TryParse(settings["MainForm_RunAsTerminal"], out b))
            {
                _commonSettings.MainForm_RunAsTerminal = b;
            }
            else
            {
                _commonSettings.MainForm_RunAsTerminal = _userSettings.MainForm_RunAsTerminal;
            }

            if (settings.ContainsKey("MainForm_StartupMinimized") && bool.TryParse(settings["MainForm_StartupMinimized"], out b))
            {
                _commonSettings.MainForm_StartupMinimized = b;
            }
            else
            {
                _commonSettings.MainForm_StartupMinimized = _userSettings.MainForm_StartupMinimized;
            }

            if (settings.ContainsKey("MainForm_MinimizeInTray") && bool.TryParse(settings["MainForm_MinimizeInTray"], out b))
            {
                _commonSettings.MainForm_MinimizeInTray = b;
            }
            else
            {
                _commonSettings.MainForm_MinimizeInTray = _userSettings.MainForm_MinimizeInTray;
            }

            int v;
            if (settings.ContainsKey("MainForm_MessagePollInterval") && int.TryParse(settings["MainForm_MessagePollInterval"], out v))
            {
                _commonSettings.MainForm_MessagePollInterval = v;
            }
            else
            {
                _commonSettings.MainForm_MessagePollInterval = _userSettings.MainForm_MessagePollInterval;
            }

            if (settings.ContainsKey("MainForm_Workspace_StartupRestoreToolWindows") && bool.TryParse(settings["MainForm_Workspace_StartupRestoreToolWindows"], out b))
            {
                _commonSettings.MainForm_Workspace_StartupRestoreToolWindows = b;
            }
            else
            {
                _commonSettings.MainForm_Workspace_StartupRestoreToolWindows = _userSettings.MainForm_Workspace_StartupRestoreToolWindows;
            }

            if (settings.ContainsKey("MainForm_Workspace_LoadFromFile"))
            {
                // Taken as stored without parsing, so an empty element gives an empty string.
                _commonSettings.MainForm_Workspace_LoadFromFile = settings["MainForm_Workspace_LoadFromFile"];
            }
            else
            {
                _commonSettings.MainForm_Workspace_LoadFromFile = _userSettings.MainForm_Workspace_LoadFromFile;
            }

            StartupBrowserLoadOptions startupBrowserLoadOption;
            // Enum.TryParse matches the member name that Save writes with ToString, and this
            // overload is case-sensitive.
            if (settings.ContainsKey("BrowserForm_StartupBrowserLoadOptions") && Enum.TryParse<StartupBrowserLoadOptions>(settings["BrowserForm_StartupBrowserLoadOptions"], out startupBrowserLoadOption))
            {
                _commonSettings.BrowserForm_StartupBrowserLoadOptions = startupBrowserLoadOption;
            }
            else
            {
                _commonSettings.BrowserForm_StartupBrowserLoadOptions = _userSettings.BrowserForm_StartupBrowserLoadOptions;
            }

            ClickBehavior clickBehavior;
            if (settings.ContainsKey("BrowserForm_DefaultClickBehavior") && Enum.TryParse<ClickBehavior>(settings["BrowserForm_DefaultClickBehavior"], out clickBehavior))
            {
                _commonSettings.BrowserForm_DefaultClickBehavior = clickBehavior;
            }
            else
            {
                _commonSettings.BrowserForm_DefaultClickBehavior = _userSettings.BrowserForm_DefaultClickBehavior;
            }

            if (settings.ContainsKey("BrowserForm_ReuseServiceWindowOnLink") && bool.TryParse(settings["BrowserForm_ReuseServiceWindowOnLink"], out b))
            {
                _commonSettings.BrowserForm_ReuseServiceWindowOnLink = b;
            }
            else
            {
                _commonSettings.BrowserForm_ReuseServiceWindowOnLink = _userSettings.BrowserForm_ReuseServiceWindowOnLink;
            }

            if (settings.ContainsKey("BrowserForm_LastUsedServiceListCount") && int.TryParse(settings["BrowserForm_LastUsedServiceListCount"], out v))
            {
                _commonSettings.BrowserForm_LastUsedServiceListCount = v;
            }
            else
            {
                _commonSettings.BrowserForm_LastUsedServiceListCount = _userSettings.BrowserForm_LastUsedServiceListCount;
            }

            // Holds the LRUServiceList XML that Save serialized into a string.
            if (settings.ContainsKey("BrowserForm_LastUsedServiceList"))
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(LRUServiceList));
                StringReader sr = new StringReader(settings["BrowserForm_LastUsedServiceList"]);
                using (XmlReader reader = XmlReader.Create(sr))
                {
                    try
                    {
                        // A deserialization error leaves the property unchanged, while an object
                        // of another type sets it to null through as. Either way a null is
                        // replaced below by an empty list.
                        _commonSettings.BrowserForm_LastUsedServiceList = dcs.ReadObject(reader) as LRUServiceList;
                    }
                    catch
                    {
                    }
                }

                if (_commonSettings.BrowserForm_LastUsedServiceList == null)
                {
                    _commonSettings.BrowserForm_LastUsedServiceList = new LRUServiceList();
                }
            }
            else
            {
                // When Save left the list out because it was null, the user.config list is used.
                _commonSettings.BrowserForm_LastUsedServiceList = _userSettings.BrowserForm_LastUsedServiceList;
            }
        }

        /// <summary>
        /// Values are converted with ToString, the form that Load parses back. The provider's Save
        /// writes this dictionary to this class's own .amscfg file.
        /// </summary>
        Dictionary<string, string> ISettingsSupported.Save()
        {
            var settings = new Dictionary<string, string>
            {
                { "MainForm_MessageShowNotificationInTray", _commonSettings.MainForm_MessageShowNotificationInTray.ToString() },
                { "MainForm_RunAsTerminal", _commonSettings.MainForm_RunAsTerminal.ToString() },
                { "MainForm_StartupMinimized", _commonSettings.MainForm_StartupMinimized.ToString() },
                { "MainForm_MinimizeInTray", _commonSettings.MainForm_MinimizeInTray.ToString() },
                { "MainForm_MessagePollInterval", _commonSettings.MainForm_MessagePollInterval.ToString() },
                { "MainForm_Workspace_StartupRestoreToolWindows", _commonSettings.MainForm_Workspace_StartupRestoreToolWindows.ToString() },
                { "MainForm_Workspace_LoadFromFile", _commonSettings.MainForm_Workspace_LoadFromFile },
                { "BrowserForm_StartupBrowserLoadOptions", _commonSettings.BrowserForm_StartupBrowserLoadOptions.ToString() },
                { "BrowserForm_DefaultClickBehavior", _commonSettings.BrowserForm_DefaultClickBehavior.ToString() },
                { "BrowserForm_ReuseServiceWindowOnLink", _commonSettings.BrowserForm_ReuseServiceWindowOnLink.ToString() },
                { "BrowserForm_LastUsedServiceListCount", _commonSettings.BrowserForm_LastUsedServiceListCount.ToString() },
            };

            // The list is serialized to an XML string and later stored as inner text, so the outer
            // document escapes it. When the list is null the key is omitted.
            if (_commonSettings.BrowserForm_LastUsedServiceList != null)
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(LRUServiceList));
                StringWriter sw = new StringWriter();
                using (XmlWriter writer = XmlWriter.Create(sw))
                {
                    dcs.WriteObject(writer, _commonSettings.BrowserForm_LastUsedServiceList);
                    // The XmlWriter is flushed before sw is read, so buffered output is already in
                    // the StringWriter.
                    writer.Flush();
                    settings.Add("BrowserForm_LastUsedServiceList", sw.ToString());
                }
            }

            return settings;
        }

        bool ISettingsSupported.UIControlSupported
        {
            get
            {
                return true;
            }
        }

        Control ISettingsSupported.UIControl
        {
            get
            {
                // The control is reused until it is disposed. Each request refills it from the
                // registry, so edits that were never applied in an earlier showing are dropped.
                if (_settingsProviderSettingsControl == null || _settingsProviderSettingsControl.IsDisposed)
                {
                    _settingsProviderSettingsControl = new SettingsProviderSettingsControl();
                }
                _DiscardUIChanges();

                return _settingsProviderSettingsControl;
            }
        }

        string ISettingsSupported.UIControlCaption
        {
            get
            {
                return Resources.Strings.Load_Settings;
            }
        }

        int ISettingsSupported.UIControlMergeOrder
        {
            // 20 here, against 50 for the status bar page, places this page among the settings
            // pages.
            get { return 20; }
        }

        Image ISettingsSupported.UIControlIcon
        {
            get { return Properties.Resources.Options; }
        }

        /// <summary>
        /// Writes straight to the registry, and the new state takes effect the next time Register
        /// runs.
        /// </summary>
        void ISettingsSupported.ApplyUIChanges()
        {
            if (_settingsProviderSettingsControl != null)
            {
                this.SettingsLoadState = _settingsProviderSettingsControl.SettingsLoadState;
            }
        }

        void ISettingsSupported.DiscardUIChanges()
        {
            _DiscardUIChanges();
        }

        /// <summary>
        /// Also clears the cached control once it has been disposed, so UIControl builds a new one.
        /// </summary>
        private void _DiscardUIChanges()
        {
            if (_settingsProviderSettingsControl != null)
            {
                _settingsProviderSettingsControl.SettingsLoadState = this.SettingsLoadState;

                if (_settingsProviderSettingsControl.IsDisposed)
                {
                    _settingsProviderSettingsControl = null;
                }
            }
        }



        /// <summary>
        /// Access and navigation are both allowed exactly for the URLs that CanHandleProtocol
        /// accepts.
        /// </summary>
        bool IDocumentProtocolHandlerBase.CanAccess(string url)
        {
            return ((IDocumentProtocolHandlerBase)this).CanHandleProtocol(url);
        }

        bool IDocumentProtocolHandlerBase.CanHandleProtocol(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            if (url.StartsWith("amsconfig://", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        bool IDocumentProtocolHandlerBase.CanNavigate(string url)
        {
            return ((IDocumentProtocolHandlerBase)this).CanHandleProtocol(url);
        }

        Image IDocumentProtocolHandlerBase.GetImage(string url)
        {
            return ((ISettingsSupported)this).UIControlIcon;
        }

        IMdiChildForm IDocumentProtocolHandlerBase.Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            if (((IDocumentProtocolHandlerBase)this).CanHandleProtocol(url))
            {
                string action = url.Substring("amsconfig://".Length);
                string actionParams = null;
                if (action.Contains("/"))
                {
                    actionParams = action.Substring(action.IndexOf("/") + 1);
                    action = action.Substring(0, action.IndexOf("/"));
                }

                // The action is lowercased, so Show and SHOW also match. Other actions do nothing.
                switch (action.ToLowerInvariant())
                {
                    case "show":
                        OptionsDialog optionsDialog = new OptionsDialog(actionParams);
                        // ShowDialog blocks until the dialog closes. All plug-in settings are then
                        // saved, whatever the dialog result.
                        optionsDialog.ShowDialog(PlugIn.MdiParentForm);
                        ((ISettingsProvider)this).Save();
                        break;
                }
            }

            return null;
        }
    }
}
