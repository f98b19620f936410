/*
 * Declares a COM view of an ADO error object whose only member is its read-only Description
 * string, also its default member.
 */
namespace ADODB
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("00000500-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Description")]
    public interface Error
    {
        [DispId(0)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
