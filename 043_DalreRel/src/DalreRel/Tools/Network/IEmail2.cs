/*
 * A second COM dual interface. It adds sender, display name, cc, bcc, attachments and a chosen
 * AuthenticationType to SMTP, and adds an Exchange Web Services send. Its MAPI send throws instead
 * of returning false. Lists are semicolon-separated strings.
 */
using System.Runtime.InteropServices;

namespace DalreRel.Tools.Network
{
  [Guid("F04C7A59-90E9-11D2-8A40-00A0C91D1F13")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  [ComVisible(true)]
  public interface IEmail2
  {
    void SendMAPI(string from, string to, string cc, string bcc, string subject, string body,
                  string attachments, bool showDialog);

    /// <summary>
    /// serveraddress accepts the same host, host:port, host:ssl and host:port:ssl forms that
    /// UriHelper.BuildSmtpUri parses.
    /// </summary>
    void SendSMTP(string from, string displayName, string to, string cc, string bcc, string subject,
                  string body,
                  bool htmlFormatted, string attachments, string serveraddress,
                  AuthenticationType authType, string userName, string password);

    void SendExchange2007EWS(string from, string to, string cc, string bcc, string subject, string body,
                             bool htmlFormatted, string attachments, string serverAddress, 
                             AuthenticationType authType, string userName, string password, bool saveSentMessage);
  }
}
