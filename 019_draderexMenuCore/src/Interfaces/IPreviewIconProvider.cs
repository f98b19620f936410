namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Supplies list icons for preview links of the document management systems it supports.
    /// </summary>
    public interface IPreviewIconProvider : IPlugIn
    {
        /// <summary>
        /// Check whether the specified DMS - identified by its technical name - is supported.
        /// </summary>
        /// <param name="dmsName">Technical name of the DMS.</param>
        /// <returns><see langword="true"/>, if the DMS is supported, otherwise <see langword="false"/>.</returns>
        bool DmsIsSupported(string dmsName);

        /// <summary>
        /// Provide the icon for the specified <paramref name="previewLink"/>.
        /// </summary>
        /// <param name="previewLink">The preview link for which the icon shall be provided.</param>
        /// <param name="timeout">Timeout in seconds.</param>
        /// <param name="time">Milliseconds the provision of the icon has taken.</param>
        /// <returns>Data container containing the icon or <see langword="null"/>.</returns>
        ListViewItemDataContainer ProvideIcon(PreviewLink previewLink, int timeout, out int time);
    }
}
