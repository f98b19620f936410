using System;
using System.Runtime.InteropServices;

namespace draderex.Menu.Core.Foundation
{
	/// <summary>
	/// Exposes a mechanism for retrieving a service object; that is, an object that provides custom support to other objects.
	/// </summary>
	/// <remarks>
	/// http://msdn.microsoft.com/de-de/library/xscb68ss.aspx
	/// unlike .NET IServiceProvider, this delivers a raw memory interface pointer
	/// so the caller has to increment the ref. count with a CLR marshaller
	/// </remarks>
	[ComImport()]
	[ComVisible(true)]
	[Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IServiceProvider
	{
		/// <summary>
		/// The returned pointer is a raw COM pointer that the caller must wrap and release itself;
		/// the HRESULT comes back as an int.
		/// </summary>
		[PreserveSig]
		int QueryService(
			[In] ref Guid guidService,
			[In] ref Guid riid,
			out IntPtr ppvObject);
	}
}
