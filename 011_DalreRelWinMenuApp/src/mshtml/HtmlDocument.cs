// C# equivalents to COM interfaces
//

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    #region Interfaces

    /// <summary>
    /// ComImport with TypeIdentifier lets this local declaration be treated as the same type as any
    /// equivalent declaration in another assembly, matched by the Guid, which must equal the COM
    /// interface ID exactly.
    /// </summary>
    [ComImport, TypeIdentifier]
    [Guid("626FC520-A41E-11CF-A731-00A0C9082637")]    
    public interface IHTMLDocument
    {
        /// <summary>
        /// Script is read through dispatch ID 1001 and marshalled as IDispatch, so callers get an
        /// object they can use only through late binding.
        /// </summary>
        [DispId(1001)]
        object Script
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1001)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    [ComImport, TypeIdentifier]
	[Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    [System.Reflection.DefaultMember("item")]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        /// <summary>
        /// Hides the inherited item, which has the same signature; DispId 0 is the COM default
        /// member, matching DefaultMember, and Struct marshals both the index and the result as
        /// VARIANTs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new object item ([In, MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
    }

    [System.Runtime.InteropServices.ComImport]
	[TypeIdentifier]
    [System.Runtime.InteropServices.Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
    [System.Reflection.DefaultMember("item")]
    public interface IHTMLFramesCollection2
	{
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object item([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarIndex);
    }

    #endregion
}
