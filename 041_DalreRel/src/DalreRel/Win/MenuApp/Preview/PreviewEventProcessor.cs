/*
 * Receives external preview events, turns their file parameters into preview data for a document
 * browser form, caches that data per form and pushes the active form's data to every preview tool
 * window plugin. Preview events are parsed into PreviewLink lists, each link gets a correlation
 * key, and the result is stored through SetPreview. SetPreview also subscribes to the form's
 * floating, closed and navigation notifications, so the cache entry is dropped when the form
 * closes or navigates. Whenever the active form, its floating state or the settings change, the
 * tool windows are reset and shown the data of the active form or its managing parent. Separate
 * events create native host controls inside foreign windows, keyed by window handle, and later
 * load a preview into them, while settings are loaded from and saved to string dictionaries and
 * mirrored into a settings control.
 */
using System;
using DalreRel.Win.MenuApp.PlugIns.Properties;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using draderex.PreviewHandlers;
using syneNor.Win32.Interop;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Preview
{
    /// <summary>
    /// The constructor registers the instance in PlugIn.PreviewEventProcessor, and the settings
    /// fields below are exposed read-only through the explicit IPreviewEventProcessor properties.
    /// </summary>
    [PlugInCreateDepending(typeof (DocumentListToolWindow), typeof (PreviewToolWindow))]
    public class PreviewEventProcessor : IExternalEventProcessor, IPlugIn, IPreviewEventProcessor, IBrowserDocumentProcessor, ISettingsSupported, IParamSupported, INavigationContainerCallback, IPlugInManagerRegister
    {
        /// <summary>
        /// Preview data per browser form. A key may map to null when an event produced no links;
        /// the form then counts as cached but shows no preview. Entries are removed when the form
        /// closes or navigates.
        /// </summary>
        private Dictionary<IMdiChildForm, PreviewData> _previewDataCache;

        /// <summary>
        /// Settings fields filled by ISettingsSupported.Load, overwritten by ApplyUIChanges and
        /// read by other plugins through the explicit interface properties below.
        /// </summary>
        private bool _maximumPreviewFileSizeActive;
        private int _maximumPreviewFileSize;
        private string[] _fileTypesPreview;
        private string[] _fileTypesPreviewHandler;
        private string[] _fileTypesOpenInternal;
        private bool _previewModeIsFileList;
        private bool _previewFloatingEnabled;
        private bool _disableImagePreview;
        private bool _disableImagePreviewOnTerminalServiceClient;
        private bool _enableVistaPreviewHandlers;
        /// <summary>
        /// These two start as true, so they already hold their effective default before Load runs.
        /// </summary>
        private bool _browseLinkedFolders = true;
        private bool _overrideDefaultByCorrelationKey = true;
        /// <summary>
        /// Last correlation key seen per browser form. It is taken from the previous preview's
        /// current link before a new preview event replaces it, and is used to preselect the
        /// matching document in the next link list.
        /// </summary>
        private Dictionary<IMdiChildForm, String> _correlationKeyCache;

        /// <summary>
        /// Native host controls created by documentform.createpreviewhost, keyed by the parent
        /// window handle they were placed in. Each entry removes itself when its control's handle
        /// is destroyed.
        /// </summary>
        private Dictionary<IntPtr, PreviewHostControl> _prevHostControls = new Dictionary<IntPtr, PreviewHostControl>();

        bool IPreviewEventProcessor.MaximumPreviewFileSizeActive
        {
            get { return _maximumPreviewFileSizeActive; }
        }

        int IPreviewEventProcessor.MaximumPreviewFileSize
        {
            get { return _maximumPreviewFileSize; }
        }

        string[] IPreviewEventProcessor.FileTypesPreview
        {
            get { return _fileTypesPreview; }
        }

        string[] IPreviewEventProcessor.FileTypesPreviewHandler
        {
            get { return _fileTypesPreviewHandler; }
        }

        string[] IPreviewEventProcessor.FileTypesOpenInternal
        {
            get { return _fileTypesOpenInternal; }
        }

        bool IPreviewEventProcessor.DisableImagePreview
        {
            get { return _disableImagePreview; }
        }

        bool IPreviewEventProcessor.DisableImagePreviewOnTerminalServiceClient
        {
            get { return _disableImagePreviewOnTerminalServiceClient; }
        }

        bool IPreviewEventProcessor.EnableVistaPreviewHandlers
        {
            get { return _enableVistaPreviewHandlers; }
        }

        bool IPreviewEventProcessor.BrowseLinkedFolders
        {
            get { return _browseLinkedFolders; }
        }

        /// <summary>
        /// Stores the preview for a form and shows it at once only when that form is the active
        /// form or the cached managing parent of it. A null browser is ignored, and a null preview
        /// is stored as is and hides the preview when shown. Event handlers and the navigation
        /// callback are attached only on first insertion, so repeated calls for the same form do
        /// not subscribe twice.
        /// </summary>
        void IPreviewEventProcessor.SetPreview(IMdiChildForm browser, PreviewData preview)
        {
            if (browser == null) { return; }

            // The back reference is needed by _ShowPreview, which reads ParentBrowser.Floating.
            if (preview != null) { preview.ParentBrowser = browser; }

            if (_previewDataCache.ContainsKey(browser)) 
            {
                _previewDataCache[browser] = preview;
            }
            else
            {
                _previewDataCache.Add(browser, preview);

                if (browser != null)
                {
                    browser.FloatingChanged += _BrowserFloatingChanged;
                    browser.Closed += _BrowserClosed;
                    ((INavigationContainer)browser).RegisterCallback(this);
                }
            }

            // The comparison goes through the managing-parent lookup because the active form may
            // be a child controlled by this browser. For example, a child whose
            // ParentBrowserControlled is true and whose parent is the cached form resolves to that
            // parent.
            if (browser == _CacheGetSelfOrManagingParent(PlugIn.MdiManager.ActiveMdiChildForm))
            {
                _ShowPreview(_ActivePreviewData);
            }
        }

        /// <summary>
        /// Registers itself globally and creates both caches; the settings fields keep their field
        /// defaults until Load runs.
        /// </summary>
        public PreviewEventProcessor()
        {
            PlugIn.PreviewEventProcessor = this;
            _previewDataCache = new Dictionary<IMdiChildForm, PreviewData>();
            _correlationKeyCache = new Dictionary<IMdiChildForm, String>();
        }

        /// <summary>
        /// Resolves the alias directory. _HandleEventPreview passes every non-empty url through it,
        /// so preview events carrying urls need this call to have run first.
        /// </summary>
        void IPlugInManagerRegister.Register(IPlugInManager plugInManager)
        {
            _addressAliasDirectory = PlugIn.GetPlugIn<IAddressAliasDirectory>();
        }


        private IAddressAliasDirectory _addressAliasDirectory; 
        /// <summary>
        /// -1 means the document limit has not been read from configuration yet; the first files
        /// event replaces it with a positive limit.
        /// </summary>
        private int _maxDocuments = -1;

        PreviewData IPreviewEventProcessor.ActivePreviewData
        {
            get { return _ActivePreviewData; }
        }

        /// <summary>
        /// Preview data of the active form, or of the nearest cached ancestor reached through
        /// controlling parents. It is null when there is no active form or when no form in that
        /// chain is cached.
        /// </summary>
        private PreviewData _ActivePreviewData
        {
            get 
			{
                if (_CacheContainsSelfOrManagingParent(PlugIn.MdiManager.ActiveMdiChildForm))
                {
                    return _previewDataCache[_CacheGetSelfOrManagingParent(PlugIn.MdiManager.ActiveMdiChildForm)];
                }
                return null;
            }
        }

		/// <summary>
		/// Walks up from the form through ParentBrowser while each form reports
		/// ParentBrowserControlled, returning the first form that has a cache entry. A form that is
		/// neither cached nor parent-controlled ends the walk with null.
		/// </summary>
		private IMdiChildForm _CacheGetSelfOrManagingParent(IMdiChildForm browser)
        {
            if (browser != null)
            {
                if (_previewDataCache.ContainsKey(browser))
                {
                    return browser;
                }

                if (browser.ParentBrowserControlled)
                {
                    return _CacheGetSelfOrManagingParent(browser.ParentBrowser);
                }
            }

            return null;
        }

        /// <summary>
        /// Same walk as _CacheGetSelfOrManagingParent, but it returns only whether a cached form
        /// was found. _ActivePreviewData calls both, so the chain is walked twice.
        /// </summary>
        private bool _CacheContainsSelfOrManagingParent(IMdiChildForm browser)
        {
            if (browser != null)
            {
                if (_previewDataCache.ContainsKey(browser))
                {
                    return true;
                }

                if (browser.ParentBrowserControlled)
                {
                    return _CacheContainsSelfOrManagingParent(browser.ParentBrowser);
                }
            }

            return false;
        }

        /// <summary>
        /// Dispatches on the lower-cased event name, so names match in any letter case. Returns
        /// false after handling one of the three preview names and true for any other name.
        /// </summary>
        bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
        {
            switch (eventData.Event.ToLower())
            {
                case "preview":
                    _HandleEventPreview(eventData);
                    return false;
                case "documentform.createpreviewhost":
                    _HandleEventCreatePreviewHost(eventData);
                    return false;
                case "documentform.loadpreview":
                    _HandleEventLoadPreview(eventData);
                    return false;
                default: return true;
            }
        }

        /// <summary>
        /// Builds preview data for a preview event and stores it for the owning browser form.
        /// Events with neither files nor filepath are ignored. A files list yields up to
        /// _maxDocuments links with correlation keys and a preselected index, while a bare filepath
        /// yields a single FL link.
        /// </summary>
        private void _HandleEventPreview(ExternalEventData eventData)
        {
            try
            {
                if ((eventData["files"] == null) && (eventData["filepath"] == null))
                {
                    return;
                }

                IMdiChildForm browser = null;

                // identify relevant browser window
                if (!string.IsNullOrEmpty(eventData["handle"]))
                {
                    // The handle text carries a two-character prefix followed by hex digits. For
                    // example, "0x00A4" drops "0x" and parses 00A4 as 164. A handle without that
                    // shape makes Parse throw, which the catch below handles.
                    browser = PlugIn.MdiManager.GetMdiChildFromDraderexHandle(int.Parse(((string)eventData["handle"]).Substring(2), NumberStyles.HexNumber)); // use event source to get belonging browser
                }
                else
                {
                    browser = PlugIn.MdiManager.ActiveMdiChildForm; // use active browser
                }

                // this can happen if messages are still underway when the thread is dismantled
                if (browser != null && browser.ParentBrowserControlled)
                {
                    // Redirects a parent-controlled child to the cached form that manages it. If
                    // no form in its chain is cached, the result is null and the event is dropped
                    // below.
                    browser = _CacheGetSelfOrManagingParent(browser);
                }

                if (browser == null) { return; }

                // keep in cache for multiusage
                if (_previewDataCache.ContainsKey(browser))
                {
                    // Remembers the key of the document currently shown for this form, so the next
                    // link list can preselect the document with the same key. Only a non-empty key
                    // overwrites the stored one.
                    PreviewData beforeData = _previewDataCache[browser];
                    if (beforeData != null && beforeData.CurrentLink != null && !string.IsNullOrEmpty(beforeData.CurrentLink.CorrelationKey))
                    {
                        _correlationKeyCache[browser] = beforeData.CurrentLink.CorrelationKey;
                    }
                }

                PreviewData previewData = null;

                // Parameters.Count > 0 is checked here, so an empty files list falls through to
                // the filepath branch.
                if (eventData["files"] != null && eventData["files"].Parameters != null && eventData["files"].Parameters.Count > 0)
                {
                    List<PreviewLink> previewLinks = new List<PreviewLink>();
                    // Total count before the limit is applied; it is compared with _maxDocuments
                    // later to detect a truncated list.
                    var eventParameterCount = eventData["files"].Parameters.Values.Count;
                    // Multiselect is true only for the text true in any letter case; any other
                    // value or a missing entry gives false.
                    var isMultiselect = eventData["multiselect"] != null && string.Equals(eventData["multiselect"], "true", StringComparison.InvariantCultureIgnoreCase);

                    // initialize individual actual max documents
                    if (_maxDocuments == -1)
                    {
                        // The limit is read once per instance. The configured default is 10000
                        // when the session version is below 6.1 and 100 otherwise. If the value
                        // does not parse, TryParse leaves 0, and 0 or any negative value becomes
                        // Int32.MaxValue, so the list is not cut.
                        _maxDocuments = 100;
                        int.TryParse(PlugIn.DRADEREXSessionProxy.GetConfigParam("DOC", "PREVIEW_MAX_DOCUMENTS", (PlugIn.DRADEREXSessionProxy.Version < new Version(6,1)) ? "10000" : "100"), out _maxDocuments);
                        if (_maxDocuments <= 0)
                        {
                            _maxDocuments = Int32.MaxValue;
                        }
                    }

                    // run through all files provided by event
                    foreach (var linkdata in eventData["files"].Parameters.Values.Take(_maxDocuments))
                    {
                        // Entries need both a type and a caption key; an entry missing either is
                        // skipped without error.
                        if (linkdata != null && linkdata.Parameters.ContainsKey("type") && linkdata.Parameters.ContainsKey("caption"))
                        {
                            string linkDataType = (string)linkdata.Parameters["type"];     // "FL", "UR", "ED", "MA", "CH"
                            string linkDataUrl = null;
                            string linkDataForeignId = null;
                            string linkDataDocId = null;
                            PreviewLinkState linkState = PreviewLinkState.Unknown;
                            string correlationKey = null;

                            if (linkdata.Parameters.ContainsKey("url"))  { linkDataUrl = (string)linkdata.Parameters["url"]; }
                            if (linkdata.Parameters.ContainsKey("foreignid")) { linkDataForeignId = (string)linkdata.Parameters["foreignid"];  }
                            // A docid key whose value is null becomes an empty string, which on
                            // its own does not qualify the entry in the address check below.
                            if (linkdata.Parameters.ContainsKey("docid")) { linkDataDocId = linkdata.Parameters["docid"] ?? string.Empty;  }
                            if (linkdata.Parameters.ContainsKey("linkstate")) 
                            {
                                // Link state letters are compared case-insensitively: c gives
                                // CachedCopy, a gives Available, and f, any other text or a null
                                // value leave Unknown.
                                var lsPar = linkdata.Parameters["linkstate"] ?? string.Empty ;
                                switch (((String)lsPar).ToLowerInvariant())
                                {
                                    case "c": linkState = PreviewLinkState.CachedCopy; break;
                                    case "a": linkState = PreviewLinkState.Available; break;
                                    case "f":
                                    default: linkState = PreviewLinkState.Unknown; break;
                                }
                            }

                            if (linkdata.Parameters.ContainsKey("correlationkey")) { correlationKey = (string)linkdata.Parameters["correlationkey"]; }

                            // An entry becomes a link only if it has at least one non-empty url,
                            // foreign id or doc id.
                            if (!string.IsNullOrEmpty(linkDataUrl) || !string.IsNullOrEmpty(linkDataForeignId) || !string.IsNullOrEmpty(linkDataDocId))
                            {
                                if (!string.IsNullOrEmpty(linkDataUrl))
                                {
                                    // Urls are trimmed and then resolved through the alias
                                    // directory, so both the stored url and the correlation key
                                    // derived from it use the resolved address.
                                    linkDataUrl = _addressAliasDirectory.GetAddress(linkDataUrl.Trim());
                                }

                                if (!string.IsNullOrEmpty(linkDataForeignId))
                                {
                                    linkDataForeignId = linkDataForeignId.Trim();
                                }

                                string caption = (string)linkdata.Parameters["caption"];
                                // An empty caption falls back to the resolved url when that is not
                                // null, otherwise to the foreign id. The result is trimmed only
                                // when it is non-empty.
                                if (string.IsNullOrEmpty(caption)) { caption = linkDataUrl ?? linkDataForeignId; }
                                if (!string.IsNullOrEmpty(caption)) { caption = caption.Trim(); }

                                // The switch below reads pl.Type from this link rather than the
                                // raw type text.
                                PreviewLink pl = new PreviewLink(linkDataType, caption, linkDataUrl, linkDataForeignId, linkDataDocId, linkdata) { LinkState = linkState };

                                // override auto-correlationkey by provided principal group
                                if (string.IsNullOrEmpty(correlationKey))
                                {
                                    // hierarchie: url, file name, caption
                                    // backslash at the end of url is skipped

                                    string principalGroup = linkdata.Parameters.ContainsKey("group") ? (string)linkdata.Parameters["group"] : null;
                                    string cspattern = String.Format("***auto***/{0}/{{0}}/***auto***", String.IsNullOrEmpty(principalGroup) ? "***default***" : principalGroup);

                                    switch (pl.Type)
                                    {
                                        case PreviewLinkType.FileUrl:
                                        case PreviewLinkType.FileSystem:
                                            if (!string.IsNullOrEmpty(linkDataUrl))
                                            {
                                                correlationKey = String.Format(cspattern, Path.GetFileName(linkDataUrl.TrimEnd('\\')));
                                            }
                                            break;
                                        // Mail links use the url's file name like file links, and
                                        // fall back to the caption when there is no url.
                                        case PreviewLinkType.Mail:
                                            if (!string.IsNullOrEmpty(linkDataUrl))
                                            {
                                                correlationKey = String.Format(cspattern, Path.GetFileName(linkDataUrl.TrimEnd('\\')));
                                            }
                                            else if (!string.IsNullOrEmpty(caption))
                                            {
                                                correlationKey = String.Format(cspattern, caption);
                                            }
                                            break;
                                        // Html and chart keys keep the url only up to the first
                                        // question mark, so links that differ only in their query
                                        // share a key; page.aspx?id=5 gives the key built from
                                        // page.aspx. Link types not listed get no automatic key.
                                        case PreviewLinkType.Html:
                                        case PreviewLinkType.Chart:
                                            if (!string.IsNullOrEmpty(linkDataUrl))
                                            {
                                                int filePosition = linkDataUrl.IndexOf('?');
                                                if (filePosition < 0)
                                                {
                                                    correlationKey = String.Format(cspattern, linkDataUrl);
                                                }
                                                else
                                                {
                                                    correlationKey = String.Format(cspattern, linkDataUrl.Substring(0, filePosition));
                                                }
                                            }
                                            break;
                                    }
                                }

                                // Explicit and automatic keys are both trimmed. A key that stays
                                // null or empty is stored as is and never matches in the default
                                // search below, because that search runs only with a non-empty
                                // previous key.
                                if(!string.IsNullOrEmpty(correlationKey))
                                {
                                    correlationKey = correlationKey.Trim();
                                }

                                pl.CorrelationKey = correlationKey;

                                previewLinks.Add(pl);
                            }
                        }
                    }

                    // The truncation is only traced here; the same comparison is also passed to
                    // ExtendedPreviewData together with the full count.
                    if (eventParameterCount > _maxDocuments)
                    {
                        System.Diagnostics.Trace.TraceInformation(string.Format("Maximum number of documents for preview exceeded. Showing first {0} documents of {1}.", _maxDocuments, eventParameterCount));
                    }

                    // create PreviewData for browser form
                    if (previewLinks.Count > 0)
                    {
                        // Index of the link shown first, 0 unless a default is found. The previous
                        // correlation key wins over a link marked default: with three links, a
                        // stored key equal to the second link's key gives 1 even if the third link
                        // is marked default. A single link skips the search.
                        var cur = 0;
                        if (previewLinks.Count > 1)
                        {
                            // try to find document with previously used correlationkey
                            PreviewLink defaultLink = null;
                            if (_overrideDefaultByCorrelationKey)
                            {
                                string prevCorrelationKey = null;
                                if (_correlationKeyCache.ContainsKey(browser))
                                {
                                    prevCorrelationKey = _correlationKeyCache[browser];
                                }

                                if (!string.IsNullOrEmpty(prevCorrelationKey))
                                {
                                    // The key comparison ignores case under the current culture,
                                    // and the first matching link wins.
                                    defaultLink = previewLinks.FirstOrDefault(f => string.Equals(f.CorrelationKey, prevCorrelationKey, StringComparison.CurrentCultureIgnoreCase));
                                }
                            }

                            // if no default correlationkey is provided or document with default correlationkey not found, try to find provided document with data "default" equals "true"
                            if (defaultLink == null)
                            {
                                // A link serves as the fallback default when its own data has
                                // default set to true in any letter case.
                                defaultLink = previewLinks.FirstOrDefault(f => f.LinkData.ContainsKey("default") && string.Equals((string)f.LinkData["default"], "true", StringComparison.CurrentCultureIgnoreCase));
                            }

                            if (defaultLink != null)
                            {
                                cur = previewLinks.IndexOf(defaultLink);
                            }
                        }

                        // When every entry was skipped, previewData stays null and SetPreview
                        // stores null for the form, which hides the preview.
                        previewData = new ExtendedPreviewData(PreviewDataType.Documents, eventData.EventId, cur, previewLinks.ToArray(), eventData, eventParameterCount > _maxDocuments, eventParameterCount, isMultiselect);
                    }
                }
                else if (!string.IsNullOrEmpty(eventData["filepath"]))
                {
                    // create PreviewData for browser form
                    previewData = new ExtendedPreviewData(PreviewDataType.Documents, eventData.EventId, 0, new PreviewLink[] { new PreviewLink("FL", eventData["filepath"], eventData["filepath"], null, null, null) }, null, false, 1, false);
                }

                if (previewData != null)
                {
                    // ParentWindow uses the same prefixed hex handle as the browser lookup and is
                    // set only when the event carried a handle.
                    string pEventDataHandle = eventData["handle"];
                    if (pEventDataHandle != null)
                        previewData.ParentWindow = new System.IntPtr(int.Parse(pEventDataHandle.Substring(2), NumberStyles.HexNumber));
                }

                ((IPreviewEventProcessor) this).SetPreview(browser, previewData);
            }
            catch (Exception exception)
            {
                // Failures are logged and all preview tool windows are reset. The exception is not
                // rethrown, so ProcessEvent still returns false.
                PlugIn.DiagnosticsManager.LogError(exception);
                _Reset();
            }
        }

        /// <summary>
        /// Creates a native host control inside a foreign window and registers it for a later
        /// documentform.loadpreview event. The window is given by the hwnd parameter in the same
        /// prefixed hex form as the preview handle.
        /// </summary>
        private void _HandleEventCreatePreviewHost(ExternalEventData eventData)
        {
            IntPtr parentHwnd = new IntPtr(int.Parse(((string)eventData["hwnd"]).Substring(2), NumberStyles.HexNumber));
            PreviewHostControl hostControl = new PreviewHostControl();
            // Reading Handle forces the control's window to be created, so that it can be
            // reparented with SetParent.
            IntPtr hostHandle = hostControl.Handle;

            User32.UnsafeNativeMethods.SetParent(hostHandle, parentHwnd);

            Ole32.UnsafeNativeMethods.RECT r;
            // GetWindowRect gives the parent's rectangle in screen coordinates, and that rectangle
            // is passed through ToClient with the parent handle to get the control's bounds.
            User32.UnsafeNativeMethods.GetWindowRect(parentHwnd, out r);
            hostControl.Bounds = r.ToClient(parentHwnd);

            // When the control's window is destroyed, the registry entry is removed and disposal
            // is posted with BeginInvoke, so it runs after the destroy notification returns.
            hostControl.HandleDestroyed += (sender, e) =>
            {
                // remove from registered preview host control
                PreviewHostControl senderControl = sender as PreviewHostControl;
                if (senderControl != null)
                {
                    foreach (var pair in _prevHostControls)
                    {
                        if (pair.Value == senderControl)
                        {
                            _prevHostControls.Remove(pair.Key);
                            // The loop breaks right after Remove, since continuing to enumerate a
                            // Dictionary that has changed would throw.
                            break;
                        }
                    }

                    // dispose it
                    senderControl.BeginInvoke(new MethodInvoker(() => senderControl.Dispose()));
                }
            };

            // Dictionary.Add throws if the same parent handle is already registered, so a second
            // create for a registered parent fails.
            _prevHostControls.Add(parentHwnd, hostControl);
        }

        /// <summary>
        /// Attaches the url to the host created earlier for the same parent handle; an unknown
        /// handle is ignored.
        /// </summary>
        private void _HandleEventLoadPreview(ExternalEventData eventData)
        {
            IntPtr parentHwnd = new IntPtr(int.Parse(((string)eventData["hwnd"]).Substring(2), NumberStyles.HexNumber));
            PreviewHostControl hostControl;
            _prevHostControls.TryGetValue(parentHwnd, out hostControl);

            if (hostControl != null)
            {
                hostControl.AttachPreview(eventData["url"]);
            }
        }

        /// <summary>
        /// Processing a document does no preview work here.
        /// </summary>
        bool IBrowserDocumentProcessor.ProcessDocument(IMdiChildForm browser)
        {
            return true;
        }

        /// <summary>
        /// Closing a document runs the same cleanup as the form's Closed event.
        /// </summary>
        bool IBrowserDocumentProcessor.CloseDocument(IMdiChildForm browser)
        {
            _BrowserClosed(browser, new EventArgs());
            return true;
        }

        /// <summary>
        /// On activation the tool windows are cleared and then shown the newly active form's data,
        /// or hidden if it has none.
        /// </summary>
        bool IBrowserDocumentProcessor.ActivateDocument(IMdiChildForm browser)
        {
            _Reset();
            _ShowPreview(_ActivePreviewData);
            return true;
        }

        bool ISettingsSupported.PersistSettingsSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Each setting falls back to its default when its key is missing or its text does not
        /// parse, and that fallback also overwrites the value TryParse writes on failure. A null
        /// dictionary is treated as empty. After loading, every preview tool window is hidden.
        /// </summary>
        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
            settings = settings ?? new Dictionary<string, string>();

            if (!settings.ContainsKey("MaximumPreviewFileSizeActive") ||
                !bool.TryParse(settings["MaximumPreviewFileSizeActive"], out _maximumPreviewFileSizeActive))
            {
                _maximumPreviewFileSizeActive = true;
            }

            if (!settings.ContainsKey("MaximumPreviewFileSize") ||
                !int.TryParse(settings["MaximumPreviewFileSize"], out _maximumPreviewFileSize))
            {
                // The default limit is 524288 when the setting is missing or is not an integer.
                _maximumPreviewFileSize = 524288;
            }

            if (settings.ContainsKey("FileTypesPreview") && settings["FileTypesPreview"] != null)
            {
                // Type lists accept comma, semicolon, colon, slash or space as separators and drop
                // empty pieces, so pdf; doc,,txt gives pdf, doc and txt. Save joins with a
                // semicolon and a space, which this split reads back.
                _fileTypesPreview = settings["FileTypesPreview"].Split(new char[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                _fileTypesPreview = new string[] { "bmp", "jpg", "jpeg", "gif", "tif", "tiff", "png" };
            }

            if (settings.ContainsKey("FileTypesPreviewHandler") && settings["FileTypesPreviewHandler"] != null)
            {
                _fileTypesPreviewHandler = settings["FileTypesPreviewHandler"].Split(new char[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                _fileTypesPreviewHandler = new string[] { "doc", "docx", "xls", "xlsx", "ppt", "pptx", "pdf", "msg", "rtf", "txt" };
            }
            
            if (settings.ContainsKey("FileTypesOpenInternal") && settings["FileTypesOpenInternal"] != null)
            {
                _fileTypesOpenInternal = settings["FileTypesOpenInternal"].Split(new char[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                _fileTypesOpenInternal = new string[] { "bmp", "jpg", "jpeg", "gif", "png" };
            }

            if (!settings.ContainsKey("DisableImagePreview") || !bool.TryParse(settings["DisableImagePreview"], out _disableImagePreview))
            {
                _disableImagePreview = false;
            }

            if (!settings.ContainsKey("DisableImagePreviewOnTerminalServiceClient") || !bool.TryParse(settings["DisableImagePreviewOnTerminalServiceClient"], out _disableImagePreviewOnTerminalServiceClient))
            {
                _disableImagePreviewOnTerminalServiceClient = true;
            }

            if (!settings.ContainsKey("EnableVistaPreviewHandlers") || !bool.TryParse(settings["EnableVistaPreviewHandlers"], out _enableVistaPreviewHandlers))
            {
                // Without a stored value, this setting follows the OS version and is on when that
                // version is 6.0 or later.
                _enableVistaPreviewHandlers = Environment.OSVersion.Version >= new Version(6, 0, 0, 0);
            }

            // The persisted key is BrowseLocalFolders while the field is _browseLinkedFolders.
            // Save writes the same key, so both places must change together.
            if (!settings.ContainsKey("BrowseLocalFolders") || !bool.TryParse(settings["BrowseLocalFolders"], out _browseLinkedFolders))
            {
                _browseLinkedFolders = true;
            }

            if (!settings.ContainsKey("OverrideDefaultByCorrelationKey") || !bool.TryParse(settings["OverrideDefaultByCorrelationKey"], out _overrideDefaultByCorrelationKey))
            {
                _overrideDefaultByCorrelationKey = true;
            }

            if (!settings.ContainsKey("PreviewModeIsFileList") || !bool.TryParse(settings["PreviewModeIsFileList"], out _previewModeIsFileList))
            {
                _previewModeIsFileList = false;
            }

            if (!settings.ContainsKey("PreviewFloatingEnabled") || !bool.TryParse(settings["PreviewFloatingEnabled"], out _previewFloatingEnabled))
            {
                _previewFloatingEnabled = true;
            }

            _InvisiblePreview();
        }

        /// <summary>
        /// Writes every settings field as text under the same keys Load reads; the type lists are
        /// joined with a semicolon and a space.
        /// </summary>
        Dictionary<string, string> ISettingsSupported.Save()
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();

            ret.Add("MaximumPreviewFileSizeActive", _maximumPreviewFileSizeActive.ToString());
            ret.Add("MaximumPreviewFileSize", _maximumPreviewFileSize.ToString());
            ret.Add("FileTypesPreview", string.Join("; ", _fileTypesPreview));
            ret.Add("FileTypesPreviewHandler", string.Join("; ", _fileTypesPreviewHandler));
            ret.Add("FileTypesOpenInternal", string.Join("; ", _fileTypesOpenInternal));
            ret.Add("DisableImagePreview", _disableImagePreview.ToString());
            ret.Add("DisableImagePreviewOnTerminalServiceClient", _disableImagePreviewOnTerminalServiceClient.ToString());
            ret.Add("EnableVistaPreviewHandlers", _enableVistaPreviewHandlers.ToString());
            ret.Add("BrowseLocalFolders", _browseLinkedFolders.ToString());
            ret.Add("OverrideDefaultByCorrelationKey", _overrideDefaultByCorrelationKey.ToString());
            ret.Add("PreviewModeIsFileList", _previewModeIsFileList.ToString());
            ret.Add("PreviewFloatingEnabled", _previewFloatingEnabled.ToString());
            return ret;
        }


        private PreviewSettingsControl _previewSettingsControl;
        bool ISettingsSupported.UIControlSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Creates the control again if it was never made or has been disposed. It then pushes the
        /// stored values into it, so each fetch shows the current settings rather than unapplied
        /// edits.
        /// </summary>
        Control ISettingsSupported.UIControl
        {
            get
            {
                if (_previewSettingsControl == null || _previewSettingsControl.IsDisposed)
                {
                    _previewSettingsControl = new PreviewSettingsControl();
                }

                _DiscardUIChanges();

                return _previewSettingsControl;
            }
        }

        string ISettingsSupported.UIControlCaption
        {
            get { return Resources.Preview_Window; }
        }

        int ISettingsSupported.UIControlMergeOrder
        {
            get { return 20; }
        }

        System.Drawing.Image ISettingsSupported.UIControlIcon
        {
            get { return Resources.ActualSize; }
        }

        /// <summary>
        /// Copies the edited values from the control into the fields, then resets and re-shows the
        /// tool windows so the new settings take effect. Without a control, only the refresh runs.
        /// </summary>
        void ISettingsSupported.ApplyUIChanges()
        {
            if (_previewSettingsControl != null)
            {
                _maximumPreviewFileSizeActive = _previewSettingsControl.MaximumPreviewFileSizeActive;
                _maximumPreviewFileSize = _previewSettingsControl.MaximumPreviewFileSize;
                _fileTypesPreview = _previewSettingsControl.FileTypesPreview;
                _fileTypesPreviewHandler = _previewSettingsControl.FileTypesPreviewHandler;
                _fileTypesOpenInternal = _previewSettingsControl.FileTypesOpenInternal;
                _enableVistaPreviewHandlers = _previewSettingsControl.EnableVistaPreviewHandlers;
                _disableImagePreview = _previewSettingsControl.NoPreview;
                _disableImagePreviewOnTerminalServiceClient = _previewSettingsControl.NoPreviewOnTerminalServiceClient;
                _browseLinkedFolders = _previewSettingsControl.BrowserLinkedFolders;
                _overrideDefaultByCorrelationKey = _previewSettingsControl.OverrideDefaultByCorrelationKey;
                _previewFloatingEnabled = _previewSettingsControl.PreviewFloatingEnabled;
            }
            
            _Reset();
            _ShowPreview(_ActivePreviewData);
        }

        void ISettingsSupported.DiscardUIChanges()
        {
            _DiscardUIChanges();
        }

        /// <summary>
        /// Pushes the stored fields back into the control, which undoes unapplied edits. A control
        /// that turns out to be disposed is dropped, so the next UIControl fetch creates a new one.
        /// </summary>
        private void _DiscardUIChanges()
        {
            if (_previewSettingsControl != null)
            {
                _previewSettingsControl.MaximumPreviewFileSizeActive = _maximumPreviewFileSizeActive;
                _previewSettingsControl.MaximumPreviewFileSize = _maximumPreviewFileSize;
                _previewSettingsControl.FileTypesPreview = _fileTypesPreview;
                _previewSettingsControl.FileTypesPreviewHandler = _fileTypesPreviewHandler;
                _previewSettingsControl.FileTypesOpenInternal = _fileTypesOpenInternal;
                _previewSettingsControl.NoPreview = _disableImagePreview;
                _previewSettingsControl.NoPreviewOnTerminalServiceClient = _disableImagePreviewOnTerminalServiceClient;
                _previewSettingsControl.EnableVistaPreviewHandlers = _enableVistaPreviewHandlers;
                _previewSettingsControl.BrowserLinkedFolders = _browseLinkedFolders;
                _previewSettingsControl.OverrideDefaultByCorrelationKey = _overrideDefaultByCorrelationKey;
                _previewSettingsControl.PreviewFloatingEnabled = _previewFloatingEnabled;

                if (_previewSettingsControl.IsDisposed)
                {
                    _previewSettingsControl = null;
                }
            }
        }

        bool IParamSupported.ContainsParam(string param)
        {
            if (string.Equals(param, "PreviewEventNeeded", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports 1 when the document list or the preview tool window is visible and 0 when
        /// neither is. Any other parameter name returns the given default.
        /// </summary>
        string IParamSupported.GetParam(string param, string defaultValue)
        {
            if (string.Equals(param, "PreviewEventNeeded", StringComparison.CurrentCultureIgnoreCase))
            {
                bool needed = false;
                needed |= PlugIn.ToolWindowManager.GetToolWindowVisible("DocumentListToolWindow");
                needed |= PlugIn.ToolWindowManager.GetToolWindowVisible("PreviewToolWindow");

                if (!needed)
                {
                    return "0";
                }

                return "1";
            }

            return defaultValue;
        }

        /// <summary>
        /// Hides the preview when there is no data, or when floating previews are disabled and the
        /// owning form floats. Otherwise it hands the data to every preview tool window plugin.
        /// ParentBrowser must already be set, which SetPreview does for each non-null preview.
        /// </summary>
        private void _ShowPreview(PreviewData previewData)
        {
            if (previewData == null || (!_previewFloatingEnabled && previewData.ParentBrowser.Floating))
            {
                _InvisiblePreview();
            }
            else
            {
                foreach (IPreviewToolWindow previewToolWindow in PlugIn.GetPlugIns<IPreviewToolWindow>())
                {
                    previewToolWindow.ShowPreview(previewData);
                }
            }
        }

        private void _InvisiblePreview()
        {
            foreach (IPreviewToolWindow previewToolWindow in PlugIn.GetPlugIns<IPreviewToolWindow>())
            {
                previewToolWindow.InvisiblePreview();
            }
        }

        private void _Reset()
        {
            foreach (IPreviewToolWindow previewToolWindow in PlugIn.GetPlugIns<IPreviewToolWindow>())
            {
                previewToolWindow.Reset();
            }
        }

        /// <summary>
        /// Only cached forms trigger a refresh, because the floating state decides whether
        /// _ShowPreview hides the preview.
        /// </summary>
        private void _BrowserFloatingChanged(IMdiChildForm browser, bool floating)
        {
            if (browser != null && _previewDataCache.ContainsKey(browser))
            {
                _Reset();
                _ShowPreview(_ActivePreviewData);
            }
        }

        /// <summary>
        /// Ignores forms that are not cached. For a cached form it drops both cache entries and
        /// unsubscribes the handlers SetPreview added. The preview is hidden only when the closed
        /// form is still the active one; otherwise the visible preview stays.
        /// </summary>
        private void _BrowserClosed(object sender, EventArgs e)
        {
            IMdiChildForm browser = sender as IMdiChildForm;

            if (browser != null && _previewDataCache.ContainsKey(browser))
            {
                _previewDataCache.Remove(browser);
                if (_correlationKeyCache.ContainsKey(browser))
                {
                    _correlationKeyCache.Remove(browser);
                }

                browser.FloatingChanged -= _BrowserFloatingChanged;
                browser.Closed -= _BrowserClosed;

                if (PlugIn.MdiManager.ActiveMdiChildForm == browser)
                {
                    _ShowPreview(null);
                }
            }
        }

        #region INavigationContainerCallback
        /// <summary>
        /// The navigation callbacks other than BeforeNavigate are required by
        /// INavigationContainerCallback and do nothing here.
        /// </summary>
        public void AddressChanged(INavigationContainer container, string newAddress)
        {
        }

        /// <summary>
        /// Navigation invalidates the form's preview, so its data and stored correlation key are
        /// removed. The tool windows are then reset and shown whatever the active form now resolves
        /// to, which hides them if nothing in its chain is cached.
        /// </summary>
        public void BeforeNavigate(INavigationContainer container, string address)
        {
            IMdiChildForm browser = container as IMdiChildForm;

            if (browser != null && _previewDataCache.ContainsKey(browser))
            {
                _previewDataCache.Remove(browser);
                if (_correlationKeyCache.ContainsKey(browser))
                {
                    _correlationKeyCache.Remove(browser);
                }

                _Reset();
                _ShowPreview(_ActivePreviewData);
            }
        }

        public void CommandStateChanged(INavigationContainer container)
        {
        }

        public void DocumentCompleted(INavigationContainer container)
        {
        }

        public void NavigateCompleted(INavigationContainer container, string address)
        {
        }

        public void NavigateError(INavigationContainer container, string address)
        {
        }

        public void TitleChanged(INavigationContainer container, string newTitle)
        {
        }
        #endregion
    }
}
