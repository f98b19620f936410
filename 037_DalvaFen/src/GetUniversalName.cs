/*
 * Resolves a local path, such as one on a mapped drive, to its network name with
 * WNetGetUniversalName. It returns the status as a WNetError and the name through an out
 * parameter, which stays null unless both calls succeed.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaFen {
	public class GetUniversalName {
		private const int UNIVERSAL_NAME_INFO_LEVEL = 1;

		public enum WNetError {
			ERROR_SUCCESS = 0,
			ERROR_NOT_SUPPORTED = 50,
			ERROR_MORE_DATA = 234,
			ERROR_BAD_DEVICE = 1200,
			ERROR_CONNECTION_UNAVAIL = 1201,
			ERROR_NO_NET_OR_BAD_PATH = 1203,
			ERROR_EXTENDED_ERROR = 1208,
			ERROR_NO_NETWORK = 1222,
			ERROR_NOT_CONNECTED = 2250,
			ERROR_EXCEPTION_IN_RESOURCE_CALL = 5930
		}

		[DllImport("mpr.dll", EntryPoint = "WNetGetUniversalName", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern int WNetGetUniversalName(string lpLocalPath, [MarshalAs(UnmanagedType.U4)] int dwInfoLevel, IntPtr lpBuffer, [MarshalAs(UnmanagedType.U4)] ref int lpBufferSize);

		/// <summary>
		/// The first call passes a length of 0 to learn the required buffer size through
		/// ERROR_MORE_DATA. It then allocates that many bytes and calls again. Any other first
		/// result is returned unchanged.
		/// </summary>
		public static WNetError GetUNC(string localPath, out string remotePath) {
			remotePath = null;
			int error = 0;
			IntPtr addr = IntPtr.Zero;

			try {
				int length = 0;
				error = WNetGetUniversalName(localPath, UNIVERSAL_NAME_INFO_LEVEL, (IntPtr)IntPtr.Size, ref length);
				if (error == (int)WNetError.ERROR_MORE_DATA) {
					addr = Marshal.AllocCoTaskMem(length);
					error = WNetGetUniversalName(localPath, UNIVERSAL_NAME_INFO_LEVEL, addr, ref length);
					if(error == 0) {
						// The buffer begins with a structure holding a pointer to the string, and
						// the string follows that structure; skipping IntPtr.Size bytes reaches
						// the text. Cutting at the first NUL keeps only the path.
						remotePath = Marshal.PtrToStringAuto(new IntPtr(addr.ToInt64() + IntPtr.Size), length);
						remotePath = remotePath.Substring(0, remotePath.IndexOf('\0'));
					}
				}
			}
			catch(Exception) {
				// Exceptions are reported through this status instead of being thrown.
				error = (int)WNetError.ERROR_EXCEPTION_IN_RESOURCE_CALL;
			}
			finally {
				// Freeing IntPtr.Zero does nothing, so this line is fine when no allocation took
				// place.
				Marshal.FreeCoTaskMem(addr);
			}

			return (WNetError)error;
		}
	}
}
