using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Style
{
    /// <seealso cref="System.Windows.Forms.UserControl"/>
    public class StyleSettingsControl
        : UserControl
    {
        #region Input Form Controls

        private GroupBox groupBoxTheme;

        private RadioButton radioButtonClassicDRADEREX;

        private RadioButton radioButtonOffice2007;

        private CheckBox checkBoxHighContrastDisplay;

        #endregion  // Input Form Controls

        /// <summary>
        /// Constructor
        /// </summary>
        public StyleSettingsControl()
        {
            this.InitializeComponent();

            this.groupBoxTheme.Text = PlugIns.Properties.Resources.Theme;
            this.radioButtonOffice2007.Text = PlugIns.Properties.Resources.Current_draderex_Theme;
            this.radioButtonClassicDRADEREX.Text = PlugIns.Properties.Resources.Classic__draderex_4_x___grey_;
            this.checkBoxHighContrastDisplay.Text = PlugIns.Properties.Resources.Enable_high_contrast_display;

            if (draderex.Menu.Core.Foundation.PlugIn.MdiManager.LegacyUIEnabled || draderex.Menu.Core.Foundation.PlugIn.MdiManager.FaceliftUIEnabled)
            {
                groupBoxTheme.Height -= 20;
                checkBoxHighContrastDisplay.Visible = false;
            }
        }

        #region Public Methods

        /// <summary />
        public StyleLoader.UserSelectedStyle SelectedStyle
        {
            get
            {
                return this.radioButtonClassicDRADEREX.Checked ? StyleLoader.UserSelectedStyle.ClassicDRADEREX :
                    StyleLoader.UserSelectedStyle.Default;
            }

            set
            {
                if (value == StyleLoader.UserSelectedStyle.ClassicDRADEREX)
                {
                    this.radioButtonClassicDRADEREX.Checked = true;
                    this.radioButtonOffice2007.Checked = false;
                }
                else
                {
                    this.radioButtonClassicDRADEREX.Checked = false;
                    this.radioButtonOffice2007.Checked = true;
                }
            }
        }

        public bool HighContrastDisplayEnabled
        {
            get
            {
                return this.checkBoxHighContrastDisplay.Checked;
            }

            set
            {
                this.checkBoxHighContrastDisplay.Checked = value;
            }
        }
        #endregion  // Public Methods

        #region Windows Form Designer generated code

        // Disposes of designer-controlled objects for this instance.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        // Creates and initializes designer-controlled objects for this instance.
        private void InitializeComponent()
        {
            this.groupBoxTheme = new System.Windows.Forms.GroupBox();
            this.radioButtonClassicDRADEREX = new System.Windows.Forms.RadioButton();
            this.radioButtonOffice2007 = new System.Windows.Forms.RadioButton();
            this.checkBoxHighContrastDisplay = new System.Windows.Forms.CheckBox();
            this.groupBoxTheme.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTheme
            // 
            this.groupBoxTheme.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBoxTheme.Controls.Add(this.checkBoxHighContrastDisplay);
            this.groupBoxTheme.Controls.Add(this.radioButtonClassicDRADEREX);
            this.groupBoxTheme.Controls.Add(this.radioButtonOffice2007);
            this.groupBoxTheme.Location = new System.Drawing.Point(0, 0);
            this.groupBoxTheme.Name = "groupBoxTheme";
            this.groupBoxTheme.Size = new System.Drawing.Size(491, 91);
            this.groupBoxTheme.TabIndex = 0;
            this.groupBoxTheme.TabStop = false;
            this.groupBoxTheme.Text = "Theme";
            // 
            // radioButtonClassicDRADEREX
            // 
            this.radioButtonClassicDRADEREX.AutoSize = true;
            this.radioButtonClassicDRADEREX.Location = new System.Drawing.Point(7, 43);
            this.radioButtonClassicDRADEREX.Name = "radioButtonClassicDRADEREX";
            this.radioButtonClassicDRADEREX.Size = new System.Drawing.Size(90, 17);
            this.radioButtonClassicDRADEREX.TabIndex = 1;
            this.radioButtonClassicDRADEREX.TabStop = true;
            this.radioButtonClassicDRADEREX.Text = "draderex 4.x (gray)";
            this.radioButtonClassicDRADEREX.UseVisualStyleBackColor = true;
            // 
            // radioButtonOffice2007
            // 
            this.radioButtonOffice2007.AutoSize = true;
            this.radioButtonOffice2007.Location = new System.Drawing.Point(7, 20);
            this.radioButtonOffice2007.Name = "radioButtonOffice2007";
            this.radioButtonOffice2007.Size = new System.Drawing.Size(91, 17);
            this.radioButtonOffice2007.TabIndex = 0;
            this.radioButtonOffice2007.TabStop = true;
            this.radioButtonOffice2007.Text = "draderex 5.0 (blue)";
            this.radioButtonOffice2007.UseVisualStyleBackColor = true;
            // 
            // checkBoxHighContrastDisplay
            // 
            this.checkBoxHighContrastDisplay.AutoSize = true;
            this.checkBoxHighContrastDisplay.Location = new System.Drawing.Point(7, 67);
            this.checkBoxHighContrastDisplay.Name = "checkBoxHighContrastDisplay";
            this.checkBoxHighContrastDisplay.Size = new System.Drawing.Size(158, 17);
            this.checkBoxHighContrastDisplay.TabIndex = 2;
            this.checkBoxHighContrastDisplay.Text = "Enable high contrast display";
            this.checkBoxHighContrastDisplay.UseVisualStyleBackColor = true;
            // 
            // StyleSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTheme);
            this.Name = "StyleSettingsControl";
            this.Size = new System.Drawing.Size(492, 93);
            this.groupBoxTheme.ResumeLayout(false);
            this.groupBoxTheme.PerformLayout();
            this.ResumeLayout(false);

        }

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
