// Stand-in for the M-Files API: the interfaces that draderex.DMS.MFiles casts to or implements, moved here from
// its decompiled interop copies (013 src/MFilesAPI) without [TypeIdentifier]. Only the members the project calls.

namespace MFilesAPI
{
	/// <summary>
	/// Expression target for a vault search. Each setter chooses what the expression evaluates: a
	/// property, a status, any field or a value-list item.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("3C31EBA8-CABB-4F5E-8A56-B5D2430DADA4")]
	public interface IExpression
	{
		/// <summary>
		/// An optional DataFunctionCall transforms the value before it is compared. Leaving it out
		/// passes a null interface pointer to COM.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(102)]
		void SetPropertyValueExpression([global::System.Runtime.InteropServices.In] int PropertyDef, [global::System.Runtime.InteropServices.In] MFParentChildBehavior PCBehavior, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.DataFunctionCall DataFunctionCall = default(global::MFilesAPI.DataFunctionCall));
		
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(104)]
		void SetStatusValueExpression([global::System.Runtime.InteropServices.In] MFStatusType StatusType, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.DataFunctionCall DataFunctionCall = default(global::MFilesAPI.DataFunctionCall));
		
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(107)]
		void SetAnyFieldExpression([global::System.Runtime.InteropServices.In] MFFullTextSearchFlags FullTextSearchFlags);
		
		/// <summary>
		/// A pseudo-property of a value-list item is used here in place of a property definition
		/// ID.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(109)]
		void SetValueListItemExpression([global::System.Runtime.InteropServices.In] MFValueListItemPropertyDef PseudoPropertyDef, [global::System.Runtime.InteropServices.In] MFParentChildBehavior PCBehavior, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.DataFunctionCall DataFunctionCall = default(global::MFilesAPI.DataFunctionCall));
	}
	/// <summary>
	/// The COM sign convention for comparers is negative, zero or positive for left before, equal
	/// or after. This interface declares only the call shape.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("11D3ED60-C8A4-4C5A-8EEE-7A1512F9FB11")]
	public interface IObjectComparer
	{
		/// <summary>
		/// Dispatch ID 1 must match the COM type library. Changing the DispId or the GUID breaks
		/// late-bound calls.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		int Compare([global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectVersion ObjectVersionDataLeft, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectVersion ObjectVersionDataRight);
	}
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("AF344F6D-D6D8-465B-96ED-E1D1B9F63DB4")]
	public interface IObjectFileComparer
	{
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		int Compare([global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectFile FileLeft, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectFile FileRight);
	}
	/// <summary>
	/// The GUID ties this interface to the COM interface; it must stay in step with the type library.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("0E0323AB-B0DD-4455-B17E-931C212D9F8C")]
	public interface IVaultConnection
	{
		/// <summary>
		/// ParentWindow is a native window handle for any login dialog. With
		/// ReturnNULLIfCancelledByUser set, a cancelled login returns null instead of raising an
		/// error.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
		global::MFilesAPI.Vault BindToVault([global::System.Runtime.InteropServices.In] global::System.IntPtr ParentWindow, [global::System.Runtime.InteropServices.In] bool CanLogIn, [global::System.Runtime.InteropServices.In] bool ReturnNULLIfCancelledByUser);
		
		/// <summary>
		/// The check reflects the state of this connection object only.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		bool IsLoggedIn();
		
		/// <summary>
		/// UserName and Password are marshalled as BSTRs. Domain and SPN are optional VARIANT
		/// arguments, so omitting them sends an empty optional value.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(20)]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
		global::MFilesAPI.Vault LogInAsUser([global::System.Runtime.InteropServices.In] MFAuthType AuthType, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string UserName, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Password, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.Optional] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Domain, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.Optional] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object SPN);
	}
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("108C36F3-8A69-49C6-BF75-12AC9A944E60")]
	public interface IVaultObjectFileOperations
	{
		/// <summary>
		/// ObjectVersion and FileVersion pick specific versions, and LatestSpecificBehavior decides
		/// how they resolve against the latest one. UpdateFromServer defaults to false, which
		/// allows the locally known state to be used.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetPathInDefaultView([global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjID ObjID, [global::System.Runtime.InteropServices.In] int ObjectVersion, [global::System.Runtime.InteropServices.In] int FileID, [global::System.Runtime.InteropServices.In] int FileVersion, [global::System.Runtime.InteropServices.In] global::MFilesAPI.MFLatestSpecificBehavior LatestSpecificBehavior = global::MFilesAPI.MFLatestSpecificBehavior.MFLatestSpecificBehaviorAutomatic, [global::System.Runtime.InteropServices.In] bool UpdateFromServer = false);
	}
}

namespace MFilesAPI
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Embedded COM interop type matched to the registered interface by this GUID; members are
    /// dispatched by DispId, so the ids must stay as they are.
    /// </summary>
    [ComImport]
    [Guid("93D011B5-2F65-4FDB-AD0A-08CD1EB5B5CF")]
    public interface IVaultObjectOperations
    {
        /// <summary>
        /// Checks in the given version and returns the resulting object version.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersion CheckIn([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer);

        /// <summary>
        /// Takes an object ID rather than a version, since checkout always works on the object as a
        /// whole.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersion CheckOut([In] [MarshalAs(UnmanagedType.Interface)] ObjID ObjID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersionAndProperties GetObjectVersionAndProperties([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] bool UpdateFromServer = false);

        /// <summary>
        /// Discards the checked-out version and returns the version that becomes current.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersion UndoCheckout([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer);

        /// <summary>
        /// Optional values and access list may be null; ParentWindow is a native window handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectWindowResult ShowPrefilledNewObjectWindow([In] IntPtr ParentWindow, [In] MFObjectWindowMode Mode, [In] [MarshalAs(UnmanagedType.Interface)] ObjectCreationInfo ObjectCreationInfo, [In] [MarshalAs(UnmanagedType.Interface)] PropertyValues PrefilledPropertyValues = null, [In] [MarshalAs(UnmanagedType.Interface)] AccessControlList AccessControlList = null);

        /// <summary>
        /// AllowCheckedOut decides whether a checked-out version may be returned as the latest.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(66)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjVer GetLatestObjVerEx([In] [MarshalAs(UnmanagedType.Interface)] ObjID ObjID, [In] bool AllowCheckedOut, [In] bool UpdateFromServer = false, [In] bool NotifyViews = false);

        /// <summary>
        /// The retrieval mode sets the order of the returned versions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(87)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersions GetHistoryEx([In] [MarshalAs(UnmanagedType.Interface)] ObjID ObjID, [In] MFHistoryRetrievalMode HistoryRetrievalMode);
    }
}

namespace MFilesAPI
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Embedded COM interop type; the GUID and DispIds must match the registered library.
    /// </summary>
    [ComImport]
    [Guid("F0D823D2-CD4B-4E57-BB57-E93DD4608179")]
    public interface IVaultObjectPropertyOperations
    {
        /// <summary>
        /// UpdateFromServer defaults to false, so callers must pass true to avoid cached values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PropertyValues GetProperties([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] bool UpdateFromServer = false);

        /// <summary>
        /// Property is the numeric id of the property definition, not an index into the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PropertyValue GetProperty([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] int Property);

        /// <summary>
        /// Replaces the whole property set; AllowModifyingCheckedInObject must be true to change a
        /// checked-in version.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObjectVersionAndProperties SetAllProperties([In] [MarshalAs(UnmanagedType.Interface)] ObjVer ObjVer, [In] bool AllowModifyingCheckedInObject, [In] [MarshalAs(UnmanagedType.Interface)] PropertyValues PropertyValues);
    }
}

namespace MFilesAPI
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Embedded COM interop type; the GUID and DispIds must match the registered library.
    /// </summary>
    [ComImport]
    [Guid("6C9F341F-8CC4-478E-BFA8-8A0F8F39B81E")]
    public interface IVaultValueListItemOperations
    {
        /// <summary>
        /// ValueList is the numeric list id; by default the search runs as the caller and skips any
        /// refresh of an external list.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ValueListItemSearchResults SearchForValueListItemsEx([In] int ValueList, [In] [MarshalAs(UnmanagedType.Interface)] SearchConditions SearchConditions, [In] bool UpdateFromServer = false, [In] MFExternalDBRefreshType RefreshTypeIfExternalValueList = MFExternalDBRefreshType.MFExternalDBRefreshTypeNone, [In] bool ReplaceCurrentUserWithCallersIdentity = true);
    }
}
