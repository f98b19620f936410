/*
 * Disposable toolbar host. It holds the root tool collection, keyed toolbar containers, image
 * lists, style settings, popups, shortcut lookup and tool invocation. It raises ToolClick and
 * BeforeToolDropdown events, and ActiveMdiChildManager links it to another manager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    public interface IToolbarsManager : IDisposable
    {
        #region Properties
        /// <summary>
        /// Write-only: callers can set the container but cannot read it back.
        /// </summary>
        Control DockWithinContainer { set; }
        IToolbar Tools { get; }
        ITool ActiveTool { get; set; }
        IToolbarsManager ActiveMdiChildManager { get; set; }
        bool MdiMergeable { get; set; }
        #endregion

        #region Methods
        IToolbarContainer CreateToolbarContainer(string key);
        /// <summary>
        /// One overload adds a container by key and the other adds an existing container.
        /// CreateToolbarContainer returns a container without adding it.
        /// </summary>
        void AddToolbarContainer(string key);

        void AddToolbarContainer(IToolbarContainer container);

        void RemoveToolbarContainer(IToolbarContainer container);

        bool ContainsKey(string key);

        IToolbarContainer this[string key] { get; }

        #endregion

        void BeginUpdate();
        void EndUpdate();
        void RefreshMerge();

        /// <summary>
        /// Each overload adds one argument to the last: first a screen point, then a source
        /// control.
        /// </summary>
        void ShowPopup(string key);
        void ShowPopup(string key, Point screenPoint);
        void ShowPopup(string key, Point screenPoint, Control sourceControl);

        ImageList ImageListSmall { get; set; }
        ImageList ImageListLarge { get; set; }
        Size ImageSizeSmall { get; set; }

        bool Visible { get; set; }
        bool Locked { get; set; }
        ToolbarStyle Style { get; set; }
        MenuAnimationStyle MenuAnimationStyle { get; set; }
        /// <summary>
        /// Write-only, like DockWithinContainer.
        /// </summary>
        RuntimeCustomizationOption RuntimeCustomizationOptions { set; }

        /// <summary>
        /// Events are switched on or off by ToolbarEventId and read back with GetEventEnabled.
        /// </summary>
        bool GetEventEnabled(ToolbarEventId eventId);
        
        void SetEventEnabled(ToolbarEventId eventId, bool enabled);
        
        event ToolClickEventHandler ToolClick;

        event BeforeToolDropdownEventHandler BeforeToolDropdown;
        /// <summary>
        /// The key code is an int, while the modifiers use the Keys enumeration.
        /// </summary>
        ITool GetToolWithShortcut(int keyCode, Keys modifierKeys);
        void InvokeTool(ITool tool);
    }

    public delegate void ToolClickEventHandler(IToolbarsManager toolbarsManager, ITool tool);

    /// <summary>
    /// Default is 7, not 0. The default value of this enum type is None, not Default.
    /// </summary>
    public enum MenuAnimationStyle
    {
        None = 0,
        Random = 1,
        Unfold = 2,
        Slide = 3,
        Fade = 4,
        System = 5,
        IE6 = 6,
        Default = 7
    }

    /// <summary>
    /// Default is the first member, so its value is 0, the default value of the type.
    /// </summary>
    public enum ToolbarStyle
    {
        Default,
        Office2000,
        Office2003,
        VisualStudio2005,
        OfficeXP,
        Office2007,
        WindowsVista,
        ScenicRibbon,
        OutlookInside,
        Outlook2003,
        Outlook2000,
        Flat,
        Office12,
        Office2007Blue,
        Office2010Blue,
        Persistent24,
        Persistent32,
        Recycle24,
        Recycle32,
        Recycle32Out24
    }

    public enum ToolbarEventId
    {
        ToolClick = 17,
        ToolValueChanged = 32,
    }

    public enum RuntimeCustomizationOption
    {
        None = 0x00,
        AllowToolbarLocking = 0x04,
    }
}
