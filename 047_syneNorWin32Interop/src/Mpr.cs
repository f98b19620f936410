namespace syneNor.Win32.Interop
{
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	public static class Mpr
	{
		public static class Helper
		{
			public static string WNetGetUniversalName(string localPath)
			{
				string uncPath = null;
				IntPtr buffer = IntPtr.Zero;

				try {
					int size = 0;
					// This probing call gives a size of 0, so it is expected to fail with
					// ERROR_MORE_DATA and store the needed byte count in size; any other result,
					// including success, throws.
					int retVal = UnsafeNativeMethods.WNetGetUniversalName(
						localPath, UnsafeNativeMethods.INFO_LEVEL.UNIVERSAL_NAME,
						(IntPtr)IntPtr.Size, ref size);

					if (retVal != UnsafeNativeMethods.ERROR_MORE_DATA) {
						throw new Win32Exception(retVal);
					}

					// allocate the buffer
					buffer = Marshal.AllocCoTaskMem(size);

					// and this time get the actual value
					retVal = UnsafeNativeMethods.WNetGetUniversalName(
						localPath, UnsafeNativeMethods.INFO_LEVEL.UNIVERSAL_NAME, buffer, ref size);
					if (retVal != UnsafeNativeMethods.NOERROR) {
						throw new Win32Exception(retVal);
					}

					// the format of the buffer is:
					// <native-ptr> to the string
					// the <string>
					// we can't marshal the struct (we want to avoid reflection)
					// start manually parsing the strings
					uncPath = Marshal.PtrToStringAuto(
						new IntPtr(buffer.ToInt64() + (long)IntPtr.Size));

				}
				finally {
					// Allocated with AllocCoTaskMem, so it must be released with FreeCoTaskMem; it
					// is still zero if the probe threw.
					if (buffer != IntPtr.Zero) {
						Marshal.FreeCoTaskMem(buffer);
					}
				}

				return uncPath;
			}
		}
		public static class UnsafeNativeMethods
		{
			/// <summary>
			/// CharSet.Auto must stay in step with PtrToStringAuto in the helper, so both use the
			/// same character width.
			/// </summary>
			[DllImport("Mpr.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
			internal static extern int WNetGetUniversalName(
				[In, MarshalAs(UnmanagedType.LPTStr)] string lpLocalPath,
				[In]INFO_LEVEL dwInfoLevel, IntPtr lpBuffer,
				[In, Out]ref int lpBufferSize);

			// From WNetGetUniversalName documentation:
			// This function returns one of the following values.
			// NO_ERROR, ERROR_NOT_CONNECTED, ERROR_MORE_DATA, ERROR_NO_NETWORK, ERROR_EXTENDED_ERROR, ERROR_NOT_SUPPORTED, ERROR_NO_NET_OR_BAD_PATH
			internal const int ERROR_MORE_DATA = 234;
			internal const int NOERROR = 0;

			internal enum INFO_LEVEL
			{
				/// <summary>
				/// Level 1 returns a structure whose only member is the string pointer, so the
				/// string text starts IntPtr.Size bytes into the buffer.
				/// </summary>
				UNIVERSAL_NAME = 1,
				REMOTE_NAME = 2,
			}
		}
	}
}
