/*
 * Wraps a WPF drop's data object and answers two formats itself. FileGroupDescriptor returns the
 * file names parsed from the descriptor block. FileContents returns one MemoryStream per file,
 * fetched by index through the COM IDataObject. Any other format is passed straight to the wrapped
 * object. The number of streams comes from the names, so fetching contents parses the descriptor
 * again.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;

namespace draderex.RemoteClient.Helpers
{
    /// <summary>
    /// Reads Outlook attachments from a WPF drop: "FileGroupDescriptor" gives the file names, "FileContents" one stream
    /// per file. WPF only hands out the first file's contents, so each is fetched by index from the OLE data object.
    /// </summary>
    public class OutlookDataWpfObject
    {
        private const string FILE_GROUP_DESCRIPTOR = "FileGroupDescriptor";
        private const string FILE_CONTENTS = "FileContents";
        // FILEDESCRIPTORA: 72 bytes of flags, sizes and times, then cFileName[260]
        private const int FILE_DESCRIPTOR_SIZE = 332;
        private const int FILE_NAME_OFFSET = 72;
        private const int MAX_PATH = 260;

        private readonly System.Windows.IDataObject _data;

        public OutlookDataWpfObject(System.Windows.IDataObject data)
        {
            _data = data;
        }

        public object GetData(string format)
        {
            switch (format)
            {
                case FILE_GROUP_DESCRIPTOR:
                    return _GetFileNames();
                case FILE_CONTENTS:
                    return _GetFileContents();
                default:
                    return _data.GetData(format);
            }
        }

        private string[] _GetFileNames()
        {
            var descriptor = ((MemoryStream)_data.GetData(FILE_GROUP_DESCRIPTOR)).ToArray();
            // The first 4 bytes hold the file count, and the fixed-size descriptors follow. For
            // the second file (i = 1), the name starts at 4 + 332 + 72 = 408.
            var names = new string[BitConverter.ToInt32(descriptor, 0)];
            for (var i = 0; i < names.Length; i++)
            {
                // Encoding.Default decodes the fixed 260-byte name field, and everything from the
                // first NUL on is dropped.
                var name = Encoding.Default.GetString(descriptor, 4 + i * FILE_DESCRIPTOR_SIZE + FILE_NAME_OFFSET, MAX_PATH);
                names[i] = name.Split('\0')[0];
            }
            return names;
        }

        private MemoryStream[] _GetFileContents()
        {
            // This cast requires the wrapped WPF object to also implement the COM IDataObject
            // interface.
            var comData = (System.Runtime.InteropServices.ComTypes.IDataObject)_data;
            var contents = new MemoryStream[_GetFileNames().Length];
            for (var i = 0; i < contents.Length; i++)
            {
                // lindex picks the file within FileContents, and TYMED_ISTREAM requests each file
                // as a stream.
                var format = new FORMATETC
                {
                    cfFormat = (short)DataFormats.GetDataFormat(FILE_CONTENTS).Id,
                    dwAspect = DVASPECT.DVASPECT_CONTENT,
                    lindex = i,
                    ptd = IntPtr.Zero,
                    tymed = TYMED.TYMED_ISTREAM
                };
                STGMEDIUM medium;
                comData.GetData(ref format, out medium);
                try
                {
                    var stream = (IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                    System.Runtime.InteropServices.ComTypes.STATSTG stat;
                    stream.Stat(out stat, 1); // STATFLAG_NONAME
                    // The stream size reported by Stat sizes the buffer, so the whole file is read
                    // into memory.
                    var buffer = new byte[stat.cbSize];
                    stream.Read(buffer, buffer.Length, IntPtr.Zero);
                    Marshal.ReleaseComObject(stream);
                    contents[i] = new MemoryStream(buffer);
                }
                finally
                {
                    // Runs even when reading fails, so each medium handed out by GetData is
                    // released.
                    ReleaseStgMedium(ref medium);
                }
            }
            return contents;
        }

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);
    }
}
