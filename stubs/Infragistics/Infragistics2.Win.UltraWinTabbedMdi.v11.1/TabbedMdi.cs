// Stand-in for the Infragistics v11.1 tabbed MDI library (Infragistics2.Win.UltraWinTabbedMdi.v11.1): one tab
// per MDI child, in tab groups that share the MDI client area side by side (or one above the other), a tab
// strip per group above the client area, the tab events, and the layout saved and loaded as XML. It holds
// only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Infragistics.Win.UltraWinTabbedMdi
{
	/// <summary>Built-in texts of this library, by resource id.</summary>
	internal static class Resources
	{
		private static readonly Infragistics.Shared.ResourceCustomizer _customizer = new Infragistics.Shared.ResourceCustomizer();

		private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>
		{
			{ "TabMenu_Close", "Close" },
			{ "TabMenu_NewHorizontalGroup", "New Horizontal Tab Group" },
			{ "TabMenu_NewVerticalGroup", "New Vertical Tab Group" },
			{ "TabMenu_MoveToNextGroup", "Move to Next Tab Group" },
			{ "TabMenu_MoveToPreviousGroup", "Move to Previous Tab Group" },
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

	public enum DefaultableTabScrollButtons { Default = 0, Automatic = 1, Always = 2, None = 3 }

	public enum MdiTabGroupPosition { First = 0, Last = 1 }

	public enum ViewStyle { Default = 0, Standard = 1, Office2003 = 2, VisualStudio2005 = 3, Office2007 = 4 }

	public enum MdiClientBorderStyle { Default = 0, None = 1, Inset = 2 }

	public class MdiTabEventArgs : EventArgs
	{
		public MdiTabEventArgs(MdiTab tab) { Tab = tab; }
		public MdiTab Tab { get; private set; }
	}

	public class CancelableMdiTabEventArgs : CancelEventArgs
	{
		public CancelableMdiTabEventArgs(MdiTab tab) { Tab = tab; }
		public MdiTab Tab { get; private set; }
	}

	public class MdiTabGroupEventArgs : EventArgs
	{
		public MdiTabGroupEventArgs(MdiTabGroup tabGroup) { TabGroup = tabGroup; }
		public MdiTabGroup TabGroup { get; private set; }
	}

	public class StoreTabEventArgs : EventArgs
	{
		public StoreTabEventArgs(MdiTab tab) { Tab = tab; }
		public MdiTab Tab { get; private set; }
	}

	public class RestoreTabEventArgs : EventArgs
	{
		public RestoreTabEventArgs(MdiTab tab) { Tab = tab; }
		public MdiTab Tab { get; private set; }
		public Form Form { get; set; }
	}

	public delegate void MdiTabEventHandler(object sender, MdiTabEventArgs e);
	public delegate void CancelableMdiTabEventHandler(object sender, CancelableMdiTabEventArgs e);
	public delegate void MdiTabGroupEventHandler(object sender, MdiTabGroupEventArgs e);
	public delegate void StoreTabEventHandler(object sender, StoreTabEventArgs e);
	public delegate void RestoreTabEventHandler(object sender, RestoreTabEventArgs e);

	public class MdiTabSettings
	{
		public MdiTabSettings()
		{
			ActiveTabAppearance = new Appearance();
			TabAppearance = new Appearance();
		}

		public Appearance ActiveTabAppearance { get; set; }
		public Appearance TabAppearance { get; set; }
		public DefaultableBoolean HotTrack { get; set; }
	}

	public class MdiTabGroupSettings
	{
		public MdiTabGroupSettings() { TabAreaAppearance = new Appearance(); }

		public Appearance TabAreaAppearance { get; set; }
		public int MaxTabWidth { get; set; }
		public int MinTabWidth { get; set; }
		public DefaultableTabScrollButtons ScrollButtons { get; set; }
		public DefaultableBoolean ShowPartialTabs { get; set; }
	}

	/// <summary>The tab of one MDI child form.</summary>
	public class MdiTab
	{
		internal MdiTab(UltraTabbedMdiManager manager, Form form)
		{
			Manager = manager;
			Form = form;
			Settings = new MdiTabSettings();
		}

		internal UltraTabbedMdiManager Manager { get; private set; }
		public Form Form { get; internal set; }
		public MdiTabGroup TabGroup { get; internal set; }
		public MdiTabSettings Settings { get; private set; }
		public object PersistedInfo { get; set; }
		public string Text { get { return Form != null ? Form.Text : string.Empty; } }

		public void Activate()
		{
			if (Form != null)
				Form.Activate();
		}

		public void Close()
		{
			Manager.CloseTab(this);
		}
	}

	public class MdiTabsCollection : IEnumerable<MdiTab>
	{
		internal readonly List<MdiTab> List = new List<MdiTab>();

		public int Count { get { return List.Count; } }
		public MdiTab this[int index] { get { return List[index]; } }
		public IEnumerator<MdiTab> GetEnumerator() { return List.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class MdiTabGroupsCollection : IEnumerable<MdiTabGroup>
	{
		internal readonly List<MdiTabGroup> List = new List<MdiTabGroup>();

		public int Count { get { return List.Count; } }
		public MdiTabGroup this[int index] { get { return List[index]; } }

		/// <summary>The groups as an array.</summary>
		public object[] All { get { return List.Cast<object>().ToArray(); } }

		public IEnumerator<MdiTabGroup> GetEnumerator() { return List.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The tab strip of one tab group.</summary>
	public class MdiTabGroupControl : ToolStrip
	{
		internal MdiTabGroupControl()
		{
			GripStyle = ToolStripGripStyle.Hidden;
			Dock = DockStyle.None;
			AutoSize = false;
			CanOverflow = true;
		}
	}

	/// <summary>A group of tabs that shares one part of the MDI client area.</summary>
	public class MdiTabGroup
	{
		internal MdiTabGroup()
		{
			Tabs = new MdiTabsCollection();
			TabGroups = new MdiTabGroupsCollection();
			Control = new MdiTabGroupControl();
		}

		public MdiTabsCollection Tabs { get; private set; }
		/// <summary>
		/// Nothing in this stub ever adds a group to a group's TabGroups, so HasTabGroups is always
		/// false, unlike Infragistics, where tab groups can be nested when AllowNestedTabGroups
		/// permits it.
		/// </summary>
		public MdiTabGroupsCollection TabGroups { get; private set; }
		public bool HasTabGroups { get { return TabGroups.Count > 0; } }
		public MdiTab SelectedTab { get; set; }
		public object Tag { get; set; }

		/// <summary>Width (groups side by side) or height (groups one above the other) of the group's area; 0 shares the rest.</summary>
		public int ClientExtent
		{
			get { return _clientExtent; }
			set { _clientExtent = value; if (Manager != null) Manager.LayoutTabs(); }
		}
		private int _clientExtent;

		internal UltraTabbedMdiManager Manager;
		internal MdiTabGroupControl Control { get; private set; }
	}

	/// <summary>Shows the MDI children of its MdiParent as tabs in tab groups.</summary>
	public class UltraTabbedMdiManager : Component, ISupportInitialize
	{
		private const string LayoutVersion = "Infragistics2.Win.UltraWinTabbedMdi.v11.1";

		private Form _mdiParent;
		private MdiClient _client;
		private readonly Panel _tabArea = new Panel();
		private readonly List<MdiTab> _tabs = new List<MdiTab>();
		private Orientation _orientation = Orientation.Vertical;
		private bool _maximized, _loading;
		private MdiTab _activeTab;

		public UltraTabbedMdiManager()
		{
			TabGroups = new MdiTabGroupsCollection();
			TabSettings = new MdiTabSettings();
			TabGroupSettings = new MdiTabGroupSettings();
			Appearance = new Appearance();
			_tabArea.Dock = DockStyle.Top;
			_tabArea.Height = 25;
		}

		public UltraTabbedMdiManager(IContainer container) : this()
		{
			container.Add(this);
		}

		public MdiTabGroupsCollection TabGroups { get; private set; }
		public MdiTabSettings TabSettings { get; private set; }
		public MdiTabGroupSettings TabGroupSettings { get; private set; }
		public Appearance Appearance { get; private set; }
		/// <summary>
		/// ViewStyle, UseFlatMode and BorderStyle, like the appearances and tab widths in
		/// TabSettings and TabGroupSettings, are only stored in this stub. LayoutTabs draws every
		/// group as a plain ToolStrip of buttons whatever their values, unlike Infragistics, where
		/// these settings change how the tabs and the MDI client border are drawn.
		/// </summary>
		public ViewStyle ViewStyle { get; set; }
		public DefaultableBoolean UseFlatMode { get; set; }
		public DefaultableBoolean AllowNestedTabGroups { get; set; }
		public MdiClientBorderStyle BorderStyle { get; set; }
		public bool AllowMaximize { get; set; }

		public MdiTab ActiveTab { get { return _activeTab; } }

		public bool IsActiveTabGroupMaximized
		{
			get { return _maximized; }
			set { _maximized = value && AllowMaximize; LayoutTabs(); }
		}

		public Form MdiParent
		{
			get { return _mdiParent; }
			set
			{
				if (_mdiParent != null)
				{
					_mdiParent.MdiChildActivate -= MdiParent_MdiChildActivate;
					_mdiParent.ControlAdded -= MdiParent_ControlAdded;
					_mdiParent.Controls.Remove(_tabArea);
					if (_client != null)
					{
						_client.ControlAdded -= Client_ControlAdded;
						_client.Resize -= Client_Resize;
					}
				}
				_mdiParent = value;
				_client = null;
				if (_mdiParent != null)
				{
					_client = _mdiParent.Controls.OfType<MdiClient>().FirstOrDefault();
					_mdiParent.MdiChildActivate += MdiParent_MdiChildActivate;
					_mdiParent.ControlAdded += MdiParent_ControlAdded;
					_mdiParent.Controls.Add(_tabArea);
					if (_client != null)
					{
						_client.ControlAdded += Client_ControlAdded;
						_client.Resize += Client_Resize;
					}
					foreach (var form in _mdiParent.MdiChildren)
						AddTab(form);
				}
				LayoutTabs();
			}
		}

		public event MdiTabEventHandler TabActivated;
		public event CancelableMdiTabEventHandler TabClosing;
		public event MdiTabEventHandler TabClosed;
		public event MdiTabEventHandler TabMoved;
		public event StoreTabEventHandler StoreTab;
		public event RestoreTabEventHandler RestoreTab;
		public event MdiTabGroupEventHandler InitializeTabGroup;

		public void BeginInit() { }

		public void EndInit() { LayoutTabs(); }

		public MdiTab TabFromForm(Form form)
		{
			return _tabs.FirstOrDefault(t => t.Form == form);
		}

		/// <summary>The tab under a point, given in screen coordinates or in those of a tab strip.</summary>
		public MdiTab TabFromPoint(Point point)
		{
			var strips = TabGroups.List.Select(g => g.Control).Where(c => c.IsHandleCreated && c.Visible).ToList();
			foreach (var screen in new[] { true, false })
				foreach (var strip in strips)
				{
					var client = screen ? strip.PointToClient(point) : point;
					foreach (ToolStripItem item in strip.Items)
						if (item.Bounds.Contains(client))
							return item.Tag as MdiTab;
				}
			return null;
		}

		public MdiTabGroup MoveToNewGroup(MdiTab tab)
		{
			return MoveToNewGroup(tab, MdiTabGroupPosition.Last, _orientation);
		}

		public MdiTabGroup MoveToNewGroup(MdiTab tab, MdiTabGroupPosition position, Orientation orientation)
		{
			return MoveToNewGroup(tab, position == MdiTabGroupPosition.First ? 0 : TabGroups.Count, orientation);
		}

		public MdiTabGroup MoveToNewGroup(MdiTab tab, MdiTabGroup relativeGroup, RelativePosition position, Orientation orientation)
		{
			int index = relativeGroup != null ? TabGroups.List.IndexOf(relativeGroup) : -1;
			if (index < 0)
				index = TabGroups.Count;
			else if (position == RelativePosition.After)
				index++;
			return MoveToNewGroup(tab, index, orientation);
		}

		public void MoveToGroup(MdiTab tab, MdiTabGroup group)
		{
			if (tab.TabGroup == group)
				return;
			Detach(tab);
			Attach(tab, group);
			OnTabMoved(tab);
		}

		/// <summary>Writes the groups and, through StoreTab, each tab's PersistedInfo as XML.</summary>
		public void SaveAsXml(Stream stream)
		{
			var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, CloseOutput = false, Encoding = new System.Text.UTF8Encoding(false) };
			using (var writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("TabbedMdiLayout");
				writer.WriteAttributeString("Version", LayoutVersion);
				writer.WriteAttributeString("Orientation", _orientation.ToString());
				foreach (var group in TabGroups.List)
				{
					writer.WriteStartElement("TabGroup");
					writer.WriteAttributeString("Extent", group.ClientExtent.ToString());
					foreach (var tab in group.Tabs.List)
					{
						tab.PersistedInfo = null;
						if (StoreTab != null)
							StoreTab(this, new StoreTabEventArgs(tab));
						writer.WriteStartElement("Tab");
						writer.WriteAttributeString("Selected", tab == group.SelectedTab ? "true" : "false");
						if (tab.PersistedInfo != null)
							writer.WriteString(tab.PersistedInfo.ToString());
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>Rebuilds the groups from SaveAsXml's layout; RestoreTab gives the form of each tab.</summary>
		public void LoadFromXml(Stream stream)
		{
			var document = new XmlDocument();
			document.Load(stream);
			var root = document.DocumentElement;
			Orientation orientation;
			if (Enum.TryParse(root.GetAttribute("Orientation"), out orientation))
				_orientation = orientation;
			_loading = true;
			try
			{
				foreach (XmlElement groupElement in root.SelectNodes("TabGroup"))
				{
					MdiTabGroup group = null;
					MdiTab selected = null;
					foreach (XmlElement tabElement in groupElement.SelectNodes("Tab"))
					{
						var tab = new MdiTab(this, null) { PersistedInfo = tabElement.InnerText };
						var args = new RestoreTabEventArgs(tab);
						if (RestoreTab != null)
							RestoreTab(this, args);
						if (args.Form == null)
							continue;
						if (args.Form.MdiParent != _mdiParent)
							args.Form.MdiParent = _mdiParent;
						var restored = TabFromForm(args.Form) ?? AddTab(args.Form);
						restored.PersistedInfo = tab.PersistedInfo;
						if (group == null)
						{
							group = restored.TabGroup.Tabs.Count == 1 ? restored.TabGroup : MoveToNewGroup(restored, MdiTabGroupPosition.Last, _orientation);
							int extent;
							if (int.TryParse(groupElement.GetAttribute("Extent"), out extent))
								group.ClientExtent = extent;
						}
						else
							MoveToGroup(restored, group);
						if (tabElement.GetAttribute("Selected") == "true")
							selected = restored;
					}
					if (group != null && selected != null)
						group.SelectedTab = selected;
				}
			}
			finally
			{
				_loading = false;
			}
			LayoutTabs();
		}

		internal void CloseTab(MdiTab tab)
		{
			var args = new CancelableMdiTabEventArgs(tab);
			if (TabClosing != null)
				TabClosing(this, args);
			if (!args.Cancel && tab.Form != null)
				tab.Form.Close();
		}

		private MdiTabGroup MoveToNewGroup(MdiTab tab, int index, Orientation orientation)
		{
			_orientation = orientation;
			var group = NewGroup(index);
			Detach(tab);
			Attach(tab, group);
			OnTabMoved(tab);
			return group;
		}

		private MdiTabGroup NewGroup(int index)
		{
			var group = new MdiTabGroup { Manager = this };
			group.Control.ContextMenuStrip = new ContextMenuStrip();
			group.Control.ContextMenuStrip.Opening += (s, e) => TabMenu_Opening(group, (ContextMenuStrip)s, e);
			TabGroups.List.Insert(Math.Min(index, TabGroups.Count), group);
			_tabArea.Controls.Add(group.Control);
			if (InitializeTabGroup != null)
				InitializeTabGroup(this, new MdiTabGroupEventArgs(group));
			return group;
		}

		/// <summary>Used through reflection by the shell to reach a group's tab strip.</summary>
		private MdiTabGroupControl GetTabGroupControl(MdiTabGroup group)
		{
			return group.Control;
		}

		private MdiTab AddTab(Form form)
		{
			var tab = new MdiTab(this, form);
			_tabs.Add(tab);
			var group = _activeTab != null && _activeTab.TabGroup != null ? _activeTab.TabGroup : TabGroups.List.FirstOrDefault() ?? NewGroup(0);
			Attach(tab, group);
			form.FormBorderStyle = FormBorderStyle.None;
			form.WindowState = FormWindowState.Normal;
			form.FormClosed += Form_FormClosed;
			form.TextChanged += delegate { LayoutTabs(); };
			return tab;
		}

		private void Attach(MdiTab tab, MdiTabGroup group)
		{
			tab.TabGroup = group;
			group.Tabs.List.Add(tab);
			group.SelectedTab = tab;
			LayoutTabs();
		}

		private void Detach(MdiTab tab)
		{
			var group = tab.TabGroup;
			if (group == null)
				return;
			group.Tabs.List.Remove(tab);
			tab.TabGroup = null;
			if (group.SelectedTab == tab)
				group.SelectedTab = group.Tabs.List.LastOrDefault();
			if (group.Tabs.Count == 0)
			{
				TabGroups.List.Remove(group);
				_tabArea.Controls.Remove(group.Control);
			}
		}

		private void OnTabMoved(MdiTab tab)
		{
			LayoutTabs();
			if (TabMoved != null && !_loading)
				TabMoved(this, new MdiTabEventArgs(tab));
		}

		private void Client_ControlAdded(object sender, ControlEventArgs e)
		{
			var form = e.Control as Form;
			if (form != null && TabFromForm(form) == null && !_loading)
				AddTab(form);
		}

		private void Client_Resize(object sender, EventArgs e)
		{
			LayoutTabs();
		}

		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			var tab = TabFromForm((Form)sender);
			if (tab == null)
				return;
			Detach(tab);
			_tabs.Remove(tab);
			if (_activeTab == tab)
				_activeTab = null;
			LayoutTabs();
			if (TabClosed != null)
				TabClosed(this, new MdiTabEventArgs(tab));
		}

		private void MdiParent_MdiChildActivate(object sender, EventArgs e)
		{
			var form = _mdiParent.ActiveMdiChild;
			var tab = form != null ? TabFromForm(form) ?? AddTab(form) : null;
			if (tab == null || tab == _activeTab)
				return;
			_activeTab = tab;
			tab.TabGroup.SelectedTab = tab;
			LayoutTabs();
			if (TabActivated != null)
				TabActivated(this, new MdiTabEventArgs(tab));
		}

		/// <summary>Gives each group its part of the client area and its strip, and shows every tab.</summary>
		internal void LayoutTabs()
		{
			if (_mdiParent == null || _client == null)
				return;
			PlaceTabArea();
			var area = _client.ClientRectangle;
			var groups = _maximized && _activeTab != null ? new List<MdiTabGroup> { _activeTab.TabGroup } : TabGroups.List.ToList();
			_tabArea.Visible = groups.Count > 0;
			bool sideBySide = _orientation == Orientation.Vertical;
			int total = sideBySide ? area.Width : area.Height, offset = 0;
			for (int i = 0; i < groups.Count; i++)
			{
				var group = groups[i];
				int extent = i == groups.Count - 1 ? total - offset : group.ClientExtent > 0 ? Math.Min(group.ClientExtent, total - offset) : (total - offset) / (groups.Count - i);
				var bounds = sideBySide ? new Rectangle(area.Left + offset, area.Top, extent, area.Height) : new Rectangle(area.Left, area.Top + offset, area.Width, extent);
				offset += extent;
				group.Control.Bounds = sideBySide ? new Rectangle(bounds.Left, 0, bounds.Width, _tabArea.Height) : new Rectangle(0, 0, area.Width, _tabArea.Height);
				group.Control.Visible = sideBySide || group == (_activeTab != null ? _activeTab.TabGroup : groups[0]);
				group.Control.Items.Clear();
				foreach (var tab in group.Tabs.List)
				{
					var t = tab;
					var button = new ToolStripButton(t.Text) { Tag = t, Checked = t == group.SelectedTab, AutoToolTip = true, ToolTipText = t.Text };
					if (t == _activeTab)
						button.Font = new Font(button.Font, FontStyle.Bold);
					button.Click += delegate { t.Activate(); };
					group.Control.Items.Add(button);
					if (t.Form != null && !t.Form.IsDisposed)
						t.Form.Bounds = bounds;
				}
			}
			foreach (var group in TabGroups.List.Except(groups))
				group.Control.Visible = false;
		}

		/// <summary>Keeps the tab strips the innermost docked bar, right above the client area.</summary>
		private void PlaceTabArea()
		{
			if (_mdiParent != null && _tabArea.Parent == _mdiParent && _mdiParent.Controls.IndexOf(_tabArea) != 0)
				_mdiParent.Controls.SetChildIndex(_tabArea, 0);
		}

		private void MdiParent_ControlAdded(object sender, ControlEventArgs e)
		{
			if (e.Control != _tabArea && _mdiParent.IsHandleCreated)
				_mdiParent.BeginInvoke(new Action(PlaceTabArea));
		}

		private void TabMenu_Opening(MdiTabGroup group, ContextMenuStrip menu, CancelEventArgs e)
		{
			var tab = TabFromPoint(Cursor.Position) ?? group.SelectedTab;
			menu.Items.Clear();
			if (tab == null)
			{
				e.Cancel = true;
				return;
			}
			menu.Items.Add(Resources.GetString("TabMenu_Close"), null, delegate { CloseTab(tab); });
			if (group.Tabs.Count > 1)
			{
				menu.Items.Add(Resources.GetString("TabMenu_NewHorizontalGroup"), null, delegate { MoveToNewGroup(tab, group, RelativePosition.After, Orientation.Horizontal); });
				menu.Items.Add(Resources.GetString("TabMenu_NewVerticalGroup"), null, delegate { MoveToNewGroup(tab, group, RelativePosition.After, Orientation.Vertical); });
			}
			int index = TabGroups.List.IndexOf(group);
			if (index + 1 < TabGroups.Count)
				menu.Items.Add(Resources.GetString("TabMenu_MoveToNextGroup"), null, delegate { MoveToGroup(tab, TabGroups[index + 1]); });
			if (index > 0)
				menu.Items.Add(Resources.GetString("TabMenu_MoveToPreviousGroup"), null, delegate { MoveToGroup(tab, TabGroups[index - 1]); });
		}
	}
}
