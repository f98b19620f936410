/*
 * Minimal Outlook application interface. It exposes only GetNamespace, whose result is used to log
 * on and to reach folders.
 */
namespace Microsoft.Office.Interop.Outlook
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[Guid("00063001-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface _Application
	{
		[DispId(272)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		NameSpace GetNamespace([In][MarshalAs(UnmanagedType.BStr)] string Type);
	}
}
