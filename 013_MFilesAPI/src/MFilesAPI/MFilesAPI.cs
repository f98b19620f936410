/*
 * Declares COM interfaces of the MFilesAPI library for use through .NET interop. Each is marked
 * ComImport with a fixed GUID, so the runtime treats it as a view onto an existing COM object
 * rather than something managed code implements. TypeIdentifier lets the runtime treat it as the
 * same type as any other declaration carrying that GUID. Every method is marked InternalCall with
 * runtime code type, so it has no managed body and each call is forwarded to the COM object. The
 * MarshalAs attributes decide how arguments cross over: interface pointers for API objects, BSTR
 * for strings and VARIANT for optional objects. The interfaces share no state and require no call
 * order among themselves.
 */
namespace MFilesAPI
{
	/// <summary>
	/// The GUID is the interface identifier the runtime asks the COM object for when code casts to
	/// this interface, so changing it would make those casts fail.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("3C31EBA8-CABB-4F5E-8A56-B5D2430DADA4")]
	[global::System.Runtime.InteropServices.TypeIdentifierAttribute]
	public interface IExpression
	{
		/// <summary>
		/// DataFunctionCall travels as a COM interface pointer; when a caller leaves it out, the
		/// default of an interface type, null, is passed. PropertyDef is a plain integer identifier
		/// passed by value.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(102)]
		void SetPropertyValueExpression([global::System.Runtime.InteropServices.In] int PropertyDef, [global::System.Runtime.InteropServices.In] MFParentChildBehavior PCBehavior, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.DataFunctionCall DataFunctionCall = default(global::MFilesAPI.DataFunctionCall));
		
		/// <summary>
		/// Follows the same pattern as the property variant, but the target is chosen by an
		/// MFStatusType value rather than a property identifier with parent-child behavior.
		/// DataFunctionCall again defaults to null.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(104)]
		void SetStatusValueExpression([global::System.Runtime.InteropServices.In] MFStatusType StatusType, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.DataFunctionCall DataFunctionCall = default(global::MFilesAPI.DataFunctionCall));
		
		/// <summary>
		/// Takes only full-text search flags, with no target identifier and no data function,
		/// unlike the other setters in this interface.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(107)]
		void SetAnyFieldExpression([global::System.Runtime.InteropServices.In] MFFullTextSearchFlags FullTextSearchFlags);
		
		/// <summary>
		/// The target is a value list item pseudo-property given as an MFValueListItemPropertyDef
		/// enum value. PCBehavior and the optional DataFunctionCall are passed as in
		/// SetPropertyValueExpression.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(109)]
		void SetValueListItemExpression([global::System.Runtime.InteropServices.In] MFValueListItemPropertyDef PseudoPropertyDef, [global::System.Runtime.InteropServices.In] MFParentChildBehavior PCBehavior, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.DataFunctionCall DataFunctionCall = default(global::MFilesAPI.DataFunctionCall));
	}
	/// <summary>
	/// Has the same method shape as IObjectFileComparer but its own GUID, so the runtime binds each
	/// interface separately on a COM object.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("11D3ED60-C8A4-4C5A-8EEE-7A1512F9FB11")]
	[global::System.Runtime.InteropServices.TypeIdentifierAttribute]
	public interface IObjectComparer
	{
		/// <summary>
		/// Both versions are passed in as interface pointers, and the int result comes back from
		/// the COM side unchanged. Its meaning as an ordering is decided by the implementing
		/// object, not here.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		int Compare([global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectVersion ObjectVersionDataLeft, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectVersion ObjectVersionDataRight);
	}
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("AF344F6D-D6D8-465B-96ED-E1D1B9F63DB4")]
	[global::System.Runtime.InteropServices.TypeIdentifierAttribute]
	public interface IObjectFileComparer
	{
		/// <summary>
		/// Compares two ObjectFile instances instead of object versions; otherwise it is marshaled
		/// the same way as IObjectComparer.Compare.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		int Compare([global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectFile FileLeft, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjectFile FileRight);
	}
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("0E0323AB-B0DD-4455-B17E-931C212D9F8C")]
	[global::System.Runtime.InteropServices.TypeIdentifierAttribute]
	public interface IVaultConnection
	{
		/// <summary>
		/// ParentWindow is a raw native window handle passed as IntPtr. The returned Vault is
		/// marshaled back as a COM interface pointer.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
		global::MFilesAPI.Vault BindToVault([global::System.Runtime.InteropServices.In] global::System.IntPtr ParentWindow, [global::System.Runtime.InteropServices.In] bool CanLogIn, [global::System.Runtime.InteropServices.In] bool ReturnNULLIfCancelledByUser);
		
		/// <summary>
		/// Takes no arguments and hands the COM boolean result back as a bool.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		bool IsLoggedIn();
		
		/// <summary>
		/// UserName and Password are marshaled as BSTRs. Domain and SPN are typed object and
		/// marshaled as VARIANTs, and because they are Optional, C# callers may leave them out.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(20)]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
		global::MFilesAPI.Vault LogInAsUser([global::System.Runtime.InteropServices.In] MFAuthType AuthType, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string UserName, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Password, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.Optional] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Domain, [global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.Optional] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object SPN);
	}
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.Guid("108C36F3-8A69-49C6-BF75-12AC9A944E60")]
	[global::System.Runtime.InteropServices.TypeIdentifierAttribute]
	public interface IVaultObjectFileOperations
	{
		/// <summary>
		/// ObjID, ObjectVersion, FileID and FileVersion together pick the file, and the path comes
		/// back as a BSTR. A caller that omits the last two arguments gets
		/// MFLatestSpecificBehaviorAutomatic and false from the declared defaults.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetPathInDefaultView([global::System.Runtime.InteropServices.In] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::MFilesAPI.ObjID ObjID, [global::System.Runtime.InteropServices.In] int ObjectVersion, [global::System.Runtime.InteropServices.In] int FileID, [global::System.Runtime.InteropServices.In] int FileVersion, [global::System.Runtime.InteropServices.In] global::MFilesAPI.MFLatestSpecificBehavior LatestSpecificBehavior = global::MFilesAPI.MFLatestSpecificBehavior.MFLatestSpecificBehaviorAutomatic, [global::System.Runtime.InteropServices.In] bool UpdateFromServer = false);
	}
}
