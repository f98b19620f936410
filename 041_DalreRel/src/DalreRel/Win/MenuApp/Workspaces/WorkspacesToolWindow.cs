/*
 * Shows a file-system tree of saved workspaces as a tool window of the menu application, rooted in
 * a "draderex.Workspaces" folder under the user's Favorites. Right-clicking a node makes
 * ShowContextMenu enable the matching context tools and copy the node's NavigationTarget into
 * their Tag. ProcessMenuClick later reads that Tag back to restore, open, browse, delete or rename
 * the entry. The tree's BasePath stays null from InitializeComponent until Register runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


using Infragistics;
using Infragistics.Win.UltraWinTree;

using draderex.Menu.Core;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;

using DalreRel.Win.MenuApp.PlugIns.Properties;

namespace DalreRel.Win.MenuApp.Workspaces
{
    // This class implements a tool window for managing Workspaces inside the MenuApp.
    [PlugInCreateDepending(typeof(DalreRel.Win.MenuApp.PlugIns.AddressAliasDirectory))]
    public partial class WorkspacesToolWindow
        : ToolTreeWindowBase, IMenuExtension, IPlugIn
    {
        #region Plug-In Interface

        #region Public Properties

        public override string MenuEntry
        {
            get
            {
                return Resources.WorkspacesMenuEntry;
            }
        }

        public override string ToolWindowTitle
        {
            get
            {
                return Resources.WorkspacesWindowTitle;
            }
        }

        public override Image ToolWindowTitleImage
        {
            get
            {
                // From session version 9.5 on the title has no image; older versions show the
                // Windows image.
                if (DRADEREXSessionProxy.Version >= new Version(09, 05, 00))
                {
                    return null;
                }
                else
                {
                    return Resources.Windows;
                }
            }
        }

        public override int MenuEntryMergeOrder { get { return 19; } }

        public override int MenuEntryImageIndex { get { return -1; } }

        #endregion  // Public Properties

        /// <summary>
        /// Adds no menu items; the handling of this class's tools happens only in ProcessMenuClick.
        /// </summary>
        bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            return true;
        }

        /// <summary>
        /// Handles the keys of the context popups; the tools' Tags carry the clicked NavigationTarget.
        /// </summary>
        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            // Each handled case expects tool.Tag to hold the NavigationTarget that ShowContextMenu
            // stored for the right-clicked node.
            switch (tool.Key)
            {
                case "WorkspacesTreeRestore":
                    WorkspaceManager.RestoreWorkspace(((NavigationTarget)tool.Tag).FullPath);
                    break;

                case "WorkspacesTreeOpenNew":
                    // The path is wrapped in double quotes so a path with spaces, such as one
                    // ending in "My Work", reaches the invoker as one argument.
                    new DalreRel.Tools.LinkHelper.Invoker(string.Format("\"{0}\"", ((NavigationTarget)tool.Tag).FullPath)).Invoke();
                    break;

                case "WorkspacesTreeSelectSystem":
                    // Same quoted path as above, followed by the -selectsystem switch.
                    new DalreRel.Tools.LinkHelper.Invoker(string.Format("\"{0}\" -selectsystem", ((NavigationTarget)tool.Tag).FullPath)).Invoke();
                    break;

                case "WorkspacesTreeOpenFolder":
                    // Hands the folder to the browser as an external file with the default open
                    // action.
                    MdiParentForm.BrowserNavigate(new NavigationTarget(NavigationTargetType.ExternalFile, ((NavigationTarget)tool.Tag).FullPath), BrowserNavigateFlag.DefaultOpenAction);
                    break;

                case "WorkspacesTreeDelete":
                    // Delete and Rename work on the tree's own selection, not on the tool's Tag.
                    this.workspaceMenuTree.Delete(false);
                    break;

                case "WorkspacesTreeRename":
                    this.workspaceMenuTree.Rename();
                    break;

                default:
                    return true;
            }

            // Returns false for the keys handled above and true for any other key.
            return false;
        }

        #endregion  // Plug-In Interface

        // Creates a new WorkspacesToolWindow object.
        public WorkspacesToolWindow()
        {
            // The tree must exist before RegisterEvents runs.
            this.InitializeComponent();

            this.RegisterEvents();
        }

        #region Tool Window

        protected override UltraTree TreeControl
        {
            // The base tool-window class works through this tree.
            get { return this.workspaceMenuTree; }
        }

        /// <summary>
        /// Picks the popup from the node: none or a directory gives the folder popup, any other
        /// node gives the file popup. Tags are overwritten on every call, so they always describe
        /// the last right-clicked node.
        /// </summary>
        protected override void ShowContextMenu(UltraTreeNode node, Point screenPoint)
        {
            // Note: this method wipes out any original Tag object inside the tools control.

            IToolbar tools = MenuProvider.ToolbarsManager.Tools;

            // With nothing under the pointer, the folder actions that need a target are disabled.
            if (node == null)
            {
                // No selection.

                ((ITool)tools ["WorkspacesTreeOpenFolder"]).Enabled = false;
                ((ITool)tools ["WorkspacesTreeDelete"]).Enabled = false;
                ((ITool)tools ["WorkspacesTreeRename"]).Enabled = false;
                
                // The folder popup is shown without the screen point, unlike the file popup.
                MenuProvider.ToolbarsManager.ShowPopup("WorkspacesTreeContextFolder");
            }
            else if (((NavigationTarget)node.Tag).IsDirectory)
            {
                ((ITool)tools ["WorkspacesTreeOpenFolder"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeOpenFolder"]).Tag = node.Tag;
                
                ((ITool)tools ["WorkspacesTreeDelete"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeDelete"]).Tag = node.Tag;

                ((ITool)tools ["WorkspacesTreeRename"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeRename"]).Tag = node.Tag;

                MenuProvider.ToolbarsManager.ShowPopup("WorkspacesTreeContextFolder");
            }
            else
            {
                ((ITool)tools ["WorkspacesTreeRestore"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeRestore"]).DisplayHighlighted = true;
                ((ITool)tools ["WorkspacesTreeRestore"]).Tag = node.Tag;

                ((ITool)tools ["WorkspacesTreeOpenNew"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeOpenNew"]).Tag = node.Tag;

                ((ITool)tools ["WorkspacesTreeSelectSystem"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeSelectSystem"]).Tag = node.Tag;
                
                ((ITool)tools ["WorkspacesTreeDelete"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeDelete"]).Tag = node.Tag;
                
                ((ITool)tools ["WorkspacesTreeRename"]).Enabled = true;
                ((ITool)tools ["WorkspacesTreeRename"]).Tag = node.Tag;

                // File nodes get the popup at the click position, with Restore drawn highlighted.
                MenuProvider.ToolbarsManager.ShowPopup("WorkspacesTreeContextFile", screenPoint);
            }
        }

        #endregion  // Tool Window.

        /// <summary>
        /// The base registration runs first; only then is the tree pointed at the workspace folder.
        /// </summary>
        public override void Register(IPlugInManager plugInManager)
        {
            base.Register(plugInManager);

            // Initialize the tree view.

            string basePath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Favorites),
                "draderex.Workspaces");

            // Any failure to create the folder is ignored, and BasePath is still set to the path
            // below.
            try
            {
                if (!Directory.Exists(basePath))
                {
                    Directory.CreateDirectory(basePath);
                }
            }
            catch
            {}

            // Setting BasePath is what gives the tree its root.
            this.workspaceMenuTree.BasePath = basePath;
        }

        #region Windows Form Designer generated code

        // Disposes of designer-controlled objects for this instance.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        // Creates and initializes designer-controlled objects for this instance.
        private void InitializeComponent()
        {
            this.workspaceMenuTree = new draderex.Menu.Core.Foundation.FileSystemTree();
            ((System.ComponentModel.ISupportInitialize)(this.workspaceMenuTree)).BeginInit();
            this.SuspendLayout();
            // 
            // workspacesMenuTree
            // 
            this.workspaceMenuTree.AllowDrop = true;
            this.workspaceMenuTree.BasePath = null;
            this.workspaceMenuTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workspaceMenuTree.Location = new System.Drawing.Point(0, 0);
            this.workspaceMenuTree.Name = "workspacesMenuTree";
            this.workspaceMenuTree.Size = new System.Drawing.Size(150, 150);
            this.workspaceMenuTree.TabIndex = 0;
            this.workspaceMenuTree.Override.LabelEdit = Infragistics.Win.DefaultableBoolean.True;
            this.workspaceMenuTree.Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.SingleAutoDrag;
            // 
            // WorkspacesToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.workspaceMenuTree);
            this.Name = "WorkspacesToolWindow";
            ((System.ComponentModel.ISupportInitialize)(this.workspaceMenuTree)).EndInit();
            this.ResumeLayout(false);

        }

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Tree whose node Tags hold NavigationTarget objects read by ShowContextMenu.
        /// </summary>
        private draderex.Menu.Core.Foundation.FileSystemTree workspaceMenuTree;

        #endregion
    }
}
