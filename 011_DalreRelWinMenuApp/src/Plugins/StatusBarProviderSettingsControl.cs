/*
 * A UserControl that shows the status-bar visibility flag as one checkbox, with captions from
 * localized resources.
 */
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Plugins
{
	public partial class StatusBarProviderSettingsControl : UserControl
	{
		#region Constructors

		public StatusBarProviderSettingsControl()
		{
			InitializeComponent();

			groupBoxStatusBar.Text = Resources.Strings.Status_Bar;
			checkBoxDisplayStatusBar.Text = Resources.Strings.Display_status_bar;
		}

		#endregion

		#region Properties

		public bool DisplayStatusBar
		{
			get { return checkBoxDisplayStatusBar.Checked; }
			set { checkBoxDisplayStatusBar.Checked = value; }
		}

		#endregion
	}
}
