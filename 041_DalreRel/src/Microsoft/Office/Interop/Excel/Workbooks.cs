/*
 * Declares Excel's enumerable workbooks collection with only Add, which creates a new workbook,
 * optionally from a template.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("000208DB-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("_Default")]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// LCIDConversion(1) makes the marshaller insert the caller's locale ID as the second
        /// unmanaged argument, after Template.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xb5), LCIDConversion(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Excel.Workbook Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Template);
    }
}
