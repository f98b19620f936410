/*
 * Declares the Outlook namespace COM interface with three members: logging on, opening a folder by
 * its entry id, and letting the user pick a folder in a dialog.
 */
namespace Microsoft.Office.Interop.Outlook
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport]
	[TypeIdentifier]
	[Guid("00063002-0000-0000-C000-000000000046")]
	public interface _NameSpace
	{
		/// <summary>
		/// EntryIDFolder is usually the EntryID of a MAPIFolder; the store id is an optional
		/// VARIANT.
		/// </summary>
		[DispId(8456)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		MAPIFolder GetFolderFromID([In][MarshalAs(UnmanagedType.BStr)] string EntryIDFolder, [In][Optional][MarshalAs(UnmanagedType.Struct)] object EntryIDStore);

		/// <summary>
		/// Every argument is optional and is passed as a VARIANT, so the caller can leave out any
		/// of them.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8453)]
		void Logon([In][Optional][MarshalAs(UnmanagedType.Struct)] object Profile, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Password, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ShowDialog, [In][Optional][MarshalAs(UnmanagedType.Struct)] object NewSession);

		[DispId(8462)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		MAPIFolder PickFolder();
	}
}
