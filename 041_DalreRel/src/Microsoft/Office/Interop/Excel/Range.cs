/*
 * Declares a minimal dispatch view of an Excel range, giving access to its columns and to
 * automatic resizing so the cells fit their contents.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020846-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("_Default")]
    public interface Range
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xed)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object AutoFit();
        /// <summary>
        /// Returns a Range, so calls chain, as in range.Columns.AutoFit() to fit every column width
        /// in the range.
        /// </summary>
        [DispId(0xf1)]
        Microsoft.Office.Interop.Excel.Range Columns { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xf1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
