/*
 * Exercises the Email class through its IEmail2 and IEmail interfaces. It uses local SMTP and EWS
 * servers and a MAPI outbox folder, all provided by the MailServers class fixture. Each send runs
 * inside MailServers.Received, which returns the .eml texts that arrived in one server's folder
 * during the call. Tests therefore assert on raw headers and on how many messages arrived. Failure
 * cases check the exception type raised on each path and that nothing was stored. Parsing of SMTP
 * server strings and a terminal-session query are covered too.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Runtime.InteropServices;
using Xunit;

namespace DalreRel.Tools.Network.Tests
{
  public class EmailTests : IClassFixture<MailServers>
  {
    private readonly MailServers servers;
    /// <summary>
    /// xUnit builds a new test class instance per test, so each test gets its own Email object
    /// while the server fixture stays shared.
    /// </summary>
    private readonly IEmail2 email = new Email();

    public EmailTests(MailServers servers)
    {
      this.servers = servers;
    }

    [Fact]
    public void SendSMTP_DeliversWithCcBccAndAttachment()
    {
      var attachment = servers.File("a.txt", "Anhang");
      // The cc list is given with semicolons and the bcc address separately.
      var mails = servers.Received("smtp", () => email.SendSMTP("a@example.org", "Jörg", "b@example.org", "c@example.org;d@example.org", "e@example.org",
        "Grüße", "<b>x</b>", true, attachment, servers.Smtp, AuthenticationType.Anonymous, null, null));

      var mail = Assert.Single(mails);
      // Bcc produces no header, so the server's X-Receiver line is what shows the bcc address was
      // delivered.
      Assert.Contains("X-Receiver: e@example.org", mail);
      Assert.Contains("Cc: c@example.org, d@example.org", mail);
      // The non-ASCII display name and subject are expected as UTF-8 encoded-words in the headers.
      Assert.Contains("From: \"=?utf-8?Q?J=C3=B6rg?=\" <a@example.org>", mail);
      Assert.Contains("Subject: =?utf-8?Q?Gr=C3=BC=C3=9Fe?=", mail);
      Assert.Contains("text/html; charset=utf-8", mail);
      Assert.Contains("filename=a.txt", mail);
      // The attachment bytes must appear Base64-encoded in the message text.
      Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(attachment)), mail);
    }

    [Fact]
    public void IEmailSendSMTP_SendsWithCurrentCredentials()
    {
      // The shorter IEmail overload has no sender name, cc, bcc or authentication parameters; only
      // delivery is checked.
      var mails = servers.Received("smtp", () => ((IEmail)email).SendSMTP("a@example.org", "b@example.org", "S", "body", false, servers.Smtp));
      Assert.Contains("X-Receiver: b@example.org", Assert.Single(mails));
    }

    [Fact]
    public void SendSMTPAuthorized_LogsInAndWrongPasswordIsRefused()
    {
      IEmail email1 = new Email();
      // This server instance requires the login configured in MailServers, so the call succeeds
      // only with that user and password.
      var mails = servers.Received("smtpauth", () => email1.SendSMTPAuthorized("a@example.org", "b@example.org", "S", "body", false,
        servers.SmtpWithAuth, MailServers.User, MailServers.Password));
      Assert.Contains("To: b@example.org", Assert.Single(mails));

      var ex = Assert.Throws<SmtpException>(() => email1.SendSMTPAuthorized("a@example.org", "b@example.org", "S", "body", false,
        servers.SmtpWithAuth, MailServers.User, "wrong"));
      // A refused login surfaces as SmtpException whose message carries 535, the SMTP reply for
      // failed authentication.
      Assert.Contains("535", ex.Message);
      // An empty user name is rejected with ArgumentNullException.
      Assert.Throws<ArgumentNullException>(() => email1.SendSMTPAuthorized("a@example.org", "b@example.org", "S", "body", false,
        servers.SmtpWithAuth, "", MailServers.Password));
    }

    [Fact]
    public void SendSMTP_WrongAddressMissingAttachmentAndUnreachableServerFail()
    {
      // Both failing calls run inside Received, so the empty result below shows that no message
      // reached the server.
      var mails = servers.Received("smtp", () =>
      {
        // An address with nothing after the @ gives FormatException.
        Assert.Throws<FormatException>(() => email.SendSMTP("a@example.org", null, "b@", null, null, "S", "body", false, null,
          servers.Smtp, AuthenticationType.Anonymous, null, null));
        Assert.Throws<FileNotFoundException>(() => email.SendSMTP("a@example.org", null, "b@example.org", null, null, "S", "body", false,
          Path.Combine(servers.Folder, "missing.txt"), servers.Smtp, AuthenticationType.Anonymous, null, null));
      });
      Assert.Empty(mails);
      // Port 1 on loopback refuses the connection, which surfaces as SmtpException. This call runs
      // outside Received since no server is involved.
      Assert.Throws<SmtpException>(() => email.SendSMTP("a@example.org", null, "b@example.org", null, null, "S", "body", false, null,
        "127.0.0.1:1", AuthenticationType.Anonymous, null, null));
    }

    /// <summary>
    /// A server string is a host, an optional port and an optional ssl flag in any case. Without a
    /// port, ssl gives 587 and no suffix gives 25, and surrounding blanks are trimmed.
    /// </summary>
    [Theory]
    [InlineData("smtp.example.org", "smtp.example.org", 25, false)]
    [InlineData("smtp.example.org:2525", "smtp.example.org", 2525, false)]
    [InlineData("smtp.example.org:ssl", "smtp.example.org", 587, true)]
    [InlineData(" smtp.example.org:465:SSL ", "smtp.example.org", 465, true)]
    public void BuildSmtpUri_ReadsPortAndSsl(string server, string host, int port, bool ssl)
    {
      var result = UriHelper.BuildSmtpUri(server);
      Assert.Equal(host, result.URI.Host);
      Assert.Equal(port, result.URI.Port);
      Assert.Equal(ssl, result.WithSsl);
    }

    /// <summary>
    /// Rejected: a third part other than ssl, a non-numeric port, and more than three parts.
    /// </summary>
    [Theory]
    [InlineData("smtp.example.org:25:tls")]
    [InlineData("smtp.example.org:port")]
    [InlineData("a:1:ssl:x")]
    public void BuildSmtpUri_RejectsMalformedAddress(string server)
    {
      Assert.Throws<FormatException>(() => UriHelper.BuildSmtpUri(server));
    }

    [Fact]
    public void SendExchange2007EWS_SendsFromLoginMailboxWithAttachments()
    {
      var first = servers.File("a.txt", "Anhang");
      var second = servers.File("b.txt", "zweiter");
      // Several attachments are passed as one string separated by semicolons.
      var mails = servers.Received("ews", () => email.SendExchange2007EWS("a@example.org", "b@example.org", "c@example.org", "e@example.org",
        "Bericht", "Text", false, first + ";" + second, servers.Ews, AuthenticationType.UsernamePassword, MailServers.User, MailServers.Password, true));

      var mail = Assert.Single(mails);
      // The server records the login user as sender; the given from address only becomes Reply-To.
      Assert.Contains("From: " + MailServers.User, mail);
      Assert.Contains("Reply-To: a@example.org", mail);
      Assert.Contains("Cc: c@example.org", mail);
      Assert.Contains("X-Receiver: e@example.org", mail);
      Assert.Contains("Subject: Bericht", mail);
      Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(first)), mail);
      Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(second)), mail);
    }

    [Fact]
    public void SendExchange2007EWS_RefusedRecipientWrongPasswordAndUnreachableServerFail()
    {
      var mails = servers.Received("ews", () =>
      {
        // A refused recipient raises exactly System.Exception with a message starting 'Error: '. A
        // wrong password and an unreachable endpoint raise WebException.
        var ex = Assert.Throws<Exception>(() => email.SendExchange2007EWS("a@example.org", "b@", null, null, "S", "Text", false, null,
          servers.Ews, AuthenticationType.UsernamePassword, MailServers.User, MailServers.Password, false));
        Assert.StartsWith("Error: ", ex.Message);
        Assert.Throws<WebException>(() => email.SendExchange2007EWS("a@example.org", "b@example.org", null, null, "S", "Text", false, null,
          servers.Ews, AuthenticationType.UsernamePassword, MailServers.User, "wrong", false));
      });
      Assert.Empty(mails);
      Assert.Throws<WebException>(() => email.SendExchange2007EWS("a@example.org", "b@example.org", null, null, "S", "Text", false, null,
        "http://127.0.0.1:1/EWS/Exchange.asmx", AuthenticationType.UsernamePassword, MailServers.User, MailServers.Password, false));
    }

    [Fact]
    public void SendMAPI_HandsMessageToMailProgram()
    {
      var attachment = servers.File("a.txt", "Anhang");
      // The MAPI path stores into the folder named by MAPI_OUTBOX, which MailServers sets.
      // Recipients appear in angle brackets and the subject as a Base64 encoded-word.
      var mails = servers.Received("mapi", () => email.SendMAPI("a@example.org", "b@example.org", "c@example.org", null, "Grüße", "Text",
        attachment, true));

      var mail = Assert.Single(mails);
      Assert.Contains("To: <b@example.org>", mail);
      Assert.Contains("Cc: <c@example.org>", mail);
      Assert.Contains("Subject: =?utf-8?B?R3LDvMOfZQ==?=", mail);
      Assert.Contains("filename=\"a.txt\"", mail);
    }

    [Fact]
    public void SendMAPI_MissingAttachmentThrowsThroughIEmail2AndGivesFalseThroughIEmail()
    {
      var missing = Path.Combine(servers.Folder, "missing.txt");
      var mails = servers.Received("mapi", () =>
      {
        Assert.Throws<FileNotFoundException>(() => email.SendMAPI(null, "b@example.org", null, null, "S", "Text", missing, false));
        // The IEmail overload reports the same missing file as false instead of throwing. Its
        // argument order also differs: subject and body come first.
        Assert.False(((IEmail)email).SendMAPI("S", "Text", "b@example.org", null, null, missing, false));
      });
      Assert.Empty(mails);
    }

    [Fact]
    public void TerminalSession_ConsoleSessionHasNoClientName()
    {
      // Expects the tests to run outside a terminal session, where the client host name is empty.
      var info = new SystemInformation();
      Assert.False(info.IsTerminalSession());
      Assert.Equal("", info.GetTerminalSessionHostName());
    }
  }
}
