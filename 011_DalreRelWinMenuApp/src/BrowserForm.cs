using System;
using System.Drawing;
using System.Windows.Forms;
using AxSHDocVw;
using DRADEREX.Win32;
using DalreRel.Win.MenuApp.Browser;
using DalreRel.Win.MenuApp.Interfaces;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp
{
	/// <summary>
	/// The shell's browser window (MDI child). It shows HTML pages in the web browser control; a DRADEREX link
	/// (draderex:, amsdoc:) opens the service window through the session and hosts it as a child window.
	/// </summary>
	public class BrowserForm : MdiChildBrowserFormBase, IMdiChildBrowserForm
	{
		private IAMSSession _draderexSession;
		private WebBrowserUserControl _webBrowserUserControl;
		private BrowserFormHtmlContainerExtension _htmlContainerExtension;
		private Control _serviceWindow;
		private ServiceDocument _serviceDocument;
		private bool _canNavigateBack;
		private bool _canNavigateForward;

		public BrowserForm(IAMSSession draderexSession, IntPtr parentWindow, bool floating) : base(parentWindow, floating)
		{
			_draderexSession = draderexSession;
			_htmlContainerExtension = new BrowserFormHtmlContainerExtension(this);
			_webBrowserUserControl = new WebBrowserUserControl();
			_webBrowserUserControl.Dock = DockStyle.Fill;
			this.Controls.Add(_webBrowserUserControl);

			AxWebBrowser webBrowser = _webBrowserUserControl.WebBrowser;
			webBrowser.BeforeNavigate2 += this.WebBrowser_BeforeNavigate2;
			webBrowser.NavigateComplete2 += this.WebBrowser_NavigateComplete2;
			webBrowser.NavigateError += this.WebBrowser_NavigateError;
			webBrowser.DocumentComplete += this.WebBrowser_DocumentComplete;
			webBrowser.TitleChange += this.WebBrowser_TitleChange;
			webBrowser.CommandStateChange += this.WebBrowser_CommandStateChange;
			this.TextSize = (TextSize)PlugIn.GetPlugIn<ISettingsProvider>().LocalSettings.BrowserForm_Zoom;
		}

		public static IMdiChildForm Restore(MdiChildPersistInfo persistInfo)
		{
			return MdiChildBrowserFormBase.Restore(persistInfo, null);
		}

		protected override string StringResourceName
		{
			get { return "Resources.MenuStrings"; }
		}

		protected override string XmlMenuResourceName
		{
			get { return "Menu_BrowserForm.xml"; }
		}

		#region Navigation
		public override void Navigate(string url)
		{
			_webBrowserUserControl.WebBrowser.Navigate(url);
		}

		public void Navigate(string url, bool newWindow)
		{
			if (newWindow)
				PlugIn.MdiParentForm.BrowserNavigate(url, BrowserNavigateFlag.NewWindow);
			else
				Navigate(url);
		}

		public bool CanNavigateBack { get { return _canNavigateBack; } }

		public bool CanNavigateForward { get { return _canNavigateForward; } }

		public void GoBack()
		{
			if (_canNavigateBack)
				_webBrowserUserControl.WebBrowser.GoBack();
		}

		public void GoForward()
		{
			if (_canNavigateForward)
				_webBrowserUserControl.WebBrowser.GoForward();
		}

		public void Stop()
		{
			_webBrowserUserControl.WebBrowser.Stop();
			ToolbarsManager.Tools["ViewStop"].Enabled = false;
		}

		/// <summary>
		/// A service window is opened anew on its link, a page is reloaded; a refresh processor that asks for a
		/// new navigation gets it.
		/// </summary>
		public void RefreshBrowser()
		{
			if (_serviceWindow != null || PlugIn.MdiParentForm.GetBrowserRefreshState(this) == BrowserRefreshState.MustNavigate)
				_OpenService(this.Address);
			else
				_webBrowserUserControl.WebBrowser.Refresh();
		}

		private void WebBrowser_BeforeNavigate2(object sender, DWebBrowserEvents2_BeforeNavigate2Event e)
		{
			string url = (string)e.uRL;
			bool cancel = false;
			BeforeNavigate(url, (string)e.targetFrameName, BrowserLegacyRedirection.LegacyBrowser,
				PlugIn.DRADEREXSessionProxy.GetConfigParamBool("", "BROWSER_DENIED_OPEN_EXTERNAL", false), () => cancel = true);
			e.cancel = cancel;
			if (!cancel)
			{
				ResetDocumentStates();
				if (DRADEREXHelper.IsDRADEREXLink(url))
					_OpenService(url);
				else
					_CloseService();
			}
		}

		/// <summary>
		/// Opens the service of the link through the session and takes its window in as a child window of this
		/// form, in place of the one shown before. The session opens nothing for a service the user may not start.
		/// </summary>
		private void _OpenService(string url)
		{
			IntPtr hwnd;
			if (!_draderexSession.OpenLink(url, this.Handle, out hwnd) || hwnd == IntPtr.Zero)
				throw new InvalidOperationException(string.Format("The service of '{0}' could not be opened. {1}", url, _draderexSession.GetLastErrorMessage()));
			_CloseService();
			_serviceWindow = Control.FromHandle(hwnd);
			Form serviceForm = _serviceWindow as Form;
			if (serviceForm != null)
			{
				serviceForm.TopLevel = false;
				serviceForm.FormBorderStyle = FormBorderStyle.None;
			}
			_serviceWindow.Dock = DockStyle.Fill;
			this.Controls.Add(_serviceWindow);
			_serviceWindow.BringToFront();
			_serviceWindow.Visible = true;
			_serviceDocument = new ServiceDocument(_draderexSession, _serviceWindow);
			_webBrowserUserControl.Visible = false;
			this.Title = _serviceWindow.Text;
		}

		private void _CloseService()
		{
			if (_serviceWindow == null)
				return;
			this.Controls.Remove(_serviceWindow);
			_serviceWindow.Dispose();
			_serviceWindow = null;
			_serviceDocument = null;
			_webBrowserUserControl.Visible = true;
		}

		private void WebBrowser_NavigateComplete2(object sender, DWebBrowserEvents2_NavigateComplete2Event e)
		{
			mshtml.ICustomDoc document = _webBrowserUserControl.WebBrowser.Document as mshtml.ICustomDoc;
			if (document != null)
				document.SetUIHandler(_htmlContainerExtension);
			this.Address = (string)e.uRL;
			if (!Floating)
				OnNavigateCompleted(this.Address);
		}

		private void WebBrowser_NavigateError(object sender, DWebBrowserEvents2_NavigateErrorEvent e)
		{
			ToolbarsManager.Tools["ViewStop"].Enabled = false;
			if (!Floating)
				OnNavigateError((string)e.uRL);
		}

		private void WebBrowser_DocumentComplete(object sender, DWebBrowserEvents2_DocumentCompleteEvent e)
		{
			ToolbarsManager.Tools["ViewStop"].Enabled = false;
			if (!Floating)
				OnDocumentCompleted();
		}

		private void WebBrowser_TitleChange(object sender, DWebBrowserEvents2_TitleChangeEvent e)
		{
			// A service window keeps its own caption.
			if (_serviceWindow == null)
				this.Title = e.text;
		}

		private void WebBrowser_CommandStateChange(object sender, DWebBrowserEvents2_CommandStateChangeEvent e)
		{
			if (e.command == (int)SHDocVw.CommandStateChangeConstants.CSC_NAVIGATEBACK)
				_canNavigateBack = e.enable;
			else if (e.command == (int)SHDocVw.CommandStateChangeConstants.CSC_NAVIGATEFORWARD)
				_canNavigateForward = e.enable;
			if (!Floating)
				OnCommandStateChanged();
		}
		#endregion Navigation

		#region Text size
		public TextSize TextSize
		{
			get
			{
				object zoomIn = null;
				object zoomOut = null;
				_webBrowserUserControl.WebBrowser.ExecWB(SHDocVw.OLECMDID.OLECMDID_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref zoomIn, ref zoomOut);
				return (TextSize)(int)zoomOut;
			}
			set
			{
				object zoomIn = (int)value;
				object zoomOut = null;
				_webBrowserUserControl.WebBrowser.ExecWB(SHDocVw.OLECMDID.OLECMDID_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref zoomIn, ref zoomOut);
				PlugIn.GetPlugIn<ISettingsProvider>().LocalSettings.BrowserForm_Zoom = (int)value;
			}
		}

		public bool TextSizeAvailable { get { return _serviceWindow == null; } }

		/// <summary>
		/// Steps to the next larger text size; after the largest it starts again at the smallest.
		/// </summary>
		public void IncreaseTextSize()
		{
			if (TextSizeAvailable)
				this.TextSize = (this.TextSize == TextSize.Largest) ? TextSize.Smallest : this.TextSize + 1;
		}
		#endregion Text size

		#region Document
		public TDocument GetCurrentDocument<TDocument>() where TDocument : class
		{
			if (_serviceDocument != null)
				return _serviceDocument as TDocument;
			return _webBrowserUserControl.WebBrowser.Document as TDocument;
		}

		public IAMSDocument CurrentDRADEREXDocument { get { return _serviceDocument; } }

		public string[] GetTitlePath()
		{
			return new[] { this.Text };
		}

		/// <summary>
		/// Files dropped on the service window are handed to the session for that window.
		/// </summary>
		public void RegisterDropTarget(IntPtr hwnd, bool register)
		{
			Control target = Control.FromHandle(hwnd);
			if (target == null)
				return;
			target.AllowDrop = register;
			target.DragEnter -= this.DropTarget_DragEnter;
			target.DragDrop -= this.DropTarget_DragDrop;
			if (register)
			{
				target.DragEnter += this.DropTarget_DragEnter;
				target.DragDrop += this.DropTarget_DragDrop;
			}
		}

		private void DropTarget_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void DropTarget_DragDrop(object sender, DragEventArgs e)
		{
			Control target = (Control)sender;
			Point p = target.PointToClient(new Point(e.X, e.Y));
			_draderexSession.InitiateDragDropOperation(target.Handle, p.X, p.Y, (string[])e.Data.GetData(DataFormats.FileDrop));
		}

		public void RegisterAsBrowser()
		{
			_webBrowserUserControl.WebBrowser.RegisterAsBrowser = true;
		}
		#endregion Document

		#region Store, menu
		protected override void Store(MdiChildPersistInfo persistInfo)
		{
			base.Store(persistInfo);
			persistInfo.Add("Address", this.Address);
		}

		public override bool CanStore
		{
			get
			{
				foreach (var browserFormStoreHandler in PlugIn.GetPlugIns<IBrowserFormStoreHandler>())
				{
					var result = browserFormStoreHandler.CanStore(this);
					if (result == BrowserFormStoreState.Allow)
						break;
					if (result == BrowserFormStoreState.Disallow)
						return false;
				}
				return true;
			}
		}

		public override void ToolbarsManager_ToolClick(IToolbarsManager toolbarsManager, ITool tool)
		{
			if (tool.Key == "FileNewWindow" && this.Enabled && PlugIn.MdiManager.ActiveMdiChildForm == this)
			{
				Navigate(this.Address, true);
				return;
			}
			// the service window's tools (Menu_BrowserForm.xml, toolbar Service) are commands of its document
			if (_serviceDocument != null && this.ToolbarsManager["Service"].Tools.ContainsKey(tool.Key))
			{
				_serviceDocument.InvokeCommand(MenuClass.Command, tool.Key, 0, null, false);
				return;
			}
			base.ToolbarsManager_ToolClick(toolbarsManager, tool);
		}
		#endregion Store, menu

		/// <summary>
		/// The DRADEREX document of a hosted service window: its window, its menus (the session's menus of that
		/// name) and its commands. The engine stand-in gives no document object of its own.
		/// </summary>
		private class ServiceDocument : IAMSDocument
		{
			private IAMSSession _draderexSession;
			private Control _window;

			public ServiceDocument(IAMSSession draderexSession, Control window)
			{
				_draderexSession = draderexSession;
				_window = window;
			}

			public IntPtr GetWindowHandle()
			{
				return _window.IsDisposed ? IntPtr.Zero : _window.Handle;
			}

			public int GetMdiMenus(string pszMenuName, string pszCargo, MenuEntry[] pvMenu, ref int pcEntries)
			{
				return _draderexSession.GetMenus(pszMenuName, pvMenu, ref pcEntries);
			}

			/// <summary>
			/// A service entry opens its service as a link the engine passes to the shell; any other command
			/// goes to the service window.
			/// </summary>
			public void InvokeCommand(MenuClass nClass, string cItem, int nCargo, string pCargo, bool lCheckOnly)
			{
				if (lCheckOnly)
					return;
				if (nClass == MenuClass.Service || nClass == MenuClass.MenuClassUrl)
					((IAMSSessionCallback)PlugIn.MdiParentForm).OpenLinkInNewWindow("draderex:" + cItem, IntPtr.Zero);
				else
					_draderexSession.SendServiceValue(GetWindowHandle(), cItem);
			}
		}
	}
}
