namespace syneNor.Win32.Interop
{
	using System;
	using System.Runtime.InteropServices;

	public static class User32
	{
		public static class UnsafeNativeMethods
		{
			// ReSharper disable InconsistentNaming

			/// <summary>
			/// nIndex values of GetWindowLong/SetWindowLong. GCL_HWNDPARENT is the spelling some
			/// callers use for the owner window; it is the same index as GWL_HWNDPARENT.
			/// </summary>
			public enum GWL_FLAGS
			{
				GWL_STYLE = -16,
				GWL_HWNDPARENT = -8,
				GCL_HWNDPARENT = GWL_HWNDPARENT,
			}

			/// <summary>
			/// Constants rather than an enum, so they can be combined with the int a window style
			/// is read into.
			/// </summary>
			public static class WindowStyles
			{
				public const int WS_CAPTION = 0x00C00000;
			}

			public enum WindowMessages
			{
				WM_CLOSE = 0x0010,
			}

			public enum WM_FLAGS
			{
				WM_SETFOCUS = 0x0007,
				WM_MOUSEACTIVATE = 0x0021,
				WM_CONTEXTMENU = 0x007B,
				WM_NCLBUTTONDBLCLK = 0x00A3,
			}

			/// <summary>
			/// Answers to WM_MOUSEACTIVATE.
			/// </summary>
			public enum MA_FLAGS
			{
				MA_NOACTIVATE = 3,
			}

			public enum GW_FLAGS
			{
				GW_CHILD = 5,
			}

			[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern IntPtr GetWindowLong(IntPtr hWnd, GWL_FLAGS nIndex);

			[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern IntPtr SetWindowLong(IntPtr hWnd, GWL_FLAGS nIndex, IntPtr dwNewLong);

			[DllImport("user32.dll")]
			public static extern IntPtr GetDC(IntPtr hWnd);

			[DllImport("user32.dll")]
			public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

			[DllImport("user32.dll")]
			public static extern bool SetForegroundWindow(IntPtr hWnd);

			[DllImport("user32.dll")]
			public static extern IntPtr SetFocus(IntPtr hWnd);

			[DllImport("user32.dll")]
			public static extern IntPtr GetFocus();

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

			[DllImport("user32.dll", SetLastError = true)]
			public static extern IntPtr GetWindow(IntPtr hWnd, GW_FLAGS uCmd);

			[DllImport("user32.dll", SetLastError = true)]
			public static extern bool GetWindowRect(IntPtr hWnd, out Ole32.UnsafeNativeMethods.RECT lpRect);

			[DllImport("user32.dll", SetLastError = true)]
			public static extern bool ScreenToClient(IntPtr hWnd, ref Ole32.UnsafeNativeMethods.POINT lpPoint);

			[DllImport("user32.dll", SetLastError = true)]
			public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

			[DllImport("user32.dll", SetLastError = true)]
			public static extern bool DestroyIcon(IntPtr hIcon);

			// ReSharper restore InconsistentNaming
		}
	}
}
