using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using draderex.Menu.Core.Interfaces;
using Microsoft.Reporting.WinForms;
using static draderex.Menu.Core.Foundation.PlugIn;
using ViewerParameter = Microsoft.Reporting.WinForms.ReportParameter;

namespace draderex.ReportingServices
{
  /// <summary>
  /// MDI child that shows one dashboard: a server report in remote mode on the SSRS address. The
  /// link's parameters become report parameters, except "floating" and "contexttable". With
  /// "contexttable=&lt;table&gt;" the window follows the row of that table in its parent service
  /// window: the report parameter named like the table takes the row id.
  /// </summary>
  public class ReportingServicesForm : MdiChildFormBase
  {
    private static readonly string[] WindowParameters = new string[] { "floating", "contexttable" };

    private ReportViewer reportViewer;
    private ToolStrip toolStrip;
    private ToolStripButton buttonPrint;
    private Timer contextRefreshTimer;

    private string _reportName;
    private string _reportPath;
    private IDictionary<string, string> _linkParameters;

    public ReportingServicesForm(IntPtr hwndParent, bool floating, string url)
      : base(hwndParent, floating)
    {
      InitializeComponent();
      buttonPrint.Text = Properties.Resources.Print___;

      this.Address = DRADEREXSessionProxy.ExpandSystemEnvironment(url);
      var draderexUrl = DalreRel.Tools.LinkHelper.DraderexUrl.CreateEx(this.Address);
      _linkParameters = draderexUrl.Parameters;
      // A report server URL names the report path below the server; an amsrpt link names a
      // report in the folder of SSRS_BASE_ADDRESS.
      if (this.Address.StartsWith(ReportingServicesPlugIn.SsrsAddress, StringComparison.OrdinalIgnoreCase))
        _reportPath = this.Address.Split('?')[0].Substring(ReportingServicesPlugIn.SsrsBaseAddress.Length - 1);
      else
        _reportPath = ReportingServicesPlugIn.SsrsBasePath + draderexUrl.Service;
      _reportName = _reportPath.Substring(_reportPath.LastIndexOf('/') + 1);

      ContextParent = (hwndParent != IntPtr.Zero) ? hwndParent.ToString("X") : null;
      ContextTable = _linkParameters.ContainsKey("contexttable") ? _linkParameters["contexttable"] : null;
      ContextRecord = (ContextTable != null && _linkParameters.ContainsKey(ContextTable)) ? _linkParameters[ContextTable] : null;

      var caption = DRADEREXSessionProxy.GetDisplayName("amsrpt:" + _reportName);
      this.Text = string.Format("{0} ({1})", string.IsNullOrEmpty(caption) ? _reportName : caption, Properties.Resources.Dashboard);

      reportViewer.ProcessingMode = ProcessingMode.Remote;
      reportViewer.ServerReport.ReportServerUrl = new Uri(ReportingServicesPlugIn.SsrsBaseAddress);
      reportViewer.ServerReport.ReportPath = _reportPath;
      reportViewer.ServerReport.DisplayName = _reportName;
      // The backend's dashboard account signs on to the report server; without one the
      // process's own credentials apply.
      if (ReportingServicesPlugIn.SsrsSupportedByBackend)
        reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new NetworkCredential(DRADEREXSessionProxy.DashboardUserName, DRADEREXSessionProxy.DashboardPassword, DRADEREXSessionProxy.DashboardDomain);
      else
        reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = CredentialCache.DefaultCredentials;

      LoadReport();
    }

    public string ContextParent { get; private set; }
    public string ContextTable { get; private set; }
    public string ContextRecord { get; private set; }

    public bool ContextRefreshEnabled
    {
      get { return ReportingServicesPlugIn.DashboardContextRefresh && !string.IsNullOrEmpty(ContextTable); }
    }

    /// <summary>
    /// Saved report parameters are stored per report name for the user.
    /// </summary>
    private string SettingName
    {
      get { return "SSRS_PARAMETERS_" + _reportName.ToUpperInvariant(); }
    }

    /// <summary>
    /// The context parameter follows the parent window and is never saved.
    /// </summary>
    private string[] ParametersNotSaved
    {
      get { return (ContextTable != null) ? new string[] { ContextTable } : new string[0]; }
    }

    /// <summary>
    /// Saved parameters (unless the save mode is None) are overridden by the link's parameters.
    /// Only parameters the report declares are passed to the server.
    /// </summary>
    private void LoadReport()
    {
      var parameters = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
      if (ReportingServicesPlugIn.ParametersSaveMode != ReportingServicesPlugIn.ReportParametersSaveMode.None)
      {
        int version;
        var saved = ReportParameters.DeserializeReportParameters(DRADEREXSessionProxy.GetUserConfigParamRaw("RPT", SettingName), ParametersNotSaved, out version);
        if (saved != null)
          foreach (var parameter in saved)
            parameters[parameter.Key] = parameter.Value;
      }
      foreach (var parameter in _linkParameters.Where(p => !WindowParameters.Contains(p.Key, StringComparer.OrdinalIgnoreCase)))
        parameters[parameter.Key] = new string[] { Uri.UnescapeDataString(parameter.Value ?? string.Empty) };

      try
      {
        var declared = reportViewer.ServerReport.GetParameters().Select(p => p.Name).ToList();
        reportViewer.ServerReport.SetParameters(from p in parameters
                                                let name = declared.FirstOrDefault(d => string.Equals(d, p.Key, StringComparison.OrdinalIgnoreCase))
                                                where name != null
                                                select new ViewerParameter(name, p.Value));
      }
      catch (Exception ex)
      {
        // The viewer shows the server's error when it renders.
        DiagnosticsManager.LogError(ex);
      }
      reportViewer.RefreshReport();
    }

    /// <summary>
    /// Takes the row id of the context table into the report. The report is rendered again at
    /// once when the event asks for it, after the configured delay when auto refresh is on, and
    /// otherwise when the user refreshes it.
    /// </summary>
    public void UpdateContext(string record, bool autoRefresh)
    {
      ContextRecord = record;
      reportViewer.ServerReport.SetParameters(new ViewerParameter[] { new ViewerParameter(ContextTable, record) });
      contextRefreshTimer.Stop();
      if (autoRefresh)
        reportViewer.RefreshReport();
      else if (ReportingServicesPlugIn.DashboardContextAutoRefresh)
      {
        contextRefreshTimer.Interval = ReportingServicesPlugIn.DashboardContextAutoRefreshDelay;
        contextRefreshTimer.Start();
      }
    }

    private void contextRefreshTimer_Tick(object sender, EventArgs e)
    {
      contextRefreshTimer.Stop();
      reportViewer.RefreshReport();
    }

    private void SaveParameters()
    {
      var values = reportViewer.ServerReport.GetParameters().ToDictionary(p => p.Name, p => p.Values.ToArray());
      DRADEREXSessionProxy.SetUserConfigParamRaw("RPT", SettingName, ReportParameters.SerializeReportParameters(values, ParametersNotSaved), this.Text);
    }

    /// <summary>
    /// Parameters the user submits are saved in both save modes.
    /// </summary>
    private void reportViewer_ReportRefresh(object sender, CancelEventArgs e)
    {
      if (ReportingServicesPlugIn.ParametersSaveMode != ReportingServicesPlugIn.ReportParametersSaveMode.None)
        SaveParameters();
    }

    /// <summary>
    /// SaveAlways also keeps the values the dashboard was opened with.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      if (!e.Cancel && ReportingServicesPlugIn.ParametersSaveMode == ReportingServicesPlugIn.ReportParametersSaveMode.SaveAlways)
        SaveParameters();
    }

    private void buttonPrint_Click(object sender, EventArgs e)
    {
      var parameters = reportViewer.ServerReport.GetParameters().Where(p => p.Values.Count > 0).ToDictionary(p => p.Name, p => p.Values[0]);
      using (var dialog = new ReportingServicesPrintDialog(_reportName, ReportingServicesPlugIn.SsrsBaseAddress, _reportPath, parameters, false))
        dialog.ShowDialog(this);
    }

    #region Store()/Restore()

    public override bool CanStore
    {
      get { return true; }
    }

    protected override void Store(MdiChildPersistInfo persistInfo)
    {
      base.Store(persistInfo);
      persistInfo.Add("Address", this.Address);
    }

    public static IMdiChildForm Restore(MdiChildPersistInfo persistInfo)
    {
      var floating = bool.Parse(persistInfo["IsFloating"]);
      var form = new ReportingServicesForm(IntPtr.Zero, floating, persistInfo["Address"]);
      form.FloatingBounds = new Rectangle(int.Parse(persistInfo["FloatingLeft"]), int.Parse(persistInfo["FloatingTop"]), int.Parse(persistInfo["FloatingWidth"]), int.Parse(persistInfo["FloatingHeight"]));
      if (floating && form.FloatingBounds != Rectangle.Empty)
        form.Bounds = form.FloatingBounds;
      form.Show();
      return form;
    }

    #endregion

    protected override string StringResourceName
    {
      get { return null; }
    }

    protected override string XmlMenuResourceName
    {
      get { return null; }
    }

    private void InitializeComponent()
    {
      this.reportViewer = new Microsoft.Reporting.WinForms.ReportViewer();
      this.toolStrip = new System.Windows.Forms.ToolStrip();
      this.buttonPrint = new System.Windows.Forms.ToolStripButton();
      this.contextRefreshTimer = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // reportViewer
      // 
      this.reportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.reportViewer.Name = "reportViewer";
      this.reportViewer.ReportRefresh += new System.ComponentModel.CancelEventHandler(this.reportViewer_ReportRefresh);
      // 
      // toolStrip
      // 
      this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip.Items.Add(this.buttonPrint);
      this.toolStrip.Name = "toolStrip";
      // 
      // buttonPrint
      // 
      this.buttonPrint.Image = Properties.Resources.book_reportHS;
      this.buttonPrint.Name = "buttonPrint";
      this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
      // 
      // contextRefreshTimer
      // 
      this.contextRefreshTimer.Tick += new System.EventHandler(this.contextRefreshTimer_Tick);
      // 
      // ReportingServicesForm
      // 
      this.ClientSize = new System.Drawing.Size(800, 600);
      this.Controls.Add(this.reportViewer);
      this.Controls.Add(this.toolStrip);
      this.Name = "ReportingServicesForm";
      this.ResumeLayout(false);
    }
  }
}
