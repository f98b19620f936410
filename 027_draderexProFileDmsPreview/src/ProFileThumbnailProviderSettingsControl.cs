/*
 * Settings page with three check boxes, exposed as bool properties that the provider copies in and
 * out of its own fields. The two dependent boxes stay enabled only while the Active box is
 * checked, synchronized at construction and on each change of Active.
 */
using System;
using System.Windows.Forms;
using draderex.ProFileDmsPreview.Properties;

namespace draderex.ProFileDmsPreview
{
  public partial class ProFileThumbnailProviderSettingsControl : UserControl
  {
    public ProFileThumbnailProviderSettingsControl()
    {
      InitializeComponent();
      // Resource strings replace the designer captions after InitializeComponent.
      groupBoxProfile.Text = Resources.ProFILE_Preview;
      checkBoxActive.Text = Resources.Retrieve_thumbnail_for_preview_from_DMS;
      checkBoxRetrieveDocumentIfNoThumbnail.Text = Resources.Retrieve_document_for_preview_from_DMS__if_no_thumbnail_is_available;
      checkBoxRefreshDocumentIfMetadataChanged.Text = Resources.Refresh_cached_document_from_DMS__if_metadata_has_changed;
      // Set here as well because CheckedChanged fires only on a later change, not for the initial
      // state.
      checkBoxRetrieveDocumentIfNoThumbnail.Enabled = checkBoxActive.Checked;
      checkBoxRefreshDocumentIfMetadataChanged.Enabled = checkBoxActive.Checked;
    }

    public bool Active
    {
      get { return checkBoxActive.Checked; }
      set { checkBoxActive.Checked = value; }
    }

    public bool RetrieveDocumentIfNoThumbnail
    {
      get { return checkBoxRetrieveDocumentIfNoThumbnail.Checked; }
      set { checkBoxRetrieveDocumentIfNoThumbnail.Checked = value; }
    }

    public bool RefreshDocumentIfMetadataChanged
    {
      get { return checkBoxRefreshDocumentIfMetadataChanged.Checked; }
      set { checkBoxRefreshDocumentIfMetadataChanged.Checked = value; }
    }

    private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
    {
      checkBoxRetrieveDocumentIfNoThumbnail.Enabled = checkBoxActive.Checked;
      checkBoxRefreshDocumentIfMetadataChanged.Enabled = checkBoxActive.Checked;
    }

  }
}
