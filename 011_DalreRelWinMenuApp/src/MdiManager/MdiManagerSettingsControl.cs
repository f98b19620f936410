using System;
using System.Drawing;
using System.Windows.Forms;
using draderex.Menu.Core.Interfaces;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp.MdiManager
{
	/// <summary>
	/// User Control for Application-wide MDI Manager settings
	/// </summary>
	public partial class MdiManagerSettingsControl : UserControl
	{
		#region Constructor
		/// <summary>
		/// Object Constructor
		/// </summary>
		public MdiManagerSettingsControl()
		{
			// Designer layout must exist before the localized texts and version checks below,
			// since every following line touches controls it creates.
			InitializeComponent();

			// localize strings
			this.groupBoxSettings.Text = Resources.Strings.Workspace;
			this.checkBoxWindowOnLastTabClosedNavigateToHome.Text = Resources.Strings.Navigate_to_start_page_when_last_browser_window_is_closed;

			// Sessions of version 7 or later on a data container older than v8 without the legacy
			// UI cannot use this option, so the box stays visible but locked.
			if (DRADEREXSessionProxy.Version >= new Version(7, 0) && DRADEREXSessionProxy.Parameters.DataContainerVersion < DRADEREX.Win32.DataContainerVersion.Version8 && draderex.Menu.Core.Foundation.PlugIn.MdiManager.LegacyUIEnabled == false)
				checkBoxWindowOnLastTabClosedNavigateToHome.Enabled = false;

			this.checkBoxHideToolWindowsOnStartPage.Text = Resources.Strings.Hide_tool_windows_not_needed_when_start_page_is_shown;
			checkBoxShowServiceHierarchyOnTitle.Text = Resources.Strings.Show_service_hierarchy_on_service_title;
			checkBoxHighlightActiveTab.Text = Resources.Strings.Highlight_tab_of_active_service;
			buttonChangeColor.Text = Resources.Strings.Change_Color___;
			groupBoxForms.Text = Resources.Strings.Forms;
			checkBoxOpenFormsDocked.Text = Resources.Strings.Open_forms_docked;
			checkBoxHideFormsOfInactiveTabs.Text = Resources.Strings.Hide_forms_of_inactive_tabs;
			groupBoxDependentWindows.Text = Resources.Strings.Dependent_Windows;
			radioButtonOpenFloating.Text = Resources.Strings.Open_dependent_windows_floating;
			radioButtonOpenDocked.Text = Resources.Strings.Open_dependent_windows_docked;
			radioButtonOpenDockedHorizontal.Text = Resources.Strings.Open_dependent_windows_docked_in_a_new_horizontal_tab_group;
			radioButtonOpenDockedVertical.Text = Resources.Strings.Open_dependent_windows_docked_in_a_new_vertical_tab_group;

			// Called once by hand because setting Checked in the designer does not raise
			// CheckedChanged here; this syncs the colour button with the initial check state.
			checkBoxHighlightActiveTab_CheckedChanged(checkBoxHighlightActiveTab, new EventArgs());

			// From version 5 on, active-tab highlighting is not offered, so its row is removed and
			// the layout closes the gap; earlier versions instead lose the Forms and Dependent
			// Windows groups.
			if (DRADEREXSessionProxy.Version >= new Version(5, 0))
			{
				this.checkBoxHighlightActiveTab.Visible = false;
				this.checkBoxHighlightActiveTab.Enabled = false;
				this.buttonChangeColor.Visible = false;
				this.buttonChangeColor.Enabled = false;

				// The two groups below the removed row and the control itself move up by the same
				// amount, keeping their spacing; e.g. a group at Top 120 ends at 91.
				int diff = 29;	// space occupied by "Highlight active tab..." checkbox
				groupBoxSettings.Height -= diff;

				groupBoxForms.Top -= diff;
				groupBoxDependentWindows.Top -= diff;
				this.Height -= diff;

				// With the legacy UI, forms cannot be switched to open docked, so the box only
				// shows the stored value.
				if (draderex.Menu.Core.Foundation.PlugIn.MdiManager.LegacyUIEnabled)
				{
					this.checkBoxOpenFormsDocked.Enabled = false;
				}
			}
			else
			{
				groupBoxForms.Visible = false;
				groupBoxForms.Enabled = false;
				groupBoxDependentWindows.Visible = false;
				groupBoxDependentWindows.Enabled = false;
			}
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// checkBoxWindowOnLastTabClosedNavigateToHome checked state property
		/// </summary>
		public bool WindowOnLastTabClosedNavigateToHome
		{
			get { return checkBoxWindowOnLastTabClosedNavigateToHome.Checked; }
			set { checkBoxWindowOnLastTabClosedNavigateToHome.Checked = value; }
		}

		/// <summary>
		/// checkBoxHideToolWindowsOnStartPage checked state property
		/// </summary>
		public bool HideToolWindowsOnStartPage
		{
			get { return checkBoxHideToolWindowsOnStartPage.Checked; }
			set { checkBoxHideToolWindowsOnStartPage.Checked = value; }
		}

		/// <summary>
		/// checkBoxShowServiceHierarchyOnTitle checked state property
		/// </summary>
		public bool ShowServiceHierarchyOnTitle
		{
			get { return checkBoxShowServiceHierarchyOnTitle.Checked; }
			set { checkBoxShowServiceHierarchyOnTitle.Checked = value; }
		}

		/// <summary>
		/// HighlightActiveTab checked state property
		/// </summary>
		public bool HighlightActiveTab
		{
			get { return checkBoxHighlightActiveTab.Checked; }
			set { checkBoxHighlightActiveTab.Checked = value; }
		}

		/// <summary>
		/// Active tab highlight color property
		/// </summary>
		public Color HighlightActiveTabColor
		{
			get { return _highlightActiveTabColor; }
			set
			{
				// Keep the colour in the field first; the button image below is only a preview of
				// it.
				_highlightActiveTabColor = value;

				// create the button image
				System.Drawing.Bitmap bitmap = new Bitmap(18, 12);
				// System brush is shared and owned by the framework, so it is cast but not
				// disposed, unlike the colour brush.
				System.Drawing.SolidBrush brushBorder = (System.Drawing.SolidBrush)System.Drawing.SystemBrushes.WindowFrame;

				using (System.Drawing.SolidBrush brushColor = new System.Drawing.SolidBrush(_highlightActiveTabColor))
				{
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(((System.Drawing.Image)(bitmap))))
					{
						// fill the interior with window border color
						graphics.FillRectangle(brushBorder, 0, 0, 18, 12);

						// fill the middle with the highlight color
						graphics.FillRectangle(brushColor, 1, 1, 16, 10);

						// The saved graphics state is never restored; drawing is already complete
						// at this point.
						graphics.Save();
					}
				}

				// set the button image
				System.Drawing.Image oldImage = this.buttonChangeColor.Image;
				// The new image is assigned before the old one is disposed, so the button never
				// holds a disposed image; the first call finds no image.
				this.buttonChangeColor.Image = bitmap;
				if (oldImage != null)
					oldImage.Dispose();
			}
		}

		/// <summary>
		/// checkBoxOpenFormsDocked checked state property
		/// </summary>
		public bool OpenFormsDocked
		{
			get { return checkBoxOpenFormsDocked.Checked; }
			set { checkBoxOpenFormsDocked.Checked = value; }
		}

		/// <summary>
		/// checkBoxHideFormsOfInactiveTabs checked state property
		/// </summary>
		public bool HideFormsOfInactiveTabs
		{
			get { return checkBoxHideFormsOfInactiveTabs.Checked; }
			set { checkBoxHideFormsOfInactiveTabs.Checked = value; }
		}

		/// <summary>
		/// Gets or sets the dependent window open mode
		/// </summary>
		public DependentWindowOpenMode DependentWindowOpenMode
		{
			get
			{
				// If no radio button is checked, Floating is reported as the default.
				if (radioButtonOpenFloating.Checked) return DependentWindowOpenMode.Floating;
				else if (radioButtonOpenDocked.Checked) return DependentWindowOpenMode.Docked;
				else if (radioButtonOpenDockedHorizontal.Checked) return DependentWindowOpenMode.DockedNewTabGroupHorizontal;
				else if (radioButtonOpenDockedVertical.Checked) return DependentWindowOpenMode.DockedNewTabGroupVertical;
				else return DependentWindowOpenMode.Floating;
			}

			set
			{
				// Each button is set from the value; a value matching none leaves all four
				// unchecked, which the getter then reads back as Floating.
				radioButtonOpenFloating.Checked = (value == DependentWindowOpenMode.Floating);
				radioButtonOpenDocked.Checked = (value == DependentWindowOpenMode.Docked);
				radioButtonOpenDockedHorizontal.Checked = (value == DependentWindowOpenMode.DockedNewTabGroupHorizontal);
				radioButtonOpenDockedVertical.Checked = (value == DependentWindowOpenMode.DockedNewTabGroupVertical);
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// respond to button clicked event
		/// </summary>
		/// <param name="sender">object that raised this event</param>
		/// <param name="e">event arguments</param>
		private void buttonChangeColor_Click(object sender, EventArgs e)
		{
			// show color dialog
			colorDialog.Color = HighlightActiveTabColor;
			// Only OK applies the pick; Cancel leaves the stored colour and button image
			// unchanged.
			DialogResult result = colorDialog.ShowDialog();

			// check if dialog commited
			if (result == DialogResult.OK)
			{
				// set the color
				HighlightActiveTabColor = colorDialog.Color;
			}
		}

		/// <summary>
		/// respond to highlight active tab checkbox check changed event
		/// </summary>
		/// <param name="sender">object that raised this event</param>
		/// <param name="e">event arguments</param>
		private void checkBoxHighlightActiveTab_CheckedChanged(object sender, EventArgs e)
		{
			// set the state of the change color button based on the checkbox
			buttonChangeColor.Enabled = checkBoxHighlightActiveTab.Checked;
		}
		#endregion
	}
}
