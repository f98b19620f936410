/*
 * Shows the "draderex" subfolder of the user's Favorites folder as a file system tree inside a
 * tool window. The constructor builds the tree with no root path. Register then sets that path and
 * makes the window the active tool window whenever the tree raises Added. The menu extension hooks
 * add nothing and return true. The title image depends on the host session's version.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;
using Infragistics.Win.UltraWinTree;
using DalreRel.Win.MenuApp.PlugIns.Properties;


namespace DalreRel.Win.MenuApp.Favorites
{
    public class FavoritesToolWindow : draderex.Menu.Core.Interfaces.ToolTreeWindowBase, IMenuExtension
    {
        #region Constructor - Initializing/disposing
        public FavoritesToolWindow()
        {
            InitializeComponent();

            RegisterEvents();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Constructor - Initializing/disposing


        #region Implementation - IToolWindow, IMenuExtension
        // Make sure the image index is the same as described in the MenuServer project.
        public override string MenuEntry                { get { return Resources.FavoritesMenuEntry; } }
        public override string ToolWindowTitle          { get { return Resources.FavoritesWindowTitle; } }
        public override Image  ToolWindowTitleImage
        {
            get
            {
                // Hosts at version 9.5.0 or later get no title image; older ones get the
                // "Favorites" image from the tool window manager.
                if (PlugIn.DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                    return null;
                return PlugIn.ToolWindowManager.GetImage("Favorites");
            }
        }
        public override int    MenuEntryMergeOrder      { get { return 20; } }
        public override int    MenuEntryImageIndex      { get { return 6; } }
        public override int    StartupVisibility        { get { return 100; } }
        protected override UltraTree TreeControl        { get { return favoritesMenuTree; } }

        /// <summary>
        /// Adds no tools to any menu and returns true for every call.
        /// </summary>
        bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            return true;
        }

        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            // The window adds no tools, so every click is left to the other plug-ins.
            return true;
        }
        #endregion Implementation - IToolWindow, IMenuExtension


        #region Implementation - IPlugIn
        public override void Register(IPlugInManager plugInManager)
        {
            base.Register(plugInManager);
            // The designer leaves BasePath null, so Register roots the tree at the "draderex"
            // subfolder of the user's Favorites folder, e.g. ...\Favorites\draderex.
            favoritesMenuTree.BasePath = Environment.GetFolderPath(Environment.SpecialFolder.Favorites) + "\\draderex";
            // Every Added event from the tree sets this window as the active tool window; the
            // lambda stays subscribed for the tree's lifetime.
            favoritesMenuTree.Added += (a, e) => PlugIn.ToolWindowManager.ActiveToolWindow = (IToolWindow) this;
        }
        #endregion Implementation - IPlugIn


        #region Initializing with the designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Lists the folder set as BasePath in Register; TreeControl hands it to the base class.
        /// </summary>
        private draderex.Menu.Core.Foundation.FileSystemTree favoritesMenuTree;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.favoritesMenuTree = new FileSystemTree();
            ((System.ComponentModel.ISupportInitialize)(this.favoritesMenuTree)).BeginInit();
            this.SuspendLayout();
            // 
            // favoritesMenuTree
            // 
            this.favoritesMenuTree.AllowDrop = true;
            this.favoritesMenuTree.BasePath = null;
            this.favoritesMenuTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.favoritesMenuTree.Location = new System.Drawing.Point(0, 0);
            this.favoritesMenuTree.Name = "favoritesMenuTree";
            this.favoritesMenuTree.Size = new System.Drawing.Size(150, 150);
            this.favoritesMenuTree.TabIndex = 0;
            this.favoritesMenuTree.Override.LabelEdit = Infragistics.Win.DefaultableBoolean.True;
            this.favoritesMenuTree.Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            // 
            // FavoritesToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.favoritesMenuTree);
            this.Name = "FavoritesToolWindow";
            ((System.ComponentModel.ISupportInitialize)(this.favoritesMenuTree)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Initializing with the designer
   }
}
