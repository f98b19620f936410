/*
 * Puts one link on the clipboard in three formats at once. The URL goes in as null-terminated text
 * in the default ANSI code page, and an HTML anchor goes in wrapped in the clipboard HTML header.
 * The third format is a virtual file named after the caption with the ".draderex" extension, whose
 * contents are the XML text. UrlToHtml computes the header offsets, GetValidFileName cleans the
 * file name, and GetBytes produces the file bytes.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Text;
using System.Net;

namespace DalreRel.Tools.Misc
{
    public class DraderexToClipboard
    {
        public DraderexToClipboard()
        {
        }

        public void DraderexLinkToClipboard(string url, string caption, string xmlContent)
        {
            var dataObject = new VirtualFileDataObject();

            // Plain text: just copy the URL
            dataObject.SetData((short)DataFormats.GetDataFormat(DataFormats.Text).Id, Encoding.Default.GetBytes(url + '\0'));

            // HTML: Build a link containing the URL
            dataObject.SetData((short)DataFormats.GetDataFormat(DataFormats.Html).Id, Encoding.UTF8.GetBytes(UrlToHtml(url, caption)));

            // Create a dummy DRADEREX file to copy to the clipboard. The desktop or
            // Windows Explorer will create files with this content when dragging it
            // to one of those places.
            dataObject.SetData(new VirtualFileDataObject.FileDescriptor[]
            {
                new VirtualFileDataObject.FileDescriptor
                {
                    // Length must match the bytes the delegate below writes: GetBytes yields two
                    // bytes per char, so 100 chars of XML declare 200 bytes.
                    Name = GetValidFileName(caption + ".draderex"),
                    Length = xmlContent.Length * sizeof(char),
                    ChangeTimeUtc = DateTime.Now.AddDays(-1),
                    StreamContents = stream =>
                    {
                        var bytes = GetBytes(xmlContent);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            });
            // System.Windows.Clipboard needs an STA thread; called from any other thread, it
            // throws.
            System.Windows.Clipboard.SetDataObject(dataObject);
        }

        static string GetValidFileName(string fileName)
        {
            // Removes each invalid file-name character in turn: a caption "A/B:C" becomes
            // "ABC.draderex".
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), string.Empty));
        }

        private static string UrlToHtml(string url, string title)
        {
            var encoding = Encoding.UTF8;
            var htmlText = "<a href=\"" + url + "\">" + WebUtility.HtmlEncode(title) + "</a>";
            const string htmlHeader = "Version:0.9\r\nStartHTML:{0:000000}\r\nEndHTML:{1:000000}\r\nStartFragment:{2:000000}\r\nEndFragment:{3:000000}\r\n";
            const string startFragment = "<html>\r\n<body>\r\n<!--StartFragment-->";
            const string endFragment = "<!--EndFragment-->\r\n</body>\r\n</html>\r\n";
            // The header is first formatted with zeros only to measure its length. Each offset is
            // padded to six digits, so the header stays 89 bytes once the real offsets are filled
            // in, as long as no offset needs more than six digits.
            string header = string.Format(htmlHeader, 0, 0, 0, 0);
            int headerLength = encoding.GetByteCount(header);
            int startFragmentLength = encoding.GetByteCount(startFragment);
            int htmlTextLength = encoding.GetByteCount(htmlText);
            int endFragmentLength = encoding.GetByteCount(endFragment);
            // With the 89-byte header and the 36-byte start fragment, StartHTML is 89 and
            // StartFragment is 125. EndFragment and EndHTML then add the byte counts of the link
            // and of the end fragment.
            var headerWithPositions = string.Format(htmlHeader, 
                                                    headerLength, 
                                                    headerLength + startFragmentLength + htmlTextLength + endFragmentLength, 
                                                    headerLength + startFragmentLength, 
                                                    headerLength + startFragmentLength + htmlTextLength);
            var result = headerWithPositions + startFragment + htmlText + endFragment;
            return result;
        }

        private static byte[] GetBytes(string str)
        {
            var s = new byte[str.Length * sizeof(char)];
            // Copies the raw UTF-16 code units in machine byte order, with no byte-order mark.
            System.Buffer.BlockCopy(str.ToCharArray(), 0, s, 0, s.Length);
            return s;
        }
    }
}
