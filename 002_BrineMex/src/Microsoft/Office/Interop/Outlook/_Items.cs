/*
 * Declares the Outlook item collection of a folder: a count, adding, searching, getting the first
 * item, removal and foreach enumeration.
 */
namespace Microsoft.Office.Interop.Outlook
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Collections;

	[TypeIdentifier]
	[Guid("00063041-0000-0000-C000-000000000046")]
	[DefaultMember("Item")]
	[ComImport]
	public interface _Items : IEnumerable
	{
		[DispId(80)]
		int Count
		{
			[DispId(80)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Type is an optional VARIANT; the new item comes back as an untyped dispatch object that
		/// the caller must cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(95)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Add([In][Optional][MarshalAs(UnmanagedType.Struct)] object Type);

		/// <summary>
		/// Filter is an Outlook filter string; the result is a dispatch object that the caller must
		/// cast to the item type it expects.
		/// </summary>
		[DispId(98)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		object Find([In][MarshalAs(UnmanagedType.BStr)] string Filter);

		[DispId(86)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		object GetFirst();

		/// <summary>
		/// Removes the item at the given int position in the collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(84)]
		void Remove([In] int Index);
	}
}
