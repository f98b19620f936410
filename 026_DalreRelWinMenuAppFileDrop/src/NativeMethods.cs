/*
 * Declares the OLE, shell and memory interop a window needs to act as a drop target: registering
 * the window for OLE drag and drop, asking a dropped data object for formats and reading them,
 * reading shell file-group descriptors and file contents, resolving shell links, and locking
 * global memory. PreserveSig members return the raw HRESULT, which callers test with Succeeded or
 * Failed. The other members turn a failing HRESULT into an exception. A medium fetched through
 * OleGetData belongs to the caller until it is handed to ReleaseStgMedium.
 */
namespace DalreRel.Win.MenuApp.FileDrop
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
	using System.Text;
	using System.Windows.Forms;

	/// <summary>
	/// OLE, shell and memory declarations of the drop target. COM interfaces keep every vtable slot
	/// up to the last one called.
	/// </summary>
	internal static class NativeMethods
	{
		public const int S_OK = 0;
		/// <summary>
		/// 0x80004005 is above int.MaxValue, so unchecked wraps it to the negative HRESULT
		/// -2147467259 instead of failing to compile.
		/// </summary>
		public const int E_FAIL = unchecked( (int) 0x80004005 );
		public const int DRAGDROP_E_NOTREGISTERED = unchecked( (int) 0x80040100 );
		public const int DRAGDROP_E_ALREADYREGISTERED = unchecked( (int) 0x80040101 );
		public const int MAX_PATH = 260;

		/// <summary>
		/// Any HRESULT with the sign bit clear counts as success, so S_FALSE (1) succeeds as well
		/// as S_OK, while E_FAIL is negative and fails.
		/// </summary>
		public static bool Succeeded( int hr )
		{
			return hr >= 0;
		}

		public static bool Failed( int hr )
		{
			return hr < 0;
		}

		/// <summary>
		/// Storage mode flags are OR-ed together, so READWRITE | SHARE_EXCLUSIVE | CREATE gives
		/// 0x1012.
		/// </summary>
		public static class STGM
		{
			public const uint READWRITE = 0x00000002;
			public const uint SHARE_EXCLUSIVE = 0x00000010;
			public const uint CREATE = 0x00001000;
		}

		public static class ShellClipboardFormats
		{
			/// <summary>
			/// GetFormat registers the name on first use and returns the same id afterwards; these
			/// readonly fields fetch their ids once, when the class is first touched.
			/// </summary>
			public static readonly DataFormats.Format CFSTR_FILEDESCRIPTORA = DataFormats.GetFormat( "FileGroupDescriptor" );
			public static readonly DataFormats.Format CFSTR_FILEDESCRIPTORW = DataFormats.GetFormat( "FileGroupDescriptorW" );
			public static readonly DataFormats.Format CFSTR_FILECONTENTS = DataFormats.GetFormat( "FileContents" );
			public static readonly DataFormats.Format CFSTR_FILENAMEW = DataFormats.GetFormat( "FileNameW" );
		}

		[ StructLayout( LayoutKind.Sequential ) ]
		public struct FORMATETC
		{
			/// <summary>
			/// Takes the Id of a format such as those above, narrowed to 16 bits.
			/// </summary>
			public ushort cfFormat;
			public IntPtr ptd;
			public DVASPECT dwAspect;
			/// <summary>
			/// For a FileContents request, lindex selects which file of the group is read.
			/// </summary>
			public int lindex;
			public TYMED tymed;
		}

		[ StructLayout( LayoutKind.Sequential ) ]
		public struct STGMEDIUM
		{
			public TYMED tymed;
			/// <summary>
			/// Holds the handle or interface pointer that tymed names; after a successful
			/// OleGetData the caller frees it, along with pUnkForRelease, through ReleaseStgMedium.
			/// </summary>
			public IntPtr unionmember;
			public IntPtr pUnkForRelease;
		}

		[ StructLayout( LayoutKind.Sequential ) ]
		public struct STATSTG
		{
			/// <summary>
			/// The callee allocates the name and the caller frees it with the COM task allocator,
			/// unless Stat was told to leave the name out.
			/// </summary>
			public IntPtr pwcsName;
			public int type;
			public long cbSize;
			public FILETIME mtime;
			public FILETIME ctime;
			public FILETIME atime;
			public int grfMode;
			public int grfLocksSupported;
			public Guid clsid;
			public int grfStateBits;
			public int reserved;
		}

		/// <summary>
		/// One file of a virtual file drop, whichever descriptor form it came in.
		/// </summary>
		public struct FILEDESCRIPTOR
		{
			public uint dwFlags;
			public Guid clsid;
			public Size sizel;
			public Point pointl;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			/// <summary>
			/// The 64-bit size is (nFileSizeHigh &lt;&lt; 32) | nFileSizeLow, so high 1 and low 5
			/// give 4294967301.
			/// </summary>
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			/// <summary>
			/// Without layout or MarshalAs attributes, the name here is an ordinary managed string,
			/// not a fixed inline buffer.
			/// </summary>
			public string cFileName;
		}

		[ StructLayout( LayoutKind.Sequential, CharSet = CharSet.Ansi ) ]
		public struct FILEDESCRIPTORA
		{
			public uint dwFlags;
			public Guid clsid;
			public Size sizel;
			public Point pointl;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			/// <summary>
			/// The name is an inline buffer of MAX_PATH one-byte characters, so this struct is
			/// smaller than FILEDESCRIPTORW and offsets computed for one form do not fit the other.
			/// </summary>
			[ MarshalAs( UnmanagedType.ByValTStr, SizeConst = MAX_PATH ) ]
			public string cFileName;
		}

		[ StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode ) ]
		public struct FILEDESCRIPTORW
		{
			public uint dwFlags;
			public Guid clsid;
			public Size sizel;
			public Point pointl;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			/// <summary>
			/// Here the same 260 slots hold two-byte characters, which makes 520 bytes inline.
			/// </summary>
			[ MarshalAs( UnmanagedType.ByValTStr, SizeConst = MAX_PATH ) ]
			public string cFileName;
		}

		[ StructLayout( LayoutKind.Sequential ) ]
		public struct FILEGROUPDESCRIPTORW
		{
			public uint cItems;
			/// <summary>
			/// Only the first of the cItems descriptors is mapped; descriptor i starts i *
			/// Marshal.SizeOf(typeof(FILEDESCRIPTORW)) bytes after fgd.
			/// </summary>
			public FILEDESCRIPTORW fgd;
		}

		[ StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode ) ]
		public struct WIN32_FIND_DATAW
		{
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public uint dwReserved0;
			public uint dwReserved1;
			[ MarshalAs( UnmanagedType.ByValTStr, SizeConst = MAX_PATH ) ]
			public string cFileName;
			/// <summary>
			/// The 14 characters hold the 8.3 short name with its terminator.
			/// </summary>
			[ MarshalAs( UnmanagedType.ByValTStr, SizeConst = 14 ) ]
			public string cAlternateFileName;
		}

		[ ComImport, Guid( "00000122-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown ) ]
		public interface IOleDropTarget
		{
			/// <summary>
			/// pdwEffect comes in holding the allowed effects and goes back holding the chosen one;
			/// pt carries the POINTL screen point packed into 64 bits.
			/// </summary>
			[ PreserveSig ]
			int OleDragEnter( [ In, MarshalAs( UnmanagedType.Interface ) ] object pDataObj, int grfKeyState, long pt, ref int pdwEffect );

			[ PreserveSig ]
			int OleDragOver( int grfKeyState, long pt, ref int pdwEffect );

			[ PreserveSig ]
			int OleDragLeave();

			[ PreserveSig ]
			int OleDrop( [ In, MarshalAs( UnmanagedType.Interface ) ] object pDataObj, int grfKeyState, long pt, ref int pdwEffect );
		}

		[ ComImport, Guid( "0000010E-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown ) ]
		public interface IOleDataObject
		{
			[ PreserveSig ]
			int OleGetData( ref FORMATETC pFormatetc, out STGMEDIUM pMedium );

			[ PreserveSig ]
			int OleGetDataHere( ref FORMATETC pFormatetc, ref STGMEDIUM pMedium );

			/// <summary>
			/// Returns S_OK when the object can render the format, so a format can be tested
			/// without fetching it.
			/// </summary>
			[ PreserveSig ]
			int OleQueryGetData( ref FORMATETC pFormatetc );
		}

		[ ComImport, Guid( "0000000C-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown ) ]
		public interface IStream
		{
			/// <summary>
			/// Without PreserveSig, a failing HRESULT throws a COMException, and the declared
			/// return value is the method's trailing out parameter, here the number of bytes read.
			/// </summary>
			int Read( IntPtr buf, int len );
			int Write( IntPtr buf, int len );
			long Seek( long dlibMove, int dwOrigin );
			void SetSize( long libNewSize );
			long CopyTo( IStream pstm, long cb, out long pcbRead );
			void Commit( int grfCommitFlags );
			void Revert();
			void LockRegion( long libOffset, long cb, int dwLockType );
			void UnlockRegion( long libOffset, long cb, int dwLockType );
			void Stat( out STATSTG pstatstg, int grfStatFlag );
		}

		[ ComImport, Guid( "0000000B-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown ) ]
		public interface IStorage
		{
			IStream CreateStream( [ MarshalAs( UnmanagedType.LPWStr ) ] string pwcsName, int grfMode, int reserved1, int reserved2 );
			IStream OpenStream( [ MarshalAs( UnmanagedType.LPWStr ) ] string pwcsName, IntPtr reserved1, int grfMode, int reserved2 );
			IStorage CreateStorage( [ MarshalAs( UnmanagedType.LPWStr ) ] string pwcsName, int grfMode, int reserved1, int reserved2 );
			IStorage OpenStorage( [ MarshalAs( UnmanagedType.LPWStr ) ] string pwcsName, IntPtr pstgPriority, int grfMode, IntPtr snbExclude, int reserved );
			void CopyTo( int ciidExclude, [ MarshalAs( UnmanagedType.LPArray ) ] Guid[] rgiidExclude, IntPtr snbExclude, IStorage pstgDest );
			void MoveElementTo( [ MarshalAs( UnmanagedType.LPWStr ) ] string pwcsName, IStorage pstgDest, [ MarshalAs( UnmanagedType.LPWStr ) ] string pwcsNewName, int grfFlags );
			void Commit( int grfCommitFlags );
		}

		[ ComImport, Guid( "0000000A-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown ) ]
		public interface ILockBytes
		{
			int ReadAt( long ulOffset, IntPtr pv, int cb );
			int WriteAt( long ulOffset, IntPtr pv, int cb );
			void Flush();
			void SetSize( long cb );
			void LockRegion( long libOffset, long cb, int dwLockType );
			void UnlockRegion( long libOffset, long cb, int dwLockType );
			void Stat( out STATSTG pstatstg, int grfStatFlag );
		}

		[ ComImport, Guid( "000214F9-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown ) ]
		public interface IShellLinkW
		{
			/// <summary>
			/// cch is the builder's capacity in characters, so the builder needs room for at least
			/// MAX_PATH.
			/// </summary>
			void GetPath( [ Out, MarshalAs( UnmanagedType.LPWStr ) ] StringBuilder pszFile, int cch, out WIN32_FIND_DATAW pfd, int fFlags );
		}

		/// <summary>
		/// For a ComImport class, new ShellLink() creates the COM object with this CLSID, and the
		/// result is then cast to IShellLinkW.
		/// </summary>
		[ ComImport, Guid( "00021401-0000-0000-C000-000000000046" ) ]
		public class ShellLink
		{
		}

		/// <summary>
		/// The window's thread must have OLE initialized as STA; a window that already has a target
		/// gets DRAGDROP_E_ALREADYREGISTERED.
		/// </summary>
		[ DllImport( "ole32.dll" ) ]
		public static extern int RegisterDragDrop( HandleRef hwnd, IOleDropTarget target );

		/// <summary>
		/// Returns DRAGDROP_E_NOTREGISTERED when the window has no registered target.
		/// </summary>
		[ DllImport( "ole32.dll" ) ]
		public static extern int RevokeDragDrop( HandleRef hwnd );

		[ DllImport( "ole32.dll" ) ]
		public static extern void ReleaseStgMedium( ref STGMEDIUM pmedium );

		/// <summary>
		/// IntPtr.Zero asks for a fresh memory block; with fDeleteOnRelease true, the block is
		/// freed when the last reference is released.
		/// </summary>
		[ DllImport( "ole32.dll", PreserveSig = false ) ]
		public static extern ILockBytes CreateILockBytesOnHGlobal( IntPtr hGlobal, bool fDeleteOnRelease );

		[ DllImport( "ole32.dll", PreserveSig = false ) ]
		public static extern IStorage StgCreateDocfileOnILockBytes( ILockBytes plkbyt, uint grfMode, uint reserved );

		/// <summary>
		/// The returned handle still belongs to the lock bytes and is not freed separately by the
		/// caller.
		/// </summary>
		[ DllImport( "ole32.dll", PreserveSig = false ) ]
		public static extern IntPtr GetHGlobalFromILockBytes( ILockBytes pLkbyt );

		/// <summary>
		/// An iFile of -1 returns the file count, and a null buffer returns the needed length
		/// without the terminator.
		/// </summary>
		[ DllImport( "shell32.dll", CharSet = CharSet.Auto ) ]
		public static extern int DragQueryFile( HandleRef hDrop, int iFile, StringBuilder lpszFile, int cch );

		public static IntPtr GlobalLock( HandleRef hMem )
		{
			return syneNor.Win32.Interop.Kernel32.UnsafeNativeMethods.GlobalLock( hMem );
		}

		/// <summary>
		/// Returns false both on error and when the lock count drops to zero, so false alone does
		/// not signal failure.
		/// </summary>
		public static bool GlobalUnlock( HandleRef hMem )
		{
			return syneNor.Win32.Interop.Kernel32.UnsafeNativeMethods.GlobalUnlock( hMem );
		}
	}
}
