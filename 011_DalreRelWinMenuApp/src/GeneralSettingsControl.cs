/*
 * Presents general menu settings on a WinForms page and exposes each setting as a property that a
 * caller sets before showing the page and reads back afterwards. Most properties read and write a
 * control's Checked or Value directly. The startup option and the theme are also cached in fields,
 * which both the property setters and the radio buttons' CheckedChanged handlers write. The
 * startup handlers also switch which dependent controls can be used. Each time WorkspaceFromFile
 * is set, the workspace list is rebuilt and the matching entry is selected.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.Resources;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp
{
    public class GeneralSettingsControl : UserControl
    {
        #region Private Fields
        /// <summary>
        /// The StartupBrowserLoadOptions getter returns this field without inspecting the radio
        /// buttons. The property setter writes it, and so do the four startup CheckedChanged
        /// handlers.
        /// </summary>
        private StartupBrowserLoadOptions _startupBrowserLoadOptions;

        /// <summary>
        /// Backing value for ThemeIsTerminal. The setter writes it, and so do the two theme radio
        /// buttons' CheckedChanged handlers.
        /// </summary>
        private bool _themeIsTerminal;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxWindow;
        private System.Windows.Forms.CheckBox checkBoxWindowMinimizeInTray;
        private System.Windows.Forms.GroupBox groupBoxTheme;
        private System.Windows.Forms.RadioButton radioButtonThemeTeminalServiceClient;
        private System.Windows.Forms.RadioButton radioButtonThemeLocalWorkstation;
        private System.Windows.Forms.GroupBox groupBoxRecentlyUsedServices;
        private System.Windows.Forms.NumericUpDown numericUpDownRecentlyUsedServicesCount;
        private System.Windows.Forms.Label labelRecentlyUsedServicesCount;
        private System.Windows.Forms.GroupBox groupBoxStartup;
        private System.Windows.Forms.CheckBox checkBoxStartupMinimize;
        private System.Windows.Forms.RadioButton radioButtonStartupNone;
        private System.Windows.Forms.RadioButton radioButtonStartupLastEnvironment;
        private System.Windows.Forms.RadioButton radioButtonStartupStartPage;
        private System.Windows.Forms.GroupBox groupBoxToolWindows;
        private System.Windows.Forms.RadioButton radioButtonUseCurrentWindow;
        private System.Windows.Forms.RadioButton radioButtonOpenNewWindow;
        private System.Windows.Forms.RadioButton radioButtonStartupWorkspaceFromFile;
        private System.Windows.Forms.ComboBox comboBoxWorkspaceFromFile;
        private System.Windows.Forms.CheckBox checkBoxStartupRestoreToolWindows;
        private System.Windows.Forms.CheckBox checkBoxReuseServiceWindowOnLink;
        #endregion Private Fields

        public GeneralSettingsControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The designer assigns fixed English captions; these resource strings replace them at
            // run time. This code must follow InitializeComponent, because the controls do not
            // exist before that call.
            groupBoxStartup.Text = Strings.Startup;
            radioButtonStartupNone.Text = Strings.Start_draderex_menu_with_an_empty_environment;
            radioButtonStartupStartPage.Text = Strings.Start_draderex_menu_with_start_page;
            checkBoxStartupRestoreToolWindows.Text = Strings.Restore_tool_window_positions;
            radioButtonStartupLastEnvironment.Text = Strings.Start_draderex_menu_with_last_used_environment;
            radioButtonStartupWorkspaceFromFile.Text = Strings.Start_draderex_Client_and_restore_the_selected_workspace_;
            checkBoxStartupMinimize.Text = Strings.Minimize_main_window_on_startup;
            groupBoxToolWindows.Text = Strings.Services_Startup;
            radioButtonOpenNewWindow.Text = Strings.Create_new_window_to_launch_a_service__recommended_;
            radioButtonUseCurrentWindow.Text = Strings.Use_active_service_window_to_launch_a_new_service__draderex_3_x_compatible_;
            checkBoxReuseServiceWindowOnLink.Text = Strings.Reuse_existing_service_window_opening_a_link;
            groupBoxRecentlyUsedServices.Text = Strings.Recently_Used_Services;
            labelRecentlyUsedServicesCount.Text = Strings.Number_of_displayed_items_in_Recently_Used_Services_list_;
            groupBoxTheme.Text = Strings.Theme;
            radioButtonThemeLocalWorkstation.Text = Strings.Local_Workstation;
            radioButtonThemeTeminalServiceClient.Text = Strings.Terminal_Service_Client;
            groupBoxWindow.Text = Strings.Window;
            checkBoxWindowMinimizeInTray.Text = Strings.Minimize_main_window_into_system_tray;

            // enable checkBox only for draderex 4.2.0 and above
            checkBoxReuseServiceWindowOnLink.Enabled = PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0);
        }

        #region Public Properties

        public StartupBrowserLoadOptions StartupBrowserLoadOptions
        {
            get => _startupBrowserLoadOptions;
            set
            {
                _startupBrowserLoadOptions = value;

                // Checking a button raises its CheckedChanged handler. That handler records the
                // same option and enables or disables the restore check box and the workspace list
                // to match.
                radioButtonStartupNone.Checked = value == StartupBrowserLoadOptions.None;
                radioButtonStartupStartPage.Checked = value == StartupBrowserLoadOptions.StartPage;
                radioButtonStartupLastEnvironment.Checked = value == StartupBrowserLoadOptions.LastService;
                radioButtonStartupWorkspaceFromFile.Checked = value == StartupBrowserLoadOptions.WorkspaceFromFile;
            }
        }

        public bool StartupRestoreToolWindows
        {
            get => checkBoxStartupRestoreToolWindows.Checked;
            set => checkBoxStartupRestoreToolWindows.Checked = value;
        }

        public string WorkspaceFromFile
        {
            get
            {
                // Returns a path only if a workspace entry is selected and its file still exists
                // on disk. An entry whose file was removed after the list was built yields null.
                if (comboBoxWorkspaceFromFile.SelectedItem is WorkspaceWrapper wrapper &&
                    File.Exists(wrapper.Path))
                    return wrapper.Path;
                return null;
            }

            set
            {
                // The selection is cleared before the list is rebound, so an entry from the
                // previous list is not kept as the selection.
                comboBoxWorkspaceFromFile.SelectedItem = null;
                // The list is regenerated on every assignment, so it reflects the workspace files
                // present at that moment.
                var items = WorkspaceWrapper.GenerateList();
                comboBoxWorkspaceFromFile.DataSource = items;
                // File.Exists returns false for null or empty input, so such a value selects
                // nothing. Paths are compared case-insensitively, and the first matching entry
                // wins; for example, C:\WS\a.xml matches an entry stored as c:\ws\A.XML.
                if (File.Exists(value) && items != null)
                    foreach (var item in items)
                        if (string.Equals(item.Path, value, StringComparison.InvariantCultureIgnoreCase))
                        {
                            comboBoxWorkspaceFromFile.SelectedItem = item;
                            break;
                        }
            }
        }

        public bool StartupMinimized
        {
            get => checkBoxStartupMinimize.Checked;
            set => checkBoxStartupMinimize.Checked = value;
        }

        public ClickBehavior DefaultClickBehavior
        {
            get
            {
                // The new-window button is tested first. If neither button is checked, for example
                // before the setter has run, the result is Default.
                if (radioButtonOpenNewWindow.Checked)
                    return ClickBehavior.OpenInNewWindow;
                if (radioButtonUseCurrentWindow.Checked)
                    return ClickBehavior.OpenInCurrentWindow;
                return ClickBehavior.Default;
            }
            set
            {
                // Default is shown as the new-window option, so a Default value set here reads
                // back as OpenInNewWindow. Any other value leaves both buttons as they were.
                if (value == ClickBehavior.OpenInNewWindow
                    || value == ClickBehavior.Default)
                {
                    radioButtonOpenNewWindow.Checked = true;
                    radioButtonUseCurrentWindow.Checked = false;
                }
                else if (value == ClickBehavior.OpenInCurrentWindow)
                {
                    radioButtonUseCurrentWindow.Checked = true;
                    radioButtonOpenNewWindow.Checked = false;
                }
            }
        }

        public bool ReuseServiceWindowOnLink
        {
            get => checkBoxReuseServiceWindowOnLink.Checked;
            set => checkBoxReuseServiceWindowOnLink.Checked = value;
        }

        /// <summary>
        /// The designer limits this control to 4 through 20, starting at 10. NumericUpDown throws
        /// ArgumentOutOfRangeException when assigned a value outside that range, so a stored count
        /// of 25 would fail here.
        /// </summary>
        public int RecentlyUsedServicesCount
        {
            get => (int)numericUpDownRecentlyUsedServicesCount.Value;
            set => numericUpDownRecentlyUsedServicesCount.Value = value;
        }

        /// <summary>
        /// Disabling the group box greys out both theme buttons together but leaves their checked
        /// state and ThemeIsTerminal unchanged.
        /// </summary>
        public bool ThemeEnabled
        {
            get => groupBoxTheme.Enabled;
            set => groupBoxTheme.Enabled = value;
        }

        public bool ThemeIsTerminal
        {
            get => _themeIsTerminal;
            set
            {
                // The field is stored first, and the two buttons are always set to opposite
                // states. The handler of whichever button becomes checked then writes the same
                // value again.
                _themeIsTerminal = value;
                radioButtonThemeLocalWorkstation.Checked = !value;
                radioButtonThemeTeminalServiceClient.Checked = value;
            }
        }

        public bool WindowMinimizeInTray
        {
            get => checkBoxWindowMinimizeInTray.Checked;
            set => checkBoxWindowMinimizeInTray.Checked = value;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With an empty environment or the start page, restoring tool window positions stays
        /// available. The workspace list is disabled because it applies only to the
        /// workspace-from-file option.
        /// </summary>
        private void radioButtonStartupNone_CheckedChanged(object sender, EventArgs e)
        {
            _startupBrowserLoadOptions = StartupBrowserLoadOptions.None;
            checkBoxStartupRestoreToolWindows.Enabled = true;

            comboBoxWorkspaceFromFile.Enabled = false;
        }

        private void radioButtonStartupStartPage_CheckedChanged(object sender, EventArgs e)
        {
            _startupBrowserLoadOptions = StartupBrowserLoadOptions.StartPage;
            checkBoxStartupRestoreToolWindows.Enabled = true;

            comboBoxWorkspaceFromFile.Enabled = false;
        }

        /// <summary>
        /// Starting with the last environment disables the restore check box; its Checked value is
        /// kept and is still returned by StartupRestoreToolWindows.
        /// </summary>
        private void radioButtonStartupLastService_CheckedChanged(object sender, EventArgs e)
        {
            _startupBrowserLoadOptions = StartupBrowserLoadOptions.LastService;
            checkBoxStartupRestoreToolWindows.Enabled = false;

            comboBoxWorkspaceFromFile.Enabled = false;
        }

        /// <summary>
        /// This is the only startup option that enables the workspace list. WorkspaceFromFile still
        /// returns null unless an existing file is selected.
        /// </summary>
        private void radioButtonStartupWorkspaceFromFile_CheckedChanged(object sender, EventArgs e)
        {
            _startupBrowserLoadOptions = StartupBrowserLoadOptions.WorkspaceFromFile;
            checkBoxStartupRestoreToolWindows.Enabled = false;

            comboBoxWorkspaceFromFile.Enabled = true;
        }

        /// <summary>
        /// The theme handlers keep _themeIsTerminal in step with the buttons when the user changes
        /// them directly, not only when ThemeIsTerminal is set in code.
        /// </summary>
        private void radioButtonLocalWorkstation_CheckedChanged(object sender, EventArgs e)
        {
            _themeIsTerminal = false;
        }

        private void radioButtonTeminalServiceClient_CheckedChanged(object sender, EventArgs e)
        {
            _themeIsTerminal = true;
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose call releases the components container. Calls from a
            // finalizer skip it and go straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base UserControl disposal also disposes the child controls added in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.groupBoxWindow = new System.Windows.Forms.GroupBox();
            this.checkBoxWindowMinimizeInTray = new System.Windows.Forms.CheckBox();
            this.groupBoxTheme = new System.Windows.Forms.GroupBox();
            this.radioButtonThemeTeminalServiceClient = new System.Windows.Forms.RadioButton();
            this.radioButtonThemeLocalWorkstation = new System.Windows.Forms.RadioButton();
            this.groupBoxRecentlyUsedServices = new System.Windows.Forms.GroupBox();
            this.numericUpDownRecentlyUsedServicesCount = new System.Windows.Forms.NumericUpDown();
            this.labelRecentlyUsedServicesCount = new System.Windows.Forms.Label();
            this.groupBoxStartup = new System.Windows.Forms.GroupBox();
            this.checkBoxStartupRestoreToolWindows = new System.Windows.Forms.CheckBox();
            this.comboBoxWorkspaceFromFile = new System.Windows.Forms.ComboBox();
            this.radioButtonStartupWorkspaceFromFile = new System.Windows.Forms.RadioButton();
            this.checkBoxStartupMinimize = new System.Windows.Forms.CheckBox();
            this.radioButtonStartupNone = new System.Windows.Forms.RadioButton();
            this.radioButtonStartupLastEnvironment = new System.Windows.Forms.RadioButton();
            this.radioButtonStartupStartPage = new System.Windows.Forms.RadioButton();
            this.groupBoxToolWindows = new System.Windows.Forms.GroupBox();
            this.checkBoxReuseServiceWindowOnLink = new System.Windows.Forms.CheckBox();
            this.radioButtonUseCurrentWindow = new System.Windows.Forms.RadioButton();
            this.radioButtonOpenNewWindow = new System.Windows.Forms.RadioButton();
            this.groupBoxWindow.SuspendLayout();
            this.groupBoxTheme.SuspendLayout();
            this.groupBoxRecentlyUsedServices.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecentlyUsedServicesCount)).BeginInit();
            this.groupBoxStartup.SuspendLayout();
            this.groupBoxToolWindows.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxWindow
            // 
            this.groupBoxWindow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxWindow.Controls.Add(this.checkBoxWindowMinimizeInTray);
            this.groupBoxWindow.Location = new System.Drawing.Point(0, 466);
            this.groupBoxWindow.Name = "groupBoxWindow";
            this.groupBoxWindow.Size = new System.Drawing.Size(492, 48);
            this.groupBoxWindow.TabIndex = 5;
            this.groupBoxWindow.TabStop = false;
            this.groupBoxWindow.Text = "Window";
            // 
            // checkBoxWindowMinimizeInTray
            // 
            this.checkBoxWindowMinimizeInTray.AutoSize = true;
            this.checkBoxWindowMinimizeInTray.Location = new System.Drawing.Point(7, 20);
            this.checkBoxWindowMinimizeInTray.Name = "checkBoxWindowMinimizeInTray";
            this.checkBoxWindowMinimizeInTray.Size = new System.Drawing.Size(205, 17);
            this.checkBoxWindowMinimizeInTray.TabIndex = 0;
            this.checkBoxWindowMinimizeInTray.Text = "&Minimize main window into system tray";
            this.checkBoxWindowMinimizeInTray.UseVisualStyleBackColor = true;
            // 
            // groupBoxTheme
            // 
            this.groupBoxTheme.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTheme.Controls.Add(this.radioButtonThemeTeminalServiceClient);
            this.groupBoxTheme.Controls.Add(this.radioButtonThemeLocalWorkstation);
            this.groupBoxTheme.Location = new System.Drawing.Point(0, 378);
            this.groupBoxTheme.Name = "groupBoxTheme";
            this.groupBoxTheme.Size = new System.Drawing.Size(492, 77);
            this.groupBoxTheme.TabIndex = 3;
            this.groupBoxTheme.TabStop = false;
            this.groupBoxTheme.Text = "Theme";
            // 
            // radioButtonThemeTeminalServiceClient
            // 
            this.radioButtonThemeTeminalServiceClient.AutoSize = true;
            this.radioButtonThemeTeminalServiceClient.Location = new System.Drawing.Point(7, 44);
            this.radioButtonThemeTeminalServiceClient.Name = "radioButtonThemeTeminalServiceClient";
            this.radioButtonThemeTeminalServiceClient.Size = new System.Drawing.Size(133, 17);
            this.radioButtonThemeTeminalServiceClient.TabIndex = 1;
            this.radioButtonThemeTeminalServiceClient.TabStop = true;
            this.radioButtonThemeTeminalServiceClient.Text = "&Terminal Service Client";
            this.radioButtonThemeTeminalServiceClient.UseVisualStyleBackColor = true;
            this.radioButtonThemeTeminalServiceClient.CheckedChanged += new System.EventHandler(this.radioButtonTeminalServiceClient_CheckedChanged);
            // 
            // radioButtonThemeLocalWorkstation
            // 
            this.radioButtonThemeLocalWorkstation.AutoSize = true;
            this.radioButtonThemeLocalWorkstation.Location = new System.Drawing.Point(7, 20);
            this.radioButtonThemeLocalWorkstation.Name = "radioButtonThemeLocalWorkstation";
            this.radioButtonThemeLocalWorkstation.Size = new System.Drawing.Size(111, 17);
            this.radioButtonThemeLocalWorkstation.TabIndex = 0;
            this.radioButtonThemeLocalWorkstation.TabStop = true;
            this.radioButtonThemeLocalWorkstation.Text = "Local &Workstation";
            this.radioButtonThemeLocalWorkstation.UseVisualStyleBackColor = true;
            this.radioButtonThemeLocalWorkstation.CheckedChanged += new System.EventHandler(this.radioButtonLocalWorkstation_CheckedChanged);
            // 
            // groupBoxRecentlyUsedServices
            // 
            this.groupBoxRecentlyUsedServices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRecentlyUsedServices.Controls.Add(this.numericUpDownRecentlyUsedServicesCount);
            this.groupBoxRecentlyUsedServices.Controls.Add(this.labelRecentlyUsedServicesCount);
            this.groupBoxRecentlyUsedServices.Location = new System.Drawing.Point(0, 299);
            this.groupBoxRecentlyUsedServices.Name = "groupBoxRecentlyUsedServices";
            this.groupBoxRecentlyUsedServices.Size = new System.Drawing.Size(492, 73);
            this.groupBoxRecentlyUsedServices.TabIndex = 2;
            this.groupBoxRecentlyUsedServices.TabStop = false;
            this.groupBoxRecentlyUsedServices.Text = "Recently Used Services";
            // 
            // numericUpDownRecentlyUsedServicesCount
            // 
            this.numericUpDownRecentlyUsedServicesCount.Location = new System.Drawing.Point(7, 37);
            this.numericUpDownRecentlyUsedServicesCount.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownRecentlyUsedServicesCount.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numericUpDownRecentlyUsedServicesCount.Name = "numericUpDownRecentlyUsedServicesCount";
            this.numericUpDownRecentlyUsedServicesCount.Size = new System.Drawing.Size(38, 20);
            this.numericUpDownRecentlyUsedServicesCount.TabIndex = 1;
            this.numericUpDownRecentlyUsedServicesCount.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // labelRecentlyUsedServicesCount
            // 
            this.labelRecentlyUsedServicesCount.AutoSize = true;
            this.labelRecentlyUsedServicesCount.Location = new System.Drawing.Point(7, 20);
            this.labelRecentlyUsedServicesCount.Name = "labelRecentlyUsedServicesCount";
            this.labelRecentlyUsedServicesCount.Size = new System.Drawing.Size(276, 13);
            this.labelRecentlyUsedServicesCount.TabIndex = 0;
            this.labelRecentlyUsedServicesCount.Text = "Number of &displayed items in Recently Used Services list:";
            // 
            // groupBoxStartup
            // 
            this.groupBoxStartup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxStartup.Controls.Add(this.checkBoxStartupRestoreToolWindows);
            this.groupBoxStartup.Controls.Add(this.comboBoxWorkspaceFromFile);
            this.groupBoxStartup.Controls.Add(this.radioButtonStartupWorkspaceFromFile);
            this.groupBoxStartup.Controls.Add(this.checkBoxStartupMinimize);
            this.groupBoxStartup.Controls.Add(this.radioButtonStartupNone);
            this.groupBoxStartup.Controls.Add(this.radioButtonStartupLastEnvironment);
            this.groupBoxStartup.Controls.Add(this.radioButtonStartupStartPage);
            this.groupBoxStartup.Location = new System.Drawing.Point(0, 0);
            this.groupBoxStartup.Name = "groupBoxStartup";
            this.groupBoxStartup.Size = new System.Drawing.Size(492, 188);
            this.groupBoxStartup.TabIndex = 0;
            this.groupBoxStartup.TabStop = false;
            this.groupBoxStartup.Text = "Startup";
            // 
            // checkBoxStartupRestoreToolWindows
            // 
            this.checkBoxStartupRestoreToolWindows.AutoSize = true;
            this.checkBoxStartupRestoreToolWindows.Location = new System.Drawing.Point(26, 68);
            this.checkBoxStartupRestoreToolWindows.Name = "checkBoxStartupRestoreToolWindows";
            this.checkBoxStartupRestoreToolWindows.Size = new System.Drawing.Size(166, 17);
            this.checkBoxStartupRestoreToolWindows.TabIndex = 2;
            this.checkBoxStartupRestoreToolWindows.Text = "Restore tool window positions";
            this.checkBoxStartupRestoreToolWindows.UseVisualStyleBackColor = true;
            // 
            // comboBoxWorkspaceFromFile
            // 
            this.comboBoxWorkspaceFromFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxWorkspaceFromFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWorkspaceFromFile.FormattingEnabled = true;
            this.comboBoxWorkspaceFromFile.Location = new System.Drawing.Point(26, 139);
            this.comboBoxWorkspaceFromFile.Name = "comboBoxWorkspaceFromFile";
            this.comboBoxWorkspaceFromFile.Size = new System.Drawing.Size(460, 21);
            this.comboBoxWorkspaceFromFile.TabIndex = 5;
            // 
            // radioButtonStartupWorkspaceFromFile
            // 
            this.radioButtonStartupWorkspaceFromFile.AutoSize = true;
            this.radioButtonStartupWorkspaceFromFile.Location = new System.Drawing.Point(7, 116);
            this.radioButtonStartupWorkspaceFromFile.Name = "radioButtonStartupWorkspaceFromFile";
            this.radioButtonStartupWorkspaceFromFile.Size = new System.Drawing.Size(273, 17);
            this.radioButtonStartupWorkspaceFromFile.TabIndex = 4;
            this.radioButtonStartupWorkspaceFromFile.TabStop = true;
            this.radioButtonStartupWorkspaceFromFile.Text = "Start draderex.Client and restore the selected workspace:";
            this.radioButtonStartupWorkspaceFromFile.UseVisualStyleBackColor = true;
            this.radioButtonStartupWorkspaceFromFile.CheckedChanged += new System.EventHandler(this.radioButtonStartupWorkspaceFromFile_CheckedChanged);
            // 
            // checkBoxStartupMinimize
            // 
            this.checkBoxStartupMinimize.AutoSize = true;
            this.checkBoxStartupMinimize.Location = new System.Drawing.Point(7, 165);
            this.checkBoxStartupMinimize.Name = "checkBoxStartupMinimize";
            this.checkBoxStartupMinimize.Size = new System.Drawing.Size(180, 17);
            this.checkBoxStartupMinimize.TabIndex = 6;
            this.checkBoxStartupMinimize.Text = "Minimize main &window on startup";
            this.checkBoxStartupMinimize.UseVisualStyleBackColor = true;
            // 
            // radioButtonStartupNone
            // 
            this.radioButtonStartupNone.AutoSize = true;
            this.radioButtonStartupNone.Location = new System.Drawing.Point(7, 20);
            this.radioButtonStartupNone.Name = "radioButtonStartupNone";
            this.radioButtonStartupNone.Size = new System.Drawing.Size(227, 17);
            this.radioButtonStartupNone.TabIndex = 0;
            this.radioButtonStartupNone.TabStop = true;
            this.radioButtonStartupNone.Text = "Start draderex.Client with an &empty environment";
            this.radioButtonStartupNone.UseVisualStyleBackColor = true;
            this.radioButtonStartupNone.CheckedChanged += new System.EventHandler(this.radioButtonStartupNone_CheckedChanged);
            // 
            // radioButtonStartupLastEnvironment
            // 
            this.radioButtonStartupLastEnvironment.AutoSize = true;
            this.radioButtonStartupLastEnvironment.Location = new System.Drawing.Point(7, 92);
            this.radioButtonStartupLastEnvironment.Name = "radioButtonStartupLastEnvironment";
            this.radioButtonStartupLastEnvironment.Size = new System.Drawing.Size(226, 17);
            this.radioButtonStartupLastEnvironment.TabIndex = 3;
            this.radioButtonStartupLastEnvironment.TabStop = true;
            this.radioButtonStartupLastEnvironment.Text = "Start draderex.Client with &last used environment";
            this.radioButtonStartupLastEnvironment.UseVisualStyleBackColor = true;
            this.radioButtonStartupLastEnvironment.CheckedChanged += new System.EventHandler(this.radioButtonStartupLastService_CheckedChanged);
            // 
            // radioButtonStartupStartPage
            // 
            this.radioButtonStartupStartPage.AutoSize = true;
            this.radioButtonStartupStartPage.Location = new System.Drawing.Point(7, 44);
            this.radioButtonStartupStartPage.Name = "radioButtonStartupStartPage";
            this.radioButtonStartupStartPage.Size = new System.Drawing.Size(170, 17);
            this.radioButtonStartupStartPage.TabIndex = 1;
            this.radioButtonStartupStartPage.TabStop = true;
            this.radioButtonStartupStartPage.Text = "Start draderex.Client with &start page";
            this.radioButtonStartupStartPage.UseVisualStyleBackColor = true;
            this.radioButtonStartupStartPage.CheckedChanged += new System.EventHandler(this.radioButtonStartupStartPage_CheckedChanged);
            // 
            // groupBoxToolWindows
            // 
            this.groupBoxToolWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxToolWindows.Controls.Add(this.checkBoxReuseServiceWindowOnLink);
            this.groupBoxToolWindows.Controls.Add(this.radioButtonUseCurrentWindow);
            this.groupBoxToolWindows.Controls.Add(this.radioButtonOpenNewWindow);
            this.groupBoxToolWindows.Location = new System.Drawing.Point(0, 196);
            this.groupBoxToolWindows.Name = "groupBoxToolWindows";
            this.groupBoxToolWindows.Size = new System.Drawing.Size(493, 98);
            this.groupBoxToolWindows.TabIndex = 1;
            this.groupBoxToolWindows.TabStop = false;
            this.groupBoxToolWindows.Text = "Services Startup";
            // 
            // checkBoxReuseServiceWindowOnLink
            // 
            this.checkBoxReuseServiceWindowOnLink.AutoSize = true;
            this.checkBoxReuseServiceWindowOnLink.Location = new System.Drawing.Point(7, 68);
            this.checkBoxReuseServiceWindowOnLink.Name = "checkBoxReuseServiceWindowOnLink";
            this.checkBoxReuseServiceWindowOnLink.Size = new System.Drawing.Size(240, 17);
            this.checkBoxReuseServiceWindowOnLink.TabIndex = 2;
            this.checkBoxReuseServiceWindowOnLink.Text = "Reuse existing service window opening a link";
            this.checkBoxReuseServiceWindowOnLink.UseVisualStyleBackColor = true;
            // 
            // radioButtonUseCurrentWindow
            // 
            this.radioButtonUseCurrentWindow.AutoSize = true;
            this.radioButtonUseCurrentWindow.Location = new System.Drawing.Point(7, 44);
            this.radioButtonUseCurrentWindow.Name = "radioButtonUseCurrentWindow";
            this.radioButtonUseCurrentWindow.Size = new System.Drawing.Size(268, 17);
            this.radioButtonUseCurrentWindow.TabIndex = 1;
            this.radioButtonUseCurrentWindow.TabStop = true;
            this.radioButtonUseCurrentWindow.Text = "&Use active service window to launch a new service";
            this.radioButtonUseCurrentWindow.UseVisualStyleBackColor = true;
            // 
            // radioButtonOpenNewWindow
            // 
            this.radioButtonOpenNewWindow.AutoSize = true;
            this.radioButtonOpenNewWindow.Location = new System.Drawing.Point(7, 20);
            this.radioButtonOpenNewWindow.Name = "radioButtonOpenNewWindow";
            this.radioButtonOpenNewWindow.Size = new System.Drawing.Size(287, 17);
            this.radioButtonOpenNewWindow.TabIndex = 0;
            this.radioButtonOpenNewWindow.TabStop = true;
            this.radioButtonOpenNewWindow.Text = "&Create new window to launch a service (recommended)";
            this.radioButtonOpenNewWindow.UseVisualStyleBackColor = true;
            // 
            // GeneralSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxToolWindows);
            this.Controls.Add(this.groupBoxWindow);
            this.Controls.Add(this.groupBoxTheme);
            this.Controls.Add(this.groupBoxRecentlyUsedServices);
            this.Controls.Add(this.groupBoxStartup);
            this.Name = "GeneralSettingsControl";
            this.Size = new System.Drawing.Size(493, 515);
            this.groupBoxWindow.ResumeLayout(false);
            this.groupBoxWindow.PerformLayout();
            this.groupBoxTheme.ResumeLayout(false);
            this.groupBoxTheme.PerformLayout();
            this.groupBoxRecentlyUsedServices.ResumeLayout(false);
            this.groupBoxRecentlyUsedServices.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecentlyUsedServicesCount)).EndInit();
            this.groupBoxStartup.ResumeLayout(false);
            this.groupBoxStartup.PerformLayout();
            this.groupBoxToolWindows.ResumeLayout(false);
            this.groupBoxToolWindows.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
