/*
 * Keeps a tree of recently used services in step with the session proxy by polling it every second
 * once the window is registered. Each tick copies the session list, trims it to the allowed
 * maximum and sorts it by caption. It rebuilds the tree only when the result differs from the last
 * list shown, which _storedLRUs holds. Each node's Tag holds a URL navigation target. The context
 * menu copies that tag onto its open tools, and ProcessMenuClick navigates to it or handles the
 * clear and settings entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;
using DalreRel.Win.MenuApp.PlugIns.Properties;
using Infragistics.Win.UltraWinTree;
using Infragistics.Shared;
using draderex.Menu.Core.Foundation;
using System.Drawing;


namespace DalreRel.Win.MenuApp.LRU
{
    public class LRUToolWindow : ToolTreeWindowBase, IMenuExtension
    {
        /// <summary>
        /// Ticks every 1000 ms once Register enables it, and each tick runs timer_Tick.
        /// </summary>
        private Timer timer;

        private Infragistics.Win.UltraWinTree.UltraTree ultraTreeLRU;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The trimmed, sorted list last drawn into the tree. It is null until the first tick, so
        /// LRUsEquals returns false on that tick and the tree is always built then.
        /// </summary>
        private List<LRUServiceEntry> _storedLRUs;

        public LRUToolWindow()
        {
            InitializeComponent();

            RegisterEvents();
        }


        #region Properties

        public override string MenuEntry
        {
            get { return Resources.LRUToolWindowMenuEntry;  }
        }

        public override int MenuEntryMergeOrder
        {
            get { return 40; }
        }

        public override string ToolWindowTitle
        {
            get { return Resources.LRUToolWindowTitle; }
        }

              public override int StartupVisibility
        {
            get { return 100; }
        }

         public override Image ToolWindowTitleImage
        {
            get
            {
                // From session version 9.5.0 upward the window gets no title image.
                if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                {
                    return null;
                }

                return ToolWindowManager.GetImage("DRADEREX");
            }
        }


        protected override UltraTree TreeControl
        {
            get { return ultraTreeLRU; }
        }

        protected override void ShowContextMenu(UltraTreeNode node, Point screenPoint)
        {
            // The open entries carry the clicked service's target to ProcessMenuClick.
            IToolbar tools = MenuProvider.ToolbarsManager.Tools;
            // With no node under the pointer, both open tools are disabled and their Tag is
            // cleared, so no target from an earlier click remains.
            foreach (string key in new[] { "LRUTreeOpen", "LRUTreeOpenInNewWindow" })
            {
                ((ITool)tools[key]).Enabled = node != null;
                ((ITool)tools[key]).Tag = node != null ? node.Tag : null;
            }
            MenuProvider.ToolbarsManager.ShowPopup("LRUTreeContextFile", screenPoint);
        }

        #endregion
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.ultraTreeLRU = new Infragistics.Win.UltraWinTree.UltraTree();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeLRU)).BeginInit();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(timer_Tick);
            // 
            // ultraTreeLRU
            // 
            this.ultraTreeLRU.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTreeLRU.Location = new System.Drawing.Point(0, 0);
            this.ultraTreeLRU.Name = "ultraTreeLRU";
            this.ultraTreeLRU.Size = new System.Drawing.Size(1259, 532);
            this.ultraTreeLRU.TabIndex = 0;
            this.ultraTreeLRU.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            // 
            // LRUToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.ultraTreeLRU);
            this.Name = "LRUToolWindow";
            this.Size = new System.Drawing.Size(300, 200);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeLRU)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Event Handlers


        /// <summary>
        /// Works on a new list copied from the session list, so trimming and sorting leave the
        /// session's own collection untouched.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            List<LRUServiceEntry> lrus = new List<LRUServiceEntry>(DRADEREXSessionProxy.LastRecentUsedServices);
            // Trimming happens before sorting, so the entries kept are the first ones in session
            // order, not the first alphabetically. For example, 12 entries with a maximum of 10
            // remove the range starting at index 10 with count 2.
            if (lrus.Count > DRADEREXSessionProxy.LastRecentUsedServicesMaxCount)
            {
                lrus.RemoveRange(DRADEREXSessionProxy.LastRecentUsedServicesMaxCount, lrus.Count - DRADEREXSessionProxy.LastRecentUsedServicesMaxCount);
            }
            // Sorting by caption gives the order used both for display and for the comparison with
            // _storedLRUs.
            lrus.Sort(delegate(LRUServiceEntry lru1, LRUServiceEntry lru2)
            {
                return String.Compare(lru1.Caption, lru2.Caption);
            });

            if (!LRUsEquals(lrus, _storedLRUs))
            {
                // BeginUpdate and EndUpdate bracket the clear and refill so the tree repaints
                // once.
                ultraTreeLRU.BeginUpdate();

                ultraTreeLRU.Nodes.Clear();

                foreach (LRUServiceEntry lru in lrus)
                {
                    // A fresh GUID key keeps node keys unique even when two entries share a
                    // caption.
                    UltraTreeNode node = new UltraTreeNode(Guid.NewGuid().ToString("D"), lru.Caption);
                    node.Tag = new NavigationTarget(NavigationTargetType.Url, lru.Url, false);
                    ultraTreeLRU.Nodes.Add(node);

                    string url = lru.Url;
                    FileSystemTreeHelper.SetTreeNodeImage(node, url);
                }

                ultraTreeLRU.EndUpdate();

                _storedLRUs = lrus;
            }
        }

        /// <summary>
        /// Compares two lists entry by entry, in order, on Caption and Url. The same reference or
        /// two nulls count as equal, and one null list or differing counts count as unequal.
        /// </summary>
        private bool LRUsEquals(List<LRUServiceEntry> lru1, List<LRUServiceEntry> lru2)
        {
            if (lru1 == lru2)
            {
                return true;
            }

            // Nur ein Objekt ist null?
            if ((lru1 == null && lru2 != null) || (lru1 != null && lru2 == null))
            {
                return false;
            }

            // Anzahl ungleich?
            if (lru1.Count != lru2.Count)
            {
                return false;
            }

            // Werte vergleichen?
            for (int i = 0; i < lru1.Count; i++)
            {
                if (lru1 != lru2)
                {
                    if (lru1[i] == null && lru2[i] != null || lru1[i] != null && lru2[i] == null)
                    {
                        return false;
                    }

                    if (lru1[i].Caption != lru2[i].Caption || lru1[i].Url != lru2[i].Url)
                    {
                        return false;
                    }
                }
            }

            // gleich!
            return true;
        }

        bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            return true;
        }

        /// <summary>
        /// Returns false after handling one of its own tool keys and true for any other key.
        /// </summary>
        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            switch (tool.Key)
            {
                case "LRUTreeOpen":
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.LoadLocationInCurrentView);
                    break;

                case "LRUTreeOpenInNewWindow":
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.NewWindow);
                    break;

                case "LRUTreeClearList":
                    IAMSSessionProxy sp = DRADEREXSessionProxy;
                    // Iterates a cloned array, so removing entries from the session does not alter
                    // the sequence being enumerated.
                    foreach (LRUServiceEntry serviceEntry in sp.LastRecentUsedServices.Clone() as LRUServiceEntry[])
                    {
                        sp.LastRecentUsedServicesRemove(serviceEntry);
                    }
                    break;

                case "LRUTreeClientSettings":
                    MdiParentForm.BrowserNavigate(new NavigationTarget(NavigationTargetType.Url, "amsconfig://show/MainForm"), BrowserNavigateFlag.NewWindow);
                    break;

                default:
                    return true;
            }

            return false;
        }

        #endregion

        #region IPlugInManagerRegister implementation

        /// <summary>
        /// Polling starts only after base registration, so timer_Tick does not run before the
        /// window is registered.
        /// </summary>
        public override void Register(IPlugInManager plugInManager)
        {
            base.Register(plugInManager);

            timer.Enabled = true;
        }



        #endregion
    }
}
