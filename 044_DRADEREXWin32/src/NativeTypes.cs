namespace DRADEREX.Win32
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Window message as the engine's message filters take it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
        public int time;
        public int pt_x;
        public int pt_y;

        public static explicit operator MSG(System.Windows.Forms.Message m)
        {
            return new MSG { hwnd = m.HWnd, message = m.Msg, wParam = m.WParam, lParam = m.LParam };
        }
    }

    /// <summary>
    /// Rectangle passed by reference between the engine and the shell (null when there is none).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// Versions of the engine's DataContainer contract (IAMSDataContainer); Unspecified means not yet known.
    /// </summary>
    public enum DataContainerVersion
    {
        Unspecified = 0,
        Min = Version6,
        Version6 = 6,
        Version7 = 7,
        Version8 = 8,
        Version9 = 9,
        Version10 = 10,
        Version11 = 11,
        Version12 = 12,
        Version13 = 13,
    }

    internal static class UnsafeNativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern bool IsWindow(IntPtr hWnd);

        [DllImport("oleaut32.dll")]
        internal static extern int VariantClear(IntPtr pvarg);
    }

    internal static class ConvertEx
    {
        /// <summary>
        /// Null, DBNull and blank text give null; text is read in the given format (invariant culture).
        /// </summary>
        internal static DateTime? ToNullableDateTime(object value, string format)
        {
            if (value == null || value is DBNull)
                return null;
            if (value is DateTime)
                return (DateTime)value;
            var s = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(s))
                return null;
            return DateTime.ParseExact(s.Trim(), format, CultureInfo.InvariantCulture);
        }
    }
}

namespace DRADEREX.Win32.DRADEREXGui
{
    /// <summary>
    /// Steps of sending external event data to a service window: the event head, its values, then commit.
    /// </summary>
    public enum SetExternalEventDataCommand
    {
        SetHead = 0,
        SetValue = 1,
        Commit = 2,
    }
}
