// Stand-in for the Infragistics v11.1 docking library (Infragistics2.Win.UltraWinDock.v11.1): control panes in
// dock areas at the edges of the host form, each area a WinForms panel with a caption (pin, close and a
// context menu), tabs for several panes, floating in a tool form, and the layout saved and loaded as XML.
// It holds only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Infragistics.Win.UltraWinDock
{
	/// <summary>Built-in texts of this library, by resource id.</summary>
	internal static class Resources
	{
		private static readonly Infragistics.Shared.ResourceCustomizer _customizer = new Infragistics.Shared.ResourceCustomizer();

		private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>
		{
			{ "PaneMenu_Close", "Close" },
			{ "PaneMenu_AutoHide", "Auto Hide" },
			{ "PaneMenu_Float", "Float" },
			{ "PaneMenu_Dock", "Dock" },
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

	public enum CaptionStyle { Default = 0, Standard = 1, VisualStudio2005 = 2, VisualStudio2008 = 3, Office2007 = 4 }

	public enum WindowStyle { Default = 0, Standard = 1, VisualStudio2005 = 2, VisualStudio2008 = 3, Office2007 = 4 }

	public enum DragWindowStyle { Default = 0, LayeredWindowWithIndicators = 1 }

	public enum DockedLocation { DockedLeft = 0, DockedRight = 1, DockedTop = 2, DockedBottom = 3, Floating = 4 }

	public enum DockedState { Docked = 0, Floating = 1 }

	public class PaneDisplayedEventArgs : EventArgs
	{
		public PaneDisplayedEventArgs(DockableControlPane pane) { Pane = pane; }
		public DockableControlPane Pane { get; private set; }
	}

	public class PaneHiddenEventArgs : EventArgs
	{
		public PaneHiddenEventArgs(DockableControlPane pane) { Pane = pane; }
		public DockableControlPane Pane { get; private set; }
	}

	public delegate void PaneDisplayedEventHandler(object sender, PaneDisplayedEventArgs e);
	public delegate void PaneHiddenEventHandler(object sender, PaneHiddenEventArgs e);

	public class PaneSettings
	{
		public PaneSettings()
		{
			CaptionAppearance = new Appearance();
			TabAppearance = new Appearance();
		}

		public DefaultableBoolean AllowFloating { get; set; }
		public DefaultableBoolean CanDisplayAsMdiChild { get; set; }
		public Appearance CaptionAppearance { get; private set; }
		public Appearance TabAppearance { get; private set; }
	}

	public class NavigatorSettings
	{
		public bool Enabled { get; set; }
	}

	/// <summary>A pane that shows one control, in a dock area.</summary>
	public class DockableControlPane
	{
		private bool _closed, _pinned = true;

		public DockableControlPane(string key, string text, Control control)
		{
			Key = key;
			Control = control;
			Settings = new PaneSettings();
			FlyoutSize = new Size(-1, -1);
			_text = text;
		}

		private string _text;

		public string Key { get; private set; }
		public Control Control { get; private set; }
		public PaneSettings Settings { get; private set; }
		public Size FlyoutSize { get; set; }
		public Size MinimumSize { get; set; }
		public Size MaximumSize { get; set; }
		public DockAreaPane DockAreaPane { get; internal set; }
		public UltraDockManager Manager { get; internal set; }

		public string Text
		{
			get { return _text; }
			set { _text = value; Layout(); }
		}

		public bool Closed
		{
			get { return _closed; }
			set { if (value) Close(); else Show(); }
		}

		internal bool ClosedState { set { _closed = value; } }

		public bool Pinned
		{
			get { return _pinned; }
			set { if (value) Pin(); else Unpin(); }
		}

		public DockedState DockedState
		{
			get { return DockAreaPane != null && DockAreaPane.DockedLocation == DockedLocation.Floating ? DockedState.Floating : DockedState.Docked; }
		}

		/// <summary>
		/// Settings.CanDisplayAsMdiChild is never read in this stub, so this stays false;
		/// Infragistics reports true while a pane is shown as an MDI child.
		/// </summary>
		public bool IsMdiChild { get { return false; } }

		public bool IsInView
		{
			get { return !_closed && DockAreaPane != null && DockAreaPane.ActivePane == this && DockAreaPane.IsShown && (_pinned || DockAreaPane.Expanded); }
		}

		public void Show()
		{
			bool wasClosed = _closed;
			_closed = false;
			if (DockAreaPane != null)
				DockAreaPane.ActivePane = this;
			Layout();
			if (wasClosed && Manager != null)
				Manager.OnPaneDisplayed(this);
		}

		public void Activate()
		{
			Show();
			if (DockAreaPane != null)
				DockAreaPane.Expand(true);
			if (Control != null)
				Control.Focus();
			if (Manager != null)
				Manager.ActivePane = this;
		}

		public void Close()
		{
			if (_closed)
				return;
			_closed = true;
			Layout();
			if (Manager != null)
			{
				if (Manager.ActivePane == this)
					Manager.ActivePane = null;
				Manager.OnPaneHidden(this);
			}
		}

		public void Pin()
		{
			_pinned = true;
			Layout();
		}

		public void Unpin()
		{
			_pinned = false;
			if (DockAreaPane != null)
				DockAreaPane.Expand(false);
			Layout();
		}

		/// <summary>Floats a docked pane's area, docks a floating one.</summary>
		public void ToggleDockState()
		{
			// Floats the area even when Settings.AllowFloating is False, as do the caption's
			// double-click and menu, since this stub never checks that setting; Infragistics does
			// not float such a pane.
			if (DockAreaPane != null)
				DockAreaPane.Float(DockedState != DockedState.Floating);
		}

		private void Layout()
		{
			if (DockAreaPane != null)
				DockAreaPane.Layout();
		}
	}

	public class PanesCollection : IEnumerable<DockableControlPane>
	{
		private readonly DockAreaPane _area;
		internal readonly List<DockableControlPane> List = new List<DockableControlPane>();

		internal PanesCollection(DockAreaPane area) { _area = area; }

		public int Count { get { return List.Count; } }

		public void Add(DockableControlPane pane)
		{
			if (pane.DockAreaPane != null)
				pane.DockAreaPane.Panes.Remove(pane);
			pane.DockAreaPane = _area;
			List.Add(pane);
			if (_area.ActivePane == null)
				_area.ActivePane = pane;
			_area.Layout();
			if (!pane.Closed && pane.Manager != null)
				pane.Manager.OnPaneDisplayed(pane);
		}

		public void Remove(DockableControlPane pane)
		{
			if (List.Remove(pane))
			{
				pane.DockAreaPane = null;
				if (_area.ActivePane == pane)
					_area.ActivePane = List.FirstOrDefault();
				_area.Layout();
			}
		}

		public IEnumerator<DockableControlPane> GetEnumerator() { return List.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>An area at an edge of the host control (or floating) that holds panes.</summary>
	public class DockAreaPane
	{
		private readonly UltraDockManager _manager;
		private readonly Panel _panel = new Panel();
		private readonly Panel _caption = new Panel();
		private readonly Label _title = new Label();
		private readonly Button _pin = new Button();
		private readonly Button _close = new Button();
		private readonly Panel _content = new Panel();
		private readonly ToolStrip _tabs = new ToolStrip();
		private readonly Panel _grip = new Panel();
		private Form _floatForm;
		private Size _size = new Size(250, 300);
		private bool _expanded;
		private int _dragStart;

		internal DockAreaPane(UltraDockManager manager, DockedLocation location)
		{
			_manager = manager;
			DockedLocation = location;
			Panes = new PanesCollection(this);
			FloatingLocation = new Point(100, 100);

			_title.Dock = DockStyle.Fill;
			_title.TextAlign = ContentAlignment.MiddleLeft;
			_title.ImageAlign = ContentAlignment.MiddleLeft;
			_title.AutoEllipsis = true;
			foreach (var button in new[] { _close, _pin })
			{
				button.Dock = DockStyle.Right;
				button.Width = 22;
				button.FlatStyle = FlatStyle.Flat;
				button.FlatAppearance.BorderSize = 0;
				button.TabStop = false;
				_caption.Controls.Add(button);
			}
			_close.Text = "x";
			_close.Click += delegate { if (ActivePane != null) ActivePane.Close(); };
			_pin.Click += delegate { if (ActivePane != null) ActivePane.Pinned = !ActivePane.Pinned; };
			_caption.Controls.Add(_title);
			_title.BringToFront();
			_caption.Dock = DockStyle.Top;
			_caption.Height = 22;
			_caption.BackColor = SystemColors.ActiveCaption;
			_title.ForeColor = SystemColors.ActiveCaptionText;
			_caption.ContextMenuStrip = new ContextMenuStrip();
			_caption.ContextMenuStrip.Opening += CaptionMenu_Opening;
			_title.ContextMenuStrip = _caption.ContextMenuStrip;
			_title.DoubleClick += delegate { Float(DockedLocation != DockedLocation.Floating); };

			_content.Dock = DockStyle.Fill;
			_tabs.Dock = DockStyle.Bottom;
			_tabs.GripStyle = ToolStripGripStyle.Hidden;
			_grip.BackColor = SystemColors.ControlDark;
			_grip.MouseDown += (s, e) => _dragStart = IsVertical ? e.X : e.Y;
			_grip.MouseMove += Grip_MouseMove;

			_panel.Controls.Add(_content);
			_panel.Controls.Add(_tabs);
			_panel.Controls.Add(_caption);
			_panel.Controls.Add(_grip);
			_panel.Visible = false;
		}

		public PanesCollection Panes { get; private set; }
		public DockedLocation DockedLocation { get; private set; }
		public Point FloatingLocation { get; set; }
		public Size MinimumSize { get; set; }
		public Size MaximumSize { get; set; }

		public Size Size
		{
			get { return _size; }
			set { _size = value; Layout(); }
		}

		internal DockableControlPane ActivePane { get; set; }

		internal bool Expanded { get { return _expanded; } }

		internal bool IsShown { get { return _panel.Visible && (_floatForm == null || _floatForm.Visible); } }

		private bool IsVertical { get { return DockedLocation == DockedLocation.DockedLeft || DockedLocation == DockedLocation.DockedRight; } }

		private bool IsPinned { get { return Panes.List.Where(p => !p.Closed).All(p => p.Pinned); } }

		internal void Expand(bool expanded)
		{
			_expanded = expanded;
			Layout();
		}

		/// <summary>Shows the area as its panes stand: hidden when all are closed, narrow when unpinned and not expanded.</summary>
		internal void Layout()
		{
			var host = _manager.HostControl;
			var open = Panes.List.Where(p => !p.Closed).ToList();
			if (ActivePane == null || ActivePane.Closed)
				ActivePane = open.FirstOrDefault();
			if (host == null)
				return;

			_panel.SuspendLayout();
			var active = ActivePane;
			foreach (var pane in Panes.List)
				if (pane.Control != null)
				{
					if (pane.Control.Parent != _content)
						_content.Controls.Add(pane.Control);
					pane.Control.Dock = DockStyle.Fill;
					pane.Control.Visible = pane == active;
				}
			_title.Text = active != null ? active.Text : string.Empty;
			_title.Image = active != null ? active.Settings.CaptionAppearance.GetImage(null) : null;
			_close.Text = "x";
			_pin.Text = IsPinned ? "-" : "|";
			_pin.Visible = DockedLocation != DockedLocation.Floating;

			_tabs.Items.Clear();
			if (open.Count > 1 || !IsPinned)
			{
				foreach (var pane in open)
				{
					var p = pane;
					var tab = new ToolStripButton(p.Text) { Checked = p == active, Image = p.Settings.TabAppearance.GetImage(null) };
					tab.Click += delegate { ActivePane = p; Expand(true); p.Activate(); };
					_tabs.Items.Add(tab);
				}
			}
			_tabs.Visible = _tabs.Items.Count > 0;

			// Once an unpinned area is expanded, it stays open until its pane is unpinned again or
			// pinned, because only Unpin calls Expand(false). An Infragistics flyout slides back
			// by itself when the mouse or focus leaves, after AutoHideDelay.
			bool collapsed = !IsPinned && !_expanded;
			_caption.Visible = _content.Visible = !collapsed;
			_tabs.Dock = collapsed ? DockStyle.Fill : DockStyle.Bottom;
			_tabs.LayoutStyle = collapsed && IsVertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;

			if (DockedLocation == DockedLocation.Floating)
			{
				_grip.Visible = false;
				EnsureFloatForm();
				_floatForm.Text = _title.Text;
				_floatForm.Visible = open.Count > 0;
				_panel.Visible = true;
			}
			else
			{
				if (_floatForm != null)
				{
					_floatForm.Controls.Remove(_panel);
					_floatForm.Dispose();
					_floatForm = null;
				}
				if (_panel.Parent != host)
				{
					host.Controls.Add(_panel);
					_manager.OrderAreas();
				}
				_panel.Dock = DockedLocation == DockedLocation.DockedRight ? DockStyle.Right : DockedLocation == DockedLocation.DockedTop ? DockStyle.Top : DockedLocation == DockedLocation.DockedBottom ? DockStyle.Bottom : DockStyle.Left;
				_grip.Dock = DockedLocation == DockedLocation.DockedRight ? DockStyle.Left : DockedLocation == DockedLocation.DockedTop ? DockStyle.Bottom : DockedLocation == DockedLocation.DockedBottom ? DockStyle.Top : DockStyle.Right;
				_grip.Width = _grip.Height = 4;
				_grip.Cursor = IsVertical ? Cursors.VSplit : Cursors.HSplit;
				_grip.Visible = !collapsed;
				var size = active != null && !IsPinned && active.FlyoutSize.Width > 0 ? active.FlyoutSize : _size;
				if (IsVertical)
					_panel.Width = collapsed ? 26 : Clamp(size.Width, MinimumSize.Width, MaximumSize.Width);
				else
					_panel.Height = collapsed ? 26 : Clamp(size.Height, MinimumSize.Height, MaximumSize.Height);
				_panel.Visible = open.Count > 0;
			}
			_panel.ResumeLayout();
		}

		internal void Float(bool floating)
		{
			if (floating && DockedLocation != DockedLocation.Floating)
			{
				_dockedLocation = DockedLocation;
				DockedLocation = DockedLocation.Floating;
				if (_panel.Parent != null)
					_panel.Parent.Controls.Remove(_panel);
			}
			else if (!floating && DockedLocation == DockedLocation.Floating)
				DockedLocation = _dockedLocation;
			foreach (var pane in Panes.List)
				pane.Pinned = true;
			Layout();
		}
		private DockedLocation _dockedLocation = DockedLocation.DockedLeft;

		internal void Remove()
		{
			if (_floatForm != null)
				_floatForm.Dispose();
			if (_panel.Parent != null)
				_panel.Parent.Controls.Remove(_panel);
			_content.Controls.Clear();
		}

		internal Control Panel { get { return _panel; } }

		private void EnsureFloatForm()
		{
			if (_floatForm != null)
				return;
			_floatForm = new Form
			{
				FormBorderStyle = FormBorderStyle.SizableToolWindow,
				ShowInTaskbar = false,
				StartPosition = FormStartPosition.Manual,
				Location = FloatingLocation,
				Size = _size,
				Owner = _manager.HostControl != null ? _manager.HostControl.FindForm() : null,
			};
			_panel.Dock = DockStyle.Fill;
			_floatForm.Controls.Add(_panel);
			_floatForm.FormClosing += (s, e) =>
			{
				if (e.CloseReason == CloseReason.UserClosing)
				{
					e.Cancel = true;
					foreach (var pane in Panes.List.ToArray())
						pane.Close();
				}
			};
			_floatForm.Move += delegate { FloatingLocation = _floatForm.Location; };
			_floatForm.Resize += delegate { _size = _floatForm.Size; };
		}

		private void CaptionMenu_Opening(object sender, CancelEventArgs e)
		{
			var menu = (ContextMenuStrip)sender;
			menu.Items.Clear();
			var pane = ActivePane;
			if (pane == null)
			{
				e.Cancel = true;
				return;
			}
			bool floating = DockedLocation == DockedLocation.Floating;
			menu.Items.Add(Resources.GetString(floating ? "PaneMenu_Dock" : "PaneMenu_Float"), null, delegate { Float(!floating); });
			if (!floating)
				menu.Items.Add(new ToolStripMenuItem(Resources.GetString("PaneMenu_AutoHide"), null, delegate { pane.Pinned = !pane.Pinned; }) { Checked = !pane.Pinned });
			menu.Items.Add(Resources.GetString("PaneMenu_Close"), null, delegate { pane.Close(); });
		}

		private void Grip_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			int delta = (IsVertical ? e.X : e.Y) - _dragStart;
			if (DockedLocation == DockedLocation.DockedRight || DockedLocation == DockedLocation.DockedBottom)
				delta = -delta;
			var size = IsVertical ? new Size(Math.Max(40, _panel.Width + delta), _size.Height) : new Size(_size.Width, Math.Max(40, _panel.Height + delta));
			if (ActivePane != null && !ActivePane.Pinned)
				ActivePane.FlyoutSize = size;
			else
				_size = size;
			Layout();
		}

		private static int Clamp(int value, int min, int max)
		{
			if (max > 0 && value > max)
				value = max;
			return Math.Max(value, Math.Max(min, 40));
		}
	}

	public class DockAreasCollection : IEnumerable<DockAreaPane>
	{
		private readonly UltraDockManager _manager;
		internal readonly List<DockAreaPane> List = new List<DockAreaPane>();

		internal DockAreasCollection(UltraDockManager manager) { _manager = manager; }

		public int Count { get { return List.Count; } }

		public DockAreaPane Add(DockedLocation location)
		{
			var area = new DockAreaPane(_manager, location);
			List.Add(area);
			return area;
		}

		public IEnumerator<DockAreaPane> GetEnumerator() { return List.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The control panes of a manager, by position, key or control.</summary>
	public class DockableControlPanesCollection : IEnumerable<DockableControlPane>
	{
		private readonly UltraDockManager _manager;
		private readonly List<DockableControlPane> _list = new List<DockableControlPane>();

		internal DockableControlPanesCollection(UltraDockManager manager) { _manager = manager; }

		public int Count { get { return _list.Count; } }
		public DockableControlPane this[int index] { get { return _list[index]; } }
		public DockableControlPane this[string key] { get { return _list.First(p => p.Key == key); } }
		public DockableControlPane this[Control control] { get { return _list.First(p => p.Control == control); } }

		public bool Contains(Control control) { return _list.Any(p => p.Control == control); }

		public DockableControlPane Add(string key, string text, Control control)
		{
			var pane = new DockableControlPane(key, text, control) { Manager = _manager };
			_list.Add(pane);
			return pane;
		}

		/// <summary>Removes all panes and their areas; the panes' controls go back to the host hidden.</summary>
		public void Clear()
		{
			foreach (var area in _manager.DockAreas.List)
				area.Remove();
			_manager.DockAreas.List.Clear();
			foreach (var pane in _list)
			{
				if (pane.Control != null && _manager.HostControl != null && !pane.Control.IsDisposed)
				{
					pane.Control.Visible = false;
					_manager.HostControl.Controls.Add(pane.Control);
				}
				pane.DockAreaPane = null;
			}
			_list.Clear();
		}

		public IEnumerator<DockableControlPane> GetEnumerator() { return _list.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>Docks control panes at the edges of its host control.</summary>
	public class UltraDockManager : Component, ISupportInitialize
	{
		private const string LayoutVersion = "Infragistics2.Win.UltraWinDock.v11.1";

		public UltraDockManager()
		{
			ControlPanes = new DockableControlPanesCollection(this);
			DockAreas = new DockAreasCollection(this);
			DefaultPaneSettings = new PaneSettings();
			NavigatorSettings = new NavigatorSettings();
		}

		public UltraDockManager(IContainer container) : this()
		{
			container.Add(this);
		}

		public DockableControlPanesCollection ControlPanes { get; private set; }
		public DockAreasCollection DockAreas { get; private set; }
		/// <summary>
		/// Nothing here reads these defaults, and a pane's own Settings are read only for caption
		/// and tab images; in Infragistics, panes inherit the manager's defaults, and AllowFloating
		/// is honoured.
		/// </summary>
		public PaneSettings DefaultPaneSettings { get; private set; }
		public NavigatorSettings NavigatorSettings { get; private set; }
		public DockableControlPane ActivePane { get; internal set; }
		public Control HostControl { get; set; }
		/// <summary>
		/// This stub only stores these settings and NavigatorSettings.Enabled and never reads them.
		/// Infragistics uses them for flyout animation and timing, for how captions, unpinned tabs,
		/// windows and drag indicators are drawn, and for the pane navigator.
		/// </summary>
		public bool AnimationEnabled { get; set; }
		public int AutoHideDelay { get; set; }
		public CaptionStyle CaptionStyle { get; set; }
		public bool CompressUnpinnedTabs { get; set; }
		public DragWindowStyle DragWindowStyle { get; set; }
		public Infragistics.Win.UltraWinTabs.TabStyle UnpinnedTabStyle { get; set; }
		public WindowStyle WindowStyle { get; set; }

		public event PaneDisplayedEventHandler PaneDisplayed;
		public event PaneHiddenEventHandler PaneHidden;

		public void BeginInit() { }

		public void EndInit()
		{
			foreach (var area in DockAreas.List)
				area.Layout();
		}

		/// <summary>Writes the areas and panes (key, text, control name, state and sizes) as XML.</summary>
		public void SaveAsXML(Stream stream)
		{
			// The layout is a small XML of this stub's own with areas and panes only. Infragistics
			// saves a fuller layout in SOAP form, so files from the two cannot be swapped.
			var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, CloseOutput = false, Encoding = new System.Text.UTF8Encoding(false) };
			using (var writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("DockLayout");
				writer.WriteAttributeString("Version", LayoutVersion);
				foreach (var area in DockAreas.List)
				{
					writer.WriteStartElement("Area");
					writer.WriteAttributeString("Location", area.DockedLocation.ToString());
					writer.WriteAttributeString("Size", Text(area.Size));
					writer.WriteAttributeString("FloatingLocation", Text(new Size(area.FloatingLocation)));
					foreach (var pane in area.Panes.List)
					{
						writer.WriteStartElement("Pane");
						writer.WriteAttributeString("Key", pane.Key);
						writer.WriteAttributeString("Text", pane.Text);
						writer.WriteAttributeString("Control", pane.Control != null ? pane.Control.Name : string.Empty);
						writer.WriteAttributeString("Closed", pane.Closed ? "true" : "false");
						writer.WriteAttributeString("Pinned", pane.Pinned ? "true" : "false");
						writer.WriteAttributeString("FlyoutSize", Text(pane.FlyoutSize));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>Builds the areas and panes from SaveAsXML's layout; a pane's control is found by name in the host control.</summary>
		public void LoadFromXML(Stream stream)
		{
			var document = new XmlDocument();
			document.Load(stream);
			ControlPanes.Clear();
			foreach (XmlElement areaElement in document.SelectNodes("//Area"))
			{
				var location = (DockedLocation)Enum.Parse(typeof(DockedLocation), areaElement.GetAttribute("Location"));
				var floating = location == DockedLocation.Floating;
				var area = DockAreas.Add(floating ? DockedLocation.DockedLeft : location);
				area.Size = ParseSize(areaElement.GetAttribute("Size"));
				area.FloatingLocation = new Point(ParseSize(areaElement.GetAttribute("FloatingLocation")));
				foreach (XmlElement paneElement in areaElement.SelectNodes("Pane"))
				{
					var found = HostControl != null ? HostControl.Controls.Find(paneElement.GetAttribute("Control"), true) : new Control[0];
					if (found.Length == 0)
						continue;
					var pane = ControlPanes.Add(paneElement.GetAttribute("Key"), paneElement.GetAttribute("Text"), found[0]);
					pane.FlyoutSize = ParseSize(paneElement.GetAttribute("FlyoutSize"));
					pane.ClosedState = paneElement.GetAttribute("Closed") == "true";
					area.Panes.Add(pane);
					if (paneElement.GetAttribute("Pinned") == "false")
						pane.Unpin();
				}
				if (floating)
					area.Float(true);
			}
		}

		internal void OnPaneDisplayed(DockableControlPane pane)
		{
			if (PaneDisplayed != null)
				PaneDisplayed(this, new PaneDisplayedEventArgs(pane));
		}

		internal void OnPaneHidden(DockableControlPane pane)
		{
			if (PaneHidden != null)
				PaneHidden(this, new PaneHiddenEventArgs(pane));
		}

		/// <summary>Puts the areas inside the host's other docked bars (toolbars, status bar): docked bars are laid out from the last to the first.</summary>
		internal void OrderAreas()
		{
			foreach (var area in DockAreas.List)
				if (area.Panel.Parent == HostControl)
					HostControl.Controls.SetChildIndex(area.Panel, 0);
		}

		private static string Text(Size size)
		{
			return size.Width.ToString(CultureInfo.InvariantCulture) + "," + size.Height.ToString(CultureInfo.InvariantCulture);
		}

		private static Size ParseSize(string text)
		{
			var parts = (text ?? string.Empty).Split(',');
			int w, h;
			return parts.Length == 2 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out w) && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out h) ? new Size(w, h) : new Size(-1, -1);
		}
	}

	/// <summary>The form a pane shows in while it is displayed as an MDI child (the stand-in never does so).</summary>
	public class MdiChildForm : Form
	{
		public DockableControlPane Pane { get; internal set; }
	}

	/// <summary>Where unpinned panes slide out from; the stand-in keeps unpinned panes in their own area.</summary>
	public class AutoHideControl : Control
	{
		public AutoHideControl()
		{
			Visible = false;
			Size = Size.Empty;
		}

		public UltraDockManager Owner { get; set; }
	}
}
