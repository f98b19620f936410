/*
 * Settings page with three radio buttons for the report parameter save mode. The plugin writes the
 * stored mode into ParametersSaveMode when the page is opened or changes are discarded, and reads
 * it back when changes are applied. Because the buttons share one group box, checking one clears
 * the others.
 */
using System.ComponentModel;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;

namespace draderex.ReportingServices
{
  public class ReportingServicesSettingsControl : UserControl
  {
    private IContainer components;
    private GroupBox groupBoxReportingServices;
    private RadioButton radioButtonSaveReportParametersAutomatic;
    private RadioButton radioButtonSaveReportParametersUser;
    private RadioButton radioButtonSaveReportParametersNone;

    public ReportingServicesSettingsControl()
    {
      InitializeComponent();
      // The localized texts replace the designer defaults, so they must be assigned after
      // InitializeComponent.
      groupBoxReportingServices.Text = draderex.ReportingServices.Properties.Resources.Reporting_Services;

      radioButtonSaveReportParametersNone.Text = draderex.ReportingServices.Properties.Resources.Don_t_save_and_restore_report_parameters;
      radioButtonSaveReportParametersUser.Text = draderex.ReportingServices.Properties.Resources.Save_report_parameters_on_user_action;
      radioButtonSaveReportParametersAutomatic.Text = draderex.ReportingServices.Properties.Resources.Save_report_parameters_automatically;
    }

    public ReportingServicesPlugIn.ReportParametersSaveMode ParametersSaveMode
    {
      get
      {
        // None is checked first, then Automatic; anything else, including no button checked, reads
        // as Default (SaveOnUser).
        if (radioButtonSaveReportParametersNone.Checked)
          return ReportingServicesPlugIn.ReportParametersSaveMode.None;
        if (radioButtonSaveReportParametersAutomatic.Checked)
          return ReportingServicesPlugIn.ReportParametersSaveMode.SaveAlways;
        return ReportingServicesPlugIn.ReportParametersSaveMode.Default;
      }
      set
      {
        // Each button is set by equality, so a defined mode checks exactly one button. An
        // undefined value such as (ReportParametersSaveMode)7 leaves all three unchecked, and the
        // getter then reports Default.
        radioButtonSaveReportParametersNone.Checked = (value == ReportingServicesPlugIn.ReportParametersSaveMode.None);
        radioButtonSaveReportParametersUser.Checked = (value == ReportingServicesPlugIn.ReportParametersSaveMode.Default);
        radioButtonSaveReportParametersAutomatic.Checked = (value == ReportingServicesPlugIn.ReportParametersSaveMode.SaveAlways);
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupBoxReportingServices = new System.Windows.Forms.GroupBox();
      this.radioButtonSaveReportParametersAutomatic = new System.Windows.Forms.RadioButton();
      this.radioButtonSaveReportParametersUser = new System.Windows.Forms.RadioButton();
      this.radioButtonSaveReportParametersNone = new System.Windows.Forms.RadioButton();
      this.groupBoxReportingServices.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxReportingServices
      // 
      this.groupBoxReportingServices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxReportingServices.Controls.Add(this.radioButtonSaveReportParametersAutomatic);
      this.groupBoxReportingServices.Controls.Add(this.radioButtonSaveReportParametersUser);
      this.groupBoxReportingServices.Controls.Add(this.radioButtonSaveReportParametersNone);
      this.groupBoxReportingServices.Location = new System.Drawing.Point(0, 0);
      this.groupBoxReportingServices.Name = "groupBoxReportingServices";
      this.groupBoxReportingServices.Size = new System.Drawing.Size(366, 102);
      this.groupBoxReportingServices.TabIndex = 0;
      this.groupBoxReportingServices.TabStop = false;
      this.groupBoxReportingServices.Text = "Reporting Services";
      // 
      // radioButtonSaveReportParametersAutomatic
      // 
      this.radioButtonSaveReportParametersAutomatic.AutoSize = true;
      this.radioButtonSaveReportParametersAutomatic.Location = new System.Drawing.Point(7, 68);
      this.radioButtonSaveReportParametersAutomatic.Name = "radioButtonSaveReportParametersAutomatic";
      this.radioButtonSaveReportParametersAutomatic.Size = new System.Drawing.Size(199, 17);
      this.radioButtonSaveReportParametersAutomatic.TabIndex = 2;
      this.radioButtonSaveReportParametersAutomatic.TabStop = true;
      this.radioButtonSaveReportParametersAutomatic.Text = "Save report parameters automatically";
      this.radioButtonSaveReportParametersAutomatic.UseVisualStyleBackColor = true;
      // 
      // radioButtonSaveReportParametersUser
      // 
      this.radioButtonSaveReportParametersUser.AutoSize = true;
      this.radioButtonSaveReportParametersUser.Location = new System.Drawing.Point(7, 44);
      this.radioButtonSaveReportParametersUser.Name = "radioButtonSaveReportParametersUser";
      this.radioButtonSaveReportParametersUser.Size = new System.Drawing.Size(205, 17);
      this.radioButtonSaveReportParametersUser.TabIndex = 1;
      this.radioButtonSaveReportParametersUser.TabStop = true;
      this.radioButtonSaveReportParametersUser.Text = "Save report parameters on user action";
      this.radioButtonSaveReportParametersUser.UseVisualStyleBackColor = true;
      // 
      // radioButtonSaveReportParametersNone
      // 
      this.radioButtonSaveReportParametersNone.AutoSize = true;
      this.radioButtonSaveReportParametersNone.Location = new System.Drawing.Point(7, 20);
      this.radioButtonSaveReportParametersNone.Name = "radioButtonSaveReportParametersNone";
      this.radioButtonSaveReportParametersNone.Size = new System.Drawing.Size(217, 17);
      this.radioButtonSaveReportParametersNone.TabIndex = 0;
      this.radioButtonSaveReportParametersNone.TabStop = true;
      this.radioButtonSaveReportParametersNone.Text = "Don\'t save and restore report parameters";
      this.radioButtonSaveReportParametersNone.UseVisualStyleBackColor = true;
      // 
      // ReportingServicesSettingsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBoxReportingServices);
      this.Name = "ReportingServicesSettingsControl";
      this.Size = new System.Drawing.Size(366, 103);
      this.groupBoxReportingServices.ResumeLayout(false);
      this.groupBoxReportingServices.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

  }
}
