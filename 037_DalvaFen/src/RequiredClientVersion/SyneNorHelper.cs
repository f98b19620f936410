/*
 * Keeps one native library loaded at a time and calls its GetRequiredSetupVersionString export.
 * LoadLibrary must succeed before GetRequiredSetupVersionString is called, because the export is
 * looked up through the shared handle. UnloadLibrary releases that handle.
 */
using System;
using System.Runtime.InteropServices;

namespace RequiredClientVersion
{
    internal static class SyneNorHelper
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, EntryPoint = "LoadLibrary", SetLastError = true)]
        static extern IntPtr _LoadLibrary(string libname);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, EntryPoint = "FreeLibrary")]
        static extern bool _FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
        static extern IntPtr _GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// Shared by all methods; zero means nothing is loaded.
        /// </summary>
        private static IntPtr _handle = IntPtr.Zero;

        public static IntPtr LoadLibrary(string path)
        {
            // Frees any library loaded earlier, so only the newest one stays loaded.
            UnloadLibrary(_handle);
            _handle = SyneNorHelper._LoadLibrary(path);
            if (_handle == IntPtr.Zero)
            {
                // SetLastError on the import makes GetLastWin32Error report why loading failed.
                throw new Exception(string.Format("Failed to load library (ErrorCode: {0})", Marshal.GetLastWin32Error()));
            }
            return _handle;
        }

        public static bool UnloadLibrary()
        {
            return UnloadLibrary(_handle);
        }

        /// <summary>
        /// Frees the library held in _handle and returns FreeLibrary's result, or false when
        /// nothing was loaded. _handle is reset to zero in every case.
        /// </summary>
        public static bool UnloadLibrary(IntPtr handle)
        {
            try
            {
                if (_handle != IntPtr.Zero)
                {
                    return _FreeLibrary(_handle);
                }
            }
            finally
            {
                _handle = IntPtr.Zero;
            }

            return false;
        }

        public static string GetRequiredSetupVersionString()
        {
            // If the export is not found, GetProcAddress returns zero and creating the delegate
            // throws.
            _GetRequiredSetupVersionStringDelegate _GetRequiredSetupVersionStringMethod =
                Marshal.GetDelegateForFunctionPointer(_GetProcAddress(_handle, "GetRequiredSetupVersionString"),
                typeof(_GetRequiredSetupVersionStringDelegate)) as _GetRequiredSetupVersionStringDelegate;

            var requiredSetupVersionPtr = _GetRequiredSetupVersionStringMethod();
            // The returned pointer is read as a null-terminated ANSI string, and the native memory
            // is not freed here.
            var requiredSetupVersion = Marshal.PtrToStringAnsi(requiredSetupVersionPtr);

            return requiredSetupVersion;
        }

        private delegate IntPtr _GetRequiredSetupVersionStringDelegate();
    }
}
