/*
 * Declares an embedded COM interop interface, identified by its Guid, for reading and writing
 * property values of a given object version. Every method is an InternalCall forwarded to the
 * underlying COM object, with interface-typed arguments marshalled as COM interface pointers.
 */
namespace MFilesAPI
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("F0D823D2-CD4B-4E57-BB57-E93DD4608179")]
    [TypeIdentifier]
    public interface IVaultObjectPropertyOperations
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PropertyValues GetProperties([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] bool UpdateFromServer = false);

        /// <summary>
        /// Property is an int identifier rather than an object. Unlike GetProperties, this method
        /// has no UpdateFromServer option.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PropertyValue GetProperty([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] int Property);

        /// <summary>
        /// AllowModifyingCheckedInObject has no default, so every caller must pick it explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersionAndProperties SetAllProperties([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] bool AllowModifyingCheckedInObject, [In] [MarshalAs(UnmanagedType.Interface)] PropertyValues PropertyValues);
    }
}
