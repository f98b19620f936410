/*
 * Holds one listed document: its name, source, ID, selection, status, profile type and tooltips.
 * Only ToolTipFileStatus, FileStatus and ProfileType raise property change notifications, through
 * ViewModelBase.OnPropertyChanged. The others are plain auto-properties that a bound view sees
 * only when it reads them again.
 */
using draderex.RemoteClient.Services;
using System;

namespace draderex.RemoteClient.ViewModels
{
    public class DocumentViewModel : ViewModelBase
    {
        /// <summary>
        /// These auto-properties raise no PropertyChanged, so later assignments do not refresh
        /// existing bindings.
        /// </summary>
        public string FileName { get; set; }
        public string FileSource { get; set; }
        public string ToolTip { get; set; }
        public Guid FileID { get; set; }
        public bool IsSelected { get; set; }

        private string _ToolTipFileStatus;
        public string ToolTipFileStatus
        {
            get
            {
                return _ToolTipFileStatus;
            }
            set
            {
                if (_ToolTipFileStatus != value)
                {
                    _ToolTipFileStatus = value;
                    OnPropertyChanged("ToolTipFileStatus");
                }
            }
        }

        private FileStatus _FileStatus;
        public FileStatus FileStatus
        {
            get
            {
                return _FileStatus;
            }
            set
            {
                // As with the other notifying setters, PropertyChanged fires only when the value
                // differs, so assigning the same status again is silent.
                if (_FileStatus != value)
                {
                    _FileStatus = value;
                    OnPropertyChanged("FileStatus");
                }
            }
        }

        private string _ProfileType;
        public string ProfileType
        {
            get
            {
                return _ProfileType;
            }
            set
            {
                if (_ProfileType != value)
                {
                    _ProfileType = value;
                    OnPropertyChanged("ProfileType");
                }
            }
        }
    }
}
