/*
 * Orders vault object files by ascending UTC creation time, so sorting with it puts the oldest
 * file first.
 */
namespace draderex.DMS.MFiles
{
    public class CreationTimeComparer : MFilesAPI.IObjectFileComparer
    {
        int MFilesAPI.IObjectFileComparer.Compare(MFilesAPI.ObjectFile FileLeft, MFilesAPI.ObjectFile FileRight)
        {
            return FileLeft.CreationTimeUtc < FileRight.CreationTimeUtc ? -1 : FileLeft.CreationTimeUtc == FileRight.CreationTimeUtc ? 0 : 1;
        }
    }
}
