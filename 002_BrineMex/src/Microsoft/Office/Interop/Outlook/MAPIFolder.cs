/*
 * Declares the Outlook folder COM interface with the members used here: the kind of item the
 * folder holds, its stable id, its items, its name and its full path.
 */
namespace Microsoft.Office.Interop.Outlook
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[TypeIdentifier]
	[ComImport]
	[Guid("00063006-0000-0000-C000-000000000046")]
	public interface MAPIFolder
	{
		/// <summary>
		/// Tells which kind of item the folder holds by default; for example, olContactItem marks a
		/// contacts folder.
		/// </summary>
		[DispId(12550)]
		OlItemType DefaultItemType
		{
			[DispId(12550)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// This id can later be passed to GetFolderFromID on the namespace to open the same folder
		/// again.
		/// </summary>
		[DispId(61470)]
		string EntryID
		{
			[DispId(61470)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(12544)]
		Items Items
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(12544)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// This is the only property here with a setter; assigning it renames the folder in
		/// Outlook.
		/// </summary>
		[DispId(12289)]
		string Name
		{
			[DispId(12289)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(12289)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(64120)]
		string FolderPath
		{
			[DispId(64120)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}
}
