/*
 * Enumerates proxy connection states; None is zero, so it is the default value.
 */
namespace draderex.RemoteClient.Helpers
{
    public enum ProxyStatus
    {
        None = 0,
        Disconnected = 1,
        Connected = 2,
        AwaitingLocalDocument = 3
    }
}
