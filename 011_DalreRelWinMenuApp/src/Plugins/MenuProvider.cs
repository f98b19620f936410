/*
 * Builds the application's dynamic menus from entries supplied by the session or by the active
 * child form's document, runs clicked entries, and updates toolbar buttons from external events. A
 * refresh request is moved onto the parent form's UI thread. It then removes non-permanent tools,
 * fetches a flat MenuEntry array and passes it to a recursive builder that turns entry levels into
 * nested tool groups. The constructor stores the instance in the static PlugIn.MenuProvider, and
 * _AddNoEntriesTool reads it back from there, so construction must come before that call. Other
 * members map a visualization style onto the shared toolbars manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DRADEREX.Win32;
using DalreRel.Tools.LinkHelper;
using DalreRel.Win.MenuApp.Resources;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Keys = System.Windows.Forms.Keys;


namespace DalreRel.Win.MenuApp.Plugins
{
	internal class MenuProvider: IMenuProvider, IPlugIn, IVisualization, IExternalEventProcessor
	{
		private readonly IAMSSession _draderexSession;
		private readonly IToolbarsManager _toolbarsManager;
		/// <summary>
		/// Read once at construction. In ProcessEvent, the value 1 shows the single-step
		/// previous/next buttons and any other value shows the page buttons.
		/// </summary>
		private readonly int _gridNavigationToolbarMode;
		/// <summary>
		/// Only records the last value assigned through IVisualization. Until a value is assigned
		/// it holds the enum's zero value.
		/// </summary>
		private VisualizationStyle _visualizationStyle;

		public MenuProvider(IAMSSession draderexSession, IToolbarsManager toolbarsManager)
		{
			PlugIn.MenuProvider = this;
			_draderexSession = draderexSession;
			_toolbarsManager = toolbarsManager;
			// int.Parse throws FormatException on non-numeric text, so a malformed setting makes
			// the constructor fail. A missing setting falls back to "0".
			_gridNavigationToolbarMode = int.Parse(PlugIn.DRADEREXSessionProxy.GetConfigParam(null, "GRID_NAVIGATION_TOOLBAR_MODE", "0"));
		}

		#region IMenuProvider Members

		IToolbarsManager IMenuProvider.ToolbarsManager
		{
			get { return _toolbarsManager; }
		}

		void IMenuProvider.RefreshDRADEREXMenu(string menuName, string cargo, IToolbar tools, int insertIndex, bool seperateBefore, bool permanent)
		{
			// Targets the active child form and the shared toolbars manager.
			_RefreshDRADEREXMenu(PlugIn.MdiManager.ActiveMdiChildForm, _toolbarsManager, menuName, cargo, tools, insertIndex, seperateBefore, permanent);
		}

		void IMenuProvider.RefreshDRADEREXMenu(IMdiChildForm form, IToolbarsManager manager, string menuName, string cargo, IToolbar tools, int insertIndex, bool seperateBefore, bool permanent)
		{
			_RefreshDRADEREXMenu(form, manager, menuName, cargo, tools, insertIndex, seperateBefore, permanent);
		}

		private void _RefreshDRADEREXMenu(IMdiChildForm form, IToolbarsManager manager, string menuName, string cargo, IToolbar tools, int insertIndex, bool seperateBefore, bool permanent)
		{
			if (tools == null)
			{
				return;
			}
			//[HACK] Sometimes Infragistics calls the Initialize method outside of the UI thread...
			if (PlugIn.MdiParentForm.Form.InvokeRequired)
			{
				// Invoke blocks until the call has run again on the UI thread. The return
				// afterwards keeps the work from being done twice.
				PlugIn.MdiParentForm.Form.Invoke(new _RefreshDRADEREXMenuDelegate(_RefreshDRADEREXMenu), new object[] {form, manager, menuName, cargo, tools, insertIndex, seperateBefore, permanent});
				return;
			}

			// This reserved name skips both the removal of non-permanent tools and the entry fetch
			// below.
			if (menuName == "#LRUSERVICES")
			{
				_GenerateLRUServiceMenu(tools);
				return;
			}

			//remove all non-permanent items
			for (int i = tools.Count - 1; i >= 0; i--)
			{
				// The loop walks backwards so that removing a tool does not shift the indices of
				// tools not yet visited.
				ITool tool = tools[i];
				if (!tool.Permanent)
				{
					tools.Remove(tool);
				}
			}

			//ask the child form if it provides specific menu entries
			IAMSDocument document = null;
			//Not every form is a child browser form type.
			try
			{
				// The as-cast gives null for forms that are not browser forms. A COMException
				// while reading the document is logged and leaves document null, so the session or
				// empty path is used instead.
				var childBrowserForm = form as IMdiChildBrowserForm;
				document = childBrowserForm?.CurrentDRADEREXDocument;
			}
			catch (COMException ex)
			{
				PlugIn.DiagnosticsManager.LogError(ex);
			}

			//initialize the new menu items
			if (!string.IsNullOrEmpty(menuName))
			{
				// Starting capacity of the buffer. Both fetch calls take this count by ref, and
				// whatever value it holds afterwards is passed to the builder as the entry count.
				int maxEntryCount = 800;
				var entries = new MenuEntry[maxEntryCount];

				try
				{
					int entryCount = 0;
					if (document != null)
					{
						entryCount = document.GetMdiMenus(menuName, cargo, entries, ref maxEntryCount);
					}
					else if (permanent)
					{
						entryCount = _draderexSession.GetMenus(menuName, entries, ref maxEntryCount);
					}
					else
					{
						// A non-permanent menu with no document gets zero entries, so the builder
						// creates no tools and only its trailing-separator step can run.
						maxEntryCount = 0;
					}

					// If the source reports more entries than the buffer holds, the buffer is
					// rebuilt at the exact size and the entries are fetched again. For example,
					// 1000 reported against a capacity of 800 gives a new 1000-slot array.
					if (entryCount > maxEntryCount)
					{
						maxEntryCount = entryCount;
						entries = new MenuEntry[maxEntryCount];
						if (document != null)
						{
							document.GetMdiMenus(menuName, cargo, entries, ref maxEntryCount);
						}
						else if (permanent)
						{
							_draderexSession.GetMenus(menuName, entries, ref maxEntryCount);
						}
					}

					manager.BeginUpdate();
					_AppendDRADEREXMenuEntries(manager, maxEntryCount, 0, ref entries, tools, insertIndex, seperateBefore, permanent);
					manager.EndUpdate();
				}
				catch (Exception ex)
				{
					PlugIn.DiagnosticsManager.LogError(ex);
					MessageBox.Show("Error retrieving dynamic DRADEREX menu items.\n\n" + ex);
				}
			}
		}

		bool IMenuProvider.InvokeMenuEntryCommand(MenuEntry entry, IMdiChildForm child)
		{
			// Without Shift held the target opens with NewWindow. With Shift held it uses
			// NoNewWindow.
			return _InvokeMenuEntryCommand(entry, child, (Control.ModifierKeys & Keys.Shift) == 0 ? BrowserNavigateFlag.NewWindow : BrowserNavigateFlag.NoNewWindow);
		}

		bool IMenuProvider.InvokeMenuEntryCommand(MenuEntry entry, IMdiChildForm child, BrowserNavigateFlag flags)
		{
			return _InvokeMenuEntryCommand(entry, child, flags);
		}

		/// <summary>
		/// Returns false when the entry has been handled here. It returns true only for classes not
		/// handled here, so the next plugin can try the entry.
		/// </summary>
		private bool _InvokeMenuEntryCommand(MenuEntry entry, IMdiChildForm child, BrowserNavigateFlag flags)
		{
			//invoke callback message
			if (entry.nClass == MenuClass.MenuClassMsg)
			{
				// Message entries navigate to pCargo, or to cItem when pCargo is null.
				PlugIn.MdiParentForm.BrowserNavigate(entry.pCargo ?? entry.cItem, flags);
				return false;
			}

			//check if it is a special menu item and if we've got a form which can handle this action
			if (entry.nClass != MenuClass.MenuClassUrl || (entry.nCargo & 0x0001) != 0x0001 || (entry.nCargo & 0xffff0000) != 0)
			{
				// The document handles every non-URL class. A URL entry skips this path only when
				// nCargo has bit 0 set and its upper 16 bits clear. For example, 0x0001 skips it,
				// while 0x0002 and 0x00010001 are sent to the document.
				var childBrowserForm = child as IMdiChildBrowserForm;
				if (childBrowserForm != null)
				{
					IAMSDocument document = childBrowserForm.CurrentDRADEREXDocument;
					if (document != null)
					{
						document.InvokeCommand(entry.nClass, entry.cItem, entry.nCargo, entry.pCargo, false);
						return false;
					}
				}
			}

			//the child form can't handle the action, so do it the default way
			if (entry.nClass == MenuClass.MenuClassUrl)
			{
				var isWindowLess = false;
				// The item is parsed with the prefix so its query parameters can be read. It
				// counts as windowless when any parameter key matches "windowless"
				// case-insensitively with the value "1" or "true".
				var linkUrl = DraderexUrl.Create("draderex:" + entry.cItem);
				if (linkUrl.Parameters != null)
				{
					isWindowLess = linkUrl.Parameters.Where(p => p.Key.Equals("windowless", StringComparison.CurrentCultureIgnoreCase)).Any(p => p.Value == "1" || p.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase));
				}
				if (!isWindowLess)
				{
					string url;
					// Adds tab=overview as the first query parameter or appends it to an existing
					// query, e.g. "a?b=1" becomes "draderex:a?b=1&tab=overview".
					if (entry.cItem.Contains('?'))
					{
						url = "draderex:" + entry.cItem + "&tab=overview";
					}
					else
					{
						url = "draderex:" + entry.cItem + "?tab=overview";
					}
					PlugIn.MdiParentForm.BrowserNavigate(url, flags);
				}
				else
				{
					IntPtr mdiHandle;
					// Windowless links go to the session with the parent form's handle as owner.
					// The handle returned through out is not used.
					_draderexSession.OpenLink(entry.cItem, PlugIn.MdiParentForm.Form.Handle, out mdiHandle);
				}
				return false;
			}
			if (entry.nClass == MenuClass.MenuClassScript)
			{
				IntPtr mdiHandle;
				_draderexSession.OpenLink(entry.cItem, PlugIn.MdiParentForm.Form.Handle, out mdiHandle);
				return false;
			}
			if (entry.nClass == MenuClass.MenuClassLegacy)
			{
				IntPtr mdiHandle;
				// Legacy entries are opened as links with the "class:" prefix.
				_draderexSession.OpenLink("class:" + entry.cItem, PlugIn.MdiParentForm.Form.Handle, out mdiHandle);
				return false;
			}

			//allow the next plugin to handle the menu entry
			return true;
		}

		void IMenuProvider.AddNoEntriesTool(IToolGroup toolGroup)
		{
			_AddNoEntriesTool(toolGroup);
		}

		private void _AddNoEntriesTool(IToolGroup toolGroup)
		{
			// Reads the provider back from the static that the constructor set. The group counts
			// as part of the main form when the main manager's tools contain it.
			var isMainForm = PlugIn.MenuProvider.ToolbarsManager.Tools.Contains(toolGroup);
			var form = PlugIn.MdiManager.ActiveMdiChildForm as IMenuContainer;
			if (!_MenuIsEmpty(toolGroup, form, isMainForm))
			{
				return;
			}

			// A fresh GUID in "B" format (wrapped in braces) gives a key that cannot clash with
			// existing tools.
			var key = Guid.NewGuid().ToString("B");

			//create dummy item
			var tool = toolGroup.Tools.CreateTool(key, Strings.No_entries);
			// Disabled so it cannot be clicked, and non-permanent so the next refresh removes it.
			tool.Enabled = false;
			tool.Permanent = false;

			//mark the dummy item as first
			toolGroup.Tools[key].IsFirstInGroup = true;
		}

		/// <summary>
		/// Returns true for a null or empty group, and for a group in which no tool is a visible
		/// non-placeholder item or a visible non-empty subgroup.
		/// </summary>
		private bool _MenuIsEmpty(IToolGroup toolGroup, IMenuContainer childForm, bool isMainForm)
		{
			if (toolGroup == null || toolGroup.Tools.Count == 0)
			{
				return true;
			}

			//check if there is at least one item inside the node
			foreach (var tool in toolGroup.Tools)
			{
				if (tool is IToolMdiMergePlaceholder && (!isMainForm || childForm == null))
				{
					continue;
				}
				if (tool is IToolGroup)
				{
					if (!tool.Visible || _MenuIsEmpty(tool as IToolGroup, childForm, isMainForm))
					{
						continue;
					}
				}
				else
				{
					if (!tool.Visible || tool is IToolMdiMergePlaceholder)
					{
						continue;
					}
				}
				return false;
			}

			//if we're in the main tools, check if the child has this node with child items
			if (isMainForm && childForm != null)
			{
				// When checking the main menu, the child form's group under the same key is also
				// checked, with isMainForm false so this step does not repeat for it.
				var childToolbarsManager = childForm.ToolbarsManager;
				var toolKey = toolGroup.Key;
				if (childToolbarsManager.Tools.ContainsKey(toolKey) && !_MenuIsEmpty(childToolbarsManager.Tools[toolKey] as IToolGroup, childForm, false))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Consumes entries starting at offset and returns the index of the first entry it did not
		/// consume. An entry becomes a tool if the next entry is deeper, if it is a versions
		/// container, or if its hID is non-zero. Any other entry only requests a separator before
		/// the next tool.
		/// </summary>
		private int _AppendDRADEREXMenuEntries(IToolbarsManager manager, int entryCount, int offset, ref MenuEntry[] entries, IToolbar tools, int insertIndex, bool seperateBefore, bool permanent)
		{
			int level = 0;
			int i;
			for (i = offset; i < entryCount; ++i)
			{
				// With levels 0,1,1,0, entry 0 becomes a group because entry 1 is deeper.
				var isToolGroup = (i + 1 < entryCount && entries[i + 1].nLevel > entries[i].nLevel);
				var isVersionContainer = (entries[i].nClass == MenuClass.MenuVersions);

				//stop import if the item level is outside the bounds
				if (entries[i].nLevel < level)
				{
					// level starts at 0 and then follows the last created tool, so a shallower
					// entry ends this nested call. With levels 0,1,1,0, the nested call builds
					// entries 1 and 2, stops at entry 3 and returns 3.
					break;
				}

				//create new tool
				if (isToolGroup || isVersionContainer || entries[i].hID != IntPtr.Zero)
				{
					var key = Guid.NewGuid().ToString("B");
					ITool tool;
					if (isToolGroup || isVersionContainer)
					{
						//create a node with children...
						tool = tools.CreateToolGroup(key, string.Empty);

					}
					else if (entries[i].lChecked)
					{
						//create checkbox item
						tool = tools.CreateToolState(key, string.Empty, true);
						((IToolState)tool).StateDisplayStyle = ToolStateDisplayStyle.CheckBox;

					}
					else
					{
						//create a normal item
						tool = tools.CreateTool(key, string.Empty);
					}

					//set basic properties
					tool.Permanent = permanent;
					tool.Tag = entries[i];
					var caption = entries[i].cCaption;
					// Text after a tab is dropped, so "Open\tCtrl+O" becomes "Open".
					var tabIndex = caption.IndexOf('\t');
					if (tabIndex >= 0)
					{
						caption = caption.Substring(0, tabIndex);
					}
					tool.Caption = caption;
					if (!entries[i].lEnabled)
					{
						// Disabled entries are hidden as well, which also makes them count as
						// absent in the parent-group check below.
						tool.Enabled = false;
						tool.Visible = false;
					}

					//remember the current level for sibling detection
					level = entries[i].nLevel;

					//add seperator before item
					if (seperateBefore)
					{
						// A pending separator is applied to the first tool created after it, and
						// then cleared.
						tools[key].IsFirstInGroup = true;
						seperateBefore = false;
					}

					//create child nodes
					if (isToolGroup)
					{
						// Children start as a new group (seperateBefore true, insertIndex -1). The
						// -1 cancels the loop's ++, so the loop resumes exactly at the index the
						// child call returned.
						i = -1 + _AppendDRADEREXMenuEntries(manager, entryCount, i + 1, ref entries, ((IToolGroup)tool).Tools, -1, true, permanent);

						//if all children are disabled, disable the folder item too
						if (tool.Enabled)
						{
							// Only groups that were built from deeper entries are checked here. A
							// folder with no enabled, visible child is disabled and hidden.
							bool enabled = ((IToolGroup)tool).Tools.Any(t => t.Enabled && t.Visible);
							tool.Enabled = enabled;
							tool.Visible = enabled;
						}
					}
				}
				else
				{
					seperateBefore = true;
				}
			}

			//add the seperator remaining and can'n be shown before a child item
			if (seperateBefore && insertIndex >= 0 && insertIndex < tools.Count)
			{
				// A separator still pending after the last entry is placed on the tool at
				// insertIndex, provided that index is within range.
				tools[insertIndex].IsFirstInGroup = true;
			}

			//return last index
			return i;
		}

		/// <summary>
		/// Each existing child tool is removed through the shared manager's tool collection. Then
		/// up to the configured maximum of recent services are added as non-permanent link targets.
		/// </summary>
		private void _GenerateLRUServiceMenu(IToolbar childTools)
		{
			_toolbarsManager.BeginUpdate();
			for (int i = childTools.Count - 1; i >= 0; i--)
			{
				ITool tool = childTools[i];
				_toolbarsManager.Tools.Remove(tool);
			}

			// Takes the smaller of the list length and the maximum. For example, 12 services with
			// a maximum of 8 give 8 tools.
			var count = PlugIn.DRADEREXSessionProxy.LastRecentUsedServices.Length < PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesMaxCount ? PlugIn.DRADEREXSessionProxy.LastRecentUsedServices.Length : PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesMaxCount;
			for (int i = 0; i < count; i++)
			{
				var service = PlugIn.DRADEREXSessionProxy.LastRecentUsedServices[i];
				// Keys are built from the position, so FileRecentlyUsed_0 is the most recent entry
				// shown.
				var tool = childTools.CreateTool(@"FileRecentlyUsed_" + i, service.Caption);
				tool.Permanent = false;
				tool.Tag = new NavigationTarget(NavigationTargetType.Link, service.Url);
			}
			_toolbarsManager.EndUpdate();
		}

		#endregion

		#region IVisualization Members

		VisualizationStyle IVisualization.VisualizationStyle
		{
			get
			{
				return _visualizationStyle;
			}
			set
			{
				// Every named case except the last one uses System animation. Any unlisted value
				// falls to the default branch, and the value is stored after the switch in every
				// case.
				switch (value)
				{
					case VisualizationStyle.Inside:
						_toolbarsManager.Style = ToolbarStyle.OutlookInside;
						_toolbarsManager.MenuAnimationStyle = MenuAnimationStyle.System;
						break;
					case VisualizationStyle.Outlook2003:
						_toolbarsManager.Style = ToolbarStyle.Outlook2003;
						_toolbarsManager.MenuAnimationStyle = MenuAnimationStyle.System;
						break;
					case VisualizationStyle.Outlook2000:
						_toolbarsManager.Style = ToolbarStyle.Outlook2000;
						_toolbarsManager.MenuAnimationStyle = MenuAnimationStyle.System;
						break;
					case VisualizationStyle.VisualStudio2005:
						_toolbarsManager.Style = ToolbarStyle.VisualStudio2005;
						_toolbarsManager.MenuAnimationStyle = MenuAnimationStyle.System;
						break;
					case VisualizationStyle.Office2003:
						_toolbarsManager.Style = ToolbarStyle.Office2003;
						_toolbarsManager.MenuAnimationStyle = MenuAnimationStyle.System;
						break;
					case VisualizationStyle.IE6:
						_toolbarsManager.Style = ToolbarStyle.Outlook2003;
						_toolbarsManager.MenuAnimationStyle = MenuAnimationStyle.IE6;
						break;
					default:
						_toolbarsManager.Style = ToolbarStyle.VisualStudio2005;
						_toolbarsManager.MenuAnimationStyle = MenuAnimationStyle.IE6;
						break;
				}
				_visualizationStyle = value;
			}
		}

		#endregion

		#region IExternalEventProcessor Members

		/// <summary>
		/// Events other than "contexteditable" return true so that other processors can handle
		/// them. That event returns false even when handling it fails.
		/// </summary>
		bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
		{
			if (!eventData.Event.Equals("contexteditable", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			try
			{
				// The first two characters of the handle are dropped and the rest is parsed as
				// hex, so "0x1A2B" gives 6699. A form that is not an IMenuContainer is ignored.
				var childForm = PlugIn.MdiManager.GetMdiChildFromDraderexHandle(int.Parse(((string)eventData["handle"]).Substring(2), NumberStyles.HexNumber)) as IMenuContainer;
				if (childForm != null)
				{
					// These flags are required. bool.Parse throws on any text other than true or
					// false, and because all parsing happens before the updates, the logged
					// failure leaves every tool unchanged.
					var insertable = bool.Parse((string)eventData["insertable"]);
					var copyable = bool.Parse((string)eventData["copyable"]);
					var updatable = bool.Parse((string)eventData["updatable"]);
					var deletable = bool.Parse((string)eventData["deletable"]);
					// The four navigation flags are optional and default to false when their key
					// is absent.
					var firstNavigateable = eventData.Keys.Contains("cannavigatefirst") && bool.Parse((string)eventData["cannavigatefirst"]);
					var previousNavigateable = eventData.Keys.Contains("cannavigateprevious") && bool.Parse((string)eventData["cannavigateprevious"]);
					var nextNavigateable = eventData.Keys.Contains("cannavigatenext") && bool.Parse((string)eventData["cannavigatenext"]);
					var lastNavigateable = eventData.Keys.Contains("cannavigatelast") && bool.Parse((string)eventData["cannavigatelast"]);
					var printable = bool.Parse((string)eventData["printable"]);
					var filterable = bool.Parse((string)eventData["filterable"]);

					//Edit
					childForm.ToolbarsManager.Tools["StandardNewDocument"].Enabled = insertable;
					childForm.ToolbarsManager.Tools["StandardCopyDocument"].Enabled = copyable;
					childForm.ToolbarsManager.Tools["StandardModifyDocument"].Enabled = updatable;
					childForm.ToolbarsManager.Tools["StandardDeleteDocument"].Enabled = deletable;

					//Navigate
					childForm.ToolbarsManager.Tools["ViewNavigateFirst"].Enabled = firstNavigateable;
					// Previous and previous-page share one flag, and next and next-page share
					// another. The mode below decides which button of each pair is visible.
					childForm.ToolbarsManager.Tools["ViewNavigatePreviousPage"].Enabled = previousNavigateable;
					childForm.ToolbarsManager.Tools["ViewNavigatePrevious"].Enabled = previousNavigateable;
					childForm.ToolbarsManager.Tools["ViewNavigateNext"].Enabled = nextNavigateable;
					childForm.ToolbarsManager.Tools["ViewNavigateNextPage"].Enabled = nextNavigateable;
					childForm.ToolbarsManager.Tools["ViewNavigateLast"].Enabled = lastNavigateable;
					if (_gridNavigationToolbarMode == 1)
					{
						childForm.ToolbarsManager.Tools["ViewNavigatePreviousPage"].Visible = false;
						childForm.ToolbarsManager.Tools["ViewNavigatePrevious"].Visible = true;
						childForm.ToolbarsManager.Tools["ViewNavigateNext"].Visible = true;
						childForm.ToolbarsManager.Tools["ViewNavigateNextPage"].Visible = false;
					}
					else
					{
						childForm.ToolbarsManager.Tools["ViewNavigatePreviousPage"].Visible = true;
						childForm.ToolbarsManager.Tools["ViewNavigatePrevious"].Visible = false;
						childForm.ToolbarsManager.Tools["ViewNavigateNext"].Visible = false;
						childForm.ToolbarsManager.Tools["ViewNavigateNextPage"].Visible = true;
					}

					//Tasks
					childForm.ToolbarsManager.Tools["StandardPrint"].Enabled = printable;
					childForm.ToolbarsManager.Tools["StandardFindDocument"].Enabled = filterable;
				}
			}
			catch (Exception ex)
			{
				PlugIn.DiagnosticsManager.LogError(ex);
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Checks tools for null, then passes the key, caption and merge order straight through.
		/// The merge order defaults to 0.
		/// </summary>
		public ITool CreateTool(IToolbar tools, string key, string caption, int mergeOrder = 0)
		{
			if (tools == null)
			{
				throw new ArgumentNullException(nameof(tools));
			}
			return tools.CreateTool(key, caption, mergeOrder);
		}

		public IToolGroup CreateToolGroup(IToolbar tools, string key, string caption, int mergeOrder = 0)
		{
			if (tools == null)
			{
				throw new ArgumentNullException(nameof(tools));
			}
			return tools.CreateToolGroup(key, caption, mergeOrder);
		}
		/// <summary>
		/// Matches the signature of _RefreshDRADEREXMenu so that Control.Invoke can call it back on
		/// the UI thread.
		/// </summary>
		private delegate void _RefreshDRADEREXMenuDelegate(IMdiChildForm form, IToolbarsManager manager, string menuName, string cargo, IToolbar tools, int insertIndex, bool seperateBefore, bool permanent);
	}
}
