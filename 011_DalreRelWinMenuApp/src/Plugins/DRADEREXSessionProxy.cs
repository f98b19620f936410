/*
 * Wraps a backend session object behind the menu core's session-proxy, plug-in and parameter
 * interfaces, adding lazily filled caches on top of plain pass-through calls. On first use it
 * finds the main menu and menu-include XML files by probing language-specific and neutral paths,
 * validates the main menu against an embedded schema, and builds a sorted, caption-keyed catalogue
 * of navigable services from toolbar menus and menu-extension XML. That catalogue drives name
 * completion, display names and the recent-services list. Placeholders such as %client% or
 * %env.temp% in links are expanded through a table of value providers. Most caches are filled once
 * and never refreshed, and server captions join the catalogue only if StartableServices was read
 * before the catalogue was first built.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using DRADEREX.Win32;
using DalreRel.Tools.Security;


using DalreRel.Win.MenuApp.Resources;

namespace DalreRel.Win.MenuApp.Plugins
{
    /// <summary>
    /// Stands between the menu UI and the backend session: most members forward to
    /// _draderexSession, while the catalogue, culture, menu-file and version members compute and
    /// cache their results here.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal class DRADEREXSessionProxy : draderex.Menu.Core.Interfaces.IAMSSessionProxy, draderex.Menu.Core.Interfaces.IPlugIn, draderex.Menu.Core.Interfaces.IParamSupported
    {
        #region Static Fields and Constructors

        /// <summary>
        /// Created on first access of _Backend from the session's SystemPath; _Client and several
        /// expansion variables depend on it.
        /// </summary>
        private DalreRel.Tools.LinkHelper.Backend _backend;
        /// <summary>
        /// Resolved from _Backend on first access; its "home/path" parameter is the first place
        /// searched for menu files.
        /// </summary>
        private DalreRel.Tools.LinkHelper.Client _client;
        private IAMSSession _draderexSession;
        private draderex.Menu.Core.Interfaces.IAMSSessionParameters _parameters;

        /// <summary>
        /// Stays null until _ServiceStructureBaseUrl runs; once set it is never re-probed.
        /// </summary>
        private string _serviceStructureBaseUrl;
        private string _serviceStructureExtensionsUrl;
        /// <summary>
        /// Needed because a null _serviceStructureExtensionsUrl is a valid result, so null alone
        /// cannot mark "already searched".
        /// </summary>
        private bool _serviceStructureExtensionsUrlResolved;
        /// <summary>
        /// Stays null while the file fails validation, so each access repeats validation and the
        /// error message box.
        /// </summary>
        private XmlDocument _xmlServiceStructure;
        /// <summary>
        /// Set only after a successful Load; until then ServiceStructureNamespace returns null.
        /// </summary>
        private XmlNamespaceManager _xmlServiceStructureNamespace;
        private ResourceManager _breakableServiceNames;
        /// <summary>
        /// Null means "not loaded yet"; Remove and Insert do nothing until the
        /// LastRecentUsedServices getter has built it.
        /// </summary>
        private List<draderex.Menu.Core.Foundation.LRUServiceEntry> _lruServices;
        /// <summary>
        /// Cached result of the last mail query; refreshed only after the poll interval has passed
        /// since _lastUnreadMailCall.
        /// </summary>
        private int _lastUnreadMail;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first GetUnreadMailCount call always queries the
        /// session.
        /// </summary>
        private DateTime _lastUnreadMailCall;
        /// <summary>
        /// Keeps the head, value and commit calls of one external message from interleaving with
        /// those of another thread.
        /// </summary>
        private object _sendExternalMessageLockObject = new object();
        /// <summary>
        /// Guards the one-time build of _knownServices in the double-checked _KnownServices getter.
        /// </summary>
        private object _knownServicesLockObject = new object();
        /// <summary>
        /// Keyed by caption; a service can appear under several keys, such as its menu caption and
        /// its server caption.
        /// </summary>
        private SortedDictionary<string, draderex.Menu.Core.Foundation.NavigationTarget> _knownServices;
        private string[] _startableServices;
        /// <summary>
        /// Maps a startable service name to its server caption, ignoring case; null until
        /// StartableServices has run with caption data of matching length.
        /// </summary>
        private Dictionary<string, string> _serviceCaptions;
        /// <summary>
        /// LCIDs of the htm subfolders that hold a MainMenu.xml, in directory order; that order
        /// decides ties in _GetDefaultLCID.
        /// </summary>
        private int[] _draderexHtmLCIDs;
        /// <summary>
        /// Null means "not resolved yet"; an empty string means resolution ran but yielded no
        /// display text.
        /// </summary>
        private string _setupVersion;
        private Version _clientVersion;
        /// <summary>
        /// Built once on first use; keys are lowercase placeholders including their percent signs,
        /// such as "%client%".
        /// </summary>
        private Dictionary<string, Func<string>> _expandFuncs;

        /// <summary>
        /// Both arguments are stored as given; nothing else is loaded here, since every heavier
        /// member loads lazily on first use.
        /// </summary>
        public DRADEREXSessionProxy(IAMSSession draderexSession, draderex.Menu.Core.Interfaces.IAMSSessionParameters parameters)
        {
            // Registers this instance as the global proxy before the fields are set, so the
            // plug-in framework can reach it from now on.
            draderex.Menu.Core.Foundation.PlugIn.DRADEREXSessionProxy = this;

            _draderexSession = draderexSession;
            _parameters = parameters;
        }

        #endregion

        #region Properties

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.ServiceStructureBaseUrl
        {
            get
            {
                // Delegates to the private lazy resolver so that _ServiceStructureExtensionsUrl
                // can use the same cached value.
                return _ServiceStructureBaseUrl;
            }
        }

        private string _ServiceStructureBaseUrl
        {
            get
            {
                // Resolution runs once; later calls return the cached path, even if files appear
                // or vanish afterwards.
                if (_serviceStructureBaseUrl == null)
                {
                    // IMPORTANT:
                    // This function has to match the same resolution as in draderexMenu.dll RefreshDRADEREXMenu

                    // set up list with possible urls for MainMenu.xml
                    List<string> url_paths = new List<string>();

                    // get client setting
                    string starturl = this._Client.GetParam("home", "path", @"..\htu");

                    // Candidates are tried in order: localized StartPage, localized MainMenu,
                    // neutral StartPage, neutral MainMenu, first under the client's home path and
                    // then under the htm folder. With LCID 1031 the localized name is
                    // "0407\StartPage.xml", since {0:x4} writes the LCID as four lowercase hex
                    // digits.
                    if (!string.IsNullOrEmpty(starturl))
                    {
                        // full path not given?
                        if (!Path.IsPathRooted(starturl))
                        {
                            // prepend bin path to local path
                            starturl = Path.Combine(this._draderexSession.SystemPath, starturl);
                        }

                        // add with language
                        url_paths.Add(Path.GetFullPath(Path.Combine(starturl, string.Format(@"{0:x4}\StartPage.xml", this._GetDraderexCulture().LCID))));
                        url_paths.Add(Path.GetFullPath(Path.Combine(starturl, string.Format(@"{0:x4}\MainMenu.xml", this._GetDraderexCulture().LCID))));

                        // add without language
                        url_paths.Add(Path.GetFullPath(Path.Combine(starturl, @"StartPage.xml")));
                        url_paths.Add(Path.GetFullPath(Path.Combine(starturl, @"MainMenu.xml")));
                    }

                    // add c/s path
                    string csPath = Path.Combine(this._draderexSession.SystemPath, @"..\htm\");

                    // add with language
                    url_paths.Add(Path.GetFullPath(Path.Combine(csPath, string.Format(@"{0:x4}\StartPage.xml", this._GetDraderexCulture().LCID))));
                    url_paths.Add(Path.GetFullPath(Path.Combine(csPath, string.Format(@"{0:x4}\MainMenu.xml", this._GetDraderexCulture().LCID))));

                    // add without language
                    url_paths.Add(Path.GetFullPath(Path.Combine(csPath, @"StartPage.xml")));
                    url_paths.Add(Path.GetFullPath(Path.Combine(csPath, @"MainMenu.xml")));

                    // The first existing file wins, so a StartPage.xml beats a MainMenu.xml in the
                    // same folder, and anything under the client path beats the htm folder.
                    foreach (string url_path in url_paths)
                    {
                        // check if a MainMenu.xml is available there
                        if (File.Exists(url_path))
                        {
                            // use this url
                            _serviceStructureBaseUrl = url_path;
                            break;
                        }
                    }

                    // When no candidate exists, the localized htm StartPage path is used anyway,
                    // so _ServiceStructure later reports the missing file instead of getting a
                    // null name.
                    if (_serviceStructureBaseUrl == null)
                    {
                        // add final url... should not be required, but let basic routine run in case of error
                        _serviceStructureBaseUrl = Path.GetFullPath(Path.Combine(csPath, string.Format(@"{0:x4}\StartPage.xml", this._GetDraderexCulture().LCID)));
                    }
                }
                return _serviceStructureBaseUrl;
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.ServiceStructureExtensionsUrl {
            get
            {
                return _ServiceStructureExtensionsUrl;
            }
        }

        private string _ServiceStructureExtensionsUrl
        {
            get
            {
                // Unlike the base URL, a failed search is cached too, so a MenuIncludes.xml
                // created later is not picked up in this session.
                if (!_serviceStructureExtensionsUrlResolved)
                {
                    // set up list with possible urls for MenuIncludes.xml
                    List<string> url_paths = new List<string>();
                    // Set before probing, so an exception while building the candidates still
                    // leaves the search marked as done, with a null result.
                    _serviceStructureExtensionsUrlResolved = true; // set true regardless if null or url found

                    // get client setting
                    string starturl = this._Client.GetParam("home", "path", @"..\htu\");

                    // Default here has a trailing backslash, unlike the base URL's "..\htu";
                    // Path.Combine gives the same folder either way.
                    if (!string.IsNullOrEmpty(starturl))
                    {
                        // full path not given?
                        if (!Path.IsPathRooted(starturl))
                        {
                            // prepend bin path to local path
                            starturl = Path.Combine(this._draderexSession.SystemPath, starturl);
                        }

                        // add with language
                        url_paths.Add(Path.GetFullPath(Path.Combine(starturl, string.Format(@"{0:x4}\MenuIncludes.xml", this._GetDraderexCulture().LCID))));

                        // add without language
                        url_paths.Add(Path.GetFullPath(Path.Combine(starturl, @"MenuIncludes.xml")));
                    }

                    // add c/s path
                    string csPath = Path.Combine(this._draderexSession.SystemPath, @"..\htm\");

                    // if mainmenu url is inside C/S path -> add MenuIncludes as well
                    if (_ServiceStructureBaseUrl.StartsWith(Path.GetFullPath(csPath), StringComparison.InvariantCultureIgnoreCase)) {
                      // add with language
                      url_paths.Add(Path.GetFullPath(Path.Combine(csPath, string.Format(@"{0:x4}\MenuIncludes.xml", this._GetDraderexCulture().LCID))));

                      // add without language
                      url_paths.Add(Path.GetFullPath(Path.Combine(csPath, @"MenuIncludes.xml")));
                    }

                    // Order is localized then neutral under the client path, then localized then
                    // neutral under htm, the latter only when the main menu itself came from htm;
                    // with no match the result stays null.
                    foreach (string url_path in url_paths)
                    {
                        // check if a MenuIncludes.xml is available there
                        if (File.Exists(url_path))
                        {
                            // use this url
                            _serviceStructureExtensionsUrl = url_path;
                            break;
                        }
                    }
                }
                return _serviceStructureExtensionsUrl;
            }
        }

        XmlDocument draderex.Menu.Core.Interfaces.IAMSSessionProxy.ServiceStructure
        {
            get
            {
                return this._ServiceStructure;
            }
        }

        private XmlDocument _ServiceStructure
        {
            get
            {
                // On a failed validation the field stays null, so the next access reads the
                // schema, validates again and shows the message box again.
                if (_xmlServiceStructure == null)
                {
                    // read embedded schema definition
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // The schema is an embedded resource named after the assembly, for example
                    // "MyAssembly.MainMenu.xsd" for an assembly called MyAssembly.
                    System.IO.Stream xmlstream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".MainMenu.xsd");
                    XmlSchema schema = XmlSchema.Read(xmlstream, null);
                    xmlstream.Close();

                    // prepare url
                    string filename = this._ServiceStructureBaseUrl;
                    // Becomes true only if the whole file was read through the validating reader
                    // without an exception.
                    bool filevalid = false;

                    // validate schema
                    try
                    {
                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.ValidationType = ValidationType.Schema;
                        settings.Schemas.Add(schema);

                        XmlReader reader;
                        reader = XmlReader.Create(filename, settings);
                        // Reads every node so that the validating reader reports any schema
                        // violation as an XmlSchemaException before the document is loaded.
                        while (reader.Read())
                            ;

                        filevalid = true;
                    }
                    catch (FileNotFoundException exn)
                    {
                        draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);

                        MessageBox.Show(
                            String.Format(Strings.The_file___0___could_not_be_found__Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_, filename),
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    catch (XmlSchemaException exn)
                    {
                        draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);

                        MessageBox.Show(
                            String.Format(Strings.The_file___0___contains_invalid_data__Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_, filename),
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    catch (Exception exn)
                    {
                        draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);

                        MessageBox.Show(
                            String.Format(Strings.Error_reading_file___0____Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_, filename),
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }

                    // read if valid
                    if (filevalid)
                    {
                        // reading content
                        _xmlServiceStructure = new XmlDocument();
                        // Assigned before Load, so if Load throws, the property returns this empty
                        // document while the namespace manager stays null.
                        _xmlServiceStructure.Schemas.Add(schema);

                        try
                        {
                            _xmlServiceStructure.Load(filename);

                            // init namespaces
                            _xmlServiceStructureNamespace = new XmlNamespaceManager(_xmlServiceStructure.NameTable);
                            // Callers' XPath queries use the "std" prefix, so they must read
                            // ServiceStructure before ServiceStructureNamespace.
                            _xmlServiceStructureNamespace.AddNamespace("std", "http://tempuri.org/mainmenu.xsd");
                        }
                        catch (XmlException exn)
                        {
                            draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);

                            MessageBox.Show(
                                String.Format(Strings.Error_reading_file___0____Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_, filename),
                                Application.ProductName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                    }
                }
                return _xmlServiceStructure;
            }
        }

        XmlNamespaceManager draderex.Menu.Core.Interfaces.IAMSSessionProxy.ServiceStructureNamespace
        {
            get
            {
                return this._ServiceStructureNamespace;
            }
        }

        private XmlNamespaceManager _ServiceStructureNamespace
        {
            get
            {
                // Returns null until _ServiceStructure has loaded the document successfully; this
                // getter does not trigger loading.
                return _xmlServiceStructureNamespace;
            }
        }

        private SortedDictionary<string, draderex.Menu.Core.Foundation.NavigationTarget> _KnownServices
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once built, the inner test
                // stops a second thread from building it again.
                if (_knownServices == null)
                {
                    lock (_knownServicesLockObject)
                    {
                        if (_knownServices == null)
                        {
                            // The default string comparer sorts the keys, so keys differing only
                            // in case end up next to each other, which CompleteServiceName relies
                            // on.
                            var services = new System.Collections.Generic.SortedDictionary<string, draderex.Menu.Core.Foundation.NavigationTarget>();

                            // add internationalized services...
                            //

                            // -- home --
                            services.Add(Strings.Home, new draderex.Menu.Core.Foundation.NavigationTarget()
                            {
                                Link = draderex.Menu.Core.Foundation.PlugIn.MdiParentForm.HomeUrl,
                                Caption = Strings.Home,
                                TargetType = draderex.Menu.Core.Foundation.NavigationTargetType.Internal
                            });


                            // -- add draderex menu tools --
                            _AddServicesFromMenu(services, "FileOpen", "#AMSMODULE");
                            // Admin and development menus are added only for sessions that report
                            // those rights, so the catalogue differs between users.
                            _AddServicesFromMenu(services, "FileSetup", "#AMSSETUP");
                            if (this._draderexSession.IsAdminUser())
                            {
                                _AddServicesFromMenu(services, "Administration", "#AMSVERWALTUNG");
                            }
                            if (this._draderexSession.IsDevelopmentEnabled())
                            {
                                _AddServicesFromMenu(services, "Development", "#AMSENTWICKLUNG");
                            }

                            // -- add services from menu XML --
                            _AddServicesFromXml(services, draderex.Menu.Core.Foundation.MenuExtensionsHelper.MenuExtension);

                            // Published only after every source is added, so other threads never
                            // see a half-filled dictionary through the outer null test.
                            _knownServices = services;
                        }
                    }
                }

                return _knownServices;
            }
        }

        private void _AddServicesFromXml(SortedDictionary<string, draderex.Menu.Core.Foundation.NavigationTarget> services, XmlDocument xmlMenu)
        {
            // A null document adds nothing, which is the case when no menu extension is loaded.
            if (xmlMenu != null)
            {
              try
              {
                XmlNamespaceManager xmlMenuNamespaces = new XmlNamespaceManager(xmlMenu.NameTable);
                xmlMenuNamespaces.AddNamespace("std", "http://tempuri.org/mainmenu.xsd");

                // Finds every MenuItem element with a Link attribute at any depth in the menu
                // namespace; items without Link are never considered.
                foreach (XmlNode xmlNodeMenuItem in xmlMenu.SelectNodes("//std:MenuItem[@Link]", xmlMenuNamespaces))
                {
                  // Only XmlElements are menu items!
                  if (xmlNodeMenuItem is XmlElement)
                  {
                    XmlElement xmlElementMenuItem = (XmlElement)xmlNodeMenuItem;

                    XmlNode xmlNodeIgnoreNavigate = xmlElementMenuItem.Attributes["IgnoreNavigate"];
                    // Only the exact lowercase "true" skips the item; "True" or "1" leave it
                    // navigable.
                    bool ignoreNavigate = xmlNodeIgnoreNavigate != null && xmlNodeIgnoreNavigate.Value.Equals("true");
                    if (!ignoreNavigate)
                    {
                      // this menu item can be navigated to...
                      string caption = xmlElementMenuItem.Attributes["Caption"].Value;
                      XmlNode xmlNodeLink = xmlElementMenuItem.Attributes["Link"];
                      string link = xmlNodeLink == null ? "" : xmlNodeLink.Value.Trim();
                      // Placeholders are expanded before the allow check, so permission and file
                      // tests see the final link.
                      link = ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).ExpandSystemEnvironment(link);

                      XmlNode xmlNodeWindowless = xmlElementMenuItem.Attributes["WindowLess"];
                      bool windowLess = xmlNodeWindowless != null && xmlNodeWindowless.Value.Equals("true");
                      // Items with an empty caption or a link that is empty after expansion are
                      // skipped.
                      if (!string.IsNullOrEmpty(caption) && !string.IsNullOrEmpty(link))
                      {
                        if (this._IsServiceAllowed(link))
                        {
                          draderex.Menu.Core.Foundation.NavigationTarget? target;
                          
                          if (link.ToLowerInvariant().StartsWith("file:"))
                          {
                            target = new draderex.Menu.Core.Foundation.NavigationTarget(draderex.Menu.Core.Foundation.NavigationTargetType.Local, link.Substring(5).TrimStart(' ', '/'), null, false, MenuEntry.Empty, caption);
                            
                            if (!File.Exists(target.Value.Link))
                            {
                              target = null;
                            }
                          }
                          else
                          {
                            // Any other link, including "draderex:" ones, becomes an external
                            // target carrying the item's WindowLess flag.
                            target = new draderex.Menu.Core.Foundation.NavigationTarget(draderex.Menu.Core.Foundation.NavigationTargetType.External, link, null, windowLess, MenuEntry.Empty, caption);
                          }

                          if (target.HasValue)
                          {
                            draderex.Menu.Core.Foundation.SortedDictionaryHelper.AddService(services, caption, target.Value);
                          }
                        }
                      }
                    }
                  }
                }
              }
              catch (Exception exn)
              {
                // An exception ends the walk for the whole document; services added before it stay
                // in the catalogue.
                draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);
              }
            }
        }

        private void _AddServicesFromMenu(SortedDictionary<string, draderex.Menu.Core.Foundation.NavigationTarget> services, string menuKey, string draderexMenuKey)
        {
            // A missing toolbar key adds nothing, so the catalogue only covers menus the toolbar
            // manager knows.
            if (draderex.Menu.Core.Foundation.PlugIn.MenuProvider.ToolbarsManager.Tools.ContainsKey(menuKey))
            {
                var toolGroup = draderex.Menu.Core.Foundation.PlugIn.MenuProvider.ToolbarsManager.Tools[menuKey] as draderex.Menu.Core.Interfaces.IToolGroup;

                // Fills the tool group with the session's menu under draderexMenuKey before it is
                // walked, so the group has entries to collect.
                draderex.Menu.Core.Foundation.PlugIn.MenuProvider.RefreshDRADEREXMenu(
                    (draderex.Menu.Core.Interfaces.IMdiChildForm)null,
                    draderex.Menu.Core.Foundation.PlugIn.MenuProvider.ToolbarsManager,
                    draderexMenuKey,
                    null,
                    toolGroup.Tools,
                    -1,
                    seperateBefore: true,
                    permanent: true);

                this._AddServiceFromTool(services, toolGroup);
            }
        }

        /// <summary>
        /// Walks tool groups depth-first and turns each leaf tool whose Tag is a non-empty
        /// MenuEntry into a catalogue entry; other tools are ignored.
        /// </summary>
        private void _AddServiceFromTool(SortedDictionary<string, draderex.Menu.Core.Foundation.NavigationTarget> services, draderex.Menu.Core.Interfaces.ITool tool)
        {
            if (tool == null)
                return;

            draderex.Menu.Core.Interfaces.IToolGroup toolGroup = tool as draderex.Menu.Core.Interfaces.IToolGroup;
            if (toolGroup != null)
            {
                if (toolGroup.Tools != null)
                {
                    foreach (draderex.Menu.Core.Interfaces.ITool subTool in toolGroup.Tools)
                    {
                        this._AddServiceFromTool(services, subTool);
                    }
                }
            }
            else
            if (tool.Tag is MenuEntry)
            {
                DRADEREX.Win32.MenuEntry entry = (DRADEREX.Win32.MenuEntry)tool.Tag;

                if (!entry.IsEmpty)
                {
                    // Strips accelerator markers while keeping literal ampersands: "Save &&
                    // &Close" becomes "Save & Close" through the placeholder "@_@".
                    string caption = entry.cCaption.Replace("&&", "@_@").Replace("&", "").Replace("@_@", "&");

                    // remove key
                    int i = caption.IndexOf('\t');
                    // Drops the shortcut text after a tab, so "Open...\tCtrl+O" becomes "Open..."
                    // and then "Open"; a tab at the very start is not cut.
                    if (caption.IndexOf('\t') > 0) caption = caption.Substring(0, i);

                    // trim
                    caption = caption.Trim();
                    // remove dots (...)
                    caption = caption.TrimEnd('.');


                    string type = "draderex:";
                    // External modules use pCargo, falling back to cItem, as the link; all other
                    // entries get an "draderex:" link built from cItem.
                    string link = entry.nClass == DRADEREX.Win32.MenuClass.ModuleOutside ? (entry.pCargo == null ? entry.cItem : entry.pCargo) : (type + entry.cItem);
                    // Service-class entries get true here, in the argument slot that holds the
                    // WindowLess flag for XML items.
                    bool hasViewMode = entry.nClass == DRADEREX.Win32.MenuClass.Service;

                    // A leaf that is not allowed is skipped; the return only leaves this leaf, and
                    // its sibling tools are still visited by the caller's loop.
                    if (!this._IsServiceAllowed(link))
                        return;

                    var target = new draderex.Menu.Core.Foundation.NavigationTarget(draderex.Menu.Core.Foundation.NavigationTargetType.External, link, null, hasViewMode, entry, caption);
                    draderex.Menu.Core.Foundation.SortedDictionaryHelper.AddService(services, caption, target);
                    // Server captions exist only if StartableServices was read before the
                    // catalogue was built.
                    if (_serviceCaptions != null)
                    {
                        var itemName = (entry.nClass == DRADEREX.Win32.MenuClass.ModuleOutside ? (entry.pCargo == null ? entry.cItem : entry.pCargo) : entry.cItem);
                        if (_serviceCaptions.ContainsKey(itemName))
                        {
                            string captionFromServer = _serviceCaptions[itemName];
                            // A second key is added only when the server caption differs from the
                            // menu caption ignoring case, so both names find the same link.
                            if (!string.IsNullOrEmpty(captionFromServer) && (!string.Equals(caption, captionFromServer, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                draderex.Menu.Core.Foundation.SortedDictionaryHelper.AddService(services, captionFromServer, new draderex.Menu.Core.Foundation.NavigationTarget(draderex.Menu.Core.Foundation.NavigationTargetType.External, link, null, hasViewMode, entry, captionFromServer));
                            }
                        }
                    }
                }
            }
        }

        List<draderex.Menu.Core.Foundation.NavigationTarget> draderex.Menu.Core.Interfaces.IAMSSessionProxy.CompleteServiceName(string serviceNameFragment)
        {
            // Returns an empty list for a null or empty fragment.
            List<draderex.Menu.Core.Foundation.NavigationTarget> result = new List<draderex.Menu.Core.Foundation.NavigationTarget>();

            if (!string.IsNullOrEmpty(serviceNameFragment))
            {
                string searchFor = serviceNameFragment.ToLower();
                bool searchStarted = false;

                // Keys come in sorted order; once a run of prefix matches has started, the first
                // non-match ends the search.
                foreach (var serviceName in _KnownServices.Keys)
                {
                    // always prefer exact match over substring-matches...
                    if (serviceName.Equals(searchFor, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // An exact match, ignoring case, replaces any prefix matches gathered so
                        // far, so typing "Orders" returns only "Orders" and not "Orders archive".
                        result.Clear();
                        result.Add(_KnownServices[serviceName]);
                        break;
                    }

                    if (serviceName.StartsWith(searchFor, StringComparison.CurrentCultureIgnoreCase))
                    {
                        searchStarted = true;
                        result.Add(_KnownServices[serviceName]);
                    }
                    else if (searchStarted)
                        break;
                }
            }

            return result;
        }

        AutoCompleteStringCollection draderex.Menu.Core.Interfaces.IAMSSessionProxy.ServiceNames
        {
            get
            {
                // A fresh collection is built on each read, so the catalogue is built on first use
                // if it does not exist yet.
                AutoCompleteStringCollection result = new AutoCompleteStringCollection();

                foreach (string serviceName in _KnownServices.Keys)
                {
                    result.Add(serviceName);
                }

                return result;
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetSessionInfo(
            string type,
            string name,
            string id,
            string defaultValue)
        {
            try
            {
                // Any exception from the session is logged and the caller's default is returned.
                return this._draderexSession.GetSessionInfo(type, name, id, defaultValue);
            }
            catch (Exception exn)
            {
                draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);

                return defaultValue;
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetDisplayName(string url)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(url))
                return url;

            // "amsdoc:" is treated as "draderex:"; for "draderex:" links the query string is
            // ignored.
            url = url.StartsWith("amsdoc:") ? "draderex:" + url.Substring(7) : url;
            url = (url.StartsWith("draderex:") && url.Contains("?")) ? url.Substring(0, url.IndexOf("?")) : url;

            // Example: "amsdoc:orders?id=3" becomes "draderex:orders" and urlRaw is "orders", the
            // name used as the last fallback.
            string urlRaw = url.StartsWith("draderex:") ? url.Substring(9) : url;
            string urlExpanded = ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).ExpandSystemEnvironment(url);

            // Looks for the first catalogue entry, in key order, whose link equals the URL with or
            // without expansion, skipping entries keyed by the raw name itself so that a real
            // caption is preferred.
            string displayName =
              _KnownServices
                  .Where(e => !e.Key.Equals(urlRaw, StringComparison.InvariantCultureIgnoreCase) && (e.Value.Link.Equals(url, StringComparison.InvariantCultureIgnoreCase) || e.Value.Link.Equals(urlExpanded, StringComparison.InvariantCultureIgnoreCase)))
                  .Select(e => e.Key)
                  .FirstOrDefault();

            if (string.IsNullOrEmpty(displayName))
            {
                // Only non-"draderex:" links without "://" are asked of the session; the text
                // after the first colon is taken as the service name, so "svc:orders" asks for
                // "orders".
                if (!url.StartsWith("draderex:", StringComparison.InvariantCultureIgnoreCase) && !url.Contains("://"))
                {
                    // for legacy reasons, GetDisplayName supports multiple types...
                    // draderex-System supports only service-type by convention...

                    // extract service name...

                    string serviceName = url;
                    if (serviceName.Contains(":"))
                    {
                        serviceName = serviceName.Substring(serviceName.IndexOf(":") + 1);
                    }

                    displayName = _draderexSession.GetDisplayName(0, serviceName);
                }
            }

            // When nothing is found the raw name is shown, which for "draderex:" links is the link
            // without its prefix.
            return displayName ?? urlRaw;
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.IsServiceAllowed(string service)
        {
            return this._IsServiceAllowed(service);
        }

        private bool _IsServiceAllowed(string service)
        {
            // Null or empty services are never allowed.
            if (string.IsNullOrEmpty(service))
                return false;

            // The first plug-in handler that claims the protocol decides; only when none does is
            // the common handler asked.
            var docProtocolHandler = draderex.Menu.Core.Foundation.PlugIn.GetPlugIns<draderex.Menu.Core.Interfaces.IDocumentProtocolHandler>().FirstOrDefault(p => p.CanHandleProtocol(service));
            if (docProtocolHandler != null)
            {
                return docProtocolHandler.CanAccess(service);
            }

            return draderex.Menu.Core.Foundation.PlugIn.CommonDocumentProtocolHandler.CanAccess(service);
        }

        #region startable services

        string[] draderex.Menu.Core.Interfaces.IAMSSessionProxy.StartableServices
        {
            get
            {
                // load if not loaded (first time only)
                // this is only a cache, changes will not be detected
                if (_startableServices == null)
                {
                    // valid binary?
                    _startableServices = this._draderexSession.GetStartableServices();

                    // missing?
                    if (_startableServices == null || _startableServices.Length == 0)
                    {
                        draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(
                            String.Format("No startable services found. Please check if language {0:X4} is generated correctly.", this._draderexSession.Lcid));
                    }

                    // get captions
                    // note: this is not an exhaustive list of captions, but only find services beeing startable!
                    if (_startableServices != null)
                    {
                        string[] captions = this._draderexSession.GetStartableServicesCaption();

                        // Captions pair with services by index, so they are only used when both
                        // arrays have the same length; entries with an empty service name are
                        // skipped.
                        if (captions != null && captions.Length == _startableServices.Length)
                        {
                            int serviceLength = captions.Length;
                            _serviceCaptions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                            for (int i = 0; i < serviceLength; i++)
                            {
                                if (!string.IsNullOrEmpty(_startableServices[i]))
                                {
                                    _serviceCaptions[_startableServices[i]] = captions[i].Trim();
                                }
                            }
                        }
                        else
                            if(captions==null || captions.Length==0)
                            {
                                draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogInformation("List of service captions is empty. Some services may not occur on the address bar. This might be due to an error or a legacy version of draderex.Backend.");
                            }
                            else
                            {
                                draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogInformation("List of service captions does not match list of startable services. Some services may not occur on the address bar. This is an error. (Hint to draderex.Support: Please check if system contains changeset C38766.)");
                            }
                    }
                }
                return _startableServices;
            }
        }

        #endregion

        #region last recent used services

        draderex.Menu.Core.Foundation.LRUServiceEntry[] draderex.Menu.Core.Interfaces.IAMSSessionProxy.LastRecentUsedServices
        {
            get
            {
                // load if not loaded (first time only)
                // this is only a cache, changes will not be detected
                if (_lruServices == null)
                {
                    // Built once from the saved settings; entries whose URL is no longer allowed
                    // are left out and captions are refreshed from GetDisplayName.
                    _lruServices = new List<draderex.Menu.Core.Foundation.LRUServiceEntry>();

                    if (draderex.Menu.Core.Foundation.PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_LastUsedServiceList != null)
                    {
                        foreach (var lruService in draderex.Menu.Core.Foundation.PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_LastUsedServiceList.LRUServices)
                        {
                            if (this._IsServiceAllowed(lruService.Url))
                            {
                                lruService.Caption = ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).GetDisplayName(lruService.Url);
                                _lruServices.Add(lruService);
                            }
                        }
                    }
                }
                // Returns a copy, so callers cannot change the cache through the array.
                return _lruServices.ToArray();
            }
        }

        int draderex.Menu.Core.Interfaces.IAMSSessionProxy.LastRecentUsedServicesMaxCount
        {
            get
            {
                return draderex.Menu.Core.Foundation.PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_LastUsedServiceListCount;
            }
            set
            {
                draderex.Menu.Core.Foundation.PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_LastUsedServiceListCount = value;
            }
        }

        void draderex.Menu.Core.Interfaces.IAMSSessionProxy.LastRecentUsedServicesRemove(draderex.Menu.Core.Foundation.LRUServiceEntry entry)
        {
            // make sure list is loaded (and maybe empty)
            if (this._lruServices == null)
                return;

            if (this._lruServices.Contains(entry))
                this._lruServices.Remove(entry);
        }

        void draderex.Menu.Core.Interfaces.IAMSSessionProxy.LastRecentUsedServicesInsert(int index, draderex.Menu.Core.Foundation.LRUServiceEntry entry)
        {
            // Does nothing until the list has been loaded through LastRecentUsedServices.
            if (_lruServices == null)
                return;

            // insert (always insert - data will be checked later)
            _lruServices.Insert(0, entry);

            // check count (max is 20)
            if (_lruServices.Count > 20)
            {
                // remove all others
                _lruServices.RemoveRange(20, _lruServices.Count - 20);
            }
        }
        #endregion

        ResourceManager draderex.Menu.Core.Interfaces.IAMSSessionProxy.BreakableServiceNames
        {
            get
            {
                if (_breakableServiceNames == null)
                {
                    // Created once on first access and reused; it reads the BreakableServiceNames
                    // resources embedded in this assembly.
                    _breakableServiceNames = new ResourceManager("DalreRel.Win.MenuApp.Resources.BreakableServiceNames", Assembly.GetExecutingAssembly());
                }
                return _breakableServiceNames;
            }
        }

        int draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetUnreadMailCount()
        {
            // With a poll interval of 5, the session is asked at most once every 5 minutes; calls
            // in between return the cached count.
            if (DateTime.Now > _lastUnreadMailCall.AddMinutes(draderex.Menu.Core.Foundation.PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_MessagePollInterval))
            {
                _lastUnreadMail = this._draderexSession.GetUnreadMailCount();
                _lastUnreadMailCall = DateTime.Now;
            }

            return _lastUnreadMail;
        }

        Version draderex.Menu.Core.Interfaces.IAMSSessionProxy.Version
        {
            get
            {
                return this._draderexSession.Version;
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.LocalBinPath
        {
            get
            {
                return this._draderexSession.LocalBinPath;
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetConfigParam(string section, string param, string defaultValue)
        {
            return this._draderexSession.GetConfigParam(section, param, defaultValue);
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetConfigParamBool(string section, string param, bool defaultValue)
        {
            // The default is passed as bool.ToString() text ("True" or "False") and converted back
            // together with the stored value.
            return DRADEREXSession.ConfigParam.ConvertToBool(this._draderexSession.GetConfigParam(section, param, defaultValue.ToString()));
        }

        string[] draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetConfigParamArray(string section, string param, string defaultValue)
        {
            return DRADEREXSession.ConfigParam.ConvertToArray(this._draderexSession.GetConfigParam(section, param, defaultValue));
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetUserConfigParamRaw(string section, string param)
        {
            return this._draderexSession.GetUserConfigParamRaw(section, param);
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetConfigParamCrypted(string section, string param, string defaultValue)
        {
            // An empty or null stored value is returned as is without decrypting.
            string userPasswordCrypt = this._draderexSession.GetConfigParam(section, param, defaultValue);

            if (string.IsNullOrEmpty(userPasswordCrypt))
                return userPasswordCrypt;

            // The stored text is turned into bytes with the system default code page, decrypted,
            // and decoded with the same code page.
            byte[] crypted = System.Text.Encoding.Default.GetBytes(userPasswordCrypt);

            return System.Text.Encoding.Default.GetString(CryptoAPI.Decrypt(crypted, null));
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SetConfigParam(string section, string param, string value)
        {
            // Writes go to the user-level configuration, while the matching GetConfigParam reads
            // through the session's general lookup.
            return this._draderexSession.SetUserConfigParam(section, param, value);
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SetConfigParamBool(string section, string param, bool value)
        {
            return this._draderexSession.SetUserConfigParam(section, param, DRADEREXSession.ConfigParam.ConvertFromBool(value));
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SetUserConfigParamRaw(string section, string param, string value, string descript)
        {
            return this._draderexSession.SetUserConfigParamRaw(section, param, value, descript);
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SetConfigParamArray(string section, string param, string[] value)
        {
            return this._draderexSession.SetUserConfigParam(section, param, DRADEREXSession.ConfigParam.ConvertFromArray(value));
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SendExternalMessage(IntPtr pHandle, draderex.Menu.Core.Interfaces.ExternalEventData message)
        {
            try
            {
                // These argument errors are caught below, logged and reported as false rather than
                // thrown to the caller.
                if (message == null)
                    throw new System.ArgumentNullException("message");

                if (string.IsNullOrEmpty(message.Event))
                    throw new System.ArgumentNullException("message.Event");

                // Processors run in registration order; the first one that returns false stops the
                // rest, but the message is still sent afterwards.
                foreach (var processor in draderex.Menu.Core.Foundation.PlugIn.GetPlugIns<draderex.Menu.Core.Interfaces.IExternalMessageProcessor>())
                {
                    if (!processor.ProcessExternalEvent(pHandle, message))
                    {
                        break;
                    }
                }

                // Every step runs even after a failure; success is true only if head, all values
                // and commit all succeeded.
                bool success = true;

                lock (this._sendExternalMessageLockObject)
                {
                    // The message goes out as a head with event name and id, one value call per
                    // key, then a commit; the lock keeps these steps of one message together.
                    success &= this._draderexSession.SetExternalEventData(pHandle, DRADEREX.Win32.DRADEREXGui.SetExternalEventDataCommand.SetHead, message.Event, message.EventId);

                    foreach (string key in message.Keys)
                    {
                        success &= this._draderexSession.SetExternalEventData(pHandle, DRADEREX.Win32.DRADEREXGui.SetExternalEventDataCommand.SetValue, key, (string)message[key]);
                    }

                    success &= this._draderexSession.SetExternalEventData(pHandle, DRADEREX.Win32.DRADEREXGui.SetExternalEventDataCommand.Commit, null, null);
                }

                return success;
            }
            catch (Exception exn)
            {
                draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);
                return false;
            }
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SendExternalMessageWithResult(IntPtr pHandle, draderex.Menu.Core.Interfaces.ExternalEventData message, out draderex.Menu.Core.Interfaces.ExternalEventData result)
        {
            result = null;
            try
            {
                if (message == null)
                    throw new System.ArgumentNullException("message");

                if (string.IsNullOrEmpty(message.Event))
                    throw new System.ArgumentNullException("message.Event");

                foreach (var processor in draderex.Menu.Core.Foundation.PlugIn.GetPlugIns<draderex.Menu.Core.Interfaces.IExternalMessageProcessor>())
                {
                    if (!processor.ProcessExternalEvent(pHandle, message))
                    {
                        break;
                    }
                }

                bool success = true;
                string response = null;

                lock (this._sendExternalMessageLockObject)
                {
                    // Each call overwrites response, so only the reply to the final commit is
                    // used.
                    success &= this._draderexSession.SetExternalEventDataWithResult(pHandle, DRADEREX.Win32.DRADEREXGui.SetExternalEventDataCommand.SetHead, message.Event, message.EventId, out response);

                    foreach (string key in message.Keys)
                    {
                        success &= this._draderexSession.SetExternalEventDataWithResult(pHandle, DRADEREX.Win32.DRADEREXGui.SetExternalEventDataCommand.SetValue, key, (string)message[key], out response);
                    }

                    success &= this._draderexSession.SetExternalEventDataWithResult(pHandle, DRADEREX.Win32.DRADEREXGui.SetExternalEventDataCommand.Commit, null, null, out response);
                }

                // The result is built only on success; on failure the out value stays null.
                if (success)
                {
                    XmlDocument s = new XmlDocument();
                    // An empty reply gives an empty XmlDocument; a reply that is not XML throws
                    // and the whole call returns false.
                    if (!string.IsNullOrEmpty(response))
                    {
                        s.LoadXml(response);
                    }

                    // The result event name adds ".result", so "open" becomes "open.result", and
                    // it is passed through the same processors.
                    result = new draderex.Menu.Core.Interfaces.ExternalEventData(message.Event + ".result", s);

                    foreach (var processor in draderex.Menu.Core.Foundation.PlugIn.GetPlugIns<draderex.Menu.Core.Interfaces.IExternalMessageProcessor>())
                    {
                        if (!processor.ProcessExternalEvent(pHandle, result))
                        {
                            break;
                        }
                    }
                }

                return success;
            }
            catch (Exception exn)
            {
                draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogError(exn);
                return false;
            }
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.IsExiting { get; set; }
        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.ApplicationExitRequestedButNotYetConfirmed { get; set; }

        CultureInfo draderex.Menu.Core.Interfaces.IAMSSessionProxy.Culture 
        {
            get
            {
                return _GetDraderexCulture();
            }
        }

        /// <summary>
        /// Chooses the menu culture from the session's LCID and the htm language folders; only the
        /// fallback depends on the backend version.
        /// </summary>
        CultureInfo _GetDraderexCulture()
        {
            // Version 4.0 supports localized /htm seltion, so default is en-US
            if (_draderexSession.Version >= new Version(4, 0, 0, 0))
            {
              return new CultureInfo(this._GetDefaultLCID(this._draderexSession.Culture.LCID, this._DraderexHtmLCIDs, 1033));   // 1033: en-US
            }
            else
            {
              // before version 4.0 default language en-US does currently not exists. Use de-DE instead
              return new CultureInfo(this._GetDefaultLCID(this._draderexSession.Culture.LCID, this._DraderexHtmLCIDs, 1031));   // 1031: de-DE
            }
        }

        /// <summary>
        /// Tries three passes over acceptedLCIDs and returns the first hit, otherwise defaultLCID;
        /// an empty array always gives the default.
        /// </summary>
        private int _GetDefaultLCID(int clientLCID, int[] acceptedLCIDs, int defaultLCID)
        {
            // try exactly...
            foreach (int lcid in acceptedLCIDs)
            {
                if (clientLCID == lcid)
                    return lcid;
            }

            // otherwise try to use primary lang in any sublanguage (order matters...)
            foreach (int lcid in acceptedLCIDs)
            {
                // Keeps the low 10 bits, the primary language ID, and sets the sublanguage bits to
                // 1: a client 0x0C07 (3079) becomes 0x0407 (1031) and matches a "0407" folder.
                if (((clientLCID & 0x3FF) | 0x400) == lcid)
                    return lcid;
            }

            // otherwise try to use sublanguage only in any primary language
            foreach (int lcid in acceptedLCIDs)
            {
                // Matches any accepted LCID with the same primary language, so client 0x0C07 can
                // pick 0x0807; the first such folder in directory order wins.
                if ((clientLCID & 0x3FF) == (lcid & 0x3FF))
                    return lcid;
            }

            // default...
            return defaultLCID;
        }

        private int[] _DraderexHtmLCIDs
        {
            get
            {
                if(_draderexHtmLCIDs == null)
                {
                  // Scans the htm folder next to the system path; only subfolders containing
                  // MainMenu.xml count.
                  string[] languages = Directory.GetDirectories(Path.Combine(this._draderexSession.SystemPath, @"..\htm\"));

                    List<int> htmLcids = new List<int>();

                    foreach (string language in languages)
                    {
                        if (File.Exists(Path.Combine(language, @"MainMenu.xml")))
                        {
                            string cultureName = new DirectoryInfo(language).Name;

                            int lcid;
                            // Folder names are read as hexadecimal, so "0407" gives 1031; names
                            // that are not hex are ignored.
                            if (int.TryParse(cultureName, NumberStyles.AllowHexSpecifier , Thread.CurrentThread.CurrentCulture.NumberFormat, out lcid))
                            {
                              htmLcids.Add(lcid);
                            }
                        }
                    }

                    // Cached for the session; folders added later are not seen.
                    _draderexHtmLCIDs = htmLcids.ToArray();
                }

                return _draderexHtmLCIDs;
            }
        }

        int draderex.Menu.Core.Interfaces.IAMSSessionProxy.Lcid
        {
            get
            {
                return this._draderexSession.Lcid;
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.UserName
        {
            get
            {
                return this._draderexSession.UserName;
            }
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SystemLogon
        {
            get
            {
                return this._draderexSession.SystemLogon;
            }
        }

        void draderex.Menu.Core.Interfaces.IAMSSessionProxy.SaveWindowPlacement(string ident, IntPtr windowHandle)
        {
            this._draderexSession.SaveWindowPlacement(ident, windowHandle);
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.SaveWindowCoordinates(string ident, int left, int top, int right, int bottom)
        {
            return this._draderexSession.SaveWindowCoordinates(ident, left, top, right, bottom);
        }

        bool draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetSavedWindowCoordinates(string ident, ref int left, ref int top, ref int right, ref int bottom)
        {
            return this._draderexSession.GetSavedWindowCoordinates(ident, ref left, ref top, ref right, ref bottom);
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetStackTrace()
        {
            try
            {
                // Any failure while reading the call stack gives null.
                if (_draderexSession != null)
                {
                    // call call-stack from backend session...
                    return _draderexSession.GetCallStack();
                }
            }
            catch {}

            return null;
        }

        draderex.Menu.Core.Interfaces.IAMSSessionParameters draderex.Menu.Core.Interfaces.IAMSSessionProxy.Parameters
        {
            get
            {
                return _parameters;
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.ApplicationName
        {
            get
            {
                return _draderexSession.ApplicationName;
            }
        }
        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.Project
        {
            get
            {
                return _draderexSession.Project;
            }
        }
        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.DashboardUserName
        {
            get
            {
                return _draderexSession.DashboardUserName;
            }
        }
        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.DashboardDomain
        {
            get
            {
                return _draderexSession.DashboardDomain;
            }
        }
        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.DashboardPassword
        {
            get
            {
                return _draderexSession.DashboardPassword;
            }
        }

        private DalreRel.Tools.LinkHelper.Backend _Backend
        {
            get
            {
                // Created once from the session's SystemPath and reused by _Client and the
                // expansion variables.
                if (_backend == null)
                {
                    _backend = new DalreRel.Tools.LinkHelper.Backend(this._draderexSession.SystemPath);
                }
                return _backend;
            }
        }

        DalreRel.Tools.LinkHelper.Backend draderex.Menu.Core.Interfaces.IAMSSessionProxy.Backend
        {
          get
          {
              return this._Backend;
          }
        }


        private DalreRel.Tools.LinkHelper.Client _Client
        {
            get
            {
                if (_client == null)
                {
                    // Looked up once through _Backend using the session's client id.
                    _client = _Backend.GetClient(this._draderexSession.Client);
                }
                return _client;
            }
        }

        DalreRel.Tools.LinkHelper.Client draderex.Menu.Core.Interfaces.IAMSSessionProxy.Client
        {
          get
          {
              return this._Client;
          }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetSetupVersion()
        {
            this._ResolveClientVersion();
            return _setupVersion;
        }

        Version draderex.Menu.Core.Interfaces.IAMSSessionProxy.GetClientVersion()
        {
            this._ResolveClientVersion();
            return _clientVersion;
        }

        /// <summary>
        /// Fills _setupVersion and _clientVersion once from the installed product's properties;
        /// later calls return the cached values.
        /// </summary>
        private void _ResolveClientVersion()
        {
            if (_setupVersion == null)
            {
                // Set before the lookup, so a failure still marks resolution as done and leaves an
                // empty string with _clientVersion null.
                _setupVersion = string.Empty;

                try
                {
                    // Capacity 39 holds a 38-character braced GUID plus the terminator.
                    StringBuilder sClientUpgradeGUID = new StringBuilder(39);
                    syneNor.Win32.Interop.Msi.UnsafeNativeMethods.ErrorCode upgradeResult = syneNor.Win32.Interop.Msi.UnsafeNativeMethods.MsiGetProductCode("{0F457FE6-A9CF-45AF-BB33-2E33711C5987}", sClientUpgradeGUID);

                    if (upgradeResult == syneNor.Win32.Interop.Msi.UnsafeNativeMethods.ErrorCode.Success)
                    {
                        string productCode = sClientUpgradeGUID.ToString();

                        string productName = null;
                        string productVersion = null;

                        // retrieve setup informations
                        draderex.Menu.Core.Foundation.MsiHelper.GetProductInfo(productCode, "ProductName", out productName);
                        draderex.Menu.Core.Foundation.MsiHelper.GetProductInfo(productCode, "VersionString", out productVersion);

                        if (!string.IsNullOrEmpty(productVersion))
                        {
                          // A version string that Version cannot parse throws, is swallowed below,
                          // and leaves _setupVersion empty.
                          _clientVersion = new Version(productVersion);
                        }

                        // compose display string
                        if (!string.IsNullOrEmpty(productName) && !string.IsNullOrEmpty(productVersion))
                        {
                            _setupVersion = string.Format("{0} / {1}", productName, productVersion);
                        }
                    }
                }
                catch { }
            }
        }

        string draderex.Menu.Core.Interfaces.IAMSSessionProxy.ExpandSystemEnvironment(string unexpanded)
        {
            // Null, blank or percent-free input is returned as given without building the regex.
            if (string.IsNullOrWhiteSpace(unexpanded) || unexpanded.IndexOf('%') == -1)
            {
                // no content or no variables in content...
                return unexpanded;
            }

            try
            {
                // Matches the shortest "%...%" run without whitespace, optionally with one dotted
                // part, such as "%client%" or "%env.temp%".
                Regex variableExpression = new Regex(@"%\S+?(\.\S+?)?%");
                MatchCollection matches = variableExpression.Matches(unexpanded);

                // collect distinct variables
                if (matches.Count > 0)
                {
                    List<string> foundVars = new List<string>();

                    string var;
                    foreach (Match m in matches)
                    {
                        foreach (Capture c in m.Captures)
                        {
                            // Variables are lowercased and collected once each, so repeated or
                            // differently cased placeholders are replaced in a single pass.
                            var = c.Value.ToLowerInvariant();
                            if (!foundVars.Contains(var))
                            {
                                foundVars.Add(var);
                            }
                        }
                    }

                    foreach (string foundVar in foundVars)
                    {
                        // simple?
                        if (foundVar.IndexOf('.') == -1)
                        {
                            // Unknown simple placeholders stay in the text unchanged.
                            if (_ExpandFuncs.ContainsKey(foundVar))
                            {
                                unexpanded = draderex.Menu.Core.Foundation.StringHelper.Replace(unexpanded, foundVar, _ExpandFuncs[foundVar], StringComparison.OrdinalIgnoreCase);
                            }
                        }
                        else
                        {
                            if (foundVar.StartsWith(@"%var."))
                            {
                                // same as plain
                                var = "%" + foundVar.Substring(5);
                                if (_ExpandFuncs.ContainsKey(var))
                                {
                                    unexpanded = draderex.Menu.Core.Foundation.StringHelper.Replace(unexpanded, foundVar, _ExpandFuncs[var], StringComparison.OrdinalIgnoreCase);
                                }
                            }
                            else if (foundVar.StartsWith(@"%env."))
                            {
                                // is it an environment variable?
                                // syntax for environment variables is "%env.xxx%"
                                var = foundVar.Substring(5, foundVar.Length - 6);

                                // A missing variable is replaced by its plain form, so
                                // "%env.temp%" becomes "%temp%".
                                unexpanded = draderex.Menu.Core.Foundation.StringHelper.Replace(unexpanded, foundVar, System.Environment.GetEnvironmentVariable(var) ?? @"%" + var + @"%", StringComparison.OrdinalIgnoreCase);
                            }
                        }
                    }
                }
            }
            catch(Exception exn)
            {
                // A provider that throws, such as GetComputerName on failure, ends expansion; the
                // text replaced so far is returned.
                draderex.Menu.Core.Foundation.PlugIn.DiagnosticsManager.LogInformation("IAMSSessionProxy.ExpandSystemEnvironment:\r\n" + exn.ToString());
            }

            return unexpanded;
        }

        private Dictionary<string, Func<string>> _ExpandFuncs 
        {
            get
            {
                if (_expandFuncs == null)
                {
                    // after the expansion Menu-Core does one additional expansion of %var.xxx% and %env.xxx%...
                    // if it yields to an empty string for %draderex.xxx% we would enter a nested loop...
                    _expandFuncs = new Dictionary<string, Func<string>>();

                    _expandFuncs["%applicationname%"] = () => { return ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).ApplicationName; };
                    _expandFuncs["%backendalias%"] = () => { return this._Backend.Alias; };
                    // Client id with at least two digits: id 5 gives "05".
                    _expandFuncs["%client%"] = () => { return this._Client.Id.ToString("00"); };
                    _expandFuncs["%clientname%"] = () => { return this._Client.Name; };
                    _expandFuncs["%clientalias%"] = () => { return this._Client.Alias; };
                    _expandFuncs["%culture%"] = () => { return ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).Culture.ToString(); };
                    // LCID with at least four decimal digits: 1031 gives "1031".
                    _expandFuncs["%lcid%"] = () => { return ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).Lcid.ToString("0000"); };
                    _expandFuncs["%project%"] = () => { return ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).Project; };
                    _expandFuncs["%systemname%"] = () => { return this._Backend.Name; };
                    _expandFuncs["%systemalias%"] = () => { return this._Backend.Alias; };
                    _expandFuncs["%systempath%"] = () => { return this._Backend.BinPath; };
                    _expandFuncs["%localsystempath%"] = () => { return this._draderexSession.LocalBinPath; };
                    _expandFuncs["%username%"] = () => { return ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).UserName; };
                    _expandFuncs["%version%"] = () => { return ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).Version.ToString(); };
                    _expandFuncs["%computername%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNamePhysicalDnsFullyQualified); };
                    _expandFuncs["%computernamenetbios%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNameNetBIOS); };
                    _expandFuncs["%computernamednshostname%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNameDnsHostname); };
                    _expandFuncs["%computernamednsdomain%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNameDnsDomain); };
                    _expandFuncs["%computernamednsfullyqualified%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNameDnsFullyQualified); };
                    _expandFuncs["%computernamephysicalnetbios%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNamePhysicalNetBIOS); };
                    _expandFuncs["%computernamephysicaldnshostname%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNamePhysicalDnsHostname); };
                    _expandFuncs["%computernamephysicaldnsdomain%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNamePhysicalDnsDomain); };
                    _expandFuncs["%computernamephysicaldnsfullyqualified%"] = () => { return UnsafeNativeMethods.GetComputerName(UnsafeNativeMethods.COMPUTER_NAME_FORMAT.ComputerNamePhysicalDnsFullyQualified); };
                    // Both session placeholders use the same active-console lookup.
                    _expandFuncs["%sessionid%"] = UnsafeNativeMethods.GetSessionId;
                    _expandFuncs["%activeconsolesessionid%"] = UnsafeNativeMethods.GetSessionId;
                    _expandFuncs["%sessionname%"] = () => { return Environment.GetEnvironmentVariable("SessionName"); };
                    _expandFuncs["%rdpclientname%"] = () => { return Environment.GetEnvironmentVariable("ClientName"); };

                    // UI-mode (before and after initializing plug-ins)
                    _expandFuncs["%legacyui%"] = () => { if(!draderex.Menu.Core.Foundation.PlugInManager.Current.Initialized) {return string.Empty;}else{ return draderex.Menu.Core.Foundation.PlugIn.MdiManager.LegacyUIEnabled.ToString(); }};
                    _expandFuncs["%formuimode%"] = () => { return draderex.Menu.Core.Foundation.PlugInManager.Current.Initialized ? (draderex.Menu.Core.Foundation.PlugIn.MdiManager.LegacyUIEnabled ? "LegacyUI" : "NewUI") : string.Empty; };

                    // %systemlogon% is only defined for backends below version 5; on newer ones it
                    // stays unexpanded.
                    if (this._draderexSession.Version < new Version(5, 0, 0))
                    {
                        _expandFuncs["%systemlogon%"] = () => { return ((draderex.Menu.Core.Interfaces.IAMSSessionProxy)this).SystemLogon ? "Admin" : "User"; };
                    }

                    // workspace (after initializing plug-ins)
                    _expandFuncs["%workspace%"] = () => { return draderex.Menu.Core.Foundation.PlugInManager.Current.Initialized ? draderex.Menu.Core.Foundation.PlugIn.WorkspaceManager.CurrentWorkspaceName : string.Empty; };
                }

                return _expandFuncs;
            }
        }

        bool draderex.Menu.Core.Interfaces.IParamSupported.ContainsParam(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            if (param == "SystemDefaultLanguage")
            {
                // NOTE: deprecated. Use "%systemdefaultlanguage%" in "draderex:services/amsmodule" ("variables") 
                return true;
            }

            // A sentinel default shows whether the session found a value; any real value other
            // than this text counts as present.
            const string undefinedValue = "***undefined***";
            // Splits at the first slash only: "Section/Name" reads Name from Section, "a/b/c"
            // reads "b/c" from "a", and text without a slash is looked up with a null section.
            string[] paramSplit = param.Split(new char[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);

            string keyValue = null;
            if (paramSplit.Length == 1)
            {
                keyValue = this._draderexSession.GetConfigParam(null, param, undefinedValue);
            }
            else
            {
                keyValue = this._draderexSession.GetConfigParam(paramSplit[0], paramSplit[1], undefinedValue);
            }
            return (keyValue != undefinedValue);
        }

        string draderex.Menu.Core.Interfaces.IParamSupported.GetParam(string param, string defaultValue)
        {
            if (string.IsNullOrEmpty(param))
            {
                return defaultValue;
            }

            if (param == "SystemDefaultLanguage")
            {
                // NOTE: deprecated. Use "%systemdefaultlanguage%" in "draderex:services/amsmodule"
                return this._draderexSession.SystemDefaultCulture.Name;
            }

            // Same split as ContainsParam; a param such as "/Name" leaves one part and is passed
            // whole with a null section.
            string[] paramSplit = param.Split(new char[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);

            if (paramSplit.Length == 1)
            {
                return this._draderexSession.GetConfigParam(null, param, defaultValue);
            }

            return this._draderexSession.GetConfigParam(paramSplit[0], paramSplit[1], defaultValue);
        }

        #endregion

        private static class UnsafeNativeMethods
        {
            // compare http://msdn.microsoft.com/en-us/library/ms724396%28VS.85%29.aspx
            public enum COMPUTER_NAME_FORMAT
            {
                ComputerNameNetBIOS,
                ComputerNameDnsHostname,
                ComputerNameDnsDomain,
                ComputerNameDnsFullyQualified,
                ComputerNamePhysicalNetBIOS,
                ComputerNamePhysicalDnsHostname,
                ComputerNamePhysicalDnsDomain,
                ComputerNamePhysicalDnsFullyQualified
            }

            [SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible")]
            [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            private static extern bool GetComputerNameEx(COMPUTER_NAME_FORMAT nameType, [Out] StringBuilder lpBuffer, ref uint lpnSize);

            /// <summary>
            /// see: http://support.microsoft.com/kb/135973
            /// see: http://msdn.microsoft.com/en-us/library/ms738723.aspx
            /// see: http://msdn.microsoft.com/en-us/library/ms724396(v=vs.85).aspx
            /// </summary>
            public static string GetComputerName(COMPUTER_NAME_FORMAT nameType)
            {
                // a) include termination character
                // b) system maximum for node names is per definition 255 chars (MAX_DNS_NAME_LENGTH)
                //    -> 15 chars NETBIOS + 240 chars DNS + 1 dot for domain separation
                StringBuilder sb = new StringBuilder(260);
                // Passed by reference with the buffer's capacity; the API gets the full 260
                // characters including the terminator.
                uint bufferSize = 260;

                // http://msdn.microsoft.com/en-us/library/aa363958%28VS.85%29.aspx
                if (!UnsafeNativeMethods.GetComputerNameEx(nameType, sb, ref bufferSize))
                {
                    // Failure throws instead of returning empty text; ExpandSystemEnvironment
                    // catches it and logs it.
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                return sb.ToString();
            }

            [SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible")]
            [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
            private static extern uint WTSGetActiveConsoleSessionId();

            public static string GetSessionId()
            {
                uint sessionId = UnsafeNativeMethods.WTSGetActiveConsoleSessionId();
                // The all-ones value is returned as "<unknown>" instead of a number.
                if (sessionId == 0xFFFFFFFF)
                {
                    // legacy unknown value
                    return "<unknown>";
                }

                return sessionId.ToString();
            }
        }
    }
}
