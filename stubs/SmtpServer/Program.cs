// Stand-in for an SMTP mail server, the relay the mail tools (043 DalreRel.Tools.Network) send through.
// Holds only what System.Net.Mail.SmtpClient asks of a server: EHLO/HELO, AUTH PLAIN/LOGIN, MAIL, RCPT,
// DATA, RSET, NOOP, QUIT (no STARTTLS, no relaying). Every accepted message is stored as an .eml file
// in a folder, its envelope in front as X-Sender/X-Receiver lines (the pickup-folder form).
// Usage: mono SmtpServer.exe [port] [folder] [user:password ...]; port 0 picks a free one, the folder
// defaults to $TMPDIR/mail. Prints "127.0.0.1:<port>" and serves until killed. With user:password
// pairs AUTH is offered and needed before MAIL; without them anyone may send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpServer
{
    class Program
    {
        static string s_strFolder;
        static Dictionary<string, string> s_dictUsers = new Dictionary<string, string>();
        static int s_nMessages;

        static void Main(string[] args)
        {
            int nPort = args.Length > 0 ? int.Parse(args[0]) : 25;
            s_strFolder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "mail");
            for (int i = 2; i < args.Length; i++)
            {
                int n = args[i].IndexOf(':');
                s_dictUsers[args[i].Substring(0, n)] = args[i].Substring(n + 1);
            }
            Directory.CreateDirectory(s_strFolder);
            var listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            Console.WriteLine("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    Action<string> reply = text =>
                    {
                        var ab = Encoding.ASCII.GetBytes(text + "\r\n");
                        stream.Write(ab, 0, ab.Length);
                    };
                    Func<string> readLine = () => Encoding.UTF8.GetString(ReadLine(stream)).TrimEnd('\r', '\n');
                    string strSender = null, strUser = null;
                    var recipients = new List<string>();
                    reply("220 127.0.0.1 SmtpServer ready");
                    while (true)
                    {
                        string strLine = readLine();
                        string strVerb = strLine.Split(' ')[0].ToUpperInvariant();
                        string strArg = strLine.Length > strVerb.Length ? strLine.Substring(strVerb.Length + 1).Trim() : "";
                        // No STARTTLS is listed, so SmtpClient with EnableSsl set fails against
                        // this server, where a real relay would start TLS.
                        if (strVerb == "EHLO")
                            reply(s_dictUsers.Count > 0 ? "250-127.0.0.1\r\n250-8BITMIME\r\n250 AUTH PLAIN LOGIN" : "250-127.0.0.1\r\n250 8BITMIME");
                        else if (strVerb == "HELO")
                            reply("250 127.0.0.1");
                        else if (strVerb == "AUTH")
                        {
                            // AUTH is taken again after a successful one, where RFC 4954 has a
                            // server reject any further AUTH with 503.
                            string[] astrAuth = strArg.Split(' ');
                            string strName, strPassword;
                            if (astrAuth[0].ToUpperInvariant() == "LOGIN")
                            {
                                reply("334 VXNlcm5hbWU6");
                                strName = FromBase64(readLine());
                                reply("334 UGFzc3dvcmQ6");
                                strPassword = FromBase64(readLine());
                            }
                            else if (astrAuth[0].ToUpperInvariant() == "PLAIN")
                            {
                                if (astrAuth.Length < 2)
                                    reply("334 ");
                                string[] astrPlain = FromBase64(astrAuth.Length > 1 ? astrAuth[1] : readLine()).Split('\0');
                                strName = astrPlain[1];
                                strPassword = astrPlain[2];
                            }
                            else
                            {
                                reply("504 5.5.4 Unrecognized authentication type");
                                continue;
                            }
                            string strKnown;
                            if (s_dictUsers.TryGetValue(strName, out strKnown) && strKnown == strPassword)
                            {
                                strUser = strName;
                                reply("235 2.7.0 Authentication successful");
                            }
                            else
                                reply("535 5.7.8 Authentication credentials invalid");
                        }
                        else if (strVerb == "MAIL")
                        {
                            if (s_dictUsers.Count > 0 && strUser == null)
                            {
                                reply("530 5.7.0 Authentication required");
                                continue;
                            }
                            strSender = Address(strArg);
                            recipients.Clear();
                            reply("250 2.1.0 OK");
                        }
                        else if (strVerb == "RCPT")
                        {
                            string strRecipient = Address(strArg);
                            if (strSender == null)
                                reply("503 5.5.1 MAIL first");
                            else if (strRecipient.IndexOf('@') <= 0 || strRecipient.IndexOf('@') == strRecipient.Length - 1)
                                reply("501 5.1.3 Bad recipient address syntax");
                            else
                            {
                                recipients.Add(strRecipient);
                                reply("250 2.1.5 OK");
                            }
                        }
                        else if (strVerb == "DATA")
                        {
                            if (recipients.Count == 0)
                            {
                                reply("503 5.5.1 RCPT first");
                                continue;
                            }
                            reply("354 End data with <CR><LF>.<CR><LF>");
                            string strFile = Path.Combine(s_strFolder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref s_nMessages) + ".eml");
                            using (var file = new MemoryStream())
                            {
                                var envelope = new StringBuilder("X-Sender: " + strSender + "\r\n");
                                foreach (var strRecipient in recipients)
                                    envelope.Append("X-Receiver: " + strRecipient + "\r\n");
                                var abEnvelope = Encoding.UTF8.GetBytes(envelope.ToString());
                                file.Write(abEnvelope, 0, abEnvelope.Length);
                                byte[] abLine;
                                while ((abLine = ReadLine(stream))[0] != '.' || Encoding.ASCII.GetString(abLine).TrimEnd('\r', '\n') != ".")
                                {
                                    int nSkip = abLine[0] == '.' ? 1 : 0;
                                    file.Write(abLine, nSkip, abLine.Length - nSkip);
                                }
                                File.WriteAllBytes(strFile, file.ToArray());
                            }
                            Console.WriteLine("stored " + strFile);
                            strSender = null;
                            recipients.Clear();
                            reply("250 2.0.0 OK queued as " + Path.GetFileName(strFile));
                        }
                        else if (strVerb == "RSET")
                        {
                            strSender = null;
                            recipients.Clear();
                            reply("250 2.0.0 OK");
                        }
                        else if (strVerb == "NOOP")
                            reply("250 2.0.0 OK");
                        else if (strVerb == "QUIT")
                        {
                            reply("221 2.0.0 Bye");
                            break;
                        }
                        else
                            reply("502 5.5.2 Command not recognized");
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
            }
        }

        // one line with its CR LF; an empty array at the end of the stream
        static byte[] ReadLine(Stream stream)
        {
            var line = new MemoryStream();
            int c;
            while ((c = stream.ReadByte()) >= 0)
            {
                line.WriteByte((byte)c);
                if (c == '\n')
                    break;
            }
            if (line.Length == 0)
                throw new EndOfStreamException("connection closed");
            return line.ToArray();
        }

        static string Address(string strArg)
        {
            int nStart = strArg.IndexOf('<'), nEnd = strArg.IndexOf('>');
            return nStart >= 0 && nEnd > nStart ? strArg.Substring(nStart + 1, nEnd - nStart - 1) : strArg.Substring(strArg.IndexOf(':') + 1).Trim();
        }

        static string FromBase64(string strText)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(strText.Trim()));
        }
    }
}
