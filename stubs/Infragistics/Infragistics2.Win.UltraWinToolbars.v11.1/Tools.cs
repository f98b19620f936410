// Stand-in for the Infragistics v11.1 toolbars library (Infragistics2.Win.UltraWinToolbars.v11.1): tools, their
// shared and instance properties and the tool collections. It holds only the members the suite calls; the
// tools are shown as WinForms ToolStrip items (see ToolbarsManager.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum DockedPosition { Left = 0, Right = 1, Top = 2, Bottom = 3, Floating = 4 }

	public enum GrabHandleStyle { Default = 0, Hidden = 1 }

	public enum MdiWindowListCommandDisplayStyle { Default = 0, Hide = 1, Show = 2 }

	public enum MenuAnimationStyle { Default = 0, None = 1, System = 2, IE6 = 3 }

	public enum MenuMergeType { Default = 0, Add = 1, Replace = 2, MergeItems = 3, Remove = 4 }

	public enum StateButtonMenuDisplayStyle { DisplayToolImage = 0, DisplayCheckmark = 1 }

	public enum ToolDisplayStyle { DefaultForToolType = 0, ImageOnlyOnToolbars = 1, TextOnlyAlways = 2, TextOnlyInMenus = 3, ImageAndText = 4 }

	public enum ToolbarStyle { Default = 0, Office2000 = 1, Office2003 = 2, VisualStudio2005 = 3, OfficeXP = 4, Office2007 = 5, Outlook2000 = 6, Outlook2003 = 7, OutlookInside = 8 }

	[Flags]
	public enum RuntimeCustomizationOptions { None = 0, AllowToolbarLocking = 4 }

	public enum ToolbarEventId { ToolClick = 17, BeforeToolDropdown = 18 }

	/// <summary>Image and text settings of a tool for one image size; AppearanceOnMenu applies in menus.</summary>
	public class AppearancesHolder
	{
		public AppearancesHolder()
		{
			Appearance = new Appearance();
			AppearanceOnMenu = new Appearance();
		}

		public Appearance Appearance { get; private set; }
		public Appearance AppearanceOnMenu { get; private set; }
	}

	/// <summary>Properties shared by a root tool and all its instances on toolbars and menus.</summary>
	public class SharedProps
	{
		private string _caption, _toolTipText;
		private bool _enabled = true, _visible = true;
		private Shortcut _shortcut;
		private ToolDisplayStyle _displayStyle;

		internal SharedProps(ToolBase root)
		{
			RootTool = root;
			AppearancesSmall = new AppearancesHolder();
			AppearancesLarge = new AppearancesHolder();
		}

		public ToolBase RootTool { get; internal set; }
		public string Category { get; set; }
		public string CustomizerCaption { get; set; }
		public string CustomizerDescription { get; set; }
		public MenuMergeType MergeType { get; set; }
		public int MergeOrder { get; set; }
		public int Priority { get; set; }
		public bool ShowInCustomizer { get; set; }
		public bool Spring { get; set; }
		public object Tag { get; set; }
		public AppearancesHolder AppearancesSmall { get; private set; }
		public AppearancesHolder AppearancesLarge { get; private set; }
		internal Control Control;

		public string Caption { get { return _caption; } set { _caption = value; Changed(); } }
		public string ToolTipText { get { return _toolTipText; } set { _toolTipText = value; Changed(); } }
		public bool Enabled { get { return _enabled; } set { _enabled = value; Changed(); } }
		public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }
		public Shortcut Shortcut { get { return _shortcut; } set { _shortcut = value; Changed(); } }
		public ToolDisplayStyle DisplayStyle { get { return _displayStyle; } set { _displayStyle = value; Changed(); } }

		internal void Changed()
		{
			var manager = RootTool != null ? RootTool.ToolbarsManager : null;
			if (manager != null)
				manager.Invalidate();
		}
	}

	/// <summary>Properties of one placement of a tool.</summary>
	public class InstanceProps
	{
		private readonly ToolBase _tool;
		private bool _isFirstInGroup;

		internal InstanceProps(ToolBase tool) { _tool = tool; }

		public ToolDisplayStyle DisplayStyle { get; set; }
		public DefaultableBoolean Spring { get; set; }

		public bool IsFirstInGroup
		{
			get { return _isFirstInGroup; }
			set
			{
				_isFirstInGroup = value;
				if (_tool.ToolbarsManager != null)
					_tool.ToolbarsManager.Invalidate();
			}
		}
	}

	/// <summary>A tool: a root definition in the manager's Tools, or an instance of it in a toolbar or menu.</summary>
	public abstract class ToolBase : IDisposable
	{
		protected ToolBase(string key)
		{
			Key = key;
			SharedProps = new SharedProps(null);
			InstanceProps = new InstanceProps(this);
		}

		public string Key { get; set; }
		public SharedProps SharedProps { get; internal set; }
		public InstanceProps InstanceProps { get; private set; }

		/// <summary>The collection this tool stands in (the manager's root tools or a toolbar's or menu's tools).</summary>
		internal ToolsCollectionBase OwningCollection;

		internal UltraToolbarsManager ToolbarsManager
		{
			get { return OwningCollection != null ? OwningCollection.ToolbarsManager : SharedProps.RootTool != null && SharedProps.RootTool != this ? SharedProps.RootTool.ToolbarsManager : null; }
		}

		public Control Control
		{
			get { return SharedProps.Control; }
			set { SharedProps.Control = value; SharedProps.Changed(); }
		}

		public bool OwnerIsMenu { get { var c = OwningCollection as ToolsCollection; return c != null && c.Owner is PopupMenuTool; } }
		public bool OwnerIsToolbar { get { var c = OwningCollection as ToolsCollection; return c != null && c.Owner is UltraToolbar; } }
		public bool OwnerIsToolbarsManager { get { return OwningCollection is RootToolsCollection; } }

		public bool EnabledResolved { get { return SharedProps.Enabled; } }
		public Shortcut ShortcutResolved { get { return SharedProps.Shortcut; } }

		public virtual void Dispose()
		{
			if (OwningCollection != null)
				OwningCollection.RemoveTool(this);
		}

		/// <summary>A new tool of this class and key that shares this tool's SharedProps.</summary>
		internal ToolBase CreateInstance()
		{
			var instance = (ToolBase)Activator.CreateInstance(GetType(), Key);
			instance.SharedProps = SharedProps;
			instance.InstanceProps.IsFirstInGroup = InstanceProps.IsFirstInGroup;
			instance.InstanceProps.DisplayStyle = InstanceProps.DisplayStyle;
			return instance;
		}
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key) : base(key) { }
	}

	public class StateButtonTool : ButtonTool
	{
		public StateButtonTool(string key) : base(key) { }

		public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }

		/// <summary>Kept on the root tool, so every instance shows the same state.</summary>
		public bool Checked
		{
			get { var root = SharedProps.RootTool as StateButtonTool; return root != null && root != this ? root.Checked : _checked; }
			set
			{
				var root = SharedProps.RootTool as StateButtonTool;
				if (root != null && root != this)
					root.Checked = value;
				else
				{
					_checked = value;
					SharedProps.Changed();
				}
			}
		}
		private bool _checked;
	}

	public class LabelTool : ToolBase
	{
		public LabelTool(string key) : base(key) { }
	}

	public class ControlContainerTool : ToolBase
	{
		public ControlContainerTool(string key) : base(key) { }
	}

	public class MdiWindowListTool : ToolBase
	{
		public MdiWindowListTool(string key) : base(key) { }

		public MdiWindowListCommandDisplayStyle DisplayCloseWindowsCommand { get; set; }
	}

	/// <summary>Marks where a merged MDI child's tools go in the parent's toolbar or menu.</summary>
	public class MdiMergePlaceholderTool : ToolBase
	{
		public MdiMergePlaceholderTool(string key) : base(key) { }
	}

	public class PopupMenuTool : ToolBase
	{
		private ToolsCollection _tools;

		public PopupMenuTool(string key) : base(key) { }

		/// <summary>The menu's tools; all instances of a popup share the root tool's collection.</summary>
		public ToolsCollection Tools
		{
			get
			{
				var root = SharedProps.RootTool as PopupMenuTool;
				if (root != null && root != this)
					return root.Tools;
				return _tools ?? (_tools = new ToolsCollection(this));
			}
		}
	}

	/// <summary>
	/// This class has no members in this stub, while the Infragistics ListToolItem carries a key,
	/// text and value for each entry of a list tool.
	/// </summary>
	public class ListToolItem
	{
	}

	public class ToolEnumerator : IEnumerator
	{
		private readonly ToolBase[] _tools;
		private int _index = -1;

		internal ToolEnumerator(ToolBase[] tools) { _tools = tools; }

		public ToolBase Current { get { return _tools[_index]; } }
		object IEnumerator.Current { get { return Current; } }
		public bool MoveNext() { return ++_index < _tools.Length; }
		public void Reset() { _index = -1; }
	}

	/// <summary>Tools by position and key.</summary>
	public abstract class ToolsCollectionBase : IEnumerable
	{
		internal readonly List<ToolBase> List = new List<ToolBase>();

		public int Count { get { return List.Count; } }

		public ToolBase this[int index] { get { return List[index]; } }

		public ToolBase this[string key]
		{
			get
			{
				var tool = List.Find(t => string.Equals(t.Key, key, StringComparison.OrdinalIgnoreCase));
				if (tool == null)
					throw new KeyNotFoundException(key);
				return tool;
			}
		}

		public abstract UltraToolbarsManager ToolbarsManager { get; }

		public bool Exists(string key) { return List.Exists(t => string.Equals(t.Key, key, StringComparison.OrdinalIgnoreCase)); }

		public ToolEnumerator GetEnumerator() { return new ToolEnumerator(List.ToArray()); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal void Insert(int index, ToolBase tool)
		{
			tool.OwningCollection = this;
			List.Insert(index, tool);
			Changed();
		}

		internal virtual void RemoveTool(ToolBase tool)
		{
			if (List.Remove(tool))
			{
				tool.OwningCollection = null;
				Changed();
			}
		}

		internal void ClearTools()
		{
			foreach (var tool in List)
				tool.OwningCollection = null;
			List.Clear();
			Changed();
		}

		internal void Changed()
		{
			if (ToolbarsManager != null)
				ToolbarsManager.Invalidate();
		}
	}

	/// <summary>The root tools of a manager: one definition per key.</summary>
	public class RootToolsCollection : ToolsCollectionBase
	{
		private readonly UltraToolbarsManager _manager;

		internal RootToolsCollection(UltraToolbarsManager manager) { _manager = manager; }

		public override UltraToolbarsManager ToolbarsManager { get { return _manager; } }

		public ToolBase Add(ToolBase tool)
		{
			if (Exists(tool.Key))
				throw new ArgumentException("A tool with the key '" + tool.Key + "' already exists.", "tool");
			tool.SharedProps.RootTool = tool;
			Insert(Count, tool);
			return tool;
		}

		public void AddRange(ToolBase[] tools)
		{
			foreach (var tool in tools)
				Add(tool);
		}

		/// <summary>Removes the root tool and all its instances.</summary>
		public void Remove(ToolBase tool)
		{
			foreach (var collection in _manager.AllToolCollections())
				foreach (var instance in collection.List.ToArray())
					if (instance.SharedProps == tool.SharedProps)
						collection.RemoveTool(instance);
			RemoveTool(tool);
		}

		public void Clear()
		{
			foreach (var tool in List.ToArray())
				Remove(tool);
		}
	}

	/// <summary>The tool instances of a toolbar or popup menu.</summary>
	public class ToolsCollection : ToolsCollectionBase
	{
		internal ToolsCollection(object owner) { Owner = owner; }

		/// <summary>The UltraToolbar or PopupMenuTool that holds the tools.</summary>
		public object Owner { get; private set; }

		public override UltraToolbarsManager ToolbarsManager
		{
			get
			{
				var toolbar = Owner as UltraToolbar;
				return toolbar != null ? toolbar.ToolbarsManager : ((ToolBase)Owner).ToolbarsManager;
			}
		}

		/// <summary>Adds an instance of the tool: the tool itself when it is a fresh instance of a root tool's key, else a copy.</summary>
		public ToolBase Add(ToolBase tool)
		{
			var manager = ToolbarsManager;
			ToolBase root = manager != null && manager.Tools.Exists(tool.Key) ? manager.Tools[tool.Key] : null;
			if (root == null && manager != null)
				root = manager.Tools.Add(tool);
			ToolBase instance = tool;
			if (root != null)
			{
				if (tool == root || tool.OwningCollection != null)
					instance = tool.CreateInstance();
				instance.SharedProps = root.SharedProps;
			}
			Insert(Count, instance);
			return instance;
		}

		public ToolBase AddTool(string key)
		{
			return Add(ToolbarsManager.Tools[key]);
		}

		public void AddRange(ToolBase[] tools)
		{
			foreach (var tool in tools)
				Add(tool);
		}

		public void Remove(ToolBase tool)
		{
			var instance = List.Contains(tool) ? tool : List.Find(t => t.SharedProps == tool.SharedProps);
			if (instance != null)
				RemoveTool(instance);
		}

		public void Clear()
		{
			ClearTools();
		}
	}
}
