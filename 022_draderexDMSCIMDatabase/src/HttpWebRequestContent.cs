/*
 * Wraps one request body together with its MIME type and writes it to an HTTP request stream. Byte
 * arrays are written as they are, streams are copied, and any other object is sent as the UTF-8
 * text of its ToString. When no type is given, the constructor picks one that matches how the data
 * will be written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Net.Mime;

namespace draderex.DMS.CIMDatabase
{
    public class HttpWebRequestContent
    {
        public object Data { get; set; }
        public ContentType ContentType { get; set; }

        public HttpWebRequestContent()
        {
        }

        public HttpWebRequestContent(object data, ContentType type)
        {
            this.Data = data;
            // With no type given, byte arrays and streams get application/octet-stream and
            // everything else gets text/plain with charset utf-8, matching the UTF-8 encoding used
            // when writing.
            if (type == null)
            {
                if (this.Data is byte[])
                {
                    this.ContentType = new ContentType("application/octet-stream");
                }
                else if (this.Data is Stream)
                {
                    this.ContentType = new ContentType("application/octet-stream");
                }
                else
                {
                    this.ContentType = new ContentType("text/plain");
                    this.ContentType.CharSet = Encoding.UTF8.WebName;
                }
            }
            else
            {
                this.ContentType = type;
            }
        }

        public HttpWebRequestContent(object data, string type)
            : this(data, new ContentType(type))
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public virtual void WriteRequestStream(Stream requestStream)
        {
            if (requestStream == null)
            {
                throw new ArgumentNullException("requestStream");
            }

            byte[] buffer;

            if (this.Data is byte[])
            {
                buffer = (byte[])this.Data;
                requestStream.Write(buffer, 0, buffer.Length);
            }
            else if (this.Data is Stream)
            {
                Stream dataStream = (Stream)this.Data;
                try
                {
                    // Rewinding means that writing the same content a second time sends it from
                    // the start. A stream that cannot seek is copied from its current position.
                    dataStream.Position = 0;
                }
                catch
                {
                } // cannot reset stream position to beginning, assume it's okay
                dataStream.CopyTo(requestStream);
            }
            else
            {
                buffer = Encoding.UTF8.GetBytes(this.Data.ToString());
                requestStream.Write(buffer, 0, buffer.Length);
            }
        }
    }
}
