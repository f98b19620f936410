/*
 * Lists the named streams of a file and reads each one's text. GetFileStreams walks the file's
 * backup data with BackupRead and BackupSeek: it reads one WIN32_STREAM_ID header, then the name
 * bytes that follow it, records a DataStreamInfo, and seeks past that stream's data to reach the
 * next header. Detect takes each recorded name and has getStreamContents open "file:name" as a
 * separate file to read its text, then wraps name and text in an AlternateFileStreamsWrapper. Any
 * failure during the walk returns null, and Detect turns that into an empty array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace DalvaFen {
    public class AlternateFileStreams {
        #region Structs

        /// <summary>
        /// Two 32-bit halves in this order match the 8-byte size field of the native header.
        /// QuadPart joins them as High * 2^32 + Low; for example, High 1 and Low 16 give
        /// 4294967312.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LARGE_INTEGER {
            public Int32 Low;
            public Int32 High;
            public long QuadPart() {
                return (High * 4294967296L) + Low;
            }
        }

        /// <summary>
        /// Holds one header's name, type text and size as filled in by GetFileStreams; Detect reads
        /// only StreamName.
        /// </summary>
        internal struct DataStreamInfo {

            private string m_StreamName;
            public string StreamType {
                get {
                    return m_StreamType;
                }
                set {
                    m_StreamType = value;
                }
            }
            private string m_StreamType;
            public string StreamName {
                get {
                    return m_StreamName;
                }
                set {
                    m_StreamName = value;
                }
            }
            private long m_StreamSize;
            public long StreamSize {
                get {
                    return m_StreamSize;
                }
                set {
                    m_StreamSize = value;
                }
            }

        }

        /// <summary>
        /// Fields follow the order of the native stream header. Marshal.SizeOf gives 4 + 4 + 8 + 4
        /// = 20 bytes, which is the size each header read asks for. The variable-length name comes
        /// after the header in the data and is read with a second call.
        /// </summary>
        private struct WIN32_STREAM_ID {
            public Int32 streamId;
            public Int32 streamAttributes;
            public LARGE_INTEGER size;
            public Int32 streamNameSize;
        }
        #endregion

        #region Enums

        /// <summary>
        /// Access mask values for CreateFile; getStreamContents passes GENERIC_READ.
        /// </summary>
        private enum FILE_ACCESS_RIGHTS : uint {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000
        }

        /// <summary>
        /// Flag bits for CreateFile's flags argument; getStreamContents passes 0, so none are set.
        /// </summary>
        private enum FILE_FLAGS : uint {
            WriteThrough = 0x80000000,
            Overlapped = 0x40000000,
            NoBuffering = 0x20000000,
            RandomAccess = 0x10000000,
            SequentialScan = 0x08000000,
            DeleteOnClose = 0x04000000,
            BackupSemantics = 0x02000000,
            PosixSemantics = 0x01000000,
            OpenReparsePoint = 0x00200000,
            OpenNoRecall = 0x00100000
        }

        /// <summary>
        /// Values of the header's streamId field, which GetFileStreams turns into display text.
        /// </summary>
        private enum StreamType {
            BACKUP_ALTERNATE_DATA = 4, // Alternative data streams. (ADS)
            BACKUP_DATA = 1, // Standard data.
            BACKUP_EA_DATA = 2, // Extended attribute data.
            BACKUP_LINK = 5, // Hard link information.
            BACKUP_OBJECT_ID = 7, // Object identifiers.
            BACKUP_PROPERTY_DATA = 6, // Property data.
            BACKUP_REPARSE_DATA = 8, // Reparse points.
            BACKUP_SECURITY_DATA = 3, // Security descriptor data.
            BACKUP_SPARSE_BLOCK = 9 // Sparse file.
        }

        #endregion


        #region External methods
        /// <summary>
        /// Returns a raw handle, which getStreamContents wraps without ownership and later releases
        /// with CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateFile(
        string fileName, FILE_ACCESS_RIGHTS access,
        FileShare share, Int32 securityAttributes,
        FileMode creation, FILE_FLAGS flags,
        IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Overload that reads into an unmanaged buffer; it is used for the stream name bytes.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool BackupRead(
        SafeFileHandle handle,
        IntPtr pBuffer,
        Int32 lBytes,
        ref Int32 lRead,
        [MarshalAs(UnmanagedType.Bool)]
        bool bAbort,
        [MarshalAs(UnmanagedType.Bool)]
        bool security,
        ref IntPtr context);

        /// <summary>
        /// Overload that fills a WIN32_STREAM_ID directly, one header per call. Both overloads are
        /// called with bAbort and security set to false.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool BackupRead(
        SafeFileHandle handle, ref WIN32_STREAM_ID pBuffer,
        Int32 lBytes, ref Int32 lRead,
        [MarshalAs(UnmanagedType.Bool)]
        bool bAbort,
        [MarshalAs(UnmanagedType.Bool)]
        bool security,
        ref IntPtr context);

        /// <summary>
        /// Skips forward by a 64-bit count passed as low and high halves; the lo and hi results
        /// (bytes actually skipped) are not read.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool BackupSeek(
        SafeFileHandle handle,
        Int32 dwLowBytesToSeek,
        Int32 dwHighBytesToSeek,
        ref Int32 dwLow,
        ref Int32 dwHigh,
        ref IntPtr context);
        #endregion

        public AlternateFileStreams() {
        }

        /// <summary>
        /// Produces one wrapper per recorded stream, in the order the headers were found. The text
        /// is trimmed of leading and trailing whitespace before it is wrapped.
        /// </summary>
        public AlternateFileStreamsWrapper[] Detect(string fileName) {

            List<AlternateFileStreamsWrapper> retFileStreams = new List<AlternateFileStreamsWrapper>();

            List<DataStreamInfo> retList = GetFileStreams(fileName);
            if(retList != null)
                foreach(DataStreamInfo dsiEntry in retList)
                    retFileStreams.Add(new AlternateFileStreamsWrapper(dsiEntry.StreamName, getStreamContents(fileName, dsiEntry.StreamName).Trim()));
            
            return retFileStreams.ToArray();
        }

        /// <summary>
        /// Reads the whole stream as text through a StreamReader. Any exception returns "", so a
        /// stream that cannot be opened or read gives empty contents and does not stop Detect.
        /// </summary>
        private static string getStreamContents(string fileName, string streamName) {
            string strRetMsg = "";

            try {
                IntPtr hFile = CreateFile((fileName + ":" + streamName), FILE_ACCESS_RIGHTS.GENERIC_READ, FileShare.Read, 0, FileMode.Open, 0, IntPtr.Zero);
                // ownsHandle is false, so closing the reader leaves hFile open; CloseHandle on the
                // following lines releases it after the reader is closed.
                StreamReader srTemp = new StreamReader(new FileStream(new SafeFileHandle(hFile, false), FileAccess.Read));

                strRetMsg = srTemp.ReadToEnd();
                srTemp.Close();
                CloseHandle(hFile);
            }
            catch {}

            return strRetMsg;
        }

        /// <summary>
        /// A FileStream supplies the SafeFileHandle that BackupRead and BackupSeek work on. An
        /// exception while opening the file returns null, just as one during the walk does.
        /// </summary>
        private static List<DataStreamInfo> GetFileStreams(String fileName) {
            List<DataStreamInfo> retList = new List<DataStreamInfo>();

            try {
                using(FileStream fsCurrent = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                    try {
                        WIN32_STREAM_ID sidTemp = new WIN32_STREAM_ID();
                        Int32 StreamSize = Marshal.SizeOf(sidTemp);
                        // BackupRead and BackupSeek keep their position in this context. The same
                        // variable has to be passed to every call on this handle, or the walk
                        // loses its place.
                        IntPtr dwContext = IntPtr.Zero;

                        bool bBRet = true;
                        while(bBRet) {
                            Int32 dwReadSize, dwRead = 0;
                            dwReadSize = StreamSize;
                            // Reads exactly one header. A failed call, or fewer bytes than the
                            // 20-byte header, ends the loop; that is how the end of the data is
                            // detected.
                            bBRet = BackupRead(fsCurrent.SafeFileHandle, ref sidTemp, dwReadSize, ref dwRead, false, false, ref dwContext);
                            if(!bBRet || (dwRead != dwReadSize)) {
                                break;
                            }

                            // A header with streamNameSize 0 gives no entry, but the seek below
                            // still skips its data.
                            if(sidTemp.streamNameSize > 0) {
                                dwRead = 0;
                                IntPtr ip = Marshal.AllocHGlobal(sidTemp.streamNameSize);
                                try {
                                    BackupRead(fsCurrent.SafeFileHandle, ip, sidTemp.streamNameSize, ref dwRead, false, false, ref dwContext);
                                    // streamNameSize is a count of bytes, so the name holds half
                                    // as many chars.
                                    char[] Buff = new char[sidTemp.streamNameSize / 2];
                                    Marshal.Copy(ip, Buff, 0, sidTemp.streamNameSize / 2);

                                    string strName = new string(Buff);
                                    // The name read has the form ":name:$DATA". The search for a
                                    // colon starts at index 1, so it finds the second colon, and
                                    // Substring keeps the text between the two. For example,
                                    // ":info:$DATA" gives end 5 and Substring(1, 4), which is
                                    // "info". Without a second colon, the name is kept exactly as
                                    // read.
                                    int end = strName.IndexOf(':', 1);
                                    if(end > -1) {
                                        strName = strName.Substring(1, end - 1);
                                    }

                                    DataStreamInfo retDSI = new DataStreamInfo();
                                    retDSI.StreamName = strName;
                                    // size is the length of this stream's data; it is used both
                                    // for StreamSize and for the seek below.
                                    retDSI.StreamSize = sidTemp.size.QuadPart();

                                    // A streamId with no case here leaves StreamType null.
                                    switch(sidTemp.streamId) {
                                        case (int)StreamType.BACKUP_ALTERNATE_DATA:
                                            retDSI.StreamType = "Alternative Data Stream";
                                            break;
                                        case (int)StreamType.BACKUP_DATA:
                                            retDSI.StreamType = "Standard Data";
                                            break;
                                        case (int)StreamType.BACKUP_EA_DATA:
                                            retDSI.StreamType = "Extended attribute Data";
                                            break;
                                        case (int)StreamType.BACKUP_LINK:
                                            retDSI.StreamType = "Hard link information";
                                            break;
                                        case (int)StreamType.BACKUP_OBJECT_ID:
                                            retDSI.StreamType = "Object identifiers";
                                            break;
                                        case (int)StreamType.BACKUP_PROPERTY_DATA:
                                            retDSI.StreamType = "Property data";
                                            break;
                                        case (int)StreamType.BACKUP_REPARSE_DATA:
                                            retDSI.StreamType = "Reparse points";
                                            break;
                                        case (int)StreamType.BACKUP_SECURITY_DATA:
                                            retDSI.StreamType = "Security descriptor data";
                                            break;
                                        case (int)StreamType.BACKUP_SPARSE_BLOCK:
                                            retDSI.StreamType = "Sparse file";
                                            break;
                                    }

                                    retList.Add(retDSI);
                                }
                                finally {
                                    // The name buffer is freed even if the copy or the parsing
                                    // throws.
                                    Marshal.FreeHGlobal(ip);
                                }
                            }

                            // Moves past this stream's data so that the next BackupRead starts on
                            // the next header. Without this seek, data bytes would be read as a
                            // header.
                            Int32 lo = 0, hi = 0;
                            BackupSeek(fsCurrent.SafeFileHandle, sidTemp.size.Low, sidTemp.size.High, ref lo, ref hi, ref dwContext);
                        }
                    }
                    catch {
                        // Any exception during the walk discards the entries found so far.
                        return null;
                    }
                    finally {
                        fsCurrent.Close();
                    }

                    return retList;
                }
            }
            catch {
                return null;
            }
        }
    }
}
