/*
 * Hosts pivot table and chart analyses inside the application's browser windows. An external
 * "analysis" event fills a template into a temp file, caches its settings in
 * _internalChartDataCache under the lower-cased temp path, and sends the browser there. When that
 * page loads, ProcessDocument checks the file hash, finds the AnalysisComponent object and feeds
 * it a data source, configuration and command text. Menu clicks then save, refresh or delete the
 * analysis by sending messages to the parent window, and print and export copy the pivot into an
 * Excel instance. Most browser filter methods answer by looking up the current address in the same
 * cache, so an entry is added before navigation and removed only in CloseDocument.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using draderex.Menu.Core;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using DalreRel.Win.MenuApp.PlugIns.Properties;
using syneNor.Win32.Interop;
using mshtml;
using Microsoft.Win32;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using Microsoft.Office.Interop.Owc11;

namespace DalreRel.Win.MenuApp.Chart
{
    /// <summary>
    /// In ProcessEvent, CloseDocument and ProcessMenuClick, true is returned for input this class
    /// does not own and false once it has acted. ProcessDocument returns true in every case.
    /// </summary>
    public class ChartEventProcessor : IExternalEventProcessor, IPlugIn, IBrowserDocumentProcessor, IMenuExtension, IBrowserAccessFilter, IBrowserLegacyRedirectFilter, IBrowserRefreshProcessor, IBrowserPrintProcessor, IBrowserExportProcessor, IBrowserFormStoreHandler, IBrowserFavoritesProcessor
    {
        /// <summary>
        /// Internal class to store the chart data
        /// </summary>
        private class InternalChartData
        {
            /// <summary>
            /// Sent back under the key "templatesource" or "templateSource", chosen by session
            /// version in both ProcessEvent and the save handler.
            /// </summary>
            public string templatesource;
            public string template;
            /// <summary>
            /// Raw connection string from the event. Only its Server, Database, UID and PWD parts
            /// reach the data source, through _GetSecureConnectionString.
            /// </summary>
            public string connectionstring;
            /// <summary>
            /// Applied directly to the component only when xmlConfig is absent or fails to load.
            /// Otherwise it is written into the config's CommandText node by ModifyChartConfig.
            /// </summary>
            public string commandtext;
            /// <summary>
            /// Sent with every outgoing analysis.* message. The analysis.refreshdata event finds
            /// its entry by matching this value case-insensitively.
            /// </summary>
            public string eventid;
            public string title;
            public string charttitle;
            /// <summary>
            /// Parsed from the hex "handle" parameter and used as the target of outgoing messages.
            /// CloseDocument resets it to zero.
            /// </summary>
            public IntPtr parentWindow;
            /// <summary>
            /// The xmldata parameter after manual unescaping. A null or empty value leaves the
            /// component on its default configuration.
            /// </summary>
            public string xmlConfig;
            public string program;
            public string aliasname;
            public string analysisname;
            public string configid;
            public string configstruct;
            /// <summary>
            /// True only when the "private" parameter is exactly "1".
            /// </summary>
            public bool isPrivate;
            /// <summary>
            /// Null when the event did not supply the parameter, which leaves the component
            /// property untouched. False hides the Save tool unless the analysis is private.
            /// </summary>
            public bool? allowPropertyToolbox;
            /// <summary>
            /// COM object behind the AnalysisComponent element, assigned in ProcessDocument. It
            /// stays null until the page has loaded, and refresh, save and close all check for
            /// that.
            /// </summary>
            public object chartSpace;
            /// <summary>
            /// Base64 MD5 of the temp file right after it was written. ProcessDocument compares it
            /// against the file on disk on every load.
            /// </summary>
            public string fileHash;
        }

        /// <summary>
        /// Keys are lower-cased temp file paths, and every lookup lower-cases the browser address
        /// first, so a key with a different case would never be found.
        /// </summary>
        private Dictionary<string, InternalChartData> _internalChartDataCache;
        /// <summary>
        /// Set only by the constructor, when the registered Excel version is at least
        /// _minExcelVersion. Export needs it, and printing shows a one-time notice when it is
        /// false.
        /// </summary>
        private bool _excelFound;
        private Version _excelVersion;
        /// <summary>
        /// Each of these two flags limits its message to one showing per processor instance.
        /// </summary>
        private bool _excelMessageShown;
        private bool _pivotScriptMessageShown;
        /// <summary>
        /// Excel versions below 11.0 count as not found even when their path is registered.
        /// </summary>
        private readonly Version _minExcelVersion = new Version(11, 0, 0, 0);

        /// <summary>
        /// Creates the intance of the event processor
        /// </summary>
        public ChartEventProcessor()
        {
            // The cache is created before the registry lookup, so the instance stays usable even
            // if that lookup fails.
            _internalChartDataCache = new Dictionary<string, InternalChartData>();
            try
            {
                // Excel is located through its App Paths entry, whose default value is the full
                // path to excel.exe. The file version of that executable decides _excelFound.
                RegistryKey RK = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\excel.exe", false);
                if (RK != null)
                {
                    try
                    {
                        String P = RK.GetValue(null) as String;
                        if (!String.IsNullOrEmpty(P))
                        {
                            // If FileVersion does not parse as a Version, the exception is
                            // swallowed by the inner catch and _excelFound keeps its prior value.
                            _excelVersion = new Version(FileVersionInfo.GetVersionInfo(P).FileVersion);
                            _excelFound = (_excelVersion >= this._minExcelVersion);
                        }
                    }
                    catch
                    {
                    }
                    // Runs after the inner catch, so the key is closed even when reading or
                    // parsing failed.
                    RK.Close();
                }

                // The per-user key is tried only when the machine key gave no usable version. For
                // example, machine 10.0 fails the minimum, then per-user 12.0 sets _excelVersion
                // to 12.0 and _excelFound to true.
                if (!_excelFound)
                {
                    RK = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\excel.exe", false);
                    if (RK != null)
                    {
                        try
                        {
                            String P = RK.GetValue(null) as String;
                            if (!String.IsNullOrEmpty(P))
                            {
                                _excelVersion = new Version(FileVersionInfo.GetVersionInfo(P).FileVersion);
                                _excelFound = (_excelVersion >= this._minExcelVersion);
                            }
                        }
                        catch
                        {
                        }
                        RK.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the inner blocks are only logged, and construction still
                // completes.
                PlugIn.DiagnosticsManager.LogError(ex);
            }
        }

        /// <summary>
        /// Callback to close a docuement and do some additional cleanup stuff
        /// </summary>
        bool IBrowserDocumentProcessor.CloseDocument(IMdiChildForm child)
        {
            // Children that are not browser forms are left to other processors.
            IMdiChildBrowserForm browser = child as IMdiChildBrowserForm;
            if (browser == null)
            {
                return true;
            }

            try
            {
                IHTMLDocument document = browser.GetCurrentDocument<IHTMLDocument>();
                if (document != null)
                {
                    // Lower-cased to match how cache keys are stored.
                    string url = browser.Address.ToLower();
                    if (_internalChartDataCache.ContainsKey(url) == true)
                    {
                        // The page is replaced by a blank one before the cached entry and its
                        // component reference are released.
                        browser.Navigate("about:blank");

                        var internalData = _internalChartDataCache[url];
                        if (internalData != null)
                        {
                            // The entry is removed before the notification is sent, so later
                            // lookups for this address fail even if sending throws.
                            _internalChartDataCache.Remove(url);
                            try
                            {
                                Version draderexVersion = PlugIn.DRADEREXSessionProxy.Version;
                                // The close notification goes out only to sessions reporting
                                // version 4.1.67 or later. Older sessions get none, but the entry
                                // is still dropped.
                                if (draderexVersion >= (new Version(4, 1, 67)))
                                {
                                    ExternalEventData eventData = new ExternalEventData("analysis.close", internalData.eventid);
                                    eventData.Add("analysisname", internalData.analysisname);
                                    PlugIn.DRADEREXSessionProxy.SendExternalMessage(internalData.parentWindow, eventData);
                                }
                            }
                            finally
                            {
                                // The finally block clears the component and window references
                                // even when sending the message fails.
                                internalData.chartSpace = null;
                                internalData.parentWindow = IntPtr.Zero;
                            }
                        }
                        // The close was handled here. Addresses that are not cached, and any
                        // exception (logged), fall through to return true.
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
            }
            return true;
        }

        /// <summary>
        /// External event handler for the basic PivotTable/Chart events.
        /// </summary>
        bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
        {
            // Only "analysis" and "analysis.refreshdata" are handled, case-insensitively. Every
            // other event is passed on with true.
            if ((eventData.Event.ToLower() != "analysis") && (eventData.Event.ToLower() != "analysis.refreshdata"))
            {
                return true;
            }

            InternalChartData data = null;

            switch (eventData.Event.ToLower())
            {
                case "analysis":
                    #region "invoke analysis"
                    try
                    {
                        data = new InternalChartData();
                        if (PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0))
                        {
                            data.templatesource = (string)eventData["templatesource"];
                        }
                        else
                        {
                            data.templatesource = (string)eventData["templateSource"];
                        }
                        data.template = (string)eventData["template"];
                        data.connectionstring = (string)eventData["connectionstring"];
                        data.commandtext = (string)eventData["commandtext"];
                        data.eventid = (string)eventData["eventid"];
                        data.title = (string)eventData["title"];
                        data.charttitle = (string)eventData["charttitle"];
                        data.program = (string)eventData["program"];
                        data.aliasname = (string)eventData["aliasname"];
                        data.analysisname = (string)eventData["analysisname"];
                        data.configid = (string)eventData["configid"];
                        data.configstruct = (string)eventData["configstruct"];
                        if ((string)eventData["private"] == "1")
                            data.isPrivate = true;
                        else
                            data.isPrivate = false;
                        // Accepts "1" or "true" in any case. For example "TRUE" gives true, "0"
                        // gives false, and a missing parameter gives null.
                        data.allowPropertyToolbox = eventData["allowpropertytoolbox"] != null ? new bool?((string)eventData["allowpropertytoolbox"] == "1" || string.Equals((string)eventData["allowpropertytoolbox"], "true", StringComparison.InvariantCultureIgnoreCase)) : null;

                        string appHandle = (string)eventData["handle"];
                        if (appHandle != null)
                        {
                            // Substring(2) drops a two-character prefix before hex parsing, so
                            // "0x1A2B" becomes 6699. A malformed handle throws into the catch
                            // below.
                            data.parentWindow = new IntPtr(Int32.Parse(appHandle.Substring(2), System.Globalization.NumberStyles.HexNumber));
                        }

                        // Missing header or footer becomes empty, so the placeholders are removed
                        // rather than left in the page.
                        string htmlBodyHeader = eventData["htmlbodyheader"] != null ? (string)eventData["htmlbodyheader"] : string.Empty;
                        string htmlBodyFooter = eventData["htmlbodyfooter"] != null ? (string)eventData["htmlbodyfooter"] : string.Empty;

                        // Read from the raw event XML instead of the indexer so that the payload's
                        // markup is kept.
                        XmlNode rawConfigNode = eventData.RawXmlParams.SelectSingleNode("/event/parameter[@name='xmldata']");
                        if (rawConfigNode != null)
                        {
                            // InnerXml keeps the payload entity-escaped, so the three common
                            // entities are unescaped by hand. &amp; is replaced last so that
                            // "&amp;lt;" becomes "&lt;" and not "<".
                            data.xmlConfig = rawConfigNode.InnerXml.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
                        }

                        string template = data.template;
                        // The template must be an existing local file. Otherwise no cache entry is
                        // made and the error message below is shown.
                        if (!string.IsNullOrEmpty(template) && File.Exists(template))
                        {
                            // The temp file keeps the template's extension, lower-cased.
                            string tempPath = PlugIn.TempFileManager.Create(Path.GetExtension(template).ToLower());
                            string content;
                            using (StreamReader reader = new StreamReader(template))
                            {
                                content = reader.ReadToEnd();
                                reader.Close();
                            }
                            // Only the title is HTML-encoded. Header and footer markup are
                            // inserted verbatim, and the title tag must match the placeholder text
                            // exactly.
                            content = content.Replace("<title>###AnalysisTitle###</title>", "<title>" + WebUtility.HtmlEncode(data.title) + "</title>");
                            content = content.Replace("###HtmlBodyHeader###", htmlBodyHeader);
                            content = content.Replace("###HtmlBodyFooter###", htmlBodyFooter);
                            // Replace rewrites every occurrence of these two fixed identifiers
                            // before the page is written.
                            content = content.Replace("0002E556-0000-0000-C000-000000000046", "0002E55D-0000-0000-C000-000000000046");
                            content = content.Replace("0002E552-0000-0000-C000-000000000046", "0002E55A-0000-0000-C000-000000000046");
                            // The hash taken below covers exactly these bytes, including the
                            // preamble this UTF-8 encoding writes.
                            using (StreamWriter writer = new StreamWriter(tempPath, false, System.Text.Encoding.UTF8))
                            {
                                writer.Write(content);
                                writer.Close();
                            }

                            // 4.0.x templates did not contain the pivotDoneScriptHack.js script.
                            // Since we changed the way how the pivot component signals ready state, the 4.0.x templates lead in an error
                            // when opening a new analysis ("Die Analyse kann nicht initialisiert werden. Objekt mit der ID... fehlt...").
                            if (!_pivotScriptMessageShown && content.ToLowerInvariant().Contains("AnalysisComponent.attachEvent".ToLowerInvariant()))
                            {
                                // Shown at most once per instance. The suggested replacement is
                                // the same file name under a "templates" folder next to this
                                // assembly.
                                string message = String.Format(Resources.The_currently_used_analysis_template___0___is_outdated_and_may_cause_errors_____Please_contact_your_system_administrator_to_replace_it_with_the_file_located_at___1___, template, Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "templates", Path.GetFileName(template)));
                                PlugIn.DiagnosticsManager.LogInformation(message);
                                MessageBox.Show(PlugIn.MdiParentForm, message, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                _pivotScriptMessageShown = true;
                            }

                            // Hashed after writing and before navigating. ProcessDocument sends
                            // the browser to the access-denied page if the file on disk no longer
                            // matches.
                            data.fileHash = _GetFileHash(tempPath);


                            // Dictionary.Add throws if this path is already cached, and the catch
                            // below then logs it and shows the load error.
                            _internalChartDataCache.Add(tempPath.ToLower(), data);
                            // The entry must exist before navigating, since the access and
                            // redirect filters allow this path only when it is cached.
                            PlugIn.MdiParentForm.BrowserNavigate(tempPath, BrowserNavigateFlag.Replace);
                        }
                        else
                        {
                            // A null or empty template shows up as "<null>" in the message.
                            string message = Resources.An_error_occured_on_loading_the_analysis_ +
                                             Environment.NewLine +
                                             String.Format(Resources.The_file__0__does_not_exist_2, (!String.IsNullOrEmpty(template)) ? template : "<null>");
                            PlugIn.DiagnosticsManager.LogInformation(message);
                            MessageBox.Show(PlugIn.MdiParentForm, message, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure is logged and reported. An entry already added before the
                        // failure stays cached.
                        PlugIn.DiagnosticsManager.LogError(ex);
                        MessageBox.Show(PlugIn.MdiParentForm, Resources.An_error_occured_on_loading_the_analysis_, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    #endregion invoke analysis
                    break;

                case "analysis.refreshdata":
                    #region "analysis.refreshdata"
                    // Takes the first cached entry whose eventid matches the event id
                    // case-insensitively.
                    foreach (InternalChartData item in _internalChartDataCache.Values)
                    {
                        if (item.eventid.Equals(eventData.EventId, StringComparison.InvariantCultureIgnoreCase))
                        {
                            data = item;
                            break;
                        }
                    }
                    // Refresh is attempted only after ProcessDocument has attached the component.
                    // Errors from Refresh are ignored.
                    if ((data != null) && (data.chartSpace != null))
                    {
                        try
                        {
                            dynamic chartSpaceObject = data.chartSpace;
                            chartSpaceObject.Refresh();
                        }
                        catch
                        {
                        }
                    }
                    #endregion analysis.refreshdata
                    break;
            }
            // Both handled events return false, even when loading failed and an error was shown.
            return false;
        }

        /// <summary>
        /// Returns null when xpathTarget selects nothing. Otherwise only the first matching node is
        /// read.
        /// </summary>
        private string GetXmlNodeValue(XmlNode rootNode, string xpathTarget)
        {
            XmlNode n = rootNode.SelectSingleNode(xpathTarget);
            if (n != null)
            {
                // Same manual unescape order as in ProcessEvent: &amp; comes last to avoid double
                // decoding.
                return n.InnerText.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
            }
            return null;
        }


        /// <summary>
        /// Document processing
        /// </summary>
        bool IBrowserDocumentProcessor.ProcessDocument(IMdiChildForm child)
        {
            // Non-browser children are ignored and passed on.
            IMdiChildBrowserForm browser = child as IMdiChildBrowserForm;
            if (browser == null)
            {
                return true;
            }

            try
            {
                IHTMLDocument document = browser.GetCurrentDocument<IHTMLDocument>();
                if (document != null)
                {
                    // Lower-cased to match the cache keys.
                    string url = browser.Address.ToLower();
                    if (_internalChartDataCache.ContainsKey(url) == true)
                    {
                        #region Process chart document

                        // The address is also the temp file path, so _GetFileHash re-reads the
                        // file from disk. A missing file throws into the outer catch.
                        var chartData = _internalChartDataCache[url];

                        // File not equal to cached hash, navigate to error page
                        if (!string.Equals(chartData.fileHash, _GetFileHash(url), StringComparison.Ordinal))
                        {
                            // On a hash mismatch the component is never configured, but the cache
                            // entry stays in place.
                            browser.Navigate(PlugIn.MdiParentForm.AccessDeniedUrl);
                            return true;
                        }

                        IHTMLDocument2 document2 = document as IHTMLDocument2;
                        if (document2 != null)
                        {
                            // The document title is replaced by the cached analysis title.
                            document2.title = chartData.title;
                        }

                        // Forces pending paint work on the main form before the component is
                        // configured.
                        PlugIn.MdiParentForm.Form.Update();

                        IHTMLDocument3 document3 = document as IHTMLDocument3;
                        if (document3 != null)
                        {
                            // Print and export checks look for the same element id, so every
                            // template must carry an object with this id.
                            IHTMLObjectElement chartObject = document3.getElementById("AnalysisComponent") as IHTMLObjectElement;
                            if (chartObject == null)
                            {
                                MessageBox.Show(browser, string.Format(Resources.Can_not_initialize_analysis__Object_with_id___0___missing_in_html_document_, "AnalysisComponent"), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return true;
                            }

                            // Stored so that refresh, save, print and close can reach the
                            // component later.
                            chartData.chartSpace = chartObject.@object;
                            dynamic chartSpaceObject = chartData.chartSpace as dynamic;

                            DataSourceControl dataSource = new DataSourceControl();
                            // Only the rebuilt connection string from _GetSecureConnectionString
                            // is given to the data source.
                            dataSource.ConnectionString = _GetSecureConnectionString(chartData.connectionstring);

                            // Stays false when there is no config or it fails to load, and then
                            // CommandText is set directly below.
                            bool dataSourceConfigured = false;

                            // Check whether the XmlData element is present and not an empty string
                            if (chartData.xmlConfig != null && chartData.xmlConfig != string.Empty)
                            {
                                // The XmlData member is set to containing string with XmlData element
                                try
                                {
                                    string commandTextOld, connectionStringOld;
                                    // The cached command text goes into the config's CommandText
                                    // node and its ConnectionString node is blanked, so the data
                                    // comes from dataSource. The old values returned are not used
                                    // here.
                                    string newdata = ModifyChartConfig(chartData.xmlConfig, chartData.commandtext, string.Empty, out commandTextOld, out connectionStringOld);
                                    // If assigning XMLData throws, the catch shows a notice, logs
                                    // the error and continues with the default configuration.
                                    chartSpaceObject.XMLData = newdata;
                                    dataSourceConfigured = true;
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(browser, Resources.An_error_occured_on_loading_the_analysis__The_configuration_could_not_be_loaded__Continuing_with_default_configuration_, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    PlugIn.DiagnosticsManager.LogError(ex);
                                }
                            }

                            PivotTable pivot = chartData.chartSpace as PivotTable;
                            ChartSpace chart = chartData.chartSpace as ChartSpace;
                            // The chart title is applied only for the Owc11 ChartSpace type and
                            // only when a non-empty charttitle was given.
                            if (chart != null)
                            {
                                if (!string.IsNullOrEmpty(chartData.charttitle))
                                {
                                    chart.ChartSpaceTitle.Caption = chartData.charttitle;
                                }
                            }

                            int timeout;
                            // Config value RPT/ANALYSE_VERBINDUNGSTIMEOUT, default "300". A
                            // non-numeric value gives 300, "10" is raised to 30, and "600" stays
                            // 600.
                            if (!int.TryParse(PlugIn.DRADEREXSessionProxy.GetConfigParam("RPT", "ANALYSE_VERBINDUNGSTIMEOUT", "300"), out timeout))
                            {
                                timeout = 300;
                            }
                            if (timeout < 30)
                            {
                                timeout = 30;
                            }
                            // The timeout is set on the data source connection before the data
                            // source is handed to the component.
                            dataSource.Connection.CommandTimeout = timeout;


                            if (!dataSourceConfigured)
                            {
                                // SetXMLData did not work, continue with default chart configuration
                                chartSpaceObject.CommandText = chartData.commandtext;
                            }

                            // Set only when the event supplied the parameter, so otherwise the
                            // component keeps its own setting.
                            if (chartData.allowPropertyToolbox != null)
                                chartSpaceObject.AllowPropertyToolbox = chartData.allowPropertyToolbox;

                            // DataSource is assigned on the calling (UI) thread that owns the
                            // component, so an error here is caught and reported below.
                            chartSpaceObject.DataSource = dataSource;
                        }

                        #endregion document3
                    }
                }
            }
            catch (Exception ex)
            {
                // Any setup failure is logged and reported in the browser window. The method still
                // returns true.
                PlugIn.DiagnosticsManager.LogError(ex);
                MessageBox.Show(browser, Resources.An_error_occured_on_loading_the_analysis_, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return true;
        }

        /// <summary>
        /// Callback to activate a docuement and do some additional updates stuff
        /// </summary>
        bool IBrowserDocumentProcessor.ActivateDocument(IMdiChildForm browser) { return true; }

        #region Menu Extensions

        /// <summary>
        /// Extends the menu
        /// </summary>
        bool IMenuExtension.ExtendMenu(IMdiChildForm browser, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            // Only the Tools and FileSave menus are touched. Other menus pass through unchanged.
            try
            {
                if (menuName == "Tools" || menuName == "FileSave")
                {
                    // Tools are created only for a cached analysis window. For any other window
                    // the four tool keys are disabled instead.
                    if (browser != null && _internalChartDataCache.ContainsKey(browser.Address.ToLower()) == true)
                    {
                        string toolKey;
                        InternalChartData chartData = _internalChartDataCache[browser.Address.ToLower()];

                        // Access to toolbox hidden?
                        bool toolboxAccessHidden = chartData.allowPropertyToolbox.HasValue && !chartData.allowPropertyToolbox.Value;

                        // Anlage privat?
                        bool analysisPrivate = chartData.isPrivate;

                        if (menuName == "FileSave")
                        {
                            // With allowPropertyToolbox false and a non-private analysis, Save is
                            // hidden and disabled. With null or true, it is shown.
                            toolKey = "ChartEventProcessor_Save";
                            tools.CreateTool(toolKey, Resources.Save_Analysis___, 100, false);
                            tools[toolKey].Enabled = !toolboxAccessHidden || analysisPrivate;
                            tools[toolKey].Visible = !toolboxAccessHidden || analysisPrivate;
                            tools[toolKey].IsFirstInGroup = true;

                            toolKey = "ChartEventProcessor_SaveAs";
                            tools.CreateTool(toolKey, Resources.Save_Analysis_As___, 100, false);
                            // When Save is hidden, SaveAs starts the menu group in its place.
                            tools[toolKey].IsFirstInGroup = toolboxAccessHidden;
                        }
                        if (menuName == "Tools")
                        {
                            toolKey = "ChartEventProcessor_RefreshData";
                            tools.CreateTool(toolKey, Resources.Refresh_Data, 100, false);
                            tools[toolKey].IsFirstInGroup = true;

                            toolKey = "ChartEventProcessor_DeletePrivate";
                            // Delete is available only for private analyses.
                            ITool deleteTool = tools.CreateTool(toolKey, Resources.Delete_Private_Analysis___, 100, false);
                            deleteTool.Enabled = analysisPrivate;
                            deleteTool.Visible = analysisPrivate;
                        }
                    }
                    else
                    {
                        // Disabling by key covers tools created earlier for a chart window, so
                        // they are inactive while another window is current.
                        tools.DisableTool("ChartEventProcessor_Save");
                        tools.DisableTool("ChartEventProcessor_SaveAs");
                        tools.DisableTool("ChartEventProcessor_RefreshData");
                        tools.DisableTool("ChartEventProcessor_DeletePrivate");
                    }
                }
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
            }
            return true;
        }

        /// <summary>
        /// Handling of menu click calls
        /// </summary>
        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            try
            {
                IHTMLDocument doc;
                IMdiChildBrowserForm browser = child as IMdiChildBrowserForm;
                // Non-browser children are not handled here.
                if (browser == null)
                {
                    return true;
                }

                // Clicks in windows that are not cached analyses fall through to the final return
                // true.
                if (_internalChartDataCache.ContainsKey(browser.Address.ToLower()) == true)
                {
                    switch (tool.Key)
                    {
                        case "ChartEventProcessor_Save":
                        case "ChartEventProcessor_SaveAs":
                            #region Save or save as
                            doc = browser.GetCurrentDocument<IHTMLDocument>();
                            if (doc != null)
                            {
                                string url = browser.Address.ToLower();
                                InternalChartData chartData = _internalChartDataCache[url];
                                // Hidden toolbox access is computed the same way as in ExtendMenu,
                                // so Save behaves here as it appears in the menu.
                                bool toolboxAccessHidden = chartData.allowPropertyToolbox.HasValue && !chartData.allowPropertyToolbox.Value;
                                if (chartData.chartSpace != null)
                                {
                                    // The configuration is read live from the component, so
                                    // unsaved layout changes are included.
                                    object xmlData = ((dynamic)chartData.chartSpace).XMLData;
                                    string newxmlData = xmlData as string;
                                    string commandText = string.Empty;
                                    bool analysisPrivate = false;
                                    string commandTextOld;
                                    // ModifyChartConfig then blanks CommandText and
                                    // ConnectionString in the XML and returns their prior values.
                                    // The old command text is sent on its own, and the old
                                    // connection string is not sent.
                                    string connectionStringOld;

                                    // Modify the config data
                                    newxmlData = ModifyChartConfig(newxmlData, string.Empty, string.Empty, out commandTextOld, out connectionStringOld);

                                    // Dialog for titel, private...
                                    DialogResult result = DialogResult.Cancel;
                                    // This guard matches the hidden Save tool: a hidden toolbox on
                                    // a non-private analysis ends the click without a dialog.
                                    if (tool.Key == "ChartEventProcessor_Save")
                                    {
                                        if (toolboxAccessHidden && !chartData.isPrivate)
                                            return false;

                                        // Yes/No confirmation only. Save keeps the current title
                                        // and privacy.
                                        result = MessageBox.Show(browser, Resources.Save_analysis_, System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                                        commandText = chartData.title;
                                        analysisPrivate = chartData.isPrivate;
                                    }
                                    else if (tool.Key == "ChartEventProcessor_SaveAs")
                                    {
                                        // SaveAs starts with the current title and private set.
                                        // When toolbox access is hidden, the private choice cannot
                                        // be changed.
                                        ChartSaveDialog dlg = new ChartSaveDialog();
                                        dlg.DiagramName = chartData.title ?? string.Empty;
                                        dlg.DiagramPrivate = true;
                                        dlg.DiagramPrivateEnabled = !toolboxAccessHidden;
                                        result = dlg.ShowDialog((Form)browser);
                                        commandText = dlg.DiagramName;
                                        analysisPrivate = dlg.DiagramPrivate;
                                    }

                                    // Do the save
                                    if (result == DialogResult.OK || result == DialogResult.Yes)
                                    {
                                        // The local commandText holds the chosen title and is sent
                                        // as "title". The "commandtext" parameter carries the
                                        // command text taken from the XML.
                                        ExternalEventData eventData = new ExternalEventData("analysis.save", chartData.eventid);
                                        eventData.Add("commandtext", commandTextOld);
                                        eventData.Add("xmldata", newxmlData);
                                        eventData.Add("program", chartData.program);
                                        eventData.Add("aliasname", chartData.aliasname);
                                        eventData.Add("analysisname", chartData.analysisname);
                                        eventData.Add("configid", chartData.configid);
                                        eventData.Add("configstruct", chartData.configstruct);
                                        eventData.Add("title", commandText);
                                        // The chart title is read from either ChartSpace type. If
                                        // reading fails, charttitle is simply left out.
                                        if (chartData.chartSpace is ChartSpace)
                                        {
                                            try
                                            {
                                                eventData.Add("charttitle", ((ChartSpace)chartData.chartSpace).ChartSpaceTitle.Caption);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (chartData.chartSpace is Microsoft.Office.Interop.OWC.ChartSpace)
                                        {
                                            try
                                            {
                                                eventData.Add("charttitle", ((Microsoft.Office.Interop.OWC.ChartSpace)chartData.chartSpace).ChartSpaceTitle.Caption);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        eventData.Add("template", chartData.template);
                                        // "append" is "1" for SaveAs and "0" for Save.
                                        eventData.Add("append", "boolean", (tool.Key == "ChartEventProcessor_SaveAs") ? "1" : "0");
                                        eventData.Add("private", "boolean", (analysisPrivate) ? "1" : "0");
                                        // Uses the same version-dependent key casing as the
                                        // incoming event.
                                        if (PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0))
                                        {
                                            eventData.Add("templatesource", chartData.templatesource);
                                        }
                                        else
                                        {
                                            eventData.Add("templateSource", chartData.templatesource);
                                        }
                                        PlugIn.DRADEREXSessionProxy.SendExternalMessage(chartData.parentWindow, eventData);

                                        // The cache is updated only after sending, so a later Save
                                        // reuses the new title and privacy.
                                        chartData.title = commandText;
                                        chartData.isPrivate = analysisPrivate;

                                        IHTMLDocument2 document2 = doc as IHTMLDocument2;
                                        if (document2 != null)
                                        {
                                            document2.title = chartData.title;
                                        }
                                    }
                                }
                            }
                            #endregion Save or save as
                            break;

                        case "ChartEventProcessor_RefreshData":
                            #region Refresh data
                            doc = browser.GetCurrentDocument<IHTMLDocument>();
                            if (doc != null)
                            {
                                string url = browser.Address.ToLower();
                                // Refresh is the same action as the analysis.refreshdata event,
                                // with errors ignored.
                                InternalChartData chartData = _internalChartDataCache[url];
                                if (chartData.chartSpace != null)
                                {
                                    try
                                    {
                                        ((dynamic)chartData.chartSpace).Refresh();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            #endregion Refresh data
                            break;

                        case "ChartEventProcessor_DeletePrivate":
                            #region Delete private analysis
                            doc = browser.GetCurrentDocument<IHTMLDocument>();
                            if (doc != null)
                            {
                                string url = browser.Address.ToLower();
                                InternalChartData chartData = _internalChartDataCache[url];
                                // The dialog defaults to No, so pressing Enter does not delete.
                                DialogResult result = MessageBox.Show(String.Format(Resources.Do_you_really_want_to_delete_analysis___0____The_analysis_will_be_deleted_permanently_, chartData.title), Resources.Delete_Analysis, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                                if (result == DialogResult.Yes)
                                {
                                    ExternalEventData eventData = new ExternalEventData("analysis.delete", chartData.eventid);
                                    eventData.Add("program", chartData.program);
                                    eventData.Add("aliasname", chartData.aliasname);
                                    eventData.Add("analysisname", chartData.analysisname);
                                    eventData.Add("configid", chartData.configid);
                                    eventData.Add("configstruct", chartData.configstruct);
                                    eventData.Add("title", chartData.title);
                                    PlugIn.DRADEREXSessionProxy.SendExternalMessage(chartData.parentWindow, eventData);

                                    // The window closes right after the delete message is sent.
                                    browser.Close();
                                }
                            }
                            #endregion Delete private analysis
                            break;

                        default:
                            // Unknown tool keys in an analysis window are passed on with true.
                            return true;
                    }
                    // A known tool was handled, even if its dialog was cancelled.
                    return false;
                }
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
                // Errors from any of these tools are logged and reported with the saving error
                // message.
                MessageBox.Show(child, Resources.An_error_occured_on_saving_the_analysis_, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return true;
        }
        #endregion Menu Extension

        #region Interface IBrowserLegacyRedirectFilter implementation

        /// <summary>
        /// Query uri for redirection
        /// </summary>
        BrowserLegacyRedirection IBrowserLegacyRedirectFilter.CheckRedirection(Uri uri, string rawUrl)
        {
            BrowserLegacyRedirection result = BrowserLegacyRedirection.None;
            // Cached analysis pages are explicitly allowed. All other URLs get None.
            if (rawUrl != null && _internalChartDataCache.ContainsKey(rawUrl.ToLower()) == true)
            {
                result = BrowserLegacyRedirection.Allowed;
            }
            return result;
        }
        #endregion

        #region Interface IBrowserAccessFilter implementation

        /// <summary>
        /// Query uri for redirection
        /// </summary>
        BrowserAccessCredential IBrowserAccessFilter.CheckAccessPermission(Uri uri, string rawUrl)
        {
            // Uncached URLs inherit the default decision, while cached temp pages are allowed.
            BrowserAccessCredential result = BrowserAccessCredential.Inherited;
            if (rawUrl != null)
            {
                if (_internalChartDataCache.ContainsKey(rawUrl.ToLower()) == true)
                {
                    result = BrowserAccessCredential.Allowed;
                }
            }
            return result;
        }


        /// <summary>
        /// Retrieve the filter priority
        /// </summary>
        int IBrowserAccessFilter.Order
        {
            // A fixed priority of 100 is reported to the host.
            get { return 100; }
        }
        #endregion

        #region Interface IBrowserRefreshProcessor implementation

        /// <summary>
        /// Query refresh state for document
        /// </summary>
        BrowserRefreshState IBrowserRefreshProcessor.GetRefreshState(IMdiChildForm browser)
        {
            // A null address gives Default.
            string browserAddress = browser.Address;

            if (browserAddress != null)
            {
                if (_internalChartDataCache.ContainsKey(browserAddress.ToLower()) == true)
                {
                    // Cached analysis windows report Custom instead of the default refresh
                    // handling.
                    return BrowserRefreshState.Custom;
                }
            }
            return BrowserRefreshState.Default;
        }
        #endregion

        #region Chart config

        /// <summary>
        /// Modifies the chart config
        /// </summary>
        /// <param name="xmlConfig">Chart config</param>
        /// <param name="commandTextNew">New command text</param>
        /// <param name="connectionStringNew">New connection string</param>
        /// <param name="commandTextOld">Old command text</param>
        /// <param name="connectionStringOld">Old connection string</param>
        /// <returns></returns>
        private string ModifyChartConfig(string xmlConfig, string commandTextNew, string connectionStringNew, out string commandTextOld, out string connectionStringOld)
        {
            // Get the original command text as it is (instead of the value with updated parameters)
            // That is needed bcause the user may use replacement strings on data change that are different from the default normal parameter definition.
            // This is also mainly the reason, why we do not set the CommandText property directly.
            connectionStringOld = string.Empty;
            // Both out values stay empty when their nodes are absent, so callers always get
            // non-null strings.
            commandTextOld = string.Empty;

            XmlDocument document = new XmlDocument();
            // Malformed XML throws here. ProcessDocument catches that and falls back to the
            // default configuration.
            document.LoadXml(xmlConfig);
            XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(document.NameTable);
            // The prefix "x" is bound to the Excel office namespace for every XPath below.
            nameSpaceManager.AddNamespace("x", "urn:schemas-microsoft-com:office:excel");

            // Remove the height and the width of the component
            string chartComponentPath = "/" + document.FirstChild.Name + "/" + document.FirstChild.FirstChild.Name;
            // The path is built from the root element name and its first child's name, for example
            // "/xml/x:PivotTable". If the first child is not that element, nothing is changed.
            XmlNode chartComponent = document.SelectSingleNode(chartComponentPath, nameSpaceManager);
            if (chartComponent != null)
            {
                // Only Height and Width directly under the component node are removed.
                XmlNode tempNode = document.SelectSingleNode(chartComponentPath + "/x:Height", nameSpaceManager);
                if (tempNode != null)
                    chartComponent.RemoveChild(tempNode);

                tempNode = document.SelectSingleNode(chartComponentPath + "/x:Width", nameSpaceManager);
                if (tempNode != null)
                    chartComponent.RemoveChild(tempNode);

                // Inner xml needed for chart but for pivot table we need to extract the pivot table xml first
                bool chart = document.FirstChild.FirstChild.LocalName == "ChartSpace";
                // document2 holds the pivot XML to edit, which is a separate parsed document for
                // charts and the main document for pivots.
                XmlDocument document2 = null;
                XmlNode tempNode2 = null;
                if (chart)
                {
                    // load inner xml
                    tempNode2 = document.SelectSingleNode(chartComponentPath + "/x:DataSource/x:PivotListXML", nameSpaceManager);
                    // For a chart, the pivot definition sits escaped inside PivotListXML. It is
                    // decoded and parsed with whitespace preserved, and without that node nothing
                    // more is changed.
                    if (tempNode2 != null)
                    {
                        document2 = new XmlDocument();
                        document2.PreserveWhitespace = true;
                        document2.LoadXml(WebUtility.HtmlDecode(tempNode2.InnerXml));
                    }
                }
                else
                {
                    // for pivot take main xml
                    document2 = document;
                }

                // is there any inner xml?
                if (document2 != null)
                {
                    XmlNamespaceManager nameSpaceManager2 = new XmlNamespaceManager(document2.NameTable);
                    nameSpaceManager2.AddNamespace("x", "urn:schemas-microsoft-com:office:excel");
                    // Both lookups expect the pivot under /xml/x:PivotTable, so a pivot config
                    // whose root is not named "xml" keeps its values.
                    XmlNode tempNode3 = document2.SelectSingleNode("/xml/x:PivotTable/x:ConnectionString", nameSpaceManager2);
                    if (tempNode3 != null)
                    {
                        // The old value is taken before it is overwritten. An empty
                        // connectionStringNew blanks the stored value.
                        connectionStringOld = tempNode3.InnerText;
                        tempNode3.InnerText = connectionStringNew; // connection string is set, in case that we have a setting, usually not
                    }
                    tempNode3 = document2.SelectSingleNode("/xml/x:PivotTable/x:CommandText", nameSpaceManager2);
                    if (tempNode3 != null)
                    {
                        // Likewise for the command text, so callers get the original text while
                        // the XML holds the new one.
                        commandTextOld = tempNode3.InnerText;
                        tempNode3.InnerText = commandTextNew; // command text is set seperately in case that the config contains a changed command text
                    }

                    // write back inner xml
                    if (chart)
                    {
                        // The edited pivot XML is re-escaped and written back. For pivots the
                        // edits are already in the main document.
                        tempNode2.InnerXml = WebUtility.HtmlEncode(document2.OuterXml);
                    }
                }
            }

            // The whole document is reserialized, including the Height and Width removals.
            xmlConfig = document.OuterXml;
            return xmlConfig;
        }
        #endregion


        #region Interface IBrowserPrintProcessor  and  IBrowserExportProcessor implementation

        bool IBrowserPrintProcessor.Print(IMdiChildForm browser)
        {
            // Only pivot tables in cached windows are printed through Excel. In every other case
            // false is returned.
            if (!_CanPrint(browser))
                return false;
            return ExportDataToExcel(browser, ExportDataToExcelAction.Print);
        }

        bool IBrowserPrintProcessor.PrintPreview(IMdiChildForm browser)
        {
            if (!_CanPrint(browser))
                return false;
            return ExportDataToExcel(browser, ExportDataToExcelAction.PrintPreview);
        }

        bool IBrowserPrintProcessor.PrintSetup(IMdiChildForm browser)
        {
            // Page setup is never handled here.
            return false;
        }

        /// <summary>
        /// Unlike CanExport, this does not check _excelFound, so ExportDataToExcel can show its
        /// one-time basic-printing notice.
        /// </summary>
        private bool _CanPrint(IMdiChildForm child)
        {
            IMdiChildBrowserForm browser = child as IMdiChildBrowserForm;
            if (browser == null)
                return false;

            if (!_internalChartDataCache.ContainsKey(browser.Address.ToLower()))
                return false;

            IHTMLDocument3 document3 = browser.GetCurrentDocument<IHTMLDocument3>();
            if (document3 == null)
            {
                return false;
            }

            IHTMLObjectElement chartObject = document3.getElementById("AnalysisComponent") as IHTMLObjectElement;
            if (chartObject == null)
            {
                return false;
            }

            // Both the Owc11 and the older OWC pivot types pass here, but ExportDataToExcel only
            // supports the Owc11 type.
            if (chartObject.@object is Microsoft.Office.Interop.Owc11.PivotTable)
                return true;
            if (chartObject.@object is Microsoft.Office.Interop.OWC.PivotTable)
                return true;

            return false;
        }


        /// <summary>
        /// Any format other than Xls is ignored.
        /// </summary>
        void IBrowserExportProcessor.Export(IMdiChildForm browser, ExportType exportType)
        {
            // offer export only as xls
            if (exportType != ExportType.Xls)
                return;

            // the returned value will be ignored!
            ExportDataToExcel(browser, ExportDataToExcelAction.SaveToFile);
        }

        bool IBrowserExportProcessor.CanExport(IMdiChildForm browser)
        {
            // The single-argument overload asks the same question for Xls.
            return ((IBrowserExportProcessor)this).CanExport(browser, ExportType.Xls);
        }

        bool IBrowserExportProcessor.CanExport(IMdiChildForm child, ExportType exportType)
        {
            if (exportType != ExportType.Xls)
                return false;

            // Export is offered only when a suitable Excel was found at construction.
            if (!_excelFound)
                return false;

            IMdiChildBrowserForm browser = child as IMdiChildBrowserForm;
            if (browser == null)
                return false;

            if (!_internalChartDataCache.ContainsKey(browser.Address.ToLower()))
                return false;

            IHTMLDocument3 document3 = browser.GetCurrentDocument<IHTMLDocument3>();
            if (document3 == null)
            {
                return false;
            }

            IHTMLObjectElement chartObject = document3.getElementById("AnalysisComponent") as IHTMLObjectElement;
            if (chartObject == null)
            {
                return false;
            }

            // As in _CanPrint, the older OWC pivot type also counts as exportable.
            if (chartObject.@object is Microsoft.Office.Interop.Owc11.PivotTable)
                return true;
            if (chartObject.@object is Microsoft.Office.Interop.OWC.PivotTable)
                return true;

            return false;
        }

        /// <summary>
        /// The action chosen here decides how Excel is shown and which error text appears.
        /// </summary>
        internal enum ExportDataToExcelAction
        {
            Print,
            PrintPreview,
            SaveToFile,
        }

        /// <summary>
        /// Copies the pivot into a new Excel workbook, then prints, previews or saves it. Failing
        /// to start Excel throws to the caller, while other checks return false.
        /// </summary>
        internal bool ExportDataToExcel(IMdiChildForm child, ExportDataToExcelAction action)
        {
            IMdiChildBrowserForm browser = child as IMdiChildBrowserForm;
            if (browser == null)
                return false;

            if (!_internalChartDataCache.ContainsKey(browser.Address.ToLower()))
                return false;

            // Without a suitable Excel, the notice appears once per instance and later calls
            // return false silently.
            if (!_excelFound)
            {
                if (!_excelMessageShown)
                {
                    MessageBox.Show(browser, Resources.Using_basic_pivot_printing_mode__Please_install_Microsoft_Excel_to_take_advantage_of_improved_pivot_printing_capabilities_, Resources.Print_pivot_table, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    _excelMessageShown = true;
                }
                return false;
            }

            IHTMLDocument3 document3 = browser.GetCurrentDocument<IHTMLDocument3>();
            if (document3 == null)
            {
                return false;
            }

            IHTMLObjectElement chartObject = document3.getElementById("AnalysisComponent") as IHTMLObjectElement;
            if (chartObject == null)
                return false;

            // Only the Owc11 pivot has a wrapper. Any other object ends with a message, an error
            // icon for saving or a warning for printing.
            IChartPivotWrapper chartPivotWrapper = null;
            if (chartObject.@object is Microsoft.Office.Interop.Owc11.PivotTable)
            {
                chartPivotWrapper = new ChartPivotWrapperOWC11(chartObject.@object as Microsoft.Office.Interop.Owc11.PivotTable);
            }
            else
            {
                if (action == ExportDataToExcelAction.SaveToFile)
                {
                    MessageBox.Show(browser, Resources.Unknown_pivot_table_version_detected__Processing_aborted_, Resources.Export_pivot_table, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    MessageBox.Show(browser, Resources.Unknown_pivot_table_version_detected__Improved_pivot_printing_is_disabled__Using_basic_pivot_printing_mode_, Resources.Print_pivot_table, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            Microsoft.Office.Interop.Excel.Application excelApp = null;
            try
            {
                // Creation failures are swallowed here and replaced by the exception below, which
                // carries a resource message.
                excelApp = new Microsoft.Office.Interop.Excel.Application();
            }
            catch
            {
                // see below
            }
            if (excelApp == null)
            {
                throw new Exception(Resources.Can_not_initialize_Excel_);
            }

            // The new workbook holds a single worksheet. Excel collections are 1-based, so index 1
            // is that sheet.
            Microsoft.Office.Interop.Excel.Workbook workbook = excelApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
            Microsoft.Office.Interop.Excel.Worksheet workSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];

            // The wrapper copies the pivot contents into the sheet before formatting.
            chartPivotWrapper.CopyToWorksheet(workSheet);

            // beautify the printout/save
            workSheet.UsedRange.Columns.AutoFit();
            // Page setup errors are ignored, since printing can proceed without header, footer or
            // gridlines.
            try
            {
                Microsoft.Office.Interop.Excel.PageSetup pageSetup = workSheet.PageSetup;
                pageSetup.PrintGridlines = true;
                pageSetup.CenterHeader = chartPivotWrapper.TableCaption;
                pageSetup.CenterFooter = Resources.Page__P_of__N;
            }
            catch
            {
            }

            // Captions over 31 characters are cut to their first 31 for both the workbook title
            // and the sheet name. Shorter captions leave Excel's defaults.
            if (chartPivotWrapper.TableCaption.Length > 31)
            {
                workbook.Title = chartPivotWrapper.TableCaption.Substring(0, 31);
                workSheet.Name = chartPivotWrapper.TableCaption.Substring(0, 31);
            }

            // UserControl is true while dialogs or the preview are shown, and it is reset before
            // quitting.
            excelApp.UserControl = true;
            switch (action)
            {
                case ExportDataToExcelAction.Print:
                    excelApp.Visible = true;
                    // The built-in print dialog's Show takes 30 optional arguments, all passed as
                    // Type.Missing.
                    excelApp.Dialogs[Microsoft.Office.Interop.Excel.XlBuiltInDialog.xlDialogPrint].Show(
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    break;

                case ExportDataToExcelAction.PrintPreview:
                    excelApp.Visible = true;
                    // The preview opens with changes disabled.
                    workSheet.PrintPreview(false);
                    break;

                case ExportDataToExcelAction.SaveToFile:
                    // Saving keeps Excel hidden and suppresses its prompts, since the file name
                    // comes from this dialog.
                    excelApp.DisplayAlerts = false;
                    excelApp.Visible = false;
                    string extension = "xls";
                    // Excel 12.0 and later saves as xlsx, earlier versions as xls.
                    if (this._excelVersion >= new Version(12, 0, 0, 0))
                    {
                        extension = "xlsx";
                    }

                    SaveFileDialog saveDialog = new SaveFileDialog();
                    // The cached title is preferred over the pivot caption, and invalid file-name
                    // characters become '_', so "Sales/Q1" gives "Sales_Q1.xlsx".
                    string filename = _internalChartDataCache[browser.Address.ToLower()].title ?? chartPivotWrapper.TableCaption;
                    foreach (char filenameChar in Path.GetInvalidFileNameChars())
                    {
                        filename = filename.Replace(filenameChar, '_');
                    }
                    saveDialog.FileName = string.Format("{0}.{1}", filename, extension);
                    saveDialog.AddExtension = true;
                    saveDialog.CheckPathExists = true;
                    saveDialog.CreatePrompt = false;
                    saveDialog.DefaultExt = extension;
                    // For xlsx this gives a filter like "<Excel label> (*.xlsx)|*.xlsx|<All files>
                    // (*.*)|*.*".
                    saveDialog.Filter = Resources.Microsoft_Excel_Worksheets + string.Format(" (*.{0})|*.{0}|", extension) + Resources.All_files + " (*.*)|*.*";
                    saveDialog.FilterIndex = 0;
                    saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    saveDialog.OverwritePrompt = true;
                    DialogResult result = saveDialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // The file is written only when the user confirms the dialog. Cancelling
                        // just quits Excel.
                        workSheet.SaveAs(saveDialog.FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                    break;
            }
            // Excel is hidden and quit after every action, once the print dialog or preview has
            // returned.
            excelApp.Visible = false;
            excelApp.DisplayAlerts = false;
            excelApp.UserControl = false;
            excelApp.Quit();

            // True is returned even when the user cancelled printing or saving.
            return true;
        }

        #endregion

        private static string _GetFileHash(string path)
        {
            byte[] data = new byte[0];
            // FileShare.ReadWrite lets the file be hashed while another handle has it open for
            // writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                {
                    data = md5.ComputeHash(stream);
                }
            }
            // A 16-byte MD5 digest becomes a 24-character Base64 string.
            return Convert.ToBase64String(data);
        }

        private static string _GetSecureConnectionString(string connectionString)
        {
            // Null, empty or whitespace input is returned unchanged rather than rebuilt.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                return connectionString;
            }

            // Get the parts from connection string
            string server = null;
            string db = null;
            string user = null;
            string password = null;

            // Each ';' part is split at its first '=' only, so "PWD={a=b}" keeps "{a=b}" as the
            // value.
            foreach (String[] parts in connectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                                       .Select(p => p.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries)))
            {
                // Parts without a non-empty value, such as "Server=", give one element and are
                // skipped.
                if (parts != null && parts.Length >= 2)
                {
                    string name = parts[0].Trim();
                    string value = parts[1].Trim();

                    // Names match case-insensitively, every other key is dropped, and a repeated
                    // key takes its last value.
                    if (string.Equals("Server", name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        server = value;
                    }
                    else if (string.Equals("Database", name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        db = value;
                    }
                    else if (string.Equals("UID", name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        user = value;
                        // One pair of surrounding braces is stripped, so "{user}" becomes "user".
                        if (user.StartsWith("{") && user.EndsWith("}"))
                        {
                            user = user.Substring(1, user.Length - 2);
                        }
                    }
                    else if (string.Equals("PWD", name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        password = value;
                        if (password.StartsWith("{") && password.EndsWith("}"))
                        {
                            password = password.Substring(1, password.Length - 2);
                        }
                    }
                }
            }

            // "Server=db1;Database=Sales;UID=u;PWD=p" becomes "Provider=SQLOLEDB;Data
            // Source=db1;...;Password=p;User ID=u;Initial Catalog=Sales". Missing parts format as
            // empty.
            return string.Format("Provider=SQLOLEDB;Data Source={0};Persist Security Info=False;Password={3};User ID={2};Initial Catalog={1}",
                                 server,
                                 db,
                                 user,
                                 password);
        }

        /// <summary>
        /// Query store state of the document
        /// </summary>
        BrowserFormStoreState IBrowserFormStoreHandler.CanStore(IMdiChildBrowserForm browser)
        {
            // Cached analysis windows report Custom store handling, and all others Default.
            if (browser != null && _internalChartDataCache.ContainsKey(browser.Address.ToLower()))
            {
                return BrowserFormStoreState.Custom;
            }
            return BrowserFormStoreState.Default;
        }

        /// <summary>
        /// Query save favorites state of the document
        /// </summary>
        BrowserSaveFavoritesState IBrowserFavoritesProcessor.GetSaveFavoritesState(IMdiChildForm browser)
        {
            // Cached analysis windows report Custom favorites handling, and all others Default.
            if (browser != null && _internalChartDataCache.ContainsKey(browser.Address.ToLower()))
            {
                return BrowserSaveFavoritesState.Custom;
            }
            return BrowserSaveFavoritesState.Default;
        }
    }
}
