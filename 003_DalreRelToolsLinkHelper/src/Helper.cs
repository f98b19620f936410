/*
 * Provides two Windows shell and COM helpers: writing a .lnk shortcut through the shell link COM
 * object, and binding a COM object from a moniker display name through ole32 calls.
 */
namespace DalreRel.Tools.LinkHelper
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using UnsaveNativeMethods = syneNor.Win32.Interop.Shell32.UnsafeNativeMethods;

    internal class Helper
    {
        public static void CreateShortcut(string pathObject, string pathShortcut, string descript, string icon)
        {
            // Creates the shell link COM object. Its IPersistFile view is released in the inner
            // finally and the link in the outer one, so both are released even when a setter or
            // Save throws.
            UnsaveNativeMethods.IShellLinkA link = (UnsaveNativeMethods.IShellLinkA)(new UnsaveNativeMethods.ShellLink());

            try
            {
                link.SetPath(pathObject);

                if (descript != null)
                    link.SetDescription(descript);

                // The icon index is fixed at 0, the first icon in the given file.
                if (icon != null)
                    link.SetIconLocation(icon, 0);

                IPersistFile file = (IPersistFile)link;
                try
                {
                    // Writes the shortcut to pathShortcut; true makes that file the object's
                    // current file.
                    file.Save(pathShortcut, true);
                }    
                finally
                {
                    Marshal.ReleaseComObject(file);
                }
            }    
            finally
            {
                Marshal.ReleaseComObject(link);
            }
        }

        /// <summary>
        /// Binds the object registered under a moniker display name, in the steps Marshal.BindToMoniker
        /// takes through ole32 (bind context, parsed display name, bound moniker); a failure throws a
        /// COMException with the ole32 error code (MK_E_* when nothing runs under that name).
        /// </summary>
        public static object BindToMoniker(string monikerName)
        {
            IBindCtx bindCtx;
            IMoniker moniker;
            uint eaten;
            object obj;
            // IID of IUnknown, so the bound object comes back as a plain object without asking for
            // a specific interface.
            System.Guid iidIUnknown = new System.Guid("00000000-0000-0000-C000-000000000046");

            // Each ole32 call returns an HRESULT; ThrowExceptionForHR turns a failure code into an
            // exception and does nothing on success, so the later steps run only after the earlier
            // ones succeed.
            Marshal.ThrowExceptionForHR(CreateBindCtx(0, out bindCtx));
            Marshal.ThrowExceptionForHR(MkParseDisplayName(bindCtx, monikerName, out eaten, out moniker));
            Marshal.ThrowExceptionForHR(BindMoniker(moniker, 0, ref iidIUnknown, out obj));
            return obj;
        }

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(uint reserved, out IBindCtx ppbc);

        [DllImport("ole32.dll")]
        private static extern int MkParseDisplayName(IBindCtx pbc, [MarshalAs(UnmanagedType.LPWStr)] string szUserName, out uint pchEaten, out IMoniker ppmk);

        [DllImport("ole32.dll")]
        private static extern int BindMoniker(IMoniker pmk, uint grfOpt, ref System.Guid iidResult, [MarshalAs(UnmanagedType.Interface)] out object ppvResult);
    }
}
