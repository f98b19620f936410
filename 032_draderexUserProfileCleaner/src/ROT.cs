using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace draderex.UserProfileCleaner
{
    /// <summary>
    /// Looks in the running object table for the monikers a running draderex client registers:
    /// "&lt;bin path&gt;\amsgui.dll", also with "?client=&lt;id&gt;" appended.
    /// </summary>
    static class ROT
    {
        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable pprot);

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);

        /// <summary>
        /// IEnumMoniker.Next for one moniker at a time, taken as an out parameter instead of an
        /// array (Mono does not hand back arrays of COM interfaces).
        /// </summary>
        [ComImport, Guid("00000102-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IEnumMonikerNext
        {
            [PreserveSig]
            int Next(int celt, out IMoniker rgelt, IntPtr pceltFetched);
        }

        public static bool IsDraderexRunning()
        {
            IRunningObjectTable rot = null;
            IBindCtx bindCtx = null;
            IEnumMoniker enumMoniker = null;
            IMoniker moniker;
            try
            {
                GetRunningObjectTable(0, out rot);
                CreateBindCtx(0, out bindCtx);
                rot.EnumRunning(out enumMoniker);

                while (((IEnumMonikerNext)enumMoniker).Next(1, out moniker, IntPtr.Zero) == 0)
                {
                    string displayName;
                    moniker.GetDisplayName(bindCtx, null, out displayName);
                    Marshal.ReleaseComObject(moniker);

                    if (displayName.Split('?')[0].EndsWith("amsgui.dll", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (enumMoniker != null) { Marshal.ReleaseComObject(enumMoniker); }
                if (bindCtx != null) { Marshal.ReleaseComObject(bindCtx); }
                if (rot != null) { Marshal.ReleaseComObject(rot); }
            }
            return false;
        }
    }
}
