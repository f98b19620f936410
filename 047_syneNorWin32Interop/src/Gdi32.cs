/*
 * Declares P/Invoke entry points into gdi32 that read device capabilities and delete GDI objects,
 * plus the index values GetDeviceCaps accepts.
 */
namespace syneNor.Win32.Interop
{
	using System;
	using System.Runtime.InteropServices;

	public static class Gdi32
	{
		public static class UnsafeNativeMethods
		{
			[DllImport("gdi32.dll")]
			public static extern int GetDeviceCaps(IntPtr hdc, DEVICE_CAPS_FLAGS nIndex);

			[DllImport("gdi32.dll")]
			public static extern bool DeleteObject(IntPtr hObject);

			/// <summary>
			/// nIndex values of GetDeviceCaps.
			/// </summary>
			public enum DEVICE_CAPS_FLAGS
			{
				BITSPIXEL = 12,
				LOGPIXELSX = 88,
				LOGPIXELSY = 90,
			}
		}
	}
}
