using DRADEREX.Win32;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Interface to the preview event procecssor
    /// </summary>
    /// <remarks>
    /// <para>
    /// This plug-in collects and maintains events trying to
    /// provide visual previews of previewable documents.
    /// </para>
    /// </remarks>
    [PlugInSingleInstance]
    public interface IPreviewEventProcessor : IPlugIn
    {
        /// <summary>
        /// Sets the preview data to the specified browser.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="preview">The preview.</param>
        void SetPreview(IMdiChildForm browser, PreviewData preview);

        /// <summary>
        /// Gets a value indicating whether to disable preview of the image content.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [disable image preview]; otherwise, <c>false</c>.
        /// </value>
        bool DisableImagePreview { get; }

        /// <summary>
        /// Gets a value indicating whether preview is disabled when running on a terminal server client.
        /// </summary>
        /// <value>The disable image preview on terminal service client.</value>
        bool DisableImagePreviewOnTerminalServiceClient { get; }

        /// <summary>
        /// Gets a value indicating whether to provide preview of file types which are processable by installed preview handlers.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [enable vista preview handlers]; otherwise, <c>false</c>.
        /// </value>
        bool EnableVistaPreviewHandlers { get; }

        /// <summary>
        /// Gets a value indicating whether the maximum file size for preview is active
        /// </summary>
        /// <value>
        /// 	<c>true</c> if maximum file size for preview is active; otherwise, <c>false</c>.
        /// </value>
        bool MaximumPreviewFileSizeActive { get; }

        /// <summary>
        /// Gets the maximum file size for preview.
        /// </summary>
        /// <value>The maximum file size for preview.</value>
        int MaximumPreviewFileSize { get; }

        /// <summary>
        /// Gets the supported file types for preview.
        /// </summary>
        string[] FileTypesPreview { get; }

        /// <summary>
        /// Gets the supported file types for preview handlers.
        /// </summary>
        string[] FileTypesPreviewHandler { get; }

        /// <summary>
        /// Gets the supported file types which are not processable via OLE shell but by DRADEREXGui via IAMSDocument::FileOpenInternal.
        /// </summary>
        string[] FileTypesOpenInternal { get; }

        /// <summary>
        /// The preview data the processor currently holds.
        /// </summary>
        PreviewData ActivePreviewData { get; }

        /// <summary>
        /// When true, linked folders can be browsed from the preview.
        /// </summary>
        bool BrowseLinkedFolders { get; }
    }
}
