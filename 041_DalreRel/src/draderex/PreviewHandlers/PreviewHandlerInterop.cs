/*
 * Declares the shell's COM interfaces for hosting a preview handler and handing it a file, plus
 * StreamWrapper, which exposes a .NET Stream as a COM IStream for handlers that read from a
 * stream. A host obtains the handler as IPreviewHandler, initialises it through
 * IInitializeWithFile or IInitializeWithStream, and then gives it a window. StreamWrapper supports
 * reading, seeking and size queries; the write, copy and locking methods throw a COMException
 * carrying a failure HRESULT.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using syneNor.Win32.Interop;

namespace draderex.PreviewHandlers
{
    /// <summary>
    /// The shell's preview handler (shobjidl.h).
    /// </summary>
    [ComImport, Guid("8895b1c6-b41f-4c1c-a562-0d564250836f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPreviewHandler
    {
        /// <summary>
        /// Members follow the native vtable order after IUnknown, so reordering or inserting one
        /// sends calls to the wrong method; a failing HRESULT from these methods surfaces as a
        /// COMException.
        /// </summary>
        void SetWindow(IntPtr hwnd, ref Ole32.UnsafeNativeMethods.RECT rect);
        void SetRect(ref Ole32.UnsafeNativeMethods.RECT rect);
        void DoPreview();
        void Unload();
        void SetFocus();
        void QueryFocus(out IntPtr phwnd);
        /// <summary>
        /// PreserveSig returns the raw HRESULT instead of throwing, so the caller can tell S_OK
        /// (message handled) from S_FALSE (not handled).
        /// </summary>
        [PreserveSig]
        int TranslateAccelerator(ref Ole32.UnsafeNativeMethods.MSG pmsg);
    }

    /// <summary>
    /// Initialises a shell handler with a file path (propsys.h).
    /// </summary>
    [ComImport, Guid("b7d14566-0509-4cce-a71f-0a554233bd9b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInitializeWithFile
    {
        void Initialize([MarshalAs(UnmanagedType.LPWStr)] string pszFilePath, uint grfMode);
    }

    /// <summary>
    /// Initialises a shell handler with a stream (propsys.h).
    /// </summary>
    [ComImport, Guid("b824b49d-22ac-4161-ac8a-9916e8fa3f7f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInitializeWithStream
    {
        void Initialize(IStream pstream, uint grfMode);
    }

    /// <summary>
    /// A read-only .NET stream handed to a handler as a COM IStream.
    /// </summary>
    internal class StreamWrapper : IStream
    {
        private readonly Stream _stream;

        public StreamWrapper(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Reads up to cb bytes from the current position into pv; near the end of the stream fewer
        /// or zero bytes arrive, and the count is written only when the caller passed a pointer for
        /// it.
        /// </summary>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = _stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        /// <summary>
        /// The cast works because STREAM_SEEK_SET, CUR and END are 0, 1 and 2, the same values as
        /// Begin, Current and End.
        /// </summary>
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { type = 2 /* STGTY_STREAM */, cbSize = _stream.Length };
        }

        public void Clone(out IStream ppstm)
        {
            throw new COMException(null, unchecked((int)0x80004001)); // E_NOTIMPL
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            throw new COMException(null, unchecked((int)0x80030005)); // STG_E_ACCESSDENIED
        }

        public void SetSize(long libNewSize)
        {
            throw new COMException(null, unchecked((int)0x80030005));
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            throw new COMException(null, unchecked((int)0x80004001));
        }

        /// <summary>
        /// Nothing is ever written through this wrapper, so there is nothing to commit or revert.
        /// </summary>
        public void Commit(int grfCommitFlags)
        {
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException(null, unchecked((int)0x80030001)); // STG_E_INVALIDFUNCTION
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException(null, unchecked((int)0x80030001));
        }
    }
}
