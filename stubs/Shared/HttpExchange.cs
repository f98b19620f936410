// Shared by the stand-in servers that speak plain HTTP/1.1 on a TcpListener (ExchangeServer, ReportServer,
// ScreeningServer, VatCheckServer): one request read from a connection, one answer written to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace StandIns
{
    internal sealed class HttpExchange
    {
        /// <summary>The words of the request line: method, target, version.</summary>
        internal string[] Parts;
        /// <summary>The headers; names in any case.</summary>
        internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal byte[] Body;

        /// <summary>
        /// Reads the request line, the headers and the body of Content-Length bytes; a client that expects
        /// "100 Continue" gets it before its body is read.
        /// </summary>
        internal static HttpExchange Read(Stream stream)
        {
            var request = new HttpExchange { Parts = ReadLine(stream).Split(' ') };
            string strLine, strValue;
            while ((strLine = ReadLine(stream)).Length > 0)
            {
                int n = strLine.IndexOf(':');
                request.Headers[strLine.Substring(0, n).Trim()] = strLine.Substring(n + 1).Trim();
            }
            if (request.Headers.TryGetValue("Expect", out strValue) && strValue.StartsWith("100"))
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
            request.Body = new byte[request.Headers.TryGetValue("Content-Length", out strValue) ? int.Parse(strValue) : 0];
            for (int nRead = 0; nRead < request.Body.Length; )
                nRead += stream.Read(request.Body, nRead, request.Body.Length - nRead);
            return request;
        }

        /// <summary>
        /// Writes an answer and closes the exchange: <paramref name="strHead"/> is the status line and the headers,
        /// each ended by CRLF; the content length follows.
        /// </summary>
        internal static void Answer(Stream stream, string strHead, byte[] abAnswer)
        {
            var abHead = Encoding.ASCII.GetBytes(strHead + "Content-Length: " + abAnswer.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(abHead, 0, abHead.Length);
            stream.Write(abAnswer, 0, abAnswer.Length);
            stream.Flush();
        }

        static string ReadLine(Stream stream)
        {
            var sb = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) >= 0 && c != '\n')
                if (c != '\r') sb.Append((char)c);
            return sb.ToString();
        }
    }
}
