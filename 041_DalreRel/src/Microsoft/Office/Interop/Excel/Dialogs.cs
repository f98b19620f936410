/*
 * Declares Excel's dialogs collection, whose only member is the default indexer returning the
 * built-in Dialog chosen by an XlBuiltInDialog value.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier, Guid("00020879-0000-0000-C000-000000000046")]
    public interface Dialogs
    {
        [IndexerName("_Default"), DispId(0)]
        Microsoft.Office.Interop.Excel.Dialog this[[In] XlBuiltInDialog Index] { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
