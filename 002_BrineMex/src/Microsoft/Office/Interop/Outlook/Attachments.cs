/*
 * Declares the Outlook attachment collection of an item as a COM interface. It offers a count, an
 * indexer, Add, Remove and foreach enumeration through IEnumerable.
 */
namespace Microsoft.Office.Interop.Outlook
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Collections;

	[TypeIdentifier]
	[ComImport]
	[Guid("0006303C-0000-0000-C000-000000000046")]
	public interface Attachments : IEnumerable
	{
		[DispId(80)]
		int Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(80)]
			get;
		}

		/// <summary>
		/// The index is passed as a VARIANT, so it accepts any object that COM can convert.
		/// </summary>
		[DispId(0)]
		Attachment this[[In][MarshalAs(UnmanagedType.Struct)] object Index]
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(101)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object Source, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Type, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Position, [In][Optional][MarshalAs(UnmanagedType.Struct)] object DisplayName);

		[DispId(84)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Remove([In] int Index);
	}
}
