using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Preview
{
    /// <summary>
    /// The DalreRel.Win.MenuApp.DocPreview Plug-In adds some extra features
    /// to preview events, but is dependent on the older MenuApp.Core so sets
    /// only the base version while giving the extra features time come.
    /// </summary>
    class ExtendedPreviewData : PreviewData
    {
        /// <summary>
        /// The first five arguments go to the base PreviewData; the last three set only the extra
        /// properties of this class.
        /// </summary>
        public ExtendedPreviewData(
            PreviewDataType type, 
            string eventId, 
            int currentLink, 
            PreviewLink[] links, 
            ExternalEventData externalEventData,
            bool documentListLimited, 
            int documentCount, 
            bool multiSelectSupported)
            : base(type, eventId, currentLink, links, externalEventData)
        {
            DocumentListLimited = documentListLimited;
            DocumentCount = documentCount;
            MultiSelectSupported = multiSelectSupported;
        }

        // extra stuff
        public bool DocumentListLimited { get; set; } // the document collection may be larger than what we parsed
        /// <summary>
        /// Can be larger than the number of documents passed in the links when DocumentListLimited
        /// is true.
        /// </summary>
        public int DocumentCount { get; set; } // the document total count
        public bool MultiSelectSupported { get; set; }
    }
}
