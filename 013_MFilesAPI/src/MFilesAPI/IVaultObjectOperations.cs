/*
 * Declares a COM interface whose methods have no managed body, because ComImport with
 * MethodImplOptions.InternalCall makes the runtime forward every call to the COM object behind the
 * reference. Each method carries its own dispatch ID. Arguments and return values cross the
 * boundary as COM interface pointers, as the MarshalAs(UnmanagedType.Interface) markers require.
 * Trailing parameters with defaults can be left out by C# callers, who then get the listed values.
 */
namespace MFilesAPI
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Guid together with TypeIdentifier makes this an embedded interop type, so the runtime treats
    /// it as the same type as any other definition carrying this GUID without a shared interop
    /// assembly.
    /// </summary>
    [ComImport]
    [Guid("93D011B5-2F65-4FDB-AD0A-08CD1EB5B5CF")]
    [TypeIdentifier]
    public interface IVaultObjectOperations
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersion CheckIn([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersion CheckOut([In] [MarshalAs(UnmanagedType.Interface)] ObjID ObjID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersionAndProperties GetObjectVersionAndProperties([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] bool UpdateFromServer = false);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersion UndoCheckout([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer);

        /// <summary>
        /// ParentWindow is a raw native window handle passed as IntPtr. The two trailing interface
        /// arguments default to null when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectWindowResult ShowPrefilledNewObjectWindow([In] IntPtr ParentWindow, [In] MFObjectWindowMode Mode, [In] [MarshalAs(UnmanagedType.Interface)] ObjectCreationInfo ObjectCreationInfo, [In] [MarshalAs(UnmanagedType.Interface)] PropertyValues PrefilledPropertyValues = null, [In] [MarshalAs(UnmanagedType.Interface)] AccessControlList AccessControlList = null);

        /// <summary>
        /// AllowCheckedOut has no default and must always be given. Leaving out the last two
        /// arguments passes false for both.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(66)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjVer GetLatestObjVerEx([In] [MarshalAs(UnmanagedType.Interface)] ObjID ObjID, [In] bool AllowCheckedOut, [In] bool UpdateFromServer = false, [In] bool NotifyViews = false);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(87)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersions GetHistoryEx([In] [MarshalAs(UnmanagedType.Interface)] ObjID ObjID, [In] MFHistoryRetrievalMode HistoryRetrievalMode);
    }
}
