/*
 * Parses an SMTP server string of the form host, host:port, host:ssl or host:port:ssl into an smtp
 * URI and an SSL flag for Email's SMTP senders.
 */
using System;
using System.Linq;

namespace DalreRel.Tools.Network
{
  /// <summary>
  /// Helper class to work with Uri structures across all Tools.Network classes.
  /// </summary>
  public static class UriHelper
  {
    #region Private constants

    private const string exampleMessage =
      "Valid examples are 'smtp.domain.com', 'mail.otherdomain.net:25', 'mail.securedomain.net:ssl' or , 'mail.othersecuredomain.net:587:ssl'.";

    #endregion

    public static (Uri URI, bool WithSsl) BuildSmtpUri(string smtpServer)
    {
      if (string.IsNullOrEmpty(smtpServer)) { throw new ArgumentNullException(nameof(smtpServer)); }

      // The input is trimmed first. More than three colon-separated parts are rejected.
      string[] serverParts = smtpServer.Trim().Split(':');
      if (serverParts.Length < 1 || serverParts.Length > 3)
      {
        throw new FormatException($"SMTP server address is not correctly formatted. {exampleMessage}");
      }
      // Standard .NET SMTP Port is 25
      var withSsl = false;
      if (serverParts.Length > 1)
      {
        // 'ssl' counts in any letter case, but only as the last part. It is removed, so what
        // remains is host or host:port.
        if (string.Equals(serverParts[serverParts.Length-1], "ssl", StringComparison.OrdinalIgnoreCase))
        {
          withSsl = true;
          serverParts = serverParts.Take(serverParts.Length - 1).ToArray();
        }
      }
      // Three parts whose last is not 'ssl', as in 'h:25:tls', are rejected here.
      if (serverParts.Length > 2)
      {
        throw new FormatException($"SMTP server address is not correctly formatted. '{serverParts[2]}' is not a expected identifier 'ssl'. {exampleMessage}");
      }
      int port = withSsl ? 587 : 25;
      if (serverParts.Length == 2 && !int.TryParse(serverParts[1], out port))
      {
        throw new FormatException($"SMTP server address is not correctly formatted. '{serverParts[1]}' is not a valid port number. {exampleMessage}");
      }
      return (new UriBuilder("smtp", serverParts[0], port).Uri, withSsl);
    }

  }
}
