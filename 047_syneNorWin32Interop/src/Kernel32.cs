/*
 * Declares kernel32 P/Invoke signatures for system message text, global memory handles, long path
 * names and INI profile reads, plus the FormatMessage flags. For entry points marked SetLastError,
 * a failure code can be read through Marshal.GetLastWin32Error right after a failed call.
 */
namespace syneNor.Win32.Interop
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;

	public static class Kernel32
	{
		/// <summary>
		/// dwFlags of FormatMessage; combined with |.
		/// </summary>
		[Flags]
		public enum FormatMessageOptions
		{
			FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200,
			FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000,
		}

		public static class UnsafeNativeMethods
		{
			/// <summary>
			/// With CharSet.Auto the Unicode entry point is used, so nSize and the returned count
			/// are in characters, and lpBuffer must already have that capacity.
			/// </summary>
			[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int FormatMessage(
				FormatMessageOptions dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId,
				StringBuilder lpBuffer, int nSize, IntPtr Arguments);

			/// <summary>
			/// Each successful GlobalLock needs a matching GlobalUnlock; HandleRef keeps the owning
			/// object alive for the duration of the call.
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true)]
			public static extern IntPtr GlobalLock(HandleRef hMem);

			[DllImport("kernel32.dll", SetLastError = true)]
			public static extern bool GlobalUnlock(HandleRef hMem);

			[DllImport("kernel32.dll", SetLastError = true)]
			public static extern int GlobalSize(HandleRef hMem);

			[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int GetLongPathName(string lpszShortPath, StringBuilder lpszLongPath, int cchBuffer);

			/// <summary>
			/// Copies the value, or lpDefault when the section or key is missing, into lpReturnedString
			/// and returns the number of characters copied.
			/// </summary>
			[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
			public static extern int GetPrivateProfileString(
				string lpAppName, string lpKeyName, string lpDefault,
				StringBuilder lpReturnedString, int nSize, string lpFileName);

			/// <summary>
			/// GetPrivateProfileInt returns nDefault when the section or key is missing.
			/// </summary>
			[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
			public static extern int GetPrivateProfileInt(
				string lpAppName, string lpKeyName, int nDefault, string lpFileName);
		}
	}
}
