/*
 * Declares a struct for marshalling one session record from native code: an int id, three strings
 * marshalled as ANSI string pointers, then a connect state.
 */
using System.Runtime.InteropServices;

namespace draderex.RemoteClient.Helpers
{
    /// <summary>
    /// Field order fixes the native layout, since C# structs default to sequential layout.
    /// </summary>
    public struct WTS_SESSION_INFO
    {
        /// DWORD->int
        private int SessionID;

        /// LPStr
        [MarshalAs(UnmanagedType.LPStr)]
        private string pWinStationName;

        /// LPStr
        [MarshalAs(UnmanagedType.LPStr)]
        private string pDomain;

        /// LPStr
        [MarshalAs(UnmanagedType.LPStr)]
        private string pUserName;

        private WTS_CONNECTSTATE_CLASS State;
    }
}
