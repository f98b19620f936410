/*
 * Enumerates file states numbered from one, so default(FileStatus), zero, matches no member.
 */
namespace draderex.RemoteClient.Helpers
{
    public enum FileStatus
    {
        New = 1,
        Complete = 2,
        Cancelled = 3,
        ProFileError = 4,
        CurrentFile = 5
    }
}
