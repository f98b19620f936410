/*
 * Supplies preview thumbnails and state icons for documents linked to a ProFile DMS, and a
 * settings page for them. ProvideThumbnail screens each request on the caller's thread and queues
 * the real work to _ProvideThumbnail. That method runs under one lock: it creates the client on
 * first use, logs in, reads metadata, then either serves from the cache or fetches a preview image
 * and, if enabled, the whole document into the temp folder. Results go back through the caller's
 * file or image callbacks. Two shared caches, _thumbnails and _noThumbnails, are trimmed by size,
 * and Register must supply the endpoints before the first fetch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;
using draderex.ProFileDmsClient;
using draderex.ProFileDmsPreview.Properties;
using ProFileThumbnailProviderSettingsControl = DalreRel.Tools.ProFile.Preview.ProFileThumbnailProviderSettingsControl;

namespace draderex.ProFileDmsPreview
{
  public class ProFileThumbnailProvider : IPreviewThumbnailProvider, IPlugIn, IPreviewIconProvider, ISettingsSupported, IPlugInManagerRegister, IPlugInShutdown
  {

    #region C L A S S E S 

    /// <summary>
    /// Cache entry for one DMS object: its temp file and decoded preview bitmap (either may be
    /// null), and the hash of the metadata it was fetched with.
    /// </summary>
    internal class CachedFileItem
    {
      private string _key;
      private string _file;
      private Bitmap _bitmap;
      /// <summary>
      /// Hash of the FileMetaData at fetch time, or 0 when the metadata could not be read; later
      /// requests compare it to detect changed documents.
      /// </summary>
      private int _metadataHash;
      private DateTime _firstUsed;
      private DateTime _lastUsed;
      internal CachedFileItem(string key, string file, Bitmap bitmap, int metadataHash)
      {
        _key = key;
        _file = file;
        _bitmap = bitmap;
        _metadataHash = metadataHash;
        _firstUsed = DateTime.Now;
        _lastUsed = DateTime.Now;
      }
      /// <summary>
      /// Called on each cache hit so that eviction in _ProvideThumbnail, which orders entries by
      /// LastUsed, keeps recently served entries.
      /// </summary>
      internal void Touch()
      {
        _lastUsed = DateTime.Now;
      }
      internal string Key { get { return _key; } }
      internal string File { get { return _file; } }
      internal Bitmap Bitmap { get { return _bitmap; } }
      internal int MetadataHash { get { return _metadataHash; } }
      internal DateTime FirstUsed { get { return _firstUsed; } }
      internal DateTime LastUsed { get { return _lastUsed; } }
    }

    #endregion C L A S S E S

    #region V A R I A B L E S

    /// <summary>
    /// Created lazily by the first fetch while _lock is held; Shutdown disposes it and sets it back
    /// to null.
    /// </summary>
    private IDmsClient _profile;
    /// <summary>
    /// Serializes background fetches and ClearCache, so the two caches and _profile are changed by
    /// one thread at a time.
    /// </summary>
    private object _lock = new object();

    private bool _retrieveDocumentIfNoThumbnail;
    private bool _refreshDocumentIfMetadataChanged = true;
    private bool _active;
    private string _authServiceEndpoint;
    private string _fileServiceEndpoint;
    private string _locale = "en";
    /// <summary>
    /// Entry limits for the two caches; Load overwrites them and falls back to these same values
    /// when a setting is absent or unparsable.
    /// </summary>
    private int _maxCachedThumbnails = 1000;
    private int _maxCachedNoThumbnails = 10000;
    /// <summary>
    /// Keyed by object id only, so a refetched document replaces its older entry.
    /// </summary>
    private Dictionary<string, CachedFileItem> _thumbnails;
    /// <summary>
    /// Keys of objects that yielded neither image nor file, oldest first, so trimming from the
    /// front drops the oldest keys.
    /// </summary>
    private List<string> _noThumbnails;
    private ProFileThumbnailProviderSettingsControl _proFileThumbnailProviderSettingsControl;

    #endregion V A R I A B L E S

    public ProFileThumbnailProvider()
    {
      _thumbnails = new Dictionary<string, CachedFileItem>();
      _noThumbnails = new List<string>();
    }

    #region P R I V A T E  M E T H O D S

    /// <summary>
    /// Deletes each cached temp file, ignoring individual failures, then empties both caches under
    /// the same lock the fetch uses.
    /// </summary>
    public void ClearCache()
    {
      lock (_lock)
      {
        foreach (var item in _thumbnails.Values)
        {
          try
          {
            TempFileManager.Delete(item.File);
          }
          catch { }
        }
        _thumbnails.Clear();
        _noThumbnails.Clear();
      }
    }

    /// <summary>
    /// Claims the "ProFile" DMS name in any letter case, and only while the provider is active.
    /// </summary>
    public bool DmsIsSupported(string dmsName)
    {
      return _active && String.Equals(dmsName, "ProFile", StringComparison.InvariantCultureIgnoreCase);
    }

    private delegate void ProvideThumbnailDelegate(PreviewData previewData, int currentLink, Size displaySize,
      ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback);

    /// <summary>
    /// Inactive state, null data or a link without a foreign id are answered at once with an empty
    /// image; everything else is queued via delegate BeginInvoke, so the caller returns before any
    /// DMS call.
    /// </summary>
    public void ProvideThumbnail(PreviewData previewData, int currentLink, Size displaySize,
      ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback)
    {

      if (!_active || previewData == null || String.IsNullOrEmpty(previewData.Links[currentLink].ForeignId))
      {
        imageCallback?.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, null, null, true, null, null, null);
        return;
      }
      new ProvideThumbnailDelegate(_ProvideThumbnail).BeginInvoke(previewData, currentLink, displaySize, fromFileCallback,
        imageCallback, null, null);

    }

    /// <summary>
    /// Picks the icon from the link state; states other than Frozen, Current and Approved get a
    /// null icon. The timeout is not used and time is reported as 0.
    /// </summary>
    ListViewItemDataContainer IPreviewIconProvider.ProvideIcon(PreviewLink previewLink, int timeout, out int time)
    {
      time = 0;
      Icon icon = null;
      switch (previewLink.LinkState)
      {
        case PreviewLinkState.Frozen:
          icon = Resources.ProFileFrozen;
          break;
        case PreviewLinkState.Current:
          icon = Resources.ProFileCurrent;
          break;
        case PreviewLinkState.Approved:
          icon = Resources.ProFileApproved;
          break;
      }
      return new ListViewItemDataContainer(previewLink.Caption, previewLink.Link, icon);
    }

    private void _ProvideThumbnail(PreviewData previewData, int currentLink, Size displaySize,
      ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback)
    {
      // The whole fetch, network calls included, runs inside the lock, so concurrent requests are
      // handled one after another.
      lock (_lock)
      {
        try
        {
          // Only frozen links are fetched; any other state throws and ends in the error image
          // built in the catch below.
          if (previewData.Links[currentLink].LinkState != PreviewLinkState.Frozen)
          {
            throw new Exception(String.Format(Resources.Preview_for_link_state___0___is_not_available_via_PRO_FILE_Service_API_, previewData.Links[currentLink].LinkState));
          }
          if (_profile == null)
          {
            Trace.TraceInformation("draderex: Before init profile.");

            // The endpoints come from Register; if either is missing, the resulting message is
            // shown as the preview.
            if (String.IsNullOrEmpty(_authServiceEndpoint) || String.IsNullOrEmpty(_fileServiceEndpoint))
            {
              throw new InvalidOperationException(Resources.The_endpoint_addresses_for_PRO_FILE_Service_API_are_not_configured_correctly__Please_review_your_configuration_or_contact_your_system_administrator_);
            }
            _profile = new DmsClient(_authServiceEndpoint, null, _fileServiceEndpoint, null);
            Trace.TraceInformation("draderex: After init profile.");
          }
          // Login is repeated on every request, before any other DMS call.
          _profile.LoginAsTrusted(_locale);

          // ForeignId must parse as a Guid; the "d" format gives one lowercase hyphenated
          // spelling, so cache keys match however the id was written.
          var objID = new Guid(previewData.Links[currentLink].ForeignId).ToString("d");

          var file = default(string);
          var bitmap = null as Bitmap;
          var metadata = default(FileMetaData);

          // A metadata failure is only logged: metadata stays null and its hash becomes 0.
          try
          {
            Trace.TraceInformation($"draderex: Before GetDocumentMetaData({objID}).");
            metadata = ((IFile)_profile).GetMetaData(objID);
            Trace.TraceInformation("draderex: After GetDocumentMetaData.");
          }
          catch (DmsClientException ex)
          {
            Trace.TraceInformation(ex.ToString());
          }

          var metadataHash = metadata?.GetHashCode() ?? 0;
          // Example: hash 12345 gives "<guid>@-@12345", so a miss is remembered per metadata
          // version and the object is tried again once its metadata changes.
          var key = objID + "@-@" + metadataHash;

          // Hit when an entry exists and either refreshing is off or the stored hash matches; with
          // refreshing on, stored 12345 against current 67890 refetches.
          if (_thumbnails.ContainsKey(objID) && (!_refreshDocumentIfMetadataChanged || _thumbnails[objID].MetadataHash == metadataHash))
          {
            var cachedFileItem = _thumbnails[objID];
            cachedFileItem.Touch();
            file = cachedFileItem.File;
            bitmap = cachedFileItem.Bitmap;
          }
          else
          {
            // A remembered miss is answered without contacting the DMS; removing and re-adding
            // moves the key to the end, so it is trimmed last.
            if (_noThumbnails.Contains(key))
            {
              _noThumbnails.Remove(key);
              _noThumbnails.Add(key);
            }
            else
            {
              Trace.TraceInformation($"draderex: Before RetrieveDocumentPreviewFile({objID}, {EnvironmentInfo.TemporaryFilesPath}).");
              try {
                // A null preview or a DMS error leaves bitmap null, which is what triggers the
                // optional document download below.
                var preview = _profile.GetDocumentPreview(objID);
                if (preview != null)
                {
                  bitmap = new Bitmap(new MemoryStream(preview.Data));
                }
              }
              catch (DmsClientException ex)
              {
                Trace.TraceInformation(ex.ToString());
              }
              Trace.TraceInformation("draderex: After RetrieveDocumentPreviewFile.");

              if (bitmap == null && _retrieveDocumentIfNoThumbnail)
              {
                Trace.TraceInformation($"draderex: Before RetrieveDocumentFile({objID}, {EnvironmentInfo.TemporaryFilesPath}).");
                try {
                  // Name is object id plus the original file's extension, e.g. "report.PDF" gives
                  // "<guid>.PDF"; without metadata there is no extension.
                  file = Path.Combine(EnvironmentInfo.TemporaryFilesPath, objID + (Path.GetExtension((metadata != null) ? metadata.OriginalFileName : String.Empty)));
                  using (Stream rd = _profile.RetrieveDocument(objID))
                  {
                    // Copies in 4096-byte chunks; FileMode.Create overwrites an earlier download
                    // of the same object.
                    using (FileStream wr = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read, 4096))
                    {
                      byte[] buffer = new byte[4096];
                      int readCount = 0;
                      while ((readCount = rd.Read(buffer, 0, buffer.Length)) > 0)
                      {
                        wr.Write(buffer, 0, readCount);
                      }
                      wr.Flush();
                      wr.Close();
                    }
                    rd.Close();
                  }
                }
                catch (DmsClientException ex)
                {
                  Trace.TraceInformation(ex.ToString());
                }
                Trace.TraceInformation("draderex: After RetrieveDocumentFile.");
              }

              try {
                // Rebuilds the name from the id and the file's current extension and moves the
                // file if the names differ, ignoring case. When no document was downloaded, file
                // is null, FileInfo throws, and the empty catch leaves file unchanged.
                var newFile = Path.Combine(EnvironmentInfo.TemporaryFilesPath, String.Format("{0}{1}", objID, new FileInfo(file).Extension));
                if (!String.Equals(file, newFile, StringComparison.InvariantCultureIgnoreCase))
                {
                  File.Move(file, newFile);
                }
                file = newFile;
                TempFileManager.Register(file);
              }
              catch { }

              // The entry is stored even when nothing was obtained, so a later request with
              // unchanged metadata is a hit that yields the empty image.
              _thumbnails[objID] = new CachedFileItem(objID, file, bitmap, metadataHash);
              TempFileManager.Register(file);

              if (bitmap == null && (String.IsNullOrEmpty(file) || !File.Exists(file)))
              {
                // Limit 10000: once the list holds 10001 keys, the oldest 5000 are removed before
                // the new key is added; Math.Max keeps at least one removal for limits of 0 or 1.
                if (_noThumbnails.Count > _maxCachedNoThumbnails)
                {
                  _noThumbnails.RemoveRange(0, Math.Max(_maxCachedNoThumbnails / 2, 1));
                }
                _noThumbnails.Add(key);
              }
              else
              {
                // After sorting ascending by LastUsed, all but the first removables items are cut
                // from the copy, leaving the least recently used to evict; limit 1000 with 1001
                // entries drops 100 entries and their files.
                if (_thumbnails.Count > _maxCachedThumbnails)
                {
                  var removables = Math.Max(_maxCachedThumbnails / 10, 1);
                  var thumbnailList = new List<CachedFileItem>(_thumbnails.Values);
                  thumbnailList.Sort((CachedFileItem a, CachedFileItem b) => { return DateTime.Compare(a.LastUsed, b.LastUsed); });
                  thumbnailList.RemoveRange(removables, thumbnailList.Count - removables);
                  foreach (var item in thumbnailList)
                  {
                    try
                    {
                      _thumbnails.Remove(item.Key);
                      TempFileManager.Delete(item.File);
                    }
                    catch { }
                  }
                }
              }
            }
          }
          // A file on disk takes precedence over the bitmap; with neither, the image callback gets
          // no image but the link caption.
          if (!String.IsNullOrEmpty(file) && File.Exists(file))
          {
            fromFileCallback.BeginInvoke(previewData, file, currentLink, null, null);
          }
          else if (bitmap != null)
          {
            imageCallback.BeginInvoke(previewData, currentLink, bitmap, PictureBoxSizeMode.CenterImage, previewData.Links[currentLink].Caption, null, false, null, null, null);
          }
          else
          {
            imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, previewData.Links[currentLink].Caption, null, true, null, null, null);
          }
        }
        catch (Exception ex)
        {
          Trace.TraceInformation(ex.ToString());
          if (imageCallback != null)
          {
            var message = Resources.An_error_occured_retrieving_thumbnail_from_DMS;
            if (ex is DmsClientAuthenticationException)
            {
              message = Resources.Logon_to_DMS_failed_;
            }
            // Shows the full exception text for session project "DEV", otherwise only the message;
            // it is XML-escaped before being formatted into the resource text.
            var xmlMessage = String.Format(message, XmlHelper.Escape(PlugInManager.Current.GetPlugIn<IAMSSessionProxy>().Project == "DEV" ? ex.ToString() : ex.Message));
            imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, null, null, true, xmlMessage, null, null);
          }
        }
      }
    }

    #endregion P R I V A T E  M E T H O D S

    #region I S E T T I N G S S U P P O R T E D

    /// <summary>
    /// Compares before copying, so the cache is cleared only when Active or
    /// RetrieveDocumentIfNoThumbnail actually changes; a change to RefreshDocumentIfMetadataChanged
    /// keeps the cache.
    /// </summary>
    void ISettingsSupported.ApplyUIChanges()

    {
      if (_proFileThumbnailProviderSettingsControl != null)
      {
        if (_active != _proFileThumbnailProviderSettingsControl.Active
          || _retrieveDocumentIfNoThumbnail != _proFileThumbnailProviderSettingsControl.RetrieveDocumentIfNoThumbnail)
        {
          ClearCache();
        }
        _active = _proFileThumbnailProviderSettingsControl.Active;
        _retrieveDocumentIfNoThumbnail = _proFileThumbnailProviderSettingsControl.RetrieveDocumentIfNoThumbnail;
        _refreshDocumentIfMetadataChanged = _proFileThumbnailProviderSettingsControl.RefreshDocumentIfMetadataChanged;
      }
    }

    void ISettingsSupported.DiscardUIChanges()
    {
      _DiscardUIChanges();
    }

    /// <summary>
    /// Pushes the current fields into the control, undoing unapplied edits, and drops a disposed
    /// control so UIControl builds a new one.
    /// </summary>
    private void _DiscardUIChanges()
    {
      if (_proFileThumbnailProviderSettingsControl != null)
      {
        _proFileThumbnailProviderSettingsControl.Active = _active;
        _proFileThumbnailProviderSettingsControl.RetrieveDocumentIfNoThumbnail = _retrieveDocumentIfNoThumbnail;
        _proFileThumbnailProviderSettingsControl.RefreshDocumentIfMetadataChanged = _refreshDocumentIfMetadataChanged;
        if (_proFileThumbnailProviderSettingsControl.IsDisposed)
        {
          _proFileThumbnailProviderSettingsControl = null;
        }
      }
    }

    /// <summary>
    /// TryParse writes false or 0 into the field on failure, so each branch restores the intended
    /// default: Active false, 10000, 1000, false and true.
    /// </summary>
    void ISettingsSupported.Load(Dictionary<string, string> settings)
    {
      settings = settings ?? new Dictionary<string, string>();
      if (!settings.ContainsKey("Active") || !bool.TryParse(settings["Active"], out _active))
      {
        _active = false;
      }
      if (!settings.ContainsKey("MaxCachedNoThumbnails") || !int.TryParse(settings["MaxCachedNoThumbnails"], out _maxCachedNoThumbnails))
      {
        _maxCachedNoThumbnails = 10000;
      }
      if (!settings.ContainsKey("MaxCachedThumbnails") || !int.TryParse(settings["MaxCachedThumbnails"], out _maxCachedThumbnails))
      {
        _maxCachedThumbnails = 1000;
      }
      if (!settings.ContainsKey("RetrieveDocumentIfNoThumbnail") || !bool.TryParse(settings["RetrieveDocumentIfNoThumbnail"], out _retrieveDocumentIfNoThumbnail))
      {
        _retrieveDocumentIfNoThumbnail = false;
      }
      if (!settings.ContainsKey("RefreshDocumentIfMetadataChanged") || !bool.TryParse(settings["RefreshDocumentIfMetadataChanged"], out _refreshDocumentIfMetadataChanged))
      {
        _refreshDocumentIfMetadataChanged = true;
      }
    }

    bool ISettingsSupported.PersistSettingsSupported
    {
      get { return true; }
    }

    /// <summary>
    /// Writes the same keys Load reads; bool.ToString gives "True" or "False", which bool.TryParse
    /// accepts.
    /// </summary>
    Dictionary<string, string> ISettingsSupported.Save()
    {
      return new Dictionary<string, string>()
      {
        { "Active", _active.ToString() },
        { "MaxCachedNoThumbnails", _maxCachedNoThumbnails.ToString() },
        { "MaxCachedThumbnails", _maxCachedThumbnails.ToString() },
        { "RetrieveDocumentIfNoThumbnail", _retrieveDocumentIfNoThumbnail.ToString() },
        { "RefreshDocumentIfMetadataChanged", _refreshDocumentIfMetadataChanged.ToString() },
      };
    }

    /// <summary>
    /// Each access refreshes the control from the current fields, replacing it first if it was
    /// disposed.
    /// </summary>
    Control ISettingsSupported.UIControl
    {
      get
      {
        if (_proFileThumbnailProviderSettingsControl == null || _proFileThumbnailProviderSettingsControl.IsDisposed)
        {
          _proFileThumbnailProviderSettingsControl = new ProFileThumbnailProviderSettingsControl();
        }
        _DiscardUIChanges();
        return _proFileThumbnailProviderSettingsControl;
      }
    }

    string ISettingsSupported.UIControlCaption
    {
      get { return Resources.ProFILE_Preview; }
    }

    int ISettingsSupported.UIControlMergeOrder
    {
      get { return 21; }
    }

    Image ISettingsSupported.UIControlIcon
    {
      get { return Resources.ProFileIcon.ToBitmap(); }
    }

    bool ISettingsSupported.UIControlSupported
    {
      get
      {
        // The page is shown only when DOC/DMS_SYSTEM is "draderex" or "ProFile", in any letter
        // case.
        var dmsDictionaryValue = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_SYSTEM", null);
        return String.Equals(dmsDictionaryValue, "draderex", StringComparison.InvariantCultureIgnoreCase)
          || String.Equals(dmsDictionaryValue, "ProFile", StringComparison.InvariantCultureIgnoreCase);
      }
    }

    #endregion I S E T T I N G S S U P P O R T E D

    #region I P L U G I N M A N A G E R R E G I S T E R

    /// <summary>
    /// Locale and endpoints are read here, before any fetch, because the client is built from them
    /// once and then reused.
    /// </summary>
    public void Register(IPlugInManager plugInManager)
    {
      _locale = DRADEREXSessionProxy.Culture.TwoLetterISOLanguageName;
      _authServiceEndpoint = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_PROFILE_AUTH_SERVICE_URL", null);
      _fileServiceEndpoint = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_PROFILE_FILE_SERVICE_URL", null);
    }

    #endregion I P L U G I N M A N A G E R R E G I S T E R

    #region I P L U G I N S H U T D O W N

    /// <summary>
    /// Disposal errors are ignored and the field is cleared, so a later fetch would build a fresh
    /// client.
    /// </summary>
    void IPlugInShutdown.Shutdown()
    {
      try
      {
        _profile?.Dispose();
      }
      catch { }
      finally
      {
        _profile = null;
      }
    }

    #endregion I P L U G I N S H U T D O W N

  }

}
