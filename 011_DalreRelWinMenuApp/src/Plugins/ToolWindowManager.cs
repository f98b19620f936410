/*
 * Manages the plug-in tool windows as docked, floating or auto-hidden panes of an Infragistics
 * UltraDockManager hosted on the MDI parent form, and builds the image list used for their
 * captions and menu entries. The constructor runs first and builds the image list. Register then
 * adds every IToolWindow plug-in control to the form and creates the dock manager, so the members
 * that touch _dockManager expect Register to have run. Layouts round-trip through Store and
 * Restore as a "DockManager" XML element whose Infragistics version tokens are neutralised on save
 * and restored on load. The FullScreen and StartupMode switches unpin floating panes and later
 * re-pin them from shared lists. The "Window" menu entries let the user create, show and close
 * panes on demand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTabs;
using Image=System.Drawing.Image;
using Brushes = System.Drawing.Brushes;

namespace DalreRel.Win.MenuApp.Plugins
{
  public class ToolWindowManager : IToolWindowManager, IPlugIn, IMenuExtension, IPlugInManagerRegister, IPlugInShutdown, IVisualization
  {
    #region Constants

    /// <summary>
    /// Written as the "Version" attribute on every saved layout; a restore ignores any layout whose
    /// attribute text differs from this value's string form "1".
    /// </summary>
    private const int CONFIG_VERSION = 1;

    #endregion

    #region Private fields

    /// <summary>
    /// Null until IPlugInManagerRegister.Register creates it; owned by _components and disposed
    /// with it at shutdown.
    /// </summary>
    private UltraDockManager _dockManager;
    private System.ComponentModel.IContainer _components;
    private VisualizationStyle _visualizationStyle;
    private ImageList _imageList;
    private bool _fullScreen;
    /// <summary>
    /// Tool windows that entering full screen unpinned, so that leaving full screen can re-pin
    /// exactly those; leaving startup mode while in full screen also appends its own list here.
    /// </summary>
    private List<IToolWindow> _fullScreenUnpinnedToolWindows;
    private bool _startupMode;
    /// <summary>
    /// Tool windows unpinned when startup mode began; set back to null once startup mode ends and
    /// they have been re-pinned or handed to the full-screen list.
    /// </summary>
    private List<IToolWindow> _startupModeUnpinnedToolWindows;

    #endregion

    #region Initialize

    /// <summary>
    /// Constructor
    /// </summary>
    public ToolWindowManager()
    {
      // Publishes this instance through the static PlugIn registry as soon as it is constructed.
      PlugIn.ToolWindowManager = this;

      _imageList = new ImageList();
      // Both branches add the same nine keys in the same order, so index lookups such as
      // MenuEntryImageIndex refer to the same picture in either branch.
      if(PlugIn.DRADEREXSessionProxy.Version >= new Version(9,5,0))
      {
        // High-DPI ImageList, so ImageList can use linez bitmaps
        var scaleFactor = DpiHelper.GetDisplayScaleFactor(IntPtr.Zero);
        // The 16 px base size is scaled and truncated, e.g. a factor of 1.25 gives (int)20f, so a
        // 20x20 image size.
        _imageList.ImageSize = new Size((int)(16f * scaleFactor), (int)(16f * scaleFactor));
        _imageList.TransparentColor = Color.Transparent;

        // The suffix is "_" plus the truncated pixel count for this scale factor, so each key
        // loads the bitmap variant that matches the display.
        var additionalNameByScaleFactor = "_" + ((int)DpiHelper.GetImagePixelsByScaleFactor(scaleFactor)).ToString();
        _imageList.Images.Add("FolderClosed", DRADEREXHelper.GetBitmapByString("FolderClosed", additionalNameByScaleFactor));
        _imageList.Images.Add("FolderOpen", DRADEREXHelper.GetBitmapByString("FolderOpen", additionalNameByScaleFactor));
        _imageList.Images.Add("Web", DRADEREXHelper.GetBitmapByString("Web", additionalNameByScaleFactor));
        _imageList.Images.Add("DRADEREX", DRADEREXHelper.GetBitmapByString("Programm", additionalNameByScaleFactor));
        _imageList.Images.Add("Home", DRADEREXHelper.GetBitmapByString("HomeColor", additionalNameByScaleFactor));
        _imageList.Images.Add("File", DRADEREXHelper.GetBitmapByString("File", additionalNameByScaleFactor));
        _imageList.Images.Add("Help", DRADEREXHelper.GetBitmapByString("Help", additionalNameByScaleFactor));
        _imageList.Images.Add("Search", DRADEREXHelper.GetBitmapByString("Search", additionalNameByScaleFactor));
        _imageList.Images.Add("Favorites", DRADEREXHelper.GetBitmapByString("Favorites", additionalNameByScaleFactor));
      }
      else
      {
        _imageList.ImageSize = new Size(16, 16);
        _imageList.ColorDepth = ColorDepth.Depth32Bit;
        // In this branch magenta pixels of the bundled 16x16 resources are treated as transparent.
        _imageList.TransparentColor = Color.Magenta;
        _imageList.Images.Add("FolderClosed", Properties.Resources.Tree_FolderClosed);
        _imageList.Images.Add("FolderOpen", Properties.Resources.Tree_FolderOpen);
        _imageList.Images.Add("Web", Properties.Resources.Tree_Web);
        _imageList.Images.Add("DRADEREX", Properties.Resources.Tree_DRADEREX);
        _imageList.Images.Add("Home", Properties.Resources.Tree_Home);
        _imageList.Images.Add("File", Properties.Resources.Tree_File);
        _imageList.Images.Add("Help", Properties.Resources.Tree_Help);
        _imageList.Images.Add("Search", Properties.Resources.Tree_Search);
        _imageList.Images.Add("Favorites", Properties.Resources.Tree_Favorites); 
      }
    }

    #endregion

    #region IToolWindowManager Members

    void IToolWindowManager.Restore(XmlDocument xmlConfig)
    {
      // Looks up the child element named "DockManager", the element Store(XmlDocument) places at
      // the document root.
      XmlElement xmlDockManager = xmlConfig["DockManager"];

      _RestoreDockManager(xmlDockManager);
    }

    void IToolWindowManager.Restore(XmlElement xmlConfig)
    {
      _RestoreDockManager(xmlConfig);
    }

    XmlDocument IToolWindowManager.Store()
    {
      XmlDocument xmlDoc = new XmlDocument();
      // The element is created by xmlDoc and then appended as its root, so the returned document
      // holds just this layout.
      XmlElement xmlDockManager = _SaveDockManager(xmlDoc);
      xmlDoc.AppendChild(xmlDockManager);

      return xmlDoc;
    }

    XmlElement IToolWindowManager.Store(XmlDocument xmlParent)
    {
      // The element is only created in xmlParent's document, not appended; the caller must insert
      // it where it belongs.
      return _SaveDockManager(xmlParent);
    }

    IToolWindow IToolWindowManager.ActiveToolWindow
    {
      get
      {
        if (_dockManager != null && _dockManager.ActivePane != null)
        {
          // Yields null when the active pane hosts a control that is not an IToolWindow.
          return _dockManager.ActivePane.Control as IToolWindow;
        }

        return null;
      }
      set
      {
        // Null and the already active window are ignored; a window that has no pane yet is also
        // skipped.
        if (value != null && value != ((IToolWindowManager) this).ActiveToolWindow)
        {
          if (_dockManager.ControlPanes.Contains((Control)value))
          {
            var controlPane = _dockManager.ControlPanes[(Control)value];

            // A closed or hidden pane must be shown before Activate can bring it forward.
            if (controlPane.Closed || !controlPane.IsInView)
            {
              controlPane.Show();
            }

            controlPane.Activate();
          }
        }
      }
    }

    System.Drawing.Image IToolWindowManager.GetImage(int index)
    {
      try
      {
        // Any exception from the lookup, such as an index out of range, is turned into a null
        // image.
        return _imageList.Images[index];
      }
      catch
      {
        return null;
      }
    }

    System.Drawing.Image IToolWindowManager.GetImage(string key)
    {
      try
      {
        return _imageList.Images[key];
      }
      catch
      {
        return null;
      }
    }

    ImageList IToolWindowManager.ImageList
    {
      get { return _imageList; }
    }

    bool IToolWindowManager.FullScreen
    {
      get
      {
        return _fullScreen;
      }
      set
      {
        // Setting the current value again does nothing, so the saved list is not overwritten by a
        // repeated call.
        if (value != _fullScreen)
        {
          _fullScreen = value;

          if (_fullScreen)
          {
            _fullScreenUnpinnedToolWindows = new List<IToolWindow>();

            foreach (DockableControlPane pane in _dockManager.ControlPanes)
            {
              // Only pinned, open, non-MDI panes that float are unpinned, and only those are
              // remembered for later re-pinning.
              if (pane.DockedState == DockedState.Floating &&
                  pane.Pinned && !pane.Closed && !pane.IsMdiChild)
              {
                _fullScreenUnpinnedToolWindows.Add((IToolWindow)pane.Control);
                pane.Unpin();
              }
            }
          }
          else if (_fullScreenUnpinnedToolWindows != null)
          {
            foreach (IToolWindow toolWindow in _fullScreenUnpinnedToolWindows)
            {
              if (_dockManager.ControlPanes.Contains((Control)toolWindow))
              {
                var pane = _dockManager.ControlPanes[(Control)toolWindow];

                // A pane is re-pinned only if it is still floating, unpinned and open, so changes
                // the user made while in full screen are kept.
                if (pane.DockedState == DockedState.Floating && !pane.Pinned && !pane.Closed && !pane.IsMdiChild)
                {
                  pane.Pin();  
                }
              }
            }
          }
        }
      }
    }

    Rectangle IToolWindowManager.GetToolWindowBounds(string name)
    {
      // The first plug-in whose Key equals name, ignoring case, is used; a missing name yields
      // null and falls through to Rectangle.Empty.
      IToolWindow toolWindow = PlugIn.GetPlugIns<IToolWindow>().Where(
        tw => (tw.Key.Equals(name, StringComparison.InvariantCultureIgnoreCase)))
        .FirstOrDefault();
      Control ctrl = toolWindow as Control;

      if (ctrl != null && ctrl.Visible)
      {
        // Converts the client area into screen coordinates, so the result can be compared with
        // positions on the desktop.
        return ctrl.RectangleToScreen(ctrl.ClientRectangle);
      }

      return Rectangle.Empty;
    }

    bool IToolWindowManager.GetToolWindowVisible(string name)
    {
      IToolWindow toolWindow = PlugIn.GetPlugIns<IToolWindow>().Where(
        tw => (tw.Key.Equals(name, StringComparison.InvariantCultureIgnoreCase)))
        .FirstOrDefault();
      Control ctrl = toolWindow as Control;

      // Visible here means the window has a pane and that pane is not closed, regardless of the
      // control's own Visible flag.
      return (ctrl != null && _dockManager.ControlPanes.Contains(ctrl) &&
              !_dockManager.ControlPanes[ctrl].Closed);
    }

    bool IToolWindowManager.StartupMode
    {
      get
      {
        return _startupMode;
      }
      set
      {
        if (value != _startupMode)
        {
          // Turning startup mode on is conditional: when the MDI manager does not hide tool
          // windows on the start page, _startupMode stays false and the call does nothing.
          if (!_startupMode)
          {
            if (PlugIn.MdiManager.HideToolWindowsOnStartPage)
            {
              _startupMode = true;
              _startupModeUnpinnedToolWindows = new List<IToolWindow>();

              foreach (DockableControlPane pane in _dockManager.ControlPanes)
              {
                if (pane.DockedState == DockedState.Floating &&
                    pane.Pinned && !pane.Closed && !pane.IsMdiChild)
                {
                  IToolWindow toolWindow = pane.Control as IToolWindow;

                  // Besides the full-screen conditions, only tool windows whose StartupVisibility
                  // is below 50 are unpinned; windows at 50 or above stay pinned.
                  if (toolWindow != null && toolWindow.StartupVisibility < 50)
                  {
                    _startupModeUnpinnedToolWindows.Add(
                      pane.Control as IToolWindow);
                    pane.Unpin();
                  }
                }
              }
            }
          }
          else
          {
            _startupMode = false;

            if (_startupModeUnpinnedToolWindows == null ||
                _startupModeUnpinnedToolWindows.Count == 0)
            {
              return;
            }

            // While full screen is active, re-pinning now would undo the full-screen unpinning, so
            // these windows join the full-screen list and are re-pinned when full screen ends.
            if (_fullScreen)
            {
              _fullScreenUnpinnedToolWindows.AddRange(_startupModeUnpinnedToolWindows);
            }
            else
            {
              foreach (IToolWindow toolWindow in
                _startupModeUnpinnedToolWindows)
              {
                if (_dockManager.ControlPanes.Contains((Control)toolWindow))
                {
                  var pane = _dockManager.ControlPanes[(Control)toolWindow];

                  if (pane.DockedState == DockedState.Floating
                      && !pane.Pinned && !pane.Closed && !pane.IsMdiChild)
                  {
                    pane.Pin();
                  }
                }
              }
            }

            // Clearing the list means a later startup mode starts with a new list.
            _startupModeUnpinnedToolWindows = null;
          }
        }
      }
    }
    #endregion

    #region IVisualization Members

    VisualizationStyle IVisualization.VisualizationStyle
    {
      get => _VisualizationStyle;

      set => _VisualizationStyle = value;
    }

    /// <summary>
    /// Backing property used both by the interface and by _RestoreDockManager; its setter writes
    /// straight to _dockManager, so it needs Register to have created the dock manager.
    /// </summary>
    private VisualizationStyle _VisualizationStyle
    {
      get
      {
        return _visualizationStyle;
      }
      set
      {
        switch(value)
        {
          // These branches set the VS2008 and Office 2007 looks; VS2008 alone turns animation on.
          case VisualizationStyle.VS2008:
            _dockManager.WindowStyle = WindowStyle.VisualStudio2008;
            _dockManager.CaptionStyle = CaptionStyle.VisualStudio2008;
            _dockManager.UnpinnedTabStyle = TabStyle.VisualStudio2008;
            _dockManager.NavigatorSettings.Enabled = false;
            _dockManager.DragWindowStyle = DragWindowStyle.LayeredWindowWithIndicators;
            _dockManager.AnimationEnabled = true;
            break;
          case VisualizationStyle.Office2007:
            _dockManager.WindowStyle = WindowStyle.Office2007;
            _dockManager.CaptionStyle = CaptionStyle.Office2007;
            _dockManager.UnpinnedTabStyle = TabStyle.Office2007Ribbon;
            _dockManager.NavigatorSettings.Enabled = false;
            _dockManager.DragWindowStyle = DragWindowStyle.LayeredWindowWithIndicators;
            _dockManager.AnimationEnabled = false;
            break;
          case VisualizationStyle.System:
            _dockManager.WindowStyle = WindowStyle.VisualStudio2005;
            _dockManager.CaptionStyle = CaptionStyle.VisualStudio2005;
            // This is the implicit one of the VS2005 Style
            _dockManager.UnpinnedTabStyle = TabStyle.VisualStudio2005;
            _dockManager.NavigatorSettings.Enabled = false;
            _dockManager.DragWindowStyle = DragWindowStyle.Default;

            // Animations desabled because of Aero/Vista problem
            _dockManager.AnimationEnabled = false;
            break;
          case VisualizationStyle.Standard:
            // Standard, Office2003 and the default branch apply the same settings, all without
            // animation and with the default drag window.
            _dockManager.WindowStyle = WindowStyle.Standard;
            _dockManager.CaptionStyle = CaptionStyle.Standard;
            _dockManager.UnpinnedTabStyle = TabStyle.Standard;
            _dockManager.NavigatorSettings.Enabled = false;
            _dockManager.DragWindowStyle = DragWindowStyle.Default;

            // Animations desabled because of Aero/Vista problem
            _dockManager.AnimationEnabled = false;
            break;
          case VisualizationStyle.Office2003:
            _dockManager.WindowStyle = WindowStyle.Standard;
            _dockManager.CaptionStyle = CaptionStyle.Standard;
            _dockManager.UnpinnedTabStyle = TabStyle.Standard;
            _dockManager.NavigatorSettings.Enabled = false;
            _dockManager.DragWindowStyle = DragWindowStyle.Default;

            // Animations desabled because of Aero/Vista problem
            _dockManager.AnimationEnabled = false;
            break;
          case VisualizationStyle.VisualStudio2005:
            _dockManager.WindowStyle = WindowStyle.Office2007;
            _dockManager.CaptionStyle = CaptionStyle.Office2007;
            _dockManager.UnpinnedTabStyle = TabStyle.Office2007Ribbon;
            _dockManager.NavigatorSettings.Enabled = false;
            _dockManager.DragWindowStyle = DragWindowStyle.LayeredWindowWithIndicators;
            _dockManager.AnimationEnabled = false;
            break;
          default:
            _dockManager.WindowStyle = WindowStyle.Standard;
            _dockManager.CaptionStyle = CaptionStyle.Standard;
            _dockManager.UnpinnedTabStyle = TabStyle.Standard;
            _dockManager.NavigatorSettings.Enabled = false;
            _dockManager.DragWindowStyle = DragWindowStyle.Default;

            // Animations desabled because of Aero/Vista problem
            _dockManager.AnimationEnabled = false;
            break;
        }

        // The style is stored only after the dock manager has been updated, so the getter returns
        // the value last applied.
        _visualizationStyle = value;
      }
    }
  
    #endregion

    #region IPlugInManagerRegister implementation

    void IPlugInManagerRegister.Register(IPlugInManager plugInManager)
    {
      // Run through tool windows, and register one by one in the UltraDockManager instance
      foreach (var toolWindow in PlugIn.GetPlugIns<IToolWindow>())
      {
        // This runs before the dock manager exists; RegisterToolWindow only adds controls to the
        // form and hooks title changes, so it does not need _dockManager.
        RegisterToolWindow(toolWindow);
      }
      
      _components = new System.ComponentModel.Container();
      // The dock manager is created inside _components so that disposing the container at shutdown
      // also disposes it.
      _dockManager = new UltraDockManager(_components);

      var autoHideControl = new AutoHideControl();
      ((System.ComponentModel.ISupportInitialize) (_dockManager)).BeginInit();
      _dockManager.AutoHideDelay = 300;
      _dockManager.DragWindowStyle = DragWindowStyle.LayeredWindowWithIndicators;
      _dockManager.HostControl = PlugIn.MdiParentForm.Form;
      _dockManager.NavigatorSettings.Enabled = false;
      _dockManager.DefaultPaneSettings.AllowFloating = DefaultableBoolean.True;
      _dockManager.DefaultPaneSettings.CanDisplayAsMdiChild = DefaultableBoolean.True;
      _dockManager.CompressUnpinnedTabs = false;
      // Both handlers forward pane visibility changes to tool windows that implement
      // IToolWindowEvents.
      _dockManager.PaneHidden += new PaneHiddenEventHandler(_dockManager_PaneHidden);
      _dockManager.PaneDisplayed += new PaneDisplayedEventHandler(_dockManager_PaneDisplayed);
     
      autoHideControl.Name = "_MainFormAutoHideControl";
      // The auto-hide control on the main form is where the dock manager shows the tabs of
      // unpinned panes.
      autoHideControl.Owner = _dockManager;

      PlugIn.MdiParentForm.Form.Controls.Add(autoHideControl);
      
      ((System.ComponentModel.ISupportInitialize)(_dockManager)).EndInit();
    }

    /// <summary>
    /// Requires a Control with a non-empty Name; the control is hidden and parked on the MDI parent
    /// form until a pane shows it.
    /// </summary>
    public void RegisterToolWindow(IToolWindow toolWindow)
    {
      Control toolWindowControl = toolWindow as Control;
      
      if(toolWindowControl == null)
      {
        throw new ArgumentException(
                  "Tool window must derive from System.Windows.Forms.Control.");
      }

      if (string.IsNullOrEmpty(toolWindowControl.Name))
      {
        throw new InvalidOperationException(
          "Tool window must provide distinct name to be successfully registered to UltraDockManager.");
      }

      toolWindowControl.Visible = false;

      PlugIn.MdiParentForm.Form.Controls.Add(toolWindowControl);
      // The title-change subscription keeps the pane caption in sync with ToolWindowTitle for the
      // rest of the control's life.
      toolWindow.ToolWindowTitleChanged += new EventHandler(toolWindow_ToolWindowTitleChanged);
    }

    private void _dockManager_PaneDisplayed(object sender, PaneDisplayedEventArgs e)
    {
      DockableControlPane pane = e.Pane;

      if (pane != null)
      {
        Control control = pane.Control;

        // Controls that do not implement IToolWindowEvents are ignored.
        if (control is IToolWindowEvents)
        {
          ((IToolWindowEvents)control).Displayed();
        }
      }
    }

    private void _dockManager_PaneHidden(object sender, PaneHiddenEventArgs e)
    {
      DockableControlPane pane = e.Pane;

      if (pane != null)
      {
        Control control = pane.Control;

        if (control is IToolWindowEvents)
        {
          ((IToolWindowEvents)control).Hidden();
        }
      }
    }

    private void toolWindow_ToolWindowTitleChanged(object sender, EventArgs e)
    {
      IToolWindow toolWindow = sender as IToolWindow;

      // A title change before the window has a pane is ignored; the title is read again when the
      // pane is restored or created.
      if (toolWindow != null && _dockManager.ControlPanes.Contains((Control)toolWindow))
      {
        DockableControlPane pane = _dockManager.ControlPanes[(Control)toolWindow];
        pane.Text = toolWindow.ToolWindowTitle;
      }
    }
    
    #endregion

    #region IPlugInShutdown implementation
    
    void IPlugInShutdown.Shutdown()
    {
      foreach (var toolWindow in PlugIn.GetPlugIns<IToolWindow>())
      {
        // Already disposed controls are skipped, because setting Visible on them could throw.
        if (!((Control)toolWindow).IsDisposed)
        {
          ((Control)toolWindow).Visible = false;
        }
      }
      
      // Disposing the container also disposes the dock manager created in Register; the null check
      // covers a shutdown before Register ran.
      _components?.Dispose();
    }

    #endregion
     
    #region IMenuExtension implementation
    
    private void _RestoreDockManager(XmlElement xmlDockManager)
    {
      // Patch, um alte Versionen von unserem Navigator mit verschiedenen v9.1 Infragistics-Versionen kompatibel zu machen
      string sXMLConfigVersion = "0";
      // A missing "Version" attribute counts as "0", so a layout without it never matches
      // CONFIG_VERSION and is skipped.
      XmlAttribute xmlConfigVersion = xmlDockManager.Attributes["Version"];
      if(xmlConfigVersion != null)
        sXMLConfigVersion = xmlConfigVersion.Value;
      // wir sind nur kompatibel mit Version 1. Die alte XML (unsere XML kommt aus der DB, evtl auch Client spezifisch)
      // wird ignoriert
      if(sXMLConfigVersion != CONFIG_VERSION.ToString())
        return;

      // DockManager seitens Infragistics füllen
      _dockManager.ControlPanes.Clear();
      // das was von der DB kommt
      string innerXML = xmlDockManager.InnerXml;
      // wir kopieren in den MemoryStream (zum NEU-LADEN der XML !!!)
      using (MemoryStream targetStream = new MemoryStream())
      {
        using (StreamWriter sw = new StreamWriter(targetStream))
        {
          // The stored text has its "vX.X" tokens replaced with "v11.1" before loading, so the
          // type names match the loaded Infragistics assemblies.
          sw.Write(_SetConfigVersion(innerXML));
          sw.Flush();
          // The writer leaves the stream positioned at its end, so it is rewound to 0 before
          // LoadFromXML reads it.
          targetStream.Position = 0;
          // Größe, Position und Zustand von Docking und ToolWindows setzen
          _dockManager.LoadFromXML(targetStream);
          sw.Close();
          targetStream.Close();
        }
      }
      // Set again after the load so panes can still be shown as MDI children, whatever the stored
      // layout said.
      _dockManager.DefaultPaneSettings.CanDisplayAsMdiChild = DefaultableBoolean.True;
      // jetzt muessen die Tool-Fenster noch an ihren Inhalt angeknuepft werden
      // Ueber PlugIns (die Tool-Fenster Objekte) muss das DockManager das Tool-Fenster finden, den
      // Text und das Bild fuer Caption und Tab in _dockManager ermitteln
      foreach (IToolWindow toolWindow in PlugIn.GetPlugIns<IToolWindow>())
      {
        // Tool windows that have a pane in the loaded layout are shown and refreshed; the others
        // are hidden until a menu click creates a pane for them.
        if (_dockManager.ControlPanes.Contains((Control)toolWindow))
        {
          Control toolWindowControl = toolWindow as Control;
          toolWindowControl.Visible = true;
          DockableControlPane pane = _dockManager.ControlPanes[(Control)toolWindow];

          // Da Plug-Ins nicht in der DB persistiert sind, kann es sein, dass das Plug-In einen neuen
          // Titel hat. Deshalb Titelinformation (und Icons) von Plug-In holen
          pane.Text = toolWindow.ToolWindowTitle;
          pane.Settings.CaptionAppearance.Image = toolWindow.ToolWindowTitleImage;
          pane.Settings.TabAppearance.Image = toolWindow.ToolWindowTitleImage;

          // Wenn neues Tool-Fenster angezeigt wird (wurde vorher noch nicht geoeffnet)
          if (pane.FlyoutSize == new Size(-1, -1))
          {
            // A flyout size of (-1, -1) gets the tool window's NewWindowSize instead.
            pane.FlyoutSize = toolWindow.NewWindowSize;
          }
          // An empty minimum or maximum size leaves the loaded pane limit unchanged.
          if (toolWindow.MinWindowSize != Size.Empty)
          {
            pane.MinimumSize = toolWindow.MinWindowSize;
          }
          if (toolWindow.MaxWindowSize != Size.Empty)
          {
            pane.MaximumSize = toolWindow.MaxWindowSize;
          }
        }
        else
        {
          ((Control)toolWindow).Visible = false;
        }
      }
      //Minimierung des AutoHideControl Bereichs aufheben
      _dockManager.CompressUnpinnedTabs = false;

      // Tool-Window - Buttons fuer das Tool-Window "Stil" setzen
      _VisualizationStyle = _VisualizationStyle;
    }

    /// <summary>
    /// Serialises the dock manager through a memory stream and wraps the text in a new
    /// "DockManager" element that carries the Version attribute.
    /// </summary>
    private XmlElement _SaveDockManager(XmlDocument xmlParent)
    {
      string innerXML = string.Empty;
      using (MemoryStream targetStream = new MemoryStream())
      {
        // Es wird die gesamte XML incl. Infragistics-Version uebertragen
        _dockManager.SaveAsXML(targetStream);
        targetStream.Flush();
        // SaveAsXML leaves the position at the end of the stream, so it is rewound before the
        // reader reads it back.
        targetStream.Position = 0;
        using (StreamReader sr = new StreamReader(targetStream))
        {
          // "v11.1" tokens are replaced with "vX.X", the reverse of what _SetConfigVersion does on
          // restore.
          innerXML = _RemoveConfigVersion(sr.ReadToEnd());
          sr.Close();
        }
      }

      XmlElement xmlDockManager = xmlParent.CreateElement("DockManager");
      xmlDockManager.InnerXml = innerXML;
      // Version in die XML stellen, damit die Client-spezifischen, eigenen XMLs und die aus der DB
      // unterschieden werden, bzw. auch bei nachspaeteren Versionsaenderungen unseres Navigators
      // (insbesondere Infragistics-Versionen) es zu keine Konflikten kommt
      XmlHelper.AddAttribute(xmlDockManager, "Version", CONFIG_VERSION.ToString());

      return xmlDockManager;
    }

    /*
      Wenn die XML aus der DB kommt, hat diese die Infragistics-Version vX.X.
      Je nach unserer Infragistics-Version werden die Attribute innerhalb der XML als Klassen-Namen interpretiert und geladen. 
      Beim Speichern in der DB, muss die Infragistics-Version neutralisiert werden damit z.B. ein v9.1-Client diese XML
      auch laden kann.
    */

    private string _RemoveConfigVersion(string config)
    {
      // Argument order matters: "vX.X" is written in place of every "v11.1" occurrence.
      return _ReplaceConfigVersion(config, "vX.X", "v11.1");
    }

    private string _SetConfigVersion(string config)
    {
      // Writes "v11.1" in place of every "vX.X" occurrence.
      return _ReplaceConfigVersion(config, "v11.1", "vX.X");
    }

    private string _ReplaceConfigVersion(string config, string newVersion, string oldVersion)
    {
      string[] ArrInfragisticsnames = { "Infragistics2.Win", "Infragistics2.Win.UltraWinDock", "Infragistics2.Shared" };
      foreach (string name in ArrInfragisticsnames)
      {
        // Each prefix is joined with a dot to oldVersion and replaced by the same prefix with
        // newVersion, e.g. "Infragistics2.Shared.v11.1" becomes "Infragistics2.Shared.vX.X" on
        // save; text without these exact prefixes is left unchanged.
        config = config.Replace(name + "." + oldVersion, name + "." + newVersion);
      }

      return config;
    }

    /// <summary>
    /// Only the "WindowToolWindows" menu is extended; every call returns true, whatever the menu.
    /// </summary>
    bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
    {
      // Add tool windows to "Window" menu (if they are visible)
      if (menuName == "WindowToolWindows")
      {
        // BeginUpdate and EndUpdate batch the creation of all state tools into one toolbar update.
        manager.BeginUpdate();

        // Get plug-ins of type IToolWindow
        foreach (var toolWindow in PlugIn.GetPlugIns<IToolWindow>().OrderBy(tw => tw.MenuEntryMergeOrder))
        {
          // Construct state tool key
          var key = "WindowToolWindows_" + toolWindow.Key;
          
          // Check if this tool window is currently visisble
          bool visible = (_dockManager.ControlPanes.Contains((Control)toolWindow) && !_dockManager.ControlPanes[(Control)toolWindow].Closed);

          // Create menu state tool
          var stateTool = tools.CreateToolState(key, toolWindow.MenuEntry, visible, toolWindow.MenuEntryMergeOrder, false);

          // Do not set images when using MD2GR. Since the images can be higher then 16x16px, its not recommended to set images
          // to a menu item (menu item images are resized by the platform > 22x22px !). Since high-DPI, linez.
          if (toolWindow.MenuEntryImageIndex > -1 && PlugIn.DRADEREXSessionProxy.Version < new Version(9, 5, 0))
          {
            // Images are used only for a non-negative index on sessions older than 9.5.0; every
            // other entry is shown as text only.
            stateTool.StateDisplayStyle = ToolStateDisplayStyle.ImageAndText;

            stateTool.LargeImageIndex = toolWindow.MenuEntryImageIndex;
            stateTool.SmallImageIndex = toolWindow.MenuEntryImageIndex;
          }
          else
          {
            stateTool.StateDisplayStyle = ToolStateDisplayStyle.TextOnly;
          }
        }

        manager.EndUpdate();
      }

      return true;
    }

    /// <summary>
    /// Returns false when the click belonged to a tool window entry and was handled here, and true
    /// to let other handlers process it.
    /// </summary>
    bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
    {
      // The key prefix matches the keys built in ExtendMenu, so the rest of the key is the tool
      // window's Key.
      if (tool.Key.StartsWith("WindowToolWindows_"))
      {
        // Check if the tool window is this one
        foreach(var toolWindow in PlugIn.GetPlugIns<IToolWindow>())
        {
          // Construct state tool key
          string key = "WindowToolWindows_" + toolWindow.Key;

          if (key == tool.Key)
          {
            // Try to find the right control pane
            DockableControlPane controlPane = null;
            
            foreach (DockableControlPane pane in _dockManager.ControlPanes)
            {
              // Panes are matched by control reference, not by key, so a pane restored from XML is
              // found as well.
              if (pane.Control == toolWindow)
              {
                controlPane = pane;
                break;
              }
            }

            // Create control pane
            if (controlPane == null)
            {
              // Create pane and add to dock manager
              controlPane = _dockManager.ControlPanes.Add(toolWindow.Key, toolWindow.ToolWindowTitle, (Control)toolWindow);

              // Create dockable area if it doesn't exist
              var dockArea = _dockManager.DockAreas.Add(DockedLocation.DockedLeft);
              // A tool window that has no pane yet gets a new pane in a new dock area at the left
              // edge; it is not added to an existing area.
              dockArea.Panes.Add(controlPane);

              // Make pane visible and initialize configuration
              ((Control)toolWindow).Visible = true;
              controlPane.Text = toolWindow.ToolWindowTitle;
              controlPane.Settings.CaptionAppearance.Image = toolWindow.ToolWindowTitleImage;
              controlPane.Settings.TabAppearance.Image = toolWindow.ToolWindowTitleImage;

              // Initialize location and size
              dockArea.FloatingLocation = new Point(PlugIn.MdiParentForm.Form.Left + 150, PlugIn.MdiParentForm.Form.Top + 150);
              // The new area is at least 250 wide and 300 high, e.g. a NewWindowSize of 200x400
              // gives 250x400.
              dockArea.Size = new Size(Math.Max(toolWindow.NewWindowSize.Width, 250), Math.Max(toolWindow.NewWindowSize.Height, 300));
              if (toolWindow.MinWindowSize != Size.Empty)
              {
                dockArea.MinimumSize = toolWindow.MinWindowSize;
              }
              if (toolWindow.MaxWindowSize != Size.Empty)
              {
                dockArea.MaximumSize = toolWindow.MaxWindowSize;
              }
            }

            // Show and/r hide tool window
            if (!controlPane.Closed && !((IToolState) tool).Checked)
            {
              // The tool's checked state is the target state: an open pane whose entry is
              // unchecked is closed.
              controlPane.Close();
            }
            else if (controlPane.Closed || !controlPane.IsInView)
            {
              // A closed or hidden pane is shown and activated only when its entry is checked.
              if (((IToolState) tool).Checked)
              {
                controlPane.Show();
                controlPane.Activate();
              }
            }

            // Stop processing the menu click
            return false;
          }
        }
      }

      // Continue processing the menu click
      return true;
    }
    
    #endregion
  }
}
