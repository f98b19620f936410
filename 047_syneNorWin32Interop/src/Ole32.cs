/*
 * Declares ole32 entry points, the flags for registering in the running object table, and the
 * Win32 structures and COM interfaces that a managed host uses to embed an OLE in-place document
 * and answer its callbacks. The interfaces are marked ComImport and IUnknown-based, so the runtime
 * reaches each method through the vtable slot given by its declaration order, not by its name.
 * Most methods use PreserveSig, so their HRESULTs come back as plain values. RECT.ToClient is the
 * only method with a body, and it calls User32.ScreenToClient with this file's POINT.
 */
namespace syneNor.Win32.Interop
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	public static class Ole32
	{
		/// <summary>
		/// grfFlags of IRunningObjectTable.Register.
		/// </summary>
		[Flags]
		public enum ROTFLAGS
		{
			/// <summary>
			/// These are bit flags that combine by bitwise OR, so passing both gives 0x3.
			/// </summary>
			ROTFLAGS_REGISTRATIONKEEPSALIVE = 0x1,
			ROTFLAGS_ALLOWANYCLIENT = 0x2,
		}

		public static class UnsafeNativeMethods
		{
			// ReSharper disable InconsistentNaming

			[DllImport("ole32.dll", CharSet = CharSet.Unicode)]
			public static extern IntPtr CoLoadLibrary(string lpszLibName, bool bAutoFree);

			[DllImport("ole32.dll")]
			public static extern void CoFreeLibrary(IntPtr hInst);

			[DllImport("ole32.dll")]
			public static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable pprot);

			[DllImport("ole32.dll", CharSet = CharSet.Unicode)]
			public static extern int CreateFileMoniker(string lpszPathName, out IMoniker ppmk);

			public enum HRESULT
			{
				S_OK = 0,
				S_FALSE = 1,
				/// <summary>
				/// 0x80004001 is larger than int.MaxValue, so the cast needs unchecked; the
				/// member's value is -2147467263.
				/// </summary>
				E_NOTIMPL = unchecked((int)0x80004001),
			}

			/// <summary>
			/// The sequential layout of four ints matches the native RECT, so it can be passed by
			/// ref or out to user32 and COM methods; width is right minus left and height is bottom
			/// minus top.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public struct RECT
			{
				public int left;
				public int top;
				public int right;
				public int bottom;

				/// <summary>
				/// The rectangle, given in screen coordinates, in the client coordinates of hWnd.
				/// </summary>
				public Rectangle ToClient(IntPtr hWnd)
				{
					// Only the top-left corner is converted, because converting coordinates does
					// not change the size. For example, a screen rect (100,50)-(400,250) in a
					// window whose client origin is at screen (80,30) gives
					// Rectangle(20,20,300,200).
					var p = new POINT { x = this.left, y = this.top };
					User32.UnsafeNativeMethods.ScreenToClient(hWnd, ref p);
					return new Rectangle(p.x, p.y, this.right - this.left, this.bottom - this.top);
				}
			}

			[StructLayout(LayoutKind.Sequential)]
			public struct POINT
			{
				public int x;
				public int y;
			}

			[StructLayout(LayoutKind.Sequential)]
			public struct MSG
			{
				public IntPtr hwnd;
				public int message;
				/// <summary>
				/// wParam and lParam are IntPtr so that the struct keeps the native pointer-sized
				/// layout in both 32-bit and 64-bit processes.
				/// </summary>
				public IntPtr wParam;
				public IntPtr lParam;
				public int time;
				public POINT pt;
			}

			/// <summary>
			/// OLECMD is a class rather than a struct, so the marshaller passes it by reference as
			/// a pointer to one cmdID/cmdf pair, and [In, Out] copies cmdf back to the caller.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public class OLECMD
			{
				public int cmdID;
				public int cmdf;
			}

			[StructLayout(LayoutKind.Sequential)]
			public struct DOCHOSTUIINFO
			{
				public int cbSize;
				public int dwFlags;
				public int dwDoubleClick;
				/// <summary>
				/// These are raw pointers, so the marshaller copies no strings for them in either
				/// direction.
				/// </summary>
				public IntPtr pchHostCss;
				public IntPtr pchHostNS;
			}

			/// <summary>
			/// Keep the declaration order unchanged, because each method is bound to the slot after
			/// IUnknown's three that its position gives. The Guid must equal the native IID for
			/// QueryInterface to match. Every method uses PreserveSig, so an implementer answers
			/// with a HRESULT member such as S_FALSE or E_NOTIMPL instead of throwing.
			/// </summary>
			[ComImport]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			[Guid("BD3F23C0-D43E-11CF-893B-00AA00BDCE1A")]
			public interface IDocHostUIHandler
			{
				[PreserveSig]
				HRESULT ShowContextMenu(int dwID, ref POINT ppt, [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved, [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);
				[PreserveSig]
				HRESULT GetHostInfo(ref DOCHOSTUIINFO pInfo);
				[PreserveSig]
				HRESULT ShowUI(int dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget, IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc);
				[PreserveSig]
				HRESULT HideUI();
				[PreserveSig]
				HRESULT UpdateUI();
				[PreserveSig]
				HRESULT EnableModeless(bool fEnable);
				[PreserveSig]
				HRESULT OnDocWindowActivate(bool fActivate);
				[PreserveSig]
				HRESULT OnFrameWindowActivate(bool fActivate);
				[PreserveSig]
				HRESULT ResizeBorder(ref RECT prcBorder, IOleInPlaceUIWindow pUIWindow, bool fRameWindow);
				[PreserveSig]
				HRESULT TranslateAccelerator(ref MSG lpMsg, ref Guid pguidCmdGroup, int nCmdID);
				[PreserveSig]
				HRESULT GetOptionKeyPath([MarshalAs(UnmanagedType.LPWStr)] out string pchKey, int dw);
				[PreserveSig]
				HRESULT GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget);
				[PreserveSig]
				HRESULT GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);
				[PreserveSig]
				HRESULT TranslateUrl(int dwTranslate, [MarshalAs(UnmanagedType.LPWStr)] string pchURLIn, [MarshalAs(UnmanagedType.LPWStr)] out string ppchURLOut);
				[PreserveSig]
				HRESULT FilterDataObject(System.Windows.Forms.IDataObject pDO, out System.Windows.Forms.IDataObject ppDORet);
			}

			[ComImport]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			[Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
			public interface IOleCommandTarget
			{
				[PreserveSig]
				int QueryStatus(ref Guid pguidCmdGroup, int cCmds, [In, Out] OLECMD prgCmds, [In, Out] IntPtr pCmdText);
				[PreserveSig]
				int Exec(ref Guid pguidCmdGroup, int nCmdID, int nCmdExecOpt, [In, MarshalAs(UnmanagedType.LPArray)] object[] pvaIn, int pvaOut);
			}

			[ComImport]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			[Guid("00000117-0000-0000-C000-000000000046")]
			public interface IOleInPlaceActiveObject
			{
				[PreserveSig]
				int GetWindow(out IntPtr hwnd);
				/// <summary>
				/// Methods without PreserveSig hide their HRESULT: a failing code becomes an
				/// exception, and success returns nothing.
				/// </summary>
				void ContextSensitiveHelp(int fEnterMode);
				[PreserveSig]
				int TranslateAccelerator(ref MSG lpmsg);
				void OnFrameWindowActivate(bool fActivate);
				void OnDocWindowActivate(int fActivate);
				void ResizeBorder(ref RECT prcBorder, IOleInPlaceUIWindow pUIWindow, bool fFrameWindow);
				void EnableModeless(int fEnable);
			}

			/// <summary>
			/// GetWindow and ContextSensitiveHelp come first because they fill the slots of the
			/// native base window interface. COM interop takes no slots from inherited .NET
			/// interfaces, so base methods are written out flat in their native order.
			/// </summary>
			[ComImport]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			[Guid("00000115-0000-0000-C000-000000000046")]
			public interface IOleInPlaceUIWindow
			{
				/// <summary>
				/// Without PreserveSig the runtime checks the HRESULT itself and returns the native
				/// out handle as the result.
				/// </summary>
				IntPtr GetWindow();
				void ContextSensitiveHelp(int fEnterMode);
				void GetBorder(out RECT lprectBorder);
				void RequestBorderSpace(ref RECT pborderwidths);
				void SetBorderSpace(ref RECT pborderwidths);
				void SetActiveObject(IOleInPlaceActiveObject pActiveObject, [MarshalAs(UnmanagedType.LPWStr)] string pszObjName);
			}

			/// <summary>
			/// The base methods are flattened here too: first the two base-window methods, then the
			/// four of IOleInPlaceUIWindow, then its own six.
			/// </summary>
			[ComImport]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			[Guid("00000116-0000-0000-C000-000000000046")]
			public interface IOleInPlaceFrame
			{
				IntPtr GetWindow();
				void ContextSensitiveHelp(int fEnterMode);
				void GetBorder(out RECT lprectBorder);
				void RequestBorderSpace(ref RECT pborderwidths);
				void SetBorderSpace(ref RECT pborderwidths);
				void SetActiveObject(IOleInPlaceActiveObject pActiveObject, [MarshalAs(UnmanagedType.LPWStr)] string pszObjName);
				void InsertMenus(IntPtr hmenuShared, IntPtr lpMenuWidths);
				void SetMenu(IntPtr hmenuShared, IntPtr holemenu, IntPtr hwndActiveObject);
				void RemoveMenus(IntPtr hmenuShared);
				void SetStatusText([MarshalAs(UnmanagedType.LPWStr)] string pszStatusText);
				void EnableModeless(bool fEnable);
				/// <summary>
				/// PreserveSig lets S_OK (handled) and S_FALSE (not handled) reach the caller as
				/// distinct values; otherwise both would count as success.
				/// </summary>
				[PreserveSig]
				int TranslateAccelerator(ref MSG lpmsg, short wID);
			}

			/// <summary>
			/// Only position decides which native method is called, so the Ole prefix on these
			/// names has no effect on binding. POINT is passed by value as its two ints.
			/// </summary>
			[ComImport]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			[Guid("00000122-0000-0000-C000-000000000046")]
			public interface IDropTarget
			{
				[PreserveSig]
				int OleDragEnter([MarshalAs(UnmanagedType.Interface)] object pDataObj, int grfKeyState, POINT pt, ref int pdwEffect);
				[PreserveSig]
				int OleDragOver(int grfKeyState, POINT pt, ref int pdwEffect);
				[PreserveSig]
				int OleDragLeave();
				[PreserveSig]
				int OleDrop([MarshalAs(UnmanagedType.Interface)] object pDataObj, int grfKeyState, POINT pt, ref int pdwEffect);
			}

			// ReSharper restore InconsistentNaming
		}
	}
}
