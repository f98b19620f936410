/*
 * Implements a COM IDataObject for the clipboard or drag and drop from a list of entries, each
 * pairing a FORMATETC with a function that produces the bytes only when a target calls GetData.
 * Plain formats wrap a fixed byte array. Virtual files add one FileGroupDescriptorW entry built
 * from the descriptors and one FileContents entry per file, keyed in lindex by the file's
 * position. GetData and QueryGetData find entries by format id and index, and EnumFormatEtc lists
 * them in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace DalreRel.Tools.Misc
{
    /// <summary>
    /// COM data object for the clipboard: plain formats given as bytes, and virtual files
    /// (FileGroupDescriptorW + FileContents) whose contents are written only when a target asks.
    /// </summary>
    public class VirtualFileDataObject : System.Runtime.InteropServices.ComTypes.IDataObject
    {
        /// <summary>
        /// These HRESULTs are returned or thrown for an unknown format and for the advise members.
        /// </summary>
        const int DV_E_FORMATETC = unchecked((int)0x80040064);
        const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);
        /// <summary>
        /// These dwFlags bits of FILEDESCRIPTORW tell the target which optional fields hold data;
        /// FD_PROGRESSUI is set for every file.
        /// </summary>
        const int FD_WRITESTIME = 0x20;
        const int FD_FILESIZE = 0x40;
        const int FD_PROGRESSUI = 0x4000;

        /// <summary>
        /// Entries are kept in insertion order; duplicates are allowed, and Find returns the first
        /// match.
        /// </summary>
        private readonly List<KeyValuePair<FORMATETC, Func<byte[]>>> m_listData = new List<KeyValuePair<FORMATETC, Func<byte[]>>>();

        /// <summary>
        /// When Length or ChangeTimeUtc is null, its flag stays clear and zero is written.
        /// StreamContents writes the body into a buffer on demand, and a null StreamContents yields
        /// an empty file.
        /// </summary>
        public class FileDescriptor
        {
            public string Name { get; set; }
            public long? Length { get; set; }
            public DateTime? ChangeTimeUtc { get; set; }
            public Action<Stream> StreamContents { get; set; }
        }

        public void SetData(short dataFormat, byte[] data)
        {
            // The lambda returns the same array each time, so later changes to that array show up
            // in every GetData call.
            SetData(dataFormat, -1, () => data);
        }

        public void SetData(IEnumerable<FileDescriptor> fileDescriptors)
        {
            // ToList takes a snapshot, so the FileContents indexes stay aligned with the
            // descriptor positions even if the source sequence is lazy or changes later.
            var files = fileDescriptors.ToList();
            // Registered clipboard format ids lie above 0x7FFF, so the cast to short gives a
            // negative number; cfFormat is a short, so the same 16 bits still reach COM.
            SetData((short)System.Windows.DataFormats.GetDataFormat("FileGroupDescriptorW").Id, -1, () => GetFileGroupDescriptor(files));
            short nFileContents = (short)System.Windows.DataFormats.GetDataFormat("FileContents").Id;
            for (int i = 0; i < files.Count; i++)
            {
                // i is handed to SetData by value and file is declared inside the loop, so each
                // closure keeps its own descriptor.
                var file = files[i];
                SetData(nFileContents, i, () =>
                {
                    // StreamContents runs again on every GetData call, so a target that asks twice
                    // causes the body to be produced twice.
                    using (var stream = new MemoryStream())
                    {
                        if (file.StreamContents != null)
                            file.StreamContents(stream);
                        return stream.ToArray();
                    }
                });
            }
        }

        private void SetData(short dataFormat, int index, Func<byte[]> data)
        {
            // lindex -1 stands for the whole object; only HGLOBAL storage is offered.
            var formatEtc = new FORMATETC { cfFormat = dataFormat, dwAspect = DVASPECT.DVASPECT_CONTENT, lindex = index, ptd = IntPtr.Zero, tymed = TYMED.TYMED_HGLOBAL };
            m_listData.Add(new KeyValuePair<FORMATETC, Func<byte[]>>(formatEtc, data));
        }

        /// <summary>
        /// FILEGROUPDESCRIPTORW: the item count, then one 592-byte FILEDESCRIPTORW per file.
        /// </summary>
        private static byte[] GetFileGroupDescriptor(List<FileDescriptor> files)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // BinaryWriter writes little-endian, matching the native layout: a 4-byte item
                // count, then the descriptors packed back to back.
                writer.Write(files.Count);
                foreach (var file in files)
                {
                    writer.Write(FD_PROGRESSUI | (file.ChangeTimeUtc.HasValue ? FD_WRITESTIME : 0) | (file.Length.HasValue ? FD_FILESIZE : 0));
                    writer.Write(new byte[16 + 8 + 8 + 4 + 8 + 8]);  // clsid, sizel, pointl, attributes, creation and access time
                    // ftLastWriteTime is written as a FILETIME in UTC, or zero when no time is
                    // given.
                    writer.Write(file.ChangeTimeUtc.HasValue ? file.ChangeTimeUtc.Value.ToFileTimeUtc() : 0L);
                    long nLength = file.Length ?? 0;
                    // The size is split into nFileSizeHigh and then nFileSizeLow, so 5,000,000,000
                    // bytes gives high 1 and low 705,032,704.
                    writer.Write((int)(nLength >> 32));
                    writer.Write((int)(nLength & 0xffffffff));
                    // cFileName holds 260 UTF-16 chars; at most 518 bytes are copied so the last
                    // char stays zero as a terminator, which means a 300-char name keeps only its
                    // first 259 chars.
                    var abName = new byte[260 * 2];
                    var abChars = Encoding.Unicode.GetBytes(file.Name ?? "");
                    Array.Copy(abChars, abName, Math.Min(abChars.Length, abName.Length - 2));
                    writer.Write(abName);
                }
                return stream.ToArray();
            }
        }

        private Func<byte[]> Find(FORMATETC format)
        {
            // A match needs the same format id and index, and the caller must accept HGLOBAL;
            // aspect and target device are not compared.
            return m_listData.Where(d => d.Key.cfFormat == format.cfFormat && d.Key.lindex == format.lindex && (format.tymed & TYMED.TYMED_HGLOBAL) != 0).Select(d => d.Value).FirstOrDefault();
        }

        public void GetData(ref FORMATETC format, out STGMEDIUM medium)
        {
            var data = Find(format);
            if (data == null)
                Marshal.ThrowExceptionForHR(DV_E_FORMATETC);

            // The producer runs only now, on the thread that made the request.
            var abData = data();
            // With pUnkForRelease null, the caller owns the HGLOBAL and frees it through
            // ReleaseStgMedium.
            medium = new STGMEDIUM { tymed = TYMED.TYMED_HGLOBAL, pUnkForRelease = null, unionmember = Marshal.AllocHGlobal(abData.Length) };
            Marshal.Copy(abData, 0, medium.unionmember, abData.Length);
        }

        public int QueryGetData(ref FORMATETC format)
        {
            // 0 is S_OK.
            return Find(format) != null ? 0 : DV_E_FORMATETC;
        }

        public IEnumFORMATETC EnumFormatEtc(DATADIR direction)
        {
            // Only the read direction has formats to list.
            if (direction != DATADIR.DATADIR_GET)
                throw new NotImplementedException();
            IEnumFORMATETC enumFormatEtc;
            // The enumerator lists every entry in insertion order, including one FileContents
            // entry per file.
            Marshal.ThrowExceptionForHR(SHCreateStdEnumFmtEtc((uint)m_listData.Count, m_listData.Select(d => d.Key).ToArray(), out enumFormatEtc));
            return enumFormatEtc;
        }

        public void GetDataHere(ref FORMATETC format, ref STGMEDIUM medium)
        {
            throw new NotImplementedException();
        }

        public int GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
        {
            throw new NotImplementedException();
        }

        public void SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Change notification is not offered: DAdvise and EnumDAdvise report
        /// OLE_E_ADVISENOTSUPPORTED, and DUnadvise throws it.
        /// </summary>
        public int DAdvise(ref FORMATETC format, ADVF advf, IAdviseSink adviseSink, out int connection)
        {
            connection = 0;
            return OLE_E_ADVISENOTSUPPORTED;
        }

        public void DUnadvise(int connection)
        {
            Marshal.ThrowExceptionForHR(OLE_E_ADVISENOTSUPPORTED);
        }

        public int EnumDAdvise(out IEnumSTATDATA enumAdvise)
        {
            enumAdvise = null;
            return OLE_E_ADVISENOTSUPPORTED;
        }

        [DllImport("shell32.dll")]
        static extern int SHCreateStdEnumFmtEtc(uint cfmt, FORMATETC[] afmt, out IEnumFORMATETC ppenumFormatEtc);
    }
}
