/*
 * Shows the standard open-file and folder-browser dialogs and returns the chosen path.
 */
using draderex.RemoteClient.Interfaces;
using System.IO;

namespace draderex.RemoteClient.Helpers
{
    /// <summary>
    /// Windows file and folder dialogs. Both return null when the user cancels.
    /// </summary>
    public class Win32Provider : IWin32Provider
    {
        public string OpenFileDialog(bool provideFullPath)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            if (dialog.ShowDialog() != true)
                return null;
            // When provideFullPath is false, only the file name is returned. For example, a chosen
            // C:\a\b.txt gives b.txt.
            return provideFullPath ? dialog.FileName : Path.GetFileName(dialog.FileName);
        }

        public string SelectFolderDialog(string currentPath)
        {
            // The dialog opens on currentPath, and the using block disposes it after it closes.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = currentPath })
            {
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
