using System.Drawing;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Supplies thumbnails, for the DMS names it supports, through one of two callbacks: a file
    /// path or an Image object.
    /// </summary>
    public interface IPreviewThumbnailProvider : IPlugIn
    {
        /// <summary>
        /// Check whether the specified DMS - identified by its technical name - is supported.
        /// </summary>
        /// <param name="dmsName">Technical name of the DMS.</param>
        /// <returns><see langword="true"/>, if the DMS is supported, otherwise <see langword="false"/>.</returns>
        bool DmsIsSupported(string dmsName);

        /// <summary>
        /// Provide the thumbnail for the specified <paramref name="previewData"/>'s
        /// currently selected link <paramref name="currentLink"/>.
        /// </summary>
        /// <param name="previewData">The data to be processed.</param>
        /// <param name="currentLink">The index of currently selected link.</param>
        /// <param name="displaySize">Size of the preview window.</param>
        /// <param name="fromFileCallback">Callback function for providing the image data.</param>
        /// <param name="imageCallback">Callback function for providing the image data as an image object.</param>
        void ProvideThumbnail(
          PreviewData previewData,
          int currentLink,
          Size displaySize,
          ShowImageFromFileDelegate fromFileCallback,
          ShowImageDelegate imageCallback
        );
    }

    /// <summary>
    /// Callback for showing a preview image as an image object.
    /// </summary>
    public delegate void ShowImageDelegate(PreviewData previewData, int currentLink, Image image, PictureBoxSizeMode sizeMode, string caption, string link, bool error, string errorMsg);

    /// <summary>
    /// Callback for showing a preview image from a file.
    /// </summary>
    public delegate void ShowImageFromFileDelegate(PreviewData previewData, string file, int currentLink);

    /// <summary>
    /// PreviewLinkState
    /// </summary>
    public enum PreviewLinkState
    {
        /// <summary>
        /// Frozen
        /// </summary>
        Frozen,
        /// <summary>
        /// Current
        /// </summary>
        Current,
        /// <summary>
        /// Approved
        /// </summary>
        Approved,
        Final = Frozen,
        Archivdokument = Frozen,
        Unknown = Frozen,
        Referenzdokument = Current,
        CachedCopy = Current,
        Freigabedokument = Approved,
        Archived = Approved,
        Available = Approved,
    }

    /// <summary>
    /// PreviewLinkType
    /// </summary>
    public enum PreviewLinkType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0x00,
        /// <summary>
        /// File
        /// </summary>
        File = 1 << 0,
        /// <summary>
        /// Directory
        /// </summary>
        Directory = 1 << 1,
        /// <summary>
        /// ForeignStorage
        /// </summary>
        ForeignStorage = 1 << 2,
        /// <summary>
        /// WebSite
        /// </summary>
        WebSite = 1 << 3,
        /// <summary>
        /// Hyperlink
        /// </summary>
        Hyperlink = 1 << 4,
        Document = 1 << 5,
        FileUrl = 1 << 6,
        Mail = 1 << 7,
        Chart = 1 << 8,
        FileSystem = File,
        LocalFile = File,
        LocalFolder = Directory,
        Website = WebSite,
        WebLink = WebSite,
        Html = WebSite,
    }

    /// <summary>
    /// PreviewDataType
    /// </summary>
    public enum PreviewDataType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0x00,
        /// <summary>
        /// DocumentPreview
        /// </summary>
        DocumentPreview = 1,
        Documents = DocumentPreview,
        DocumentList = DocumentPreview,
        ImageFileName = DocumentPreview,
    }
}
