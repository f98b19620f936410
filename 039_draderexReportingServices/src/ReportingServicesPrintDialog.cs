/*
 * Dialog that shows a server report in print layout and lets the user print it. The constructor
 * sets the report server, path, display name and any parameters on a ReportViewer in remote mode.
 * The Load handler then fetches the report and sets the window caption from the report's display
 * name. The Print button opens the viewer's print dialog, and Close or Escape shuts the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace draderex.ReportingServices
{
  public class ReportingServicesPrintDialog : Form
  {
    private IContainer components;
    private ReportViewer reportViewer;
    private Button buttonPrint;
    private Button buttonClose;

    public ReportingServicesPrintDialog(string reportName, string reportServer, string reportPath, Dictionary<string, string> parameters, bool showParameters)
    {
      // InitializeComponent, which runs next, overwrites this with its own "Print Report" text;
      // the Load handler sets the caption again.
      this.Text = string.Format(Properties.Resources.Print__0_, reportName);
      this.Icon = PlugIn.MdiParentForm.Icon;

      InitializeComponent();

      buttonClose.Text = Properties.Resources.Close;
      buttonPrint.Text = Properties.Resources.Print___;

      reportViewer.ShowParameterPrompts = showParameters;
      reportViewer.ShowRefreshButton = false;
      reportViewer.ShowFindControls = false;
      reportViewer.ZoomMode = ZoomMode.FullPage;

      reportViewer.ProcessingMode = ProcessingMode.Remote;
      // new Uri throws UriFormatException for a malformed or relative server address.
      reportViewer.ServerReport.ReportServerUrl = new Uri(reportServer);
      reportViewer.ServerReport.ReportPath = reportPath;
      reportViewer.ServerReport.DisplayName = reportName;

      // A null or empty dictionary leaves the report's own defaults in place; otherwise each entry
      // becomes a single-value parameter.
      if (parameters != null && parameters.Count > 0)
      {
        var reportParameters = new List<Microsoft.Reporting.WinForms.ReportParameter>();
        foreach (var entry in parameters)
          reportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter(entry.Key, entry.Value));
        reportViewer.ServerReport.SetParameters(reportParameters);
      }

      reportViewer.SetDisplayMode(DisplayMode.PrintLayout);
    }

    private void ReportingServicesPrintDialog_Load(object sender, EventArgs e)
    {
      // The report is fetched here, when the form loads, and not in the constructor.
      this.reportViewer.RefreshReport();
      // With an empty report name the caption keeps the designer's "Print Report".
      if (this.reportViewer.ServerReport != null && !string.IsNullOrEmpty(this.reportViewer.ServerReport.DisplayName))
        this.Text = string.Format(Properties.Resources.Print__0_, this.reportViewer.ServerReport.DisplayName);
    }

    private void buttonPrint_Click(object sender, EventArgs e)
    {
      reportViewer.PrintDialog();
    }

    private void buttonClose_Click(object sender, EventArgs e)
    {
      // buttonClose is also the CancelButton with DialogResult Cancel, so Escape closes the dialog
      // and a modal ShowDialog returns Cancel.
      this.Close();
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.reportViewer = new Microsoft.Reporting.WinForms.ReportViewer();
      this.buttonPrint = new System.Windows.Forms.Button();
      this.buttonClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // reportViewer
      // 
      this.reportViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.reportViewer.Location = new System.Drawing.Point(0, 0);
      this.reportViewer.Name = "reportViewer";
      this.reportViewer.Size = new System.Drawing.Size(713, 625);
      this.reportViewer.TabIndex = 0;
      // 
      // buttonPrint
      // 
      this.buttonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonPrint.Location = new System.Drawing.Point(728, 556);
      this.buttonPrint.Name = "buttonPrint";
      this.buttonPrint.Size = new System.Drawing.Size(75, 23);
      this.buttonPrint.TabIndex = 1;
      this.buttonPrint.Text = "&Print...";
      this.buttonPrint.UseVisualStyleBackColor = true;
      this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonClose.Location = new System.Drawing.Point(728, 585);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(75, 23);
      this.buttonClose.TabIndex = 2;
      this.buttonClose.Text = "&Close";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // ReportingServicesPrintDialog
      // 
      this.AcceptButton = this.buttonPrint;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonClose;
      this.ClientSize = new System.Drawing.Size(815, 620);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.buttonPrint);
      this.Controls.Add(this.reportViewer);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ReportingServicesPrintDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Print Report";
      this.Load += new System.EventHandler(this.ReportingServicesPrintDialog_Load);
      this.ResumeLayout(false);

    }

    #endregion


  }
}
