/*
 * Code-behind for the main window: it sets up the tray icon, its context menu and its tooltip,
 * places the window at the bottom-right of the work area, and accepts dropped files. Dropped
 * Outlook items are written into the temp folder and passed on as attachments. Ordinary file drops
 * pass their paths to ShellViewModel.AddFileToAttach. Closing the window only hides it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using draderex.RemoteClient.Helpers;
using draderex.RemoteClient.ViewModels;
using draderex.RemoteClient.UI.Themes;
using draderex.RemoteClient.UI.Controls;
using draderex.RemoteClient.UI;
using draderex.RemoteClient.Properties;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;


namespace draderex.RemoteClient.Views
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ShellView : MetroWindow
    {
        /// <summary>
        /// These are the Windows shell clipboard formats for virtual files: one for the list of
        /// names and one for the matching content streams.
        /// </summary>
        private const string OUTLOOK_DROP_TYPE = "FileGroupDescriptor";
        private const string OUTLOOK_FILE_CONTENTS = "FileContents";
        public bool IsClosingWithOpenProxy { get; set; }

        /// <summary>
        /// Each access performs a new resource lookup. TryFindResource yields null when the key is
        /// missing.
        /// </summary>
        private Storyboard _gridFadeInStoryBoard { get { return (Storyboard)TryFindResource("GridFadeIn"); } }
        private Storyboard _gridFadeOutStoryBoard { get { return (Storyboard)TryFindResource("GridFadeOut"); } }
        private ContextMenu _draderexContextMenu { get { return (ContextMenu)TryFindResource("DraderexContextMenu"); } }
        private TrayToolTip _customTooplTip = new TrayToolTip();

        public ShellView()
        {
            Log.Logger.Info("Application initializing", Log.Logger.GetMethodName());

            this.InitializeComponent();

            _SetWindowPositionAndOpacity();
            this.SetRenderDefaults();
            _AssignEventHandlers();

            ThemeManager.Current.PropertyChanged += _ThemeManager_PropertyChanged;
        }

        private void _ThemeManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Clearing the tooltip and then assigning it again makes the icon detach and re-attach
            // the same instance instead of assigning it to itself. The refresh calls that follow
            // then redraw it in the new theme.
            NotifyIcon.CustomToolTip = null;
            NotifyIcon.CustomToolTip = _customTooplTip;

            NotifyIcon.InvalidateVisual();
            NotifyIcon.UpdateLayout();
            NotifyIcon.Invalidate();

            NotifyIcon.CustomToolTip.InvalidateVisual();
            NotifyIcon.CustomToolTip.UpdateLayout();
        }

        public ShellViewModel ViewModel
        {
            get
            {
                return this.DataContext as ShellViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private static void _SetRenderingOptions(FrameworkElement view)
        {
            TextOptions.SetTextFormattingMode(view, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(view, TextRenderingMode.ClearType);
            TextBlock.SetFontFamily(view, new FontFamily("Segoe UI"));

            view.SnapsToDevicePixels = true;
            view.UseLayoutRounding = false;
        }

        private void _SetWindowPositionAndOpacity()
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            // For example, a work area of 1920x1040 and a window of 400x300 give Left 1520 and Top
            // 740.
            Left = SystemParameters.WorkArea.Width - Width;
            Top = SystemParameters.WorkArea.Height - Height;
        }

        private void _ShowContextMenuTray(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The menu opens on any mouse click on the tray icon, not only the right button.
            _draderexContextMenu.IsOpen = true;
        }
        private void _AssignEventHandlers()
        {
            // The menu is a window resource and inherits no DataContext; it follows the window's,
            // which the Bootstrapper sets after construction.
            _draderexContextMenu.SetBinding(DataContextProperty, new System.Windows.Data.Binding("DataContext") { Source = this });
            // This requires the DraderexContextMenu resource to exist once InitializeComponent has
            // run, otherwise the binding call above dereferences null.
            NotifyIcon.MouseClick += _ShowContextMenuTray;
        }

        private void _FadeOutCompleted(object sender, EventArgs e)
        {
            Opacity = 0;
        }

        private void _FadeInCompleted(object sender, EventArgs e)
        {
            Opacity = 1;
        }

        private void _FilesDropped(object sender, DragEventArgs e)
        {
            // Outlook attachments arrive as names plus in-memory streams and have no file on disk.
            // Each is therefore written into the temp folder.
            if (e.Data.GetDataPresent(OUTLOOK_DROP_TYPE))
            {
                OutlookDataWpfObject outlookData = new OutlookDataWpfObject(e.Data);

                string[] outlookAttachmentNames = (string[])outlookData.GetData(OUTLOOK_DROP_TYPE);
                MemoryStream[] outlookAttachmentDatas = (MemoryStream[])outlookData.GetData(OUTLOOK_FILE_CONTENTS);
                string tempFolder = Path.GetFullPath(Path.GetTempPath());

                // The loop is driven by the number of streams, with names taken at the same index.
                for (int i = 0; i < outlookAttachmentDatas.Length; i++)
                {
                    string fileName = outlookAttachmentNames[i];
                    MemoryStream fileContents = outlookAttachmentDatas[i];

                    // For example, a temp folder of C:\Temp\ and the name a.txt give
                    // C:\Temp\a.txt, which is accepted. The name ..\a.txt resolves to C:\a.txt and
                    // is skipped.
                    string targetPath = Path.GetFullPath(tempFolder + fileName);
                    if (!_IsInsideFolder(targetPath, tempFolder))
                    {
                        Log.Logger.Warning("Attachment name not accepted: " + fileName, Log.Logger.GetMethodName());
                        continue;
                    }

                    // The view model receives the bare file name with true. The file is then
                    // written under the temp folder.
                    ViewModel.AddFileToAttach(fileName, true);

                    using (var sw = new FileStream(targetPath, FileMode.Create))
                    {
                        fileContents.WriteTo(sw);
                    }
                }
            }

            // This check is separate from the Outlook branch, so a drop carrying both formats is
            // handled by both. Passing true to GetData allows format conversion.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] outlookAttachmentNames = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                foreach (var name in outlookAttachmentNames)
                {
                    ViewModel.AddFileToAttach(name, false);
                }

            }
        }

        /// <summary>
        /// Appends a separator when the folder lacks one, so C:\Temp does not match C:\Temp2\x. The
        /// Length check rejects the folder path itself. The comparison ignores case.
        /// </summary>
        private static bool _IsInsideFolder(string fullPath, string folder)
        {
            string baseFolder = folder.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? folder
                : folder + Path.DirectorySeparatorChar;
            return fullPath.Length > baseFolder.Length
                && fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window object alive, so it can be shown again, for example from
            // the tray.
            e.Cancel = true;
            this.Hide();
        }
    }
}
