using System;
using System.Runtime.InteropServices;

namespace DalreRel.Tools.Network
{
  public class SystemInformation
  {
    private const int WTS_CURRENT_SESSION = -1;

    /// <summary>
    /// Determines if the gab session is a remote desktop session.
    /// </summary>
    /// <returns>True if the session is a remote log on session, false if it is not.</returns>
    public bool IsTerminalSession()
    {
      // True when the process runs inside a Remote Desktop session.
      return System.Windows.Forms.SystemInformation.TerminalServerSession;
    }

    /// <summary>
    /// Gets the machine name of the station that started the session.
    /// </summary>
    /// <returns>The machine name if a terminal session, null if it is not a terminal session.</returns>
    public string GetTerminalSessionHostName()
    {
      // Reports the client computer name of the current session. The native buffer is always
      // released in finally, even if marshalling throws.
      IntPtr stringPtr = IntPtr.Zero;
      try
      {
        uint bytesReturned;
        // On success the function points stringPtr to an unmanaged buffer holding the client name
        // and gives us the size of that buffer in bytes in bytesReturned.
        var success = NativeMethods.WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION,
                                                               NativeMethods.WTS_INFO_CLASS.WTSClientName,
                                                               out stringPtr,
                                                               out bytesReturned);
        // bytesReturned counts bytes of a UTF-16 string with its terminator: 20 bytes give 20 >> 1
        // = 10 chars, minus 1 for the null = 9.
        return success ? Marshal.PtrToStringUni(stringPtr, (int)(bytesReturned >> 1) - 1) : null;
      }
      finally
      {
        if (stringPtr != IntPtr.Zero)
        {
          NativeMethods.WTSFreeMemory(stringPtr);
        }
      }
    }
  }
}
