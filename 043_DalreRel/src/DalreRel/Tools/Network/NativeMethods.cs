/*
 * Declares the wtsapi32.dll call that reads one item of information about a terminal session; the
 * system allocates the buffer returned through ppBuffer, and it goes back through WTSFreeMemory.
 */
using System;
using System.Runtime.InteropServices;

namespace DalreRel.Tools.Network
{
  internal static class NativeMethods
  {
    /// <summary>
    /// Members take the implicit values 0 to 10 in the native enum's order.
    /// </summary>
    internal enum WTS_INFO_CLASS
    {
      WTSInitialProgram,
      WTSApplicationName,
      WTSWorkingDirectory,
      WTSOEMId,
      WTSSessionId,
      WTSUserName,
      WTSWinStationName,
      WTSDomainName,
      WTSConnectState,
      WTSClientBuildNumber,
      WTSClientName
    }

    [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTS_INFO_CLASS wtsInfoClass,
                                                           out IntPtr ppBuffer, out uint pBytesReturned);

    [DllImport("wtsapi32.dll")]
    internal static extern void WTSFreeMemory(IntPtr pMemory);
  }
}
