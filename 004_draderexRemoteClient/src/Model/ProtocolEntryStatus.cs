/*
 * Marks a protocol entry as success or error; Success is zero, hence the default.
 */
namespace draderex.RemoteClient.Model
{
    public enum ProtocolEntryStatus
    {
        Success = 0,
        Error = 1
    }
}
