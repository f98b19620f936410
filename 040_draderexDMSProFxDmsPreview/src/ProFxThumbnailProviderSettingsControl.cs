/*
 * Settings page with three check boxes whose states are exposed as the Active,
 * RetrieveDocumentIfNoThumbnail and RefreshDocumentIfMetadataChanged properties, which the
 * provider reads and writes. The two dependent boxes are enabled only while Active is checked.
 */
using draderex.DMS.ProFxDmsPreview.Properties;
using System;
using System.Windows.Forms;

namespace draderex.DMS.ProFxDmsPreview
{
    #region class ProFxThumbnailProviderSettingsControl (public)
    public partial class ProFxThumbnailProviderSettingsControl : UserControl
    {
        #region constructors
        public ProFxThumbnailProviderSettingsControl()
        {
            InitializeComponent();

            // Labels are replaced with resource texts after InitializeComponent, so the designer
            // texts serve only as defaults.
            groupBoxProFx.Text = Resources.ProFx_Preview;
            checkBoxActive.Text = Resources.Retrieve_thumbnail_for_preview_from_DMS;
            checkBoxRetrieveDocumentIfNoThumbnail.Text = Resources.Retrieve_document_for_preview_from_DMS__if_no_thumbnail_is_available;
            checkBoxRefreshDocumentIfMetadataChanged.Text = Resources.Refresh_cached_document_from_DMS__if_metadata_has_changed;
            
			// Sets the initial enabled state, since CheckedChanged does not run for the starting
			// value.
			checkBoxRetrieveDocumentIfNoThumbnail.Enabled = checkBoxActive.Checked;
			checkBoxRefreshDocumentIfMetadataChanged.Enabled = checkBoxActive.Checked;
        }
        #endregion

        #region properties
        public bool Active
        {
            get
            {
                return checkBoxActive.Checked;
            }
            set
            {
                // Setting a different value raises CheckedChanged, which updates the enabled state
                // of the dependent boxes.
                checkBoxActive.Checked = value;
            }
        }

        public bool RetrieveDocumentIfNoThumbnail
        {
            get
            {
                return checkBoxRetrieveDocumentIfNoThumbnail.Checked;
            }
            set
            {
                checkBoxRetrieveDocumentIfNoThumbnail.Checked = value;
            }
        }
        
        public bool RefreshDocumentIfMetadataChanged
        {
            get
            {
                return checkBoxRefreshDocumentIfMetadataChanged.Checked;
            }
            set
            {
                checkBoxRefreshDocumentIfMetadataChanged.Checked = value;
            }
        }
        #endregion

        #region controls handlers
        private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxRetrieveDocumentIfNoThumbnail.Enabled = checkBoxActive.Checked;
            checkBoxRefreshDocumentIfMetadataChanged.Enabled = checkBoxActive.Checked;
        }
        #endregion
    }
    #endregion
}
