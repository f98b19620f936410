namespace DalreRel.Win.MenuApp.MdiManager
{
	partial class MdiManagerSettingsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed, otherwise false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MdiManagerSettingsControl));
			this.groupBoxSettings = new System.Windows.Forms.GroupBox();
			this.checkBoxHideToolWindowsOnStartPage = new System.Windows.Forms.CheckBox();
			this.checkBoxShowServiceHierarchyOnTitle = new System.Windows.Forms.CheckBox();
			this.buttonChangeColor = new System.Windows.Forms.Button();
			this.checkBoxHighlightActiveTab = new System.Windows.Forms.CheckBox();
			this.checkBoxWindowOnLastTabClosedNavigateToHome = new System.Windows.Forms.CheckBox();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.groupBoxDependentWindows = new System.Windows.Forms.GroupBox();
			this.radioButtonOpenDockedVertical = new System.Windows.Forms.RadioButton();
			this.radioButtonOpenDockedHorizontal = new System.Windows.Forms.RadioButton();
			this.radioButtonOpenDocked = new System.Windows.Forms.RadioButton();
			this.radioButtonOpenFloating = new System.Windows.Forms.RadioButton();
			this.groupBoxForms = new System.Windows.Forms.GroupBox();
			this.checkBoxOpenFormsDocked = new System.Windows.Forms.CheckBox();
			this.checkBoxHideFormsOfInactiveTabs = new System.Windows.Forms.CheckBox();
			this.groupBoxSettings.SuspendLayout();
			this.groupBoxDependentWindows.SuspendLayout();
			this.groupBoxForms.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.groupBoxSettings, "groupBoxSettings");
			this.groupBoxSettings.Controls.Add(this.checkBoxHideToolWindowsOnStartPage);
			this.groupBoxSettings.Controls.Add(this.checkBoxShowServiceHierarchyOnTitle);
			this.groupBoxSettings.Controls.Add(this.buttonChangeColor);
			this.groupBoxSettings.Controls.Add(this.checkBoxHighlightActiveTab);
			this.groupBoxSettings.Controls.Add(this.checkBoxWindowOnLastTabClosedNavigateToHome);
			this.groupBoxSettings.Name = "groupBoxSettings";
			this.groupBoxSettings.TabStop = false;
			// 
			// checkBoxHideToolWindowsOnStartPage
			// 
			resources.ApplyResources(this.checkBoxHideToolWindowsOnStartPage, "checkBoxHideToolWindowsOnStartPage");
			this.checkBoxHideToolWindowsOnStartPage.Name = "checkBoxHideToolWindowsOnStartPage";
			this.checkBoxHideToolWindowsOnStartPage.UseVisualStyleBackColor = true;
			// 
			// checkBoxShowServiceHierarchyOnTitle
			// 
			resources.ApplyResources(this.checkBoxShowServiceHierarchyOnTitle, "checkBoxShowServiceHierarchyOnTitle");
			this.checkBoxShowServiceHierarchyOnTitle.Name = "checkBoxShowServiceHierarchyOnTitle";
			this.checkBoxShowServiceHierarchyOnTitle.UseVisualStyleBackColor = true;
			// 
			// buttonChangeColor
			// 
			resources.ApplyResources(this.buttonChangeColor, "buttonChangeColor");
			this.buttonChangeColor.Name = "buttonChangeColor";
			this.buttonChangeColor.UseVisualStyleBackColor = true;
			this.buttonChangeColor.Click += new System.EventHandler(this.buttonChangeColor_Click);
			// 
			// checkBoxHighlightActiveTab
			// 
			resources.ApplyResources(this.checkBoxHighlightActiveTab, "checkBoxHighlightActiveTab");
			this.checkBoxHighlightActiveTab.Name = "checkBoxHighlightActiveTab";
			this.checkBoxHighlightActiveTab.UseVisualStyleBackColor = true;
			this.checkBoxHighlightActiveTab.CheckedChanged += new System.EventHandler(this.checkBoxHighlightActiveTab_CheckedChanged);
			// 
			// checkBoxWindowOnLastTabClosedNavigateToHome
			// 
			resources.ApplyResources(this.checkBoxWindowOnLastTabClosedNavigateToHome, "checkBoxWindowOnLastTabClosedNavigateToHome");
			this.checkBoxWindowOnLastTabClosedNavigateToHome.Name = "checkBoxWindowOnLastTabClosedNavigateToHome";
			this.checkBoxWindowOnLastTabClosedNavigateToHome.UseVisualStyleBackColor = true;
			// 
			// colorDialog
			// 
			this.colorDialog.SolidColorOnly = true;
			// 
			// groupBoxDependentWindows
			// 
			resources.ApplyResources(this.groupBoxDependentWindows, "groupBoxDependentWindows");
			this.groupBoxDependentWindows.Controls.Add(this.radioButtonOpenDockedVertical);
			this.groupBoxDependentWindows.Controls.Add(this.radioButtonOpenDockedHorizontal);
			this.groupBoxDependentWindows.Controls.Add(this.radioButtonOpenDocked);
			this.groupBoxDependentWindows.Controls.Add(this.radioButtonOpenFloating);
			this.groupBoxDependentWindows.Name = "groupBoxDependentWindows";
			this.groupBoxDependentWindows.TabStop = false;
			// 
			// radioButtonOpenDockedVertical
			// 
			resources.ApplyResources(this.radioButtonOpenDockedVertical, "radioButtonOpenDockedVertical");
			this.radioButtonOpenDockedVertical.Name = "radioButtonOpenDockedVertical";
			this.radioButtonOpenDockedVertical.TabStop = true;
			this.radioButtonOpenDockedVertical.UseVisualStyleBackColor = true;
			// 
			// radioButtonOpenDockedHorizontal
			// 
			resources.ApplyResources(this.radioButtonOpenDockedHorizontal, "radioButtonOpenDockedHorizontal");
			this.radioButtonOpenDockedHorizontal.Name = "radioButtonOpenDockedHorizontal";
			this.radioButtonOpenDockedHorizontal.TabStop = true;
			this.radioButtonOpenDockedHorizontal.UseVisualStyleBackColor = true;
			// 
			// radioButtonOpenDocked
			// 
			resources.ApplyResources(this.radioButtonOpenDocked, "radioButtonOpenDocked");
			this.radioButtonOpenDocked.Name = "radioButtonOpenDocked";
			this.radioButtonOpenDocked.TabStop = true;
			this.radioButtonOpenDocked.UseVisualStyleBackColor = true;
			// 
			// radioButtonOpenFloating
			// 
			resources.ApplyResources(this.radioButtonOpenFloating, "radioButtonOpenFloating");
			this.radioButtonOpenFloating.Name = "radioButtonOpenFloating";
			this.radioButtonOpenFloating.TabStop = true;
			this.radioButtonOpenFloating.UseVisualStyleBackColor = true;
			// 
			// groupBoxForms
			// 
			resources.ApplyResources(this.groupBoxForms, "groupBoxForms");
			this.groupBoxForms.Controls.Add(this.checkBoxOpenFormsDocked);
			this.groupBoxForms.Controls.Add(this.checkBoxHideFormsOfInactiveTabs);
			this.groupBoxForms.Name = "groupBoxForms";
			this.groupBoxForms.TabStop = false;
			// 
			// checkBoxOpenFormsDocked
			// 
			resources.ApplyResources(this.checkBoxOpenFormsDocked, "checkBoxOpenFormsDocked");
			this.checkBoxOpenFormsDocked.Name = "checkBoxOpenFormsDocked";
			this.checkBoxOpenFormsDocked.UseVisualStyleBackColor = true;
			// 
			// checkBoxHideFormsOfInactiveTabs
			// 
			resources.ApplyResources(this.checkBoxHideFormsOfInactiveTabs, "checkBoxHideFormsOfInactiveTabs");
			this.checkBoxHideFormsOfInactiveTabs.Name = "checkBoxHideFormsOfInactiveTabs";
			this.checkBoxHideFormsOfInactiveTabs.UseVisualStyleBackColor = true;
			// 
			// MdiManagerSettingsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxForms);
			this.Controls.Add(this.groupBoxDependentWindows);
			this.Controls.Add(this.groupBoxSettings);
			this.Name = "MdiManagerSettingsControl";
			this.groupBoxSettings.ResumeLayout(false);
			this.groupBoxSettings.PerformLayout();
			this.groupBoxDependentWindows.ResumeLayout(false);
			this.groupBoxDependentWindows.PerformLayout();
			this.groupBoxForms.ResumeLayout(false);
			this.groupBoxForms.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		private System.Windows.Forms.GroupBox groupBoxSettings;
		private System.Windows.Forms.CheckBox checkBoxWindowOnLastTabClosedNavigateToHome;
		private System.Drawing.Color _highlightActiveTabColor;
		private System.Windows.Forms.CheckBox checkBoxHighlightActiveTab;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.Button buttonChangeColor;
		private System.Windows.Forms.CheckBox checkBoxShowServiceHierarchyOnTitle;
		private System.Windows.Forms.GroupBox groupBoxDependentWindows;
		private System.Windows.Forms.RadioButton radioButtonOpenDockedVertical;
		private System.Windows.Forms.RadioButton radioButtonOpenDockedHorizontal;
		private System.Windows.Forms.RadioButton radioButtonOpenDocked;
		private System.Windows.Forms.RadioButton radioButtonOpenFloating;
		private System.Windows.Forms.CheckBox checkBoxHideToolWindowsOnStartPage;
		private System.Windows.Forms.GroupBox groupBoxForms;
		private System.Windows.Forms.CheckBox checkBoxOpenFormsDocked;
		private System.Windows.Forms.CheckBox checkBoxHideFormsOfInactiveTabs;
	}
}
