/*
 * Wraps an Infragistics UltraToolbarsManager behind IToolbarsManager. It keeps a static registry
 * mapping each underlying manager to its one wrapper, so Create, the Tools collection and
 * ActiveMdiChildManager reuse the same wrapper instead of making duplicates. Both constructors
 * subscribe to three manager events and register the wrapper; Dispose reverses both steps and then
 * disposes the manager. Click and dropdown events are translated into ITool or IToolGroup objects
 * through Tool.Create and raised again with this wrapper as sender. Most other members forward
 * straight to the manager, casting enums by numeric value.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using syneNor.Win32.Interop;

using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Provide The ToolbarsManager functionality
    /// </summary>
    public class ToolbarsManager : IToolbarsManager, IDisposable
    {
        // Private members
        private UltraToolbarsManager _toolbarsManager;
        /// <summary>
        /// Created on first read of Tools over the manager's root tools collection and cached for
        /// later reads.
        /// </summary>
        private IToolbar             _tools;

        
        // Instance tracking
        static Dictionary<UltraToolbarsManager , ToolbarsManager> _instances = new Dictionary<UltraToolbarsManager, ToolbarsManager>();

        // Constructors
        /// <summary>
        /// Construct and initialize the toolbars manager based on a container (control, form)
        /// </summary>
        /// <param name="container"></param>
        /// <remarks></remarks>
        public ToolbarsManager(IContainer container)
        {
            // Container cannot be null.
            if ( container == null)
            {
                // Throws before anything is created or registered, so a failed call leaves the
                // registry untouched.
                throw new ArgumentNullException("container");
            }

            // The new manager is created with the given container, and every later call on this
            // wrapper goes to it.
            this._toolbarsManager = new UltraToolbarsManager( container );

            // hook into events
            this._toolbarsManager.ToolClick               += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this._ToolbarsManager_ToolClick);
            this._toolbarsManager.BeforeToolDropdown      += new Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventHandler( this._ToolbarsManager_BeforeToolDropdown );
            this._toolbarsManager.BeforeToolbarListDropdown += new BeforeToolbarListDropdownEventHandler( this._ToolbarsManager_BeforeToolbarListDropdown );

            // Registration lets Create return this wrapper for the same manager. Dictionary.Add
            // throws if the manager is already a key.
            ToolbarsManager._instances.Add( this._toolbarsManager , this );
        }

        /// <summary>
        /// Construct and initialize the toolbars manager based another underlying toolbars manager (mdi child)
        /// </summary>
        /// <param name="toolbarsManager"></param>
        /// <remarks></remarks>
        private ToolbarsManager(UltraToolbarsManager toolbarsManager)
        {
            // UltraToolbarsManager cannot be null.
            if ( toolbarsManager == null)
            {
                // Create checks the registry first, so this constructor is reached only for
                // managers not yet registered.
                throw new ArgumentNullException("toolbarsManager");
            }

            // The manager was made elsewhere, but Dispose still disposes it, just as for one
            // created by the public constructor.
            this._toolbarsManager = toolbarsManager;

            // hook into events
            this._toolbarsManager.ToolClick          += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(_ToolbarsManager_ToolClick);
            this._toolbarsManager.BeforeToolDropdown += new Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventHandler(_ToolbarsManager_BeforeToolDropdown);
            this._toolbarsManager.BeforeToolbarListDropdown += new BeforeToolbarListDropdownEventHandler( this._ToolbarsManager_BeforeToolbarListDropdown );

            // A second wrapper for the same manager would make this Add throw; going through
            // Create avoids that.
            ToolbarsManager._instances.Add( this._toolbarsManager, this );
        }

        public void Dispose()
        {
            if ( ToolbarsManager._instances != null )
            {
                if ( this._toolbarsManager != null )
                {
                    // Unregistering first means Create builds a fresh wrapper for this manager
                    // instead of returning the disposed one.
                    ToolbarsManager._instances.Remove( this._toolbarsManager );
                    
                    // remove event handler hooks
                    this._toolbarsManager.ToolClick -= new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler( this._ToolbarsManager_ToolClick );
                    // Removing with a newly built delegate works because delegates compare equal
                    // when their target object and method match.
                    this._toolbarsManager.BeforeToolDropdown -= new Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventHandler( this._ToolbarsManager_BeforeToolDropdown );
                    this._toolbarsManager.BeforeToolbarListDropdown -= new BeforeToolbarListDropdownEventHandler( this._ToolbarsManager_BeforeToolbarListDropdown );
                    this._toolbarsManager.Dispose();
                    // A null field marks the wrapper as disposed. A second Dispose skips this
                    // block, Equals then matches only null, and GetHashCode falls back to
                    // identity.
                    this._toolbarsManager = null;
                }
            }
        }

        /// <summary>
        /// Lookup-or-construct. A newly built wrapper registers itself in its constructor, so later
        /// calls for the same manager return that same instance.
        /// </summary>
        internal static ToolbarsManager  Create(UltraToolbarsManager toolbarsManager)
        {
            if ( ToolbarsManager._instances.ContainsKey(toolbarsManager) )
            {
                return ToolbarsManager._instances[toolbarsManager];
            }

            return new ToolbarsManager(toolbarsManager);
        }

        private void _ToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            // With no subscriber nothing is wrapped, so clicks cost nothing beyond the check.
            if ( this.ToolClick != null )
            {
                ITool tool = null;

                // try to retrieve the tool object from the tools collection rather than creating a new one
                // a new one will be created anyway if not found
                if ( e != null && e.Tool != null )
                {
                    tool = Tool.Create(e.Tool);
                }

                // Subscribers receive this wrapper as sender, not the Infragistics manager. The
                // tool is null when the event args or their tool are missing.
                this.ToolClick( this , tool );
            }
        }

        private void _ToolbarsManager_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            if (this.BeforeToolDropdown != null)
            {
                IToolGroup toolGroup = null;

                // try to retrieve the tool object from the tools collection rather than creating a new one
                // a new one will be created anyway if not found
                if ( e != null && e.Tool != null )
                {
                    // The 'as' cast gives null when the wrapped tool is not a group, and
                    // subscribers then receive null.
                    toolGroup = Tool.Create(e.Tool) as IToolGroup;
                }

                this.BeforeToolDropdown( this, toolGroup );
            }
        }

        private void _ToolbarsManager_BeforeToolbarListDropdown(object sender, BeforeToolbarListDropdownEventArgs e)
        {
            // Every request to drop down the toolbar list is cancelled, so that list is never
            // shown.
            e.Cancel = true;
        }

        /// <summary></summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if ( this._toolbarsManager == null )
            {
                // A disposed wrapper equals only null.
                return obj == null ? true : false;
            }

            if ( obj is ToolbarsManager )
            {
                // Two wrappers are equal when they wrap managers that are equal under the
                // manager's own Equals.
                return this._toolbarsManager.Equals( ((ToolbarsManager)obj)._toolbarsManager );
            }

            // Comparing against a raw UltraToolbarsManager is also allowed, so a wrapper can equal
            // the manager it wraps.
            return this._toolbarsManager.Equals( obj );
        }

        /// <summary></summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            if ( this._toolbarsManager != null )
            {
                // Uses the wrapped manager's hash, matching Equals: wrappers of the same manager
                // hash alike.
                return this._toolbarsManager.GetHashCode();
            }

            // Reached only after Dispose, so the hash of a wrapper changes once it is disposed.
            return base.GetHashCode();
        }

        // Public properties

        /// <summary></summary>
        public System.Windows.Forms.Control DockWithinContainer
        {
            set
            {
                this._toolbarsManager.DockWithinContainer = value;
            }
        }

        /// <summary></summary>
        public IToolbar Tools
        {
            get
            {
                if ( this._tools == null )
                {
                    // The Toolbar constructor passes the collection's ToolbarsManager to Create.
                    // When that is this wrapper's manager, it resolves back to this wrapper
                    // through the registry.
                    this._tools = new Toolbar( this._toolbarsManager.Tools );
                }

                return this._tools;
            }
        }

        /// <summary></summary>
        public bool MdiMergeable
        {
            get
            {
                return this._toolbarsManager.MdiMergeable;
            }
            set
            {
                this._toolbarsManager.MdiMergeable = value;
            }
        }

        /// <summary></summary>
        public ITool ActiveTool
        {
            get
            {
                // The null-conditional makes the getter return null after Dispose instead of
                // throwing.
                if ( this._toolbarsManager?.ActiveTool == null )
                {
                    return null;
                }

                return Tool.Create( this._toolbarsManager.ActiveTool );
            }
            set
            {
                // The value must be a Tool, since it is cast to reach its ToolBase; any other
                // ITool implementation raises InvalidCastException.
                this._toolbarsManager.ActiveTool = value != null ? ( (Tool)value ).ToolBase : null;
            }
        }

        /// <summary></summary>
        public IToolbarsManager ActiveMdiChildManager
        {
            get
            {
                if ( this._toolbarsManager.ActiveMdiChildManager == null )
                {
                    return null;
                }

                // When the manager reports itself as the active MDI child manager, this wrapper is
                // returned without a registry lookup.
                if ( this._toolbarsManager.ActiveMdiChildManager == this._toolbarsManager )
                {
                    return this;
                }

                // If no wrapper exists yet, this builds one, which hooks the child manager's
                // events and registers it.
                return ToolbarsManager.Create( this._toolbarsManager.ActiveMdiChildManager );
            }
            set
            {
                // The value must be a ToolbarsManager so its inner manager can be read.
                this._toolbarsManager.ActiveMdiChildManager = value != null ? ( (ToolbarsManager)value )._toolbarsManager : null;
            }
        }

        /// <summary></summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IToolbarContainer CreateToolbarContainer(string key)
        {
            // An existing toolbar with this key is reused. Either branch returns a new
            // ToolbarContainer object around the toolbar.
            if ( this._toolbarsManager.Toolbars.Exists( key ) )
            {
                return new ToolbarContainer( this._toolbarsManager.Toolbars[key] );
            }

            UltraToolbar toolbar = new UltraToolbar( key );
            this._toolbarsManager.Toolbars.Add( toolbar );
            return new ToolbarContainer( toolbar );
        }
        
        /// <summary></summary>
        /// <param name="key"></param>
        public void AddToolbarContainer(string key)
        {
            if ( !this._toolbarsManager.Toolbars.Exists(key) )
            {
                // Adding the same key twice is a no-op.
                this._toolbarsManager.Toolbars.AddToolbar(key);
            }
        }

        /// <summary>Adds a new toolbar container to the toolbars manager</summary>
        /// <param name="container">Container to add</param>
        public void AddToolbarContainer(IToolbarContainer container)
        {
            if ( !this._toolbarsManager.Toolbars.Contains( ((ToolbarContainer)container).Toolbar ) )
            {
                // The container's own toolbar object is added first, unless the manager already
                // holds it.
                this._toolbarsManager.Toolbars.Add( ((ToolbarContainer)container).Toolbar );
            }

            if ( !this._toolbarsManager.Toolbars.Exists( container.Key ) )
            {
                // Adds a fresh toolbar by key only if, after the previous step, no toolbar carries
                // the container's Key.
                this._toolbarsManager.Toolbars.AddToolbar(container.Key);
            }
        }

        /// <summary></summary>
        /// <param name="container"></param>
        public void RemoveToolbarContainer(IToolbarContainer container)
        {
            // Removing a container whose toolbar is absent does nothing, so repeated removal is
            // harmless.
            if ( this._toolbarsManager.Toolbars.Contains( ((ToolbarContainer)container).Toolbar ) )
            {
                this._toolbarsManager.Toolbars.Remove( ((ToolbarContainer)container).Toolbar );
            }
        }

        /// <summary></summary>
        /// <param name="key">Key of the toolbar container</param>
        /// <returns>True if toolbar container with given key exists</returns>
        public bool ContainsKey(string key)
        {
            return this._toolbarsManager.Toolbars.Exists(key);
        }

        /// <summary></summary>
        /// <param name="key">Key of the toolbar container</param>
        /// <returns>Toolbar container object with the given key</returns>
        public IToolbarContainer this[string key]
        {
            get
            {
                // Each access wraps the toolbar in a new ToolbarContainer object.
                return new ToolbarContainer( this._toolbarsManager.Toolbars[key] );
            }
        }

        /// <summary></summary>
        public void BeginUpdate()
        {
            // Meant to be paired with EndUpdate so the manager can hold back repainting between
            // the two calls.
            this._toolbarsManager.BeginUpdate();
        }

        /// <summary></summary>
        public void EndUpdate()
        {
            this._toolbarsManager.EndUpdate();
        }

        /// <summary></summary>
        public void RefreshMerge()
        {
            this._toolbarsManager.RefreshMerge();
        }

        /// <summary></summary>
        /// <param name="key"></param>
        public void ShowPopup(string key)
        {
            this._toolbarsManager.ShowPopup(key);
        }

        /// <summary></summary>
        /// <param name="key"></param>
        /// <param name="screenPoint"></param>
        public void ShowPopup(string key, Point screenPoint)
        {
            this._toolbarsManager.ShowPopup(key, screenPoint);
        }

        /// <summary></summary>
        /// <param name="key"></param>
        /// <param name="screenPoint"></param>
        /// <param name="sourceControl"></param>
        public void ShowPopup(string key, Point screenPoint, System.Windows.Forms.Control sourceControl)
        {
            this._toolbarsManager.ShowPopup(key, screenPoint, sourceControl);
        }

        /// <summary></summary>
        public bool Visible
        {
            get
            {
                return this._toolbarsManager.Visible;
            }
            set
            {
                this._toolbarsManager.Visible = value;
            }
        }

        /// <summary></summary>
        public bool Locked
        { 
            get
            {
                return this._toolbarsManager.LockToolbars;
            }
            set
            {
                this._toolbarsManager.LockToolbars = value;
            }
        }

        /// <summary></summary>
        public draderex.Menu.Core.Interfaces.ToolbarStyle Style
        { 
            get
            {
                // The interface enums are cast by number, so their member values must match the
                // Infragistics ones.
                return (draderex.Menu.Core.Interfaces.ToolbarStyle)this._toolbarsManager.Style;
            }
            set
            {
                this._toolbarsManager.Style = (Infragistics.Win.UltraWinToolbars.ToolbarStyle)value;
            }
        }

        /// <summary></summary>
        public draderex.Menu.Core.Interfaces.MenuAnimationStyle MenuAnimationStyle
        {
            get
            {
                return (draderex.Menu.Core.Interfaces.MenuAnimationStyle)this._toolbarsManager.MenuAnimationStyle;
            }
            set
            {
                this._toolbarsManager.MenuAnimationStyle = (Infragistics.Win.UltraWinToolbars.MenuAnimationStyle)value;
            }
        }

        /// <summary></summary>
        public draderex.Menu.Core.Interfaces.RuntimeCustomizationOption RuntimeCustomizationOptions
        {
            set
            {
                // Write-only; the single-named interface enum is cast by value onto the
                // Infragistics options enum.
                this._toolbarsManager.RuntimeCustomizationOptions = (Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions)value;
            }
        }

        /// <summary></summary>
        public System.Windows.Forms.ImageList ImageListSmall
        {
            get
            {
                return this._toolbarsManager.ImageListSmall;
            }
            set
            {
                this._toolbarsManager.ImageListSmall = value;
            }
        }

        /// <summary></summary>
        public System.Windows.Forms.ImageList ImageListLarge
        {
            get
            {
                return this._toolbarsManager.ImageListLarge;
            }
            set
            {
                this._toolbarsManager.ImageListLarge = value;
            }
        }

        /// <summary></summary>
        public System.Drawing.Size ImageSizeSmall
        {
            get
            {
                return this._toolbarsManager.ImageSizeSmall;
            }
            set
            {
                this._toolbarsManager.ImageSizeSmall = value;
            }
        }

        /// <summary></summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public bool GetEventEnabled(draderex.Menu.Core.Interfaces.ToolbarEventId eventId)
        {
            // The event id is cast by number, as with the enum properties above.
            return this._toolbarsManager.EventManager.IsEnabled((Infragistics.Win.UltraWinToolbars.ToolbarEventId)eventId);
        }

        /// <summary></summary>
        /// <param name="eventId"></param>
        /// <param name="enabled"></param>
        public void SetEventEnabled(draderex.Menu.Core.Interfaces.ToolbarEventId eventId, bool enabled)
        {
            this._toolbarsManager.EventManager.SetEnabled((Infragistics.Win.UltraWinToolbars.ToolbarEventId)eventId, enabled);
        }

        /// <summary>This event is called everytime a tool on a toolbar is clicked</summary>
        public event draderex.Menu.Core.Interfaces.ToolClickEventHandler    ToolClick;

        /// <summary>This event is triggered before a tool is dropped down and its sub-items are shown</summary>
        public event draderex.Menu.Core.Interfaces.BeforeToolDropdownEventHandler BeforeToolDropdown;

        public void InvokeTool(ITool tool)
        {
            if (tool != null)
            {
                // Simulates a click by calling the click handler directly with the manager's tool
                // of the same key. A null tool is ignored, and nothing happens when ToolClick has
                // no subscribers.
                this._ToolbarsManager_ToolClick(tool, new ToolClickEventArgs(this._toolbarsManager.Tools[tool.Key],null));
            }
        }
            
        public ITool GetToolWithShortcut( int keyCode, System.Windows.Forms.Keys modifierKeys )
        {
            // Scans the tools in collection order and returns the first enabled tool whose
            // shortcut matches.
            foreach (ToolBase tb in this._toolbarsManager.Tools )
            {
                if (tb.IsShortcutKey(keyCode, modifierKeys))
                {
                    return Tool.Create(tb);
                }
            }

            return null;
        }
    }

    /// <summary>
    /// A set of extensions for ToolBase
    /// </summary>
    public static class ToolBaseExtensions
    {
        /// <summary> 
        /// Determines whether the toolbase is this keycode, given modifierkeys
        /// <param name="toolbase">This</param>
        /// <param name="keyCode">Keycode to check</param>
        /// <param name="modifierKeys">Modifier keys</param>
        /// <returns>True if matched shortcut</returns>
        /// </summary>
        /// <remarks>Cut and pasted from Infragistics UltraPopupControl.cs source code</remarks>
        public static bool IsShortcutKey(this ToolBase toolbase, int keyCode, System.Windows.Forms.Keys modifierKeys)
        {
            System.Windows.Forms.Shortcut toolShortcut = toolbase.ShortcutResolved;
            // Tools with no shortcut, or not enabled, never match.
            if (toolShortcut == System.Windows.Forms.Shortcut.None ||
                !toolbase.EnabledResolved)
                return false;

            // Every pressed modifier must be part of the shortcut. For CtrlS (Keys.Control |
            // Keys.S), Control passes, but Control plus Shift fails because CtrlS has no Shift
            // bit.
            if ((modifierKeys & (System.Windows.Forms.Keys)toolShortcut) != modifierKeys)
                return false;
            
            // Strips the pressed modifier bits. With Control pressed, CtrlS (131155) becomes 83,
            // which is Keys.S. With no modifier pressed, the Control bit stays and 131155 never
            // equals a bare key code.
            toolShortcut = toolShortcut & ~(System.Windows.Forms.Shortcut)modifierKeys;
            
            return (int)toolShortcut == keyCode;
        }
    }
}
