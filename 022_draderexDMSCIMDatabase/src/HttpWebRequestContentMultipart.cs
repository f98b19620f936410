using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace draderex.DMS.CIMDatabase
{
    public class HttpWebRequestContentMultipart : HttpWebRequestContent
    {
        private Dictionary<string, HttpWebRequestContent> parts;

        public HttpWebRequestContentMultipart()
        {
            // Data points at the parts dictionary, so the base type's Data reflects the parts that
            // are added.
            this.parts = new Dictionary<string, HttpWebRequestContent>();
            this.Data = this.parts;
            this.ContentType = new System.Net.Mime.ContentType("multipart/form-data");
            // The boundary is a run of dashes plus the current clock ticks in hex, so bodies built
            // at different moments get different boundaries.
            this.ContentType.Boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        }

        public void Add(string key, HttpWebRequestContent value)
        {
            // Dictionary.Add throws on a repeated name, so each field name can be added only once.
            this.parts.Add(key, value);
        }

        public override void WriteRequestStream(Stream requestStream)
        {
            if (requestStream == null)
            {
                throw new ArgumentNullException("requestStream");
            }

            foreach (KeyValuePair<string, HttpWebRequestContent> part in this.parts)
            {
                string partHeader = "";
                string filename = null;
                HttpWebRequestContent content = part.Value;

                // Only a FileStream part carries a filename in its disposition; a byte array or
                // memory stream part gets none.
                if (content.Data is FileStream)
                {
                    // determine filename from stream, assume that server determines the content type from the filename
                    filename = Path.GetFileName(((FileStream)content.Data).Name);
                }

                // For a field named file read from report.pdf, the header is a CRLF, then
                // --boundary, then Content-Disposition: form-data; name="file";
                // filename="report.pdf", then its Content-Type line, then a blank line.
                partHeader += String.Format("\r\n--{0}\r\n", this.ContentType.Boundary);
                partHeader += String.Format("Content-Disposition: form-data; name=\"{0}\"{1}\r\n", part.Key, (filename != null ? String.Format("; filename=\"{0}\"", filename) : ""));
                partHeader += String.Format("Content-Type: {0}\r\n", content.ContentType.ToString());
                partHeader += "\r\n";

                byte[] buffer = Encoding.UTF8.GetBytes(partHeader);

                requestStream.Write(buffer, 0, buffer.Length);
                // The virtual call lets a nested multipart part write its own boundaries.
                content.WriteRequestStream(requestStream);
            }

            // The closing delimiter adds -- after the boundary. Each part's body ends right before
            // the next leading CRLF, which belongs to the delimiter.
            string postfix = String.Format("\r\n--{0}--\r\n", this.ContentType.Boundary);
            byte[] postfixBuffer = Encoding.UTF8.GetBytes(postfix);
            requestStream.Write(postfixBuffer, 0, postfixBuffer.Length);
        }
    }
}
