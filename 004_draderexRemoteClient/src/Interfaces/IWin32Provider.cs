/*
 * Declares two dialog calls returning strings; the folder picker also receives the current path.
 */
namespace draderex.RemoteClient.Interfaces
{
    public interface IWin32Provider
    {
        string OpenFileDialog(bool provideFullPath);
        string SelectFolderDialog(string currentPath);
    }
}
