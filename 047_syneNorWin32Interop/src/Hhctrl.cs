// ReSharper disable once CheckNamespace

namespace syneNor.Win32.Interop
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The class represents the interface to HTML Help (hhctrl.dll).
	/// </summary>
	public static class Hhctrl
	{
		public static class Helper
		{
			// ReSharper disable InconsistentNaming

			public static int HtmlHelp_DisplayTopic(int caller, string file)
			{
				// Data 0 passes no topic, so the file opens at its default topic.
				return UnsafeNativeMethods.HtmlHelp(caller, file, UnsafeNativeMethods.HH_COMMAND.HH_DISPLAY_TOPIC, 0);
			}

			public static int HtmlHelp_GetWinType(
				int caller, string file, ref UnsafeNativeMethods.HH_WINTYPE wintype)
			{
				// HH_GET_WIN_TYPE overwrites this with a pointer to a structure owned by the help
				// control; this method only copies from it and never frees it.
				var data = new IntPtr(0);

				var retVal = UnsafeNativeMethods.HtmlHelp_IntPtr_Helper(
					caller, file, UnsafeNativeMethods.HH_COMMAND.HH_GET_WIN_TYPE, ref data);

				// now we can marshal it
				if (data != IntPtr.Zero)
				{
					wintype = (UnsafeNativeMethods.HH_WINTYPE)Marshal.PtrToStructure(
						data, typeof(UnsafeNativeMethods.HH_WINTYPE));
				}

				return retVal;
			}

			public static int HtmlHelp_SetWinType(
				int caller, string file, ref UnsafeNativeMethods.HH_WINTYPE wintype)
			{
				// cbStruct must be the marshalled size, set before every call, so the help control
				// knows which layout it received.
				wintype.cbStruct = Marshal.SizeOf(wintype);
				// False because every string field is marshalled as LPStr (ANSI), even though the
				// entry point is HtmlHelpW; changing either alone garbles the strings.
				wintype.fUniCodeStrings = false;
				return UnsafeNativeMethods.HtmlHelp_SetWinType_Helper(
					caller, file, UnsafeNativeMethods.HH_COMMAND.HH_SET_WIN_TYPE, ref wintype);
			}

			// ReSharper restore InconsistentNaming

		}

		[SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible", Justification = "Can't remove interface that we have made public.")]
		public static class UnsafeNativeMethods
		{
			// ReSharper disable InconsistentNaming

			[StructLayout(LayoutKind.Sequential)]
			public struct HH_WINTYPE
			{
				//------------------------------------------------
				public int cbStruct;    // IN: size of this structure including all entry fields
				/// <summary>
				/// Marshalled as a 4-byte BOOL so the fields after it keep their native offsets.
				/// </summary>
				[MarshalAs(UnmanagedType.Bool)]
				public bool fUniCodeStrings;   // IN: TRUE if all strings are unicode

				[MarshalAs(UnmanagedType.LPStr)]
				public string pszType;          // IN/OUT: Name of a type of window

				/// <summary>
				/// The help control reads only the optional members whose bit is set here.
				/// </summary>
				public HHWIN_PARAM_FLAGS fsValidMembers;   // IN: bit-flags - One bit for each member of this structure that is valid
				public HHWIN_PROP_FLAGS fsWinProperties;  // IN/OUT: Properties/attributes of the window

				[MarshalAs(UnmanagedType.LPStr)]
				public string pszCaption;       // IN/OUT: Window title
				public int dwStyles;        // IN/OUT: Window styles
				public int dwExStyles;      // IN/OUT: Extended Window styles
				public Ole32.UnsafeNativeMethods.RECT rcWindowPos;      // IN: Starting position of window

				public int nShowState;      // IN: show state (e.g., SW_SHOW)
				public int hwndHelp;        // OUT: window handle

				public int hwndCaller;      // OUT: who called this window
				public int paInfoTypes;     // IN: Pointer to an array of Information Types (DWORD [])

				//------------------------------------------------
				// The following members are only valid if the HHWIN_PROP_POST_QUIT
				// bit-flag is set for fsValidMembers.

				public int hwndToolBar;     // OUT: toolbar window in tri-pane window
				public int hwndNavigation;  // OUT: window handle of HTML Navigation (tri-pane window)
				public int hwndHTML;        // OUT: window handle of displayed HTML (Within tri-pane window)
				public int iNavWidth;       // OUT: width of Navigation (Within tri-pane window)
				public Ole32.UnsafeNativeMethods.RECT rcHTML;           // OUT: HTML window coordinates (Within tri-pane window)

				//----------------------------------------------
				// The following members are not currently for HH_DISPLAY_TEXT_POPUP

				[MarshalAs(UnmanagedType.LPStr)]
				public string pszToc;           // Table of Contents file (OPTIONAL; May be NULL)
				[MarshalAs(UnmanagedType.LPStr)]
				public string pszIndex;         // Index file (OPTIONAL; May be NULL)
				[MarshalAs(UnmanagedType.LPStr)]
				public string pszFile;          // Default file to display (OPTIONAL; May be NULL)
				[MarshalAs(UnmanagedType.LPStr)]
				public string pszHome;          // Home button file (OPTIONAL; May be NULL)
				public HHWIN_BUTTON_FLAGS fsToolBarFlags; // IN: flags controling the appearance of the toolbar
				[MarshalAs(UnmanagedType.Bool)]
				public bool fNotExpanded;      // IN: TRUE/FALSE to expand/contract when opening Nav window
				public int curNavType;      // IN/OUT: UI to display in the navigation pane
				public int tabpos;          // IN/OUT: HHWIN_NAVTAB_xxx - where the tabs are in the navigation area
				public int idNotify;        // IN: ID to use for WM_NOTIFY messages
				/// <summary>
				/// Embedded inline as HH_MAX_TABS + 1 = 20 bytes; a non-null array must hold
				/// exactly 20 elements, or marshalling throws.
				/// </summary>
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = HH_MAX_TABS + 1, ArraySubType = UnmanagedType.U1)]
				public byte[] tabOrder;         // IN/OUT: tab order: Contents, Index, Search, History, Favorites, Reserved 1-5, Custom tabs
				public int cHistory;        // IN/OUT: number of history items to keep (default is 30)
				[MarshalAs(UnmanagedType.LPStr)]
				public string pszJump1;         // Text for HHWIN_BUTTON_JUMP1
				[MarshalAs(UnmanagedType.LPStr)]
				public string pszJump2;         // Text for HHWIN_BUTTON_JUMP2
				[MarshalAs(UnmanagedType.LPStr)]
				public string pszUrlJump1;      // URL for HHWIN_BUTTON_JUMP1
				[MarshalAs(UnmanagedType.LPStr)]
				public string pszUrlJump2;      // URL for HHWIN_BUTTON_JUMP2
				public Ole32.UnsafeNativeMethods.RECT rcMinSize;        // Minimum size for window (ignored in version 4.72.8252 and later)

				public int cbInfoTypes;     // size of paInfoTypes;
				public int pszCustomTabs;      // multiple zero-terminated strings
			}

			/// <summary>
			/// All four declarations bind the same HtmlHelpW entry point; they differ only in how
			/// the last argument is marshalled: pointer out, struct by ref, integer or string.
			/// </summary>
			[DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
			public static extern int HtmlHelp_IntPtr_Helper(
				int caller, string file, HH_COMMAND command, ref System.IntPtr ps);

			/// <summary>
			/// By ref, so the structure and its ANSI strings are marshalled in and any OUT members
			/// are copied back.
			/// </summary>
			[DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
			public static extern int HtmlHelp_SetWinType_Helper(
				int caller, string file, HH_COMMAND command, ref HH_WINTYPE wintype);

			[DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
			public static extern int HtmlHelp(int caller, string file, HH_COMMAND command, int data);

			[DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
			public static extern int HtmlHelp(int caller, string file, HH_COMMAND command, string str);

			/// <summary>
			/// Values are single bits combined with |; for example, HHWIN_DEF_BUTTONS = 0x2 | 0x4 |
			/// 0x1000 | 0x2000 = 0x3006.
			/// </summary>
			public enum HHWIN_BUTTON_FLAGS
			{
				HHWIN_BUTTON_EXPAND = 0x00000002,
				HHWIN_BUTTON_BACK = 0x00000004,
				HHWIN_BUTTON_FORWARD = 0x00000008,
				HHWIN_BUTTON_STOP = 0x00000010,
				HHWIN_BUTTON_REFRESH = 0x00000020,
				HHWIN_BUTTON_HOME = 0x00000040,
				HHWIN_BUTTON_SYNC = 0x00000800,
				HHWIN_BUTTON_OPTIONS = 0x00001000,
				HHWIN_BUTTON_PRINT = 0x00002000,
				HHWIN_BUTTON_JUMP1 = 0x00040000,
				HHWIN_BUTTON_JUMP2 = 0x00080000,
				HHWIN_BUTTON_ZOOM = 0x00100000,
				HHWIN_BUTTON_TOC_NEXT = 0x00200000,
				HHWIN_BUTTON_TOC_PREV = 0x00400000,

				// A convenient value for a default set of buttons
				HHWIN_DEF_BUTTONS = HHWIN_BUTTON_EXPAND | HHWIN_BUTTON_BACK | HHWIN_BUTTON_OPTIONS | HHWIN_BUTTON_PRINT,
			}

			/// <summary>
			/// One bit per optional HH_WINTYPE member; set the bit in fsValidMembers for each
			/// member the help control should honour.
			/// </summary>
			[Flags]
			public enum HHWIN_PARAM_FLAGS
			{
				HHWIN_PARAM_PROPERTIES = 0x00000002,
				HHWIN_PARAM_STYLES = 0x00000004,
				HHWIN_PARAM_EXSTYLES = 0x00000008,
				HHWIN_PARAM_RECT = 0x00000010,
				HHWIN_PARAM_NAV_WIDTH = 0x00000020,
				HHWIN_PARAM_SHOWSTATE = 0x00000040,
				HHWIN_PARAM_INFOTYPES = 0x00000080,
				HHWIN_PARAM_TB_FLAGS = 0x00000100,
				HHWIN_PARAM_EXPANSION = 0x00000200,
				HHWIN_PARAM_TABPOS = 0x00000400,
				HHWIN_PARAM_TABORDER = 0x00000800,
				HHWIN_PARAM_HISTORY_COUNT = 0x00001000,
				HHWIN_PARAM_CUR_TAB = 0x00002000,
			}

			[Flags]
			public enum HHWIN_PROP_FLAGS
			{
				HHWIN_PROP_TAB_AUTOHIDESHOW = 0x00000001,  // Automatically hide/show tri-pane window
				HHWIN_PROP_ONTOP = 0x00000002,  // Top-most window (not currently implemented)
				HHWIN_PROP_NOTITLEBAR = 0x00000004,  // no title bar
				HHWIN_PROP_NODEF_STYLES = 0x00000008,  // no default window styles
				HHWIN_PROP_NODEF_EXSTYLES = 0x00000010,  // no default extended window styles
				HHWIN_PROP_TRI_PANE = 0x00000020,  // use a tri-pane window
				HHWIN_PROP_NOTB_TEXT = 0x00000040,  // no text on toolbar buttons
				HHWIN_PROP_POST_QUIT = 0x00000080,  // post WM_QUIT message when window closes
				HHWIN_PROP_AUTO_SYNC = 0x00000100,  // automatically sync contents and index
				HHWIN_PROP_TRACKING = 0x00000200,  // send tracking notification for URL changes
				HHWIN_PROP_TAB_SEARCH = 0x00000400,  // include search tab in navigation pane
				HHWIN_PROP_TAB_HISTORY = 0x00000800,  // include history tab in navigation pane
				HHWIN_PROP_TAB_FAVORITES = 0x00001000,  // include favorites tab in navigation pane
				HHWIN_PROP_CHANGE_TITLE = 0x00002000,  // Put current HTML title in title bar
				HHWIN_PROP_NAV_ONLY_WIN = 0x00004000,  // Only display the navigation window
				HHWIN_PROP_NO_TOOLBAR = 0x00008000,  // don't display a toolbar
				HHWIN_PROP_MENU = 0x00010000,  // Menu
				HHWIN_PROP_TAB_ADVSEARCH = 0x00020000,  // Advanced FTS UI.
				HHWIN_PROP_USER_POS = 0x00040000,  // After initial creation, user controls window size/position
				HHWIN_PROP_TAB_CUSTOM1 = 0x00080000,  // Use custom tab #1
				HHWIN_PROP_TAB_CUSTOM2 = 0x00100000,  // Use custom tab #2
				HHWIN_PROP_TAB_CUSTOM3 = 0x00200000,  // Use custom tab #3
				HHWIN_PROP_TAB_CUSTOM4 = 0x00400000,  // Use custom tab #4
				HHWIN_PROP_TAB_CUSTOM5 = 0x00800000,  // Use custom tab #5
				HHWIN_PROP_TAB_CUSTOM6 = 0x01000000,  // Use custom tab #6
				HHWIN_PROP_TAB_CUSTOM7 = 0x02000000,  // Use custom tab #7
				HHWIN_PROP_TAB_CUSTOM8 = 0x04000000,  // Use custom tab #8
				HHWIN_PROP_TAB_CUSTOM9 = 0x08000000,  // Use custom tab #9
				HHWIN_TB_MARGIN = 0x10000000,  // Reserved for testing
			}

			/// <summary>
			/// These are the native HtmlHelp command codes and are passed through unchanged, so the
			/// values must not be renumbered.
			/// </summary>
			public enum HH_COMMAND
			{
				HH_DISPLAY_TOPIC = 0x0000,
				HH_SET_WIN_TYPE = 0x0004,
				HH_GET_WIN_TYPE = 0x0005,
			}

			/// <summary>
			/// Feeds the SizeConst of tabOrder, so changing it changes the size and layout of
			/// HH_WINTYPE.
			/// </summary>
			private const int HH_MAX_TABS = 19;        // maximum number of tabs

			// ReSharper restore InconsistentNaming
		}
	}
}
