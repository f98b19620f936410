/*
 * Declares a late-bound COM view of one Excel built-in dialog, exposing only the method that
 * displays it.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Being IDispatch-only, calls are resolved by dispatch ID, not by member order, and the Guid
    /// with TypeIdentifier lets this local declaration stand for the interop type of the same
    /// identity.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier, Guid("0002087A-0000-0000-C000-000000000046"), ComImport]
    public interface Dialog
    {
        /// <summary>
        /// Show takes up to thirty optional VARIANT arguments whose meaning depends on which
        /// built-in dialog this is; callers may omit any of them, and C# then passes them as
        /// missing. PreserveSig hands back the bool directly, which Excel sets to true when the
        /// user confirms the dialog with OK and false when it is cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1f0)]
        bool Show([In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg1, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg2, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg3, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg4, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg5, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg6, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg7, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg8, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg9, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg10, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg11, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg12, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg13, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg14, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg15, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg16, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg17, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg18, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg19, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg20, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg21, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg22, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg23, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg24, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg25, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg26, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg27, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg28, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg29, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Arg30);
    }
}
