using System;
using System.Collections.Generic;
using System.Linq;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using System.Windows.Forms;
using static draderex.Menu.Core.Foundation.PlugIn;
using System.Drawing;
using System.Security;

namespace draderex.ReportingServices
{
  [PlugInCreateDependingAttribute(typeof(ExternalSystemDocumentProtocolHandler))]
  public class ReportingServicesPlugIn : IPlugIn, IDocumentProtocolHandler, IDocumentProtocolCaptionHandler, IDocumentProtocolReconfigurationHandler, IMdiChildFormRestoreManager, IExternalEventProcessor, ISettingsSupported
  {
    /// <summary>
    /// The null state means the value has not been read yet; once set, the first value is kept for
    /// the rest of the process.
    /// </summary>
    private static bool? _dashboardContextRefresh;
    private static bool? _dashboardContextAutoRefresh;
    private static int? _dashboardContextAutoRefreshDelay;

    /// <summary>
    /// A null value means not yet computed; each address is built once by its property below.
    /// </summary>
    private static string _baseAddress;
    private static string _ssrsAddress;

    /// <summary>
    /// Cached after the first GetImage call, so the DPI-based choice is made only once.
    /// </summary>
    private Bitmap _shortcutImage;
    private ReportingServicesSettingsControl _reportingServicesSettingsControl;

    public static bool SsrsSupportedByBackend
    {
      // When this is false, CanAccess allows every handled address and the settings page is
      // neither shown nor persisted.
      get { return !string.IsNullOrEmpty(PlugIn.DRADEREXSessionProxy.DashboardUserName); }
    }
    public static bool DashboardContextRefresh
    {
      get
      {
        if (!_dashboardContextRefresh.HasValue)
          _dashboardContextRefresh = PlugIn.DRADEREXSessionProxy.GetConfigParamBool("RPT", "DASHBOARD_KONTEXT_AKTUALISIEREN", false);
        return _dashboardContextRefresh.Value;
      }
    }
    public static bool DashboardContextAutoRefresh
    {
      get
      {
        // Derived from the delay: a delay of 30 gives true, while 0, a negative number or
        // unparsable text gives false.
        if (!_dashboardContextAutoRefresh.HasValue)
          _dashboardContextAutoRefresh = (DashboardContextAutoRefreshDelay > 0);
        return _dashboardContextAutoRefresh.Value;
      }
    }
    public static int DashboardContextAutoRefreshDelay
    {
      get
      {
        if (!_dashboardContextAutoRefreshDelay.HasValue)
        {
          var val = 0;
          // On parse failure TryParse sets val to 0, so a non-numeric config value caches a delay
          // of 0 and disables auto refresh.
          Int32.TryParse(PlugIn.DRADEREXSessionProxy.GetConfigParam("RPT", "DASHBOARD_KONTEXT_AUTO_AKTUALISIEREN", "0"), out val);
          _dashboardContextAutoRefreshDelay = val;
        }
        return _dashboardContextAutoRefreshDelay.Value;
      }
    }
    public static string BaseAddress
    {
      get
      {
        if (_baseAddress == null)
          _baseAddress = PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment("amsrpt://%BackendAlias%/%ClientAlias%");
        return _baseAddress;
      }
    }
    public static string SsrsAddress
    {
      get
      {
        if (_ssrsAddress == null)
        {
          _ssrsAddress = PlugIn.DRADEREXSessionProxy.GetConfigParam("", "SSRS_BASE_ADDRESS", "");
          // The configured value may contain environment placeholders, so it is expanded before
          // the empty check and the trailing-slash check.
          _ssrsAddress = PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(_ssrsAddress);
          if (string.IsNullOrWhiteSpace(_ssrsAddress))
            _ssrsAddress = @"http://localhost/reportserver/";
          // A trailing slash is required for the prefix match in CanHandleProtocol and for the
          // slash counting in SsrsBaseAddress.
          if (!_ssrsAddress.EndsWith("/"))
            _ssrsAddress += "/";
        }
        return _ssrsAddress;
      }
    }
    public static string SsrsBaseAddress
    {
      get
      {
        var str = SsrsAddress;
        int i = 0, j = 0;
        do
        {
          i = str.IndexOf('/', i + 1);
          ++j;
          if (j == 4 && i >= 0)
            return str.Substring(0, i + 1);
        } while (i >= 0);
        return str;
      }
    }
    public static string SsrsBasePath
    {
      get
      {
        var str = SsrsAddress;
        var base_addr = SsrsBaseAddress;
        if (str.Length > base_addr.Length)
          return str.Substring(base_addr.Length - 1);
        return "/";
      }
    }
    public bool CanAccess(string url)
    {
      if (!CanNavigate(url))
        return false;

      if (url.StartsWith("amsrpt://./", StringComparison.OrdinalIgnoreCase))
        url = BaseAddress + "/" + url.Substring(11);

      if (!SsrsSupportedByBackend)
        return true;
      
      // The report name taken from the rewritten address, prefixed with "amsrpt:", must appear
      // among the session's startable services; the comparison ignores case.
      return PlugIn.DRADEREXSessionProxy.StartableServices.Contains("amsrpt:" + ReportParameters.GetReportName(url), StringComparer.InvariantCultureIgnoreCase);
    }
    public bool CanHandleProtocol(string url)
    {
      // Placeholders are expanded before the prefix tests, so a URL written with aliases still
      // matches. The relative form is accepted without expansion, and blank input is rejected.
      return !string.IsNullOrWhiteSpace(url) &&
        (PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(url).StartsWith(BaseAddress, StringComparison.OrdinalIgnoreCase) ||
        PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(url).StartsWith(SsrsAddress, StringComparison.OrdinalIgnoreCase) ||
        url.StartsWith("amsrpt://./", StringComparison.OrdinalIgnoreCase));
    }
    public bool CanNavigate(string url)
    {
      return CanHandleProtocol(url);
    }
    public IMdiChildForm Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
    {
      if (!CanNavigate(url))
        throw new InvalidOperationException(string.Format(Properties.Resources.Can_not_navigate_to__0__, url));

      if (url.StartsWith("amsrpt://./", StringComparison.OrdinalIgnoreCase))
        url = BaseAddress + "/" + url.Substring(11);

      // An existing window is reused only when the environment enables it, a new or main window is
      // requested, and the session version is at least 4.2. Otherwise a new form is always
      // created.
      if (PlugIn.EnvironmentInfo.ReuseServiceWindowOnLink)
      {
        if (flags.HasFlag(BrowserNavigateFlag.NewWindow) || flags.HasFlag(BrowserNavigateFlag.MainWindow))
        {
          if (PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0))
          {
            var active = GetInstanceForReconfiguration(url);
            if (active != null)
            {
              active.Activate();
              return active;
            }
          }
        }
      }

      var isPopup = false;
      try
      {
        var draderexUrl = DalreRel.Tools.LinkHelper.DraderexUrl.CreateEx(url);
        // The report opens as a popup only when the "floating" parameter equals "True", ignoring
        // case. A parse error is logged and the report then opens as a normal child.
        isPopup = draderexUrl.Parameters != null && draderexUrl.Parameters.ContainsKey("floating") && string.Equals(draderexUrl.Parameters["floating"], bool.TrueString, StringComparison.OrdinalIgnoreCase);
      }
      catch (Exception ex)
      {
        PlugIn.DiagnosticsManager.LogError(string.Format("Error parsing url '{0}':\r\n{1}", url, ex));
      }

      if (PlugIn.MdiParentForm.Form.InvokeRequired)
        System.Diagnostics.Debugger.Break();

      var result = new ReportingServicesForm(hwndParent, isPopup, url);
      result.Show();

      return result;
    }
    public Image GetImage(string url)
    {
      if (_shortcutImage == null)
      {
        // Sessions from version 9.5 on get an icon sized to the display scale. If the scale maps
        // to no listed size, the result stays null and the choice is retried on the next call.
        if (PlugIn.DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
        {
          switch (DpiHelper.GetImagePixelsByScaleFactor(DpiHelper.GetDisplayScaleFactor(IntPtr.Zero)))
          {
            case DpiHelper.ImagePixelsEnum.Pixels16:
              _shortcutImage = Properties.Resources.Dashboard_16;
              break;
            case DpiHelper.ImagePixelsEnum.Pixels24:
              _shortcutImage = Properties.Resources.Dashboard_24;
              break;
            case DpiHelper.ImagePixelsEnum.Pixels32:
              _shortcutImage = Properties.Resources.Dashboard_32;
              break;
          }
        }
        else
          _shortcutImage = Properties.Resources.DashboardIcon;
      }
      return _shortcutImage;
    }

    public string PrettyPrintAddressCaption(string caption, string url, PrettyPrintMode mode)
    {
      // Info mode keeps the caption as it is; other modes append the Dashboard resource text in
      // parentheses, as in "Sales (Dashboard)".
      if (mode == Menu.Core.Interfaces.PrettyPrintMode.Info)
        return caption;
      else
        return string.Format("{0} ({1})", caption, Properties.Resources.Dashboard);
    }
    public IMdiChildForm GetInstanceForReconfiguration(string url)
    {
      // Returns the first open report form whose address equals the expanded URL, ignoring case,
      // or null if there is none.
      return PlugIn.MdiManager.AllChildForms.OfType<ReportingServicesForm>().FirstOrDefault(rsf => string.Equals(rsf.Address, PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(url), StringComparison.InvariantCultureIgnoreCase));
    }

    IMdiChildForm IMdiChildFormRestoreManager.Restore(MdiChildPersistInfo persistInfo)
    {
      // Persist info for any other form type is declined with null.
      if (persistInfo == null || persistInfo.Type != typeof(ReportingServicesForm).FullName)
        return null;

      return ReportingServicesForm.Restore(persistInfo);
    }

    bool ISettingsSupported.PersistSettingsSupported { get { return SsrsSupportedByBackend; } }
    /// <summary>
    /// Default is an alias of SaveOnUser, so both names denote the same value.
    /// </summary>
    public enum ReportParametersSaveMode
    {
      None,
      SaveOnUser, Default = SaveOnUser,
      SaveAlways
    }
    /// <summary>
    /// Static and shared by all instances; set by Load and by ApplyUIChanges.
    /// </summary>
    public static ReportParametersSaveMode ParametersSaveMode { get; private set; }
    void ISettingsSupported.Load(Dictionary<string, string> settings)
    {
      ReportingServicesPlugIn.ReportParametersSaveMode mode;
      // A missing key, empty text or an unknown name falls back to Default. The parse is
      // case-sensitive, so "savealways" gives Default, but numeric text such as "2" parses to
      // SaveAlways.
      if (settings.ContainsKey("ParametersSaveMode") && !string.IsNullOrEmpty(settings["ParametersSaveMode"]) && Enum.TryParse(settings["ParametersSaveMode"], out mode))
        ParametersSaveMode = mode;
      else
        ParametersSaveMode = ReportParametersSaveMode.Default;
    }
    Dictionary<string, string> ISettingsSupported.Save()
    {
      // Writes the name of the current mode under the same key that Load reads.
      return new Dictionary<string, string>() { { "ParametersSaveMode", ParametersSaveMode.ToString() } };
    }
    bool ISettingsSupported.UIControlSupported { get { return SsrsSupportedByBackend; } }
    Control ISettingsSupported.UIControl
    {
      get
      {
        // A disposed control is replaced, and the stored mode is then loaded into it so the page
        // opens showing the current setting.
        if (_reportingServicesSettingsControl == null || _reportingServicesSettingsControl.IsDisposed)
          _reportingServicesSettingsControl = new ReportingServicesSettingsControl();
        _DiscardUIChanges();
        return _reportingServicesSettingsControl;
      }
    }
    string ISettingsSupported.UIControlCaption
    {
      get { return draderex.ReportingServices.Properties.Resources.Reporting_Services; }
    }
    System.Drawing.Image ISettingsSupported.UIControlIcon
    {
      get { return draderex.ReportingServices.Properties.Resources.book_reportHS; }
    }
    int ISettingsSupported.UIControlMergeOrder
    {
      get { return 30; }
    }
    void ISettingsSupported.ApplyUIChanges()
    {
      if (_reportingServicesSettingsControl != null)
      {
        // Either branch leaves the plugin mode equal to the control's selection, because Default
        // and SaveOnUser are the same value.
        if (ParametersSaveMode == ReportParametersSaveMode.Default && _reportingServicesSettingsControl.ParametersSaveMode.ToString() == ReportParametersSaveMode.Default.ToString())
          ParametersSaveMode = ReportParametersSaveMode.Default;
        else
          ParametersSaveMode = _reportingServicesSettingsControl.ParametersSaveMode;
      }
    }
    void ISettingsSupported.DiscardUIChanges()
    {
      _DiscardUIChanges();
    }
    /// <summary>
    /// Resets the radio buttons to the stored mode. A disposed control is dropped so that the next
    /// UIControl call builds a new one.
    /// </summary>
    void _DiscardUIChanges()
    {
      if (_reportingServicesSettingsControl != null)
      {
        _reportingServicesSettingsControl.ParametersSaveMode = ParametersSaveMode;
        if (_reportingServicesSettingsControl.IsDisposed)
          _reportingServicesSettingsControl = null;
      }
    }

    bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
    {
      // Events are ignored unless the RPT dashboard refresh flag is configured; event names are
      // matched in lower case.
      if (eventData != null && ReportingServicesPlugIn.DashboardContextRefresh)
      {
        var ev = eventData.Event;
        if (!string.IsNullOrEmpty(ev))
        {
          switch (ev.ToLower())
          {
            case "rowchanged":
            case "tablechanged":
            case "servicecontextrefresh":
              var contextParent = (string)eventData["handle"];
              // The "0x" prefix is stripped, so a handle of "0x1A2B" is compared with the forms'
              // ContextParent as "1A2B".
              if (contextParent != null && contextParent.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                contextParent = contextParent.Substring(2);
              var contextRecord = (string)eventData["rowid"];
              var contextTable = (string)eventData["table"];
              bool contextAutoRefresh;
              // A missing or unparsable refresh value counts as false.
              if (!bool.TryParse((string)eventData["refresh"], out contextAutoRefresh))
                contextAutoRefresh = false;

              // A form is updated only if it has context refresh enabled and its parent and table
              // match, ignoring case. It must also have forced refresh requested or a different
              // current record, so a repeated event for the same record without refresh=true is
              // skipped.
              foreach (var form in PlugIn.MdiManager.AllChildForms.OfType<ReportingServicesForm>().Where(f => f.ContextRefreshEnabled && string.Equals(f.ContextParent, contextParent, StringComparison.OrdinalIgnoreCase) && string.Equals(f.ContextTable, contextTable, StringComparison.OrdinalIgnoreCase) && (contextAutoRefresh || !string.Equals(f.ContextRecord, contextRecord, StringComparison.OrdinalIgnoreCase))))
                form.UpdateContext(contextRecord, contextAutoRefresh);
              break;
          }
        }
      }
      // Returns true for every event, whether or not any form was updated.
      return true;
    }
  }
}
