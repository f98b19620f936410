/*
 * A COM dual interface for the first sending API. Its two SMTP sends throw on bad input, while its
 * MAPI send reports any failure by returning false instead of throwing.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace DalreRel.Tools.Network
{
  [Guid("F04C7A3C-90E9-11D2-8A40-00A0C91D1F13")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  [ComVisible(true)]
  public interface IEmail
  {
    void SendSMTP(string from, string to, string subject, string body, bool htmlFormatted, string smtpServer);
    bool SendMAPI(string subject, string body, string to, string cc, string bcc, string attachments, 
      bool showDialog);
    void SendSMTPAuthorized(string from, string to, string subject, string body, bool htmlFormatted, string smtpServer, string userName, string password);
  }
}
