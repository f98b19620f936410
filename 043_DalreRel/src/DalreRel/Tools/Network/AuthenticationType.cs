/*
 * Selects how Email.CreateCredentials builds the NetworkCredential for a send.
 */
namespace DalreRel.Tools.Network
{
  public enum AuthenticationType
  {
    Anonymous,
    CurrentCredentials,
    UsernamePassword
  }
}
