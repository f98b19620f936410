/*
 * Declares an embedded COM interop interface with a single InternalCall method that searches the
 * value list given by its int identifier, using a SearchConditions object.
 */
namespace MFilesAPI
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("6C9F341F-8CC4-478E-BFA8-8A0F8F39B81E")]
    [TypeIdentifier]
    public interface IVaultValueListItemOperations
    {
        /// <summary>
        /// With only the first two arguments given, this passes UpdateFromServer false, refresh
        /// type None (0) and ReplaceCurrentUserWithCallersIdentity true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ValueListItemSearchResults SearchForValueListItemsEx([In] int ValueList, [In] [MarshalAs(UnmanagedType.Interface)] SearchConditions SearchConditions, [In] bool UpdateFromServer = false, [In] MFExternalDBRefreshType RefreshTypeIfExternalValueList = MFExternalDBRefreshType.MFExternalDBRefreshTypeNone, [In] bool ReplaceCurrentUserWithCallersIdentity = true);
    }
}
