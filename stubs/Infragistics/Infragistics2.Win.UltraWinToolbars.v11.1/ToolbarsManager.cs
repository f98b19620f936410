// Stand-in for the Infragistics v11.1 toolbars manager (Infragistics2.Win.UltraWinToolbars.v11.1): toolbars
// and popup menus shown as WinForms MenuStrip/ToolStrip/ContextMenuStrip, with tool click and drop-down
// events and the merge of an MDI child's tools into its parent's. It holds only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	/// <summary>Built-in texts of this library, by resource id.</summary>
	internal static class Resources
	{
		private static readonly Infragistics.Shared.ResourceCustomizer _customizer = new Infragistics.Shared.ResourceCustomizer();

		private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>
		{
			{ "MdiWindowList_CloseWindows", "Close All Windows" },
			{ "ToolbarList_Toolbars", "Toolbars" },
		};

		public static Infragistics.Shared.ResourceCustomizer Customizer
		{
			get { return _customizer; }
		}

		public static string GetString(string name)
		{
			string text;
			_texts.TryGetValue(name, out text);
			return _customizer.GetString(name, text ?? name);
		}
	}

	public class ToolClickEventArgs : EventArgs
	{
		public ToolClickEventArgs(ToolBase tool, ListToolItem listToolItem)
		{
			Tool = tool;
			ListToolItem = listToolItem;
		}

		public ToolBase Tool { get; private set; }
		/// <summary>
		/// This is always null in this stub, because tool clicks pass none. In Infragistics it
		/// holds the clicked item when the clicked tool is a list tool.
		/// </summary>
		public ListToolItem ListToolItem { get; private set; }
	}

	public class BeforeToolDropdownEventArgs : CancelEventArgs
	{
		public BeforeToolDropdownEventArgs(ToolBase tool) { Tool = tool; }
		public ToolBase Tool { get; private set; }
	}

	public class BeforeToolbarListDropdownEventArgs : CancelEventArgs
	{
	}

	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
	public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);
	public delegate void BeforeToolbarListDropdownEventHandler(object sender, BeforeToolbarListDropdownEventArgs e);

	/// <summary>Switches single events of a manager on and off.</summary>
	public class ToolbarsEventManager
	{
		private readonly HashSet<ToolbarEventId> _disabled = new HashSet<ToolbarEventId>();

		public bool IsEnabled(ToolbarEventId eventId) { return !_disabled.Contains(eventId); }

		public void SetEnabled(ToolbarEventId eventId, bool enabled)
		{
			if (enabled)
				_disabled.Remove(eventId);
			else
				_disabled.Add(eventId);
		}
	}

	public class ToolbarSettings
	{
		private readonly UltraToolbar _toolbar;
		private DefaultableBoolean _fillEntireRow;
		private GrabHandleStyle _grabHandleStyle;

		internal ToolbarSettings(UltraToolbar toolbar) { _toolbar = toolbar; }

		/// <summary>
		/// These seven settings are only stored in this stub. Its strips can't be dragged, docked
		/// elsewhere, floated, hidden or customized by the user. In Infragistics these settings
		/// govern those actions.
		/// </summary>
		public DefaultableBoolean AllowCustomize { get; set; }
		public DefaultableBoolean AllowDockBottom { get; set; }
		public DefaultableBoolean AllowDockLeft { get; set; }
		public DefaultableBoolean AllowDockRight { get; set; }
		public DefaultableBoolean AllowDockTop { get; set; }
		public DefaultableBoolean AllowFloating { get; set; }
		public DefaultableBoolean AllowHiding { get; set; }
		public DefaultableBoolean FillEntireRow { get { return _fillEntireRow; } set { _fillEntireRow = value; _toolbar.Changed(); } }
		public GrabHandleStyle GrabHandleStyle { get { return _grabHandleStyle; } set { _grabHandleStyle = value; _toolbar.Changed(); } }
	}

	/// <summary>A toolbar (or the main menu bar) of a manager, shown as one strip in the manager's dock area.</summary>
	public class UltraToolbar
	{
		private string _text;
		private bool _visible = true, _isMainMenuBar;
		private int _dockedRow, _dockedColumn;
		internal ToolStrip Strip;

		public UltraToolbar(string key)
		{
			Key = key;
			Tools = new ToolsCollection(this);
			Settings = new ToolbarSettings(this);
			ShowInToolbarList = true;
			DockedPosition = DockedPosition.Top;
		}

		public string Key { get; set; }
		public ToolsCollection Tools { get; private set; }
		public ToolbarSettings Settings { get; private set; }
		public bool ShowInToolbarList { get; set; }
		public DockedPosition DockedPosition { get; set; }
		public UltraToolbarsManager ToolbarsManager { get; internal set; }

		public string Text { get { return _text; } set { _text = value; Changed(); } }
		public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }
		public bool IsMainMenuBar { get { return _isMainMenuBar; } set { _isMainMenuBar = value; Changed(); } }
		public int DockedRow { get { return _dockedRow; } set { _dockedRow = value; Changed(); } }
		public int DockedColumn { get { return _dockedColumn; } set { _dockedColumn = value; Changed(); } }

		internal void Changed()
		{
			if (ToolbarsManager != null)
				ToolbarsManager.Invalidate();
		}
	}

	public class UltraToolbarsCollection : IEnumerable<UltraToolbar>
	{
		private readonly UltraToolbarsManager _manager;
		private readonly List<UltraToolbar> _list = new List<UltraToolbar>();

		internal UltraToolbarsCollection(UltraToolbarsManager manager) { _manager = manager; }

		public int Count { get { return _list.Count; } }
		public UltraToolbar this[int index] { get { return _list[index]; } }

		public UltraToolbar this[string key]
		{
			get
			{
				var toolbar = _list.Find(t => string.Equals(t.Key, key, StringComparison.OrdinalIgnoreCase));
				if (toolbar == null)
					throw new KeyNotFoundException(key);
				return toolbar;
			}
		}

		public int Add(UltraToolbar toolbar)
		{
			toolbar.ToolbarsManager = _manager;
			_list.Add(toolbar);
			_manager.Invalidate();
			return _list.Count - 1;
		}

		public UltraToolbar AddToolbar(string key)
		{
			var toolbar = new UltraToolbar(key);
			Add(toolbar);
			return toolbar;
		}

		public bool Contains(UltraToolbar toolbar) { return _list.Contains(toolbar); }

		public bool Exists(string key) { return _list.Exists(t => string.Equals(t.Key, key, StringComparison.OrdinalIgnoreCase)); }

		public void Remove(UltraToolbar toolbar)
		{
			if (_list.Remove(toolbar))
			{
				if (toolbar.Strip != null && toolbar.Strip.Parent != null)
					toolbar.Strip.Parent.Controls.Remove(toolbar.Strip);
				toolbar.ToolbarsManager = null;
				_manager.Invalidate();
			}
		}

		public IEnumerator<UltraToolbar> GetEnumerator() { return _list.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal List<UltraToolbar> List { get { return _list; } }
	}

	/// <summary>The area at one edge of the container that holds the manager's toolbars.</summary>
	public class UltraToolbarsDockArea : Panel
	{
		private UltraToolbarsManager _manager;

		public UltraToolbarsDockArea() : this(DockedPosition.Top) { }

		public UltraToolbarsDockArea(DockedPosition dockedPosition)
		{
			DockedPosition = dockedPosition;
			Dock = dockedPosition == DockedPosition.Left ? DockStyle.Left : dockedPosition == DockedPosition.Right ? DockStyle.Right : dockedPosition == DockedPosition.Bottom ? DockStyle.Bottom : DockStyle.Top;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			ContextMenuStrip = new ContextMenuStrip();
			ContextMenuStrip.Opening += ToolbarList_Opening;
		}

		public DockedPosition DockedPosition { get; private set; }

		public UltraToolbarsManager ToolbarsManager
		{
			get { return _manager; }
			set
			{
				if (_manager != null)
					_manager.DockAreas.Remove(this);
				_manager = value;
				if (_manager != null)
				{
					_manager.DockAreas.Add(this);
					_manager.Invalidate();
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (_manager != null)
				_manager.Invalidate();
		}

		/// <summary>The toolbar list: one check item per toolbar shown in the list.</summary>
		private void ToolbarList_Opening(object sender, CancelEventArgs e)
		{
			var args = new BeforeToolbarListDropdownEventArgs();
			if (_manager != null)
				_manager.OnBeforeToolbarListDropdown(args);
			e.Cancel = _manager == null || args.Cancel;
			if (e.Cancel)
				return;
			ContextMenuStrip.Items.Clear();
			ContextMenuStrip.Items.Add(new ToolStripLabel(Resources.GetString("ToolbarList_Toolbars")));
			foreach (UltraToolbar toolbar in _manager.Toolbars)
			{
				if (!toolbar.ShowInToolbarList)
					continue;
				var tb = toolbar;
				var item = new ToolStripMenuItem(tb.Text ?? tb.Key) { Checked = tb.Visible };
				item.Click += delegate { tb.Visible = !tb.Visible; };
				ContextMenuStrip.Items.Add(item);
			}
		}
	}

	/// <summary>Holds root tools and toolbars of one form and shows them through WinForms strips.</summary>
	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		private static readonly List<UltraToolbarsManager> _managers = new List<UltraToolbarsManager>();

		private Control _container;
		private UltraToolbarsManager _activeMdiChildManager;
		private bool _visible = true, _mdiMergeable, _pending, _dirty, _initializing;
		private int _updating;
		private ImageList _imageListSmall, _imageListLarge;
		internal readonly List<UltraToolbarsDockArea> DockAreas = new List<UltraToolbarsDockArea>();

		public UltraToolbarsManager()
		{
			Tools = new RootToolsCollection(this);
			Toolbars = new UltraToolbarsCollection(this);
			EventManager = new ToolbarsEventManager();
			lock (_managers)
				_managers.Add(this);
		}

		public UltraToolbarsManager(IContainer container) : this()
		{
			container.Add(this);
		}

		public RootToolsCollection Tools { get; private set; }
		public UltraToolbarsCollection Toolbars { get; private set; }
		public ToolbarsEventManager EventManager { get; private set; }
		/// <summary>
		/// This stub only stores Style, MenuAnimationStyle, RuntimeCustomizationOptions,
		/// ShowFullMenusDelay, ShowShortcutsInToolTips, LockToolbars and
		/// DockWithinContainerBaseType, and none of them changes what is shown. Infragistics
		/// applies them to the look and behaviour of its toolbars and menus.
		/// </summary>
		public ToolbarStyle Style { get; set; }
		public MenuAnimationStyle MenuAnimationStyle { get; set; }
		public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
		public Size ImageSizeSmall { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public bool ShowShortcutsInToolTips { get; set; }
		public bool LockToolbars { get; set; }
		public Type DockWithinContainerBaseType { get; set; }
		public ToolBase ActiveTool { get; set; }

		public ImageList ImageListSmall { get { return _imageListSmall; } set { _imageListSmall = value; Invalidate(); } }
		public ImageList ImageListLarge { get { return _imageListLarge; } set { _imageListLarge = value; Invalidate(); } }

		public bool Visible { get { return _visible; } set { _visible = value; Invalidate(); } }

		public bool MdiMergeable
		{
			get { return _mdiMergeable; }
			set { _mdiMergeable = value; RefreshMerge(); }
		}

		public Control DockWithinContainer
		{
			get { return _container; }
			set
			{
				if (_container != null)
				{
					_container.HandleCreated -= Container_HandleCreated;
					if (_container is Form)
						((Form)_container).MdiChildActivate -= Container_MdiChildActivate;
				}
				_container = value;
				if (_container != null)
				{
					_container.HandleCreated += Container_HandleCreated;
					if (_container is Form)
						((Form)_container).MdiChildActivate += Container_MdiChildActivate;
				}
				Invalidate();
			}
		}

		/// <summary>The manager of the active MDI child whose tools are merged into this one's.</summary>
		public UltraToolbarsManager ActiveMdiChildManager
		{
			get { return _activeMdiChildManager; }
			set
			{
				if (_activeMdiChildManager == value)
					return;
				var old = _activeMdiChildManager;
				_activeMdiChildManager = value;
				if (old != null)
					old.Invalidate();
				Invalidate();
			}
		}

		public event ToolClickEventHandler ToolClick;
		public event BeforeToolDropdownEventHandler BeforeToolDropdown;
		public event BeforeToolbarListDropdownEventHandler BeforeToolbarListDropdown;

		public void BeginInit() { _initializing = true; }

		public void EndInit()
		{
			_initializing = false;
			Invalidate();
		}

		public void BeginUpdate() { _updating++; }

		public void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0)
				Invalidate();
		}

		/// <summary>Takes the container's active MDI child again and shows the merged tools anew.</summary>
		public void RefreshMerge()
		{
			var parent = ParentManager;
			if (parent != null)
				parent.RefreshMerge();
			var form = _container as Form;
			if (form != null && form.IsMdiContainer)
				ActiveMdiChildManager = FindManager(form.ActiveMdiChild);
			Invalidate();
		}

		public void ShowPopup(string key) { ShowPopup(key, Cursor.Position, null); }

		public void ShowPopup(string key, Point screenPoint) { ShowPopup(key, screenPoint, null); }

		public void ShowPopup(string key, Point screenPoint, Control sourceControl)
		{
			var popup = Tools[key] as PopupMenuTool;
			if (popup == null)
				throw new ArgumentException("The tool '" + key + "' is not a popup menu tool.", "key");
			var menu = new ContextMenuStrip();
			menu.Opening += delegate (object sender, CancelEventArgs e)
			{
				e.Cancel = !FillDropDown(menu.Items, popup);
			};
			menu.Show(screenPoint);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (_managers)
					_managers.Remove(this);
				DockWithinContainer = null;
			}
			base.Dispose(disposing);
		}

		internal void OnBeforeToolbarListDropdown(BeforeToolbarListDropdownEventArgs e)
		{
			// This event fires even when it is switched off in EventManager, because this stub
			// checks the event manager only for ToolClick and BeforeToolDropdown. Infragistics
			// raises no event that its event manager has disabled.
			if (BeforeToolbarListDropdown != null)
				BeforeToolbarListDropdown(this, e);
		}

		internal IEnumerable<ToolsCollectionBase> AllToolCollections()
		{
			yield return Tools;
			foreach (var toolbar in Toolbars.List)
				yield return toolbar.Tools;
			foreach (var popup in Tools.List.OfType<PopupMenuTool>())
				yield return popup.Tools;
		}

		/// <summary>Shows the changed tools once the pending work of the message loop is done.</summary>
		internal void Invalidate()
		{
			var parent = ParentManager;
			if (parent != null && parent._activeMdiChildManager == this)
				parent.Invalidate();
			if (_updating > 0 || _initializing)
			{
				_dirty = true;
				return;
			}
			if (_pending)
				return;
			Control owner = _container != null && _container.IsHandleCreated ? _container : DockAreas.FirstOrDefault(a => a.IsHandleCreated);
			if (owner == null)
			{
				_dirty = true;
				return;
			}
			_pending = true;
			owner.BeginInvoke(new Action(Rebuild));
		}

		private void Container_HandleCreated(object sender, EventArgs e)
		{
			if (_dirty)
				Invalidate();
		}

		private void Container_MdiChildActivate(object sender, EventArgs e)
		{
			ActiveMdiChildManager = FindManager(((Form)_container).ActiveMdiChild);
		}

		private static UltraToolbarsManager FindManager(Control container)
		{
			if (container == null)
				return null;
			lock (_managers)
				return _managers.FirstOrDefault(m => m._container == container);
		}

		/// <summary>The manager of the MDI parent, while this manager's form is a mergeable MDI child.</summary>
		private UltraToolbarsManager ParentManager
		{
			get
			{
				var form = _container as Form;
				return _mdiMergeable && form != null && form.MdiParent != null ? FindManager(form.MdiParent) : null;
			}
		}

		private UltraToolbarsManager MergedChild
		{
			get { var child = _activeMdiChildManager; return child != null && child != this && child._mdiMergeable && !child.IsDisposed ? child : null; }
		}

		private bool IsDisposed { get { return !_managers.Contains(this); } }

		private void Rebuild()
		{
			_pending = false;
			_dirty = false;
			if (IsDisposed)
				return;
			// an open menu stays as it is; its closing shows the changes
			if (DockAreas.SelectMany(a => a.Controls.OfType<ToolStrip>()).SelectMany(s => s.Items.OfType<ToolStripDropDownItem>()).Any(i => i.HasDropDownItems && i.DropDown.Visible))
			{
				_dirty = true;
				return;
			}
			if (DockAreas.Count == 0 && _container != null)
			{
				var area = new UltraToolbarsDockArea(DockedPosition.Top);
				_container.Controls.Add(area);
				area.ToolbarsManager = this;
			}
			bool merged = ParentManager != null;
			var child = MergedChild;
			var bars = Toolbars.List.Where(t => t.Visible).ToList();
			if (child != null)
				bars.AddRange(child.Toolbars.List.Where(t => t.Visible && !Toolbars.Exists(t.Key)));
			foreach (var area in DockAreas)
			{
				area.Visible = _visible && !merged;
				if (merged)
					continue;
				area.SuspendLayout();
				area.Controls.Clear();
				// Docked strips are laid out from the last control to the first, so the first row goes in last.
				var areaBars = bars.Where(t => t.DockedPosition == area.DockedPosition).OrderBy(t => t.ToolbarsManager == this ? 0 : 1).ThenBy(t => t.DockedRow).ThenBy(t => t.DockedColumn).Reverse().ToList();
				foreach (var toolbar in areaBars)
				{
					var strip = StripOf(toolbar, area.DockedPosition);
					var old = strip.Items.OfType<ToolStripDropDownItem>().ToList();
					strip.Items.Clear();
					old.ForEach(o => o.Dispose());
					var childTools = child != null && child.Toolbars.Exists(toolbar.Key) && toolbar.ToolbarsManager == this ? child.Toolbars[toolbar.Key].Tools.List : null;
					AddItems(strip.Items, Merge(toolbar.Tools.List, childTools), !(strip is MenuStrip), toolbar.IsMainMenuBar);
					area.Controls.Add(strip);
				}
				area.ResumeLayout();
				area.SendToBack();
			}
		}

		private static ToolStrip StripOf(UltraToolbar toolbar, DockedPosition position)
		{
			if (toolbar.Strip == null || (toolbar.Strip is MenuStrip) != toolbar.IsMainMenuBar)
				toolbar.Strip = toolbar.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
			var strip = toolbar.Strip;
			bool vertical = position == DockedPosition.Left || position == DockedPosition.Right;
			strip.Dock = vertical ? DockStyle.Left : DockStyle.Top;
			strip.LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
			strip.GripStyle = toolbar.Settings.GrabHandleStyle == GrabHandleStyle.Hidden || toolbar.IsMainMenuBar ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
			strip.Stretch = toolbar.IsMainMenuBar || toolbar.Settings.FillEntireRow == DefaultableBoolean.True;
			strip.Text = toolbar.Text ?? toolbar.Key;
			strip.ImageScalingSize = toolbar.ToolbarsManager != null && toolbar.ToolbarsManager.ImageSizeSmall != Size.Empty ? toolbar.ToolbarsManager.ImageSizeSmall : new Size(16, 16);
			return strip;
		}

		/// <summary>A toolbar's or menu's tools with the merged child's tools of the same place: at the merge placeholder, else at the end.</summary>
		private static List<ToolBase> Merge(List<ToolBase> tools, List<ToolBase> childTools)
		{
			var result = new List<ToolBase>(tools);
			if (childTools == null)
				return result;
			int at = result.FindIndex(t => t is MdiMergePlaceholderTool);
			if (at < 0)
				at = result.Count;
			foreach (var tool in childTools.OrderBy(t => t.SharedProps.MergeOrder))
			{
				int same = result.FindIndex(t => string.Equals(t.Key, tool.Key, StringComparison.OrdinalIgnoreCase));
				if (tool.SharedProps.MergeType == MenuMergeType.Remove)
				{
					if (same >= 0) { result.RemoveAt(same); if (same < at) at--; }
				}
				else if (same >= 0 && (tool.SharedProps.MergeType == MenuMergeType.Replace || tool is PopupMenuTool && result[same] is PopupMenuTool))
				{
					// A popup of the same key keeps its place; its items are merged when it opens.
					if (!(tool is PopupMenuTool))
						result[same] = tool;
				}
				else
					result.Insert(at++, tool);
			}
			return result;
		}

		private void AddItems(ToolStripItemCollection items, List<ToolBase> tools, bool onToolbar, bool mainMenu)
		{
			foreach (var tool in tools)
			{
				if (!tool.SharedProps.Visible || tool is MdiMergePlaceholderTool)
					continue;
				if (tool.InstanceProps.IsFirstInGroup && items.Count > 0 && !(items[items.Count - 1] is ToolStripSeparator))
					items.Add(new ToolStripSeparator());
				if (tool is MdiWindowListTool)
				{
					AddWindowList(items, (MdiWindowListTool)tool);
					continue;
				}
				var item = CreateItem(tool, onToolbar, mainMenu);
				if (item != null)
					items.Add(item);
			}
		}

		private ToolStripItem CreateItem(ToolBase tool, bool onToolbar, bool mainMenu)
		{
			var props = tool.SharedProps;
			var manager = tool.ToolbarsManager ?? this;
			ToolStripItem item;
			if (tool is PopupMenuTool)
			{
				var popup = (PopupMenuTool)tool;
				var drop = onToolbar ? (ToolStripDropDownItem)new ToolStripDropDownButton() : new ToolStripMenuItem();
				drop.DropDownItems.Add(new ToolStripMenuItem(string.Empty));
				drop.DropDownClosed += delegate { if (_dirty) Invalidate(); };
				drop.DropDownOpening += delegate
				{
					// the sub-menus of the last opening go with their popup windows
					var old = drop.DropDownItems.OfType<ToolStripDropDownItem>().ToList();
					drop.DropDownItems.Clear();
					old.ForEach(o => o.Dispose());
					FillDropDown(drop.DropDownItems, popup);
					if (drop.DropDownItems.Count == 0)
						drop.DropDownItems.Add(new ToolStripMenuItem(string.Empty) { Enabled = false });
				};
				item = drop;
			}
			else if (tool is LabelTool)
				item = new ToolStripLabel();
			else if (tool is ControlContainerTool && props.Control != null)
			{
				item = new ToolStripControlHost(props.Control);
				if (props.Spring)
					item.AutoSize = false;
				item.Width = Math.Max(props.Control.Width, props.Spring ? 200 : 0);
			}
			else if (onToolbar)
				item = new ToolStripButton();
			else
				item = new ToolStripMenuItem();

			// a hosted control keeps its own text (the caption of its tool is no text of the control)
			if (!(item is ToolStripControlHost))
				item.Text = props.Caption;
			item.ToolTipText = props.ToolTipText ?? (props.Caption ?? string.Empty).Replace("&", string.Empty);
			item.Enabled = props.Enabled;
			item.Tag = tool;

			var appearances = props.AppearancesSmall;
			var image = appearances.Appearance.GetImage(_imageListSmall) ?? props.AppearancesLarge.Appearance.GetImage(_imageListLarge ?? _imageListSmall);
			var style = tool.InstanceProps.DisplayStyle != ToolDisplayStyle.DefaultForToolType ? tool.InstanceProps.DisplayStyle : props.DisplayStyle;
			bool textOnly = style == ToolDisplayStyle.TextOnlyAlways || (!onToolbar || mainMenu) && style == ToolDisplayStyle.TextOnlyInMenus;
			if (image != null && !textOnly)
				item.Image = image;
			item.DisplayStyle = textOnly || image == null ? ToolStripItemDisplayStyle.Text
				: onToolbar && !mainMenu && style != ToolDisplayStyle.ImageAndText ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
			if (!onToolbar && appearances.AppearanceOnMenu.FontData.Bold == DefaultableBoolean.True)
				item.Font = new Font(item.Font, FontStyle.Bold);

			var menuItem = item as ToolStripMenuItem;
			if (menuItem != null && props.Shortcut != Shortcut.None)
				menuItem.ShortcutKeyDisplayString = new KeysConverter().ConvertToString((Keys)props.Shortcut);
			var state = tool as StateButtonTool;
			if (state != null)
			{
				if (menuItem != null)
					menuItem.Checked = state.Checked;
				else if (item is ToolStripButton)
					((ToolStripButton)item).Checked = state.Checked;
			}
			if (!(tool is PopupMenuTool) && !(tool is LabelTool) && !(tool is ControlContainerTool))
				item.Click += delegate { manager.OnToolClick(tool); };
			return item;
		}

		/// <summary>Fills a drop-down with a popup's tools and the merged child's popup of the same key.</summary>
		private bool FillDropDown(ToolStripItemCollection items, PopupMenuTool popup)
		{
			var owner = popup.ToolbarsManager ?? this;
			var args = new BeforeToolDropdownEventArgs(popup);
			if (owner.EventManager.IsEnabled(ToolbarEventId.BeforeToolDropdown) && owner.BeforeToolDropdown != null)
				owner.BeforeToolDropdown(owner, args);
			if (args.Cancel)
				return false;
			List<ToolBase> childTools = null;
			var child = owner.MergedChild;
			if (child != null && child.Tools.Exists(popup.Key) && child.Tools[popup.Key] is PopupMenuTool)
			{
				var childPopup = (PopupMenuTool)child.Tools[popup.Key];
				var childArgs = new BeforeToolDropdownEventArgs(childPopup);
				if (child.BeforeToolDropdown != null)
					child.BeforeToolDropdown(child, childArgs);
				childTools = childPopup.Tools.List;
			}
			items.Clear();
			AddItems(items, Merge(popup.Tools.List, childTools), false, false);
			return true;
		}

		/// <summary>One item per MDI child of the container's form; the active one is checked.</summary>
		private void AddWindowList(ToolStripItemCollection items, MdiWindowListTool tool)
		{
			var form = _container as Form ?? (_container != null ? _container.FindForm() : null);
			if (form == null || !form.IsMdiContainer)
				return;
			foreach (var child in form.MdiChildren)
			{
				var target = child;
				var item = new ToolStripMenuItem(target.Text) { Checked = target == form.ActiveMdiChild };
				item.Click += delegate { target.Activate(); };
				items.Add(item);
			}
			if (tool.DisplayCloseWindowsCommand != MdiWindowListCommandDisplayStyle.Hide && form.MdiChildren.Length > 0)
			{
				var close = new ToolStripMenuItem(Resources.GetString("MdiWindowList_CloseWindows"));
				close.Click += delegate { foreach (var child in form.MdiChildren) child.Close(); };
				items.Add(close);
			}
		}

		internal void OnToolClick(ToolBase tool)
		{
			var state = tool as StateButtonTool;
			if (state != null)
				state.Checked = !state.Checked;
			if (EventManager.IsEnabled(ToolbarEventId.ToolClick) && ToolClick != null)
				ToolClick(this, new ToolClickEventArgs(tool, null));
		}
	}
}
