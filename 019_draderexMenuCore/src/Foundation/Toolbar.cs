using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;


using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;
using Infragistics.Win.UltraWinToolbars;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Provides access to tools on a toolbar
    /// </summary>
    public class Toolbar : IToolbar
    {
        // Private members
        private string _key = null;
        private ToolsCollectionBase _tools;
        private IToolbarsManager _toolbarsManager;

        // Constructors
        /// <summary>
        /// Construct the Toolbar proxy over the given tools collection
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tools"></param>
        /// <remarks></remarks>
        public Toolbar(string key, ToolsCollectionBase tools)
        {
            this._key = key;
            this._tools = tools;
            // Resolves the owning manager through the shared registry, so it is the same wrapper
            // the manager already has, if any.
            this._toolbarsManager = draderex.Menu.Core.Foundation.ToolbarsManager.Create( this._tools.ToolbarsManager );
        }

        public Toolbar(ToolsCollectionBase tools)
        {
            this._tools = tools;
            this._toolbarsManager = draderex.Menu.Core.Foundation.ToolbarsManager.Create( this._tools.ToolbarsManager );
        }

        // Public methods
        /// <summary>Accesses the toolbars manager that owns the toolbar</summary>
        public IToolbarsManager ToolbarsManager
        {
            get
            {
                return this._toolbarsManager;
            }
        }

        /// <summary></summary>
        /// <param name="tool"></param>
        public void Add(ITool tool)
        {
            // Null tools are ignored rather than rejected.
            if ( tool == null )
            {
                return;
            }

            // The tool must exist in the root tools collection before a toolbar or menu collection
            // can add it by key.
            if ( !this._tools.ToolbarsManager.Tools.Exists( tool.Key ) )
            {
                this._tools.ToolbarsManager.Tools.Add(((Tool)tool).ToolBase);
            }

            // Only a child ToolsCollection needs this second step. For the root collection the add
            // above already placed the tool there.
            if (this._tools is ToolsCollection && !this._tools.Exists( tool.Key ))
            {
                ( (ToolsCollection) this._tools ).AddTool( tool.Key );
            }
        }

        /// <summary></summary>
        /// <param name="tool"></param>
        public void Remove(ITool tool)
        {
            if ( tool == null )
            {
                return;
            }

            // Collection types other than these two are left unchanged.
            if (this._tools is ToolsCollection ) 
            {
                ( (ToolsCollection) this._tools ).Remove( ((Tool)tool).ToolBase );
            }
            else if ( this._tools is RootToolsCollection )
            {
                ( (RootToolsCollection) this._tools ).Remove(((Tool)tool).ToolBase);
            }
        }

        /// <summary></summary>
        public void Clear() 
        {
            if (this._tools is ToolsCollection ) 
            {
                ( (ToolsCollection) this._tools ).Clear();
            }
            else if ( this._tools is RootToolsCollection )
            {
                ( (RootToolsCollection) this._tools ).Clear();
            }
        }

        /// <summary></summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey( string key )
        {
            return this._tools.Exists( key );
        }

        /// <summary></summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public bool Contains(ITool tool)
        {
            if ( tool == null )
            {
                return false;
            }

            return this._tools.Exists( tool.Key );
        }

        /// <summary></summary>
        public int Count
        {
            get
            {
                return this._tools.Count;
            }
        }

        /// <summary></summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IToolInstance this[string key]
        {
            get
            {
                // A new instance wrapper is created on each access. Compare wrappers with Equals,
                // not by reference.
                return Tool.CreateInstance( this._tools[key]);
            }
        }

        /// <summary></summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IToolInstance this[int index]
        {
            get
            {
                return Tool.CreateInstance( this._tools[index]);
            }
        }
        
        /// <summary></summary>
        /// <param name="key"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public ITool CreateTool(string key, String caption, int mergeOrder = 0, bool showInCustomizer = false)
        {
            ITool tool = null;
            bool isNew = false;

            // Create a new button
            try
            {
                // An existing key is reused and linked into this collection if needed.
                // ShowInCustomizer is applied only when the tool is newly created.
                if ( this.ToolbarsManager.Tools.ContainsKey( key ) )
                {
                    tool = this.ToolbarsManager.Tools[key];

                    if ( !this.ContainsKey( key ) )
                    {
                        this.Add(tool);
                    }
                }
                else
                {
                    tool = Tool.Create( new ButtonTool(key) );
                    isNew = true;
                    tool.ShowInCustomizer = showInCustomizer;

                    this.ToolbarsManager.Tools.Add(tool);
                    this.Add( tool );
                }

                // Set things up
                tool.Caption = caption;
                tool.MergeOrder = mergeOrder;
                tool.Enabled = true;
                tool.Visible = true;

                return tool;
            }
            catch
            {
                // dispose and keep throwing
                if ( tool != null && isNew )
                {
                    // Disposes a tool newly created by this call, never one that already existed
                    // under this key, and then rethrows.
                    tool.Dispose();
                }

                throw;
            }
        }
        
        /// <summary>Creates a text label on the toolbar (does not place event handlers though)</summary>
        /// <param name="key"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public ITool CreateToolLabel(string key, String caption, int mergeOrder = 0, bool showInCustomizer = false)
        {
            ITool tool = null;
            bool isNew = false;

            try
            {
                if ( this.ToolbarsManager.Tools.ContainsKey( key ) )
                {
                    tool = this.ToolbarsManager.Tools[key];

                    // add existing tool to this tool set (if not already added)
                    if ( !this.ContainsKey( key ) )
                    {
                        this.Add(tool);
                    }
                }
                else
                {
                    // Create the tool                   
                    tool = Tool.Create( new LabelTool( key ));
                    isNew = true;
                    tool.ShowInCustomizer = showInCustomizer;

                    // Hook into toolbarsmanger.Tools
                    this.ToolbarsManager.Tools.Add(tool);

                    // Hook into tool set
                    this.Add( tool );
                }

                // Setup tool attributes
                tool.Caption = caption;
                tool.MergeOrder = mergeOrder;
                tool.Enabled = true;
                tool.Visible = true;

                return tool;
            }
            catch
            {
                // Dispose and keep throwing
                if ( tool != null && isNew )
                {
                    tool.Dispose();
                }

                throw;
            }
        }

        /// <summary></summary>
        /// <param name="key"></param><param name="caption"></param><param name="isChecked"></param>
        /// <returns></returns>
        public IToolState CreateToolState(string key, String caption, bool isChecked, int mergeOrder = 0, bool showInCustomizer = false)
        {
            IToolState tool = null;
            bool isNew = false;

            try
            {
                if ( this.ToolbarsManager.Tools.ContainsKey( key ) )
                {
                    tool = this.ToolbarsManager.Tools[key] as IToolState;

                    // add existing tool to this tool set (if not already added)
                    if ( !this.ContainsKey( key ) )
                    {
                        this.Add(tool);
                    }
                }
                else
                {
                    // Create a new button
                    tool = Tool.Create( new StateButtonTool(key) ) as IToolState;
                    isNew = true;
                    tool.ShowInCustomizer = showInCustomizer;

                    // Hook into toolbarsmanger.Tools
                    this.ToolbarsManager.Tools.Add(tool);

                    // Hook into tool set
                    this.Add( tool );
                }

                // Setup tool attributes
                tool.Caption = caption;
                tool.MergeOrder = mergeOrder;
                // Checked is overwritten on every call, including for a tool that already exists.
                tool.Checked = isChecked;
                tool.Enabled = true;
                tool.Visible = true;

                return tool;
            }
            catch
            {
                // Dispose and keep throwing
                if ( tool != null && isNew )
                {
                    tool.Dispose();
                }

                throw;
            }
        }

        public IToolGroup CreateToolGroup(string key, String caption, int mergeOrder = 0, bool showInCustomizer = false)
        {
            IToolGroup tool = null;
            bool isNew = false;

            // Create a PopupMenu button
            try
            {
                if ( this.ToolbarsManager.Tools.ContainsKey( key ) )
                {
                    tool = this.ToolbarsManager.Tools[key] as IToolGroup;

                    // add existing tool to this tool set (if not already added)
                    if ( !this.ContainsKey( key ) )
                    {
                        this.Add(tool);
                    }
                }
                else
                {
                    // Creates a popup menu tool. Its children are added through the returned
                    // group.
                    tool = Tool.Create( new PopupMenuTool(key) ) as IToolGroup;
                    isNew = true;
                    tool.ShowInCustomizer = showInCustomizer;

                    this.ToolbarsManager.Tools.Add(tool);
                    this.Add( tool );
                }

                // Set things up
                tool.Caption = caption;
                tool.MergeOrder = mergeOrder;
                tool.Enabled = true;
                tool.Visible = true;

                return tool;
            }
            catch
            {
                // dispose and keep throwing
                if ( tool != null && isNew )
                {
                    tool.Dispose();
                }

                throw;
            }
        }

        /// <summary>Disables a tool</summary>
        /// <param name="key"></param>
        public void DisableTool(String key)
        {
            // Unknown keys are ignored. The tool is looked up in the manager's root tools, so it
            // is hidden on every toolbar and menu that shows it.
            if ( this.ToolbarsManager.Tools.ContainsKey( key ) )
            {
                ITool tool = this.ToolbarsManager.Tools[key];

                tool.Visible = false;
                tool.Enabled = false;
            }
        }

        /// <summary></summary>
        /// <returns>IEnumerator object that can be used to access instances of the Tool objects contained within the Tools collection</returns>
        public System.Collections.Generic.IEnumerator<ITool> GetEnumerator()
        {
            // Each tool is wrapped as it is enumerated, so Current returns a new wrapper on every
            // read.
            return new ToolEnumerator( this._tools.GetEnumerator() );
        }

        /// <summary></summary>
        /// <returns>IEnumerator object that can be used to access instances of the Tool objects contained within the Tools collection</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new ToolEnumerator( this._tools.GetEnumerator() );
        }
    }

    /// <summary>Enumerator used to iterate through tools contained in the tools collection</summary>
    public class ToolEnumerator: IEnumerator<ITool>
    {
        private Infragistics.Win.UltraWinToolbars.ToolEnumerator _enumerator;

        internal ToolEnumerator( Infragistics.Win.UltraWinToolbars.ToolEnumerator enumerator)
        {
            this._enumerator = enumerator;
        }

        /// <summary></summary>
        public ITool Current
        {
            get
            {
                return Tool.Create( this._enumerator.Current );
            }
        }

        /// <summary></summary>
        public void Dispose() { }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Tool.Create( this._enumerator.Current );
            }
        }

        /// <summary></summary>
        /// <returns></returns>
        public bool MoveNext()
        {
            return this._enumerator.MoveNext();
        }

        /// <summary></summary>
        public void Reset()
        {
            this._enumerator.Reset();
        }
    }
}
