/*
 * Shows a folder on disk as an editable tree and keeps the two in step in both directions. Setting
 * BasePath scans the folder into nodes, then starts a FileSystemWatcher whose events are
 * marshalled to the UI thread and patch the tree in place. Each node's Key is its path relative to
 * the base folder in lowercase, and lookups walk these keys. Drag and drop, label edits, Insert
 * and Delete keys change the disk first. The tree's own copy, move and new-folder operations
 * switch the watcher off while they touch the disk and add or move the node themselves, so the
 * watcher does not report the same change a second time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;

using syneNor.Win32.Interop;


namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Tree control tied to one base folder: every node stands for a file or folder below it, and
    /// its Tag holds a NavigationTarget that the handlers cast without checking.
    /// </summary>
    public class FileSystemTree : UltraTree, IDisposable
    {
        /// <summary>
        /// Root folder of the tree; null when no folder is shown.
        /// </summary>
        string _basePath;
        /// <summary>
        /// Length of _basePath plus one, so Substring in _CreateKeyFromPath skips the root and the
        /// separator after it.
        /// </summary>
        int _basePathLen;
        /// <summary>
        /// Watches the base folder and all subfolders; it is replaced whenever BasePath changes and
        /// is switched off around the tree's own disk operations.
        /// </summary>
        System.IO.FileSystemWatcher _fsWatcher;
        /// <summary>
        /// Paints the drop marker and remembers the node and line position under the pointer that
        /// DragDrop reads on drop.
        /// </summary>
        UltraTree_DropHightLight_DrawFilter_Class _drawFilter;


        /// <summary>
        /// Raised for each file or folder the watcher reports as created, after its node is added.
        /// Items that the tree creates itself are not reported, because the watcher is off while it
        /// creates them.
        /// </summary>
        public event EventHandler<FileSystemTreeEventArgs> Added;


        /// <summary>
        /// Carries the full path of a newly created file or folder.
        /// </summary>
        public class FileSystemTreeEventArgs : EventArgs
        {
            public string File { get; set; }

            public FileSystemTreeEventArgs(string file)
            {
                this.File = file;
            }
        }


        /// <summary>
        /// Wires the label-edit and drag-and-drop handlers and installs the drop-highlight draw
        /// filter. The tree stays empty until BasePath is set.
        /// </summary>
        public FileSystemTree()
        {
            this.AllowDrop = true;
            this.AfterLabelEdit += new AfterNodeChangedEventHandler(FileSystemTree_AfterLabelEdit);
            this.SelectionDragStart += new EventHandler(FileSystemTree_SelectionDragStart);
            this.DragOver += new DragEventHandler(FileSystemTree_DragOver);
            this.DragDrop += new DragEventHandler(FileSystemTree_DragDrop);
            this.QueryContinueDrag += new QueryContinueDragEventHandler(FileSystemTree_QueryContinueDrag);
            this.DragLeave += new EventHandler(FileSystemTree_DragLeave);

            this._drawFilter = new UltraTree_DropHightLight_DrawFilter_Class();
            this.DrawFilter = _drawFilter;
            // The filter raises Invalidate when the drop marker changes, and the tree repaints in
            // response.
            this._drawFilter.Invalidate += new EventHandler(UltraTree_DropHightLight_DrawFilter_Invalidate);
            // The filter asks for each hovered node which drop positions it allows; the answer
            // sets how the pointer height maps to above, on or below.
            this._drawFilter.QueryStateAllowedForNode += new UltraTree_DropHightLight_DrawFilter_Class.QueryStateAllowedForNodeEventHandler(UltraTree_DropHightLight_DrawFilter_QueryStateAllowedForNode);
        }


        /// <summary>
        /// Also disposes the watcher so that no more change events reach a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._fsWatcher != null)
                {
                    this._fsWatcher.Dispose();
                    this._fsWatcher = null;
                }
            }

            base.Dispose(disposing);
        }


        public string BasePath
        {
            get
            {
                return this._basePath;
            }
            // Rebuilds the tree for the new folder. A null value leaves an empty tree with no
            // watcher. Any failure is logged and not thrown, and the tree may then hold only part
            // of the folder.
            set
            {
                try
                {
                    this._basePath = value;

                    // Stops the old watcher before the nodes are cleared, so that no event for the
                    // previous folder lands in the new tree.
                    if (this._fsWatcher != null)
                    {
                        this._fsWatcher.Dispose();
                        this._fsWatcher = null;
                    }

                    this.Nodes.Clear();

                    if (this._basePath != null)
                    {
                        // Example: base "C:\Fav" has length 6, so _basePathLen is 7 and
                        // "C:\Fav\Tools\a.lnk" gets the key "tools\a.lnk".
                        this._basePathLen = this._basePath.Length + 1;

                        // Creates the folder if it is missing, so the scan and the watcher always
                        // have a folder to work on.
                        System.IO.Directory.CreateDirectory(this._basePath);
                        _RecursiveMenuIterateDirectory(new System.IO.DirectoryInfo(this._basePath), this.Nodes);

                        // The watcher starts only after the full scan, so events during the scan
                        // are not seen. Events for items the scan already added are skipped
                        // because those keys exist.
                        this._fsWatcher = new System.IO.FileSystemWatcher();
                        // SynchronizingObject makes the watcher raise its events on this control's
                        // UI thread, so the handlers can touch nodes directly.
                        this._fsWatcher.SynchronizingObject = this;
                        this._fsWatcher.NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName | System.IO.NotifyFilters.Attributes | System.IO.NotifyFilters.LastWrite;
                        this._fsWatcher.Path = this._basePath;
                        this._fsWatcher.IncludeSubdirectories = true;
                        // Deleted, Changed and Created share one handler, which branches on
                        // ChangeType; Renamed needs the old path and has its own handler.
                        this._fsWatcher.Deleted += new System.IO.FileSystemEventHandler(_fsWatcher_Changed);
                        this._fsWatcher.Renamed += new System.IO.RenamedEventHandler(_fsWatcher_Renamed);
                        this._fsWatcher.Changed += new System.IO.FileSystemEventHandler(_fsWatcher_Changed);
                        this._fsWatcher.Created += new System.IO.FileSystemEventHandler(_fsWatcher_Changed);
                        this._fsWatcher.EnableRaisingEvents = true;
                    }
                }
                catch (Exception ex)
                {
                    PlugIn.DiagnosticsManager.LogError(String.Format("Setting property 'BasePath' to '{0}' on FileSystemTree failed:\r\n{1}", value, ex));
                }
            }
        }


        /// <summary>
        /// Creates the folder under the first selected node. When that node is a file, the folder
        /// goes to the file's parent, and a file at the top level has a null parent, which means
        /// the base folder.
        /// </summary>
        public void NewFolder()
        {
            UltraTreeNode parentNode = this.SelectedNodes.Count > 0 ? this.SelectedNodes[0] : null;

            if (parentNode != null)
            {
                if (!((NavigationTarget)parentNode.Tag).IsDirectory)
                {
                    _NewFolder(parentNode.Parent);
                    return;
                }
            }

            _NewFolder(parentNode);
        }


        /// <summary>
        /// Deletes the active node's item on disk; the watcher's Deleted event then removes the
        /// node.
        /// </summary>
        public void Delete(bool permanent)
        {
            UltraTreeNode node = this.ActiveNode;
            if (node != null)
            {
                _Delete(node, permanent);
            }
        }


        /// <summary>
        /// Starts label editing on the active node. The rename on disk happens in
        /// FileSystemTree_AfterLabelEdit.
        /// </summary>
        public void Rename()
        {
            UltraTreeNode node = this.ActiveNode;
            if (node != null)
            {
                _Rename(node);
            }
        }


        //  MENU READ iteration / event handling
        void _RecursiveMenuIterateDirectory(System.IO.DirectoryInfo dir, TreeNodesCollection nodes)
        {
            try
            {
                foreach (System.IO.DirectoryInfo childDir in dir.GetDirectories())
                {
                    UltraTreeNode node = _AddDir(nodes, childDir);
                    if (node != null)
                    {
                        _RecursiveMenuIterateDirectory(childDir, node.Nodes);
                    }
                }
                System.IO.FileInfo[] files = dir.GetFiles();
                foreach (System.IO.FileInfo file in dir.GetFiles())
                {
                    UltraTreeNode node = _AddFile(nodes, file);
                }
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(String.Format("Iterating directory '{0}' to create FileSystemTree failed:\r\n{1}", dir, ex));
            }
        }


        /// <summary>
        /// Turns a full path below the base folder into a node key: the relative path in invariant
        /// lowercase. The path must start with the base folder plus a separator, or Substring gives
        /// a wrong key or throws.
        /// </summary>
        string _CreateKeyFromPath(string path)
        {
            return path.Substring(_basePathLen).ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Finds the node collection of the item's parent folder from the key path. If a folder on
        /// that path has no node, for example a hidden one, the event is ignored.
        /// </summary>
        void _fsWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            TreeNodesCollection nodes = _FindParentDirNodeCollection(_CreateKeyFromPath(e.FullPath));
            if (nodes != null)
            {
                switch (e.ChangeType)
                {
                    case System.IO.WatcherChangeTypes.Created:
                        // New file or dir created
                        if (System.IO.File.Exists(e.FullPath))
                        {
                            _AddFile(nodes, new System.IO.FileInfo(e.FullPath));
                        }
                        else if (System.IO.Directory.Exists(e.FullPath))
                        {
                            // _AddDir skips a folder whose key is present already, e.g. one that
                            // the scan of its new parent folder has added before this event.
                            UltraTreeNode node = _AddDir(nodes, new System.IO.DirectoryInfo(e.FullPath));
                            if (node != null)
                            {
                                _RecursiveMenuIterateDirectory(new System.IO.DirectoryInfo(e.FullPath), node.Nodes);
                            }
                        }

                        OnAdded(e.FullPath);
                        break;
                    // Changed also covers attribute changes: an item that becomes hidden loses its
                    // node, and one that becomes visible gains one.
                    case System.IO.WatcherChangeTypes.Changed:
                        // Changes in an existing file or dir recognized
                        if (System.IO.File.Exists(e.FullPath))
                        {
                            _ChangeFile(nodes, new System.IO.FileInfo(e.FullPath));
                        }
                        else if (System.IO.Directory.Exists(e.FullPath))
                        {
                            _ChangeDir(nodes, new System.IO.DirectoryInfo(e.FullPath));
                        }
                        break;
                    // The item no longer exists, so the node is found by key alone without
                    // checking what kind it was.
                    case System.IO.WatcherChangeTypes.Deleted:
                        // A file or directory was deleted
                        _RemoveFileOrDir(nodes, e.FullPath);
                        break;
                }
            }
        }


        /// <summary>
        /// The parent folder and the node are looked up by the old path. A rename within the same
        /// folder keeps the parent, so the node is updated in place with its new key and text.
        /// </summary>
        private void _fsWatcher_Renamed(object sender, System.IO.RenamedEventArgs e)
        {
            TreeNodesCollection nodes = _FindParentDirNodeCollection(_CreateKeyFromPath(e.OldFullPath));
            if (nodes != null)
            {
                // The new name is probed on disk; if the item is already gone again, the event is
                // dropped.
                if (System.IO.File.Exists(e.FullPath))
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(e.FullPath);
                    _RenameFile(nodes, file, e.OldFullPath);
                }
                else if (System.IO.Directory.Exists(e.FullPath))
                {
                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(e.FullPath);
                    _RenameDir(nodes, dir, e.OldFullPath);
                }
            }
        }


        /// <summary>
        /// Raises Added; derived classes may override this to react before or instead of the
        /// subscribers.
        /// </summary>
        protected virtual void OnAdded(string file)
        {
            if (this.Added != null)
            {
                this.Added(this, new FileSystemTreeEventArgs(file));
            }
        }


        #region UltraTree - Input handling

        /// <summary>
        /// Handles Delete and Insert only while the active node is not in label edit, so these keys
        /// still work as usual inside the edit box.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            UltraTreeNode node = this.ActiveNode;
            if (node != null && !node.IsEditing)
            {
                switch (e.KeyCode)
                {
                    case Keys.Delete:
                        // Shift+Delete deletes permanently; plain Delete sends the item to the
                        // recycle bin.
                        _Delete(node, (Control.ModifierKeys & Keys.Shift) != 0);
                        e.Handled = true;
                        break;

                    case Keys.Insert:
                        // Insert at parent node of an file/link node...
                        if (node != null)
                        {
                            if (!((NavigationTarget)node.Tag).IsDirectory)
                            {
                                this._NewFolder(node.Parent);
                            }
                            else
                            {
                                this._NewFolder(node);
                            }
                        }
                        e.Handled = true;
                        break;

                    default:
                        base.OnKeyDown(e);
                        break;
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Swallows WM_CONTEXTMENU before the base control sees it, so this message never opens a
        /// context menu on the tree.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            User32.UnsafeNativeMethods.WM_FLAGS wmFlags = (User32.UnsafeNativeMethods.WM_FLAGS)m.Msg;
            switch (wmFlags)
            {
                // Block WM_CONTEXTMENU
                case User32.UnsafeNativeMethods.WM_FLAGS.WM_CONTEXTMENU:
                    return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Runs after the user edits a label. An empty name is refused and the old text is restored
        /// from the node's path. Any other name is made file-safe and the file is moved to that
        /// name in the same folder with its extension kept. The watcher stays on, so its Renamed
        /// event updates the node's key, text and path.
        /// </summary>
        private void FileSystemTree_AfterLabelEdit(object sender, NodeEventArgs e)
        {
            if (String.IsNullOrEmpty(e.TreeNode.Text))
            {
                MessageBox.Show(this, Properties.Resources.An_empty_name_is_not_valid_for_favorites_, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                //  Restore previous name
                String destName = System.IO.Path.GetFileNameWithoutExtension(((NavigationTarget)e.TreeNode.Tag).FullPath);
                e.TreeNode.Text = destName;
                return;
            }

            //  Fill destination path and name by source values
            System.IO.FileInfo sourceFile = new System.IO.FileInfo(((NavigationTarget)e.TreeNode.Tag).FullPath);
            // Example: the text "Notes" on "C:\Fav\a.url" moves the file to "C:\Fav\" plus the
            // cleaned name plus ".url".
            string newText = FileHelper.MakePrettyFileName(e.TreeNode.Text);

            try
            {
                sourceFile.MoveTo(sourceFile.DirectoryName + @"\" + newText + sourceFile.Extension);
            }
            catch (System.IO.IOException ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
                MessageBox.Show(this, ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                // The watcher is suspended while the text is restored and started again even if
                // setting the text throws.
                _fsWatcher.EnableRaisingEvents = false;
                try
                {
                    e.TreeNode.Text = System.IO.Path.GetFileNameWithoutExtension(sourceFile.Name);
                }
                finally
                {
                    _fsWatcher.EnableRaisingEvents = true;
                }
            }
        }

        #endregion


        #region UltraTree - Drag and drop Implementation

        /// <summary>
        /// Drags the whole selection, offering copy, move and link; the other tree handlers check
        /// for SelectedNodesCollection data to tell a tree drag from a file or URL drop.
        /// </summary>
        private void FileSystemTree_SelectionDragStart(object sender, EventArgs e)
        {
            UltraTree tree = (UltraTree)sender;
            tree.DoDragDrop(tree.SelectedNodes, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
        }

        /// <summary>
        /// Applies a drop at the node and line position that DragOver stored in the draw filter.
        /// Nodes from this tree are moved on disk. Nodes from another tree become shortcut files.
        /// Dropped files and folders are copied or linked. A dropped URL becomes a shortcut. IO
        /// errors are logged and shown, and the drop marker is always cleared.
        /// </summary>
        private void FileSystemTree_DragDrop(object sender, DragEventArgs e)
        {
            UltraTreeNode refNode = _drawFilter.DropHightLightNode;

            try
            {
                if (e.Data.GetDataPresent(typeof(SelectedNodesCollection)))
                {
                    SelectedNodesCollection nodes = (SelectedNodesCollection)e.Data.GetData(typeof(SelectedNodesCollection));
                    // Sorting by tree position keeps the dropped nodes in the order they had in
                    // their source tree.
                    nodes.SortByPosition();

                    switch (_drawFilter.DropLinePosition)
                    {
                        case DropLinePositions.OnNode:
                            // OnNode drops into the target node. Each node is appended to the end
                            // of refNode's children, so the sorted order is kept.
                            foreach (UltraTreeNode node in nodes)
                            {
                                if (node.Control == this)   // In a dialog you can drag/drop from main tree to favorite tree, so we have to compare the source tree...
                                {
                                    this._MoveFileOrDirToNewParentNode(node, refNode, true);
                                    // A failed move throws, so Reposition runs only when the move
                                    // on disk was done or not needed.
                                    node.Reposition(refNode.Nodes);
                                }
                                else
                                {
                                    UltraTreeNode destNode = this._CopyFileOrDirToNewParentNode(node, refNode, true);
                                    if (destNode != null)
                                    {
                                        destNode.Reposition(refNode.Nodes);
                                    }
                                }
                            }
                            break;
                        case DropLinePositions.BelowNode:
                            // BelowNode: refNode moves forward to each node just placed, so the
                            // next one goes after it. Example: dropping A, B below X gives X, A, B
                            // and not X, B, A.
                            foreach (UltraTreeNode node in nodes)
                            {
                                if (node.Control == this)	// In a dialog you can drag/drop from main tree to favorite tree, so we have to compare the source tree...
                                {
                                    this._MoveFileOrDirToNewParentNode(node, refNode, false);
                                    node.Reposition(refNode, NodePosition.Next);
                                    refNode = node;
                                }
                                else
                                {
                                    UltraTreeNode destNode = this._CopyFileOrDirToNewParentNode(node, refNode, false);
                                    if (destNode != null)
                                    {
                                        destNode.Reposition(refNode, NodePosition.Next);
                                        refNode = destNode;
                                    }
                                }
                            }
                            break;
                        case DropLinePositions.AboveNode:
                            // AboveNode: each node goes straight before the fixed refNode, which
                            // already keeps the sorted order. Example: dropping A, B above X gives
                            // A, B, X.
                            foreach (UltraTreeNode node in nodes)
                            {
                                if (node.Control == this)	// In a dialog you can drag/drop from main tree to favorite tree, so we have to compare the source tree...
                                {
                                    this._MoveFileOrDirToNewParentNode(node, refNode, false);
                                    node.Reposition(refNode, NodePosition.Previous);
                                }
                                else
                                {
                                    UltraTreeNode destNode = this._CopyFileOrDirToNewParentNode(node, refNode, false);
                                    if (destNode != null)
                                    {
                                        destNode.Reposition(refNode, NodePosition.Previous);
                                    }
                                }
                            }
                            break;
                        // None means the pointer was over no node, which DragOver allows only in
                        // an empty tree. Nodes from another tree are copied to the base folder,
                        // and nodes from this tree are left as they are.
                        case DropLinePositions.None:
                            foreach (UltraTreeNode node in nodes)
                            {
                                if (node.Control != this)	// In a dialog you can drag/drop from main tree to favorite tree, so we have to compare the source tree...
                                {
                                    this._CopyFileOrDirToNewParentNode(node, null, true);
                                }
                            }
                            break;
                    }
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    String[] paths = (String[])e.Data.GetData(DataFormats.FileDrop);

                    switch (_drawFilter.DropLinePosition)
                    {
                        case DropLinePositions.OnNode:
                            foreach (String path in paths)
                            {
                                UltraTreeNode node = this._CopyFileOrDir(path, new System.IO.DirectoryInfo(((NavigationTarget)refNode.Tag).FullPath), refNode.Nodes, e.Effect == DragDropEffects.Link);
                                if (node != null)
                                {
                                    node.Reposition(refNode.Nodes);
                                }
                            }
                            break;
                        case DropLinePositions.BelowNode:
                            foreach (String path in paths)
                            {
                                // Above and below a node, the target folder is the folder that
                                // holds refNode's item, taken from its path.
                                UltraTreeNode node = this._CopyFileOrDir(path, new System.IO.FileInfo(((NavigationTarget)refNode.Tag).FullPath).Directory, refNode.ParentNodesCollection, e.Effect == DragDropEffects.Link);
                                if (node != null)
                                {
                                    node.Reposition(refNode, NodePosition.Next);
                                    refNode = node;
                                }
                            }
                            break;
                        case DropLinePositions.AboveNode:
                            foreach (String path in paths)
                            {
                                UltraTreeNode node = this._CopyFileOrDir(path, new System.IO.FileInfo(((NavigationTarget)refNode.Tag).FullPath).Directory, refNode.ParentNodesCollection, e.Effect == DragDropEffects.Link);
                                if (node != null)
                                {
                                    node.Reposition(refNode, NodePosition.Previous);
                                }
                            }
                            break;
                        case DropLinePositions.None:
                            foreach (String path in paths)
                            {
                                this._CopyFileOrDir(path, new System.IO.DirectoryInfo(this._basePath), this.Nodes, e.Effect == DragDropEffects.Link);
                            }
                            break;
                    }
                }
                else if (e.Data.GetDataPresent(DataFormats.GetFormat("UniformResourceLocator").Name))
                {
                    System.IO.Stream stream;
                    System.IO.StreamReader reader;
                    int endPos;

                    stream = (System.IO.Stream)e.Data.GetData(DataFormats.GetFormat("UniformResourceLocator").Name);
                    reader = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
                    string url = reader.ReadLine();
                    reader.Close();
                    stream.Close();
                    if (url != null)
                    {
                        // Cuts the text at the first NUL character that the data may carry. A NUL
                        // at index 0 is left, because the test is > 0.
                        if ((endPos = url.IndexOf('\0')) > 0)
                        {
                            url = url.Substring(0, endPos);
                        }

                        string caption = null;
                        // An optional caption comes in a separate format of its own and is read
                        // the same way. Without it, the caption passed on is null.
                        if (e.Data.GetDataPresent("DRADEREXUrlCaption"))
                        {
                            stream = (System.IO.Stream)e.Data.GetData("DRADEREXUrlCaption");
                            reader = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
                            caption = reader.ReadLine();
                            reader.Close();
                            stream.Close();
                        }
                        if (caption != null)
                        {
                            if ((endPos = caption.IndexOf('\0')) > 0)
                            {
                                caption = caption.Substring(0, endPos);
                            }
                        }

                        switch (_drawFilter.DropLinePosition)
                        {
                            case DropLinePositions.OnNode:
                                {
                                    UltraTreeNode node = this._CopyUrl(url, caption, new System.IO.DirectoryInfo(((NavigationTarget)refNode.Tag).FullPath), refNode.Nodes);
                                    if (node == null) break;
                                    node.Reposition(refNode.Nodes);
                                }
                                break;
                            case DropLinePositions.BelowNode:
                                {
                                    UltraTreeNode node = this._CopyUrl(url, caption, new System.IO.FileInfo(((NavigationTarget)refNode.Tag).FullPath).Directory, refNode.ParentNodesCollection);
                                    if (node == null) break;
                                    node.Reposition(refNode, NodePosition.Next);
                                    refNode = node;
                                }
                                break;
                            case DropLinePositions.AboveNode:
                                {
                                    UltraTreeNode node = this._CopyUrl(url, caption, new System.IO.FileInfo(((NavigationTarget)refNode.Tag).FullPath).Directory, refNode.ParentNodesCollection);
                                    if (node == null) break;
                                    node.Reposition(refNode, NodePosition.Previous);
                                }
                                break;
                            case DropLinePositions.None:
                                {
                                    this._CopyUrl(url, caption, new System.IO.DirectoryInfo(this._basePath), this.Nodes);
                                }
                                break;
                        }
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
                MessageBox.Show(this, ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                _drawFilter.ClearDropHighlight();
            }
        }

        /// <summary>
        /// Sets the drag effect and the drop marker while the pointer moves. A drop is refused when
        /// the data is not tree nodes, files or a URL. It is also refused when the pointer is over
        /// no node in a non-empty tree, when a node of this tree is dropped onto one of its own
        /// selected ancestors' subtree, or when the rules between the named trees forbid it.
        /// </summary>
        private void FileSystemTree_DragOver(object sender, DragEventArgs e)
        {
            bool isTreeNodeMove = e.Data.GetDataPresent(typeof(SelectedNodesCollection));
            bool isFileDrop = e.Data.GetDataPresent(DataFormats.FileDrop);
            bool isUrlDrop = e.Data.GetDataPresent(DataFormats.GetFormat("UniformResourceLocator").Name);
            if (!isTreeNodeMove && !isFileDrop && !isUrlDrop)
            {
                e.Effect = DragDropEffects.None;
                _drawFilter.ClearDropHighlight();
                return;
            }

            UltraTree sourceTree = (UltraTree)sender;
            Point dragPoint = sourceTree.PointToClient(new Point(e.X, e.Y));
            UltraTreeNode refNode = sourceTree.GetNodeFromPoint(dragPoint);
            // An empty tree accepts a drop anywhere, with no highlight node, which gives
            // DropLinePositions.None in DragDrop.
            if (refNode == null && sourceTree.Nodes.Count > 0)
            {
                e.Effect = DragDropEffects.None;
                _drawFilter.ClearDropHighlight();
                return;
            }

            if (isTreeNodeMove)
            {
                SelectedNodesCollection nodes = (SelectedNodesCollection)e.Data.GetData(typeof(SelectedNodesCollection));
                // The first dragged node stands for the whole selection in deciding which tree it
                // came from.
                UltraTreeNode representantNode = nodes[0];
                UltraTree sourceRepresentantNodeTree = representantNode.Control;
                // Dropping a selected folder onto one of its own descendants would move a folder
                // into itself, so it is refused.
                if (sourceRepresentantNodeTree == sourceTree && refNode != null && this._IsAnyParentNodeSelected(refNode))
                {
                    e.Effect = DragDropEffects.None;
                    _drawFilter.ClearDropHighlight();
                    return;
                }
                // Fixed rules by control name: the tree named "workspacesMenuTree" takes no nodes
                // from "favoritesMenuTree" or "mainMenuTree", and "favoritesMenuTree" takes none
                // from "workspacesMenuTree".
                if (sourceTree.Name == "workspacesMenuTree" && (sourceRepresentantNodeTree.Name == "favoritesMenuTree" || sourceRepresentantNodeTree.Name == "mainMenuTree") ||
                    sourceTree.Name == "favoritesMenuTree" && sourceRepresentantNodeTree.Name == "workspacesMenuTree")
                {
                    e.Effect = DragDropEffects.None;
                    _drawFilter.ClearDropHighlight();
                    return;
                }
            }
            else if (isFileDrop || isUrlDrop)
            {
                // The tree named "workspacesMenuTree" takes no file or URL drops.
                if (sourceTree.Name == "workspacesMenuTree")
                {
                    e.Effect = DragDropEffects.None;
                    _drawFilter.ClearDropHighlight();
                    return;
                }
            }

            if (refNode != null)
            {
                _drawFilter.SetDropHighlightNode(refNode, dragPoint);
            }
            else
            {
                _drawFilter.DropHightLightNode = null;
            }
            
            // Effect order: a tree drag prefers Move and then Copy. A file drop copies only while
            // Ctrl is held and otherwise links. A URL drop links. In DragDrop a Link effect for
            // files creates shortcuts.
            if (isTreeNodeMove && ((e.AllowedEffect & DragDropEffects.Move) != 0))
            {
                e.Effect = DragDropEffects.Move;
            }
            else if (isTreeNodeMove && ((e.AllowedEffect & DragDropEffects.Copy) != 0))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else if (isFileDrop && ((e.AllowedEffect & DragDropEffects.Copy) != 0) && (Control.ModifierKeys & Keys.Control) != 0)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else if (isFileDrop && ((e.AllowedEffect & DragDropEffects.Link) != 0))
            {
                e.Effect = DragDropEffects.Link;
            }
            else if (isUrlDrop && ((e.AllowedEffect & DragDropEffects.Link) != 0))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        
        /// <summary>
        /// Cancels the drag on Escape or when the right mouse button (KeyState bit value 2) is
        /// pressed, and clears the marker.
        /// </summary>
        private void FileSystemTree_QueryContinueDrag(Object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed || (e.KeyState & 2) == 2)
            {
                e.Action = DragAction.Cancel;
                _drawFilter.ClearDropHighlight();
            }
        }

        private void FileSystemTree_DragLeave(Object sender, EventArgs e)
        {
            _drawFilter.ClearDropHighlight();
        }


        private void UltraTree_DropHightLight_DrawFilter_Invalidate(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Decides which drop positions a hovered node allows. A folder that is not being dragged
        /// allows the filter's default states, and its top and bottom thirds count as above and
        /// below. Example: a row 18 px high gives 6 px edges. Files and dragged folders allow only
        /// above or below, split at half the height.
        /// </summary>
        private void UltraTree_DropHightLight_DrawFilter_QueryStateAllowedForNode(object sender, UltraTree_DropHightLight_DrawFilter_Class.QueryStateAllowedForNodeEventArgs e)
        {
            if (((NavigationTarget)e.Node.Tag).IsDirectory && !e.Node.Selected)
            {
                _drawFilter.EdgeSensitivity = e.Node.Bounds.Height / 3;
            }
            else
            {
                e.StatesAllowed = DropLinePositions.AboveNode | DropLinePositions.BelowNode;
                _drawFilter.EdgeSensitivity = e.Node.Bounds.Height / 2;
            }
        }


        /// <summary>
        /// Walks up from node's parent to the root and reports whether any ancestor is selected;
        /// the node itself is not checked.
        /// </summary>
        bool _IsAnyParentNodeSelected(UltraTreeNode node)
        {
            for (UltraTreeNode parentNode = node.Parent; parentNode != null; parentNode = parentNode.Parent)
            {
                if (parentNode.Selected)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion


        /// <summary>
        /// Returns the child collection of the folder that holds the item with this key, or null if
        /// a folder on the way has no node. Example: "tools\sub\a.lnk" looks up "tools" in the root
        /// and then "tools\sub" in its children, and returns that node's children. A key with one
        /// part returns the root collection.
        /// </summary>
        TreeNodesCollection _FindParentDirNodeCollection(string key)
        {
            TreeNodesCollection nodes = this.Nodes;

            String[] parts = key.Split('\\');
            key = String.Empty;

            for (int i = 0; i < parts.Length - 1; ++i)
            {
                // Node keys are full relative paths, so the lookup key grows part by part and is
                // not just the folder's own name.
                key += parts[i];

                int index = nodes.IndexOf(key);
                if (index < 0)
                {
                    return null;    //  Error
                }

                nodes = nodes[index].Nodes;
                key += '\\';
            }

            return nodes;
        }


        /// <summary>
        /// Adds a node for a visible file unless a node with its key exists. The name is first
        /// taken in the casing on disk. A file that is hidden, gone or already present gives null.
        /// </summary>
        UltraTreeNode _AddFile(TreeNodesCollection nodes, System.IO.FileInfo file)
        {
            if ((file.Attributes & System.IO.FileAttributes.Hidden) == 0)
            {
                file = _CorrectFileNameCasing(file);

                if (file != null && !nodes.Exists(this._CreateKeyFromPath(file.FullName)))
                {
                    UltraTreeNode node = nodes.Add();
                    this._SetFileNodePath(node, file);
                    _SetTreeNodeFileImage(node, file);
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies a Changed event for a file. An existing visible file is refreshed, an existing
        /// file that is now hidden is removed, and a file with no node is added through _AddFile.
        /// </summary>
        UltraTreeNode _ChangeFile(TreeNodesCollection nodes, System.IO.FileInfo file)
        {
            int index = nodes.IndexOf(this._CreateKeyFromPath(file.FullName));

            if (index >= 0 && ((file.Attributes & System.IO.FileAttributes.Hidden) == 0))
            {
                file = _CorrectFileNameCasing(file);

                if (file != null)
                {
                    UltraTreeNode node = nodes[index];
                    this._SetFileNodePath(node, file);
                    _SetTreeNodeFileImage(node, file);
                    return node;
                }
                else
                {
                    return null;
                }
            }
            else if (index >= 0)
            {
                this._RemoveFileOrDir(nodes, file.FullName);
                return null;
            }
            else
            {
                return this._AddFile(nodes, file);
            }
        }

        /// <summary>
        /// Applies a rename to a file node. The node is found by its old key and given the new
        /// path, key, text and icon. When no node has the old key, the file is added as new, and
        /// _AddFile skips it if hidden.
        /// </summary>
        UltraTreeNode _RenameFile(TreeNodesCollection nodes, System.IO.FileInfo file, string oldFileName)
        {
            int index = nodes.IndexOf(this._CreateKeyFromPath(oldFileName));
            if (index >= 0)
            {
                file = _CorrectFileNameCasing(file);

                if (file != null)
                {
                    UltraTreeNode node = nodes[index];
                    this._SetFileNodePath(node, file);
                    _SetTreeNodeFileImage(node, file);
                    return node;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return this._AddFile(nodes, file);
            }
        }


        /// <summary>
        /// Adds a folder node for a visible folder that has no node yet, with image index 0 for
        /// collapsed and 1 for expanded. Its contents are left to the caller.
        /// </summary>
        UltraTreeNode _AddDir(TreeNodesCollection nodes, System.IO.DirectoryInfo dir)
        {
            if ((dir.Attributes & System.IO.FileAttributes.Hidden) == 0)
            {
                dir = _CorrectDirectoryNameCasing(dir);

                if (dir != null && !nodes.Exists(this._CreateKeyFromPath(dir.FullName)))
                {
                    UltraTreeNode node = nodes.Add();
                    this._SetDirNodePath(node, dir);
                   
                    node.Override.NodeAppearance.Image = 0;
                    node.Override.ExpandedNodeAppearance.Image = 1;
                    
                    return node;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Applies a Changed event for a folder. An existing visible folder is left as it is, one
        /// that is now hidden is removed, and a folder with no node is added and scanned.
        /// </summary>
        UltraTreeNode _ChangeDir(TreeNodesCollection nodes, System.IO.DirectoryInfo dir)
        {
            int index = nodes.IndexOf(this._CreateKeyFromPath(dir.FullName));
            if (index >= 0 && ((dir.Attributes & System.IO.FileAttributes.Hidden) == 0))
            {
                UltraTreeNode node = nodes[index];
                return node;
            }
            else if (index >= 0)
            {
                this._RemoveFileOrDir(nodes, dir.FullName);
                return null;
            }
            else
            {
                UltraTreeNode node = this._AddDir(nodes, dir);
                if (node != null)
                {
                    this._RecursiveMenuIterateDirectory(dir, node.Nodes);
                }
                return node;
            }
        }

        /// <summary>
        /// Applies a rename to a folder node. _SetDirNodePath also gives every descendant a new key
        /// and path, since keys contain the folder's relative path.
        /// </summary>
        UltraTreeNode _RenameDir(TreeNodesCollection nodes, System.IO.DirectoryInfo dir, string oldDirName)
        {
            int index = nodes.IndexOf(this._CreateKeyFromPath(oldDirName));
            if (index >= 0)
            {
                dir = _CorrectDirectoryNameCasing(dir);

                if (dir != null)
                {
                    UltraTreeNode node = nodes[index];
                    this._SetDirNodePath(node, dir);
                    return node;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return this._AddDir(nodes, dir);
            }
        }


        /// <summary>
        /// Removes the node with this path's key, if any. The whole selection is cleared first when
        /// the node is part of it.
        /// </summary>
        void _RemoveFileOrDir(TreeNodesCollection nodes, string fullName)
        {
            int index = nodes.IndexOf(this._CreateKeyFromPath(fullName));
            if (index >= 0)
            {
                UltraTreeNode node = nodes[index];
                if (this.SelectedNodes.Contains(node))
                {
                    this.SelectedNodes.Clear();
                }
                nodes.Remove(node);
            }
        }


        /// <summary>
        /// Sets key, text and Tag from the file. Text is the name without extension. A .url file
        /// gets an InternalUrl target with the URL it holds, and any other file gets an
        /// ExternalFile target with its path as the link.
        /// </summary>
        void _SetFileNodePath(UltraTreeNode node, System.IO.FileInfo file)
        {
            node.Key = _CreateKeyFromPath(file.FullName);
            node.Text = System.IO.Path.GetFileNameWithoutExtension(file.Name);
            if (file.Extension.ToLower(System.Globalization.CultureInfo.InvariantCulture) == ".url")
            {
                _RetrieveLinkFromUrlFile(node, file);
            }
            else
            {
                node.Tag = new NavigationTarget(NavigationTargetType.ExternalFile, file.FullName, file.FullName);
            }
        }


        /// <summary>
        /// Sets key, text and target for a folder, then rebuilds the paths of all its descendants
        /// under the new folder path. Each child keeps its own name. This keeps keys and paths
        /// right after a folder is renamed or moved.
        /// </summary>
        private void _SetDirNodePath(UltraTreeNode node, System.IO.DirectoryInfo dir)
        {
            node.Key = _CreateKeyFromPath(dir.FullName);
            node.Text = dir.Name;
            node.Tag = new NavigationTarget(NavigationTargetType.SubTree, String.Empty, dir.FullName);

            //  Update sub nodes' paths
            foreach (UltraTreeNode childNode in node.Nodes)
            {
                if (((NavigationTarget)childNode.Tag).IsDirectory)
                {
                    string name = new System.IO.DirectoryInfo(((NavigationTarget)childNode.Tag).FullPath).Name;
                    this._SetDirNodePath(childNode, new System.IO.DirectoryInfo(dir.FullName + '\\' + name));
                }
                else
                {
                    string name = new System.IO.FileInfo(((NavigationTarget)childNode.Tag).FullPath).Name;
                    this._SetFileNodePath(childNode, new System.IO.FileInfo(dir.FullName + '\\' + name));
                }
            }
        }


        /// <summary>
        /// Reads the URL value from the [InternetShortcut] section of the .url file with the Win32
        /// INI reader into a 65536-character buffer. When it is missing the link is the empty
        /// default.
        /// </summary>
        void _RetrieveLinkFromUrlFile(UltraTreeNode node, System.IO.FileInfo file)
        {
            System.Text.StringBuilder linkSb = new System.Text.StringBuilder(65536);
            Kernel32.UnsafeNativeMethods.GetPrivateProfileString("InternetShortcut", "URL", "", linkSb, linkSb.Capacity, file.FullName);
            string link = linkSb.ToString();

            node.Tag = new NavigationTarget(NavigationTargetType.InternalUrl, link, file.FullName);
        }


        #region File system operation tools
        
        /// <summary>
        /// Copies a node from another tree into this folder tree as shortcut files, with the
        /// watcher off. A null refNode targets the base folder. With asChild the target is
        /// refNode's folder, and otherwise the folder that holds refNode's item. It returns the new
        /// node, or null when nothing was made.
        /// </summary>
        private UltraTreeNode _CopyFileOrDirToNewParentNode(UltraTreeNode node, UltraTreeNode refNode, bool asChild)
        {
            UltraTreeNode newParentNode = null;

            if (node.Tag is NavigationTarget)
            {
                this._fsWatcher.EnableRaisingEvents = false;
                try
                {
                    if (((NavigationTarget)node.Tag).IsDirectory)
                    {
                        if (refNode == null)
                        {
                            newParentNode = this._CopyDirToNewParentNode(node, new System.IO.DirectoryInfo(this._basePath), this.Nodes);
                        }
                        else if (asChild)
                        {
                            newParentNode = this._CopyDirToNewParentNode(node, new System.IO.DirectoryInfo(((NavigationTarget)refNode.Tag).FullPath), refNode.Nodes);
                        }
                        else
                        {
                            newParentNode = this._CopyDirToNewParentNode(node, new System.IO.DirectoryInfo(((NavigationTarget)refNode.Tag).FullPath).Parent, refNode.ParentNodesCollection);
                        }
                    }
                    else
                    {
                        if (refNode == null)
                        {
                            newParentNode = this._CopyFileToNewParentNode(node, new System.IO.DirectoryInfo(this._basePath), this.Nodes);
                        }
                        else if (asChild)
                        {
                            newParentNode = this._CopyFileToNewParentNode(node, new System.IO.DirectoryInfo(((NavigationTarget)refNode.Tag).FullPath), refNode.Nodes);
                        }
                        else
                        {
                            newParentNode = this._CopyFileToNewParentNode(node, new System.IO.DirectoryInfo(((NavigationTarget)refNode.Tag).FullPath).Parent, refNode.ParentNodesCollection);
                        }
                    }
                }
                finally
                {
                    this._fsWatcher.EnableRaisingEvents = true;
                }
            }

            return newParentNode;
        }

        /// <summary>
        /// Creates one shortcut named after the source node's text: a .lnk for an ExternalFile
        /// target, and otherwise a .url that holds the node's link. An existing name is reported
        /// and nothing is written.
        /// </summary>
        private UltraTreeNode _CopyFileToNewParentNode(UltraTreeNode sourceNode, System.IO.DirectoryInfo targetDir, TreeNodesCollection nodes)
        {
            string newText = FileHelper.MakePrettyFileName(sourceNode.Text);

            NavigationTarget destination = (NavigationTarget)sourceNode.Tag;
            if (destination.TargetType == NavigationTargetType.ExternalFile)
            {
                newText += ".lnk";
            }
            else
            {
                newText += ".url";
            }

            System.IO.FileInfo destFile = new System.IO.FileInfo(targetDir.FullName + @"\" + newText);
            if (destFile.Exists)
            {
                MessageBox.Show(this, "File already exists.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            String linkSource = ((NavigationTarget)sourceNode.Tag).Link;

            if (destination.TargetType == NavigationTargetType.ExternalFile)
            {
                Shell32.Helper.CreateShortcut(linkSource, destFile.FullName, null);
            }
            else
            {
                // Writes the minimal INI form of an Internet shortcut, the same section and key
                // that _RetrieveLinkFromUrlFile reads.
                System.IO.StreamWriter sw = destFile.CreateText();
                sw.WriteLine("[InternetShortcut]\r\nURL={0}", linkSource);
                sw.Close();
            }

            // Refresh reloads the file state, since FileInfo caches Exists from before the write.
            destFile.Refresh();
            if (destFile.Exists)
            {
                return this._AddFile(nodes, destFile);
            }
            return null;
        }

        /// <summary>
        /// Rebuilds a source folder node as a real folder under targetDir, then recreates its
        /// subtree: subfolders become folders and leaf nodes become shortcut files.
        /// </summary>
        private UltraTreeNode _CopyDirToNewParentNode(UltraTreeNode sourceNode, System.IO.DirectoryInfo targetDir, TreeNodesCollection nodes)
        {
            string newText = FileHelper.MakePrettyDirectoryName(sourceNode.Text);
            System.IO.DirectoryInfo destDir = new System.IO.DirectoryInfo(targetDir.FullName + @"\" + newText);
            if (destDir.Exists)
            {
                MessageBox.Show(this, "Folder already exists.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            destDir.Create();
            destDir.Refresh();
            if (destDir.Exists)
            {
                // The code assumes _AddDir returns a node, which fails only if the new folder is
                // hidden or already has a node.
                UltraTreeNode node = this._AddDir(nodes, destDir);
                foreach (UltraTreeNode childNode in sourceNode.Nodes)
                {
                    if (((NavigationTarget)childNode.Tag).IsDirectory)
                    {
                        this._CopyDirToNewParentNode(childNode, destDir, node.Nodes);
                    }
                    else
                    {
                        this._CopyFileToNewParentNode(childNode, destDir, node.Nodes);
                    }
                }
                return node;
            }
            return null;
        }


        /// <summary>
        /// Dropping onto the current parent, or beside a sibling in the same parent, is a no-op. An
        /// IOException, for example an existing destination name, leaves the file and the node
        /// unchanged and goes on to the drop handler, which reports it.
        /// </summary>
        private void _MoveFileOrDirToNewParentNode(UltraTreeNode node, UltraTreeNode refNode, bool asChild)
        {
            // Either test means the item is already in the target folder. A null refNode with
            // asChild false still moves the item to the base folder.
            if ((asChild && node.Parent == refNode) || (!asChild && refNode != null && node.Parent == refNode.Parent))
            {
                //  No move
                return;
            }

            this._fsWatcher.EnableRaisingEvents = false;
            try
            {
                if (!((NavigationTarget)node.Tag).IsDirectory)
                {
                    //  Fill destination path and name by source values
                    System.IO.FileInfo sourceFile = new System.IO.FileInfo(((NavigationTarget)node.Tag).FullPath);
                    System.IO.FileInfo destFile;
                    if (refNode == null)
                    {
                        destFile = new System.IO.FileInfo(this._basePath + @"\" + sourceFile.Name);
                    }
                    else if (asChild)
                    {
                        destFile = new System.IO.FileInfo(((NavigationTarget)refNode.Tag).FullPath + @"\" + sourceFile.Name);
                    }
                    else
                    {
                        // FileInfo.DirectoryName of refNode's path gives the folder that holds
                        // refNode's item, and this works whether that item is a file or a folder.
                        destFile = new System.IO.FileInfo(new System.IO.FileInfo(((NavigationTarget)refNode.Tag).FullPath).DirectoryName + @"\" + sourceFile.Name);
                    }

                    System.IO.File.Move(sourceFile.FullName, destFile.FullName);

                    // The node keeps its place in the tree; this updates only its key, text and
                    // target for the new path. DragDrop repositions it afterwards.
                    _SetFileNodePath(node, destFile);
                }
                else
                {
                    //  Fill destination path and name by source values
                    System.IO.DirectoryInfo sourceDir = new System.IO.DirectoryInfo(((NavigationTarget)node.Tag).FullPath);
                    System.IO.DirectoryInfo destDir;
                    if (refNode == null)
                    {
                        destDir = new System.IO.DirectoryInfo(this._basePath + @"\" + sourceDir.Name);
                    }
                    else if (asChild)
                    {
                        destDir = new System.IO.DirectoryInfo(((NavigationTarget)refNode.Tag).FullPath + @"\" + sourceDir.Name);
                    }
                    else
                    {
                        destDir = new System.IO.DirectoryInfo(new System.IO.FileInfo(((NavigationTarget)refNode.Tag).FullPath).DirectoryName + @"\" + sourceDir.Name);
                    }

                    System.IO.Directory.Move(sourceDir.FullName, destDir.FullName);

                    _SetDirNodePath(node, destDir);
                }
            }
            catch (System.IO.IOException)
            {
                throw;
            }
            finally
            {
                this._fsWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Creates a shortcut for a dropped URL in targetDir with the watcher off, and adds a node
        /// only if FileHelper returns a file that exists.
        /// </summary>
        private UltraTreeNode _CopyUrl(string url, string caption, System.IO.DirectoryInfo targetDir, TreeNodesCollection nodes)
        {
            UltraTreeNode node = null;

            this._fsWatcher.EnableRaisingEvents = false;
            try
            {
                System.IO.FileInfo destFile = FileHelper.CreateShortcut(caption, url, targetDir);
                if (destFile != null && destFile.Exists)
                {
                    node = this._AddFile(nodes, destFile);
                }
            }
            finally
            {
                this._fsWatcher.EnableRaisingEvents = true;
            }
            return node;
        }

        /// <summary>
        /// Copies or links a dropped path with the watcher off. A path that is neither a file nor a
        /// folder gives null.
        /// </summary>
        private UltraTreeNode _CopyFileOrDir(string path, System.IO.DirectoryInfo targetDir, TreeNodesCollection nodes, bool createLink)
        {
            UltraTreeNode childNode = null;

            this._fsWatcher.EnableRaisingEvents = false;
            try
            {
                if (System.IO.File.Exists(path))
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(path);
                    childNode = this._CopyFile(file, targetDir, nodes, createLink);
                }
                else if (System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
                    childNode = this._CopyDir(dir, targetDir, nodes, createLink);
                }
            }
            finally
            {
                this._fsWatcher.EnableRaisingEvents = true;
            }

            return childNode;
        }

        /// <summary>
        /// Example: linking "report.pdf" creates "report.lnk". A dropped file that is already a
        /// shortcut, or any drop without createLink, is copied under its own name. An existing
        /// target name is reported and nothing is written.
        /// </summary>
        private UltraTreeNode _CopyFile(System.IO.FileInfo file, System.IO.DirectoryInfo targetDir, TreeNodesCollection nodes, bool createLink)
        {
            System.IO.FileInfo destFile;
            if (createLink && !Shell32.Helper.FileIsShortcut(file.FullName))
            {
                string name = file.Name;
                name = name.Substring(0, name.Length - file.Extension.Length);
                destFile = new System.IO.FileInfo(targetDir.FullName + @"\" + name + ".lnk");
            }
            else
            {
                createLink = false;
                destFile = new System.IO.FileInfo(targetDir.FullName + @"\" + file.Name);
            }
            if (destFile.Exists)
            {
                MessageBox.Show(this, "File already exists.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            if (createLink)
            {
                Shell32.Helper.CreateShortcut(file.FullName, destFile.FullName, null);
            }
            else
            {
                // Copies without overwrite; a file that shows up between the check and the copy
                // makes CopyTo throw an IOException, which DragDrop reports.
                file.CopyTo(destFile.FullName, false);
            }

            destFile.Refresh();
            return this._AddFile(nodes, destFile);
        }

        /// <summary>
        /// Links a folder as a "&lt;name&gt;.lnk" shortcut, or copies its whole tree as real files.
        /// The check for an existing folder of that name comes first, even when only a shortcut is
        /// made.
        /// </summary>
        private UltraTreeNode _CopyDir(System.IO.DirectoryInfo dir, System.IO.DirectoryInfo targetDir, TreeNodesCollection nodes, bool createLink)
        {
            System.IO.DirectoryInfo destDir = new System.IO.DirectoryInfo(targetDir.FullName + @"\" + dir.Name);
            if (destDir.Exists)
            {
                MessageBox.Show(this, "Folder already exists.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            if (createLink)
            {
                System.IO.FileInfo destFile = new System.IO.FileInfo(destDir.FullName + ".lnk");
                if (destFile.Exists)
                {
                    MessageBox.Show(this, "Shortcut already exists.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                Shell32.Helper.CreateShortcut(dir.FullName, destFile.FullName, null);
                destFile.Refresh();

                return this._AddFile(nodes, destFile);
            }
            else
            {
                destDir.Create();
                destDir.Refresh();

                UltraTreeNode node = this._AddDir(nodes, destDir);
                foreach (System.IO.DirectoryInfo childDir in dir.GetDirectories())
                {
                    // Nested items are always copied as real files, even when the drop was a link.
                    this._CopyDir(childDir, destDir, node.Nodes, false);
                }
                foreach (System.IO.FileInfo childFile in dir.GetFiles())
                {
                    this._CopyFile(childFile, destDir, node.Nodes, false);
                }

                return node;
            }
        }


        /// <summary>
        /// Sets a node's icon. A .url file takes it from its target through FileSystemTreeHelper,
        /// and any other file uses its associated system icon. A .url whose link reads empty is
        /// retried once on a worker thread.
        /// </summary>
        void _SetTreeNodeFileImage(UltraTreeNode node, System.IO.FileInfo file)
        {
            if (file.Extension.ToLower(System.Globalization.CultureInfo.InvariantCulture) == ".url")
            {
                string targetFile = ((NavigationTarget)node.Tag).Link.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                if (!String.IsNullOrEmpty(targetFile))
                {
                    FileSystemTreeHelper.SetTreeNodeImage(node, targetFile);
                }
                else
                {
                    // The retry needs a one-second wait, which is done on a worker thread so that
                    // the UI thread is not blocked.
                    System.Threading.Thread setIconThread = new System.Threading.Thread(this._RetrySetTreeNodeFileImage);
                    setIconThread.Start(new Tuple<UltraTreeNode, System.IO.FileInfo>(node, file));
                }
            }
            else
            {
                Icon fileIcon = PlugIn.EnvironmentInfo.GetAssociatedIconForFile(file.FullName, false);
                if(fileIcon != null){
                    node.Override.NodeAppearance.Image = fileIcon.ToBitmap();
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread and returns to the UI thread through Invoke for every change to
        /// the node. It tries only once. When the link is still empty after that, the node keeps
        /// its empty link and gets no icon.
        /// </summary>
        void _RetrySetTreeNodeFileImage(object startInfo)
        {
            Tuple<UltraTreeNode, System.IO.FileInfo> restart = startInfo as Tuple<UltraTreeNode, System.IO.FileInfo>;
            if (restart != null)
            {
                // Waits one second so that a later read of the file may find its URL.
                System.Threading.Thread.Sleep(1000);

                UltraTreeNode node = restart.Item1;
                System.IO.FileInfo file = restart.Item2;

                if (file.Exists)
                {
                    // _SetFileNodePath reads the URL again and replaces the node's Tag; the icon
                    // is set only if a link is now present.
                    this.Invoke(new Action<UltraTreeNode, System.IO.FileInfo>(this._SetFileNodePath), node, file);
                    if (!String.IsNullOrEmpty(((NavigationTarget)node.Tag).Link))
                    {
                        this.Invoke(new Action<UltraTreeNode, System.IO.FileInfo>(this._SetTreeNodeFileImage), node, file);
                    }
                }
            }
        }

        #endregion


        #region File operation helpers

        /// <summary>
        /// Creates a free "New Folder" name in the parent folder, or in the base folder when
        /// parentNode is null. It creates the folder with the watcher off, adds and selects its
        /// node, and starts label editing. The rename then goes through
        /// FileSystemTree_AfterLabelEdit.
        /// </summary>
        void _NewFolder(UltraTreeNode parentNode)
        {
            //  Create folder name
            string path;
            if (parentNode != null)
            {
                path = ((NavigationTarget)parentNode.Tag).FullPath;
            }
            else
            {
                path = this.BasePath;
            }
            string folderName = System.IO.Path.Combine(path, "New Folder");
            // The counter is increased before use, so the names tried are "New Folder", then "New
            // Folder (2)", "New Folder (3)" and so on.
            int folderIndex = 1;
            while (System.IO.Directory.Exists(folderName))
            {
                folderName = System.IO.Path.Combine(path, String.Format("{0} ({1})", "New Folder", ++folderIndex));
            }

            //  Create folder
            this._fsWatcher.EnableRaisingEvents = false;
            try
            {
                System.IO.Directory.CreateDirectory(folderName);
            }
            finally
            {
                this._fsWatcher.EnableRaisingEvents = true;
            }

            //  Add node
            TreeNodesCollection nodes = (parentNode == null) ? this.Nodes : parentNode.Nodes;
            UltraTreeNode node = this._AddDir(nodes, new System.IO.DirectoryInfo(folderName));
            node.BringIntoView(false);
            this.ActiveNode = node;
            node.Selected = true;
            //  Start node edit mode
            this.PerformAction(UltraTreeAction.EnterEditMode, false, false);
        }
        
        /// <summary>
        /// Deletes through the shell, owned by this window, so the shell can show its own prompts.
        /// The watcher stays on and its Deleted event removes the node. Shell errors are logged and
        /// shown.
        /// </summary>
        void _Delete(UltraTreeNode node, bool permanent)
        {
            try
            {
                if (permanent)
                {
                    Shell32.Helper.DeletePermanently(this.Handle, ((NavigationTarget)node.Tag).FullPath);
                }
                else
                {
                    Shell32.Helper.SendToRecycleBin(this.Handle, ((NavigationTarget)node.Tag).FullPath);
                }
            }
            catch (Win32Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
                MessageBox.Show(this, ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Makes the node active, scrolls to it, selects it and enters edit mode, the same sequence
        /// _NewFolder ends with.
        /// </summary>
        void _Rename(UltraTreeNode node)
        {
            this.ActiveNode = node;
            node.BringIntoView(false);
            node.Selected = true;
            //  Start node edit mode
            this.PerformAction(UltraTreeAction.EnterEditMode, false, false);
        }

        /// <summary>
        /// Lists the parent folder with the file's name as the pattern. This returns the entry in
        /// the casing on disk, so the node text and key match the real name. It returns null when
        /// the file no longer exists.
        /// </summary>
        System.IO.FileInfo _CorrectFileNameCasing(System.IO.FileInfo file)
        {
            if (file == null)
            {
                return null;
            }

            System.IO.FileInfo[] correct = file.Directory.GetFiles(file.Name);
            if (correct != null && correct.Length > 0)
            {
                return correct[0];
            }

            return null;
        }

        /// <summary>
        /// The folder version of _CorrectFileNameCasing: it looks the name up in the parent folder
        /// and returns the entry as found on disk, or null when the folder is gone.
        /// </summary>
        System.IO.DirectoryInfo _CorrectDirectoryNameCasing(System.IO.DirectoryInfo directory)
        {
            if (directory == null)
            {
                return null;
            }

            System.IO.DirectoryInfo[] correct = directory.Parent.GetDirectories(directory.Name);
            if (correct != null && correct.Length > 0)
            {
                return correct[0];
            }

            return null;
        }

        #endregion
    }
}
