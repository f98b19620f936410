/*
 * Declares a dispatch-only COM view of a worksheet's page setup, covering just the centre header
 * and footer text, the rows and columns repeated as print titles, and whether gridlines print.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("000208B4-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    public interface PageSetup
    {
        /// <summary>
        /// Header and footer text travel as BSTRs in both directions; Excel reads codes such as
        /// &amp;P inside them and replaces them with the page number when printing.
        /// </summary>
        [DispId(0x3f2)]
        string CenterFooter { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3f2)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3f2)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x3f3)]
        string CenterHeader { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3f3)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3f3)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Takes an A1-style reference to whole columns, for instance "$A:$B", which repeats the
        /// first two columns on every printed page.
        /// </summary>
        [DispId(0x3ff)]
        string PrintTitleColumns { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3ff)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3ff)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Takes an A1-style reference to whole rows, for instance "$1:$2", which repeats the first
        /// two rows at the top of every printed page.
        /// </summary>
        [DispId(0x400)]
        string PrintTitleRows { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x400)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// The getter and setter carry the same DispId as the property, so Excel resolves both to
        /// one member.
        /// </summary>
        [DispId(0x3ec)]
        bool PrintGridlines { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3ec)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3ec)] set; }

    }
}
