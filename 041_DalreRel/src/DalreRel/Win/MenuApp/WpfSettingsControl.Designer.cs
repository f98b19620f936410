namespace DalreRel.Win.MenuApp
{
    /// <seealso cref="System.Windows.Forms.UserControl"/>
    public class WpfSettingsControl : System.Windows.Forms.UserControl
    {
        #region Input Form Controls

        private System.Windows.Forms.GroupBox groupBoxRenderMode;

        private System.Windows.Forms.CheckBox checkBoxDisableGPUHardwareAcceleration;

        #endregion  // Input Form Controls

        public WpfSettingsControl()
        {
            InitializeComponent();

            groupBoxRenderMode.Text = PlugIns.Properties.Resources.RenderMode;

            checkBoxDisableGPUHardwareAcceleration.Text = PlugIns.Properties.Resources.DisableGPUHardwareAcceleration;
        }

        #region Public Properties

        public bool RenderModeEnabled
        {
            get
            {
                return groupBoxRenderMode.Enabled;
            }

            set
            {
                groupBoxRenderMode.Enabled = value;
            }
        }

        public bool GPUHardwareAccelerationDisabled
        {
            get
            {
                return checkBoxDisableGPUHardwareAcceleration.Checked;
            }

            set
            {
                checkBoxDisableGPUHardwareAcceleration.Checked = value;
            }
        }

        #endregion  // Public Properties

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DalreRel.Win.MenuApp.WpfSettingsControl));
            this.groupBoxRenderMode = new System.Windows.Forms.GroupBox();
            this.checkBoxDisableGPUHardwareAcceleration = new System.Windows.Forms.CheckBox();
            this.groupBoxRenderMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxRenderMode
            // 
            resources.ApplyResources(this.groupBoxRenderMode, "groupBoxRenderMode");
            this.groupBoxRenderMode.Controls.Add(this.checkBoxDisableGPUHardwareAcceleration);
            this.groupBoxRenderMode.Name = "groupBoxRenderMode";
            this.groupBoxRenderMode.TabStop = false;
            // 
            // checkBoxDisableGPUHardwareAcceleration
            // 
            resources.ApplyResources(this.checkBoxDisableGPUHardwareAcceleration, "checkBoxDisableGPUHardwareAcceleration");
            this.checkBoxDisableGPUHardwareAcceleration.Name = "checkBoxDisableGPUHardwareAcceleration";
            this.checkBoxDisableGPUHardwareAcceleration.UseVisualStyleBackColor = true;
            // 
            // WpfSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxRenderMode);
            this.Name = "WpfSettingsControl";
            this.groupBoxRenderMode.ResumeLayout(false);
            this.groupBoxRenderMode.PerformLayout();
            this.ResumeLayout(false);

        }

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
