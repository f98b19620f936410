/*
 * Handles files dropped onto the documents view and passes each one to the shell view model for
 * attaching. Outlook attachments arrive as in-memory streams, so each is first written to the temp
 * folder under its descriptor name. Explorer drops already carry file paths and are passed
 * directly. Render defaults are applied once at construction.
 */
using draderex.RemoteClient.Helpers;
using draderex.RemoteClient.ViewModels;
using System;
using System.IO;
using System.Windows;

namespace draderex.RemoteClient.Views
{
    public partial class ProvideDocumentsView
    {
        private const string OUTLOOK_DROP_TYPE = "FileGroupDescriptor";
        private const string OUTLOOK_FILE_CONTENTS = "FileContents";

        public ProvideDocumentsView()
        {
            InitializeComponent();
            this.SetRenderDefaults();
        }

        public ShellViewModel ViewModel
        {
            get => DataContext as ShellViewModel;
            set => DataContext = value;
        }

        private void _FilesDropped(object sender, DragEventArgs e)
        {
            // Outlook publishes the formats Shell IDList Array (CFSTR_SHELLIDLIST),
            // File Group Descriptor (CFSTR_FILEDESCRIPTOR) and File Contents (CFSTR_FILECONTENTS)
            if (e.Data.GetDataPresent(OUTLOOK_DROP_TYPE))
            {
                // WPF and WinForms do not give access to the full DataObject wrapped
                // up in the drop data, so we must build our new wrapper object
                var data = new OutlookDataWpfObject(e.Data);

                // The two arrays are paired by index: name i belongs to stream i.
                var fileNames = (string[]) data.GetData(OUTLOOK_DROP_TYPE);
                var fileContents = (MemoryStream[]) data.GetData(OUTLOOK_FILE_CONTENTS);
                var tempPath = Path.GetFullPath(Path.GetTempPath());

                for (var i = 0; i < fileContents.Length; i++)
                {
                    var baseFileName = fileNames[i];
                    var currFileContent = fileContents[i];

                    // Normalising the combined path exposes names like "..\x.txt" that resolve
                    // outside the temp folder. Such entries are neither written nor attached.
                    var targetPath = Path.GetFullPath(Path.Combine(tempPath, baseFileName));
                    if (!targetPath.StartsWith(tempPath, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // FileMode.Create overwrites an existing temp file with the same name.
                    using (var outStream = new FileStream(targetPath, FileMode.Create))
                        currFileContent.WriteTo(outStream);

                    // Passes the descriptor name with the flag true, whereas Explorer drops pass
                    // full paths with false.
                    ViewModel.AddFileToAttach(baseFileName, true);
                }
            }

            // standard Explorer drop
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Both checks run independently, so a drop offering both formats adds files from
                // each.
                var files = (string[]) e.Data.GetData(DataFormats.FileDrop, true);
                foreach (var filePath in files)
                {
                    ViewModel.AddFileToAttach(filePath, false);
                }
            }
        }
    }
}
