/*
 * Wraps Windows shell32 calls in managed helpers: creating a shortcut file through the shell's
 * link COM object, deleting a file permanently or to the Recycle Bin through SHFileOperation,
 * testing whether a path is a shortcut, and getting a file's associated icon through
 * SHGetFileInfo. Each helper fills a native struct or COM interface declared in
 * UnsafeNativeMethods, makes one native call, and turns the outcome into a bool, an Icon or
 * nothing. COM references and icon handles obtained along the way are released in finally blocks
 * before the method returns.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace syneNor.Win32.Interop
{
    public static partial class Shell32
    {
        /// <summary>
        /// Stateless wrappers; every method builds its own native struct or COM object per call, so
        /// calls need no particular order.
        /// </summary>
        public static class Helper
        {
            #region Link / Shortcut

            /// <summary>
            /// Создать ссылку / ярлык.
            /// </summary>
            /// <param name="pathObject">Путь к объекту, например: C:\\Program Files\\My\\one.exe</param>
            /// <param name="pathShortcut">Путь для ярлыка, например: C:\\ProgramData\\one.lnk</param>
            /// <param name="descript">Описание, например: My app</param>
            public static void CreateShortcut(
                string pathObject,
                string pathShortcut,
                string descript)
            {
                // Creating ShellLink instantiates the shell's link COM class, and the cast queries
                // it for IShellLinkA.
                UnsafeNativeMethods.IShellLinkA sl = (UnsafeNativeMethods.IShellLinkA)new UnsafeNativeMethods.ShellLink();

                try
                {
                    sl.SetPath(pathObject);

                    // A null description is skipped, so the shortcut keeps the link object's
                    // default empty description.
                    if (descript != null)
                        sl.SetDescription(descript);

                    // The same COM object also implements IPersistFile, which writes the
                    // configured link to disk.
                    System.Runtime.InteropServices.ComTypes.IPersistFile pf = (System.Runtime.InteropServices.ComTypes.IPersistFile)sl;

                    try
                    {
                        // The second argument true makes the saved path the object's current file.
                        pf.Save(pathShortcut, true);
                    }
                    finally
                    {
                        // The interface from the inner cast is released before the link object
                        // itself, mirroring the order they were obtained.
                        Marshal.ReleaseComObject(pf);
                    }
                }
                finally
                {
                    Marshal.ReleaseComObject(sl);
                }
            }

            #endregion

            #region Delete

            /// <summary>
            /// Удалить окончательно (жёстко) - минуя корзину.
            /// </summary>
            /// <param name="hwnd">Хэндл окна.</param>
            /// <param name="file">Файл для удаления</param>
            public static bool DeletePermanently(
                IntPtr hwnd,
                string file)
            {
                // fFlags of 0 omits FOF_ALLOWUNDO, so the shell deletes the file instead of
                // recycling it; with no FOF_NOCONFIRMATION or FOF_SILENT the shell may still show
                // its own confirmation or progress UI owned by hwnd.
                UnsafeNativeMethods.SHFILEOPSTRUCT shf = new UnsafeNativeMethods.SHFILEOPSTRUCT
                {
                    hwnd = hwnd,
                    wFunc = UnsafeNativeMethods.FILE_OP.FO_DELETE,
                    pFrom = file + '\0',
                    pTo = null,

                    // No flags
                    fFlags = 0
                };

                // SHFileOperation returns 0 on success and a nonzero error code otherwise,
                // collapsed here to true or false.
                return UnsafeNativeMethods.SHFileOperation(ref shf) == 0;
            }

            /// <summary>
            /// Удалить в корзину.
            /// </summary>
            /// <param name="hwnd">Хэндл окна.</param>
            /// <param name="file">Файл для удаления</param>
            public static bool SendToRecycleBin(
                IntPtr hwnd,
                string file)
            {
                // pFrom is a list of paths ended by an extra NUL; the marshaller appends one
                // terminator and the added '\0' supplies the second, so "a.txt" reaches the shell
                // as "a.txt\0\0".
                UnsafeNativeMethods.SHFILEOPSTRUCT shf = new UnsafeNativeMethods.SHFILEOPSTRUCT
                {
                    hwnd = hwnd,
                    wFunc = UnsafeNativeMethods.FILE_OP.FO_DELETE,
                    pFrom = file + '\0',
                    pTo = null,
                    fFlags = UnsafeNativeMethods.FILEOP_FLAGS.FOF_ALLOWUNDO
                };

                // Same call as DeletePermanently; only FOF_ALLOWUNDO differs, which routes the
                // file to the Recycle Bin when the shell can.
                return UnsafeNativeMethods.SHFileOperation(ref shf) == 0;
            }

            #endregion

            #region Icon

            /// <summary>
            /// Причастность к ярлыку.
            /// </summary>
            /// <param name="filePath">FilePath</param>
            public static bool FileIsShortcut(string filePath)
            {
                // Only SHGFI_ATTRIBUTES is requested, so dwAttributes is the field read
                // afterwards; no icon handle is created that would need freeing.
                UnsafeNativeMethods.SHFILEINFO info = new UnsafeNativeMethods.SHFILEINFO();
                UnsafeNativeMethods.SHGFI_FLAGS flags = UnsafeNativeMethods.SHGFI_FLAGS.SHGFI_ATTRIBUTES;

                // The return value is not checked; the result depends only on the attribute bits
                // in info.
                UnsafeNativeMethods.SHGetFileInfo(
                        filePath,
                        0,
                        out info,
                        Marshal.SizeOf(typeof(UnsafeNativeMethods.SHFILEINFO)),
                        flags
                    );

                // Masks the shell attributes with SFGAO_LINK; for example attributes 0x10004 give
                // 0x10000 and so true, while 0x00004 gives 0 and so false.
                return ((UnsafeNativeMethods.SFGAO_FLAGS)info.dwAttributes & UnsafeNativeMethods.SFGAO_FLAGS.SFGAO_LINK) == UnsafeNativeMethods.SFGAO_FLAGS.SFGAO_LINK;
            }

            /// <summary>
            /// Returns a managed Icon that owns its own handle, or null when the shell supplies no
            /// icon for the path.
            /// </summary>
            public static Icon GetAssociatedIconForFile(
                string file,
                bool largeIcon)
            {
                UnsafeNativeMethods.SHFILEINFO info;
                // SHGFI_LARGEICON is 0, so the large case amounts to SHGFI_ICON alone; the small
                // case adds the 0x1 bit.
                UnsafeNativeMethods.SHGFI_FLAGS flags = largeIcon ? (
                        UnsafeNativeMethods.SHGFI_FLAGS.SHGFI_ICON | UnsafeNativeMethods.SHGFI_FLAGS.SHGFI_LARGEICON
                    ) : (
                        UnsafeNativeMethods.SHGFI_FLAGS.SHGFI_ICON | UnsafeNativeMethods.SHGFI_FLAGS.SHGFI_SMALLICON
                    );

                UnsafeNativeMethods.SHGetFileInfo(
                        file,
                        0,
                        out info,
                        Marshal.SizeOf(typeof(UnsafeNativeMethods.SHFILEINFO)),
                        flags
                    );

                // SHGFI_ICON makes the shell hand back an icon handle in hIcon that the caller
                // must destroy.
                IntPtr hIcon = info.hIcon;
                if (hIcon != IntPtr.Zero)
                {
                    try
                    {
                        // Icon.FromHandle wraps the handle without owning it, so the constructor
                        // copy is what gets returned; that copy stays valid after the handle is
                        // destroyed below.
                        using (Icon tmp = Icon.FromHandle(hIcon))
                            return new Icon(tmp, tmp.Size);
                    }
                    finally
                    {
                        // Runs after the copy is made, whether or not the copy succeeded, so the
                        // shell's handle is freed exactly once.
                        User32.UnsafeNativeMethods.DestroyIcon(hIcon);
                    }
                }

                return null;
            }

            #endregion
        }

        #region Interop

        public static partial class UnsafeNativeMethods
        {
            /// <summary>
            /// CharSet.Auto marshals strings as Unicode on current Windows and selects the matching
            /// W entry point.
            /// </summary>
            [DllImport("shell32", CharSet = CharSet.Auto)]
            public static extern IntPtr ExtractAssociatedIcon(
                [In] IntPtr hInst,
                [In] string lpIconPath,
                [In][Out] ref short lpiIcon
            );

            /// <summary>
            /// The managed name ExtractIcon is bound to the native ExtractIconEx through
            /// EntryPoint; the out parameters receive single icon handles, matching a count of 1 in
            /// nIcons.
            /// </summary>
            [DllImport("shell32", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
            public extern static int ExtractIcon(
                [In] string lpszFile,
                [In] int nIconIndex,
                out IntPtr phiconLarge,
                out IntPtr phiconSmall,
                [In] int nIcons
            );

            /// <summary>
            /// Takes the struct by reference because the shell writes fAnyOperationsAborted and
            /// hNameMappings back into it.
            /// </summary>
            [DllImport("shell32", CharSet = CharSet.Auto)]
            public static extern int SHFileOperation([In] ref SHFILEOPSTRUCT lpFileOp);

            #region ENUM

            /// <summary>
            /// These are operation codes for wFunc; exactly one is set per call, not a combination.
            /// </summary>
            [Flags]
            public enum FILE_OP
            {
                FO_MOVE = 0x0001,
                FO_COPY = 0x0002,
                FO_DELETE = 0x0003,
                FO_RENAME = 0x0004,
            }

            /// <summary>
            /// Backed by short to match the 16-bit fFlags field of the native struct.
            /// </summary>
            [Flags]
            public enum FILEOP_FLAGS : short
            {
                FOF_MULTIDESTFILES = 0x0001,
                FOF_CONFIRMMOUSE = 0x0002,
                FOF_SILENT = 0x0004,
                FOF_RENAMEONCOLLISION = 0x0008,
                FOF_NOCONFIRMATION = 0x0010,
                FOF_WANTMAPPINGHANDLE = 0x0020,
                FOF_ALLOWUNDO = 0x0040,
                FOF_FILESONLY = 0x0080,
                FOF_SIMPLEPROGRESS = 0x0100,
                FOF_NOCONFIRMMKDIR = 0x0200,
                FOF_NOERRORUI = 0x0400,
                FOF_NOCOPYSECURITYATTRIBS = 0x0800,
                FOF_NORECURSION = 0x1000,
                FOF_NO_CONNECTED_ELEMENTS = 0x2000,
                FOF_WANTNUKEWARNING = 0x4000,
                /// <summary>
                /// 0x8000 exceeds short.MaxValue, so unchecked keeps the same bit pattern and
                /// stores it as -32768.
                /// </summary>
                FOF_NORECURSEREPARSE = unchecked((short)0x8000),
            }

            #endregion

            #region Icon

            /// <summary>
            /// cbFileInfo must be the marshalled size of SHFILEINFO so the shell knows how much it
            /// may write into psfi.
            /// </summary>
            [DllImport("shell32", CharSet = CharSet.Auto)]
            public static extern IntPtr SHGetFileInfo(
                [In] string pszPath,
                [In] int dwFileAttributes,
                out SHFILEINFO psfi,
                [In] int cbFileInfo,
                [In] SHGFI_FLAGS uFlags
            );


            /// <summary>
            /// Field order and sizes follow the native layout because the shell writes into it
            /// directly.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public struct SHFILEINFO
            {
                public IntPtr hIcon;
                public int iIcon;
                public int dwAttributes;
                /// <summary>
                /// 260 is the fixed native buffer length for the display name; 80 below is the
                /// length for the type name.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
                public string szDisplayName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
                public string szTypeName;
            };

            [Flags]
            public enum SHGFI_FLAGS : int
            {
                SHGFI_ICON = 0x100,
                SHGFI_SMALLICON = 0x1,
                /// <summary>
                /// Zero is the default size, so this value only names the case and sets no bit.
                /// </summary>
                SHGFI_LARGEICON = 0x0,
                SHGFI_ATTRIBUTES = 0x800,
            }

            #endregion

            /// <summary>
            /// Attribute bits reported in SHFILEINFO.dwAttributes when SHGFI_ATTRIBUTES is
            /// requested.
            /// </summary>
            [Flags]
            public enum SFGAO_FLAGS : int
            {
                SFGAO_LINK = 0x10000,
            }

            /// <summary>
            /// The shell's shortcut object (CLSID_ShellLink); it implements IShellLinkA and IPersistFile.
            /// </summary>
            [ComImport]
            [Guid("00021401-0000-0000-C000-000000000046")]
            public class ShellLink
            {
            }

            /// <summary>
            /// An IUnknown-based interface is called through its vtable, so these methods must stay
            /// in this exact order; the LPStr attributes make every string ANSI.
            /// </summary>
            [ComImport]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("000214EE-0000-0000-C000-000000000046")]
            public interface IShellLinkA
            {
                #region IShellLink methods / interface

                /// <summary>
                /// pfd is passed as a raw pointer and is not used by any helper here.
                /// </summary>
                void GetPath([Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder pszFile,  [In] int cch, [In][Out] ref IntPtr pfd, [In] int fFlags);
                void GetIDList(out IntPtr ppidl);
                void SetIDList([In] IntPtr pidl);
                void GetDescription([Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder pszName, [In] int cch);
                void SetDescription([In, MarshalAs(UnmanagedType.LPStr)] string pszName);
                void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder pszDir, [In] int cch);
                void SetWorkingDirectory([In, MarshalAs(UnmanagedType.LPStr)] string pszDir);
                void GetArguments([Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder pszArgs, [In] int cch);
                void SetArguments([In, MarshalAs(UnmanagedType.LPStr)] string pszArgs);
                void GetHotkey(out int pwHotkey);
                void SetHotkey([In] int wHotkey);
                void GetShowCmd(out int piShowCmd);
                void SetShowCmd([In] int iShowCmd);
                void GetIconLocation([Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder pszIconPath, [In] int cch, out int piIcon);
                void SetIconLocation([In, MarshalAs(UnmanagedType.LPStr)] string pszIconPath, [In] int iIcon);
                void SetRelativePath([In, MarshalAs(UnmanagedType.LPStr)] string pszPathRel, [In] int dwReserved);
                void Resolve([In] IntPtr hwnd, [In] int fFlags);
                void SetPath([In, MarshalAs(UnmanagedType.LPStr)] string pszFile);

                #endregion
            }

            /// <summary>
            /// Field order matches the native struct; pFrom and pTo are marshalled as pointers to
            /// strings.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public struct SHFILEOPSTRUCT
            {
                public IntPtr hwnd;
                public FILE_OP wFunc;
                public string pFrom;
                public string pTo;
                public FILEOP_FLAGS fFlags;
                /// <summary>
                /// Set by the shell when the user cancels any part of the operation; read only
                /// after the call.
                /// </summary>
                [MarshalAs(UnmanagedType.Bool)]
                public bool fAnyOperationsAborted;
                /// <summary>
                /// Filled only when FOF_WANTMAPPINGHANDLE is set, which no helper here requests.
                /// </summary>
                public IntPtr hNameMappings;
                public string lpszProgressTitle;
            }
        }

        #endregion
    }
}
