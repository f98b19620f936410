/*
 * Keeps the application's MDI child forms as tabs of an Infragistics UltraTabbedMdiManager,
 * arranged in nested tab groups that are tagged with names such as "detail", and tracks floating
 * child forms in a separate list. Activation runs through the _ActiveMdiChildForm setter: it
 * brings the form or its dependent tab groups forward, updates tab highlighting, calls each
 * IBrowserDocumentProcessor plug-in in turn and refreshes the maximize tool. The class is itself
 * one of those processors and posts external document events. Tab events keep group tags, the
 * home-page fallback and document focus messages in step, and _isRestoring mutes most of them
 * during a workspace restore. Store and Restore round-trip the layout as XML with per-tab
 * persisted info, while the ISettingsSupported members load, save and edit the options that steer
 * all of this. _FocusMdiChild uses the MDI client subclasser that Register creates, so Register
 * has to run before a docked child is focused while a tool window is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DalreRel.Win.MenuApp.Resources;
using DalreRel.Win.MenuApp.Interfaces;
using DRADEREX.Win32;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using System.Runtime.Versioning;
using System.Drawing.Design;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinDock;

namespace DalreRel.Win.MenuApp.MdiManager
{
	/// <summary>
	/// Most members are explicit interface implementations, so callers reach them through
	/// IMdiManager and the other interfaces; the constructor also publishes the instance as
	/// PlugIn.MdiManager, which UpdateMaximizeActiveTabGroupState and CheckAutoDetailWidth read
	/// back.
	/// </summary>
	public class MdiManager : IMdiManager, IPlugIn, IMdiManagerInternal, IBrowserDocumentProcessor, IVisualization, IPlugInShutdown, IPlugInManagerRegister, ISettingsSupported, IParamSupported
	{
		#region [Constants]

		/// <summary>
		/// Store writes this as the Version attribute of the workspace element, and Restore only
		/// loads a workspace whose attribute text equals it; a missing attribute is read as "0", so
		/// such a workspace is skipped.
		/// </summary>
		private const int CONFIG_VERSION = 1;

		#endregion [Constants]

		#region [Fields]

		private Form _mdiParent;

		private VisualizationStyle _visualizationStyle;

		private IContainer _components;
		private UltraTabbedMdiManager _mdiManager;
		/// <summary>
		/// Backing field of _ActiveMdiChildForm; read it through that property, whose getter resets
		/// a disposed form to null before returning it.
		/// </summary>
		private IMdiChildForm _activeMdiChildForm;
		/// <summary>
		/// Child forms shown outside the MDI client; together with the MDI children of the parent
		/// form they make up _AllChildForms.
		/// </summary>
		private List<IMdiChildForm> _floatingChildForms;

		/// <summary>
		/// True only while _FocusMdiChild moves the Win32 focus to the MDI client; other code reads
		/// it through IMdiManager.DockableControlPaneWorkaroundActive.
		/// </summary>
		private bool _dockableControlPaneWorkaroundActive;

		/// <summary>
		/// Created and hooked in Register, unhooked in Shutdown; its Handle is the focus target in
		/// _FocusMdiChild.
		/// </summary>
		private MdiClientSubClasser _mdiClientSubclasser;
		private bool _onLastTabClosedNavigateToHome = false;
		/// <summary>
		/// Holds the user's own value of the navigate-home option while Load forces the live field
		/// to true, so Save can write back the user's value instead of the forced one.
		/// </summary>
		private bool _onLastTabClosedNavigateToHomeKeepSetting = false;
		/// <summary>
		/// Set for the whole of Restore; tab activation, move, closing and closed handlers and the
		/// tab group navigation methods check it and skip their work while the layout is rebuilt.
		/// </summary>
		private bool _isRestoring;
		private bool _highlightActiveTab;
		/// <summary>
		/// Foreground colour of the highlighted active tab; Save stores it as an ARGB integer and
		/// Load parses it back.
		/// </summary>
		private Color _highlightActiveTabColor;
		private bool _hideToolWindowsOnStartPage = true;
		private MdiManagerSettingsControl _mdiManagerSettingsControl;

		/// <summary>
		/// Flag, wether to enable named tab group navigation.
		/// </summary>
		private bool _namedTabGroupNavigationEnabled;

		/// <summary>
		/// Flag, wether child forms of inactive tabs shall be hidden. Default activates this on DRADEREX version 7.0.
		/// </summary>
		private bool _hideFormsOfInactiveTabs;

		/// <summary>
		/// Mode, how to open forms of dependent child forms.
		/// </summary>
		private DependentWindowOpenMode _dependentWindowOpenMode;

		/// <summary>
		/// Flag, wether the software is running via Legacy UI.
		/// </summary>
		private bool? _legacyUIEnabled = null;

        /// <summary>
        /// Flag, if the Facelift UI is enabled.
        /// </summary>
        private bool? _faceliftUIEnabled = null;

        /// <summary>
        /// Flag, wether to show the service hierarchy on title.
        /// </summary>
        private bool _showServiceHierarchyOnTitle = false;
		#endregion [Fields]

		#region [DocumentProcessed Event]

		/// <summary>
		/// The event ids are lower-cased by _SendExternalEvent before they are sent, so receivers
		/// see them in lower case.
		/// </summary>
		private const string DocumentActivatedEventId = "MdiManager.DocumentActivated";

		private const string DocumentProcessedEventId = "MdiManager.DocumentProcessed";

		private const string DocumentClosedEventId = "MdiManager.DocumentClosed";

		#endregion [DocumentProcessed Event]

		#region [Constructors]

		/// <summary>
		/// Wires the Infragistics manager to the host's MDI parent and subscribes to its tab events
		/// inside a BeginInit/EndInit pair, so the settings are applied as one batch.
		/// </summary>
		public MdiManager()
		{
			// Published first because handlers reached from here, such as
			// UpdateMaximizeActiveTabGroupState, read the manager back through PlugIn.MdiManager.
			PlugIn.MdiManager = this;

			this._floatingChildForms = new List<IMdiChildForm>();

			this._components = new System.ComponentModel.Container();
			this._mdiManager = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager(this._components);
			((ISupportInitialize)this._mdiManager).BeginInit();
			// The Infragistics manager already gets the parent here; the later _MdiParent
			// assignment then finds the same value, skips reassigning it and only hooks the
			// parent's Activated event.
			this._mdiManager.MdiParent = PlugIn.MdiParentForm.Form;

			// Appearance has to be in place before EndInit; Restore calls this again after loading
			// a layout.
			this._ApplyTabGroupSettings();
			this._mdiManager.TabActivated += _mdiManager_TabActivated;
			this._mdiManager.TabMoved += _mdiManager_TabMoved;
			this._mdiManager.InitializeTabGroup += MdiManager_InitializeTabGroup;

			// TabClosing can cancel a close to keep the home page or the last detail tab;
			// TabClosed then raises MdiChildClosed.
			this._mdiManager.TabClosing += MdiManager_TabClosing;
			this._mdiManager.TabClosed += MdiManager_TabClosed;

			// StoreTab and RestoreTab carry each form's persisted info through SaveAsXml and
			// LoadFromXml.
			this._mdiManager.StoreTab += _mdiManager_StoreTab;
			this._mdiManager.RestoreTab += _mdiManager_RestoreTab;

			// Besides setting the field, this hooks the parent's Activated event, which restores
			// focus to the active child.
			this._MdiParent = PlugIn.MdiParentForm.Form;

			this._mdiManager.AllowMaximize = true;

			((ISupportInitialize)this._mdiManager).EndInit();

			((IMdiManager)this).MdiChildClosed += MdiManager_TabClosed;
			((IMdiManager)this).MdiChildTabMouseDoubleClick += MdiManager_MdiChildTabMouseDoubleClick;
		}

		/// <summary>
		/// Builds new Appearance objects on each call instead of changing shared ones, so calling
		/// it again after a restore replaces whatever the loaded layout carried.
		/// </summary>
		private void _ApplyTabGroupSettings()
		{
			var tabAreaAppearance = new Infragistics.Win.Appearance();
			var activeTabAppearance = new Infragistics.Win.Appearance();
			var tabAppearance = new Infragistics.Win.Appearance();

			// The Named tab group navigation is enabled always now.
			this._mdiManager.AllowNestedTabGroups = Infragistics.Win.DefaultableBoolean.True;
			this._mdiManager.TabGroupSettings.ScrollButtons = Infragistics.Win.UltraWinTabbedMdi.DefaultableTabScrollButtons.Automatic;

			tabAreaAppearance.BackColor = SystemColors.ControlLight;
			this._mdiManager.TabGroupSettings.TabAreaAppearance = tabAreaAppearance;

			activeTabAppearance.BackColor = SystemColors.Control;
			this._mdiManager.TabSettings.ActiveTabAppearance = activeTabAppearance;
			this._mdiManager.TabSettings.HotTrack = Infragistics.Win.DefaultableBoolean.True;
			tabAppearance.BackColor = SystemColors.ControlLight;
			tabAppearance.BorderColor = SystemColors.ControlDark;
			tabAppearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this._mdiManager.TabSettings.TabAppearance = tabAppearance;

			// Tabs shrink to 50 pixels before scroll buttons appear and never widen beyond 300;
			// longer titles are cut with an ellipsis.
			this._mdiManager.TabGroupSettings.MinTabWidth = 50;
			this._mdiManager.TabGroupSettings.MaxTabWidth = 300;
			this._mdiManager.TabGroupSettings.ShowPartialTabs = Infragistics.Win.DefaultableBoolean.True;
			this._mdiManager.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			this._mdiManager.BorderStyle = MdiClientBorderStyle.None;
			this._mdiManager.Appearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Raised whenever Infragistics creates a tab group, also while a layout is loading.
		/// </summary>
		private void MdiManager_InitializeTabGroup(object sender, MdiTabGroupEventArgs e)
		{
			var group = e.TabGroup;
			// Posted instead of called at once, so the reflection lookup of the group's control
			// runs after the current message, when that control is expected to exist.
			_MdiParent.BeginInvoke(new _RegisterTabGroupDoubleClickEventHandlerDelegate(_RegisterTabGroupDoubleClickEventHandler), group);
			// Maximizing is offered only while more than one top-level group exists; with one
			// group there is nothing to maximize it against.
			_mdiManager.AllowMaximize = (this as IMdiManager).HasMultipleTabGroups;
		}

		/// <summary>
		/// Walks the group and all nested groups. Running it twice on the same control leaves the
		/// click handlers attached once.
		/// </summary>
		private void _RegisterTabGroupDoubleClickEventHandler(MdiTabGroup group)
		{
			// Workaround to have the TabGroupControl by using reflection. The TabGroupControl will be destroyed,
			// if a window moves to a new group. So, the event handler need to be updated for the new TabGroupContorl.
			var tabGroupControl = typeof(Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager).InvokeMember("GetTabGroupControl", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, this._mdiManager, new object[] { group }) as Infragistics.Win.UltraWinTabbedMdi.MdiTabGroupControl;

			// The control lookup can return null, for example for a group that has no control of
			// its own; in that case only the nested groups are handled.
			if (tabGroupControl != null)
			{
				// Removing before adding keeps a single subscription per control when this runs
				// again for the same group.
				tabGroupControl.MouseDoubleClick -= this.MdiManagerTabGroup_DoubleClick;
				tabGroupControl.MouseClick -= this.MdiManagerTabGroup_Click;
				tabGroupControl.MouseDoubleClick += this.MdiManagerTabGroup_DoubleClick;
				tabGroupControl.MouseClick += this.MdiManagerTabGroup_Click;
			}

			// Recurses so that nested groups created by splitting get their handlers too.
			if (group.TabGroups != null)
			{
				foreach (var subGroup in group.TabGroups)
				{
					_RegisterTabGroupDoubleClickEventHandler(subGroup);
				}
			}
		}

		/// <summary>
		/// A single click on a tab makes its form the active child, even if Infragistics does not
		/// raise TabActivated for it.
		/// </summary>
		private void MdiManagerTabGroup_Click(object sender, MouseEventArgs e)
		{
			// TabFromPoint takes screen coordinates, so the global mouse position is used instead
			// of e.Location.
			var tab = this._mdiManager.TabFromPoint(Control.MousePosition);

			if (tab == null) { return; }

			IMdiChildForm _MdiChildForm = tab.Form as IMdiChildForm;
			if (_MdiChildForm != null)
			{
				this._ActiveMdiChildForm = _MdiChildForm;
			}
		}

		/// <summary>
		/// A left double click on a tab raises MdiChildTabMouseDoubleClick for IMdiChildForm tabs
		/// and toggles docking for tool window tabs; nothing happens if no handler is subscribed.
		/// </summary>
		private void MdiManagerTabGroup_DoubleClick(object sender, MouseEventArgs e)
		{
			if (this._mdiChildTabMouseDoubleClick != null)
			{
				if (e.Button != MouseButtons.Left)
				{
					return;
				}

				var tab = this._mdiManager.TabFromPoint(Control.MousePosition);

				if (tab == null) { return; }

				IMdiChildForm mdiChildForm = tab.Form as IMdiChildForm;

				if (mdiChildForm != null)
				{
					this._mdiChildTabMouseDoubleClick(this, mdiChildForm);
				}
				else
				{
					// Tab forms that are not IMdiChildForm can still be MdiChildForm tool windows;
					// only those with a Pane react.
					MdiChildForm toolWindowForm = tab.Form as MdiChildForm;
					if (toolWindowForm != null && toolWindowForm.Pane != null)
					{
						toolWindowForm.Pane.ToggleDockState();
					}
				}
			}
		}

		/// <summary>
		/// Handler the constructor subscribes to its own double-click event: it turns a docked tab
		/// into a floating window.
		/// </summary>
		private void MdiManager_MdiChildTabMouseDoubleClick(object sender, IMdiChildForm child)
		{
			if (child != null)
			{
				// Use Begin Invoke, the new UI must be cmpleted
				_MdiParent.BeginInvoke(new BeginInvokeDelegate(() =>
				{
					// Check, if we can detach this child.
					if (!child.Floating && child.CanChangeFloating)
					{
						// Runs the normal closing rules against a synthetic event, so detaching a
						// tab obeys the same vetoes as closing it: the only home page, or the home
						// page as last tab of the last detail group, stays docked.
						var cancelEventArgs = new Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventArgs(this._mdiManager.TabFromForm(child.Form));
						// This call can also navigate the browser to the home page when the tab is
						// the last detail tab and shows another page.
						this.MdiManager_TabClosing(this, cancelEventArgs);

						// CanChangeFloating is read again because the closing rules above may have
						// changed the form's state.
						if (!cancelEventArgs.Cancel && child.CanChangeFloating)
						{
							child.Floating = true;
						}
					}
				}));
			}
		}

		/// <summary>
		/// Rules apply only when the navigate-home option is on, no restore is running and the
		/// session is not exiting. Example with named navigation: one "detail" group holding one
		/// tab that shows another page, so closing navigates home and the tab still closes; if that
		/// tab already shows home, the close is cancelled. Outside that case, closing the home page
		/// is cancelled only when it is the single child form left, docked or floating.
		/// </summary>
		private void MdiManager_TabClosing(object sender, Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventArgs e)
		{
			// Supress selection change on closing because this results in navigation errors.
			if (_onLastTabClosedNavigateToHome
				&& !_isRestoring
				&& !PlugIn.DRADEREXSessionProxy.IsExiting)
			{
				// A null tab leaves the close unchanged.
				if (e.Tab == null) { return; }

				MdiTabGroup tabGroup = e.Tab.TabGroup;

				IMdiChildForm _MdiChildForm = e.Tab.Form as IMdiChildForm;
				// Group tags compare case-insensitively, so "Detail" and "detail" count as the
				// same group.
				if (this._NamedTabGroupNavigationEnabled && tabGroup != null && string.Equals(tabGroup.Tag as string, "detail", StringComparison.OrdinalIgnoreCase))
				{
					// The tab group is the last tab group.
					if (this._GetAllTabGroups().Where(tg => string.Equals(tg.Tag as string, "detail", StringComparison.OrdinalIgnoreCase)).Count() == 1 && tabGroup.Tabs != null && tabGroup.Tabs.Count == 1)
					{
						// If it is not the home page, navigate to the home page.
						if (_MdiChildForm != null && !UrlHelper.UrlEquals(_MdiChildForm.Address, PlugIn.MdiParentForm.HomeUrl, true))
						{
							// The tab close is not cancelled in this branch, so the navigation
							// replaces the page while the tab goes away.
							PlugIn.MdiParentForm.BrowserNavigate(PlugIn.MdiParentForm.HomeUrl, BrowserNavigateFlag.DoForceNavigation);
						}
						// Cancel closing the tab.
						else
						{
							e.Cancel = true;
						}
						return;
					}
				}
				// If the closing form is the home page and the only form, cancel the closing.
				if (_MdiChildForm != null && UrlHelper.UrlEquals(_MdiChildForm.Address, PlugIn.MdiParentForm.HomeUrl, true))
				{
					// Example: two forms, one of them home; closing home gives 2 == 1, which is
					// false, so it closes. With home as the only form the close is cancelled.
					e.Cancel = _AllChildForms.Length == 1;
				}
			}
		}

		/// <summary>
		/// Flattens the whole tab group tree, top-level groups included; TabClosing uses it to
		/// count the groups tagged "detail".
		/// </summary>
		private IList<MdiTabGroup> _GetAllTabGroups()
		{
			return this._GetAllTabGroups(_mdiManager.TabGroups);
		}

		/// <summary>
		/// Collects the groups at one level first, then appends the nested groups found below each
		/// of them; a null collection gives an empty list.
		/// </summary>
		private IList<MdiTabGroup> _GetAllTabGroups(MdiTabGroupsCollection tabGroups)
		{
			var result = new List<MdiTabGroup>();

			if (tabGroups != null)
			{
				foreach (var tabGroup in tabGroups)
				{
					result.Add(tabGroup);
				}

				// Only groups with nested groups are walked further; leaf groups were already
				// added above.
				foreach (MdiTabGroup tabGroup in tabGroups.All.OfType<MdiTabGroup>().Where(tg => tg.HasTabGroups))
				{
					result.AddRange(_GetAllTabGroups(tabGroup.TabGroups));
				}
			}

			return result;
		}

		/// <summary>
		/// Runs for a closed docked tab. It raises MdiChildClosed for other listeners, then drops
		/// the maximized state once a single group remains, since maximizing needs at least two.
		/// </summary>
		private void MdiManager_TabClosed(object sender, MdiTabEventArgs e)
		{
			// Listeners are not told during Restore, which closes and recreates every form.
			if (this._mdiChildClosed != null && !this._isRestoring)
			{
				this._mdiChildClosed(this, e.Tab.Form as IMdiChildForm);
			}

			(this as IMdiManager).IsActiveTabGroupMaximized = (this as IMdiManager).IsActiveTabGroupMaximized && (this as IMdiManager).HasMultipleTabGroups;
			// Example: two groups maximized, one closes and leaves one group;
			// IsActiveTabGroupMaximized becomes false and maximizing is switched off.
			this._mdiManager.AllowMaximize = (this as IMdiManager).HasMultipleTabGroups;

			this.UpdateMaximizeActiveTabGroupState();

			// Closing the active tab disposes its form; clearing the field here keeps a disposed
			// form from staying active.
			if ((this._ActiveMdiChildForm != null) && (this._ActiveMdiChildForm.Form.IsDisposed))
			{
				this._ActiveMdiChildForm = null;
			}
		}

		/// <summary>
		/// Subscribed to the manager's own MdiChildClosed event. StartupMode is true when no open
		/// form shows anything but the home page; with no forms at all, Any returns false, so it is
		/// also true.
		/// </summary>
		private void MdiManager_TabClosed(object sender, IMdiChildForm child)
		{
			// Check, if there is are any browser in the list.
			PlugIn.WorkspaceManager.StartupMode = !this._AllChildForms.Any(browser => !UrlHelper.UrlEquals(browser.Address, PlugIn.MdiParentForm.HomeUrl, true));

			// Once no child form is left, the home page opens again, unless the session is exiting
			// or the option is off.
			if (!PlugIn.DRADEREXSessionProxy.IsExiting && this._onLastTabClosedNavigateToHome)
			{
				//Check if we have to navigate to home form.
				if (_AllChildForms.Length == 0)
				{
					PlugIn.MdiParentForm.BrowserNavigate(PlugIn.MdiParentForm.HomeUrl, BrowserNavigateFlag.DoForceNavigation);
				}

				this.UpdateMaximizeActiveTabGroupState();
			}

			if ((this._ActiveMdiChildForm != null) && (this._ActiveMdiChildForm.Form.IsDisposed))
			{
				this._ActiveMdiChildForm = null;
			}
		}

		#endregion [Constructors]

		#region [IVisualization Implementation]

		/// <summary>
		/// Maps each style to an Infragistics ViewStyle; styles not listed fall back to
		/// VisualStudio2005, the same as AAI_MDI and DRADEREX_MDI_005.
		/// </summary>
		VisualizationStyle IVisualization.VisualizationStyle
		{
			get
			{
				return this._visualizationStyle;
			}
			set
			{
				switch (value)
				{
					case VisualizationStyle.APX_2010:
						this._mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Office2007;
						break;
					case VisualizationStyle.APX_2005:
						this._mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Office2003;
						break;
					case VisualizationStyle.APX_2003:
						this._mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Standard;
						break;
					case VisualizationStyle.AAI_MDI:
						this._mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.VisualStudio2005;
						break;
					case VisualizationStyle.DRADEREX_MDI_005:
						this._mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.VisualStudio2005;
						break;
					case VisualizationStyle.DRADEREX_MDI_000:
						this._mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Office2003;
						break;
					default:
						this._mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.VisualStudio2005;
						break;
				}

				this._visualizationStyle = value;
			}
		}
		#endregion [IVisualization Implementation]

		#region [IPlugInShutdown Implementation]

		/// <summary>
		/// Unhooks the subclasser before disposing the container that owns the Infragistics
		/// manager.
		/// </summary>
		void IPlugInShutdown.Shutdown()
		{
			if (_mdiClientSubclasser != null)
			{
				this._mdiClientSubclasser.Unhook();
			}

			if (this._components != null)
			{
				// Disposing the container also disposes the UltraTabbedMdiManager, which was
				// created inside it.
				this._components.Dispose();
			}
		}

		#endregion [IPlugInShutdown Implementation]

		#region [IMdiManager Implementation]

		/// <summary>
		/// Changing the parent moves the Activated subscription from the old form to the new one
		/// and passes the new form on to the Infragistics manager.
		/// </summary>
		private Form _MdiParent
		{
			get { return this._mdiParent; }
			set
			{
				if (this._mdiParent != value)
				{
					if (this._mdiParent != null)
					{
						this._mdiParent.Activated -= this._mdiParentForm_Activated;
					}

					this._mdiParent = value;
					// The comparison avoids reassigning the same parent, which the constructor has
					// already set.
					if ((this._mdiManager != null) && (this._mdiManager.MdiParent != value))
					{
						this._mdiManager.MdiParent = value;
					}

					if (this._mdiParent != null)
					{
						this._mdiParent.Activated += this._mdiParentForm_Activated;
					}
				}
			}
		}
		Form IMdiManager.MdiParent
		{
			get { return this._MdiParent; }
			set { this._MdiParent = value; }
		}
		/// <summary>
		/// When the main window is activated, focus goes back to the active child; with none
		/// recorded yet, the parent's ActiveMdiChild is taken as the active one.
		/// </summary>
		private void _mdiParentForm_Activated(object sender, EventArgs e)
		{
			if (this._ActiveMdiChildForm == null)
			{
				this._ActiveMdiChildForm = this._MdiParent.ActiveMdiChild as IMdiChildForm;
			}

			if (this._ActiveMdiChildForm != null)
			{
				if (!this._ActiveMdiChildForm.Floating)
				{
					// Docked children are focused at once; floating ones take the posted path
					// below.
					this._FocusMdiChild(this._ActiveMdiChildForm);
				}
				else
				{
					// The floating UI needs additional time to move the window to foreground and activate it.
					// So, for floating UI the focus will be set delayed.
					PlugIn.MdiParentForm.SynchronizationContext.Post(delegate
					{
						// The active child is read again inside the posted call because it may
						// have changed while the call was queued.
						if (this._MdiParent != null && this._MdiParent.ActiveMdiChild is IMdiChildForm)
						{
							// Get the current active MDI child, and check, if the current focused control is on the MDI child.
							// (This check is needed, because on this message the focus may already change to a menu item.)
							var child = this._MdiParent.ActiveMdiChild;
							if (child != null)
							{
								// Focus is set only when the Win32 focus already lies inside that
								// child, so focus that has moved to a menu item in the meantime is
								// left where it is.
								var hwndFocused = syneNor.Win32.Interop.User32.UnsafeNativeMethods.GetFocus();
								if (hwndFocused != IntPtr.Zero && MdiManager.UnsafeNativeMethods.IsChild(child.Handle, hwndFocused))
								{
									this._FocusMdiChild(child as IMdiChildForm);
								}
							}
						}
					}, null);
				}
			}
		}
		/// <summary>
		/// Window message ids posted to the current document window of a BrowserForm when its tab
		/// loses or gains focus; they carry no parameters.
		/// </summary>
		private const int WM_AMSNOTIFYTABKILLFOCUS = 0x1600 + 7;
		private const int WM_AMSNOTIFYTABSETFOCUS = 0x1600 + 8;

		/// <summary>
		/// The tab last handled by TabActivated; its document is told when focus leaves it.
		/// </summary>
		private MdiTab _currentTab;

		/// <summary>
		/// Tabs whose form is not an IMdiChildForm, such as tool windows, are ignored. For a new
		/// tab, the old tab's document gets the kill-focus message, the new form is focused, and
		/// then its document gets the set-focus message; none of the messages are sent while
		/// exiting or restoring.
		/// </summary>
		private void _mdiManager_TabActivated(object sender, MdiTabEventArgs e)
		{
			// nothing to do if we don't activate a mdichild form
			if (e.Tab != null && !(e.Tab.Form is IMdiChildForm))
			{
				return;
			}

			//inform in case of previous tab that focus is going away
			if (!PlugIn.DRADEREXSessionProxy.IsExiting && !this._isRestoring && _currentTab != null && e.Tab != _currentTab)
			{
				var oldTab = this._currentTab;
				// Grouping is A || (B && C && D): either the old tab is no longer its group's
				// selected tab, or hiding inactive forms is on and the new tab sits in another
				// group. Example: the old tab stays selected in the left group and a tab in the
				// right group is activated; the message is sent only when hiding inactive forms is
				// on.
				if ((oldTab.TabGroup != null && oldTab.TabGroup.SelectedTab != oldTab) || _HideFormsOfInactiveTabs && e.Tab.TabGroup != null && e.Tab.TabGroup != oldTab.TabGroup)
				{
					BrowserForm oldForm = oldTab.Form as BrowserForm;
					// A form that is already closing gets no message.
					if (oldForm != null && ((draderex.Menu.Core.Interfaces.MdiChildFormBase)oldForm).IsClosing == false)
					{
						IAMSDocument document = oldForm.CurrentDRADEREXDocument;
						if (document != null)
						{
							// PostMessage queues the message, so the document handles it after
							// this handler returns.
							syneNor.Win32.Interop.User32.UnsafeNativeMethods.PostMessage(document.GetWindowHandle(), WM_AMSNOTIFYTABKILLFOCUS, IntPtr.Zero, IntPtr.Zero);
						}
					}
				}
			}
			// Recorded before focusing, so the next activation compares against this tab.
			_currentTab = e.Tab;

			this._FocusMdiChild(this._currentTab.Form as IMdiChildForm);

			if (!PlugIn.DRADEREXSessionProxy.IsExiting && !this._isRestoring)
			{
				BrowserForm browserForm = this._currentTab.Form as BrowserForm;
				if (browserForm != null)
				{
					IAMSDocument document = browserForm.CurrentDRADEREXDocument;
					if (document != null)
					{
						syneNor.Win32.Interop.User32.UnsafeNativeMethods.PostMessage(document.GetWindowHandle(), WM_AMSNOTIFYTABSETFOCUS, IntPtr.Zero, IntPtr.Zero);
					}

				}
			}
		}

		IMdiChildForm IMdiManager.ActiveMdiChildForm
		{
			get { return this._ActiveMdiChildForm; }
			set { this._ActiveMdiChildForm = value; }
		}

		/// <summary>
		/// Adding the same child twice keeps one entry. With a single tab group left, maximizing is
		/// switched off before the menu tool state is refreshed.
		/// </summary>
		void IMdiManager.RegisterFloatingChildForm(IMdiChildForm child)
		{
			if (!this._floatingChildForms.Contains(child))
			{
				this._floatingChildForms.Add(child);
			}

			if (!(this as IMdiManager).HasMultipleTabGroups)
			{
				(this as IMdiManager).IsActiveTabGroupMaximized = false;
			}

			this.UpdateMaximizeActiveTabGroupState();
		}

		/// <summary>
		/// Removing it also raises MdiChildClosed, so a floating form's close runs the same
		/// handlers as a closed docked tab.
		/// </summary>
		void IMdiManager.UnregisterFloatingChildForm(IMdiChildForm child)
		{
			this._floatingChildForms.Remove(child);

			if (this._mdiChildClosed != null)
			{
				this._mdiChildClosed(this, child);
			}

			this.UpdateMaximizeActiveTabGroupState();
		}

		/// <summary>
		/// A new array on each read, so callers can close forms while iterating it.
		/// </summary>
		private IMdiChildForm[] _FloatingChildForms
		{
			get { return this._floatingChildForms.ToArray(); }
		}
		IMdiChildForm[] IMdiManager.FloatingChildForms
		{
			get { return this._FloatingChildForms; }
		}

		/// <summary>
		/// Only MDI children that implement IMdiChildForm count; other children, such as tool
		/// windows, are left out, and there are none without a parent.
		/// </summary>
		private IMdiChildForm[] _DockedChildForms
		{
			get
			{
				if (this._MdiParent != null)
				{
					List<IMdiChildForm> _Result = new List<IMdiChildForm>();
					foreach (Form form in this._MdiParent.MdiChildren)
					{
						IMdiChildForm _MdiChildForm = form as IMdiChildForm;
						if (_MdiChildForm != null)
						{
							_Result.Add(_MdiChildForm);
						}
					}
					return _Result.ToArray();
				}
				else
				{
					return new IMdiChildForm[0];
				}
			}
		}
		IMdiChildForm[] IMdiManager.DockedChildForms
		{
			get { return this._DockedChildForms; }
		}

		/// <summary>
		/// Docked forms come first, then floating ones; each read builds a fresh array, so loops
		/// that close forms keep a stable sequence.
		/// </summary>
		private IMdiChildForm[] _AllChildForms
		{
			get
			{
				List<IMdiChildForm> _Result = new List<IMdiChildForm>();
				_Result.AddRange(this._DockedChildForms);
				_Result.AddRange(this._FloatingChildForms);

				return _Result.ToArray();
			}
		}

		IMdiChildForm[] IMdiManager.AllChildForms
		{
			get { return this._AllChildForms; }
		}

		bool IMdiManager.IsActiveTabGroupMaximized
		{
			get
			{
				return this._mdiManager.IsActiveTabGroupMaximized;
			}

			set
			{
				// Example: setting true with one tab group stores false; the group can only be
				// maximized while at least two exist.
				this._mdiManager.IsActiveTabGroupMaximized = value && (this as IMdiManager).HasMultipleTabGroups;
			}
		}

		/// <summary>
		/// Counts only top-level groups; groups nested inside another group do not count.
		/// </summary>
		bool IMdiManager.HasMultipleTabGroups
		{
			get { return this._mdiManager.TabGroups != null && this._mdiManager.TabGroups.Count > 1; }
		}

		bool IMdiManager.IsRestoring
		{
			get { return this._isRestoring; }
		}

		/// <summary>
		/// Handle the behavior, if a child form with depending forms was opened.
		/// </summary>
		/// <param name="child">The child form, that causes the depending forms</param>
		void IMdiManager.DependentMdiChildOpened(IMdiChildForm child)
		{
			// Skipped during Restore, where the loaded layout already places the forms.
			if (!this._isRestoring)
			{
				try
				{
					// Handle the dependent window open switch.
					if (this._dependentWindowOpenMode == DependentWindowOpenMode.OpenFormsInNewTabGroup ||
						this._dependentWindowOpenMode == DependentWindowOpenMode.OpenFormsDocked)
					{
						// Floating children have no tab, so they are left alone.
						if (child != null && !child.Floating)
						{
							var tab = this._mdiManager.TabFromForm((Form)child);
							if (tab != null)
							{
								// OpenFormsInNewTabGroup splits horizontally and OpenFormsDocked
								// splits vertically; in both cases the child's tab moves into a
								// new group right after its current one.
								// OpenFormsInCurrentTabGroup leaves the tab where it is.
								var orientation = this._dependentWindowOpenMode == DependentWindowOpenMode.OpenFormsInNewTabGroup ? Orientation.Horizontal : Orientation.Vertical;
								this._mdiManager.MoveToNewGroup(tab, tab.TabGroup, Infragistics.Win.RelativePosition.After, orientation);
							}
						}
					}
				}
				catch (Exception _exception)
				{
					PlugIn.DiagnosticsManager.LogError(_exception);
				}
			}
		}

		void IMdiManager.CloseAllWindows()
		{
			this._CloseAllWindows();
		}

		/// <summary>
		/// Goes over a snapshot of every docked and floating form and sets DoNotAskOnClosing before
		/// each Close; Restore also uses it to clear the workspace.
		/// </summary>
		private void _CloseAllWindows()
		{
			foreach (IMdiChildForm child in this._AllChildForms)
			{
				child.DoNotAskOnClosing = true;
				child.Close();
			}
		}

		/// <summary>
		/// The active form, its chain of ParentBrowser ancestors and all its descendants count as
		/// active. Example: active form A with parent P and child C among five forms gives 3 &lt;
		/// 5, so the result is true. With no active form it is true whenever any form is open.
		/// </summary>
		public bool HasInactiveWindows
		{
			get
			{
				List<IMdiChildForm> activeForms = new List<IMdiChildForm>();

				IMdiChildForm active = this._ActiveMdiChildForm;
				if (active != null)
				{
					activeForms.Add(active);
					activeForms.AddRange(this.GetAllParents(active));
					activeForms.AddRange(this.GetAllChildren(active));
				}

				return activeForms.Count < this._AllChildForms.Length;
			}
		}

		/// <summary>
		/// Closes every form outside the active form's family, built the same way as in
		/// HasInactiveWindows; with no active form every form is closed.
		/// </summary>
		public void CloseInactiveWindows()
		{
			List<IMdiChildForm> activeForms = new List<IMdiChildForm>();

			IMdiChildForm active = this._ActiveMdiChildForm;
			if (active != null)
			{
				activeForms.Add(active);
				activeForms.AddRange(this.GetAllParents(active));
				activeForms.AddRange(this.GetAllChildren(active));
			}

			foreach (IMdiChildForm child in this._AllChildForms.Where(child => !activeForms.Contains(child)))
			{
				child.DoNotAskOnClosing = true;
				child.Close();
			}
		}

		/// <summary>
		/// Follows ParentBrowser upward; the nearest parent comes first in the list.
		/// </summary>
		private List<IMdiChildForm> GetAllParents(IMdiChildForm child)
		{
			List<IMdiChildForm> allParents = new List<IMdiChildForm>();

			IMdiChildForm parent = child.ParentBrowser;
			if (parent != null)
			{
				allParents.Add(parent);
				allParents.AddRange(this.GetAllParents(parent));
			}

			return allParents;
		}

		/// <summary>
		/// Depth-first through the ParentBrowser links; each level scans all forms again for
		/// children of the given parent.
		/// </summary>
		private List<IMdiChildForm> GetAllChildren(IMdiChildForm parent)
		{
			List<IMdiChildForm> allChildren = new List<IMdiChildForm>();

			var children = this._AllChildForms.Where(child => child.ParentBrowser == parent).ToList<IMdiChildForm>();

			allChildren.AddRange(children);

			foreach (var child in children)
			{
				allChildren.AddRange(this.GetAllChildren(child));
			}

			return allChildren;
		}

		/// <summary>
		/// Backing delegate of the explicit interface event; MdiManagerTabGroup_DoubleClick raises
		/// it.
		/// </summary>
		private event MdiChildTabMouseDoubleClickHandler _mdiChildTabMouseDoubleClick;

		event MdiChildTabMouseDoubleClickHandler IMdiManager.MdiChildTabMouseDoubleClick
		{
			add { this._mdiChildTabMouseDoubleClick += value; }
			remove { this._mdiChildTabMouseDoubleClick -= value; }
		}

		/// <summary>
		/// Raised for closed docked tabs (outside restore) and for unregistered floating forms.
		/// </summary>
		private event MdiChildClosedHandler _mdiChildClosed;
		event MdiChildClosedHandler IMdiManager.MdiChildClosed
		{
			add { this._mdiChildClosed += value; }
			remove { this._mdiChildClosed -= value; }
		}

		/// <summary>
		/// Returns the first browser child whose current document's window handle, cast to int,
		/// equals the given value, or null when none matches.
		/// </summary>
		IMdiChildBrowserForm IMdiManager.GetMdiChildFromDraderexHandle(int draderexHandle)
		{
			foreach (var child in this._AllChildForms)
			{
				IMdiChildBrowserForm browserChild = child as IMdiChildBrowserForm;
				if (browserChild != null)
				{
					var document = browserChild.CurrentDRADEREXDocument;
					if (document != null && draderexHandle == (int)document.GetWindowHandle())
					{
						return browserChild;
					}
				}
			}

			return null;
		}

		bool IMdiManager.NamedTabGroupNavigationEnabled
		{
			get { return this._NamedTabGroupNavigationEnabled; }
		}

		/// <summary>
		/// The legacy UI overrides the stored setting: with it active, named navigation is off
		/// whatever the user chose.
		/// </summary>
		private bool _NamedTabGroupNavigationEnabled
		{
			get { return !this._LegacyUIEnabled && this._namedTabGroupNavigationEnabled; }
		}

		private bool _HideFormsOfInactiveTabs
		{
			get { return this._hideFormsOfInactiveTabs; }
		}

		bool IMdiManager.LegacyUIEnabled
		{
			get { return this._LegacyUIEnabled; }
		}

		private bool _LegacyUIEnabled
		{
			get
			{
				// Evaluated once and cached for the session. The legacy UI applies when the
				// LEGACY_UI config parameter is true (its default), when "-legacyUI" or
				// "/legacyUI" is passed on the command line, or when the shell plug-in does not
				// list "draderexForm" in ModulesAvailable.
				if (!this._legacyUIEnabled.HasValue)
				{
					var legacyUI = PlugIn.DRADEREXSessionProxy.GetConfigParamBool(string.Empty, "LEGACY_UI", true);
					var legacyUIProperty = false;
					var facelessUIModuleAvailable = false;
					if (!legacyUI)
					{
						legacyUIProperty = Environment.GetCommandLineArgs().Any(arg => new[] { "-legacyUI", "/legacyUI" }.Contains(arg, StringComparer.InvariantCultureIgnoreCase));
					}

					if (!legacyUI && !legacyUIProperty)
					{
						// check if the faceless ui module is available
						var settings = PlugInManager.Current.GetPlugIns<IParamSupported>().FirstOrDefault(p => string.Equals(p.GetType().FullName, "draderex.Menu.Bridge.ShellPlugIn", StringComparison.InvariantCultureIgnoreCase));
						// A missing ModulesAvailable parameter becomes an empty string; splitting
						// that gives one empty entry, which does not match, so the legacy UI is
						// used.
						facelessUIModuleAvailable = settings != null && (settings.GetParam("ModulesAvailable", null) ?? string.Empty).Split(';').Contains("draderexForm", StringComparer.InvariantCultureIgnoreCase);
					}

					this._legacyUIEnabled = legacyUI || legacyUIProperty || !facelessUIModuleAvailable;
				}

				return this._legacyUIEnabled.Value;
			}
		}

        bool IMdiManager.FaceliftUIEnabled
        {
            get { return this._FaceliftUIEnabled; }
        }

        /// <summary>
        /// Cached on first read. It is false with the legacy UI or a session version below 9.5;
        /// otherwise the shell plug-in's draderexForm module version has to be at least 1.3.
        /// </summary>
        private bool _FaceliftUIEnabled
        {
            get
            {
                if (!this._faceliftUIEnabled.HasValue)
                {
                    if (this._LegacyUIEnabled || PlugIn.DRADEREXSessionProxy.Version < new Version(9, 5))
                    {
                        this._faceliftUIEnabled = false;
                    }
                    else
                    {
                        var shellPlugIn = PlugInManager.Current.GetPlugIns<IParamSupported>().FirstOrDefault(p => string.Equals(p.GetType().FullName, "draderex.Menu.Bridge.ShellPlugIn", StringComparison.InvariantCultureIgnoreCase));
                        this._faceliftUIEnabled = new Version(shellPlugIn?.GetParam("Modules/draderexForm/Version", "0.0.0.0") ?? "0.0.0.0") >= new Version(1, 3);
                    }
                }

                return this._faceliftUIEnabled.Value;
            }
        }


        /// <summary>
        /// Brings the named group forward by activating its selected tab; nothing happens during
        /// restore, with named navigation off, or when the group is not found.
        /// </summary>
        void IMdiManager.ActivateTabGroup(string name)
		{
			if (!this._isRestoring && this._NamedTabGroupNavigationEnabled)
			{
				try
				{
					// Group names compare case-insensitively; if the active tab already belongs to
					// the named group, nothing changes.
					if (this._mdiManager.ActiveTab != null && string.Equals(name, this._mdiManager.ActiveTab.TabGroup.Tag as string, StringComparison.InvariantCultureIgnoreCase))
					{
						// The named group is active yet.
						return;
					}

					var tabGroup = _FindTabGroupByName(_mdiManager.TabGroups, name);

					// A group without a selected tab cannot be activated through a tab, so it is
					// skipped.
					if (tabGroup != null && tabGroup.SelectedTab != null)
					{
						tabGroup.SelectedTab.Activate();
					}
				}
				catch (Exception _exception)
				{
					PlugIn.DiagnosticsManager.LogWarning("Unexpected error in IMdiManager.ActivateTabGroup:\r\n" + _exception.ToString());
				}
			}
		}
		void IMdiManager.MoveChildFormToTabGroup(IMdiChildForm childForm)
		{
			// Don't move floating windows to different groups. This is not shown in the UI.
			if (childForm == null || childForm.Floating)
			{
				return;
			}

			// Moves a docked form's tab into the group tagged with the form's TabGroupName, or
			// creates that group at the form's TabGroupDockPosition. Errors are logged as warnings
			// instead of being thrown.
			if (!this._isRestoring && this._NamedTabGroupNavigationEnabled)
			{
				try
				{
					var tab = this._mdiManager.TabFromForm(childForm.Form);

					var tabGroup = tab.TabGroup;

					var name = childForm.TabGroupName;
					var position = childForm.TabGroupDockPosition;

					// The form already sits in its named group.
					if (string.Equals(name, tabGroup.Tag as string, StringComparison.InvariantCultureIgnoreCase))
					{
						// Leave the form on its old position.
						return;
					}

					var targetTabGroup = _FindTabGroupByName(_mdiManager.TabGroups, name);

					// An existing group with that name takes the tab; only a missing group leads
					// to a new split below.
					if (targetTabGroup != null)
					{
						// Move the tab to the existing tab group. The MDI manager will select it automatically again.
						this._mdiManager.MoveToGroup(tab, targetTabGroup);
					}
					else
					{
						// With the facelift UI a new group is placed next to the current group;
						// otherwise it goes to the first or last position of the whole layout.
						// Left and Top go before, Right and Bottom after; Left and Right split
						// horizontally, Top and Bottom vertically.
						switch (position)
						{
							case TabDockPosition.Left:
								if (this._FaceliftUIEnabled)
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, tabGroup, Infragistics.Win.RelativePosition.Before, Orientation.Horizontal);
								}
								else
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, MdiTabGroupPosition.First, Orientation.Horizontal);
								}
								break;
							case TabDockPosition.Right:
								if (this._FaceliftUIEnabled)
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, tabGroup, Infragistics.Win.RelativePosition.After, Orientation.Horizontal);
								}
								else
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, MdiTabGroupPosition.Last, Orientation.Horizontal);
								}
								break;
							case TabDockPosition.Top:
								if (this._FaceliftUIEnabled)
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, tabGroup, Infragistics.Win.RelativePosition.Before, Orientation.Vertical);
								}
								else
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, MdiTabGroupPosition.First, Orientation.Vertical);
								}
								break;
							case TabDockPosition.Bottom:
								if (this._FaceliftUIEnabled)
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, tabGroup, Infragistics.Win.RelativePosition.After, Orientation.Vertical);
								}
								else
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab, MdiTabGroupPosition.Last, Orientation.Vertical);
								}
								break;
							// With no dock position, a new group is split off only when the
							// current group has other tabs. Otherwise the current group itself is
							// renamed by the tag below.
							default:
								// Rearrange the detail page.
								if(tabGroup.Tabs.Count > 1)
								{
									tabGroup = this._mdiManager.MoveToNewGroup(tab);
								}
								break;
						}

						// The tag is what _FindTabGroupByName and the "detail" checks look for
						// later.
						tabGroup.Tag = name;
					}

					// Applies the configured detail width only when CheckAutoDetailWidth has set
					// the flag.
					this.SetDetailWidth();
				}
				catch (Exception _exception)
				{
					PlugIn.DiagnosticsManager.LogWarning("Unexpected error in IMdiManager.MoveChildFormToTabGroup:\r\n" + _exception.ToString());
				}
			}

		}


		/// <summary>
		/// Sizes the "detail" group from the FORM_DEFAULT_WIDTH parameter scaled to the parent
		/// window's DPI. Example: "510" at a scale factor of 1.5 gives ClientExtent 765.
		/// </summary>
		private void SetDetailWidth()
		{
			if (this._setDetailWidth)
			{
				// When the parameter is not set, "510" is used.
				var tabs = PlugIn.DRADEREXSessionProxy.GetConfigParam(string.Empty, "FORM_DEFAULT_WIDTH", "510");

				int width = 0;
				if (!string.IsNullOrEmpty(tabs))
				{
					int.TryParse(tabs, out width);

					float scaleFactor = DpiHelper.GetDisplayScaleFactor(this._MdiParent.Handle);
					width = (int)(width*scaleFactor);
					// When no group is tagged "detail", no width is set.
					var group = _FindTabGroupByName(_mdiManager.TabGroups, "detail");

					if (group != null)
					{
						group.ClientExtent = width;
					}

				}
			}
		}

		/// <summary>
		/// Set by CheckAutoDetailWidth and read by SetDetailWidth, so the check has to run before a
		/// move for the width to be applied.
		/// </summary>
		private bool _setDetailWidth = false;

        /// <summary>
        /// Looks at the distinct TabGroupName values of docked forms, not at the actual tab groups,
        /// and turns the flag on only with the facelift UI.
        /// </summary>
        void IMdiManager.CheckAutoDetailWidth()
        {
            //check how many different tabGroups are currently there
            var currentTabGroups = _DockedChildForms.Select(x => x.TabGroupName).Distinct().Count();

            //get the current detail tabGroup
            var lightTabGroup = _DockedChildForms.FirstOrDefault(x => x.TabGroupName == "detail");

            // Cleared on each call, so an earlier result never carries over.
            _setDetailWidth = false;

            if (PlugIn.MdiManager.FaceliftUIEnabled)
            {
                // if only one tabgroup our layout check must have been forgotten
                if (currentTabGroups == 1)
                {
                    // Example: three docked forms all named "detail" give one distinct name, so
                    // the width is applied.
                    _setDetailWidth = true;
                }

                // if multiple tab groups but detail is not existing
                if (currentTabGroups > 1 && lightTabGroup == null)
                {
                    // Example: names "detail" and "tree" give two names plus a form named
                    // "detail", so the flag stays false; names "tree" and "list" with no "detail"
                    // form set it. This name test is case-sensitive, unlike the group tag tests.
                    _setDetailWidth = true;
                }
            }
        }

        /// <summary>
        /// Checks every group at one level before searching the nested groups of each one, so a
        /// match nearer the top wins. Names compare case-insensitively, and the result is null when
        /// no group matches.
        /// </summary>
        private static MdiTabGroup _FindTabGroupByName(MdiTabGroupsCollection tabGroupsCollect, string name)
		{
			foreach (MdiTabGroup _tabGroup in tabGroupsCollect.All)
			{
				if (string.Equals(name, _tabGroup.Tag as string, StringComparison.InvariantCultureIgnoreCase))
				{
					return _tabGroup;
				}
			}

			foreach (MdiTabGroup _tabGroup in tabGroupsCollect.All.Cast<MdiTabGroup>().Where(tg => tg.HasTabGroups))
			{
				var _result = _FindTabGroupByName(_tabGroup.TabGroups, name);
				if (_result != null)
				{
					return _result;
				}
			}

			return null;
		}

		/// <summary>
		/// After a drag or a programmatic move, a group left with just this tab is renamed after
		/// the form's TabGroupName, so named lookups find it again.
		/// </summary>
		private void _mdiManager_TabMoved(object sender, MdiTabEventArgs e)
		{
			if (!this._isRestoring)
			{
				try
				{
					//Update tab group.
					MdiTab tab = e.Tab;
					IMdiChildForm childForm = tab.Form as IMdiChildForm;
					if (tab != null && childForm != null)
					{
						//Check, wether the tab group has only one Tab.
						MdiTabGroup tabGroup = tab.TabGroup;
						// Groups holding several tabs keep their tag; only a group with this tab
						// alone takes the form's name.
						if (tabGroup != null && tabGroup.Tabs.Count == 1)
						{
							tabGroup.Tag = childForm.TabGroupName;
						}
					}

					// Moving tabs can change how many groups exist, so the maximize tool is
					// refreshed.
					this.UpdateMaximizeActiveTabGroupState();
				}
				catch (Exception _exception)
				{
					PlugIn.DiagnosticsManager.LogWarning("Unexpected error in MdiManager._mdiManager_TabMoved:\r\n" + _exception.ToString());
				}
			}
		}

		/// <summary>
		/// Every activation goes through this property. The getter drops a disposed form, and the
		/// setter does the side work described below.
		/// </summary>
		private IMdiChildForm _ActiveMdiChildForm
		{
			get
			{
				//Check, wether the active MDI child form is disposed.
				if (this._activeMdiChildForm != null && this._activeMdiChildForm.Form.IsDisposed)
				{
					// Resetting goes through the setter, so a disposed active form also refreshes
					// highlighting and the document processors.
					this._ActiveMdiChildForm = null;
				}

				return this._activeMdiChildForm;
			}
			set
			{
				// _isInActivate blocks re-entry: the focus and activation calls below can raise
				// tab events that set this property again while it is still running.
				if (this._activeMdiChildForm != value && !this._isInActivate)
				{
					this._isInActivate = true;
					try
					{
						this._activeMdiChildForm = value;

						if (value != null)
						{
							MdiTab tab = null;
							// Floating forms have no tab, so tab stays null for them.
							if (!value.Floating)
							{
								tab = this._mdiManager.TabFromForm(value.Form);
							}

							// With named navigation, each group that holds a docked dependent of
							// the new form, and is not yet covered, shows that dependent, unless
							// its selected tab already belongs to the same parent.
							if (this._NamedTabGroupNavigationEnabled)
							{
								List<MdiTabGroup> activatedTabGroups = new List<MdiTabGroup>();
								if (tab != null)
								{
									activatedTabGroups.Add(tab.TabGroup);
								}

								foreach (var dockedChild in this._DockedChildForms.Where(dcf => dcf.ParentBrowser == value && !dcf.Floating))
								{
									var dockedTab = this._mdiManager.TabFromForm(dockedChild.Form);
									if (dockedTab != null && dockedTab.TabGroup != null && !activatedTabGroups.Contains(dockedTab.TabGroup) && dockedTab.TabGroup.SelectedTab != dockedTab)
									{
										// Activate the tab group with the dependent child form. As workaround, focus the new selected tab by brint it to front,
										// if the selected child form of the tab group is not a child of the active child form.
										// The workaround is need to focus the child form of the new selected tab of the tab group. The Ultrawin framework only
										// put it it to front.
										var selectedForm = dockedTab.TabGroup.SelectedTab.Form as IMdiChildForm;
										// Example: the detail group shows a form of another
										// parent, so its tab for this form's child is selected and
										// brought to front; if the group already shows a sibling
										// child of this form, the group is left as it is.
										if (selectedForm == null || selectedForm.ParentBrowser != value)
										{
											dockedTab.TabGroup.SelectedTab = dockedTab;
											dockedChild.Form.BringToFront();
										}

										activatedTabGroups.Add(dockedTab.TabGroup);
									}
								}
							}

							// Docked forms are brought to front when their tab is not the active
							// one; floating forms are activated only when they are not already the
							// active form.
							if (!value.Floating)
							{
								//for non-floating tabs bring the form to front
								if (tab != null && this._mdiManager.ActiveTab != tab)
								{
									this._activeMdiChildForm.Form.BringToFront();
								}
							}
							else if (value.Form != Form.ActiveForm)
							{
								//for floating window, activate it
								value.Activate();
							}
						}

						// Runs for null values as well, so highlighting is cleared when no form is
						// active.
						this._UpdateTabHighlighting();

						//Check, if active floating document is minimized, restore it using normal window mode.
						if (this._activeMdiChildForm != null && this._activeMdiChildForm.Floating && this._activeMdiChildForm.Form.WindowState == FormWindowState.Minimized)
						{
							// A floating form becoming active is restored from minimized to normal
							// so it can be seen.
							this._activeMdiChildForm.Form.WindowState = FormWindowState.Normal;
						}

						// Each document processor plug-in runs in order; one that returns false
						// stops the rest. This class's own ActivateDocument returns true.
						var _processors = PlugIn.GetPlugIns<IBrowserDocumentProcessor>();
						foreach (IBrowserDocumentProcessor _processor in _processors)
						{
							if (!_processor.ActivateDocument(this._activeMdiChildForm))
							{
								break;
							}
						}

						this.UpdateMaximizeActiveTabGroupState();
					}
					finally
					{
						// The finally block releases the guard even when a processor throws, so
						// later activations still work.
						this._isInActivate = false;
					}
				}
			}
		}


		/// <summary>
		/// Only for session versions below 5.0: the active tab text takes the highlight colour when
		/// highlighting is on and the tab belongs to the active child form, and black otherwise.
		/// </summary>
		private void _UpdateTabHighlighting()
		{
			if (this._mdiManager.ActiveTab != null && PlugIn.DRADEREXSessionProxy.Version < new Version("5.0"))
			{
				if (this._highlightActiveTab && this._mdiManager.ActiveTab == this._mdiManager.TabFromForm(this._ActiveMdiChildForm as Form))
				{
					this._mdiManager.ActiveTab.Settings.ActiveTabAppearance.ForeColor = this._highlightActiveTabColor;
				}
				else
				{
					this._mdiManager.ActiveTab.Settings.ActiveTabAppearance.ForeColor = Color.Black;
				}
			}
		}


		void IMdiManager.FocusMdiChild()
		{
			this._FocusMdiChild(this._ActiveMdiChildForm);
		}

		void IMdiManager.FocusMdiChild(IMdiChildForm child)
		{
			this._FocusMdiChild(child);
		}

		/// <summary>
		/// Makes the child active, cancels any active toolbar tool, and then lets the child focus
		/// its browser.
		/// </summary>
		private void _FocusMdiChild(IMdiChildForm child)
		{
			this._ActiveMdiChildForm = child;

			if (PlugIn.MenuProvider.ToolbarsManager.ActiveTool != null)
			{
				PlugIn.MenuProvider.ToolbarsManager.ActiveTool = null;
			}

			// Only while a tool window holds focus and the child is docked: the Win32 focus moves
			// to the MDI client first, with the flag raised for the duration of the call.
			if (PlugIn.ToolWindowManager.ActiveToolWindow != null && child != null && !child.Floating)
			{
				this._dockableControlPaneWorkaroundActive = true;
				// Relies on Register having created the subclasser.
				syneNor.Win32.Interop.User32.UnsafeNativeMethods.SetFocus(this._mdiClientSubclasser.Handle);
				this._dockableControlPaneWorkaroundActive = false;
			}

			if (child != null)
			{
				// A null child only clears the active form; no focus is set.
				child.FocusBrowser();
			}
		}


		/// <summary>
		/// Re-entry guard of the _ActiveMdiChildForm setter.
		/// </summary>
		private bool _isInActivate;

		void IMdiManager.HideFloatingChildForms()
		{
			this._HideFloatingChildForms();
		}

		/// <summary>
		/// Hides floating forms and removes them from the taskbar; Restore uses this when the main
		/// window is minimized.
		/// </summary>
		private void _HideFloatingChildForms()
		{
			foreach (IMdiChildForm child in this._FloatingChildForms)
			{
				Form childForm = (Form)child;
				childForm.ShowInTaskbar = false;
				childForm.Visible = false;
			}
		}

		void IMdiManager.ShowFloatingChildForms()
		{
			foreach (IMdiChildForm child in this._FloatingChildForms)
			{
				// Add a additional check, if the child form is disposed.
				if (!child.Form.IsDisposed)
				{
					// Shows each form again and puts it back in the taskbar, restoring minimized
					// ones to normal, then refocuses the active child's browser.
					Form childForm = (Form)child;
					childForm.ShowInTaskbar = true;
					childForm.Visible = true;
					if (childForm.WindowState == FormWindowState.Minimized)
					{
						childForm.WindowState = FormWindowState.Normal;
					}
				}
			}

			if (this._ActiveMdiChildForm != null)
			{
				this._ActiveMdiChildForm.FocusBrowser();
			}
		}

		bool IMdiManager.DockableControlPaneWorkaroundActive
		{
			get { return this._dockableControlPaneWorkaroundActive; }
		}

		/// <summary>
		/// Serializes the tab layout plus the floating forms into a workspace element stamped with
		/// CONFIG_VERSION. Forms whose CanStore is false are left out, and the user is warned about
		/// them unless the session is exiting.
		/// </summary>
		System.Xml.XmlElement IMdiManager.Store(XmlDocument xmlParent)
		{
			MdiManagerWorkspace _Workspace = new MdiManagerWorkspace();

			List<IMdiChildForm> _MdiChildPaneCanNotStoreList = new List<IMdiChildForm>();
			foreach (IMdiChildForm child in this._AllChildForms)
			{
				if (!child.CanStore)
				{
					_MdiChildPaneCanNotStoreList.Add(child);
				}
			}

			IMdiChildForm navigationForm = null;
			// The warning lists each unstored form by navigation title, or by window text when it
			// is not a navigation container.
			if (_MdiChildPaneCanNotStoreList.Count > 0)
			{
				if (!PlugIn.DRADEREXSessionProxy.IsExiting)
				{
					List<string> names = new List<string>();

					foreach (IMdiChildForm form in _MdiChildPaneCanNotStoreList)
					{
						if (!form.CanStore)
						{
							INavigationContainer navigationContainer = form as INavigationContainer;
							names.Add(navigationContainer != null ? navigationContainer.Title : ((Form)form).Text);
						}
					}

					var message = string.Format(Strings.The_following_service_window_could_not__or_only_partially__be_stored__r_n_r_n_0_, string.Join("\r\n", names.ToArray()));
					MessageBox.Show(message, Strings.Store_Workspace, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// The form can not be saved. Check, if the detail forms are left.
				if (this._NamedTabGroupNavigationEnabled)
				{
					// The counts decide whether the stored layout would keep a detail group.
					var noStoreDetailFormCount = _MdiChildPaneCanNotStoreList.Count(f => string.Equals(f.TabGroupName, "detail", StringComparison.InvariantCultureIgnoreCase));
					if (noStoreDetailFormCount > 0)
					{
						var allDetailFormCount = this._AllChildForms.Count(f => !f.Floating && string.Equals(f.TabGroupName, "detail", StringComparison.InvariantCultureIgnoreCase));
						// Example: two docked detail forms that cannot be stored give 2 <= 2, so a
						// temporary detail tab is opened and the saved layout still contains a
						// "detail" group.
						if (allDetailFormCount <= noStoreDetailFormCount)
						{
							// The detail tab group is empty or contains only forms that can not be stored. Add a temporarily tab with the home page current detail tab group.
							navigationForm = PlugIn.MdiParentForm.BrowserNavigate(PlugIn.DRADEREXSessionProxy.ServiceStructureBaseUrl + "?tab=detail", BrowserNavigateFlag.DoForceNavigation);
						}
					}
				}
			}

			using (MemoryStream _MemoryStream = new MemoryStream())
			{
				// SaveAsXml raises StoreTab for each tab, which writes the form's persisted info
				// into the tab before the layout is read back as text.
				this._mdiManager.SaveAsXml(_MemoryStream);
				_MemoryStream.Flush();
				_MemoryStream.Position = 0;
				using (StreamReader _StreamReader = new StreamReader(_MemoryStream))
				{
					// The Infragistics assembly versions in the XML are replaced by a neutral
					// "vX.X" marker, so the stored text carries no assembly version.
					_Workspace.XmlMdiManagerConfig = this._RemoveConfigVersion(_StreamReader.ReadToEnd());

					_StreamReader.Close();
				}
			}

			// Floating forms are not part of the tab layout and are stored one by one.
			foreach (var form in this._FloatingChildForms)
			{
				if (form.CanStore)
				{
					_Workspace.FloatingChildForms.Add(form.Store());
				}
			}

			XmlElement xmlWorkspace = _Workspace.SerializeXml(xmlParent);

			XmlHelper.AddAttribute(xmlWorkspace, "Version", CONFIG_VERSION.ToString());

			// Close the additional navigation form. This form is visible during store. The browser form can start navigation etc. after store.
			if (!PlugIn.DRADEREXSessionProxy.IsExiting && navigationForm != null)
			{
				// The temporary detail tab is only needed while the layout is written, so it is
				// closed again unless the session is exiting.
				navigationForm.Close();
			}

			return xmlWorkspace;
		}

		/// <summary>
		/// Loads a stored workspace. The order matters: close the current forms, load the layout
		/// (which recreates docked forms through RestoreTab), recreate floating forms, relink
		/// parents and children, resume layout, and then reapply handlers and appearance.
		/// </summary>
		void IMdiManager.Restore(System.Xml.XmlElement xmlConfig)
		{
			try
			{
				string _Version = "0";
				var config = xmlConfig;

				XmlAttribute _VersionAttribute = config.Attributes["Version"];
				if (_VersionAttribute != null)
				{
					_Version = _VersionAttribute.Value;
				}

				// Any other version text, including the "0" used for a missing attribute, leaves
				// the current windows untouched.
				if (_Version == CONFIG_VERSION.ToString())
				{
					// Set before closing the current windows, so their closing and closed handlers
					// do not navigate home or notify listeners.
					this._isRestoring = true;
					MdiManagerWorkspace _Workspace = new MdiManagerWorkspace(config);

					this._CloseAllWindows();

					using (MemoryStream _MemoryStream = new MemoryStream())
					{
						using (StreamWriter _StreamWriter = new StreamWriter(_MemoryStream))
						{
							// The neutral marker is turned back into "v11.1" assembly names before
							// the layout is parsed.
							_StreamWriter.Write(this._SetConfigVersion(_Workspace.XmlMdiManagerConfig));
							_StreamWriter.Flush();
							_MemoryStream.Position = 0;
							// LoadFromXml raises RestoreTab for each stored tab, which recreates
							// the form and suspends its layout.
							this._mdiManager.LoadFromXml(_MemoryStream);
							_StreamWriter.Close();
							_MemoryStream.Close();
						}
					}

					// Maximizing is allowed again after the load; later InitializeTabGroup and
					// close events narrow it back to layouts with several groups.
					this._mdiManager.AllowMaximize = true;

					foreach (MdiChildPersistInfo _mdiChildPaneInfo in _Workspace.FloatingChildForms)
					{
						this._RestoreChildForm(_mdiChildPaneInfo);
					}

					// Parent links are restored first, then layout is resumed; DoEvents lets each
					// form finish its pending messages before the next one.
					foreach (IMdiChildForm child in this._AllChildForms)
					{
						this._RestoreChildFormServiceLink(child);

						child.Form.ResumeLayout();
						Application.DoEvents();
					}

					// Floating forms are hidden while the main window is minimized.
					if (PlugIn.MdiParentForm.Form.WindowState == FormWindowState.Minimized)
					{
						this._HideFloatingChildForms();
						Application.DoEvents();
					}

					// The groups were rebuilt by the load, so their controls need the click
					// handlers again.
					foreach (Infragistics.Win.UltraWinTabbedMdi.MdiTabGroup mdiTabGroup in this._mdiManager.TabGroups)
					{
						_RegisterTabGroupDoubleClickEventHandler(mdiTabGroup);
					}

					// The appearance from the constructor is applied again after the load, then
					// highlighting is refreshed.
					this._ApplyTabGroupSettings();

					this._UpdateTabHighlighting();
				}
			}
			finally
			{
				// Runs even when the load throws; the exception still reaches the caller, but the
				// handlers are no longer muted.
				this._isRestoring = false;
			}
		}

		/// <summary>
		/// Relinks a restored child to its parent form through the stored ParentWindowId; only
		/// children with a parent id but no parent window yet are handled.
		/// </summary>
		private void _RestoreChildFormServiceLink(IMdiChildForm childForm)
		{
			if (childForm.ParentWindowId != Guid.Empty && childForm.ParentWindow == IntPtr.Zero)
			{
				// The main form is not initialized during store/refresh.
				if (!PlugIn.MdiParentForm.Form.Visible)
				{
					// The main form is shown first, since the comment above the check notes it may
					// not be initialized yet.
					PlugIn.MdiParentForm.Form.Visible = true;
					Application.DoEvents();
				}

				IMdiChildForm parentForm = this._FindParentForm(childForm);
				if (parentForm != null)
				{
					// The parent is linked first in turn, so a chain of dependents is rebuilt from
					// the top down.
					this._RestoreChildFormServiceLink(parentForm);
					parentForm.RegisterDependingForm(childForm);
					Application.DoEvents();
					parentForm.RestoreParentChildRelationship(childForm);
				}
				else
				{
					Trace.TraceWarning("Unable to restore service link. Parent form cannot be retrieved. Closing child form {0}.", childForm.ServiceIdent);
					// A child whose parent was not restored cannot keep its link, so it is logged
					// and closed.
					childForm.Close();
				}
			}
		}

		/// <summary>
		/// Refreshes the WindowMaximizeActiveTabGroup tool; it does nothing when the tool is
		/// missing or does not implement IToolState.
		/// </summary>
		public void UpdateMaximizeActiveTabGroupState()
		{
			if (PlugIn.MenuProvider.ToolbarsManager.Tools.ContainsKey("WindowMaximizeActiveTabGroup"))
			{
				IToolState _windowMaximizeActiveTabGroupTool = PlugIn.MenuProvider.ToolbarsManager.Tools["WindowMaximizeActiveTabGroup"] as IToolState;
				if (_windowMaximizeActiveTabGroupTool != null)
				{
					// If the tab group is maximized, the maximize option need to be available.
					bool enabled = PlugIn.MdiManager.IsActiveTabGroupMaximized || (PlugIn.MdiManager.DockedChildForms.Length != 0 && PlugIn.MdiManager.HasMultipleTabGroups);
					// Example: not maximized, three docked forms and two groups, so enabled and
					// unchecked; with one group it is disabled. While maximized the tool stays
					// enabled so the user can undo it.
					_windowMaximizeActiveTabGroupTool.Enabled = enabled;
					_windowMaximizeActiveTabGroupTool.Checked = PlugIn.MdiManager.IsActiveTabGroupMaximized;
				}
			}
		}

		/// <summary>
		/// Finds the open form whose WindowId equals the child's ParentWindowId; returns null when
		/// none matches.
		/// </summary>
		private IMdiChildForm _FindParentForm(IMdiChildForm childForm)
		{
			Guid parentFormGuid = childForm.ParentWindowId;
			foreach (IMdiChildForm testForm in this._AllChildForms)
			{
				if (parentFormGuid == testForm.WindowId)
				{
					return testForm;
				}
			}

			return null;
		}

		bool IMdiManager.HideToolWindowsOnStartPage
		{
			get { return this._hideToolWindowsOnStartPage; }
		}

		bool IMdiManager.ShowServiceHierarchyOnTitle
		{
			get { return this._showServiceHierarchyOnTitle; }
		}

		DependentWindowOpenMode IMdiManager.DependentWindowOpenMode
		{
			get { return this._dependentWindowOpenMode; }
		}
		#endregion [IMdiManager Implementation]

		#region [IPlugInManagerRegister Implementation]

		/// <summary>
		/// The MDI client subclasser is hooked at plug-in registration, not in the constructor.
		/// </summary>
		void IPlugInManagerRegister.Register(IPlugInManager plugInManager)
		{
			this._mdiClientSubclasser = new MdiClientSubClasser();
			this._mdiClientSubclasser.Hook();
		}

		#endregion [IPlugInManagerRegister Implementation]

		#region [XML Helpers]

		private string _RemoveConfigVersion(string config)
		{
			return this._ReplaceConfigVersion(config, "vX.X", "v11.1");
		}

		private string _SetConfigVersion(string config)
		{
			return this._ReplaceConfigVersion(config, "v11.1", "vX.X");
		}

		/// <summary>
		/// Replaces assembly + "." + oldVersion with assembly + "." + newVersion for the three
		/// listed assemblies. Example on store: "Infragistics2.Win.v11.1" becomes
		/// "Infragistics2.Win.vX.X"; on restore the change is reversed.
		/// </summary>
		private string _ReplaceConfigVersion(string config, string newVersion, string oldVersion)
		{
			string[] _Assemblies = new string[] { "Infragistics2.Win", "Infragistics2.Win.UltraWinTabbedMdi", "Infragistics2.Shared" };
			foreach (string assembly in _Assemblies)
			{
				config = config.Replace(assembly + "." + oldVersion, assembly + "." + newVersion);
			}
			return config;
		}

		/// <summary>
		/// Recreates the form for a stored tab; with no persisted info the tab gets no form.
		/// </summary>
		private void _mdiManager_RestoreTab(object sender, RestoreTabEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Tab.PersistedInfo as string))
			{
				Form restoredForm = this._RestoreChildForm(e.Tab.PersistedInfo as string) as Form;
				if (restoredForm != null)
				{
					// Layout is suspended here and resumed in Restore after the parent links are
					// back.
					restoredForm.SuspendLayout();
				}

				e.Form = restoredForm;
			}
		}

		/// <summary>
		/// Forms that cannot be stored leave PersistedInfo unset, so their tabs come back without a
		/// form.
		/// </summary>
		private void _mdiManager_StoreTab(object sender, StoreTabEventArgs e)
		{
			IMdiChildForm childForm = e.Tab.Form as IMdiChildForm;
			if (childForm != null && childForm.CanStore)
			{
				MdiChildPersistInfo info = childForm.Store();
				e.Tab.PersistedInfo = info.Serialize();
			}
		}

		private IMdiChildForm _RestoreChildForm(String persistedInfo)
		{
			return this._RestoreChildForm(new MdiChildPersistInfo(persistedInfo));
		}

		/// <summary>
		/// Asks each restore manager plug-in in turn; the first non-null result wins and gets the
		/// stored tab group name and dock position, and null means no manager recognized the info.
		/// </summary>
		private IMdiChildForm _RestoreChildForm(MdiChildPersistInfo persistInfo)
		{
			IMdiChildForm _Result = null;

			foreach (IMdiChildFormRestoreManager manager in PlugIn.GetPlugIns<IMdiChildFormRestoreManager>())
			{
				_Result = manager.Restore(persistInfo);

				if (_Result != null)
				{
					if (persistInfo.ContainsKey("TabGroupName"))
					{
						_Result.TabGroupName = persistInfo["TabGroupName"];
					}
					if (persistInfo.ContainsKey("TabGroupDockPosition"))
					{
						// The stored dock position is parsed by enum name; text that names no
						// TabDockPosition makes Enum.Parse throw.
						_Result.TabGroupDockPosition = (TabDockPosition)Enum.Parse(typeof(TabDockPosition), persistInfo["TabGroupDockPosition"]);
					}
					return _Result;
				}
			}

			return null;
		}

		#endregion [XML Helpers]

		#region [ISettingsSupported Members]

		bool ISettingsSupported.PersistSettingsSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Each setting takes the stored value when it parses, and otherwise a default. Some
		/// defaults depend on the session version: the navigate-home option and hiding tool windows
		/// on the start page default to on from 6.1, hiding inactive forms from 7.0.
		/// </summary>
		void ISettingsSupported.Load(Dictionary<string, string> settings)
		{
			if (settings == null) { return; }

			Version _Version = PlugIn.DRADEREXSessionProxy.Version;
			Version _setOnLastTabClosedNavigateToHomeVersion = new Version("6.1");
			// On a failed parse TryParse writes false into the field, and the else branch then
			// overwrites it with the default.
			if (settings.ContainsKey("OnLastTabClosedNavigateToHome") && bool.TryParse(settings["OnLastTabClosedNavigateToHome"], out this._onLastTabClosedNavigateToHome))
			{
				//Nothing to do.
			}
			else
			{
				this._onLastTabClosedNavigateToHome = (_Version >= _setOnLastTabClosedNavigateToHomeVersion);
			}


			// Example: version 7.0, data container version 8, no legacy UI, stored value false;
			// KeepSetting holds false while the live option becomes true, and Save writes false
			// back.
			if (_Version >= new Version("7.0") && (int)PlugIn.DRADEREXSessionProxy.Parameters.DataContainerVersion < 9 && !this._LegacyUIEnabled)
			{
				// Using the new UI has activated the inverting of the skin setting old services 
				// (old services does not work, if he new skin is active). If there is no datacontainer configuration for 
				// services not usable with the new skin, force the old setting "OpenFormsDocked" 
				// for the skin and save the settings setting:
				this._onLastTabClosedNavigateToHomeKeepSetting = this._onLastTabClosedNavigateToHome;
				this._onLastTabClosedNavigateToHome = true;
			}

			Version _setHideToolWindowsOnStartPageVersion = new Version("6.1");
			if (settings.ContainsKey("HideToolWindowsOnStartPage") && bool.TryParse(settings["HideToolWindowsOnStartPage"], out this._hideToolWindowsOnStartPage))
			{
				//Nothing to do.
			}
			else
			{
				this._hideToolWindowsOnStartPage = (_Version >= _setHideToolWindowsOnStartPageVersion);
			}

			if (settings.ContainsKey("ShowServiceHierarchyOnTitle") && bool.TryParse(settings["ShowServiceHierarchyOnTitle"], out this._showServiceHierarchyOnTitle))
			{
				//Nothing to do.
			}
			else
			{
				this._showServiceHierarchyOnTitle = false;
			}

			if (settings.ContainsKey("HighlightActiveTab") && bool.TryParse(settings["HighlightActiveTab"], out this._highlightActiveTab))
			{
				//Nothing to do.
			}
			else
			{
				this._highlightActiveTab = false;
			}

			int _HighlightActiveTabColor = 0;
			if (settings.ContainsKey("HighlightActiveTabColor") && int.TryParse(settings["HighlightActiveTabColor"], out _HighlightActiveTabColor)
				)
			{
				// The stored integer is an ARGB value. Example: the default colour saves as
				// -16742965, which is 0xFF0085CB, and loads back to the same opaque colour.
				this._highlightActiveTabColor = Color.FromArgb(_HighlightActiveTabColor);
			}
			else
			{
				// Opaque default colour used when nothing valid is stored.
				this._highlightActiveTabColor = Color.FromArgb(0, 133, 203);
			}

			// Named tab group navigation is enabled by default.
			if (settings.ContainsKey("NamedTabGroupNavigationEnabled") && bool.TryParse(settings["NamedTabGroupNavigationEnabled"], out this._namedTabGroupNavigationEnabled))
			{
				//Nothing to do.
			}
			else
			{
				// Named navigation defaults to on, though _NamedTabGroupNavigationEnabled still
				// turns it off under the legacy UI.
				this._namedTabGroupNavigationEnabled = true;
			}

			Version _hideFormsOfInactiveTabsActivationVersion = new Version("7.0");
			if (settings.ContainsKey("HideFormsOfInactiveTabs") && bool.TryParse(settings["HideFormsOfInactiveTabs"], out this._hideFormsOfInactiveTabs))
			{
				//Nothing to do.
			}
			else
			{
				this._hideFormsOfInactiveTabs = (_Version >= _hideFormsOfInactiveTabsActivationVersion);
			}

			int _dependentWindowOpenMode = 0;
			if (settings.ContainsKey("DependentWindowOpenMode") && int.TryParse(settings["DependentWindowOpenMode"], out _dependentWindowOpenMode))
			{
				// The integer is cast directly to the enum.
				this._dependentWindowOpenMode = (DependentWindowOpenMode)_dependentWindowOpenMode;
			}
			else
			{
				this._dependentWindowOpenMode = DependentWindowOpenMode.OpenFormsInCurrentTabGroup;
			}
		}

		/// <summary>
		/// Writes every option as text that Load can parse back; booleans use bool.ToString and
		/// enums their integer value.
		/// </summary>
		Dictionary<string, string> ISettingsSupported.Save()
		{
			Dictionary<string, string> _Result = new Dictionary<string, string>();
			// The same condition as in Load decides which navigate-home value is written, so the
			// value forced in Load is not saved.
			if (PlugIn.DRADEREXSessionProxy.Version >= new Version("7.0") && (int)PlugIn.DRADEREXSessionProxy.Parameters.DataContainerVersion < 9 && !this._LegacyUIEnabled)
			{
                    // Using the new UI has activated the inverting of the skin setting old services 
                    // (old services does not work, if he new skin is active). If there is no datacontainer configuration for 
                    // services not usable with the new skin, force the old setting "OpenFormsDocked" 
                    // for the skin and save the former settings setting:
                    _Result.Add("OnLastTabClosedNavigateToHome", this._onLastTabClosedNavigateToHomeKeepSetting.ToString());
            }
            else
			{
				_Result.Add("OnLastTabClosedNavigateToHome", this._onLastTabClosedNavigateToHome.ToString());
			}
			_Result.Add("HideToolWindowsOnStartPage", this._hideToolWindowsOnStartPage.ToString());
			_Result.Add("ShowServiceHierarchyOnTitle", this._showServiceHierarchyOnTitle.ToString());
			_Result.Add("HighlightActiveTab", this._highlightActiveTab.ToString());
			_Result.Add("HighlightActiveTabColor", this._highlightActiveTabColor.ToArgb().ToString());
			_Result.Add("NamedTabGroupNavigationEnabled", this._namedTabGroupNavigationEnabled.ToString());
			_Result.Add("HideFormsOfInactiveTabs", this._hideFormsOfInactiveTabs.ToString());
			_Result.Add("DependentWindowOpenMode", ((int)this._dependentWindowOpenMode).ToString());

			return _Result;
		}

		bool ISettingsSupported.UIControlSupported
		{
			// The settings page is offered only for session versions of 4.2 and later.
			get { return PlugIn.DRADEREXSessionProxy.Version >= new System.Version(4, 2, 0, 0); }
		}

		/// <summary>
		/// Builds the page again when it is missing or disposed, and fills it from the current
		/// fields on each read.
		/// </summary>
		Control ISettingsSupported.UIControl
		{
			get
			{
				if (this._mdiManagerSettingsControl == null || this._mdiManagerSettingsControl.IsDisposed)
				{
					this._mdiManagerSettingsControl = new MdiManagerSettingsControl();
				}

				this._DiscardUIChanges();

				return this._mdiManagerSettingsControl;
			}
		}

		string ISettingsSupported.UIControlCaption
		{
			get { return Strings.Workspace; }
		}

		int ISettingsSupported.UIControlMergeOrder
		{
			get { return 9; }
		}

		Image ISettingsSupported.UIControlIcon
		{
			get { return Properties.Resources.ArrangeWindows; }
		}

		void ISettingsSupported.ApplyUIChanges()
		{
			if (this._mdiManagerSettingsControl != null)
			{
				this._onLastTabClosedNavigateToHome = this._mdiManagerSettingsControl.WindowOnLastTabClosedNavigateToHome;
				this._hideToolWindowsOnStartPage = this._mdiManagerSettingsControl.HideToolWindowsOnStartPage;
                this._showServiceHierarchyOnTitle = this._mdiManagerSettingsControl.ShowServiceHierarchyOnTitle;
                this._highlightActiveTab = this._mdiManagerSettingsControl.HighlightActiveTab;
				this._highlightActiveTabColor = this._mdiManagerSettingsControl.HighlightActiveTabColor;
				// The page's OpenFormsDocked option maps to named tab group navigation and is
				// taken over only outside the legacy UI.
				if (!this._LegacyUIEnabled)
				{
					// Named navigation is applied only outside the legacy UI; under it the stored
					// value stays unchanged.
					this._namedTabGroupNavigationEnabled = this._mdiManagerSettingsControl.OpenFormsDocked;
				}
				this._hideFormsOfInactiveTabs = this._mdiManagerSettingsControl.HideFormsOfInactiveTabs;
				this._dependentWindowOpenMode = this._mdiManagerSettingsControl.DependentWindowOpenMode;

				this._UpdateTabHighlighting();
			}
		}

		void ISettingsSupported.DiscardUIChanges()
		{
			this._DiscardUIChanges();
		}

		/// <summary>
		/// Copies the current fields back into the page, which resets any edits the user made
		/// there.
		/// </summary>
		private void _DiscardUIChanges()
		{
			if (this._mdiManagerSettingsControl != null)
			{
				this._mdiManagerSettingsControl.WindowOnLastTabClosedNavigateToHome = this._onLastTabClosedNavigateToHome;
				this._mdiManagerSettingsControl.HideToolWindowsOnStartPage = this._hideToolWindowsOnStartPage;
                this._mdiManagerSettingsControl.ShowServiceHierarchyOnTitle = this._showServiceHierarchyOnTitle;
                this._mdiManagerSettingsControl.HighlightActiveTab = this._highlightActiveTab;
				this._mdiManagerSettingsControl.HighlightActiveTabColor = this._highlightActiveTabColor;
				if (!this._LegacyUIEnabled)
				{
					this._mdiManagerSettingsControl.OpenFormsDocked = this._namedTabGroupNavigationEnabled;
				}
				else
				{
					// Under the legacy UI the page shows the option as off, matching
					// _NamedTabGroupNavigationEnabled.
					this._mdiManagerSettingsControl.OpenFormsDocked = false;
				}
				this._mdiManagerSettingsControl.HideFormsOfInactiveTabs = this._hideFormsOfInactiveTabs;
				this._mdiManagerSettingsControl.DependentWindowOpenMode = this._dependentWindowOpenMode;

				// A page found disposed is dropped, so the next UIControl read builds a new one.
				if (this._mdiManagerSettingsControl.IsDisposed)
				{
					this._mdiManagerSettingsControl = null;
				}
			}
		}

		#endregion [ISettingsSupported Members]

		#region [IParamSupported Members]

		/// <summary>
		/// Parameter names are matched case-insensitively.
		/// </summary>
		bool IParamSupported.ContainsParam(string param)
		{
			if (string.IsNullOrEmpty(param)) return false;

			switch (param.ToLowerInvariant())
			{
				case "namedtabgroupnavigationenabled":
					return true;
				case "isrestoring":
					return true;
				default:
					return false;
			}
		}
		string IParamSupported.GetParam(string param, string defaultValue)
		{
			if (string.IsNullOrEmpty(param)) return defaultValue;

			switch (param.ToLowerInvariant())
			{
				case "namedtabgroupnavigationenabled":
					// Returns the stored setting, not the legacy-adjusted value that
					// IMdiManager.NamedTabGroupNavigationEnabled returns.
					return this._namedTabGroupNavigationEnabled.ToString();
				case "isrestoring":
					return this._isRestoring.ToString();
				default:
					return defaultValue;
			}
		}
		#endregion [IParamSupported Members]

		/// <summary>
		/// Posts the event to the UI thread, so it is sent after the current activation finishes
		/// and never stops the processor chain.
		/// </summary>
		bool IBrowserDocumentProcessor.ActivateDocument(IMdiChildForm browser)
		{
			PlugIn.MdiParentForm.Form.BeginInvoke((Action)(() =>
			{
				this._SendExternalEvent(DocumentActivatedEventId, browser);
			}));

			// Don't stop other processors in chain
			return true;
		}

		/// <summary>
		/// Same pattern for a processed document: the event is posted and true lets later
		/// processors run.
		/// </summary>
		bool IBrowserDocumentProcessor.ProcessDocument(IMdiChildForm browser)
		{
			PlugIn.MdiParentForm.Form.BeginInvoke((Action)(() =>
			{
				this._SendExternalEvent(DocumentProcessedEventId, browser);
			}));

			// Don't stop other processors in chain
			return true;
		}
		/// <summary>
		/// Same pattern for a closed document.
		/// </summary>
		bool IBrowserDocumentProcessor.CloseDocument(IMdiChildForm browser)
		{
			PlugIn.MdiParentForm.Form.BeginInvoke((Action)(() =>
			{
				this._SendExternalEvent(DocumentClosedEventId, browser);
			}));

			// Don't stop other processors in chain
			return true;
		}

		/// <summary>
		/// Builds and sends an external event. The id is lower-cased and paired with a new GUID in
		/// braced format; document details are added only for a non-null browser while the session
		/// is not exiting. Any failure is logged as information and nothing is thrown.
		/// </summary>
		private void _SendExternalEvent(string @event, IMdiChildForm browser)
		{
			try
			{
				ExternalEventData _eventData = new ExternalEventData(@event.ToLowerInvariant(), Guid.NewGuid().ToString("b"));

				if (browser != null && !PlugIn.DRADEREXSessionProxy.IsExiting)
				{
					_eventData.Add("TypeName", browser.GetType().Name);
					_eventData.Add("WindowId", browser.WindowId.ToString("d"));
					_eventData.Add("Address", browser.Address);
					_eventData.Add("Floating", browser.Floating.ToString());
					// A close event also carries the form that is active at the time it is sent.
					if (@event == MdiManager.DocumentClosedEventId)
					{
						IMdiChildForm activeDocumentBrowser = this._ActiveMdiChildForm;
						if (activeDocumentBrowser != null)
						{
							_eventData.Add("ActiveDocument.WindowId", activeDocumentBrowser.WindowId.ToString("d"));
							_eventData.Add("ActiveDocument.Address", activeDocumentBrowser.Address);
							_eventData.Add("ActiveDocument.Floating", activeDocumentBrowser.Floating.ToString());
							if (activeDocumentBrowser.Form.IsHandleCreated)
							{
								// Handles are written as "0x" plus lowercase hex, for example
								// 0x1a2b, and only once the form's handle exists.
								_eventData.Add("ActiveDocument.Handle", "0x" + ((IWin32Window)activeDocumentBrowser).Handle.ToString("x"));
							}
						}
					}
					else if ((@event == MdiManager.DocumentActivatedEventId || @event == MdiManager.DocumentProcessedEventId))
					{
						if (browser.Form.IsHandleCreated)
						{
							// Activated and processed events carry the form's handle and, for
							// browser forms with a document, that document's window handle.
							_eventData.Add("Handle", "0x" + ((IWin32Window)browser).Handle.ToString("x"));

							IMdiChildBrowserForm browserChildForm = browser as IMdiChildBrowserForm;
							if (browserChildForm != null)
							{
								IAMSDocument document = browserChildForm.CurrentDRADEREXDocument;
								if (document != null)
								{
									_eventData.Add("draderexDocumentHandle", "0x" + document.GetWindowHandle().ToString("x"));
								}
							}
						}
					}
					else
					{
						// Any other id ends in the catch below, so no event is sent for it.
						throw new NotSupportedException("Event id " + @event + " is not supported.");
					}
				}

				((IAMSSessionCallbackInternal)PlugIn.MdiParentForm).ProcessExternalEventInternal(@event.ToLowerInvariant(), _eventData);
			}
			catch (Exception _ex)
			{
				// Failures are logged, not rethrown, because the events are sent from posted calls
				// on the UI thread.
				PlugIn.DiagnosticsManager.LogInformation(string.Format("Error on {0}\r\n{1}", @event, _ex));
			}
		}

		#region [NativeMethods]
		/// <summary>
		/// Some methodes that need to be some how else in future.
		/// </summary>
		private static class UnsafeNativeMethods
		{
			/// <summary>
			/// Check, if a window is the child window of another window.
			/// </summary>
			/// <param name="hWndParent">The parent window.</param>
			/// <param name="hwnd">The child window to check.</param>
			/// <returns>true, if the window is child of the parent. Otherwise false.</returns>
			[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
			public static extern bool IsChild(IntPtr hWndParent, IntPtr hwnd);
		}
		#endregion

		/// <summary>
		/// Define delegate signature 
		/// </summary>		
		private delegate void _RegisterTabGroupDoubleClickEventHandlerDelegate(MdiTabGroup group);
	}

}
