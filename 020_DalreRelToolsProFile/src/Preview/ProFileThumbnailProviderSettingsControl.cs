#region Using directives

using System.Windows.Forms;
using DalreRel.Tools.ProFile.Properties;

#endregion

namespace DalreRel.Tools.ProFile.Preview
{
    /// <summary>
    ///     settings control
    /// </summary>
    public partial class ProFileThumbnailProviderSettingsControl : UserControl
    {
        #region instance initializer

        /// <summary>
        ///     instance initializer
        /// </summary>
        public ProFileThumbnailProviderSettingsControl()
        {
            // The designer sets fixed English captions; the lines below replace them with the
            // resource strings, so they must run after InitializeComponent.
            this.InitializeComponent();
            this.groupBoxProfile.Text = Resources.ProFILE_Preview;
            this.checkBoxActive.Text = Resources.Retrieve_thumbnail_for_preview_from_DMS;
            this.checkBoxRetrieveDocumentIfNoThumbnail.Text =
                Resources.Retrieve_document_for_preview_from_DMS__if_no_thumbnail_is_available;
            this.checkBoxRefreshDocumentIfMetadataChanged.Text =
                Resources.Refresh_cached_document_from_DMS__if_metadata_has_changed;
            // CheckedChanged fires only when the value changes, so the dependent boxes get their
            // starting state here. With Active unchecked by default, both start disabled.
            this.checkBoxRetrieveDocumentIfNoThumbnail.Enabled = checkBoxActive.Checked;
            this.checkBoxRefreshDocumentIfMetadataChanged.Enabled = checkBoxActive.Checked;
        }

        #endregion

        #region Properties

        /// <summary>
        /// if true the Preview will be shown for Documents saved in DMS
        /// </summary>
        public bool Active
        {
            get { return this.checkBoxActive.Checked; }
            // Assigning a different value raises CheckedChanged, which updates the Enabled state
            // of the two dependent boxes.
            set { this.checkBoxActive.Checked = value; }
        }

        /// <summary>
        /// if true the render host of datacenter will try to retrieve the document from DMS to get a preview of the document
        /// This is only done if the document has not already downloaded to the hosts cache and if no preview/thumbnail is available.
        /// </summary>
        public bool RetrieveDocumentIfNoThumbnail
        {
            get { return this.checkBoxRetrieveDocumentIfNoThumbnail.Checked; }
            set { this.checkBoxRetrieveDocumentIfNoThumbnail.Checked = value; }
        }

        /// <summary>
        /// if true the preview/thumbnail is deleted and retrieved from DMS if the document metadata has changed
        /// </summary>
        public bool RefreshDocumentIfMetadataChanged
        {
            get { return this.checkBoxRefreshDocumentIfMetadataChanged.Checked; }
            set { this.checkBoxRefreshDocumentIfMetadataChanged.Checked = value; }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// The two dependent options keep their Checked value while disabled; only whether they can
        /// be edited follows Active.
        /// </summary>
        private void checkBoxActive_CheckedChanged(object sender, System.EventArgs e)
        {
            checkBoxRetrieveDocumentIfNoThumbnail.Enabled = checkBoxActive.Checked;
            checkBoxRefreshDocumentIfMetadataChanged.Enabled = checkBoxActive.Checked;
        }

        #endregion
    }
}
