using draderex.DMS.DocuWare;
using draderex.Menu.Core;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using draderex.Menu.Core.Interfaces;
using draderex.DMS.DocuWarePreview.Properties;


/// <summary>
/// DMS preview providers
/// </summary>
namespace draderex.DMS.DocuWarePreview {
	/// <summary>
	/// DMS preview plug-in for DocuWare elements.
	/// </summary>
	public sealed class DocuWareThumbnailProvider : IPreviewThumbnailProvider, IPlugIn, IPreviewIconProvider, IPlugInManagerRegister, IPlugInShutdown, IDisposable {

		#region Variables Declaration

		/// <summary>
		/// Represents a cached thumnail.
		/// </summary>
		internal class CachedFileItem {
			private string _key;
			private string _file;
			private Bitmap _bitmap;
			private string _timestamp;
			private DateTime _lastUsed;
			/// <summary>
			/// LastUsed starts at creation and is refreshed by Touch. It is the only ordering used
			/// for eviction.
			/// </summary>
			internal CachedFileItem(string key, string file, Bitmap bitmap, string timestamp) {
				this._key = key;
				this._file = file;
				this._bitmap = bitmap;
				this._timestamp = timestamp;
				this._lastUsed = DateTime.Now;
			}

			internal void Touch() {
				this._lastUsed = DateTime.Now;
			}

			internal string Key {
				get { return this._key; }
			}

			internal string File {
				get { return this._file; }
			}

			internal Bitmap Bitmap {
				get { return this._bitmap; }
			}

			internal string Timestamp {
				get { return this._timestamp; }
			}

			internal DateTime LastUsed {
				get { return this._lastUsed; }
			}
		}

		/// <summary>
		/// Connector to DocuWare.
		/// </summary>
		private Connector _connector = null;
		/// <summary>
		/// Access synchronization object.
		/// </summary>
		private Object _lock = new Object();
		/// <summary>
		/// Configuration parameter: Red lining
		/// </summary
		private String _docuwareRedlining = "";
		/// <summary>
		/// Configuration parameter: URL
		/// </summary
		private String _docuwareUrl = "";
		/// <summary>
		/// Configuration parameter: Username
		/// </summary
		private String _docuwareUsername = "";
		/// <summary>
		/// Configuration parameter: Password
		/// </summary
		private String _docuwarePassword = "";
		/// <summary>
		/// Configuration parameter: Organization
		/// </summary
		private String _docuwareOrganization = "";
		/// <summary>
		/// Configuration parameter: Document Type Field name in Smart Connect
		/// </summary
		private String _docuwareDocumentTypeField = "";
		/// <summary>
		/// Cache of thumbnails for faster access, modified at runtime.
		/// </summary>
		private Dictionary<string, CachedFileItem> _thumbnails;
		/// <summary>
		/// List of thumbnails for they are unavailable, modified at runtime.
		/// </summary>
		private List<string> _noThumbnails;
		/// <summary>
		/// Maximum number of cached thumbnails.
		/// </summary>
		private int _maxCachedThumbnails = 1000;
		/// <summary>
		/// Maximum number of cached misses.
		/// </summary>
		private int _maxCachedNoThumbnails = 10000;
		/// <summary>
		/// Did we already discard this instance?
		/// </summary
		private bool _disposed = false;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of DocuWareThumbnailProvider.
		/// </summary
		public DocuWareThumbnailProvider() {
			this._thumbnails = new Dictionary<string, CachedFileItem>();
			this._noThumbnails = new List<string>();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Clears the thumbnail cache.
		/// </summary
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void ClearCache() {
			// ClearCache takes the same lock as thumbnail retrieval, so it never runs in the
			// middle of a download. Files that can't be deleted are ignored.
			lock (this._lock) {
				foreach (CachedFileItem item in this._thumbnails.Values) {
					try {
						TempFileManager.Delete(item.File);
					} catch { /* Don't care */ }
				}
				this._thumbnails.Clear();
				this._noThumbnails.Clear();
			}
		}
		#endregion

		#region IPreviewThumbnailProvider Members

		/// <summary>
		/// Checks whether this preview provider supports a given DMS.
		/// </summary
		/// <param name="dmsName">The name of the DMS to check for.</param>
		/// <returns><see langword="true"/>, if this provider supports the DMS, otherwise <see langword="false"/>.</returns
		public Boolean DmsIsSupported(String dmsName) {
			// The comparison ignores case, so "docuware" also matches.
			return String.Equals(dmsName, "DocuWare", StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// A plug-in delegate method called by the DRADEREX main application to provide thumbnail preview. The operation has to be done asynchronously and the image has to be sent back through a callback delegate.
		/// </summary>
		/// <param name="previewData">The preview data holding the links.</param>
		/// <param name="currentLink">The index of the link to provide a thumbnail for.</param>
		/// <param name="displaySize">The size for the thumbnail.</param>
		/// <param name="fromFileCallback">A callback delegate to assign a picture from file to the preview content.</param>
		/// <param name="imageCallback">A callback delegate to assign an image to the preview content.</param>
		public void ProvideThumbnail(PreviewData previewData, Int32 currentLink, Size displaySize, ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback) {
			// When there is no link id, the callback is called with no image and the "no preview"
			// flag set, and no background work starts. currentLink must be a valid index into
			// Links.
			if (previewData == null || String.IsNullOrEmpty(previewData.Links[currentLink].ForeignId)) {
				if (imageCallback != null) {
					imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, null, null, true, null, null, null);
				}
				return;
			}

			// Execute asynchronously
			new ProvideThumbnailDelegate(_ProvideThumbnail).BeginInvoke(previewData, currentLink, displaySize, fromFileCallback, imageCallback, null, null);
		}

		#endregion

		#region IPreviewIconProvider Members

		ListViewItemDataContainer IPreviewIconProvider.ProvideIcon(PreviewLink previewLink, Int32 timeout, out Int32 time) {
			if (previewLink == null) {
				throw new ArgumentNullException("previewLink");
			}

			time = 0;
			System.Drawing.Icon icon = null;
			// States other than Frozen and Current get no icon. time is always 0 because no work
			// is timed.
			switch (previewLink.LinkState) {
				case PreviewLinkState.Frozen:
					icon = Resources.DocuWareFrozen;
					break;
				case PreviewLinkState.Current:
					icon = Resources.DocuWareCurrent;
					break;
			}
			return new ListViewItemDataContainer(previewLink.Caption, previewLink.Link, icon);
		}

		#endregion

		#region Private methods

		delegate void ProvideThumbnailDelegate(PreviewData previewData, Int32 currentLink, Size displaySize, ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback);
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		private void _ProvideThumbnail(PreviewData previewData, Int32 currentLink, Size displaySize, ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback) {
			// Everything below runs under one lock, so the connector creation, the download and
			// every cache change are serialized. Concurrent thumbnail requests wait for each
			// other, and the dictionary and list are never touched from two threads at once.
			lock (this._lock) {
				try {
					if (this._connector == null) {
						Trace.TraceInformation("draderex: Before init DocuWare.");
						// The connector is created lazily on the first thumbnail request, from the
						// values read in Register. Register must therefore run before any
						// thumbnail is requested.
						this._connector = new Connector(this._docuwareUrl, this._docuwareUsername, this._docuwarePassword, this._docuwareOrganization, this._docuwareDocumentTypeField);
						Trace.TraceInformation("draderex: After init DocuWare.");
					}

					String foreignId = previewData.Links[currentLink].ForeignId;
					// Only Frozen links get an empty zoom value. Current links and any other state
					// get "C".
					String zoom = (previewData.Links[currentLink].LinkState == PreviewLinkState.Current) ? "C" : ((previewData.Links[currentLink].LinkState == PreviewLinkState.Frozen) ? "" : "C");

					// Resulting image
					String image = null;
					Bitmap bitmap = null;

					// Retrieve document record
					Trace.TraceInformation(String.Format("draderex: Before GetDocument({0}).", foreignId));
					Metadata metadata = this._connector.GetDocumentMetadata(foreignId, zoom);
					// The archive may report a different id than the link holds. From here on the
					// reported id is used for the cache key, the cache lookup and the download.
					if (metadata != null && foreignId != metadata.ForeignId) {
						Trace.TraceInformation(String.Format("draderex: ForeignId updated: {0} -> {1}", foreignId, metadata.ForeignId));
						foreignId = metadata.ForeignId;
					}
					Trace.TraceInformation("draderex: After GetDocument.");
					if (metadata == null) {
						image = null;
						bitmap = null;
					} else {

						// Read modified date
						String dateTime = "";
						try {
							Trace.TraceInformation(String.Format("draderex: Before GetDocumentChangedOn({0}).", foreignId));
							// If the metadata has no DWMODDATETIME entry, the exception is only
							// traced and dateTime stays "". The cache key then ends in "@-@", and
							// every later request for that document matches the same cached
							// timestamp.
							dateTime = ((Dictionary<string, string>)metadata)["DWMODDATETIME"];
							Trace.TraceInformation("draderex: After GetDocumentChangedOn.");
						} catch (Exception exc) {
							Trace.TraceInformation(exc.ToString());
						}

						// Create cache key.
						String fileCacheKey = foreignId + "@-@" + dateTime;

						// Retrieve cached documents
						if (this._thumbnails.ContainsKey(foreignId) && this._thumbnails[foreignId].Timestamp == dateTime) {
							// Cache hit, thumbail is not older and exists
							CachedFileItem item = this._thumbnails[foreignId];
							item.Touch();    // Touch to remember recent usage

							image = item.File;
							bitmap = item.Bitmap;
						} else if (this._noThumbnails.Contains(fileCacheKey)) {
							// Refresh no-thumbnails list: move item to the end
							this._noThumbnails.Remove(fileCacheKey);
							// Moving the key to the end keeps the list in order of recent use,
							// because trimming always removes from the front.
							this._noThumbnails.Add(fileCacheKey);
						} else {
							// Download thumbnail or detail image.
							if (bitmap == null && image == null) {

								Trace.TraceInformation(String.Format("draderex: Before DownloadAttachment({0}, {1}).", foreignId, EnvironmentInfo.TemporaryFilesPath));
								try {
									image = this._connector.RetrieveDocumentFile(foreignId, EnvironmentInfo.TemporaryFilesPath, true, this._docuwareRedlining);
									TempFileManager.Register(image);
								} catch (Exception exc) {
									Trace.TraceInformation(exc.ToString());
								}
								Trace.TraceInformation("draderex: After DownloadAttachment.");
							}

							// Check whether we found something
							if (bitmap == null && (String.IsNullOrEmpty(image) || !File.Exists(image))) {
								// Cleanup no-thumbnails list
								if (this._noThumbnails.Count > this._maxCachedNoThumbnails) {
									// Trimming happens only once the count exceeds the maximum,
									// and it then drops the oldest half. For example, with 10001
									// entries and a maximum of 10000, 5000 are removed. Math.Max
									// keeps the step at least 1 for a maximum below 2.
									this._noThumbnails.RemoveRange(0, Math.Max(this._maxCachedNoThumbnails / 2, 1));
								}
								// Remember document
								this._noThumbnails.Add(fileCacheKey);
							} else {

								// Cleanup cached thumbmnails
								if (this._thumbnails.Count > this._maxCachedThumbnails) {
									// Free 10% of the old thumbnails
									int freeMax = Math.Max(this._maxCachedThumbnails / 10, 1);
									// Clone to list and sort ascending by last used time stamp
									List<CachedFileItem> lst = new List<CachedFileItem>(this._thumbnails.Values);
									// Ascending order puts the least recently used items first, so
									// the truncated list holds exactly the entries to evict.
									lst.Sort(delegate (CachedFileItem a, CachedFileItem b) { return DateTime.Compare(a.LastUsed, b.LastUsed); });
									// Truncate list
									lst.RemoveRange(freeMax, lst.Count - freeMax);
									// Remove all of them
									foreach (CachedFileItem item in lst) {
										try {
											// The entry is removed before its file is deleted. A
											// failing delete is ignored and leaves the entry
											// already gone.
											this._thumbnails.Remove(item.Key);
											TempFileManager.Delete(item.File);
										} catch { /* Don't care */ }
									}
								}

								// Memorize this document
								this._thumbnails[foreignId] = new CachedFileItem(foreignId, image, bitmap, dateTime);
							}
						}
					}

					// Publish document if any
					if (!String.IsNullOrEmpty(image) && File.Exists(image)) {
						// A downloaded file is preferred over a bitmap. The image callback is used
						// only when no file exists.
						fromFileCallback.BeginInvoke(previewData, image, currentLink, null, null);
					} else if (bitmap != null) {
						imageCallback.BeginInvoke(previewData, currentLink, bitmap, PictureBoxSizeMode.CenterImage, previewData.Links[currentLink].Caption, null, false, null, null, null);
					} else {
						imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, previewData.Links[currentLink].Caption, null, true, null, null, null);
					}

				} catch (Exception exc) {
					Trace.TraceInformation(exc.ToString());
					if (imageCallback != null) {
						String error;
						// For the "DEV" project the full exception with its stack trace is shown,
						// and elsewhere only the message. Either is XML-escaped because the text
						// is placed in markup.
						error = String.Format(Properties.Resources.An_error_occured_retrieving_thumbnail_from_DMS, XmlHelper.Escape(PlugInManager.Current.GetPlugIn<IAMSSessionProxy>().Project == "DEV" ? exc.ToString() : exc.Message));
						imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, null, null, true, error, null, null);
					}
				}
			}
		}

		#endregion

		#region IPlugInManagerRegister Members

		public void Register(IPlugInManager plugInManager) {
			// Configuration parameter: Red lining
			this._docuwareRedlining = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_DOCUWARE_RED_LINING", "N");
			// Configuration parameter: URL
			this._docuwareUrl = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_DOCUWARE_URL", "");
			// Configuration parameter: Username
			this._docuwareUsername = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_USERNAME", "");
			// Configuration parameter: Password
			this._docuwarePassword = DRADEREXSessionProxy.GetConfigParamCrypted("DOC", "DMS_PASSWORD", "");
			// Configuration parameter: Organization
			this._docuwareOrganization = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_DOCUWARE_ORGANIZATION", "");
			// Configuration parameter: Document Type Field name in Smart Connect
			this._docuwareDocumentTypeField = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_DOCUWARE_DOCUMENTTYPE", "");
		}

		#endregion

		#region IPlugInShutdown Members

		void IPlugInShutdown.Shutdown() {
			// Errors while closing the session are ignored, and the connector is cleared in every
			// case, so a later request builds a fresh one.
			try {
				if (this._connector != null) {
					this._connector.CloseSession();
					this._connector = null;
				}
			} catch { /* Don't care */ } finally {
				this._connector = null;
			}
		}

		#endregion

		#region IDisposable Members

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void Dispose() {
			if (!this._disposed) {
				this._disposed = true;
			}
		}
		#endregion
	}
}
