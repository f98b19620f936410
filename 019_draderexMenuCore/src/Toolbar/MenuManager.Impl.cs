/*
 * Builds an Infragistics toolbar and menu layout for a Windows Forms owner from an XML menu
 * definition, with an embedded schema attached to each loaded document. Construction creates an
 * UltraToolbarsManager, an IToolbarsManager wrapper around it, four edge dock areas and, for
 * non-MDI owners, a fill panel, and adds them to the owner when there is one. Setting
 * XmlResourceName, XmlReader or XmlFile loads a document and runs _SetupCommon. _SetupCommon first
 * registers each MenuTool that passes its load conditions as a root tool, then turns each MenuBar
 * into a docked toolbar or a popup menu whose items are fresh instances of those root tools.
 * Between BeginInit and EndInit the load waits until EndInit, and StringResourceName must be set
 * before any load because every caption lookup goes through its ResourceManager.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win;
using Infragistics.Win.Misc;

using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace draderex.Menu.Core.Toolbar
{
    /// <summary>
    /// DefaultProperty makes XmlResourceName the property the designer's property grid selects
    /// first for this component.
    /// </summary>
    [DefaultProperty("XmlResourceName")]
    public class MenuManager : Component, ISupportInitialize
    {
        // ========================  Fields
        private Form _owner;
        /// <summary>
        /// When true, _SetupToolbarsManager creates no fill panel, which leaves
        /// _toolbars_Fill_Panel null so ClientSize reports Size.Empty.
        /// </summary>
        private bool _isMdiParent;
        /// <summary>
        /// Created in InitializeComponent and passed to the UltraToolbarsManager constructor;
        /// disposed last in Dispose, after both managers.
        /// </summary>
        private System.ComponentModel.Container _components = null;
        /// <summary>
        /// Assigned only by the StringResourceName setter; caption, category, description and
        /// toolbar text lookups read it, and each falls back to a key or caption when GetString
        /// returns null.
        /// </summary>
        private System.Resources.ResourceManager _resources = null;
        private string _stringResName = null;

        /// <summary>
        /// The Infragistics manager that receives every root tool and toolbar; _toolbarManager
        /// wraps it for callers through the ToolbarsManager property.
        /// </summary>
        UltraToolbarsManager _tbManager = null;
        /// <summary>
        /// Exists only for non-MDI owners and backs both ClientSize and Controls.
        /// </summary>
        private Infragistics.Win.Misc.UltraPanel _toolbars_Fill_Panel;
        /// <summary>
        /// One dock area per form edge, each bound to _tbManager and added to the owner or to the
        /// DockWithContainer target.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _toolbars_Dock_Area_Bottom;
        /// <summary>
        /// Created by ToolbarsManager.Create right after _tbManager and disposed before it.
        /// </summary>
        private IToolbarsManager _toolbarManager = null;

        /// <summary>
        /// Path passed to XmlDocument.Load; EndInit uses it only when no reader is set.
        /// </summary>
        private string _xmlFile = null;
        /// <summary>
        /// Assembly searched for both the XML and string resources; when null, both setters use
        /// Assembly.GetCallingAssembly() instead.
        /// </summary>
        private Assembly _xmlResAsm = null;
        private string _xmlResName = null;
        /// <summary>
        /// Filled either directly through XmlReader or by XmlResourceName wrapping a manifest
        /// resource stream.
        /// </summary>
        private XmlReader _xmlReader = null;
        /// <summary>
        /// Read once in InitializeComponent and added to the schema set of every XmlDocument this
        /// class creates.
        /// </summary>
        private XmlSchema _schema = null;
        /// <summary>
        /// Maps the prefix m used in every XPath query to the menu schema's namespace.
        /// </summary>
        private XmlNamespaceManager _namespace = null;
        private XmlDocument _document = null;
        /// <summary>
        /// Root element kept after loading so _SetupToolbarItems can look up a SubMenu's MenuBar
        /// anywhere in the document while it recurses.
        /// </summary>
        private XmlElement _docElm = null;

        /// <summary>
        /// True between BeginInit and EndInit; while set, the XML setters store their source
        /// without building anything.
        /// </summary>
        private bool _initializing = false;

        // ==========================  Constructor
        public MenuManager(Form owner, bool isMdiParent, System.ComponentModel.IContainer container)
        {
            // The owner and MDI flag must be stored before InitializeComponent, because
            // _SetupToolbarsManager reads both to decide what to create and where to add it.
            _owner = owner;
            _isMdiParent = isMdiParent;
            // Registering with the container ties this component's disposal to the container's; a
            // null container throws here.
            container.Add(this);
            InitializeComponent();
        }

        //  Required designer constructor
        public MenuManager()
        {
            // _owner stays null here, so the dock areas are created but attached to no form until
            // DockWithContainer is set.
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the wrapper before the manager it wraps, then the container; each field is
        /// nulled so a repeated call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_toolbarManager != null)
                {
                    _toolbarManager.Dispose();
                    _toolbarManager = null;
                }
                if (_tbManager != null)
                {
                    _tbManager.Dispose();
                    _tbManager = null;
                }
                if (_components != null)
                {
                    _components.Dispose();
                    _components = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The schema is read from this library's own assembly before the manager is built, so it
        /// is ready before any XML property can load a document.
        /// </summary>
        private void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();

            //
            // this toolbar panel
            //
            Assembly asm = Assembly.GetExecutingAssembly();
            _ReadSchema(asm);
            _SetupToolbarsManager();
        }

        /// <summary>
        /// Creates the manager inside _components, wraps it, sets its behaviour, builds the dock
        /// areas, and adds them to the owner when one exists.
        /// </summary>
        private void _SetupToolbarsManager( )
        {
            //
            // _tbManager
            // 
            _tbManager = new UltraToolbarsManager(_components);
            // The wrapper is built immediately so ToolbarsManager is never null once construction
            // finishes.
            _toolbarManager = draderex.Menu.Core.Foundation.ToolbarsManager.Create(_tbManager);
            _tbManager.ShowFullMenusDelay = 500;
            _tbManager.ShowShortcutsInToolTips = true;
            // With the designer constructor this is null until DockWithContainer assigns a
            // container.
            _tbManager.DockWithinContainer = _owner;
            _tbManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);

            // 
            // _toolbars_Fill_Panel
            //
            if (!_isMdiParent)
            {
                // Location and Size are only starting values; DockStyle.Fill resizes the panel to
                // the owner's free area at layout.
                this._toolbars_Fill_Panel = new UltraPanel();
                _toolbars_Fill_Panel.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
                _toolbars_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
                _toolbars_Fill_Panel.Location = new System.Drawing.Point(0, 21);
                _toolbars_Fill_Panel.Name = "_toolbars_Fill_Panel";
                _toolbars_Fill_Panel.Size = new System.Drawing.Size(284, 243);
            }
            // 
            // _toolbars_Dock_Area_Left
            //
            _toolbars_Dock_Area_Left = new UltraToolbarsDockArea(DockedPosition.Left);
            _toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbars_Dock_Area_Left.Name = "_toolbars_Dock_Area_Left";
            // Binding each dock area to _tbManager lets toolbars docked at that edge appear inside
            // it.
            _toolbars_Dock_Area_Left.ToolbarsManager = this._tbManager;
            // 
            // _toolbars_Dock_Area_Top
            //
            _toolbars_Dock_Area_Top = new UltraToolbarsDockArea(DockedPosition.Top);
            _toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbars_Dock_Area_Top.Name = "_toolbars_Dock_Area_Top";
            _toolbars_Dock_Area_Top.ToolbarsManager = this._tbManager;
            // 
            // _toolbars_Dock_Area_Right
            //
            _toolbars_Dock_Area_Right = new UltraToolbarsDockArea(DockedPosition.Right);
            _toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbars_Dock_Area_Right.Name = "_toolbars_Dock_Area_Right";
            _toolbars_Dock_Area_Right.ToolbarsManager = this._tbManager;
            // 
            // _toolbars_Dock_Area_Bottom
            //
            _toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea(DockedPosition.Bottom);
            _toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbars_Dock_Area_Bottom.Name = "_toolbars_Dock_Area_Bottom";
            _toolbars_Dock_Area_Bottom.ToolbarsManager = this._tbManager;

            // The designer constructor has no owner to add the dock areas to.
            if (_owner == null)
            {
                return;
            }

            //
            // Add controls to MainForm
            //
            if (_owner != MdiParentForm.Form)
            {
                // The fill panel is added unless the owner is the form held by MdiParentForm.Form.
                _owner.Controls.Add(_toolbars_Fill_Panel);
            }
            _owner.Controls.Add(_toolbars_Dock_Area_Left);
            _owner.Controls.Add(_toolbars_Dock_Area_Top);
            _owner.Controls.Add(_toolbars_Dock_Area_Right);
            _owner.Controls.Add(_toolbars_Dock_Area_Bottom);
        }

        /// <summary>
        /// Each load creates a new XmlDocument, attaches the schema and then runs the shared setup.
        /// </summary>
        private void _SetupFromXmlReader()
        {
            _document = new XmlDocument();
            _document.Schemas.Add(_schema);
            _document.Load(_xmlReader);
            _SetupCommon();
        }

        private void _SetupFromXmlFile()
        {
            _document = new XmlDocument();
            _document.Schemas.Add(_schema);
            // The string is handed to XmlDocument.Load as a location to read from.
            _document.Load(_xmlFile);
            _SetupCommon();
        }

        private void _SetupCommon()
        {
            // The namespace manager must be built from this document's NameTable before any
            // SelectNodes call that uses the m prefix.
            _namespace = new XmlNamespaceManager(_document.NameTable);
            _namespace.AddNamespace("m", "http://tempuri.org/Menu.xsd");
            _docElm = _document.DocumentElement;

            // Root tools must exist before toolbars are built, because _SetupToolbarItems finds
            // each item's tool by key in _tbManager.Tools.
            XmlNodeList toolElms = _docElm.SelectNodes("m:MenuToolCollection/m:MenuTool", this._namespace);
            _SetupRootTools(toolElms);

            XmlNodeList barElms = _docElm.SelectNodes("m:MenuBarCollection/m:MenuBar", this._namespace);
            this._SetupToolbars(barElms);
        }

        /// <summary>
        /// Turns each MenuTool element into one root tool in _tbManager.Tools, with class chosen by
        /// ToolClass and shared properties from attributes and string resources.
        /// </summary>
        private void _SetupRootTools(XmlNodeList toolElms)
        {
            foreach (XmlElement toolElm in toolElms)
            {
                // Load Condition
                string toolConfigParamsMode = toolElm.Attributes["ConfigParamsMode"].GetStringValue(null);
                string toolConfigParamsCondition = toolElm.Attributes["ConfigParamsCondition"].GetStringValue(null);

                // A tool is built only when both the version range and the config-parameter
                // condition pass; a skipped tool is never added to _tbManager.Tools.
                if (LoadConditionHelper.EvalDraderexVersion(
                    toolElm.Attributes["MinDraderexVersion"].GetVersionValue(null),
                    toolElm.Attributes["MaxDraderexVersion"].GetVersionValue(null)) &&
                    LoadConditionHelper.EvalConfigParamsCondition(toolConfigParamsCondition, toolConfigParamsMode, false))
                {
                    // Key is required: the attribute indexer returns null for a missing attribute
                    // and reading Value then throws.
                    string key = toolElm.Attributes["Key"].Value;
                    XmlAttribute toolClassAtt = toolElm.Attributes.GetNamedItem("ToolClass") as XmlAttribute;
                    // A missing ToolClass attribute is treated as Button.
                    string toolClassName = (toolClassAtt == null) ? "Button" : toolClassAtt.Value;

                    ToolBase tool;
                    // Any ToolClass not matched below, such as a misspelled name, falls to the
                    // default branch and becomes a plain ButtonTool.
                    switch (toolClassName)
                    {
                        case "PopupMenu":
                            tool = new PopupMenuTool(key);
                            break;
                        case "StateButton":
                            // Starts with checkmark display; a later ImageIndex switches it to
                            // showing the tool image.
                            tool = new StateButtonTool(key);
                            (tool as StateButtonTool).MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayCheckmark;
                            break;
                        case "Label":
                            tool = new LabelTool(key);
                            // Labels always show text only, left-aligned in both large and small
                            // appearances.
                            tool.SharedProps.DisplayStyle = ToolDisplayStyle.TextOnlyAlways;
                            tool.SharedProps.AppearancesLarge.Appearance.TextHAlign = HAlign.Left;
                            tool.SharedProps.AppearancesSmall.Appearance.TextHAlign = HAlign.Left;
                            break;
                        case "ComboBox":
                            // A ComboBox is hosted in a ControlContainerTool and docked to fill
                            // the tool's space.
                            tool = new ControlContainerTool(key);
                            var comboBox = new ComboBox()
                            {
                                Dock = DockStyle.Fill
                            };
                            tool.Control = comboBox;
                            break;
                        case "MdiWindowListTool":
                            // Window-list tools get only category and customizer text; the block
                            // below skips caption, tooltip and the other attributes for them.
                            tool = new MdiWindowListTool(key);
                            (tool as MdiWindowListTool).DisplayCloseWindowsCommand = MdiWindowListCommandDisplayStyle.Hide;
                            break;
                        default:
                            tool = new ButtonTool(key);
                            break;
                    }

                    // Do Category, Caption, and Description
                    SharedProps props = tool.SharedProps;
                    // Resource names are the tool key plus a suffix: key Open reads Open_Caption
                    // and, when that is missing, uses Open itself.
                    string caption = _resources.GetString(key + "_Caption");
                    if (caption == null)
                    {
                        caption = key;
                    }

                    // MenuCategory is required in the same way as Key; the category text resolves
                    // through name_Category with the raw name as fallback.
                    string category = toolElm.Attributes["MenuCategory"].Value;
                    string catStr = _resources.GetString(category + "_Category");
                    if (catStr == null)
                    {
                        catStr = category;
                    }
                    props.Category = catStr;

                    // A missing description falls back to the caption already resolved above.
                    string desc = _resources.GetString(key + "_Description");
                    if (desc == null)
                    {
                        desc = caption;
                    }

                    string custCap = _resources.GetString(key + "_CustomizerCaption");
                    string custDesc = _resources.GetString(key + "_CustomizerDescription");
                    // Customizer caption and description default to the caption and description
                    // just resolved.
                    props.CustomizerCaption = (custCap == null) ? caption : custCap;
                    props.CustomizerDescription = (custDesc == null) ? desc : custDesc;
                    // Everything inside applies to all tool classes except MdiWindowListTool.
                    if (!(tool is MdiWindowListTool))
                    {
                        props.Caption = caption;
                        // Removes single ampersands while keeping doubled ones as one literal:
                        // "Save && &Close" becomes "Save @_@ &Close", then "Save @_@ Close", then
                        // "Save & Close". Any literal @_@ already in the text also ends up as &.
                        props.ToolTipText = desc.Replace("&&", "@_@").Replace("&", "").Replace("@_@", "&");

                        // 
                        // Target
                        //
                        XmlAttribute linkAtt = toolElm.Attributes.GetNamedItem("Link") as XmlAttribute;
                        // A Link attribute stores a NavigationTarget of type InternalUrl in Tag;
                        // for a PopupMenuTool a SubMenu attribute later overwrites that Tag.
                        if (linkAtt != null)
                        {
                            string url = linkAtt.Value;
                            XmlAttribute windowLessAtt = toolElm.Attributes.GetNamedItem("WindowLess") as XmlAttribute;
                            bool windowLess = (windowLessAtt != null) && windowLessAtt.Value.Equals("true");
                            NavigationTarget target = new NavigationTarget(NavigationTargetType.InternalUrl, url);
                            props.Tag = target;
                        }
                        XmlAttribute styleAtt = toolElm.Attributes.GetNamedItem("DisplayStyle") as XmlAttribute;
                        if (styleAtt != null)
                        {
                            // The attribute must name a public static field of ToolDisplayStyle,
                            // such as TextOnlyAlways; InvokeMember fetches that field's value, and
                            // an unknown name throws MissingFieldException.
                            props.DisplayStyle = (ToolDisplayStyle)typeof(ToolDisplayStyle).InvokeMember(styleAtt.Value, BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public, null, null, null);
                        }
                        // Enabled and Visible pass true as the GetBoolValue default and read its
                        // Value.
                        props.Enabled = toolElm.Attributes["Enabled"].GetBoolValue(true).Value;
                        props.Visible = toolElm.Attributes["Visible"].GetBoolValue(true).Value;

                        XmlAttribute shortcutAtt = toolElm.Attributes.GetNamedItem("Shortcut") as XmlAttribute;
                        if (shortcutAtt != null)
                        {
                            // Shortcut is parsed as a Shortcut enum member name; an unparsable
                            // value leaves the shortcut unchanged.
                            Shortcut shortcut = Shortcut.None;
                            if (Enum.TryParse<Shortcut>(shortcutAtt.Value, out shortcut))
                            {
                                props.Shortcut = shortcut;
                            }
                        }
                        // ShortcutNum is read only when no named shortcut was applied, so a valid
                        // Shortcut name wins over it.
                        if (props.Shortcut == Shortcut.None)
                        {
                            XmlAttribute shortcutNumAtt = toolElm.Attributes.GetNamedItem("ShortcutNum") as XmlAttribute;
                            if (shortcutNumAtt != null)
                            {
                                int shortcutNum = 0;
                                // A non-numeric ShortcutNum is ignored; any parsed integer is cast
                                // to Shortcut as is.
                                if (int.TryParse(shortcutNumAtt.Value, out shortcutNum))
                                {
                                    props.Shortcut = (Shortcut)shortcutNum;
                                }
                            }
                        }

                        // The SubMenu value is kept as a string in Tag; _SetupToolbarItems checks
                        // for a string Tag to expand that MenuBar's items into every instance of
                        // this popup.
                        if (tool is PopupMenuTool)
                        {
                            XmlAttribute subMenuAtt = toolElm.Attributes.GetNamedItem("SubMenu") as XmlAttribute;
                            if (subMenuAtt != null)
                            {
                                props.Tag = subMenuAtt.Value;
                            }
                        }
                        XmlAttribute priorityAtt = toolElm.Attributes.GetNamedItem("Priority") as XmlAttribute;
                        if (priorityAtt != null)
                        {
                            // Unlike the shortcut attributes, Priority uses int.Parse, so a
                            // non-numeric value throws and aborts the whole load.
                            props.Priority = int.Parse(priorityAtt.Value);
                        }

                        XmlAttribute imageIndexAtt = toolElm.Attributes.GetNamedItem("ImageIndex") as XmlAttribute;
                        if (imageIndexAtt != null)
                        {
                            // The index points into ImageListLarge and ImageListSmall, and the
                            // same index is set for both sizes.
                            int index = int.Parse(imageIndexAtt.Value);
                            props.AppearancesLarge.Appearance.Image = index;
                            props.AppearancesSmall.Appearance.Image = index;
                            if (tool is StateButtonTool)
                            {
                                (tool as StateButtonTool).MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayToolImage;
                            }
                        }
                        XmlAttribute showInCustomizerAtt = toolElm.Attributes.GetNamedItem("ShowInCustomizer") as XmlAttribute;
                        if (showInCustomizerAtt != null)
                        {
                            // Only the exact text "true" enables it; any other value, including
                            // "True", hides the tool from the customizer.
                            props.ShowInCustomizer = showInCustomizerAtt.Value == "true";
                        }
                    }

                    // Root tools are added even for window-list tools; item instances are copied
                    // from these later.
                    this._tbManager.Tools.Add(tool);
                }
            }
        }

        /// <summary>
        /// Builds each MenuBar that passes its load conditions either as a docked toolbar or, when
        /// VisiblePos is not positive, as a standalone popup menu tool.
        /// </summary>
        private void _SetupToolbars(XmlNodeList barElms)
        {
            foreach (XmlElement barElm in barElms)
            {
                // Load Condition
                string barConfigParamsMode = barElm.Attributes["ConfigParamsMode"].GetStringValue(null);
                string barConfigParamsCondition = barElm.Attributes["ConfigParamsCondition"].GetStringValue(null);

                if (LoadConditionHelper.EvalDraderexVersion(
                    barElm.Attributes["MinDraderexVersion"].GetVersionValue(null),
                    barElm.Attributes["MaxDraderexVersion"].GetVersionValue(null)) &&
                    LoadConditionHelper.EvalConfigParamsCondition(barConfigParamsCondition, barConfigParamsMode, false))
                {
                    string key = barElm.Attributes["Key"].Value;
                    // VisiblePos is required; a positive value docks the bar at row pos - 1, so
                    // VisiblePos 1 is row 0, while 0 or less makes it a popup menu.
                    int pos = int.Parse(barElm.Attributes["VisiblePos"].Value);

                    if (pos > 0)
                    {
                        UltraToolbar toolbar = this._tbManager.Toolbars.AddToolbar(key);
                        toolbar.DockedColumn = 0;
                        toolbar.DockedRow = pos - 1;
                        XmlAttribute isMainMenuBarAtt = barElm.Attributes.GetNamedItem("IsMainMenuBar") as XmlAttribute;
                        // These flags compare against exact lowercase text: IsMainMenuBar,
                        // FillEntireRow and AllowHiding are on only for "true", grab handle and
                        // toolbar-list entry are on unless the value is something other than
                        // "true", and floating and docking are on unless the value is exactly
                        // "false".
                        toolbar.IsMainMenuBar = (isMainMenuBarAtt != null) && isMainMenuBarAtt.Value.Equals("true");
                        XmlAttribute hasGrabHandleAtt = barElm.Attributes.GetNamedItem("HasGrabHandle") as XmlAttribute;
                        toolbar.Settings.GrabHandleStyle = (hasGrabHandleAtt == null || hasGrabHandleAtt.Value.Equals("true")) ? GrabHandleStyle.Default : GrabHandleStyle.Hidden;
                        XmlAttribute showInTBListAtt = barElm.Attributes.GetNamedItem("ShowInToolbarList") as XmlAttribute;
                        toolbar.ShowInToolbarList = showInTBListAtt == null || showInTBListAtt.Value.Equals("true");

                        XmlAttribute fillAtt = barElm.Attributes.GetNamedItem("FillEntireRow") as XmlAttribute;
                        toolbar.Settings.FillEntireRow = (fillAtt != null && fillAtt.Value.Equals("true")) ? DefaultableBoolean.True : DefaultableBoolean.False;

                        // Get Settings
                        XmlAttribute hidingAtt = barElm.Attributes.GetNamedItem("AllowHiding") as XmlAttribute;
                        toolbar.Settings.AllowHiding = (hidingAtt != null && hidingAtt.Value.Equals("true")) ? DefaultableBoolean.True : DefaultableBoolean.False;
                        XmlAttribute floatingAtt = barElm.Attributes.GetNamedItem("AllowFloating") as XmlAttribute;
                        toolbar.Settings.AllowFloating = (floatingAtt != null && floatingAtt.Value.Equals("false")) ? DefaultableBoolean.False : DefaultableBoolean.True;
                        XmlAttribute dockLeftAtt = barElm.Attributes.GetNamedItem("AllowDockLeft") as XmlAttribute;
                        toolbar.Settings.AllowDockLeft = (dockLeftAtt != null && dockLeftAtt.Value.Equals("false")) ? DefaultableBoolean.False : DefaultableBoolean.True;
                        XmlAttribute dockTopAtt = barElm.Attributes.GetNamedItem("AllowDockTop") as XmlAttribute;
                        toolbar.Settings.AllowDockTop = (dockTopAtt != null && dockTopAtt.Value.Equals("false")) ? DefaultableBoolean.False : DefaultableBoolean.True;
                        XmlAttribute dockRightAtt = barElm.Attributes.GetNamedItem("AllowDockRight") as XmlAttribute;
                        toolbar.Settings.AllowDockRight = (dockRightAtt != null && dockRightAtt.Value.Equals("false")) ? DefaultableBoolean.False : DefaultableBoolean.True;
                        XmlAttribute dockBottomAtt = barElm.Attributes.GetNamedItem("AllowDockBottom") as XmlAttribute;
                        toolbar.Settings.AllowDockBottom = (dockBottomAtt != null && dockBottomAtt.Value.Equals("false")) ? DefaultableBoolean.False : DefaultableBoolean.True;
                        XmlAttribute customizeAtt = barElm.Attributes.GetNamedItem("AllowCustomize") as XmlAttribute;
                        // With no AllowCustomize attribute the toolbar keeps the manager's default
                        // setting.
                        if (customizeAtt != null)
                        {
                            toolbar.Settings.AllowCustomize = customizeAtt.Value.Equals("true") ? DefaultableBoolean.True : DefaultableBoolean.False;
                        }

                        // Get Text
                        string toolbarText = _resources.GetString(key + "_Caption");
                        if (toolbarText == null)
                        {
                            toolbarText = key;
                        }
                        toolbar.Text = toolbarText;

                        // Get Items
                        XmlNodeList itemElms = barElm.SelectNodes("m:MenuItem", this._namespace);

                        // Only the bar keyed exactly Menu is treated as the main menu when its
                        // items are styled.
                        this._SetupToolbarItems(toolbar.Tools, itemElms, key == "Menu");
                    }
                    else
                    {
                        // no tools
                        // create popup menu tool
                        PopupMenuTool popupTool = new PopupMenuTool(key);
                        // The popup is added to the root tools inside the bar loop, so it becomes
                        // available by key only once its bar is reached in document order.
                        popupTool.SharedProps.ShowInCustomizer = false;
                        this._tbManager.Tools.Add(popupTool);
                        // create setup items
                        XmlNodeList itemElms = barElm.SelectNodes("m:MenuItem", this._namespace);
                        // The popup's own Tools are owned by a PopupMenuTool, so each item goes
                        // through the root-tool branch in _SetupToolbarItems; the main-menu
                        // styling is off here.
                        this._SetupToolbarItems(popupTool.Tools, itemElms, false);
                    }
                }
            }
        }
        /// <summary>
        /// Adds one instance per MenuItem to the given collection and recurses into popup items;
        /// each instance is created from its root tool's class with the key as the only constructor
        /// argument, so every tool class used needs a constructor taking one string.
        /// </summary>
        private void _SetupToolbarItems(ToolsCollection tools, XmlNodeList itemElms, bool isMainMenu)
        {
            foreach (XmlElement itemElm in itemElms)
            {
                // Load Condition
                string barConfigParamsMode = itemElm.Attributes["ConfigParamsMode"].GetStringValue(null);
                string barConfigParamsCondition = itemElm.Attributes["ConfigParamsCondition"].GetStringValue(null);

                if (LoadConditionHelper.EvalDraderexVersion(
                    itemElm.Attributes["MinDraderexVersion"].GetVersionValue(null),
                    itemElm.Attributes["MaxDraderexVersion"].GetVersionValue(null)) &&
                    LoadConditionHelper.EvalConfigParamsCondition(barConfigParamsCondition, barConfigParamsMode, false))
                {
                    string key = itemElm.Attributes["Key"].Value;
                    // The item key must match a root tool created earlier, either a MenuTool or a
                    // popup made from a MenuBar with VisiblePos 0 or less.
                    ToolBase rootTool = this._tbManager.Tools[key];
                    ToolBase tool = (ToolBase)System.Activator.CreateInstance(rootTool.GetType(), new object[] { key }); 

                    SharedProps rootProps = rootTool.SharedProps;
                    InstanceProps props = tool.InstanceProps;

                    //
                    // FirstInGroup
                    //
                    XmlAttribute firstInGroupAtt = itemElm.Attributes.GetNamedItem("IsFirstInGroup") as XmlAttribute;
                    // Only the exact text "true" starts a new group at this item.
                    props.IsFirstInGroup = firstInGroupAtt != null && firstInGroupAtt.Value.Equals("true");

                    XmlAttribute styleAtt = itemElm.Attributes.GetNamedItem("DisplayStyle") as XmlAttribute;
                    // For main-menu items, when DRADEREXSessionProxy.Version is at least 9.5.0 the
                    // style is forced to TextOnlyInMenus and any DisplayStyle attribute is
                    // ignored; otherwise the attribute is applied to this instance only.
                    if (isMainMenu && DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                    {
                        // DRADEREX9.5で最新版になら合わせてメインメニューの表示を変更します。
                        props.DisplayStyle = ToolDisplayStyle.TextOnlyInMenus;
                    }
                    else if (styleAtt != null)
                    {
                        props.DisplayStyle = (ToolDisplayStyle)typeof(ToolDisplayStyle).InvokeMember(styleAtt.Value, BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public, null, null, null);
                    }

                    XmlAttribute mergeTypeAtt = itemElm.Attributes.GetNamedItem("MergeType") as XmlAttribute;
                    if (mergeTypeAtt != null)
                    {
                        // MergeType and MergeOrder are written to the root tool's SharedProps, not
                        // to the instance, so they apply to every instance of this key.
                        rootProps.MergeType = (MenuMergeType)typeof(MenuMergeType).InvokeMember(mergeTypeAtt.Value, BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public, null, null, null);
                    }
                    XmlAttribute mergeOrderAtt = itemElm.Attributes.GetNamedItem("MergeOrder") as XmlAttribute;
                    if (mergeOrderAtt != null)
                    {
                        rootProps.MergeOrder = int.Parse(mergeOrderAtt.Value);
                    }

                    // Add tool to tools
                    if (tools.Owner is UltraToolbar)
                    {
                        // Toolbar collections take the instance directly.
                        tools.Add(tool);
                    }
                    else
                    {
                        // Otherwise the owner is taken to be a PopupMenuTool and the instance goes
                        // into its root tool's collection, so every instance of that popup shows
                        // the item; any other owner type makes the cast throw.
                        PopupMenuTool popupTool = ((PopupMenuTool)((PopupMenuTool)tools.Owner).SharedProps.RootTool);
                        popupTool.Tools.Add(tool);
                    }

                    // Popup items are filled in two steps: first the items of the MenuBar named by
                    // the root's SubMenu Tag, then any MenuItem elements nested directly under
                    // this item.
                    if (tool is PopupMenuTool)
                    {
                        // 保存しておいたポインタを使ってSubMenuをセットアップするようにしよう
                        if (rootProps.Tag is string)
                        {
                            // Searches the whole document for the MenuBar whose Key equals the
                            // stored SubMenu value and takes its MenuItem children.
                            XmlNodeList subItemElms = this._docElm.SelectNodes("m:MenuBarCollection/m:MenuBar[@Key='" + (string)rootProps.Tag + "']/m:MenuItem", this._namespace);
                            // isMainMenu is passed down so nested items of the main menu get the
                            // same display style as top-level ones.
                            this._SetupToolbarItems(((PopupMenuTool)tool).Tools, subItemElms,isMainMenu);
                        }

                        XmlNodeList childItemElms = itemElm.SelectNodes("m:MenuItem", this._namespace);
                        this._SetupToolbarItems(((PopupMenuTool)tool).Tools, childItemElms, isMainMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Reports the fill panel's client size, or Size.Empty when no panel was created.
        /// </summary>
        public Size ClientSize
        {
            get
            {
                if (_toolbars_Fill_Panel != null)
                {
                    return _toolbars_Fill_Panel.ClientSize;
                }
                else
                {
                    return Size.Empty;
                }
            }
        }

        /// <summary>
        /// The fill panel's client area, where the form's content controls belong.
        /// </summary>
        public Control.ControlCollection Controls
        {
            get
            {
                return this._toolbars_Fill_Panel.ClientArea.Controls;
            }
        }

        /// <summary>
        /// Hidden from the property grid; it exposes the wrapper created with _tbManager.
        /// </summary>
        [Browsable(false)]
        public IToolbarsManager ToolbarsManager
        {
            get { return this._toolbarManager; }
        }

        /// <summary>
        /// Setting it retargets the manager and, outside design mode, adds all four dock areas to
        /// the new container.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        public Control DockWithContainer
        {
            get
            {
                return this._tbManager.DockWithinContainer;
            }
            set
            {
                this._tbManager.DockWithinContainer = value;
                if (!DesignMode)
                {
                    value.Controls.AddRange(new Control[]{
                        this._toolbars_Dock_Area_Left,
                        this._toolbars_Dock_Area_Top,
                        this._toolbars_Dock_Area_Right,
                        this._toolbars_Dock_Area_Bottom});
                }
            }
        }

        /// <summary>
        /// Must be set before XmlResourceName and StringResourceName, because both setters read it
        /// at the moment they are assigned.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        public Assembly XmlResourceAssembly
        {
            get { return _xmlResAsm; }
            set
            {
                _xmlResAsm = value;
            }
        }

        [Browsable(true)]
        [DefaultValue(null)]
        public string XmlResourceName
        {
            get { return _xmlResName; }
            set
            {
                _xmlResName = value;
                // Null or empty names, and design mode, only store the value without loading
                // anything.
                if (!DesignMode && _xmlResName != null && _xmlResName != string.Empty)
                {
                    // GetCallingAssembly is the assembly whose code invoked this setter, used only
                    // when no resource assembly was given.
                    Assembly resAsm = (_xmlResAsm != null) ? _xmlResAsm : Assembly.GetCallingAssembly();
                    string asmName = resAsm.GetName().Name;
                    string resName;
                    List<string> resNames = new List<string>(resAsm.GetManifestResourceNames());
                    // The exact name is tried first, then the name prefixed with the assembly
                    // name: assembly Foo and name Menu.xml match a manifest resource Foo.Menu.xml.
                    if (resNames.Contains(_xmlResName))
                    {
                        resName = _xmlResName;
                    }
                    else if (resNames.Contains(asmName + "." + _xmlResName))
                    {
                        resName = asmName + "." + _xmlResName;
                    }
                    else
                    {
                        // Reached when neither candidate name is in the manifest.
                        throw new ArgumentNullException("XmlResourceName");
                    }
                    Stream stm = resAsm.GetManifestResourceStream(resName);
                    _xmlReader = new XmlTextReader(new StreamReader(stm));
                    // Outside initialization the menu is built at once; during initialization
                    // EndInit builds it from this reader.
                    if (!_initializing)
                    {
                        this._SetupFromXmlReader();
                    }
                }
            }
        }


        [Browsable(true)]
        [DefaultValue(null)]
        public string StringResourceName
        {
            get { return _stringResName; }
            set
            {
                _stringResName = value;
                // Unlike XmlResourceName, this never triggers a build, so it must be assigned
                // before the XML source.
                if (!DesignMode && _stringResName != null && _stringResName != string.Empty)
                {
                    Assembly resAsm = (_xmlResAsm != null) ? _xmlResAsm : Assembly.GetCallingAssembly();
                    string asmName = resAsm.GetName().Name;
                    string resName;
                    List<string> resNames = new List<string>(resAsm.GetManifestResourceNames());
                    // Manifest names are checked with the .resources suffix, but the stored base
                    // name omits it because ResourceManager adds that suffix itself: Strings
                    // matches Strings.resources or Foo.Strings.resources.
                    if (resNames.Contains(_stringResName + ".resources"))
                    {
                        resName = _stringResName;
                    }
                    else if (resNames.Contains(asmName + "." + _stringResName + ".resources"))
                    {
                        resName = asmName + "." + _stringResName;
                    }
                    else
                    {
                        throw new ArgumentNullException("StringResourceName");
                    }
                    _resources = new System.Resources.ResourceManager(resName, resAsm);
                }
            }
        }

        /// <summary>
        /// Converted to and from the Infragistics enum by numeric value, so both enums must keep
        /// matching member values.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(draderex.Menu.Core.Interfaces.ToolbarStyle.OfficeXP)]
        public draderex.Menu.Core.Interfaces.ToolbarStyle ToolbarStyle
        {
            get { return (draderex.Menu.Core.Interfaces.ToolbarStyle)_tbManager.Style; }
            set { _tbManager.Style = (Infragistics.Win.UltraWinToolbars.ToolbarStyle)value; }
        }

        /// <summary>
        /// Converted by numeric value in the same way as ToolbarStyle.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(draderex.Menu.Core.Interfaces.MenuAnimationStyle.None)]
        public draderex.Menu.Core.Interfaces.MenuAnimationStyle MenuAnimationStyle
        {
            get { return (draderex.Menu.Core.Interfaces.MenuAnimationStyle)_tbManager.MenuAnimationStyle; }
            set { _tbManager.MenuAnimationStyle = (Infragistics.Win.UltraWinToolbars.MenuAnimationStyle)value; }
        }

        /// <summary>
        /// Hidden from the property grid; outside initialization, assigning it loads the menu at
        /// once.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public XmlReader XmlReader
        {
            get { return _xmlReader; }
            set
            {
                _xmlReader = value;
                if (!_initializing)
                {
                    this._SetupFromXmlReader();
                }
            }
        }

        /// <summary>
        /// Outside initialization, assigning it loads the menu from this location at once.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        public string XmlFile
        {
            get { return _xmlFile; }
            set
            {
                _xmlFile = value;
                if (!_initializing)
                {
                    this._SetupFromXmlFile();
                }
            }
        }

        /// <summary>
        /// ImageIndex values from the XML index into these lists.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        public ImageList ImageListLarge
        {
            get { return this._tbManager.ImageListLarge; }
            set { this._tbManager.ImageListLarge = value; }
        }

        [Browsable(true)]
        [DefaultValue(null)]
        public ImageList ImageListSmall
        {
            get { return this._tbManager.ImageListSmall; }
            set { this._tbManager.ImageListSmall = value; }
        }

        /// <summary>
        /// Reads the schema embedded under a fixed manifest name and closes the stream; with no
        /// validation handler, a malformed schema makes XmlSchema.Read throw.
        /// </summary>
        void _ReadSchema(Assembly asm)
        {
            Stream stm = asm.GetManifestResourceStream("draderex.Menu.Core.Toolbar.Menu.xsd");
            _schema = XmlSchema.Read(stm, null);
            stm.Close();
        }

        #region ISupportInitialize ÉÅÉìÉo

        /// <summary>
        /// Designer-style initialization: BeginInit, then property assignments, then EndInit, which
        /// performs the single deferred build.
        /// </summary>
        public void BeginInit()
        {
            _initializing = true;
            this._tbManager.BeginInit();
        }

        public void EndInit()
        {
            // Only a matching BeginInit leads to a build here; the reader wins when both sources
            // are set.
            if (_initializing)
            {
                if (_xmlReader != null)
                {
                    this._SetupFromXmlReader();
                }
                else if (_xmlFile != null)
                {
                    this._SetupFromXmlFile();
                }
            }
            // The menu is built before the manager's own EndInit, so all tools and toolbars exist
            // when the manager finishes initializing.
            this._tbManager.EndInit();
            _initializing = false;
        }

        #endregion
    }
}
