/*
 * COM interop declaration of the IProtectFocus interface, identified by its Guid and called
 * through IUnknown.
 */
using System.Runtime.InteropServices;

namespace draderex.Menu.Core.Foundation
{
	/// <summary>
	/// http://msdn.microsoft.com/de-de/library/dd382155(v=vs.85)
	/// </summary>
	[ComImport()]
	[ComVisible(true)]
	[Guid("D81F90A3-8156-44F7-AD28-5ABB87003274")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IProtectFocus
	{
		/// <summary>
		/// PreserveSig returns the raw HRESULT instead of throwing.
		/// </summary>
		[PreserveSig]
		int AllowFocusChange([In, Out] ref bool pfAllow);
	}
}
