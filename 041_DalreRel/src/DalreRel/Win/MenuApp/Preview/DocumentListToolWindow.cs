/*
 * Shows the links of the active document-list preview as a list of icons and captions, and turns
 * clicks, keys and drags on them into navigation, folder browsing or actions sent to the host
 * through DRADEREXSessionProxy. A new preview reaches _ShowPreview, which clears the list and
 * hands the links to a worker thread. The worker fetches each icon within a time budget, then
 * marshals the finished items back to the UI thread, where _ShowFileListCallback rebuilds the
 * image list, groups and selection. _currentPreviewData is the shared state: its CurrentLinkIndex
 * follows the list selection, is passed to the other preview tool windows through
 * PreviewIndexChanged, and is the link that menus, drags and default actions act on. Register must
 * run before visibility changes reload the list, since it sets _initialized and reads the DMS name
 * kept in _dms.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp.Preview
{
	using Properties = DalreRel.Win.MenuApp.PlugIns.Properties;

	/// <summary>
	/// One class fills several roles: a preview tool window, a plug-in, an icon provider for links
	/// of its own DMS, a menu extension, and a drop-target relay. Each role is implemented in its
	/// own interface region below.
	/// </summary>
	public class DocumentListToolWindow : ToolWindowBase, IPreviewToolWindow, IPlugIn, IPreviewIconProvider, IPlugInManagerRegister, IMenuExtension, DalreRel.Win.MenuApp.FileDrop.IDropTargetControl
	{
		/// <summary>
		/// DMS name read from configuration in Register, and null until then. It is compared to
		/// "draderex" to pick icon providers, to choose the drag effect, and to decide whether a
		/// missing foreignid stops a drag.
		/// </summary>
		private string _dms;
		/// <summary>
		/// Preview whose links the list shows, or null when nothing is shown. Every handler reads
		/// CurrentLink or Links from it; _Reset sets it to null and _ShowPreview replaces it.
		/// </summary>
		private PreviewData _currentPreviewData = null;
		private System.Windows.Forms.ListView listViewPreview;
		/// <summary>
		/// Strip of 24x24 images cut from one bitmap. Only the image at index 2 is copied, as the
		/// fallback icon, into each image list that _ShowFileListCallback builds.
		/// </summary>
		private System.Windows.Forms.ImageList _imageListListViewIcons;
		
		/// <summary>
		/// Raised with the new link index when the user changes the selection here. Other preview
		/// windows subscribe to it, and Register subscribes this window to theirs.
		/// </summary>
		public event System.EventHandler<PreviewIndexChangedArgs> PreviewIndexChanged;
		/// <summary>
		/// Serialises list rebuilds in _ShowFileList and _ShowFileListCallback with the selection
		/// sync in PreviewIndexChangedHandler.
		/// </summary>
		private object _lockObject = new object();
		/// <summary>
		/// Set while PreviewIndexChangedHandler applies another window's index, so the
		/// SelectedIndexChanged that follows does not raise PreviewIndexChanged back to the other
		/// windows.
		/// </summary>
		private bool _disablePreviewIndexChanged = false;

		/// <summary>
		/// Becomes true in Register; until then, visibility changes do not reload the list.
		/// </summary>
		private bool _initialized = false;

		public DocumentListToolWindow()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // The image list is configured before the strip is added, because AddStrip cuts the
            // bitmap into pieces of ImageSize, here 24 by 24. The second TransparentColor
            // assignment, black, is the one in effect when the strip is added.
            _imageListListViewIcons = new System.Windows.Forms.ImageList();
			_imageListListViewIcons.TransparentColor = Color.Transparent;
            _imageListListViewIcons.ImageSize = new Size(24, 24);
            _imageListListViewIcons.ColorDepth = ColorDepth.Depth32Bit;
            _imageListListViewIcons.TransparentColor = Color.Black;
			_imageListListViewIcons.Images.AddStrip(Properties.Resources.bmp204);


			// ItemDrag starts an outgoing file drag, not a drop; see _Control_DragDrop.
			listViewPreview.ItemDrag += new ItemDragEventHandler(this._Control_DragDrop);
			listViewPreview.MouseDoubleClick += new MouseEventHandler(this._Control_DoubleClick);
			listViewPreview.MouseUp += new MouseEventHandler(this._Control_MouseUp);
			
			listViewPreview.KeyUp += new KeyEventHandler(this._ListViewPreview_KeyUp);
			listViewPreview.KeyDown += new KeyEventHandler(this._ListViewPreview_KeyDown);
			// Starts with the list hidden and no current preview.
			this._ShowPreview(null);
            
            // OLE drop registration follows the window handle: it is made each time a handle is
            // created and released when the handle is destroyed, so a recreated handle is
            // registered again.
            this.HandleCreated += delegate(object a, EventArgs e)
            {
                this.RegisterDropTarget(this.Handle, true);
            };

            this.HandleDestroyed += delegate(object a, EventArgs e)
            {
                this.RegisterDropTarget(IntPtr.Zero, false);
            };
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listViewPreview = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// listViewPreview
			// 
			this.listViewPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewPreview.HideSelection = false;
			this.listViewPreview.Location = new System.Drawing.Point(0, 0);
			this.listViewPreview.MultiSelect = false;
			this.listViewPreview.Name = "listViewPreview";
			this.listViewPreview.Size = new System.Drawing.Size(252, 247);
			this.listViewPreview.TabIndex = 4;
			this.listViewPreview.UseCompatibleStateImageBehavior = false;
			this.listViewPreview.View = System.Windows.Forms.View.List;
			this.listViewPreview.ShowItemToolTips = true;
			this.listViewPreview.SelectedIndexChanged += new System.EventHandler(this._ListViewPreview_SelectedIndexChanged);
			this.BackColor = System.Drawing.Color.White;
			this.listViewPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
			// 
			// DocumentListToolWindow
			// 
			this.Controls.Add(this.listViewPreview);
			this.Name = "DocumentListToolWindow";
			this.Size = new System.Drawing.Size(252, 247);
			this.ResumeLayout(false);

		}
		#endregion

        #region IPlugInToolWindow Member

        public override string ToolWindowTitle
        {
            get
            {
                return Properties.Resources.DocumentListWindowTitle;
            }
        }

        public override string MenuEntry
        {
            get
            {
                return Properties.Resources.DocumentListMenuEntry;
            }
        }

        public override int MenuEntryMergeOrder
        {
            get
            {
                return 20;
            }
        }

        public override Image ToolWindowTitleImage
        {
            get
            {
                // From session proxy version 9.5.0 on, no title image is returned; older versions
                // get the ShareDocuments image.
                if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                {
                    return null;
                }

                return Properties.Resources.ShareDocuments;
            }
        }

        #endregion

        /// <summary>
        /// Once Register has run, every show or hide clears the list and reloads the active
        /// preview. This is needed because _ShowFileList leaves a hidden window empty. _Reset also
        /// clears _currentPreviewData, so _ShowPreview does not skip the same preview as unchanged.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (_initialized)
            {
                this._Reset();
                this._ShowPreview(PlugIn.PreviewEventProcessor.ActivePreviewData);
            }
        }

        /// <summary>
        /// Starts a file drag for the selected document. It sends a "getDocumentForDragDrop"
        /// message carrying the selected link data, asks the host for a local path, and drags that
        /// path as FileDrop data. Nothing is dragged when no row is selected or when no link data
        /// could be added, because the path stays empty and File.Exists fails. Nothing is dragged
        /// either when a non-draderex DMS supplies no foreignid.
        /// </summary>
        private void _Control_DragDrop(Object sender, ItemDragEventArgs e)
		{
            if (_currentPreviewData != null && _currentPreviewData.Links != null)
            {
                String path = "";

                if (sender == listViewPreview && listViewPreview.SelectedIndices.Count == 0)
                {
                    return;
                }

                ExternalEventData metaMessage = new ExternalEventData("getDocumentForDragDrop", Guid.NewGuid().ToString("b"));
                
                if (this._AddSelectedPreviewsToEvent(metaMessage))
                {
                    // With a DMS other than "draderex", a link without a foreignid is not sent to
                    // the host, so the drag ends here.
                    if (String.IsNullOrEmpty(((String)metaMessage["foreignid"])) && this._dms != "draderex") {
                        System.Diagnostics.Trace.TraceInformation("Foreignid is null or empty, maybe u are trying to drag a document list.");
                        return;
                    }

                    ExternalEventData path1;

                    // Waits for the host's answer; its "Path" entry becomes the drag source.
                    DRADEREXSessionProxy.SendExternalMessageWithResult(_currentPreviewData.ParentWindow, metaMessage, out path1);
                    path = (String)path1["Path"];
                }

                string[] dropFilesStr = new String[] { path };

                // Only an existing file or folder is dragged. The effect offered is Copy for the
                // "draderex" DMS and Move for any other.
                if (File.Exists(path) || Directory.Exists(path))
                {
                    if (this._dms == "draderex")
                    {
                        base.DoDragDrop(new DataObject(DataFormats.FileDrop, dropFilesStr), DragDropEffects.Copy);
                    }
                    else
                    {
                        base.DoDragDrop(new DataObject(DataFormats.FileDrop, dropFilesStr), DragDropEffects.Move);
                    }
                }
            }
        }

		/// <summary>
		/// Releasing the right button with a row selected opens the context menu at the cursor.
		/// Foreign-storage links get the menu with the fixed open commands disabled.
		/// </summary>
		private void _Control_MouseUp(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _currentPreviewData != null && _currentPreviewData.Links != null)
            {
                if (sender == listViewPreview && listViewPreview.SelectedItems.Count == 0)
                {
                    return;
                }

                bool foreignStorage = (_currentPreviewData.CurrentLink.Type == PreviewLinkType.ForeignStorage);
                this._ShowContextMenu(this._CreateCurrentNavigationTarget(), Cursor.Position, foreignStorage);
            }
        }

        private void _Control_DoubleClick(Object sender, MouseEventArgs e)
        {
            if (_currentPreviewData != null && _currentPreviewData.Links != null)
            {
                if (sender == listViewPreview && listViewPreview.SelectedIndices.Count == 0)
                {
                    return;
                }

                this._ExecuteDocumentDefaultAction();
            }
        }

		/// <summary>
		/// The Apps (context menu) key opens the same menu as a right click, placed at the
		/// bottom-right corner of the first selected item, converted to screen coordinates. The key
		/// is marked handled even when nothing is selected.
		/// </summary>
		private void _ListViewPreview_KeyUp(Object sender, KeyEventArgs e)
		{
			Keys key = e.KeyData;

			if (key == Keys.Apps)
			{
				if (this.listViewPreview.SelectedIndices.Count > 0)
				{
					Rectangle bounds = this.listViewPreview.SelectedItems[0].Bounds;
					Point screenPoint = ((Control)sender).PointToScreen(new Point(bounds.Right, bounds.Bottom));

					bool foreignStorage = (_currentPreviewData.CurrentLink.Type == PreviewLinkType.ForeignStorage);
					this._ShowContextMenu(this._CreateCurrentNavigationTarget(), screenPoint, foreignStorage);
				}

				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Keeps CurrentLinkIndex in step with the selection and reports it. The row keyed
		/// "DocumentListLimited" is a notice, not a link, so selecting it moves the selection back
		/// to the current link.
		/// </summary>
		private void _ListViewPreview_SelectedIndexChanged(object sender, System.EventArgs e)
		{

			if (_currentPreviewData != null && this.listViewPreview.SelectedIndices.Count > 0)
			{
				if (this.listViewPreview.SelectedIndices.Count == 1)
				{
					// Scrolls the item into view only when exactly one row is selected.
					this.listViewPreview.SelectedItems[0].EnsureVisible();
				}

				if (this.listViewPreview.Items["DocumentListLimited"] != null && this.listViewPreview.Items["DocumentListLimited"].Selected)
				{
					this.listViewPreview.Items[_currentPreviewData.CurrentLinkIndex].Selected = true;
					this.listViewPreview.Items["DocumentListLimited"].Selected = false;
				}

				if (this.listViewPreview.SelectedIndices.Count > 0)
				{
					// The first selected index becomes the current link.
					_currentPreviewData.CurrentLinkIndex = this.listViewPreview.SelectedIndices[0];
				}
				// Raised even when the index is unchanged, except while
				// _disablePreviewIndexChanged is set; that flag stops a selection applied from
				// another window from being sent back.
				this.OnPreviewIndexChanged(this._currentPreviewData.CurrentLinkIndex);
			}
		}

		/// <summary>
		/// Enter or Shift+Enter runs the default action for the current link, and Escape returns
		/// focus to the MDI child. Backspace goes up one level, but only while linked-folder
		/// browsing is on and this list is a nested folder listing. Such a listing has a parent
		/// preview other than itself and starts with a local-folder ".." link.
		/// </summary>
		private void _ListViewPreview_KeyDown(Object sender, KeyEventArgs e)
		{
			Keys key = e.KeyData;
			
			if (key == Keys.Enter || key == (Keys.Shift | Keys.Enter))
			{
				this._ExecuteDocumentDefaultAction();
                e.Handled = true;
			}
			else if (key == Keys.Back &&
				PlugIn.PreviewEventProcessor.BrowseLinkedFolders &&
				_currentPreviewData.ParentPreview != null && _currentPreviewData.ParentPreview != _currentPreviewData &&
				_currentPreviewData.Links != null && _currentPreviewData.Links.Length > 0 &&
				_currentPreviewData.Links[0].Type == PreviewLinkType.LocalFolder && _currentPreviewData.Links[0].Caption == "..")
			{
				// Backspace acts on the ".." entry, so it becomes the current link before either
				// path below runs.
				this._currentPreviewData.CurrentLinkIndex = 0;


                /* search folder links */
                string link = this._currentPreviewData.Links[0].Link;
                if (!string.IsNullOrEmpty(link))
                {
                    if (string.Equals(link, "amsdms://searchfolderparent", StringComparison.InvariantCultureIgnoreCase) ||
                        link.StartsWith("amsdms://searchfolderparent/", StringComparison.InvariantCultureIgnoreCase) ||
                        link.StartsWith("amsdms://searchfolderparent?", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this._ExecuteDocumentDefaultAction();
                        return;
                    }
                }

                // For an ordinary "..", _ExecuteLocalFolderPreview sees index 0 and restores
                // ParentPreview.
                this._ExecuteLocalFolderPreview();
			}
			else if (key == Keys.Escape)
			{
				MdiManager.FocusMdiChild();
                e.Handled = true;
			}
		}

		/// <summary>
		/// Handles folder navigation for the current link. A ".." at index 0 restores the parent
		/// preview; if it is a search folder parent link, nothing happens here. Any other link that
		/// names an existing directory is listed as a new document-list preview, whose parent is
		/// the current one, so ".." and Backspace can return to it.
		/// </summary>
		private void _ExecuteLocalFolderPreview()
        {
			if (this._currentPreviewData.CurrentLink.Caption == ".." && this._currentPreviewData.CurrentLinkIndex == 0)
			{
                /* search folder links */
                string link = this._currentPreviewData.Links[0].Link;
                if (string.IsNullOrEmpty(link) ||
                    (!string.Equals(link, "amsdms://searchfolderparent", StringComparison.InvariantCultureIgnoreCase) &&
                     !link.StartsWith("amsdms://searchfolderparent/", StringComparison.InvariantCultureIgnoreCase) &&
                     !link.StartsWith("amsdms://searchfolderparent?", StringComparison.InvariantCultureIgnoreCase)))
                {

                    // Returns to the list this one was opened from, in the browser the current
                    // preview belongs to.
                    PlugIn.PreviewEventProcessor.SetPreview(_currentPreviewData.ParentBrowser, _currentPreviewData.ParentPreview);
                    return;
                }
            }
            else if (Directory.Exists(this._currentPreviewData.CurrentLink.Link))
            {
                // Any failure while reading the folder, such as denied access, is swallowed and
                // the current preview stays.
                try
                {
                    List<PreviewLink> links = new List<PreviewLink>();
                    // The ".." entry is always first, so Backspace and _ExecuteLocalFolderPreview
                    // find it at index 0.
                    links.Add(new PreviewLink(PreviewLinkType.LocalFolder, "..", Properties.Resources.Back_to_parent_document_list, null, null, null));

                    // Subfolders come before files, and each group is sorted by full path with the
                    // default string ordering.
                    foreach (String file in (from file in Directory.GetDirectories(this._currentPreviewData.CurrentLink.Link) orderby file select file))
                    {
                        FileInfo info = new FileInfo(file);
                        links.Add(new PreviewLink(PreviewLinkType.LocalFolder, info.Name, file, null, null, null));
                    }

                    foreach (String file in (from file in Directory.GetFiles(this._currentPreviewData.CurrentLink.Link) orderby file select file))
                    {
                        FileInfo info = new FileInfo(file);
                        links.Add(new PreviewLink(PreviewLinkType.LocalFile, info.Name, file, null, null, null));
                    }

                    var extPreviewData = _currentPreviewData as ExtendedPreviewData;
                    bool mulipleSelectionSupported = (extPreviewData != null ? extPreviewData.MultiSelectSupported : false);
                    // A limited parent list caps the folder list at the parent's link count.
                    // Example: a limited parent showing 50 links and a folder yielding ".." plus
                    // 119 entries gives links.Count 120. The list keeps 50 links, is flagged as
                    // limited, and gets 120 as the total count.
                    int linkCount = (extPreviewData != null && extPreviewData.DocumentListLimited ? extPreviewData.Links.Length : links.Count);

                    // The new preview starts at link index 0, the ".." entry, and keeps the
                    // multi-select setting of the current one.
                    PreviewData prev = new ExtendedPreviewData(PreviewDataType.DocumentList, _currentPreviewData.EventId, 0, links.Take(linkCount).ToArray(), null, (linkCount < links.Count), links.Count, mulipleSelectionSupported);
                    prev.ParentPreview = _currentPreviewData;
                    PlugIn.PreviewEventProcessor.SetPreview(_currentPreviewData.ParentBrowser, prev);
                }
                catch
                {
                }
            }
		}

        void IPreviewToolWindow.ShowPreview(PreviewData previewData)
		{
			this._ShowPreview(previewData);
		}
		
		/// <summary>
		/// Switches to a new preview. Passing the preview already shown does nothing, and null or a
		/// type other than a document list hides the list. _currentPreviewData is replaced before
		/// the type check, so a preview of another type still becomes current while the list is
		/// hidden.
		/// </summary>
		void _ShowPreview(PreviewData previewData)
		{
			if (previewData != null && previewData == _currentPreviewData)
			{
				return;
			}

			this._currentPreviewData = previewData;

			if (previewData != null)
			{
				switch (_currentPreviewData.Type)
				{
					case PreviewDataType.DocumentList:
						this._ShowFileList();
						break;

					default:
						this._InvisiblePreview();
						break;
				}
			}
			else
			{
				this._InvisiblePreview();
			}
		}

		/// <summary>
		/// Lets _PrepareShowFileList run on a thread-pool thread through the delegate's
		/// BeginInvoke.
		/// </summary>
		private delegate void PrepareShowFileListDelegate(PreviewData previewData);

		/// <summary>
		/// Clears and hides the list, starts the icon work in the background and returns; the list
		/// becomes visible again only in _ShowFileListCallback. A hidden window stays empty, and
		/// OnVisibleChanged fills it later.
		/// </summary>
		private void _ShowFileList()
		{
			try
			{
				this._InvisiblePreview();
                if (!this.Visible)
                {
                    return;
                }

				lock (_lockObject)
				{
					this.listViewPreview.BeginUpdate();
					this.listViewPreview.Clear();

					PrepareShowFileListDelegate prepare = new PrepareShowFileListDelegate(this._PrepareShowFileList);
					// The icon lookups, which may reach the file system or the host, run off the
					// UI thread. EndInvoke is never called, so the worker catches and logs its own
					// exceptions.
					prepare.BeginInvoke(this._currentPreviewData, null, null);
				}
			}
			catch (Exception ex)
			{
				DiagnosticsManager.LogError(ex);
			}
			finally
			{
				this.listViewPreview.EndUpdate();
			}
		}

		/// <summary>
		/// Runs on a worker thread and builds one ListViewItemDataContainer per link of the
		/// window's current preview, choosing an icon by link kind and provider, then posts the
		/// array to the UI thread. Work for a preview that is no longer the active one is dropped
		/// at the start.
		/// </summary>
		private void _PrepareShowFileList(PreviewData previewData)
        {
			try
			{
                if (previewData != PlugIn.PreviewEventProcessor.ActivePreviewData)
                {
                    return;
                }

				List<ListViewItemDataContainer> items = new List<ListViewItemDataContainer>();
				
				int timeout = 2000;
				foreach (PreviewLink link in _currentPreviewData.Links)
				{
					// Only foreign-storage links use the configured DMS name when a provider is
					// chosen; all other links are treated as "draderex".
					String dms = (link.Type == PreviewLinkType.ForeignStorage ? _dms : "draderex");
                    bool succeded = false;                    
                    string group = null;

                    // An optional "group" entry in the link data becomes the group header for this
                    // item.
                    if (link.LinkData != null && link.LinkData.ContainsKey("group"))
                    {
                        group = (string)link.LinkData["group"];
                    }

					try
					{
						if (!String.IsNullOrEmpty(link.Link) && link.Link.StartsWith("amsdms://"))
						{
                            if (string.Equals(link.Link, "amsdms://searchfolder", StringComparison.InvariantCulture) ||
                                 link.Link.StartsWith("amsdms://searchfolder/", StringComparison.InvariantCulture) ||
                                 link.Link.StartsWith("amsdms://searchfolder?", StringComparison.InvariantCulture))
                            {
                                items.Add(new ListViewItemDataContainer(link.Caption, link.Link, Properties.Resources.Search, group));
                            }
                            else
                            {
                                items.Add(new ListViewItemDataContainer(link.Caption, link.Link, Properties.Resources.Folder, group));
                            }
						    succeded = true;
						}
						else if (link.Caption == ".." && link.Type == PreviewLinkType.LocalFolder)
						{
                            // ".." entries from folder browsing get the go-to-parent icon.
                            items.Add(new ListViewItemDataContainer(link.Caption, link.Link, Properties.Resources.GoToParentFolderHSIcon, group));
                            succeded = true;
						}
						else
						{
							// For foreign storage, the provider is the first other plug-in whose
							// DmsIsSupported accepts the DMS name; failing that, it is this window
							// when the name is "draderex", otherwise none. Example: with _dms "x"
							// and no plug-in for "x", prov stays null and the link gets the
							// DocLinkX fallback icon. Non-foreign links always use this window.
							IPreviewIconProvider prov = (String.Equals(dms, "draderex", StringComparison.OrdinalIgnoreCase) ? this : null);
							if (link.Type == PreviewLinkType.ForeignStorage)
							{
								prov = (from IPreviewIconProvider p in PlugIn.GetPlugIns<IPreviewIconProvider>() where p != this && p.DmsIsSupported(dms) select p).FirstOrDefault() ?? prov;
							}
							else
							{
								prov = this;
							}

							if (prov != null)
							{
								// restrict time spent by rendering the icons to 2 seconds in total
								int iTimeout = Math.Min(500, timeout);
								int timeTaken;
								ListViewItemDataContainer item = prov.ProvideIcon(link, iTimeout, out timeTaken);
								// The budget starts at 2000, and each call may use at most 500 ms
								// or the remaining budget. Afterwards the budget drops by 500
								// minus the reported time and never goes below 250. A call
								// reporting 100 leaves 2000 - 400 = 1600; one reporting 500 leaves
								// 2000; later calls always get at least 250.
								timeout -= 500 - timeTaken;
								timeout = Math.Max(timeout, 250);

                                // A provider may return null. The link then counts as handled, so
                                // no fallback is added, and it is left out of the list.
                                if (item != null)
                                {
                                    item.Group = group;
                                    items.Add(item);
                                }
								succeded = true;
							}
						}
					}
					catch (Exception ex)
					{
						// An error on one link is traced, and that link gets the DocLinkX fallback
						// icon instead of stopping the whole list.
						System.Diagnostics.Trace.WriteLine(ex);
					}

					if (!succeded)
					{
                        items.Add(new ListViewItemDataContainer(link.Caption, link.Link, Properties.Resources.DocLinkX, group));
					}
				}

                // Control.BeginInvoke queues the result on the UI thread without waiting, so the
                // worker ends at once.
                BeginInvoke(new ShowFileListCallbackDelegate(this._ShowFileListCallback), new object[] { previewData, items.ToArray() });
			}
			catch (Exception ex)
			{
				DiagnosticsManager.LogError(ex);
			}
		}

		private delegate void ShowFileListCallbackDelegate(PreviewData previewData, ListViewItemDataContainer[] items);

        /// <summary>
        /// Rebuilds the list on the UI thread from the prepared items, unless another preview has
        /// become active in the meantime. It replaces the image list, switches between a plain list
        /// and a grouped details view, adds the limit notice row, and restores the current
        /// selection.
        /// </summary>
        private void _ShowFileListCallback(PreviewData previewData, ListViewItemDataContainer[] items)
        {
            try
            {
                if (previewData != PlugIn.PreviewEventProcessor.ActivePreviewData)
                {
                    return;
                }

                // Marshals itself to the UI thread when called from another thread; the second
                // call repeats the stale-preview check.
                if (this.InvokeRequired)
                {
                    this.Invoke(new ShowFileListCallbackDelegate(this._ShowFileListCallback), new object[] { previewData, items });
                }
                else
                {
                    lock (_lockObject)
                    {
                        this.listViewPreview.BeginUpdate();
                        try
                        {
                            ExtendedPreviewData extPreviewData = previewData as ExtendedPreviewData;
                            this.listViewPreview.Clear();

                            // The previous image list is disposed before a new one is built, since
                            // each rebuild appends one image per icon.
                            if (this.listViewPreview.SmallImageList != null)
                            {
                                this.listViewPreview.SmallImageList.Dispose();
                            }

                            this.listViewPreview.MultiSelect = (extPreviewData != null && extPreviewData.MultiSelectSupported);

                            ImageList newimageList;
                            // From version 9.5.0 on, the image size follows display scaling: a
                            // scale factor of 1.5 gives (int)(16 * 1.5) = 24 pixel images. Older
                            // versions keep the ImageList default size.
                            if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                            {
                                int size = (int)(16f * draderex.Menu.Core.Foundation.DpiHelper.GetDisplayScaleFactor(IntPtr.Zero));
                                newimageList = new ImageList() { ImageSize = new Size(size, size) };
                            }
                            else
                            {
                                newimageList = new ImageList();
                            }

                            this.listViewPreview.SmallImageList = newimageList;
                            

                            // Image 0 is the fallback from the bitmap strip. Items are created
                            // with image index 0, so an item without its own icon shows it; the
                            // items' own icons start at index 1.
                            newimageList.Images.Add(this._imageListListViewIcons.Images[2]);
                            int index = 1;

                            // If any item has a group, the list switches to Details view with
                            // groups shown, which needs a single column without a header. Without
                            // groups, the plain List view is used.
                            if (items.Any(i => !String.IsNullOrEmpty(i.Group)))
                            {
                                this.listViewPreview.View = View.Details;
                                this.listViewPreview.ShowGroups = true;
                                this.listViewPreview.HeaderStyle = ColumnHeaderStyle.None;
                                this.listViewPreview.Columns.Clear();
                                this.listViewPreview.Groups.Clear();

                                if (this.listViewPreview.Columns.Count != 1)
                                {
                                    this.listViewPreview.Columns.Clear();
                                    this.listViewPreview.Columns.Add(new ColumnHeader() { Text = Properties.Resources.Documents, Width = -1 });
                                }
                            }
                            else
                            {
                                this.listViewPreview.View = View.List;
                                this.listViewPreview.ShowGroups = false;
                                this.listViewPreview.HeaderStyle = ColumnHeaderStyle.None;
                                this.listViewPreview.Columns.Clear();
                                this.listViewPreview.Groups.Clear();
                            }

                            // Groups follow runs of adjacent items: an item joins the previous
                            // group when its name matches, ignoring case, and a different name
                            // creates a new group. Example: the names A, a, B, A give a group "A"
                            // with two items, then "B", then a second group "A".
                            ListViewGroup lastGroup = null;
                            foreach (ListViewItemDataContainer dataContainer in items)
                            {
                                ListViewItem item = new ListViewItem(dataContainer.Caption, 0);
                                item.ToolTipText = dataContainer.Link;

                                var icon = dataContainer.Icon;

                                if (icon != null)
                                {
                                    newimageList.Images.Add(icon);
                                    item.ImageIndex = index;
                                    ++index;
                                }
                                
                                if (dataContainer.Group != null)
                                {
                                    if (lastGroup == null || !String.Equals(dataContainer.Group, lastGroup.Name, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        lastGroup = new ListViewGroup(dataContainer.Group, dataContainer.Group);
                                        this.listViewPreview.Groups.Add(lastGroup);
                                    }
                                }
                                else
                                {
                                    // An item without a group ends the run, so a later item with
                                    // the same name as before gets a new group.
                                    lastGroup = null;
                                }

                                item.Group = lastGroup;

                                this.listViewPreview.Items.Add(item);
                            }

                            // A limited preview gets one extra row, keyed "DocumentListLimited",
                            // with a warning icon. It shows the shown and total counts in its own
                            // "Notice" group, and SelectedIndexChanged keeps it from staying
                            // selected.
                            if (extPreviewData != null && extPreviewData.DocumentListLimited)
                            {
                                this.listViewPreview.SmallImageList.Images.Add(Properties.Resources.WarningHS);
                                // index++ uses the slot the warning image just took, one past the
                                // last item icon.
                                var item = this.listViewPreview.Items.Add("DocumentListLimited", String.Format(Properties.Resources.Only__0__of__1__documents_shown_, extPreviewData.Links.Length, extPreviewData.DocumentCount), index++);
                                item.Group = this.listViewPreview.Groups.Add("DocumentListLimited", Properties.Resources.Notice);
                                item.ToolTipText = Properties.Resources.NoticeDocumentListLimitedToolTip;
                            }

                            if (this.listViewPreview.Items.Count > 0)
                            {
                                // Selects and focuses the current link, which relies on
                                // CurrentLinkIndex being a valid row index.
                                this.listViewPreview.Items[previewData.CurrentLinkIndex].Selected = true;
                                this.listViewPreview.FocusedItem = this.listViewPreview.Items[previewData.CurrentLinkIndex];
                            }
                            if (this.listViewPreview.Columns.Count == 1)
                            {
                                // Width -1 sizes the single column to its longest item once all
                                // rows exist.
                                this.listViewPreview.Columns[0].Width = -1;
                            }

                            this.listViewPreview.Visible = true;
                        }
                        finally
                        {
                            this.listViewPreview.EndUpdate();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticsManager.LogError(ex);
            }
        }

        void IPreviewToolWindow.Reset()
        {
            this._Reset();
        }

		/// <summary>
		/// Forgets the current preview as well as hiding the list, so the next _ShowPreview call
		/// rebuilds, even for the same preview.
		/// </summary>
		void _Reset()
		{
			this._currentPreviewData = null;
			this._InvisiblePreview();
		}

		void IPreviewToolWindow.InvisiblePreview()
		{
			this._InvisiblePreview();
		}

		/// <summary>
		/// Hides and empties the list but keeps _currentPreviewData.
		/// </summary>
		void _InvisiblePreview()
		{
			this.listViewPreview.Visible = false;
			this.listViewPreview.Items.Clear();
		}

        /// <summary>
        /// Builds and shows the document-list context menu for the given target. Visibility of the
        /// four fixed open commands comes from the link type, the selection count and foreign
        /// storage. The dynamic commands from the last menu are replaced with the actions the host
        /// returns for the selection, and then the enabled and highlighted state of the fixed
        /// commands is set. The target goes into each fixed command's Tag for ProcessMenuClick.
        /// </summary>
        private void _ShowContextMenu(NavigationTarget target, Point screenPoint, bool foreignStorage)
        {
            bool multipleSelection = (this.listViewPreview.SelectedIndices != null && this.listViewPreview.SelectedItems.Count > 1);

            // The two open commands are shown only for a single link that is not a folder and not
            // in foreign storage. The folder commands are shown only for a single local folder
            // other than "..", and Open folder also needs linked-folder browsing.
            MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].Visible = (!foreignStorage &&
                                                                              !multipleSelection &&
                                                                              !(_currentPreviewData.CurrentLink.Type == PreviewLinkType.LocalFolder));

            MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].Visible = (!foreignStorage &&
                                                                              !multipleSelection &&
                                                                              !(_currentPreviewData.CurrentLink.Type == PreviewLinkType.LocalFolder));

            MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].Visible = (PlugIn.PreviewEventProcessor.BrowseLinkedFolders && !foreignStorage &&
                                                                              !multipleSelection &&
                                                                              (_currentPreviewData.CurrentLink.Type == PreviewLinkType.LocalFolder && _currentPreviewData.CurrentLink.Caption != ".."));

            MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].Visible = (!foreignStorage &&
                                                                                               !multipleSelection &&
                                                                                               (_currentPreviewData.CurrentLink.Type == PreviewLinkType.LocalFolder && _currentPreviewData.CurrentLink.Caption != ".."));
            
            IToolbar tools = MenuProvider.ToolbarsManager.Tools;
            IToolbar popup = (MenuProvider.ToolbarsManager.Tools["DocumentListContextFile"] as IToolGroup).Tools;

            // Dynamic tools from the last menu are removed from both the popup and the manager's
            // tool collection. Iterating backwards keeps the indices valid while items are
            // removed.
            for (int i = popup.Count - 1; i >= 0; --i)
            {
                string key = popup[i].Key;
                if (key.StartsWith("DocumentListDynamic_", StringComparison.InvariantCultureIgnoreCase))
                {
                    popup.Remove(popup[key]);
                    tools.Remove(tools[key]);
                }
            }


            ExternalEventData message = new ExternalEventData("getforeignstorageactions", Guid.NewGuid().ToString("b"));
            
            bool fillEvent = false;
            // Session proxy version 4.2.11.1090 gets only the current link's foreignid; every
            // other version gets the full selection data from _AddSelectedPreviewsToEvent.
            if (DRADEREXSessionProxy.Version != new Version(4, 2, 11, 1090))
            {
                fillEvent = this._AddSelectedPreviewsToEvent(message);
            }
            else
            {
                fillEvent = true;
                message.Add("foreignid", _currentPreviewData.CurrentLink.ForeignId);
            }

            bool defaultTool = false;
            if (fillEvent)
            {
                ExternalEventData resultMessage;
                // Dynamic commands are added only for an answer with a non-empty "actions"
                // parameter set. A failed or empty answer leaves just the fixed commands.
                if (DRADEREXSessionProxy.SendExternalMessageWithResult(_currentPreviewData.ParentWindow, message, out resultMessage) && resultMessage != null && resultMessage["actions"] != null && resultMessage["actions"].Parameters != null && resultMessage["actions"].Parameters.Count > 0)
                {
                    bool first = true;
                    foreach (ExternalEventDataValue actionData in resultMessage["actions"].Parameters.Values)
                    {
                        // Each action becomes a tool keyed "DocumentListDynamic_" plus its
                        // actionid, captioned by "caption" or, without one, by that key.
                        string actionKey = "DocumentListDynamic_" + ((String)actionData.Parameters["actionid"]);
                        string caption = ((actionData.Parameters["caption"] != null) ? (String)actionData.Parameters["caption"] : actionKey);
                        ITool newTool;

                        // A "checked" entry makes a check-state tool, checked when the value is
                        // "true", ignoring case.
                        if (actionData.Parameters.ContainsKey("checked"))
                        {
                            newTool = popup.CreateToolState(actionKey, caption, ("true".Equals((String)actionData.Parameters["checked"], StringComparison.InvariantCultureIgnoreCase)), 100, false);
                            ((IToolState)newTool).StateDisplayStyle = ToolStateDisplayStyle.ShowCheck;
                        }
                        else
                        {
                            newTool = popup.CreateTool(actionKey, caption, 100, false);
                        }

                        if (actionData.Parameters.ContainsKey("enabled"))
                        {
                            // The tool is enabled unless "enabled" is "false", ignoring case; any
                            // other value, or no entry, enables it.
                            newTool.Enabled = !("false".Equals((String)actionData.Parameters["enabled"], StringComparison.InvariantCultureIgnoreCase));
                        }
                        else
                        {
                            newTool.Enabled = true;
                        }

                        // Tag keeps the action data, so ProcessMenuClick can send the action when
                        // the tool is clicked.
                        newTool.Tag = actionData;
                        // The first dynamic action always starts a group; later ones do so only
                        // when "firstingroup" is "true".
                        popup[actionKey].IsFirstInGroup = first || (actionData.Parameters.ContainsKey("firstingroup") && "true".Equals((String)actionData.Parameters["firstingroup"], StringComparison.InvariantCultureIgnoreCase));

                        // Only the first enabled action with a "default" key is considered. It is
                        // highlighted when the value is "true", and defaultTool is set either way,
                        // so later actions and the fixed commands are not highlighted.
                        if (actionData.Parameters.ContainsKey("default") && newTool.Enabled && !defaultTool)
                        {
                            newTool.DisplayHighlighted = "true".Equals((String)actionData.Parameters["default"], StringComparison.InvariantCultureIgnoreCase);
                            defaultTool = true;
                        }

                        first = false;
                    }
                }
            }

            // Foreign storage disables and unhighlights all four fixed commands, leaving only the
            // host's actions.
            if (foreignStorage)
            {
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].DisplayHighlighted = false;
            }
            else if (target.TargetType == NavigationTargetType.DRADEREXLinkURL)
            {
                // Link URLs open internally: both open commands are enabled for a single
                // selection. The one matching the default click behaviour is highlighted, unless a
                // host action is the default.
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].Enabled = !multipleSelection;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].DisplayHighlighted = (!defaultTool && PlugIn.EnvironmentInfo.DefaultClickBehavior == ClickBehavior.OpenDocument);
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].Enabled = !multipleSelection;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].DisplayHighlighted = (!defaultTool && PlugIn.EnvironmentInfo.DefaultClickBehavior == ClickBehavior.OpenWindow);

                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].DisplayHighlighted = false;
            }
            else if (target.TargetType == NavigationTargetType.LocalFolder)
            {
                // For a local folder, Open folder follows the browsing setting, and Open folder in
                // new window is disabled for "..". The command that fits the browsing setting is
                // highlighted, unless a host action is the default.
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].Enabled = PlugIn.PreviewEventProcessor.BrowseLinkedFolders;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].DisplayHighlighted = (!defaultTool && PlugIn.PreviewEventProcessor.BrowseLinkedFolders);
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].Enabled = (_currentPreviewData.CurrentLink.Caption != "..");
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].DisplayHighlighted = (!defaultTool && !PlugIn.PreviewEventProcessor.BrowseLinkedFolders);
            }
            else
            {
                // Any other target can open only in a new window.
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].Enabled = !multipleSelection;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].DisplayHighlighted = !defaultTool;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].DisplayHighlighted = false;
            }

            MenuProvider.ToolbarsManager.Tools["DocumentListOpen"].Tag = target;
            MenuProvider.ToolbarsManager.Tools["DocumentListOpenInNewWindow"].Tag = target;
            MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolder"].Tag = target;
            MenuProvider.ToolbarsManager.Tools["DocumentListOpenFolderInNewWindow"].Tag = target;

            IToolGroup popup2 = (MenuProvider.ToolbarsManager.Tools["DocumentListContextFile"] as IToolGroup);
            if (popup2 != null)
            {
                // The popup is shown only if some visible tool other than client settings is
                // present, so a menu holding only that entry is not shown.
                if (popup2.Tools.Any(t => t.Visible == true && t.Key != "DocumentListClientSettings"))
                {
                    MenuProvider.ToolbarsManager.ShowPopup("DocumentListContextFile", screenPoint);
                }
            }
        }

        /// <summary>
        /// Copies another preview window's index change into this list. It does nothing while
        /// hidden, for its own events, or when that index is already the only selection. The flag
        /// keeps the resulting SelectedIndexChanged from raising PreviewIndexChanged again.
        /// </summary>
        private void PreviewIndexChangedHandler(object sender, PreviewIndexChangedArgs e)
        {
            lock (_lockObject)
            {
                if (!this.Visible)
                {
                    return;
                }

                if (sender != this)
                {
                    if (this.listViewPreview.SelectedIndices != null && this.listViewPreview.SelectedIndices.Count == 1 && this.listViewPreview.SelectedIndices[0] == e.NewIndex)
                    {
                        return;
                    }

                    this._disablePreviewIndexChanged = true;


                    this.listViewPreview.SelectedItems.Clear();
                    // e.NewIndex is used directly as a row index, so it must be below the list's
                    // item count.
                    this.listViewPreview.Items[e.NewIndex].Selected = true;
                    this.listViewPreview.FocusedItem = this.listViewPreview.Items[e.NewIndex];
                    this._disablePreviewIndexChanged = false;
                }
            }
        }

        /// <summary>
        /// Raises PreviewIndexChanged unless no handler is attached or a synced change is in
        /// progress.
        /// </summary>
        protected void OnPreviewIndexChanged(int newIndex)
        {
            if (this.PreviewIndexChanged != null && !this._disablePreviewIndexChanged)
            {
                this.PreviewIndexChanged(this, new PreviewIndexChangedArgs(newIndex));
            }
        }
        /// <summary>
        /// Maps the current link to a NavigationTarget. File URIs are expanded to a full path; a
        /// link that is not an absolute URI makes the Uri constructor throw and is kept as it is.
        /// Local folders map to folder targets, and hyperlinks and web links open their raw link
        /// text in a window. Other non-foreign links open internally when
        /// _LinkOpenInternalIsSupported allows it, and everything else opens as a document; with no
        /// links, the target is Invalid.
        /// </summary>
        private NavigationTarget _CreateCurrentNavigationTarget()
        {
            if (_currentPreviewData != null && _currentPreviewData.Links != null)
            {
                string links = _currentPreviewData.CurrentLink.Link;

                try
                {
                    if (new Uri(links).Scheme == Uri.UriSchemeFile)
                    {
                        links = Path.GetFullPath(links);
                    }
                }
                catch
                {
                }

                if (_currentPreviewData.CurrentLink.Type == PreviewLinkType.LocalFolder)
                {
                    return new NavigationTarget(NavigationTargetType.LocalFolder, links, false);
                }
                else if (_currentPreviewData.CurrentLink.Type == PreviewLinkType.Hyperlink)
                {
                    return new NavigationTarget(NavigationTargetType.OpenWindowLink, _currentPreviewData.CurrentLink.Link);
                }
                else if (_currentPreviewData.CurrentLink.Type == PreviewLinkType.WebLink)
                {
                    return new NavigationTarget(NavigationTargetType.OpenWindowLink, _currentPreviewData.CurrentLink.Link);
                }
                else if (_currentPreviewData.CurrentLink.Type != PreviewLinkType.ForeignStorage && this._LinkOpenInternalIsSupported(links))
                {

                    return new NavigationTarget(NavigationTargetType.DRADEREXLinkURL, links, false);
                }
                else
                {
                    return new NavigationTarget(NavigationTargetType.OpenDocument, links, false);
                }
            }

            return new NavigationTarget(NavigationTargetType.Invalid);
        }

        /// <summary>
        /// Decides whether a link can open inside the application. An absolute URI that is not a
        /// file URI is always accepted. A file path is accepted only when its extension, without
        /// the leading dot and ignoring case, is listed in FileTypesOpenInternal; for example
        /// "C:\docs\a.PDF" gives "PDF". A string that is not an absolute URI, or a file without an
        /// extension, is refused.
        /// </summary>
        private bool _LinkOpenInternalIsSupported(string link)
        {
            FileInfo file = null;

            try
            {
                if (new Uri(link).Scheme == Uri.UriSchemeFile)
                {
                    file = new FileInfo(link);
                }
                else
                {
                    return true;
                }
            }
            catch
            {
            }

            if (file == null)
            {
                return false;
            }

            string extension = file.Extension;
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }

            extension = (extension[0] == '.' ? extension.Substring(1) : extension);

            foreach (string ext in PlugIn.PreviewEventProcessor.FileTypesOpenInternal)
            {
                if (ext.Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the default action for the current selection. Like the context menu, it asks the
        /// host for the available actions, then sends the first enabled action whose "default" is
        /// "true" as its own event. If no action ran and the link is not in foreign storage, it
        /// falls back to local navigation: folder browsing, the browser for URL targets, or a new
        /// window otherwise.
        /// </summary>
        private void _ExecuteDocumentDefaultAction()
		{
            ExternalEventData message = new ExternalEventData("getforeignstorageactions", Guid.NewGuid().ToString("b"));
            
            bool fillEvent = false;
            bool executed = false;
            if (DRADEREXSessionProxy.Version != new Version(4, 2, 11, 1090))
            {
                fillEvent = this._AddSelectedPreviewsToEvent(message);
            }
            else
            {
                fillEvent = true;
                message.Add("foreignid", _currentPreviewData.CurrentLink.ForeignId);
            }

            if (fillEvent)
            {
                ExternalEventData resultMessage;
                if (DRADEREXSessionProxy.SendExternalMessageWithResult(_currentPreviewData.ParentWindow, message, out resultMessage) && resultMessage != null && resultMessage["actions"] != null && resultMessage["actions"].Parameters != null && resultMessage["actions"].Parameters.Count > 0)
                {
                    foreach (ExternalEventDataValue actionData in resultMessage["actions"].Parameters.Values)
                    {
                        if (actionData.Parameters.ContainsKey("default"))
                        {
                            bool enabled = (actionData.Parameters.ContainsKey("enabled") ? !("false".Equals((String)actionData.Parameters["enabled"], StringComparison.InvariantCultureIgnoreCase)) : true);
                            String def = (String)actionData.Parameters["default"];

                            if (enabled && !String.IsNullOrEmpty(def) && def.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                            {
                                string actionId = (String)actionData.Parameters["actionid"];
                                // The action's actionid becomes the event name of the new message,
                                // with a fresh braced GUID as event id.
                                message = new ExternalEventData(actionId, Guid.NewGuid().ToString("b"));

                                if (DRADEREXSessionProxy.Version != new Version(4, 2, 11, 1090))
                                {
                                    // All action parameters except "event" and "eventid" are
                                    // copied into the new message, so the host gets back the data
                                    // it sent with the action.
                                    foreach (string key in actionData.Parameters.Keys)
                                    {
                                        if (key != "event" && key != "eventid")
                                        {
                                            message.Add(key, actionData.Parameters[key].Parameter);
                                        }
                                    }
                                }
                                else
                                {
                                    message.Add("actionid", (String)actionData.Parameters["actionid"]);
                                    message.Add("foreignid", _currentPreviewData.CurrentLink.ForeignId);
                                }

                                // Sent without waiting for a result; the loop stops after this
                                // first default action.
                                DRADEREXSessionProxy.SendExternalMessage(_currentPreviewData.ParentWindow, message);
                                executed = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!executed && _currentPreviewData.CurrentLink.Type != PreviewLinkType.ForeignStorage)
            {
                NavigationTarget target = this._CreateCurrentNavigationTarget();
                // With browsing on, a directory target is listed in place instead of being opened.
                if (target.IsDirectory && PlugIn.PreviewEventProcessor.BrowseLinkedFolders)
                {
                    this._ExecuteLocalFolderPreview();
                }
                else if (target.TargetType == NavigationTargetType.Url)
                {
                    // For URL targets, holding Shift at the time of the action opens a new
                    // browser; otherwise the current one is reused.
                    MdiParentForm.BrowserNavigate(target, ((Control.ModifierKeys & Keys.Shift) == 0 ? BrowserNavigateFlag.UseCurrentBrowser : BrowserNavigateFlag.UseNewBrowser));
                }
                else
                {
                    MdiParentForm.BrowserNavigate(target, BrowserNavigateFlag.NewWindow);
                }
            }
        }

        /// <summary>
        /// Copies the selection into an outgoing host message and reports whether there was data to
        /// add. For one selected item, it adds every LinkData entry of the current link except
        /// "event" and "eventid", keeping each entry's type; without LinkData it returns false. For
        /// several items, it adds "docids", a comma-separated list of their DocIds that skips links
        /// without one, and adds each link's entries under "DocId/key". Example: DocIds "A1" and
        /// "B2" give docids "A1,B2" and keys such as "A1/foreignid".
        /// </summary>
        private bool _AddSelectedPreviewsToEvent(ExternalEventData message)
        {
            bool success = false;
            bool multipleSelection = (this.listViewPreview.SelectedIndices != null && this.listViewPreview.SelectedIndices.Count > 1);

            if (!multipleSelection)
            {
                if (this._currentPreviewData.CurrentLink.LinkData != null)
                {
                    success = true;
                    foreach (string key in this._currentPreviewData.CurrentLink.LinkData.Keys)
                    {
                        if (key != "event" && key != "eventid")
                        {
                            message.Add(key, this._currentPreviewData.CurrentLink.LinkData[key].Type, this._currentPreviewData.CurrentLink.LinkData[key].Parameter);
                        }
                    }
                }
            }
            else
            {
                List<PreviewLink> selected = new List<PreviewLink>();
                if (this.listViewPreview.SelectedIndices != null)
                {
                    success = true;
                    foreach (int index in this.listViewPreview.SelectedIndices)
                    {
                        PreviewLink link = this._currentPreviewData.Links[index];
                        if (!String.IsNullOrEmpty(link.DocId))
                        {
                            selected.Add(link);
                        }
                    }

                    // If no selected link has a DocId, docids is empty but the result is still
                    // true.
                    string ids = String.Join(",", selected.Select(sd => sd.DocId));
                    message.Add("docids", ids);

                    foreach (PreviewLink link in selected)
                    {
                        foreach (string key in link.LinkData.Keys)
                        {
                            if (key != "event" && key != "eventid")
                            {
                                message.Add(link.DocId + "/" + key, link.LinkData[key].Parameter);
                            }
                        }
                    }

                }
            }

            return success;
        }

        #region IMenuExtension Member

        /// <summary>
        /// Adds nothing to any menu and returns true.
        /// </summary>
        bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            return true;
        }

        /// <summary>
        /// Handles clicks on the document-list menu tools. The fixed open commands navigate to the
        /// NavigationTarget stored in their Tag, and Open folder browses the current link. Client
        /// settings opens the preview configuration page, and a dynamic tool sends its stored
        /// action to the host. Returns false for these, and true for keys it does not handle or for
        /// a dynamic tool without action data.
        /// </summary>
        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            string key = tool.Key;

            switch (key)
            {
                case "DocumentListOpen":
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.CurrentWindow);
                    break;

                case "DocumentListOpenInNewWindow":
                case "DocumentListOpenFolderInNewWindow":
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.NewWindow);
                    break;

                case "DocumentListOpenFolder":
                    this._ExecuteLocalFolderPreview();
                    break;

                case "DocumentListClientSettings":
                    MdiParentForm.BrowserNavigate(new NavigationTarget(NavigationTargetType.Url, @"amsconfig://show/PreviewEventProcessor"), BrowserNavigateFlag.NewWindow);
                    break;

                default:

                    if (tool.Key.StartsWith("DocumentListDynamic_", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ExternalEventDataValue actionData = tool.Tag as ExternalEventDataValue;
                        if (actionData != null)
                        {
                            // Built the same way as in _ExecuteDocumentDefaultAction: the actionid
                            // is the event name, followed by all parameters except "event" and
                            // "eventid". For version 4.2.11.1090, the message instead carries only
                            // actionid and foreignid.
                            ExternalEventData message = new ExternalEventData((String)actionData.Parameters["actionid"], Guid.NewGuid().ToString("b"));
                            

                            if (DRADEREXSessionProxy.Version != new Version(4, 2, 11, 1090))
                            {
                                foreach (string key1 in actionData.Parameters.Keys)
                                {
                                    if (key1 != "event" && key1 != "eventid")
                                    {
                                        message.Add(key1, actionData.Parameters[key1].Parameter);
                                    }
                                }
                            }
                            else
                            {
                                message.Add("actionid", (String)actionData.Parameters["actionid"]);
                                message.Add("foreignid", _currentPreviewData.CurrentLink.ForeignId);
                            }

                            DRADEREXSessionProxy.SendExternalMessage(_currentPreviewData.ParentWindow, message);
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        #endregion



        #region IPlugInPreviewHandler Members

        /// <summary>
        /// Subscribes to PreviewIndexChanged on every other preview tool window, so a selection
        /// made there is applied here.
        /// </summary>
        public void Register(IPlugInManager plugInManager)
        {
            foreach (IPreviewToolWindow toolWindow in plugInManager.GetPlugIns<IPreviewToolWindow>())
            {
                if (toolWindow != this)
                {
                    toolWindow.PreviewIndexChanged += new EventHandler<PreviewIndexChangedArgs>(this.PreviewIndexChangedHandler);
                }
            }
            // The DMS name is read once at registration; the drag, context-menu and icon decisions
            // all compare it against "draderex".
            this._dms = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_SYSTEM", null);

            // From here on, OnVisibleChanged reloads the active preview.
            _initialized = true;
        }


        #endregion

        #region Drag and Drop

        /// <summary>
        /// Window handle currently registered for OLE drops, or zero when none is registered.
        /// </summary>
        private IntPtr _dropWnd = IntPtr.Zero;
        /// <summary>
        /// Registers or unregisters the handle as an OLE drop target, always on the UI thread;
        /// calls from other threads are marshalled and wait for the result.
        /// </summary>
        private void RegisterDropTarget(IntPtr hwnd, bool register)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action<IntPtr, bool>)this.RegisterDropTarget, new object[] { hwnd, register });
                return;
            }

            if (register)
            {
                this.OleAcceptDrops(hwnd);
            }
            else
            {
                this.OleUnacceptDrops();
            }
        }


        /// <summary>
        /// Any earlier handle is unregistered first, so at most one handle is registered; a zero
        /// handle only unregisters.
        /// </summary>
        private void OleAcceptDrops(IntPtr hwnd)
        {
            if (_dropWnd != IntPtr.Zero)
            {
                OleUnacceptDrops();
            }

            if (hwnd != IntPtr.Zero)
            {
                System.Runtime.InteropServices.HandleRef hwndRef = new System.Runtime.InteropServices.HandleRef(this, hwnd);
                DalreRel.Win.MenuApp.FileDrop.FileDropTarget.RegisterWindowForDragDrop(hwndRef, this);
                this._dropWnd = hwnd;
            }
        }

        /// <summary>
        /// Errors from unregistering are ignored, and _dropWnd is cleared in every case, so
        /// IsDropApplicable becomes false.
        /// </summary>
        private void OleUnacceptDrops()
        {
            if (this._dropWnd != IntPtr.Zero)
            {
                try
                {
                    System.Runtime.InteropServices.HandleRef hwndRef = new System.Runtime.InteropServices.HandleRef(this, this._dropWnd);
                    DalreRel.Win.MenuApp.FileDrop.FileDropTarget.UnregisterWindowForDragDrop(hwndRef);
                }
                catch
                {
                }
                finally
                {
                    this._dropWnd = IntPtr.Zero;
                }
            }
        }

        #region IDropTargetControl Member

        /// <summary>
        /// True while a handle is registered for drops.
        /// </summary>
        bool DalreRel.Win.MenuApp.FileDrop.IDropTargetControl.IsDropApplicable
        {
            get
            {
                return (this._dropWnd != IntPtr.Zero);
            }
        }

        /// <summary>
        /// The drop interface members forward to the active MDI child form, or its managing parent,
        /// when that form implements IDropTargetControl and accepts drops. This window only passes
        /// the calls on and handles no drop itself.
        /// </summary>
        void DalreRel.Win.MenuApp.FileDrop.IDropTargetControl.Activate()
        {
            DalreRel.Win.MenuApp.FileDrop.IDropTargetControl prov = MdiChildFormHelper.GetSelfOrManagingParent(MdiManager.ActiveMdiChildForm) as DalreRel.Win.MenuApp.FileDrop.IDropTargetControl;
            if (prov != null && prov.IsDropApplicable)
            {
                prov.Activate();
            }
        }

        /// <summary>
        /// Refuses the drag when no such target exists or it does not accept drops.
        /// </summary>
        bool DalreRel.Win.MenuApp.FileDrop.IDropTargetControl.DragEnter(string fileName)
        {
            DalreRel.Win.MenuApp.FileDrop.IDropTargetControl prov = MdiChildFormHelper.GetSelfOrManagingParent(MdiManager.ActiveMdiChildForm) as DalreRel.Win.MenuApp.FileDrop.IDropTargetControl;
            return (prov != null && prov.IsDropApplicable && prov.DragEnter(fileName));
        }

        void DalreRel.Win.MenuApp.FileDrop.IDropTargetControl.DragLeave()
        {
            DalreRel.Win.MenuApp.FileDrop.IDropTargetControl prov = MdiChildFormHelper.GetSelfOrManagingParent(MdiManager.ActiveMdiChildForm) as DalreRel.Win.MenuApp.FileDrop.IDropTargetControl;
            if (prov != null && prov.IsDropApplicable)
            {
                prov.DragLeave();
            }
        }

        bool DalreRel.Win.MenuApp.FileDrop.IDropTargetControl.DragOver()
        {
            DalreRel.Win.MenuApp.FileDrop.IDropTargetControl prov = MdiChildFormHelper.GetSelfOrManagingParent(MdiManager.ActiveMdiChildForm) as DalreRel.Win.MenuApp.FileDrop.IDropTargetControl;
            return (prov != null && prov.IsDropApplicable && prov.DragOver());
        }

        void DalreRel.Win.MenuApp.FileDrop.IDropTargetControl.DragDrop(DalreRel.Win.MenuApp.FileDrop.DropItem[] dropItems)
        {
            DalreRel.Win.MenuApp.FileDrop.IDropTargetControl prov = MdiChildFormHelper.GetSelfOrManagingParent(MdiManager.ActiveMdiChildForm) as DalreRel.Win.MenuApp.FileDrop.IDropTargetControl;
            if (prov != null && prov.IsDropApplicable)
            {
                prov.DragDrop(dropItems);
            }
        }

        #endregion

        #endregion

        #region IPreviewIconProvider Member

        /// <summary>
        /// Accepts an empty DMS name or "draderex", ignoring case. _PrepareShowFileList leaves this
        /// window out when it searches the other plug-ins.
        /// </summary>
        bool IPreviewIconProvider.DmsIsSupported(string dmsName)
        {
            if (String.IsNullOrEmpty(dmsName))
            {
                return true;
            }

            return String.Equals(dmsName, "draderex", StringComparison.InvariantCultureIgnoreCase);
        }

        ListViewItemDataContainer IPreviewIconProvider.ProvideIcon(PreviewLink previewLink, int timeout, out int time)
        {
            string loc = previewLink.Link;
            string foreignId = previewLink.ForeignId;

            if (!String.IsNullOrEmpty(foreignId) && DRADEREXSessionProxy.Version >= new Version(4, 2, 14, 0))
            {
                // Invoke waits for the UI thread, so the link has been updated before Link and
                // ForeignId are read again.
                this.Invoke(new UpdateDocInfoDelegate(this._UpdateDocInfo), new object[] { previewLink });
                loc = previewLink.Link;
                foreignId = previewLink.ForeignId;
            }

            int timeTaken = timeout;
            Icon icon = PlugIn.EnvironmentInfo.GetAssociatedIconForFile(loc, false, ref timeTaken);
            time = timeTaken;
            return new ListViewItemDataContainer(previewLink.Caption, loc, icon);
        }

        private delegate void UpdateDocInfoDelegate(PreviewLink previewLink);

        /// <summary>
        /// Resolves a document whose ForeignId is a GUID: it sends "preview.getdocumentpath" to the
        /// host with the GUID, in "D" format, as event id. A returned path replaces Link and clears
        /// ForeignId. A ForeignId that is not a GUID leaves the link unchanged.
        /// </summary>
        private void _UpdateDocInfo(PreviewLink previewLink)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateDocInfoDelegate(this._UpdateDocInfo), new object[] { previewLink });
                return;
            }

            string loc = previewLink.Link;
            string foreignId = previewLink.ForeignId;

            Guid workdocid = Guid.Empty;
            try
            {
                workdocid = new Guid(foreignId);
            }
            catch (FormatException) { }
            catch (OverflowException) { }

            if (workdocid != Guid.Empty)
            {
                // ask DRADEREX to provide document path
                ExternalEventData message2 = new ExternalEventData("preview.getdocumentpath", workdocid.ToString("D"));
                ExternalEventData result2;
                if (DRADEREXSessionProxy.SendExternalMessageWithResult(IntPtr.Zero, message2, out result2) && result2 != null)
                {
                    string path = (string)result2["documentpath"];
                    if (!string.IsNullOrEmpty(path))
                    {
                        loc = path;

                        // overwrite previewlink data
                        previewLink.Link = loc;
                        previewLink.ForeignId = null;

                        // The file is handed to TempFileManager only when it exists and the host
                        // marks it with "removeafteruse" set to "true".
                        if (File.Exists(loc))
                        {
                            string removeAfterUse = (string)result2["removeafteruse"];

                            if (removeAfterUse != null && removeAfterUse.Equals("true", StringComparison.OrdinalIgnoreCase))
                            {
                                TempFileManager.Register(loc);
                            }
                        }
                    }
                }
            }
        }


        #endregion
    }

}
