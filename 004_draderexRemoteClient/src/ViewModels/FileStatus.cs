/*
 * Same members and values as Helpers.FileStatus, but a distinct type needing explicit casts.
 */
namespace draderex.RemoteClient.ViewModels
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
