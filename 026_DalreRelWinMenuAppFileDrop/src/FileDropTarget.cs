/*
 * Makes a window an OLE drop target for files from the shell or from sources that supply file
 * group descriptors with contents. RegisterWindowForDragDrop binds a new instance to an
 * IDropTargetControl and hands it to RegisterDragDrop. OLE then calls the explicit IOleDropTarget
 * methods: enter, over repeatedly, then leave or drop. Enter decides the effect from the first
 * file name and caches it for over. Drop turns paths into FileInfoDropItem or
 * DirectoryInfoDropItem, or descriptor contents into MemoryStreamDropItem, and passes them to the
 * owner.
 */
namespace DalreRel.Win.MenuApp.FileDrop
{
	using System.Runtime.InteropServices;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	public class FileDropTarget : NativeMethods.IOleDropTarget
	{
		/// <summary>
		/// Receives the drag callbacks and the final drop items; set once by the private
		/// constructor.
		/// </summary>
		private IDropTargetControl owner;
		/// <summary>
		/// Effect chosen in OleDragEnter and replayed by OleDragOver; reset to None on leave and at
		/// the start of each drop, so a Copy never carries into the next drag.
		/// </summary>
		private DragDropEffects cachedEffect;

		/// <summary>
		/// Must run on an STA thread; Application.OleRequired also initializes OLE for it. A window
		/// that is already registered counts as success, so a second call does not throw. Any
		/// exception in the try, the thread check included, comes out as an
		/// InvalidOperationException with the cause inside.
		/// </summary>
		public static void RegisterWindowForDragDrop( HandleRef windowHandle, IDropTargetControl dropTarget )
		{
			try
			{
				if ( Application.OleRequired() != System.Threading.ApartmentState.STA )
				{
					throw new System.Threading.ThreadStateException( "Thread must be an STA thread to support Drag and Drop operations." );
				}

				// Try to register
				int hr = NativeMethods.RegisterDragDrop( windowHandle, new FileDropTarget( dropTarget ) );
				if ( hr != NativeMethods.S_OK && hr != NativeMethods.DRAGDROP_E_ALREADYREGISTERED )
				{
					throw new Win32Exception( hr );
				}
			}
			catch ( Exception ex )
			{
				throw new InvalidOperationException( "Registration as drop target failed.", ex );
			}
		}

		/// <summary>
		/// Revokes the drop target; a window that was never registered counts as success, and other
		/// HRESULTs surface as an InvalidOperationException wrapping a Win32Exception.
		/// </summary>
		public static void UnregisterWindowForDragDrop( HandleRef windowHandle )
		{
			try
			{
				int hr = NativeMethods.RevokeDragDrop( windowHandle );

				if ( hr != NativeMethods.S_OK && hr != NativeMethods.DRAGDROP_E_NOTREGISTERED )
				{
					throw new Win32Exception( hr );
				}
			}
			catch ( Exception ex )
			{
				throw new InvalidOperationException( "Unregistration as drop target failed.", ex );
			}
		}

		/// <summary>
		/// Returns the target of an existing .lnk file, with the extension matched
		/// case-insensitively: "Report.LNK" is resolved, while "notes.txt" or a missing file comes
		/// back unchanged. The link is loaded through IPersistFile and read through IShellLinkW
		/// into a 2048-character buffer; any exception is traced and the input is returned as is.
		/// </summary>
		public static string ResolveLink( string fileName )
		{
			try
			{
				// Is this a shell link?
				if ( !String.IsNullOrEmpty( fileName ) &&
					File.Exists( fileName ) &&
					String.Equals( Path.GetExtension( fileName ), ".lnk", StringComparison.InvariantCultureIgnoreCase ) )
				{
					// Create the shell link with the data object for this file
					NativeMethods.ShellLink shellLink = new NativeMethods.ShellLink();
					((System.Runtime.InteropServices.ComTypes.IPersistFile)shellLink).Load( fileName, 0 );

					// Resolve the link with no UI
					StringBuilder sb = new StringBuilder( 2048 );
					NativeMethods.WIN32_FIND_DATAW w32FindData = new NativeMethods.WIN32_FIND_DATAW();
					((NativeMethods.IShellLinkW)shellLink).GetPath( sb, sb.Capacity, out w32FindData, 0 );
					fileName = sb.ToString();
				}
			}
			catch ( Exception ex )
			{
				Trace.TraceError( ex.ToString() );
			}
			return fileName;
		}

		/// <summary>
		/// Private, so instances exist only through RegisterWindowForDragDrop, each bound to one
		/// owner.
		/// </summary>
		private FileDropTarget( IDropTargetControl owner )
		{
			this.owner = owner;
			this.cachedEffect = DragDropEffects.None;
		}

		/// <summary>
		/// Only data objects offering a file descriptor format, ANSI or wide, reach the owner;
		/// anything else answers None. The owner sees one name: the first descriptor's name, or the
		/// first dropped path when the descriptor list is empty. Its answer fixes cachedEffect as
		/// Copy or None for the rest of the drag.
		/// </summary>
		int NativeMethods.IOleDropTarget.OleDragEnter( object pDataObj, int grfKeyState, long pt, ref int pdwEffect )
		{
			// Cannot drop these
			this.cachedEffect = DragDropEffects.None;

			NativeMethods.IOleDataObject dataObject = pDataObj as NativeMethods.IOleDataObject;
			if ( dataObject != null )
			{
				// Check for proper format
				if ( this.QueryGetFileDescriptorArray( (NativeMethods.IOleDataObject) pDataObj ) )
				{
					NativeMethods.FILEDESCRIPTOR[] descriptors = this.GetFileDescriptorArray( dataObject );
					if ( descriptors == null || descriptors.Length == 0 )
					{
						string[] filenames = this.GetFileNames( dataObject );
						string fileName = filenames[ 0 ];
						if ( this.owner.DragEnter( fileName ) )
						{
							// Can drop
							this.cachedEffect = DragDropEffects.Copy;
						}
					}
					else
					{
						// Get the name of the first file
						NativeMethods.FILEDESCRIPTOR fd = descriptors[ 0 ];
						string fileName = fd.cFileName;
						if ( this.owner.DragEnter( fileName ) )
						{
							// Can drop
							this.cachedEffect = DragDropEffects.Copy;
						}
					}
				}
			}

			pdwEffect = (int) this.cachedEffect;
			return NativeMethods.S_OK;
		}

		/// <summary>
		/// The effect decided on enter is reported only while owner.DragOver() agrees, so the owner
		/// can switch dropping off without the data object being examined again.
		/// </summary>
		int NativeMethods.IOleDropTarget.OleDragOver( int grfKeyState, long pt, ref int pdwEffect )
		{
			pdwEffect = (int) DragDropEffects.None;
			if ( this.owner.DragOver() )
			{
				pdwEffect = (int) this.cachedEffect;
			}

			return NativeMethods.S_OK;
		}

		/// <summary>
		/// Clears the cached effect before notifying the owner, so an OleDragOver without a new
		/// enter reports None.
		/// </summary>
		int NativeMethods.IOleDropTarget.OleDragLeave()
		{
			this.cachedEffect = DragDropEffects.None;
			this.owner.DragLeave();
			return NativeMethods.S_OK;
		}

		/// <summary>
		/// Paths are read first; descriptors are used only when the data object yields no file
		/// names, so a source offering both is treated as plain files. The returned effect is Copy
		/// only after owner.DragDrop has been called.
		/// </summary>
		[ SuppressMessage( "Microsoft.Security", "CA2106:SecureAsserts", Justification = "The file names are used for display purposes only." ) ]
		int NativeMethods.IOleDropTarget.OleDrop( object pDataObj, int grfKeyState, long pt, ref int pdwEffect )
		{
			// Cannot drop these
			this.cachedEffect = DragDropEffects.None;

			// Change cursor
			Cursor.Current = Cursors.WaitCursor;

			NativeMethods.IOleDataObject dataObject = (NativeMethods.IOleDataObject) pDataObj;

			// Check for files in source application
			string[] files = this.GetFileNames( dataObject );
			if ( files != null && files.Length != 0 )
			{
				int count = files.Length;
				if ( count > 0 )
				{
					// Indices match files; a path that is neither an existing file nor an existing
					// directory leaves null at its index.
					DropItem[] dropItems = new DropItem[count];

					for ( int index = 0; index < count; index++ )
					{
						string fileName = files[ index ];
						if( File.Exists( fileName ) )
						{
							dropItems[ index ] = new FileInfoDropItem( new FileInfo( fileName ) );
						}
						else if( Directory.Exists( fileName ) )
						{
							dropItems[ index ] = new DirectoryInfoDropItem( new DirectoryInfo( fileName ) );
						}
					}

					this.owner.DragDrop( dropItems );

					// Can drop
					this.cachedEffect = DragDropEffects.Copy;

					// Get the target application to give it focus, otherwise the tree will not update correctly
					// It will also (sometimes), but less predictably, update its tree, even if it does have focus!?!!
					this.owner.Activate();
				}
			}
			else
			{
				// Check for descriptors in source application
				NativeMethods.FILEDESCRIPTOR[] descriptors = this.GetFileDescriptorArray( dataObject );
				if ( descriptors != null && descriptors.Length != 0 )
				{
					// Copy the data
					MemoryStream[] streams;
					// Contents are fetched by descriptor index, so streams[i] pairs with
					// descriptors[i] below.
					int hr = this.CopyFileContents( (NativeMethods.IOleDataObject) pDataObj, descriptors, out streams );
					if ( NativeMethods.Succeeded( hr ) )
					{
						int count = streams.Length;
						if ( count > 0 )
						{
							DropItem[] dropItems = new DropItem[count];

							for ( int index = 0; index < count; index++ )
							{
								dropItems[ index ] = new MemoryStreamDropItem( descriptors[ index ].cFileName, streams[ index ] );
							}

							// Get the target application to give it focus, otherwise the tree will not update correctly
							// It will also (sometimes), but less predictably, update its tree, even if it does have focus!?!!
							this.owner.Activate();

							this.owner.DragDrop( dropItems );

							// Can drop
							this.cachedEffect = DragDropEffects.Copy;
						}
					}
				}
				else
				{
					Trace.TraceInformation( "No acceptable clipboard format available." );
					// Do nothing
				}
			}

			pdwEffect = (int) this.cachedEffect;
			return NativeMethods.S_OK;
		}

		/// <summary>
		/// Tries the shell's file drop format first, then a single wide file name. Returns an empty
		/// array, never null, when neither is offered or the drop list is empty.
		/// </summary>
		private string[] GetFileNames( NativeMethods.IOleDataObject dataObject )
		{
			int hr;
			NativeMethods.STGMEDIUM medium = new NativeMethods.STGMEDIUM();
			NativeMethods.FORMATETC fmt = new NativeMethods.FORMATETC();
			fmt.cfFormat = (ushort) DataFormats.GetFormat( DataFormats.FileDrop ).Id;
			fmt.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			// lindex -1 asks for the whole object and the zero ptd for no target device; the tymed
			// mask accepts any of the four media.
			fmt.lindex = -1;
			fmt.ptd = new IntPtr( 0 );
			fmt.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE;

			hr = dataObject.OleGetData( ref fmt, out medium );
			if ( NativeMethods.Succeeded( hr ) )
			{
				// Stays empty when DragQueryFile, called below with index -1 to get the path count
				// rather than a path, reports none.
				string[] files = new string[0];

				// Determine number of dropped files
				int count = NativeMethods.DragQueryFile( new HandleRef( null, medium.unionmember ), -1, null, 0 );
				if ( count > 0 )
				{
					// Allocate
					StringBuilder sb = new StringBuilder( NativeMethods.MAX_PATH );
					files = new String[count];

					// Get dropped file names
					for ( int index = 0; index < count; index++ )
					{
						// The return value is the number of characters copied; the reused builder
						// is trimmed to it, then Path.GetFullPath normalizes the path.
						int charCount = NativeMethods.DragQueryFile( new HandleRef( null, medium.unionmember ), index, sb, sb.Capacity );
						string longName = sb.ToString();
						if ( longName.Length > charCount )
						{
							longName = longName.Substring( 0, charCount );
						}
						files[ index ] = Path.GetFullPath( longName );
					}
				}

				return files;
			}

			// Try for single file name in UNICODE format.
			fmt = new NativeMethods.FORMATETC();
			// Fallback format holds one path as a wide string in an HGLOBAL.
			fmt.cfFormat = (ushort) NativeMethods.ShellClipboardFormats.CFSTR_FILENAMEW.Id;
			fmt.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			fmt.lindex = -1;
			fmt.ptd = new IntPtr( 0 );
			fmt.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE;

			hr = dataObject.OleGetData( ref fmt, out medium );
			if ( NativeMethods.Failed( hr ) )
			{
				return new string[0];
			}

			// The HGLOBAL is locked only while the string is copied into managed memory.
			IntPtr lpFileName = NativeMethods.GlobalLock( new HandleRef( null, medium.unionmember ) );
			string fileName = Marshal.PtrToStringUni( lpFileName );
			NativeMethods.GlobalUnlock( new HandleRef( null, medium.unionmember ) );
			return new string[] { fileName };
		}

		/// <summary>
		/// Prefers the wide descriptor format, falls back to ANSI, and copies each entry into the
		/// shared FILEDESCRIPTOR so callers need not know which one was offered. Returns an empty
		/// array when neither format is available or reading fails.
		/// </summary>
		private NativeMethods.FILEDESCRIPTOR[] GetFileDescriptorArray( NativeMethods.IOleDataObject dataObject )
		{
			int hr;
			NativeMethods.FILEDESCRIPTOR[] files;
			NativeMethods.FORMATETC fmt = new NativeMethods.FORMATETC();
			NativeMethods.STGMEDIUM medium = new NativeMethods.STGMEDIUM();

			// Determine whether data object is a wide or ANSI
			fmt.cfFormat = (ushort) NativeMethods.ShellClipboardFormats.CFSTR_FILEDESCRIPTORW.Id;
			fmt.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			fmt.lindex = -1;
			fmt.ptd = new IntPtr( 0 );
			fmt.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
			hr = dataObject.OleGetData( ref fmt, out medium );
			// Records which entry layout follows, since the ANSI and wide structures differ in
			// size.
			Type fileDescriptorType;
			if ( NativeMethods.Succeeded( hr ) )
			{
				fileDescriptorType = typeof( NativeMethods.FILEDESCRIPTORW );
			}
			else
			{
				fmt = new NativeMethods.FORMATETC();
				fmt.cfFormat = (ushort) NativeMethods.ShellClipboardFormats.CFSTR_FILEDESCRIPTORA.Id;
				fmt.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
				fmt.lindex = -1;
				fmt.ptd = new IntPtr( 0 );
				fmt.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
				hr = dataObject.OleGetData( ref fmt, out medium );

				if ( NativeMethods.Succeeded( hr ) )
				{
					fileDescriptorType = typeof( NativeMethods.FILEDESCRIPTORA );
				}
				else
				{
					return new NativeMethods.FILEDESCRIPTOR[0];
				}
			}

			// Retrieve data from selection medium.
			HandleRef href = new HandleRef( null, medium.unionmember );
			IntPtr lpFileGroupDescriptor = NativeMethods.GlobalLock( href );
			try
			{
				// Only cItems is taken from this header; the entries start at the offset of its
				// fgd field.
				NativeMethods.FILEGROUPDESCRIPTORW fileGroupDescriptor = (NativeMethods.FILEGROUPDESCRIPTORW) Marshal.PtrToStructure( lpFileGroupDescriptor, typeof( NativeMethods.FILEGROUPDESCRIPTORW ) );
				uint fileCount = fileGroupDescriptor.cItems;

				files = new NativeMethods.FILEDESCRIPTOR[fileCount];
				lpFileGroupDescriptor = (IntPtr) ( (long) lpFileGroupDescriptor + (long) Marshal.OffsetOf( typeof( NativeMethods.FILEGROUPDESCRIPTORW ), "fgd" ) );

				for ( int index = 0; index < (int) fileCount; ++index )
				{
					files[ index ] = new NativeMethods.FILEDESCRIPTOR();

					if ( fileDescriptorType == typeof( NativeMethods.FILEDESCRIPTORW ) )
					{
						NativeMethods.FILEDESCRIPTORW fileDescriptor = (NativeMethods.FILEDESCRIPTORW) Marshal.PtrToStructure( lpFileGroupDescriptor, typeof( NativeMethods.FILEDESCRIPTORW ) );

						files[ index ].dwFlags = fileDescriptor.dwFlags;
						files[ index ].clsid = fileDescriptor.clsid;
						files[ index ].sizel = fileDescriptor.sizel;
						files[ index ].pointl = fileDescriptor.pointl;
						files[ index ].dwFileAttributes = fileDescriptor.dwFileAttributes;
						files[ index ].ftCreationTime = fileDescriptor.ftCreationTime;
						files[ index ].ftLastAccessTime = fileDescriptor.ftLastAccessTime;
						files[ index ].ftLastWriteTime = fileDescriptor.ftLastWriteTime;
						files[ index ].nFileSizeHigh = fileDescriptor.nFileSizeHigh;
						files[ index ].nFileSizeLow = fileDescriptor.nFileSizeLow;
						files[ index ].cFileName = fileDescriptor.cFileName;
					}
					else
					{
						NativeMethods.FILEDESCRIPTORA fileDescriptor = (NativeMethods.FILEDESCRIPTORA) Marshal.PtrToStructure( lpFileGroupDescriptor, typeof( NativeMethods.FILEDESCRIPTORA ) );

						files[ index ].dwFlags = fileDescriptor.dwFlags;
						files[ index ].clsid = fileDescriptor.clsid;
						files[ index ].sizel = fileDescriptor.sizel;
						files[ index ].pointl = fileDescriptor.pointl;
						files[ index ].dwFileAttributes = fileDescriptor.dwFileAttributes;
						files[ index ].ftCreationTime = fileDescriptor.ftCreationTime;
						files[ index ].ftLastAccessTime = fileDescriptor.ftLastAccessTime;
						files[ index ].ftLastWriteTime = fileDescriptor.ftLastWriteTime;
						files[ index ].nFileSizeHigh = fileDescriptor.nFileSizeHigh;
						files[ index ].nFileSizeLow = fileDescriptor.nFileSizeLow;
						files[ index ].cFileName = fileDescriptor.cFileName;
					}

					// Entries are contiguous, so with three entries they are read at the fgd
					// offset, then plus one layout size, then plus two.
					lpFileGroupDescriptor = (IntPtr) ( (long) lpFileGroupDescriptor + Marshal.SizeOf( fileDescriptorType ) );
				}
			}
#pragma warning disable 168
			catch ( Exception ex )
#pragma warning restore 168
			{
				// Any marshalling error discards partial results and yields an empty array; the
				// unlock and release below still run.
				files = new NativeMethods.FILEDESCRIPTOR[0];
			}

			// Free resources
			NativeMethods.GlobalUnlock( href );
			// The medium can be released here because every field, cFileName included, has been
			// copied into managed structures.
			NativeMethods.ReleaseStgMedium( ref medium );

			return files;
		}

		/// <summary>
		/// Fetches each descriptor's contents into a MemoryStream, index for index. hr starts as
		/// E_FAIL, so an empty descriptor array returns failure with streams left null; otherwise
		/// the last SaveToFile result is returned. When one file fails, the streams already filled
		/// are closed and an empty array goes back with that failure code.
		/// </summary>
		private int CopyFileContents( NativeMethods.IOleDataObject dataObject, NativeMethods.FILEDESCRIPTOR[] files, out MemoryStream[] streams )
		{
			int hr = NativeMethods.E_FAIL;
			streams = null;
			NativeMethods.STGMEDIUM medium = new NativeMethods.STGMEDIUM();

			try
			{
				if ( files.Length != 0 )
				{
					streams = new MemoryStream[files.Length];

					for ( int index = 0; index < files.Length; ++index )
					{
						// Copy all the file contents
						string fileName = files[ index ].cFileName;
						if ( ( files[ index ].dwFileAttributes & (uint) FileAttributes.Directory ) == (uint) FileAttributes.Directory )
						{
							for ( int innerIndex = 0; innerIndex < index; innerIndex++ )
							{
								streams[ innerIndex ].Dispose();
							}
							streams = null;
							throw new NotImplementedException( "TODO: Make sure that the specified directory exists" );
						}
						else
						{
							// It is a file (although it may end in \ or /)
							MemoryStream stream;
							// lindex selects which file's contents the data object returns,
							// matching the descriptor at the same position.
							hr = this.SaveToFile( dataObject, NativeMethods.ShellClipboardFormats.CFSTR_FILECONTENTS, index, fileName, out stream );
							if ( NativeMethods.Failed( hr ) )
							{
								// Must free all remaining source data
								for ( int innerIndex = index - 1; innerIndex >= 0; innerIndex-- )
								{
									System.IO.Stream nextStream = streams[ innerIndex ];
									if ( nextStream != null )
									{
										nextStream.Close();
									}
								}
								streams = new MemoryStream[0];

								return hr;
							}

							streams[ index ] = stream;
						}
					}
				}
			}
			finally
			{
				NativeMethods.ReleaseStgMedium( ref medium );
			}

			return hr;
		}

		/// <summary>
		/// Requests one format at one lindex and copies the returned medium, HGLOBAL, IStream or
		/// IStorage, into a new MemoryStream. The medium is released after copying, so the stream
		/// holds its own bytes; an exception while copying gives E_FAIL and a null stream.
		/// </summary>
		private int SaveToFile( NativeMethods.IOleDataObject pdata, DataFormats.Format cfFormat, int index, string fileName, out MemoryStream stream )
		{
			int hr;
			NativeMethods.FORMATETC formatetc = new NativeMethods.FORMATETC();
			NativeMethods.STGMEDIUM medium = new NativeMethods.STGMEDIUM();

			formatetc.cfFormat = (ushort) cfFormat.Id;
			formatetc.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			formatetc.lindex = index;
			formatetc.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE;

			hr = pdata.OleGetData( ref formatetc, out medium );
			if ( NativeMethods.Failed( hr ) )
			{
				stream = null;
				return hr;
			}

			try
			{
				// Branches on the medium the source actually returned, not on the requested mask.
				switch ( medium.tymed )
				{
					case System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL:
						stream = new MemoryStream( this.ReadBytesFromHGlobal( medium ) );
						break;
					case System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM:
						stream = new MemoryStream( this.ReadBytesFromStream( (NativeMethods.IStream) Marshal.GetTypedObjectForIUnknown( medium.unionmember, typeof( NativeMethods.IStream ) ) ) ) ;
						break;
					case System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE:
						stream = new MemoryStream( this.ReadBytesFromStorage( (NativeMethods.IStorage) Marshal.GetTypedObjectForIUnknown( medium.unionmember, typeof( NativeMethods.IStorage ) ) ) );
						break;
					default:
						// E_INVALIDARG
						hr = unchecked( (int) 0x80070057 );
						stream = null;
						break;
				}
			}
#pragma warning disable 168
			catch ( Exception ex )
#pragma warning restore 168
			{
				hr = NativeMethods.E_FAIL;
				stream = null;
			}

			NativeMethods.ReleaseStgMedium( ref medium );
			return hr;
		}

		/// <summary>
		/// Copies the whole block, sized by GlobalSize, into a managed array while it is locked.
		/// </summary>
		private byte[] ReadBytesFromHGlobal( NativeMethods.STGMEDIUM medium )
		{
			HandleRef href = new HandleRef( null, medium.unionmember );

			byte [] b = null;
			IntPtr ptr = syneNor.Win32.Interop.Kernel32.UnsafeNativeMethods.GlobalLock( href );
			int size = syneNor.Win32.Interop.Kernel32.UnsafeNativeMethods.GlobalSize( href );
			b = new byte[size];
			Marshal.Copy( ptr, b, 0, size );
			syneNor.Win32.Interop.Kernel32.UnsafeNativeMethods.GlobalUnlock( href );

			return b;
		}

		/// <summary>
		/// Sizes an unmanaged buffer from the stream's Stat, reads that many bytes into it, copies
		/// them into the returned array, then frees the buffer.
		/// </summary>
		private byte[] ReadBytesFromStream( NativeMethods.IStream stream )
		{
			// Get the size of the stream
			NativeMethods.STATSTG statstg = new NativeMethods.STATSTG();
			stream.Stat( out statstg, 1 );

			IntPtr ptr = Marshal.AllocHGlobal( (int) statstg.cbSize );
			IntPtr ptrLocked = NativeMethods.GlobalLock( new HandleRef( this, ptr ) );

			stream.Read( ptr, (int) statstg.cbSize );
			byte[] b = new byte[statstg.cbSize];
			Marshal.Copy( ptr, b, 0, (int) statstg.cbSize );

			NativeMethods.GlobalUnlock( new HandleRef( this, ptr ) );
			Marshal.FreeHGlobal( ptr );

			return b;
		}

		/// <summary>
		/// Serializes the storage as an in-memory compound file: it is copied into a docfile on an
		/// HGLOBAL-backed ILockBytes and committed, then the HGLOBAL bytes, sized by the ILockBytes
		/// Stat, are copied out. The copy happens before the COM objects are released, because the
		/// ILockBytes was created to free its HGLOBAL on release.
		/// </summary>
		private byte[] ReadBytesFromStorage( NativeMethods.IStorage storage )
		{
			// Create an ILockBytes on a HGLOBAL
			uint flags = NativeMethods.STGM.SHARE_EXCLUSIVE | NativeMethods.STGM.CREATE | NativeMethods.STGM.READWRITE;
			NativeMethods.ILockBytes iLockBytes = NativeMethods.CreateILockBytesOnHGlobal( IntPtr.Zero, true );

			// Create docfile on the ILockBytes
			NativeMethods.IStorage iStorage = NativeMethods.StgCreateDocfileOnILockBytes( iLockBytes, flags, 0 );

			// Copy the storage to the docfile
			storage.CopyTo( 0, null, IntPtr.Zero, iStorage );
			iLockBytes.Flush();
			iStorage.Commit( 0 );

			// Get the size of the docfile
			NativeMethods.STATSTG statstg = new NativeMethods.STATSTG();
			iLockBytes.Stat( out statstg, 1 );

			// Lock down the HGLOBAL backing the ILockBytes
			IntPtr iLockBytesHandle = NativeMethods.GetHGlobalFromILockBytes( iLockBytes );
			HandleRef handleRef = new HandleRef( this, iLockBytesHandle );
			IntPtr streamPointerLocked = NativeMethods.GlobalLock( handleRef );

			// Read the data
			byte[] b = new byte[statstg.cbSize];
			Marshal.Copy( streamPointerLocked, b, 0, (int) statstg.cbSize );
			NativeMethods.GlobalUnlock( handleRef );

			// Release resources
			Marshal.ReleaseComObject( iStorage );
			Marshal.ReleaseComObject( iLockBytes );

			return b;
		}

		/// <summary>
		/// Asks, without fetching data, whether either file group descriptor format is offered in
		/// an HGLOBAL, ANSI first, then wide; the FORMATETC is reused with only the format changed.
		/// </summary>
		private bool QueryGetFileDescriptorArray( NativeMethods.IOleDataObject dataObject )
		{
			int hr;
			NativeMethods.FORMATETC fmt = new NativeMethods.FORMATETC();
			fmt.cfFormat = (ushort) NativeMethods.ShellClipboardFormats.CFSTR_FILEDESCRIPTORA.Id;
			fmt.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			fmt.lindex = -1;
			fmt.ptd = new IntPtr( 0 );
			fmt.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
			hr = dataObject.OleQueryGetData( ref fmt );
			if ( NativeMethods.Succeeded( hr ) )
			{
				return true;
			}

			fmt.cfFormat = (ushort) NativeMethods.ShellClipboardFormats.CFSTR_FILEDESCRIPTORW.Id;
			fmt.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
			fmt.lindex = -1;
			fmt.ptd = new IntPtr( 0 );
			fmt.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;

			hr = dataObject.OleQueryGetData( ref fmt );
			if ( NativeMethods.Succeeded( hr ) )
			{
				return true;
			}

			return false;
		}
	}
}
