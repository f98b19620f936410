/*
 * A UserControl that maps the three SettingsLoadState values onto two radio buttons and a reset
 * checkbox. The setter ticks the controls and the getter reads them back. The checkbox counts only
 * under "previous session", and _UpdateButtons enables it only then.
 */
using System;
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Plugins
{
	public partial class SettingsProviderSettingsControl : UserControl
	{
		#region Constructors

		public SettingsProviderSettingsControl()
		{
			InitializeComponent();

			// The designer texts are replaced with localized resource strings.
			groupBoxLoadSettings.Text = Resources.Strings.Load_Settings;
			radioButtonUseLastSession.Text = Resources.Strings.Use_settings_of_previous_session;
			radioButtonAlwaysUseDefault.Text = Resources.Strings.Always_use_default_settings;
			checkBoxResetToDefault.Text = Resources.Strings.Reset_to_default_settings_on_next_start;
		}

		#endregion

		#region Properties

		public SettingsLoadState SettingsLoadState
		{
			get
			{
				// If neither radio button is checked, as before the setter first runs, the getter
				// returns Default.
				if (radioButtonAlwaysUseDefault.Checked)
					return SettingsLoadState.AlwaysUseDefault;
				else if (radioButtonUseLastSession.Checked)
				{
					if (checkBoxResetToDefault.Checked)
						return SettingsLoadState.ResetToDefault;
					else
						return SettingsLoadState.Default;
				}
				else
					return SettingsLoadState.Default;
			}

			set
			{
				switch (value)
				{
					case SettingsLoadState.AlwaysUseDefault:
						radioButtonAlwaysUseDefault.Checked = true;
						// The checkbox is cleared so that reading the state back gives
						// AlwaysUseDefault and not ResetToDefault later.
						checkBoxResetToDefault.Checked = false;
						break;
					case SettingsLoadState.ResetToDefault:
						radioButtonUseLastSession.Checked = true;
						checkBoxResetToDefault.Checked = true;
						break;
					case SettingsLoadState.Default:
					default:
						radioButtonUseLastSession.Checked = true;
						checkBoxResetToDefault.Checked = false;
						break;
				}

				// CheckedChanged does not fire when a radio button is already checked, so the
				// enabled state is synced by a direct call.
				_UpdateButtons(null, null);
			}
		}

		#endregion

		#region Event Handler

		private void _UpdateButtons(object sender, EventArgs e)
		{
			checkBoxResetToDefault.Enabled = radioButtonUseLastSession.Checked;
		}

		#endregion
	}
}
