using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using MsgReader.Outlook;

namespace DalreRel.Tools.Outlook.Connector {
	/// <summary>
	/// The Windows calls of the connector. kernel32 and user32 are declared as Windows declares them. The MAPI
	/// message calls and the structured storage calls that open a message file are answered by the MsgReader
	/// package, a reader of .msg files, so a message can be read wherever the library runs: a storage holds the
	/// file's bytes, a message is a MsgReader message handed out through its IUnknown pointer, and property values
	/// are SPropValue buffers freed with MAPIFreeBuffer.
	/// </summary>
	static class NativeMethods {

		#region kernel32, user32
		[DllImport( "kernel32", CharSet = CharSet.Ansi, SetLastError = true )]
		public static extern IntPtr LoadLibrary( string lpFileName );

		[DllImport( "kernel32", SetLastError = true )]
		public static extern IntPtr GlobalLock( HandleRef hMem );

		[DllImport( "kernel32", SetLastError = true )]
		[return: MarshalAs( UnmanagedType.Bool )]
		public static extern bool GlobalUnlock( HandleRef hMem );

		[DllImport( "kernel32", SetLastError = true )]
		public static extern UIntPtr GlobalSize( IntPtr hMem );

		[DllImport( "user32", SetLastError = true )]
		[return: MarshalAs( UnmanagedType.Bool )]
		public static extern bool AllowSetForegroundWindow( uint dwProcessId );
		#endregion kernel32, user32

		#region constants
		const int S_OK = 0;
		const int MAPI_E_NOT_FOUND = unchecked( (int) 0x8004010F );
		const int STG_E_FILENOTFOUND = unchecked( (int) 0x80030002 );
		const int STG_E_FILEALREADYEXISTS = unchecked( (int) 0x80030050 );

		const int PT_LONG = 0x0003;
		const int PT_SYSTIME = 0x0040;
		const int PT_UNICODE = 0x001F;

		public enum MAPI_PROP : uint {
			PR_SUBJECT = 0x0037001F,
			PR_MESSAGE_DELIVERY_TIME = 0x0E060040,
			PR_BODY = 0x1000001F,
			PR_RTF_COMPRESSED = 0x10090102,
			PR_HTML = 0x10130102,
			PR_NATIVE_BODY_INFO = 0x10160003,
			PR_INTERNET_CPID = 0x3FDE0003,
		}

		public enum MAPI_NATIVE_BODY_TYPE {
			MAPI_NATIVE_BODY_TYPE_UNDEFINED = 0,
			MAPI_NATIVE_BODY_TYPE_PLAIN_TEXT = 1,
			MAPI_NATIVE_BODY_TYPE_RTF = 2,
			MAPI_NATIVE_BODY_TYPE_HTML = 3,
		}

		public enum MAPI_INIT_VERSION : uint {
			VERSION_0 = 0,
		}

		[Flags]
		public enum MAPI_INIT_FLAGS : uint {
			MAPI_MULTITHREAD_NOTIFICATIONS = 0x00000001,
			MAPI_NT_SERVICE = 0x00010000,
		}

		[Flags]
		public enum STGM : int {
			STGM_READ = 0x00000000,
			STGM_SHARE_EXCLUSIVE = 0x00000010,
		}

		[StructLayout( LayoutKind.Sequential )]
		public struct MAPIINIT_0 {
			public MAPI_INIT_VERSION ulVersion;
			public MAPI_INIT_FLAGS ulFlags;

			public MAPIINIT_0( MAPI_INIT_VERSION version, MAPI_INIT_FLAGS flags ) {
				ulVersion = version;
				ulFlags = flags;
			}
		}

		/// <summary>
		/// One property value: the tag, padding and the 8-byte value union (a number, a file time or a pointer).
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		public class SPropValue {
			public uint ulPropTag;
			public uint dwAlignPad;
			public long Value;
		}
		#endregion constants

		#region storage
		[ComImport, Guid( "00000002-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
		public interface IMalloc {
		}

		[ComImport, Guid( "0000000B-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
		public interface IStorage {
		}

		[ComImport, Guid( "0000000A-0000-0000-C000-000000000046" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
		public interface ILockBytes {
		}

		sealed class Malloc : IMalloc {
		}

		sealed class Storage : IStorage {
			public byte[] Content;
		}

		sealed class LockBytes : ILockBytes {
			public byte[] Content;
		}

		/// <summary>
		/// The message that OpenIMsgOnIStg hands out; callers hold it through its IUnknown pointer.
		/// </summary>
		sealed class Message {
			public MsgReader.Outlook.Storage.Message Msg;
		}

		public static IStorage StgOpenStorage( string pwcsName, IStorage pstgPriority, STGM grfMode, IntPtr snbExclude, int reserved ) {
			if( !File.Exists( pwcsName ) ) Marshal.ThrowExceptionForHR( STG_E_FILENOTFOUND );
			return _OpenStorage( File.ReadAllBytes( pwcsName ) );
		}

		public static ILockBytes CreateILockBytesOnHGlobal( IntPtr hGlobal, bool fDeleteOnRelease ) {
			byte[] content = new byte[(int) GlobalSize( hGlobal ).ToUInt64()];
			Marshal.Copy( hGlobal, content, 0, content.Length );
			// The lock bytes hold a copy, so a block handed over with fDeleteOnRelease is freed at once.
			if( fDeleteOnRelease ) Marshal.FreeHGlobal( hGlobal );
			return new LockBytes { Content = content };
		}

		public static IStorage StgOpenStorageOnILockBytes( ILockBytes plkbyt, IStorage pstgPriority, STGM grfMode, IntPtr snbExclude, int reserved ) {
			return _OpenStorage( ((LockBytes) plkbyt).Content );
		}

		static IStorage _OpenStorage( byte[] content ) {
			// A compound file starts with D0 CF 11 E0 A1 B1 1A E1 and is made of whole 512-byte sectors; a memory
			// block may be a little larger than the file it holds.
			if( content.Length < 512 || BitConverter.ToUInt64( content, 0 ) != 0xE11AB1A1E011CFD0 ) Marshal.ThrowExceptionForHR( STG_E_FILEALREADYEXISTS );
			Array.Resize( ref content, content.Length / 512 * 512 );
			return new Storage { Content = content };
		}

		/// <summary>
		/// Objects of this class are managed, so they are only released when they are COM objects.
		/// </summary>
		public static int ReleaseComObject( object o ) {
			return Marshal.IsComObject( o ) ? Marshal.ReleaseComObject( o ) : 0;
		}
		#endregion storage

		#region MAPI
		// The allocators are the process heap; the message reader takes no allocator functions.
		public static readonly IntPtr MAPIAllocateBufferPtr = IntPtr.Zero;
		public static readonly IntPtr MAPIAllocateMorePtr = IntPtr.Zero;
		public static readonly IntPtr MAPIFreeBufferPtr = IntPtr.Zero;

		public static int MAPIInitialize( ref MAPIINIT_0 lpMapiInit ) {
			return S_OK;
		}

		public static void MAPIUninitialize() {
		}

		public static IMalloc MAPIGetDefaultMalloc() {
			return new Malloc();
		}

		public static int OpenIMsgSession( IMalloc lpMalloc, int ulFlags, out IntPtr lppMsgSess ) {
			lppMsgSess = GCHandle.ToIntPtr( GCHandle.Alloc( lpMalloc ) );
			return S_OK;
		}

		public static void CloseIMsgSession( IntPtr lpMsgSess ) {
			GCHandle.FromIntPtr( lpMsgSess ).Free();
		}

		public static int OpenIMsgOnIStg( IntPtr lpMsgSess, IntPtr lpAllocateBuffer, IntPtr lpAllocateMore, IntPtr lpFreeBuffer, IMalloc lpMalloc, IntPtr lpMapiSup, IStorage lpStg, IntPtr lpfMsgCallRelease, int ulCallerData, int ulFlags, out IntPtr lppMsg ) {
			MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message( new MemoryStream( ((Storage) lpStg).Content ), FileAccess.Read, false );
			lppMsg = Marshal.GetIUnknownForObject( new Message { Msg = msg } );
			return S_OK;
		}

		public static int MAPIFreeBuffer( IntPtr lpBuffer ) {
			if( lpBuffer != IntPtr.Zero ) Marshal.FreeHGlobal( lpBuffer );
			return S_OK;
		}

		/// <summary>
		/// Reads one property into a new SPropValue buffer; MAPI_E_NOT_FOUND when the message lacks it.
		/// </summary>
		public static int HrGetOneProp( IntPtr lpMapiProp, MAPI_PROP ulPropTag, out IntPtr lppProp ) {
			lppProp = IntPtr.Zero;
			object value = _GetValue( ((Message) Marshal.GetObjectForIUnknown( lpMapiProp )).Msg, ulPropTag );
			if( value == null ) return MAPI_E_NOT_FOUND;

			byte[] text = ((int) ulPropTag & 0xFFFF) == PT_UNICODE ? Encoding.Unicode.GetBytes( (string) value + "\0" ) : new byte[0];
			lppProp = Marshal.AllocHGlobal( 16 + text.Length );
			Marshal.WriteInt32( lppProp, 0, (int) ulPropTag );
			Marshal.WriteInt32( lppProp, 4, 0 );
			switch( (int) ulPropTag & 0xFFFF ) {
			case PT_UNICODE:
				Marshal.Copy( text, 0, lppProp + 16, text.Length );
				Marshal.WriteInt64( lppProp, 8, (lppProp + 16).ToInt64() );
				break;
			case PT_SYSTIME:
				Marshal.WriteInt64( lppProp, 8, ((DateTime) value).ToFileTimeUtc() );
				break;
			default:
				Marshal.WriteInt64( lppProp, 8, Convert.ToInt64( value ) );
				break;
			}
			return S_OK;
		}

		/// <summary>
		/// Reads a property that MAPI hands out as a stream (the bodies) into a new buffer. PR_RTF_COMPRESSED comes
		/// uncompressed, as WrapCompressedRTFStream gives it, and like the text bodies as UTF-16.
		/// </summary>
		public static int OpenProperty( IntPtr lpMapiProp, MAPI_PROP ulPropTag, out IntPtr lppValue, out int lpcbValue ) {
			lppValue = IntPtr.Zero;
			lpcbValue = 0;
			MsgReader.Outlook.Storage.Message msg = ((Message) Marshal.GetObjectForIUnknown( lpMapiProp )).Msg;
			object value = ulPropTag == MAPI_PROP.PR_RTF_COMPRESSED ? msg.BodyRtf : _GetValue( msg, ulPropTag );
			if( value == null ) return MAPI_E_NOT_FOUND;

			byte[] data = value as byte[] ?? Encoding.Unicode.GetBytes( (string) value );
			lppValue = Marshal.AllocHGlobal( Math.Max( data.Length, 1 ) );
			Marshal.Copy( data, 0, lppValue, data.Length );
			lpcbValue = data.Length;
			return S_OK;
		}

		static object _GetValue( MsgReader.Outlook.Storage.Message msg, MAPI_PROP ulPropTag ) {
			object value = msg.GetMapiProperty( ((uint) ulPropTag >> 16).ToString( "X4" ) );
			if( value is DateTimeOffset ) value = ((DateTimeOffset) value).UtcDateTime;
			if( value != null || ulPropTag != MAPI_PROP.PR_NATIVE_BODY_INFO ) return value;

			// Without a stored native body type it follows from the bodies the message holds, as the message
			// store works it out: RTF (HTML when the RTF wraps HTML), else HTML, else plain text.
			string rtf = msg.BodyRtf;
			if( rtf != null ) return rtf.Contains( @"\fromhtml" ) ? MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_HTML : MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_RTF;
			if( msg.GetMapiProperty( "1013" ) != null ) return MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_HTML;
			if( msg.BodyText != null ) return MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_PLAIN_TEXT;
			return null;
		}
		#endregion MAPI

	} // end class NativeMethods
} // end namespace DalreRel.Tools.Outlook.Connector
