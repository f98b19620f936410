namespace DalreRel.Tools.LinkHelper
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using UnsaveNativeMethods = syneNor.Win32.Interop.Shell32.UnsafeNativeMethods;

    internal class Helper
    {
        /// <summary>
        /// Writes a .lnk file at pathShortcut pointing to pathObject through the shell's link COM
        /// object; a null description or icon is left unset.
        /// </summary>
        public static void CreateShortcut(string pathObject, string pathShortcut, string descript, string icon)
        {
            UnsaveNativeMethods.IShellLinkA link = (UnsaveNativeMethods.IShellLinkA)(new UnsaveNativeMethods.ShellLink());

            try
            {
                link.SetPath(pathObject);

                if (descript != null)
                    link.SetDescription(descript);

                if (icon != null)
                    link.SetIconLocation(icon, 0);

                IPersistFile file = (IPersistFile)link;
                try
                {
                    // The second argument makes pathShortcut the document's current file after
                    // saving.
                    file.Save(pathShortcut, true);
                }    
                finally
                {
                    // The cast and the link share one COM object, so each reference is released on
                    // its own even when Save throws.
                    Marshal.ReleaseComObject(file);
                }
            }    
            finally
            {
                Marshal.ReleaseComObject(link);
            }
        }
    }
}
