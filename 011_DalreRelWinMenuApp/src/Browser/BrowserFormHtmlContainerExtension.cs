/*
 * Customizes a hosted web browser control through the MSHTML host callbacks IDocHostUIHandler and
 * IOleCommandTarget, with one instance per browser form. Most callbacks return E_NOTIMPL or
 * S_FALSE, so the browser keeps its default behavior. GetHostInfo sets the border, scrollbar,
 * script and theme flags, and Exec turns one command into a refresh of the active browser form.
 * GetExternal gives script a new External object whose DRADEREX property asks the
 * IBrowserScriptBridgeFactory plug-in for a bridge bound to the form passed to the constructor.
 */
using System;
using System.Runtime.InteropServices;
using DalreRel.Win.MenuApp.Browser;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using static syneNor.Win32.Interop.Ole32;

namespace DalreRel.Win.MenuApp.Browser
{
	public class BrowserFormHtmlContainerExtension : UnsafeNativeMethods.IDocHostUIHandler, UnsafeNativeMethods.IOleCommandTarget
	{
		/// <summary>
		/// Form this handler was created for; it is passed on to every External object, so script
		/// bridges are bound to it.
		/// </summary>
		private IMdiChildForm _browser;

		private const int OLECMDERR_E_NOTSUPPORTED = -2147221248;
		private const int OLECMDERR_E_UNKNOWNGROUP = -2147221244;

		private const int DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 0x10;
		private const int DOCHOSTUIFLAG_FLAT_SCROLLBAR = 0x80;
		private const int DOCHOSTUIFLAG_THEME = 0x40000;
		private const int DOCHOSTUIFLAG_NOTHEME = 0x80000;
		private const int DOCHOSTUIFLAG_NO3DOUTERBORDER = 0x200000;

		internal BrowserFormHtmlContainerExtension(IMdiChildForm browser)
		{
			_browser = browser;
		}

		/// <summary>
		/// Reports every command group as unknown, whatever pguidCmdGroup holds.
		/// </summary>
		int UnsafeNativeMethods.IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, int cCmds, UnsafeNativeMethods.OLECMD prgCmds, IntPtr pCmdText)
		{
			return OLECMDERR_E_UNKNOWNGROUP;
		}

		int UnsafeNativeMethods.IOleCommandTarget.Exec(ref Guid pguidCmdGroup, int nCmdID, int nCmdExecOpt, object[] pvaIn, int pvaOut)
		{
			// Only this one group and command ID pair is handled. It refreshes the active MDI
			// child, which is not necessarily _browser, and returns 0 even when the active child
			// is not a browser form.
			if (pguidCmdGroup == new Guid("f38bc242-b950-11d1-8918-00c04fc2c836") && nCmdID == 6042)
			{
				if (PlugIn.MdiManager.ActiveMdiChildForm is IMdiChildBrowserForm)
					((IMdiChildBrowserForm)PlugIn.MdiManager.ActiveMdiChildForm).RefreshBrowser();
				return 0;
			}
			return OLECMDERR_E_NOTSUPPORTED;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.EnableModeless(bool fEnable)
		{
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.GetOptionKeyPath(out string pchKey, int dw)
		{
			pchKey = null;
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.TranslateAccelerator(ref UnsafeNativeMethods.MSG lpMsg, ref Guid pguidCmdGroup, int nCmdID)
		{
			// S_FALSE tells the browser the host did not handle the key, so default accelerator
			// processing runs.
			return UnsafeNativeMethods.HRESULT.S_FALSE;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.FilterDataObject(System.Windows.Forms.IDataObject pDO, out System.Windows.Forms.IDataObject ppDORet)
		{
			ppDORet = null;
			return UnsafeNativeMethods.HRESULT.S_FALSE;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.OnFrameWindowActivate(bool fActivate)
		{
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.UpdateUI()
		{
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.ShowContextMenu(int dwID, ref UnsafeNativeMethods.POINT ppt, object pcmdtReserved, object pdispReserved)
		{
			// S_FALSE leaves the browser's own context menu in place.
			return UnsafeNativeMethods.HRESULT.S_FALSE;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.TranslateUrl(int dwTranslate, string pchURLIn, out string ppchURLOut)
		{
			ppchURLOut = null;
			return UnsafeNativeMethods.HRESULT.S_FALSE;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.ShowUI(int dwID,
				UnsafeNativeMethods.IOleInPlaceActiveObject pActiveObject,
				UnsafeNativeMethods.IOleCommandTarget pCommandTarget, UnsafeNativeMethods.IOleInPlaceFrame pFrame,
				UnsafeNativeMethods.IOleInPlaceUIWindow pDoc)
		{
			return UnsafeNativeMethods.HRESULT.S_FALSE;
		}

		/// <summary>
		/// COM-visible so script can reach it through window.external. Each read of DRADEREX
		/// creates a new bridge instead of caching one.
		/// </summary>
		[ComVisible(true)]
		[Guid("7069B371-B0CB-4ade-B89B-682234F147B7")]
		public class External
		{
			private IMdiChildForm _browser;

			internal External(IMdiChildForm browser)
			{
				_browser = browser;
			}

			public object DRADEREX
			{
				get { return PlugIn.GetPlugIn<IBrowserScriptBridgeFactory>().CreateBrowserScriptBridge(_browser); }
			}
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.GetExternal(out object ppDispatch)
		{
			// A new External is created on each call.
			ppDispatch = new External(_browser);
			return UnsafeNativeMethods.HRESULT.S_OK;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.ResizeBorder(ref UnsafeNativeMethods.RECT prcBorder, UnsafeNativeMethods.IOleInPlaceUIWindow pUIWindow, bool fRameWindow)
		{
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.GetDropTarget(UnsafeNativeMethods.IDropTarget pDropTarget, out UnsafeNativeMethods.IDropTarget ppDropTarget)
		{
			ppDropTarget = null;
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.GetHostInfo(ref UnsafeNativeMethods.DOCHOSTUIINFO pInfo)
		{
			pInfo.dwDoubleClick = 0;
			// Example: 0x200000 | 0x10 | 0x80 gives 0x200090. With visual styles on, THEME makes
			// it 0x240090; otherwise NOTHEME makes it 0x280090, so the two theme flags are never
			// set together.
			pInfo.dwFlags = DOCHOSTUIFLAG_NO3DOUTERBORDER | DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE;
			pInfo.dwFlags |= DOCHOSTUIFLAG_FLAT_SCROLLBAR;
			if (System.Windows.Forms.Application.RenderWithVisualStyles)
				pInfo.dwFlags |= DOCHOSTUIFLAG_THEME;
			else
				pInfo.dwFlags |= DOCHOSTUIFLAG_NOTHEME;
			return UnsafeNativeMethods.HRESULT.S_OK;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.HideUI()
		{
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

		UnsafeNativeMethods.HRESULT UnsafeNativeMethods.IDocHostUIHandler.OnDocWindowActivate(bool fActivate)
		{
			return UnsafeNativeMethods.HRESULT.E_NOTIMPL;
		}

	}
}
