/*
 * Wraps Remote Desktop Services calls from wtsapi32 to read the client name of the session the
 * process runs in. GetTerminalSessionHostName asks for that one value, copies the unmanaged ANSI
 * string it gets back into a managed string, and frees the buffer afterwards even if the copy
 * throws.
 */
using System;
using System.Runtime.InteropServices;

namespace draderex.RemoteClient.Helpers
{
    public class NativeMethods
    {
        private const Int32 WTS_CURRENT_SERVER_HANDLE = -1;

        [DllImport("Wtsapi32.dll")]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        [DllImport("wtsapi32.dll")]
        private static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSCloseServer(IntPtr hServer);

        [DllImport("wtsapi32.dll")]
        private static extern Int32 WTSEnumerateSessions(IntPtr hServer,
            [MarshalAs(UnmanagedType.U4)] Int32 Reserved,
            [MarshalAs(UnmanagedType.U4)] Int32 Version,
            ref IntPtr ppSessionInfo,
            [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);

        public static string GetTerminalSessionHostName()
        {
            string hostName = string.Empty;
            IntPtr bufferPointer = IntPtr.Zero; // buffer containing the requested info -->uses unmanaged memory
            uint bytesReturned = 0;
            try
            {
                // IntPtr.Zero is the API's handle for the local server, and the -1 passed as
                // session id asks for the session of the calling process.
                bool result = WTSQuerySessionInformation(IntPtr.Zero,
                    WTS_CURRENT_SERVER_HANDLE, WTS_INFO_CLASS.WTSClientName, out bufferPointer, out bytesReturned);
                hostName = Marshal.PtrToStringAnsi(bufferPointer);
            }
            finally
            {
                // The buffer is allocated by the API and must be released with WTSFreeMemory, once
                // and only if one was handed back.
                if (bufferPointer != IntPtr.Zero)
                    WTSFreeMemory(bufferPointer);
                bufferPointer = IntPtr.Zero;
            }
            return hostName;
        }
    }
}
