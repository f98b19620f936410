/*
 * Supplies preview thumbnails and list icons for documents held in the ProFx DMS to the plug-in
 * host. A preview request is handed to a background delegate that, under one lock, logs on lazily
 * through a Connector and resolves the linked document. It then serves a cached bitmap or
 * temporary file, or downloads a preview file, a thumbnail or the document itself, and reports the
 * result through the caller's file or image callback. Two caches share that lock: entries keyed by
 * document Guid with their change timestamp, evicted least recently used first, and an ordered
 * list of keys known to have no preview. Settings are loaded and saved as strings and edited
 * through a settings control, connection parameters come from configuration in Register, and
 * Shutdown closes the session.
 */
using draderex.DMS.ProFx;
using draderex.DMS.ProFxDmsPreview.Properties;
using draderex.Menu.Core;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace draderex.DMS.ProFxDmsPreview
{
    #region class ProFxThumbnailProvider (public, sealed)
    public sealed class ProFxThumbnailProvider :
        IPreviewThumbnailProvider, IPlugIn, IPreviewIconProvider, ISettingsSupported, IPlugInManagerRegister, IPlugInShutdown, IDisposable
    {
        #region fields
		#region DllImport
        /// <summary>
        /// Windows Installer call that writes the product code of the related product at the given
        /// index for an upgrade code into the buffer; it returns 0 on success.
        /// </summary>
        [DllImport("msi.dll", EntryPoint = "MsiEnumRelatedProducts")]
        private static extern uint MsiEnumRelatedProducts(string lpUpgradeCode, uint dwReserved, uint lProductIndex, StringBuilder lpProductBuf);
		#endregion
		
        /// <summary>
        /// Guards the connector, the logon flag and both caches; _ProvideThumbnail holds it for the
        /// whole request, so requests are handled one at a time, and ClearCache takes it too.
        /// </summary>
        private readonly Object _lock = new Object();
        
        /// <summary>
        /// When set, a document with neither preview file nor thumbnail is downloaded whole and
        /// shown instead.
        /// </summary>
        private bool _retrieveDocumentIfNoThumbnail;
        private bool _active;
        /// <summary>
        /// Set only after a successful InitSession; while false, the next request creates a new
        /// connector and logs on, and any error is reported with the logon failure text.
        /// </summary>
        private bool _loggedOn;
        
        private Connector _connector;
        
        private String _proFxServiceAddress;
        
        private String _proFxUsername = "";
        private String _proFxPassword = "";

        private String _proFxDocTypeFieldName = "";
        private String _proFxApprovalStateDefinition = "";
        
        private const String _ProFxAppId = "APP_ID_PLACEHOLDER";

        /// <summary>
        /// Limits read from settings; _ProvideThumbnail evicts once a cache's count exceeds its
        /// limit.
        /// </summary>
        private int _maxCachedThumbnails = 1000;
        private int _maxCachedNoThumbnails = 10000;

        /// <summary>
        /// Results by document Guid, each holding the temp file or bitmap plus the change timestamp
        /// it was fetched at.
        /// </summary>
        private Dictionary<Guid, CachedFileItem> _thumbnails;
        private List<String> _noThumbnails;
        
        /// <summary>
        /// When true, a cached entry is reused only if its timestamp equals the document's current
        /// ChangedOn ticks; when false, any entry for the Guid is reused.
        /// </summary>
        private bool _refreshDocumentIfMetadataChanged = true;
        
        private ProFxThumbnailProviderSettingsControl _ProFxThumbnailProviderSettingsControl;
        
        private bool _disposed;
        #endregion
        
        #region constructors
        public ProFxThumbnailProvider()
        {
            _thumbnails = new Dictionary<Guid, CachedFileItem>();
            _noThumbnails = new List<String>();
        }
        #endregion
        

        
        #region functions
        /// <summary>
        /// Deletes every cached temp file, ignoring delete failures, and empties both caches while
        /// holding the same lock as the request path.
        /// </summary>
        public void ClearCache()
        {
            lock (_lock) 
			{
                foreach (CachedFileItem fileItem in _thumbnails.Values)
				{
                    try 
					{
                        TempFileManager.Delete(fileItem.File);
                    } 
					catch
					{

                    }
                }
                _thumbnails.Clear();
                _noThumbnails.Clear();
            }
        }

        /// <summary>
        /// Returns the product code related to UpgradeCode at Index, or an empty string when the
        /// call returns non-zero, for example when Index is past the last related product.
        /// </summary>
        public static string EnumRelatedProducts(string UpgradeCode, uint Index)
        {
            // A capacity of 39 fits a braced 38-character GUID plus the terminating null.
            StringBuilder productBuffer = new StringBuilder("", 39);
            if (MsiEnumRelatedProducts(UpgradeCode, 0, Index, productBuffer) != 0)
                return string.Empty;
            return productBuffer.ToString();
        }

        /// <summary>
        /// Joins name onto basePath and throws if the resulting full path is not inside basePath;
        /// an empty basePath stands for the current directory.
        /// </summary>
        private static string CombineInFolder(string basePath, string name)
        {
            string combined = Path.Combine(basePath, name);
            // The trailing separator keeps out a sibling folder with the same prefix: with base
            // C:\Temp, the name ..\Temp2\x resolves to C:\Temp2\x, which does not start with
            // C:\Temp\ and is rejected.
            string fullBase = Path.GetFullPath(String.IsNullOrEmpty(basePath) ? "." : basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison ignores case; a rooted name replaces basePath in Path.Combine and is
            // caught by this check as well.
            if (!Path.GetFullPath(combined).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The file name leads outside of the target folder.");
            return combined;
        }
		#endregion
		

		#region IPreviewThumbnailProvider
		
        /// <summary>
        /// Supported only when the first product related to the fixed upgrade code equals the fixed
        /// product code, the provider is active, and the name is ProFx in any letter case; the
        /// installer query runs on every call.
        /// </summary>
        public bool DmsIsSupported(String dmsName)
        {
            return (EnumRelatedProducts("{B9D0A637-E654-40ED-B665-8BFF38AF1C67}", 0) ==
                    "{E1344C5A-6C3D-49F6-A0D1-DEE319D882B9}") && (_active && String.Equals(dmsName, "ProFx", StringComparison.InvariantCultureIgnoreCase));
        }
		
        /// <summary>
        /// Returns at once; the actual retrieval runs in _ProvideThumbnail on a thread-pool thread
        /// through an asynchronous delegate call.
        /// </summary>
        public void ProvideThumbnail(PreviewData previewData, int currentLink, Size displaySize, ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback)
        {
			// The null check comes before the Links access, so a null previewData never reaches
			// the index.
			if(!_active || previewData == null || String.IsNullOrEmpty(previewData.Links[currentLink].ForeignId))
			{
				if (imageCallback != null)
				{
					// Reports retrieval as finished with no image, which is the same signal used
					// when nothing could be found.
					imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, null, null, true, null, null, null);
				}
				return;
			}
			
            new ProvideThumbnailDelegate(_ProvideThumbnail).BeginInvoke(previewData, currentLink, displaySize, fromFileCallback, imageCallback, null, null);
        }
		
		/// <summary>
		/// Maps the link state to the frozen, current or approved icon; any other state gives no
		/// icon. The reported time is set to 0.
		/// </summary>
		ListViewItemDataContainer IPreviewIconProvider.ProvideIcon(PreviewLink previewLink, int timeout, out int time)
        {
            if (previewLink == null)
            {
                throw new ArgumentNullException("previewLink");
            }
			
			time = 0;
			Icon icon = null;
            switch (previewLink.LinkState)
            {
                case PreviewLinkState.Archivdokument:
                    icon = Resources.ProFxFrozen;
                    break;
                case PreviewLinkState.Referenzdokument:
                    icon = Resources.ProFxCurrent;
                    break;
                case PreviewLinkState.Freigabedokument:
                    icon = Resources.ProFxApproved;
                    break;
            }
            return new ListViewItemDataContainer(previewLink.Caption, previewLink.Link, icon);
		}
		
		/// <summary>
		/// Runs on a background thread under _lock. It logs on if needed and resolves the document
		/// for the link state. It then answers from the Guid cache or the no-preview list, or
		/// downloads, and finally hands a file or bitmap to the matching callback. Any exception is
		/// caught once at the end and turned into an error message for imageCallback.
		/// </summary>
		private void _ProvideThumbnail(PreviewData previewData, int currentLink, Size displaySize, ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback)
        {
            lock (_lock)
            {
				try
				{
					if(!_loggedOn)
					{
                        System.Diagnostics.Trace.TraceInformation("draderex: Before init ProFx.");
                        if (string.IsNullOrEmpty(_proFxServiceAddress))
                        {
                            throw new InvalidOperationException(Resources.The_endpoint_address_for_PRO_FILE_App_Server_is_not_configured_correctly__Please_review_your_configuration_or_contact_your_system_administrator_);
                        }
						// Credentials and field names were read in Register; _loggedOn is set only
						// after InitSession succeeds, so a failed logon is retried on the next
						// request.
						_connector = new Connector(_proFxServiceAddress, _proFxUsername, _proFxPassword, _proFxDocTypeFieldName, _proFxApprovalStateDefinition, false);
                        _connector.InitSession();
						_loggedOn = true;
                        System.Diagnostics.Trace.TraceInformation("draderex: After init ProFx.");
					}
					
                    // The document Guid carried by this id is the key for every cache and temp
                    // file below.
                    ProFx.ForeignId foreignId = (ProFx.ForeignId)previewData.Links[currentLink].ForeignId;
					String file = null;
					Bitmap image = null;
					
					Procad.ProfileNT.DomainModel.IDocument doc = null;
					{
                        System.Diagnostics.Trace.TraceInformation(String.Format("draderex: Before GetDocument({0}).", foreignId));
                        // Router per link state: approved gives A, reference gives C, archive
                        // gives an empty string, and any other state falls back to A.
                        string router = previewData.Links[currentLink].LinkState == PreviewLinkState.Freigabedokument ? "A" : (previewData.Links[currentLink].LinkState == PreviewLinkState.Referenzdokument ? "C" : (previewData.Links[currentLink].LinkState == PreviewLinkState.Archivdokument ? "" : "A"));
                        doc = _connector.GetDocument(foreignId, router);
						// If the DMS answers with a document whose Guid differs from the requested
						// one, the id is replaced by that Guid in braced form, so caching and file
						// names follow the document actually returned.
						if(foreignId.ProfileGuid != doc.Guid)
						{
							System.Diagnostics.Trace.TraceInformation(String.Format("draderex: linkstate '{2}': original ForeignId {0} -> found Pro.File Guid {1}", foreignId, doc.Guid, router));
							foreignId = (ProFx.ForeignId)doc.Guid.ToString("B");
						}
                        System.Diagnostics.Trace.TraceInformation("draderex: After GetDocument.");
                    }
					
                    if (doc == null)
                    {
                        file = null;
                        image = null;
                    }
                    else
                    {
                        // Stays 0 if ChangedOn cannot be read, and the cache key and timestamp
                        // comparison then use 0.
                        long timestamp = 0L;
                        try
                        {
                            System.Diagnostics.Trace.TraceInformation(String.Format("draderex: Before GetDocumentChangedOn({0}).", foreignId));
                            
                            timestamp = doc.ChangedOn.Ticks;
                            
                            System.Diagnostics.Trace.TraceInformation("draderex: After GetDocumentChangedOn.");
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Trace.TraceInformation(e.ToString());
                        }
                        
                        // For Guid g changed at ticks t the key is g@-@t, so after the document
                        // changes it gets a new key and is looked up again instead of staying
                        // marked as having no preview.
                        String key = foreignId.ProfileGuid.ToString("d") + "@-@" + timestamp;

                        // A hit needs the Guid present and, when refreshing on metadata change, an
                        // equal timestamp; Touch then refreshes LastUsed for eviction.
                        if (_thumbnails.ContainsKey(foreignId.ProfileGuid) &&
                            (!_refreshDocumentIfMetadataChanged || _thumbnails[foreignId.ProfileGuid].Timestamp == timestamp))
                        {
                            CachedFileItem previewCachedFileItem = _thumbnails[foreignId.ProfileGuid];
                            previewCachedFileItem.Touch();
                            file = previewCachedFileItem.File;
                            image = previewCachedFileItem.Bitmap;
                        }
                        else if (_noThumbnails.Contains(key))
                        {
                            // Moving the key to the end keeps the list ordered by last sighting,
                            // so trimming from the front drops the stalest keys; file and image
                            // stay null.
                            _noThumbnails.Remove(key);
                            _noThumbnails.Add(key);
                        }
                        else
                        {
							// The DMS preview file is preferred, then the thumbnail as a bitmap. A
							// failed download is only traced, leaving image null or a path whose
							// file may not exist.
							if(doc.HasPreviewFile)
							{
                                System.Diagnostics.Trace.TraceInformation(String.Format("draderex: Before DownloadPreview({0}, {1}).", foreignId.ProfileGuid, EnvironmentInfo.TemporaryFilesPath));

                                try
                                {
                                    // The preview is saved as Guid plus the preview file's
                                    // extension directly in the temp folder.
                                    file = Path.Combine(EnvironmentInfo.TemporaryFilesPath, foreignId.ProfileGuid + Path.GetExtension(doc.PreviewFileName ?? String.Empty));
                                    doc.DownloadPreviewFile(file);
                                }
                                catch (Exception e)
                                {
                                    System.Diagnostics.Trace.TraceInformation(e.ToString());
                                }

                                System.Diagnostics.Trace.TraceInformation("draderex: After DownloadPreview.");
                            }
							else if(doc.HasThumbnail)
							{
                                System.Diagnostics.Trace.TraceInformation(String.Format("draderex: Before DownloadThumbnail({0}, {1}).", foreignId.ProfileGuid, EnvironmentInfo.TemporaryFilesPath));

                                try
                                {
                                    image = new Bitmap(doc.DownloadThumbnail());
                                }
                                catch (Exception e)
                                {
                                    System.Diagnostics.Trace.TraceInformation(e.ToString());
                                }

                                System.Diagnostics.Trace.TraceInformation("draderex: After DownloadThumbnail.");
                            }
							
							// The whole document is fetched only when nothing was obtained and the
							// setting allows it; the extension comes from FileExt, otherwise from
							// the original file name.
							if (image == null && file == null && _retrieveDocumentIfNoThumbnail)
							{
                                System.Diagnostics.Trace.TraceInformation(String.Format("draderex: Before DownloadAttachment({0}, {1}).", foreignId.ProfileGuid, EnvironmentInfo.TemporaryFilesPath));

                                try
                                {
                                    // If the built name would leave the temp folder,
                                    // CombineInFolder throws before file is assigned, so file
                                    // stays null.
                                    file = CombineInFolder(EnvironmentInfo.TemporaryFilesPath, foreignId.ProfileGuid + (doc.FileExt != null ? "." + doc.FileExt : Path.GetExtension(doc.OrgFileName ?? String.Empty)));
                                    doc.DownloadAttachment(file);
                                }
                                catch (Exception e)
                                {
                                    System.Diagnostics.Trace.TraceInformation(e.ToString());
                                }

                                System.Diagnostics.Trace.TraceInformation("draderex: After DownloadAttachment.");
                            }
                            
                            {
                                try
                                {
                                    // Each document gets its own folder named by its braced Guid,
                                    // so the file can carry its original name without clashing
                                    // with other documents.
                                    string tempPath = EnvironmentInfo.TemporaryFilesPath + "draderexTemp\\DMS\\" + foreignId.ProfileGuid.ToString("B") + "\\";
                                    if (!Directory.Exists(tempPath))
                                        Directory.CreateDirectory(tempPath);
                                    // Any failure in this block, such as no file, a name outside
                                    // the folder or a failed move, is swallowed and file keeps its
                                    // earlier path.
                                    string newfile = CombineInFolder(tempPath, doc.OrgFileName);
                                    if (!String.Equals(file, newfile, StringComparison.InvariantCultureIgnoreCase))
                                        File.Move(file, newfile);
                                    file = newfile;
                                    TempFileManager.Register(file);
                                }
                                catch
                                {
                                }
                            }
                            
                            // Stored even when neither file nor image was obtained, so a later
                            // request with an unchanged timestamp is answered from this entry; any
                            // earlier entry for the Guid is replaced.
                            _thumbnails[foreignId.ProfileGuid] = new CachedFileItem(foreignId.ProfileGuid, file, image, timestamp);

                            TempFileManager.Register(file);
                            
                            // A miss is also recorded in the no-preview list. With a limit of
                            // 10000, a miss that finds 10001 keys first removes the oldest 5000
                            // and then adds its own key, leaving 5002.
                            if (image == null && (String.IsNullOrEmpty(file) || !File.Exists(file)))
                            {
                                if (_noThumbnails.Count > _maxCachedNoThumbnails)
                                {
                                    _noThumbnails.RemoveRange(0, Math.Max(_maxCachedNoThumbnails / 2, 1));
                                }
                                _noThumbnails.Add(key);
                            }
                            else if (_thumbnails.Count > _maxCachedThumbnails)
                            {
                                // The number of entries to evict: a tenth of the limit, at least 1. With 1000,
                                // reaching 1001 entries evicts the 100 least recently used.
                                int evictCount = Math.Max(_maxCachedThumbnails / 10, 1);
                                // Eviction only runs after a result was stored. Sorting by
                                // LastUsed ascending and keeping the first evictCount items
                                // selects the least recently used entries, which are removed along
                                // with their temp files.
                                List<CachedFileItem> list = new List<CachedFileItem>(_thumbnails.Values);
                                list.Sort(delegate(CachedFileItem a, CachedFileItem b)
                                {
                                    return DateTime.Compare(a.LastUsed, b.LastUsed);
                                });
                                list.RemoveRange(evictCount, list.Count - evictCount);
                                foreach (CachedFileItem item in list)
                                {
                                    try
                                    {
                                        _thumbnails.Remove(item.Key);
                                        TempFileManager.Delete(item.File);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }

					// A path counts only if its file still exists, so an entry whose temp file was
					// deleted falls through to the bitmap or to the finished-with-no-image result.
					if(!String.IsNullOrEmpty(file) && File.Exists(file))
					{
                        fromFileCallback.BeginInvoke(previewData, file, currentLink, null, null);
					}
					else if(image != null)
					{
                        // Unlike the empty result, the flag is false here because an image is
                        // delivered, together with the link caption.
                        imageCallback.BeginInvoke(previewData, currentLink, image, PictureBoxSizeMode.CenterImage, previewData.Links[currentLink].Caption, null, false, null, null, null);
					}
					else // otherwise
					{
                        imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, previewData.Links[currentLink].Caption, null, true, null, null, null); // thumbnail retrieval finished
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceInformation(e.ToString());
                    
                    if (imageCallback != null)
                    {
                        String exceptionText = Resources.An_error_occured_retrieving_thumbnail_from_DMS; 
                        // Before logon has succeeded, the logon failure text is used; otherwise
                        // the general retrieval error is used.
                        if (!_loggedOn)
                        {
                            exceptionText = Resources.Logon_to_DMS_failed_;
                        }
                        // The full exception text appears only when the session project is DEV,
                        // otherwise just the message; it is XML-escaped before being formatted
                        // into the resource text.
                        exceptionText = String.Format(exceptionText, XmlHelper.Escape(PlugInManager.Current.GetPlugIn<IAMSSessionProxy>().Project == "DEV" ? e.ToString() : e.Message));
                        imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, null, null, true, exceptionText, null, null);
                    }
                }
            }
		}
		#endregion
		
		#region ISettingsSupported
        /// <summary>
        /// Copies the control's values into the fields. A change to Active or to whole-document
        /// retrieval first clears both caches, because their entries were built under the old
        /// settings. The refresh flag only changes how timestamps are compared, so it needs no
        /// clearing.
        /// </summary>
        void ISettingsSupported.ApplyUIChanges()
        {
            if (_ProFxThumbnailProviderSettingsControl != null)
            {
                if (_active != _ProFxThumbnailProviderSettingsControl.Active ||
                        _retrieveDocumentIfNoThumbnail != _ProFxThumbnailProviderSettingsControl.RetrieveDocumentIfNoThumbnail)
                {
                    ClearCache();
                }

                _active = _ProFxThumbnailProviderSettingsControl.Active;
                _retrieveDocumentIfNoThumbnail = _ProFxThumbnailProviderSettingsControl.RetrieveDocumentIfNoThumbnail;
                _refreshDocumentIfMetadataChanged = _ProFxThumbnailProviderSettingsControl.RefreshDocumentIfMetadataChanged;
            }
        }

        void ISettingsSupported.DiscardUIChanges()
        {
            _DiscardUIChanges();
        }

        /// <summary>
        /// Resets the control to the current field values, then drops the reference if the control
        /// was disposed, so UIControl creates a new one.
        /// </summary>
        private void _DiscardUIChanges()
        {
            if (_ProFxThumbnailProviderSettingsControl != null)
            {
                _ProFxThumbnailProviderSettingsControl.Active = _active;
                _ProFxThumbnailProviderSettingsControl.RetrieveDocumentIfNoThumbnail = _retrieveDocumentIfNoThumbnail;
                _ProFxThumbnailProviderSettingsControl.RefreshDocumentIfMetadataChanged = _refreshDocumentIfMetadataChanged;

                if (_ProFxThumbnailProviderSettingsControl.IsDisposed)
                {
                    _ProFxThumbnailProviderSettingsControl = null;
                }
            }
        }
        
        /// <summary>
        /// Null settings count as empty. A missing key or an unparseable value gives the default;
        /// the explicit reset is needed because a failed TryParse leaves 0 or false in the field,
        /// so MaxCachedThumbnails abc would otherwise become 0.
        /// </summary>
        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
            settings = settings ?? new Dictionary<string, string>();
            if (!settings.ContainsKey("Active") || !Boolean.TryParse(settings["Active"], out _active))
            {
                _active = false;
            }
            if (!settings.ContainsKey("MaxCachedNoThumbnails") || !Int32.TryParse(settings["MaxCachedNoThumbnails"], out _maxCachedNoThumbnails))
            {
                _maxCachedNoThumbnails = 10000;
            }
            if (!settings.ContainsKey("MaxCachedThumbnails") || !Int32.TryParse(settings["MaxCachedThumbnails"], out _maxCachedThumbnails))
            {
                _maxCachedThumbnails = 1000;
            }
            if (!settings.ContainsKey("RetrieveDocumentIfNoThumbnail") || !Boolean.TryParse(settings["RetrieveDocumentIfNoThumbnail"], out _retrieveDocumentIfNoThumbnail))
            {
                _retrieveDocumentIfNoThumbnail = false;
            }
            if (!settings.ContainsKey("RefreshDocumentIfMetadataChanged") || !Boolean.TryParse(settings["RefreshDocumentIfMetadataChanged"], out _refreshDocumentIfMetadataChanged))
            {
                _refreshDocumentIfMetadataChanged = true;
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
        /// Booleans are written as True or False, which Boolean.TryParse in Load reads back.
        /// </summary>
        Dictionary<string, string> ISettingsSupported.Save()
        {
            return new Dictionary<string, string>()
                        {
                            { "Active", _active.ToString() },
                            { "MaxCachedNoThumbnails", _maxCachedNoThumbnails.ToString() },
                            { "MaxCachedThumbnails", _maxCachedThumbnails.ToString() },
                            { "RetrieveDocumentIfNoThumbnail", _retrieveDocumentIfNoThumbnail.ToString() },
                            { "RefreshDocumentIfMetadataChanged", _refreshDocumentIfMetadataChanged.ToString() }
                        };
        }

        /// <summary>
        /// Creates the control on first use or after it was disposed, then fills it from the
        /// current fields, which discards earlier unapplied edits.
        /// </summary>
        Control ISettingsSupported.UIControl
        {
            get 
            {
                if (_ProFxThumbnailProviderSettingsControl == null || _ProFxThumbnailProviderSettingsControl.IsDisposed)
                {
                    _ProFxThumbnailProviderSettingsControl = new ProFxThumbnailProviderSettingsControl();
                }
                _DiscardUIChanges();
                return _ProFxThumbnailProviderSettingsControl;
            }
        }

        String ISettingsSupported.UIControlCaption
        {
            get 
            {
                return Resources.ProFx_Preview;
            }
        }

        int ISettingsSupported.UIControlMergeOrder
        {
            get 
            {
                return 21;
            }
        }

        Image ISettingsSupported.UIControlIcon
        {
            get 
            {
                return (Resources.ProFxIcon.ToBitmap());
            }
        }

        /// <summary>
        /// Offered only when the same installer check as DmsIsSupported passes and the DMS_SYSTEM
        /// configuration value is ProFx in any letter case. Unlike DmsIsSupported it does not
        /// require Active, so the page can be used to switch the provider on.
        /// </summary>
        bool ISettingsSupported.UIControlSupported
        {
            get 
            {
                bool activeDMS = (EnumRelatedProducts("{B9D0A637-E654-40ED-B665-8BFF38AF1C67}", 0) ==
                                  "{E1344C5A-6C3D-49F6-A0D1-DEE319D882B9}");

                String dmsProduct = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_SYSTEM", null);
                return activeDMS && String.Equals(dmsProduct, "ProFx", StringComparison.InvariantCultureIgnoreCase);
            }
        }
		#endregion
		
		#region IPlugInManagerRegister
        /// <summary>
        /// Reads connection settings from the DOC configuration section. The service address stays
        /// null when unset, which makes the first request fail with the configuration message. The
        /// password is read through the encrypted-parameter call.
        /// </summary>
        public void Register(IPlugInManager plugInManager)
        {
			_proFxServiceAddress = DRADEREXSessionProxy.GetConfigParam("DOC", "PROFILE_SERVICE_ADDRESS", null);
            
            _proFxUsername = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_USERNAME", "");
            _proFxPassword = DRADEREXSessionProxy.GetConfigParamCrypted("DOC", "DMS_PASSWORD", "");

            _proFxDocTypeFieldName = DRADEREXSessionProxy.GetConfigParam("DOC", "PROFILE_DOCUMENT_TYPE_NEUTRAL_NAME", "");
            _proFxApprovalStateDefinition = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_APPROVED_STATE", "");
        }
		#endregion
		
		#region IPlugInShutdown
        /// <summary>
        /// Closes the session if logged on and ignores any error; the finally block resets the
        /// state, so a later request logs on again with a new connector.
        /// </summary>
        void IPlugInShutdown.Shutdown()
        {
            try
			{
				if(_loggedOn)
				{
                    _connector.CloseSession();
				}
            }
            catch
            {

            }
            finally
            {
                _loggedOn = false;
                _connector = null;
            }
        }
		#endregion

        /// <summary>
        /// IDisposable interface
        /// </summary>
        public void Dispose()
        {
            // The _disposed flag makes repeated calls do nothing; only the settings control is
            // released here, while the session is closed in Shutdown.
            if (!_disposed)
            {
                _disposed = true;
                
                //Code to dispose the managed resources of the class
                try
                {
                    if (_ProFxThumbnailProviderSettingsControl != null)
                    {
                        _ProFxThumbnailProviderSettingsControl.Dispose();
                    }
                }
                catch
                {
                }
                finally
                {
                    _ProFxThumbnailProviderSettingsControl = null;
                }
            }
        }

        /// <summary>
        /// Cache entry for one document: the result file or bitmap, the ChangedOn ticks it was
        /// fetched at, and the last use time that orders eviction.
        /// </summary>
        internal class CachedFileItem
        {
            private Guid _key;
            private String _file;
            private Bitmap _bitmap;
            private long _timestamp;
            private DateTime _lastUsed;

            internal CachedFileItem(Guid key, String file, Bitmap bitmap, long timestamp)
            {
                _key = key;
                _file = file;
                _bitmap = bitmap;
                _timestamp = timestamp;
                _lastUsed = DateTime.Now;
            }

            /// <summary>
            /// Marks the entry as used now, moving it behind the others in the eviction order.
            /// </summary>
            internal void Touch()
            {
                _lastUsed = DateTime.Now;
            }

            internal Guid Key
            {
                get { return _key; }
            }

            internal String File
            {
                get { return _file; }
            }

            internal Bitmap Bitmap
            {
                get { return _bitmap; }
            }

            internal long Timestamp
            {
                get { return _timestamp; }
            }

            internal DateTime LastUsed
            {
                get { return _lastUsed; }
            }
        } 

        /// <summary>
        /// Signature used to run _ProvideThumbnail through BeginInvoke on a thread-pool thread.
        /// </summary>
        private delegate void ProvideThumbnailDelegate(PreviewData previewData, int currentLink, Size displaySize, ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback);
    }
    #endregion
}
