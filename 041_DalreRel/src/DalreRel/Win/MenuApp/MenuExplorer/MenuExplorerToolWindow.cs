/*
 * Builds a navigation tree of the application menu when the window is registered. It adds a Home
 * node first, then the tools that RefreshDRADEREXMenu places into a new tool group, then any menu
 * extensions from XML. Each node's Tag holds a NavigationTarget, and the context menu passes that
 * tag to its open tools so that ProcessMenuClick can navigate to it in the current or a new
 * window. Selected nodes can be dragged out as copy or link, and the drag stops on Escape or a
 * right mouse button press.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using draderex.Menu.Core.Interfaces;
using static draderex.Menu.Core.Foundation.PlugIn;
using Infragistics.Shared;
using Infragistics.Win.UltraWinTree;
using draderex.Menu.Core.Foundation;

namespace DalreRel.Win.MenuApp.MenuExplorer
{
    public class MenuExplorerToolWindow : ToolTreeWindowBase, IMenuExtension
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stays empty until Register adds the Home, menu and extension nodes.
        /// </summary>
        private UltraTree mainMenuTree;

        public MenuExplorerToolWindow()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // register events
            mainMenuTree.SelectionDragStart += new EventHandler(MainMenuTree_SelectionDragStart);
            // QueryContinueDrag fires repeatedly during the drag started in
            // MainMenuTree_SelectionDragStart and lets it be cancelled.
            mainMenuTree.QueryContinueDrag += new QueryContinueDragEventHandler(MainMenuTree_QueryContinueDrag);

            RegisterEvents();
        }

        #region AbstractPlugIn

        public override string MenuEntry
        {
            get
            {
                return PlugIns.Properties.Resources.MenuExplorerMenuEntry;
            }
        }

        #endregion

        #region ToolTreeWindowBase implementation

        public override string ToolWindowTitle
        {
            get { return PlugIns.Properties.Resources.MenuExplorerWindowTitle; }
        }

        public override int MenuEntryMergeOrder
        {
            get { return 10; }
        }

        public override Image ToolWindowTitleImage
        {
            get
            {
                if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                {
                    return null;
                }

                return ToolWindowManager.GetImage("FolderClosed");
            }
        }

        public override int StartupVisibility
        {
            get { return 100; }
        }

        protected override UltraTree TreeControl
        {
            get { return this.mainMenuTree; }
        }

        protected override void ShowContextMenu(UltraTreeNode node, Point screenPoint)
        {
            // The open entries carry the clicked node's target to ProcessMenuClick; menu groups
            // (SubTree) and empty space cannot be opened.
            IToolbar tools = MenuProvider.ToolbarsManager.Tools;
            bool canOpen = node != null && ((NavigationTarget)node.Tag).TargetType != NavigationTargetType.SubTree;
            foreach (string key in new[] { "MenuTreeOpen", "MenuTreeOpenInNewWindow" })
            {
                ((ITool)tools[key]).Enabled = canOpen;
                ((ITool)tools[key]).Tag = canOpen ? node.Tag : null;
            }
            MenuProvider.ToolbarsManager.ShowPopup("MenuTreeContextFile", screenPoint);
        }

        #endregion

        #region IPlugInManagerRegister override

        /// <summary>
        /// Base registration runs first, and the tree is built after it from the menu provider and
        /// parent form.
        /// </summary>
        public override void Register(IPlugInManager plugInManager)
        {
            base.Register(plugInManager);

            // The image list is assigned before any nodes are added, since the Home node's image
            // is chosen by index into it.
            mainMenuTree.ImageList = ToolWindowManager.ImageList;

            UltraTreeNode nHome = mainMenuTree.Nodes.Add("home", PlugIns.Properties.Resources.Home);
            nHome.Tag = new NavigationTarget(NavigationTargetType.Url, MdiParentForm.HomeUrl);
            // Index 4 selects an image from ToolWindowManager.ImageList.
            nHome.Override.NodeAppearance.Image = 4;

            #region DRADEREX

            // The toolbar manager stays in update mode while the group is created and filled, and
            // the finally block ends it even if building the tree throws.
            MenuProvider.ToolbarsManager.BeginUpdate();
            try
            {
                // The group starts empty. RefreshDRADEREXMenu fills its tools, and only then is the
                // tree built from them, so this order must hold.
                IToolGroup teMainTreeTools = MenuProvider.ToolbarsManager.Tools.CreateToolGroup("#MenuExplorerWindow", String.Empty, 0, false);
                
                MenuProvider.RefreshDRADEREXMenu(null, MenuProvider.ToolbarsManager, "#AMSMODULE", null, teMainTreeTools.Tools, -1, true, true);
                FileSystemTreeHelper.CreateMenuTree(teMainTreeTools.Tools, mainMenuTree.Nodes, false);

                // Add menu extensions
                XmlDocument extensionsXml = MenuExtensionsHelper.MenuExtension;
                // Extension entries are appended after the module menu, and only when the helper
                // returns a document.
                if (extensionsXml != null)
                    FileSystemTreeHelper.CreateMenuTree(extensionsXml, mainMenuTree.Nodes);
            }
            finally
            {
                MenuProvider.ToolbarsManager.EndUpdate();
            }

            #endregion
        }

        #endregion

        #region Events

        private void MainMenuTree_SelectionDragStart(object sender, System.EventArgs e)
        {
            // The sender is the tree that raised the event, and all its selected nodes are dragged
            // as one data object.
            UltraTree tree = (UltraTree)sender;

            // start drag'n'drop operation
            tree.DoDragDrop(tree.SelectedNodes, DragDropEffects.Copy | DragDropEffects.Link);
        }

        /// <summary>
        /// Bit value 2 in KeyState is the right mouse button, so pressing it or Escape during the
        /// drag cancels the drop.
        /// </summary>
        private void MainMenuTree_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
        {
            // evaluate the Escape key or right button to abort the DragDrop operation
            if (e.EscapePressed || (e.KeyState & 2) == 2)
            {
                // Cancel ends the operation without a drop, so no target receives the dragged
                // nodes.
                e.Action = DragAction.Cancel;
            }
        }

        #endregion

        #region IMenuExtension Member

        bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            return true;
        }

        /// <summary>
        /// Returns false after handling one of its three tool keys and true for any other key. The
        /// open cases use the target that ShowContextMenu stored in the tool's Tag.
        /// </summary>
        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            switch (tool.Key)
            {
                case "MenuTreeOpen":
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.LoadLocationInCurrentView);
                    break;

                case "MenuTreeOpenInNewWindow":
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.NewWindow);
                    break;

                case "MenuTreeClientSettings":
                    MdiParentForm.BrowserNavigate(new NavigationTarget(NavigationTargetType.Url, "amsconfig://show/MainForm"), BrowserNavigateFlag.NewWindow);
                    break;

                default:
                    return true;
            }

            return false;
        }


        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenuTree = new Infragistics.Win.UltraWinTree.UltraTree();
            ((System.ComponentModel.ISupportInitialize)(this.mainMenuTree)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenuTree
            // 
            this.mainMenuTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainMenuTree.Location = new System.Drawing.Point(0, 0);
            this.mainMenuTree.Name = "mainMenuTree";
            this.mainMenuTree.Size = new System.Drawing.Size(150, 150);
            this.mainMenuTree.TabIndex = 0;
            this.mainMenuTree.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            // 
            // MenuExplorerToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainMenuTree);
            this.Name = "MenuExplorerToolWindow";
            ((System.ComponentModel.ISupportInitialize)(this.mainMenuTree)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Disposes the designer container, if there is one, before the base class releases the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
