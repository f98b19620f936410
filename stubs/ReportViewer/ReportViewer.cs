// Stand-in for the report viewer control Microsoft.Reporting.WinForms.ReportViewer (remote processing only):
// a plain control that has the report server's execution web service (ReportExecution2005.asmx) render the
// report as an image and shows it, under a plain parameter bar. Holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode { Local, Remote }

    public enum ZoomMode { FullPage, PageWidth, Percent }

    public enum DisplayMode { Normal, PrintLayout }

    public class ReportParameter
    {
        public ReportParameter(string name, string value) : this(name, new[] { value }) { }

        public ReportParameter(string name, string[] values)
        {
            Name = name;
            Values = new List<string>(values ?? new string[0]);
        }

        public string Name { get; set; }
        public IList<string> Values { get; private set; }
    }

    public class ReportParameterInfo
    {
        public string Name { get; internal set; }
        public string Prompt { get; internal set; }
        public IList<string> Values { get; internal set; }
    }

    public class ReportParameterInfoCollection : ReadOnlyCollection<ReportParameterInfo>
    {
        internal ReportParameterInfoCollection(IList<ReportParameterInfo> list) : base(list) { }
    }

    public class ReportServerCredentials
    {
        public ICredentials NetworkCredentials { get; set; }
    }

    public class ServerReport
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Rs = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";
        readonly Dictionary<string, string[]> _values = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        internal ServerReport()
        {
            ReportServerUrl = new Uri("http://localhost/reportserver");
            ReportServerCredentials = new ReportServerCredentials();
        }

        public Uri ReportServerUrl { get; set; }
        public string ReportPath { get; set; }
        public string DisplayName { get; set; }
        public ReportServerCredentials ReportServerCredentials { get; private set; }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (var parameter in parameters)
                _values[parameter.Name] = parameter.Values.ToArray();
        }

        /// <summary>The report's parameters (from LoadReport) with the values set, else the server's defaults.</summary>
        public ReportParameterInfoCollection GetParameters()
        {
            string executionId;
            var info = LoadReport(out executionId);
            return new ReportParameterInfoCollection(info.Elements(Rs + "Parameters").Elements(Rs + "ReportParameter").Select(p => new ReportParameterInfo
            {
                Name = (string)p.Element(Rs + "Name"),
                Prompt = (string)p.Element(Rs + "Prompt"),
                Values = _values.ContainsKey((string)p.Element(Rs + "Name")) ? _values[(string)p.Element(Rs + "Name")].ToList()
                    : p.Elements(Rs + "DefaultValues").Elements(Rs + "Value").Select(v => (string)v).ToList(),
            }).ToList());
        }

        internal byte[] Render(string format)
        {
            string executionId;
            LoadReport(out executionId);
            Call("SetExecutionParameters", executionId, new XElement(Rs + "Parameters", _values.SelectMany(p => p.Value.Select(v =>
                new XElement(Rs + "ParameterValue", new XElement(Rs + "Name", p.Key), new XElement(Rs + "Value", v))))),
                new XElement(Rs + "ParameterLanguage", System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag));
            var response = Call("Render", executionId, new XElement(Rs + "Format", format),
                new XElement(Rs + "DeviceInfo", "<DeviceInfo><OutputFormat>PNG</OutputFormat></DeviceInfo>"));
            return Convert.FromBase64String((string)response.Element(Rs + "Result"));
        }

        XElement LoadReport(out string executionId)
        {
            var response = Call("LoadReport", null, new XElement(Rs + "Report", ReportPath));
            executionId = (string)response.Document.Descendants(Rs + "ExecutionID").FirstOrDefault();
            return response.Element(Rs + "executionInfo");
        }

        XElement Call(string method, string executionId, params XElement[] arguments)
        {
            var envelope = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                executionId == null ? null : new XElement(Soap + "Header", new XElement(Rs + "ExecutionHeader", new XElement(Rs + "ExecutionID", executionId))),
                new XElement(Soap + "Body", new XElement(Rs + method, arguments))));
            var request = (HttpWebRequest)WebRequest.Create(ReportServerUrl.AbsoluteUri.TrimEnd('/') + "/ReportExecution2005.asmx");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers["SOAPAction"] = "\"" + Rs.NamespaceName + "/" + method + "\"";
            request.Credentials = ReportServerCredentials.NetworkCredentials;
            using (var stream = request.GetRequestStream())
                envelope.Save(stream);
            XDocument answer;
            try
            {
                using (var response = request.GetResponse())
                    answer = XDocument.Load(response.GetResponseStream());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                answer = XDocument.Load(ex.Response.GetResponseStream());
                throw new InvalidOperationException((string)answer.Descendants("faultstring").FirstOrDefault() ?? ex.Message);
            }
            return answer.Root.Element(Soap + "Body").Element(Rs + (method + "Response"));
        }
    }

    public class ReportViewer : UserControl
    {
        readonly FlowLayoutPanel _parameterBar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
        readonly PictureBox _page = new PictureBox { Dock = DockStyle.Fill, BackColor = Color.White };
        readonly Label _message = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40, ForeColor = Color.DarkRed, Visible = false };

        public ReportViewer()
        {
            ServerReport = new ServerReport();
            ShowParameterPrompts = ShowRefreshButton = ShowFindControls = true;
            ZoomMode = ZoomMode.Percent;
            Controls.Add(_page);
            Controls.Add(_message);
            Controls.Add(_parameterBar);
        }

        /// <summary>
        /// ProcessingMode is only stored in this stub, and every render goes to the report server;
        /// the library's viewer renders a LocalReport when the mode is Local.
        /// </summary>
        public ProcessingMode ProcessingMode { get; set; }
        public ZoomMode ZoomMode { get; set; }
        public bool ShowParameterPrompts { get; set; }
        public bool ShowRefreshButton { get; set; }
        /// <summary>
        /// ShowFindControls is only stored, because this stub draws no toolbar and no find box; the
        /// library shows the find controls in its toolbar when this is true.
        /// </summary>
        public bool ShowFindControls { get; set; }
        public DisplayMode DisplayMode { get; private set; }
        public ServerReport ServerReport { get; private set; }

        /// <summary>Raised when the user asks for the report again (View Report, Refresh).</summary>
        public event CancelEventHandler ReportRefresh;

        /// <summary>
        /// This stub only records the mode, so the image looks the same in either mode; in the
        /// library, PrintLayout switches the viewer to its print preview.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
        }

        /// <summary>
        /// In this stub, RefreshReport blocks the calling thread through the LoadReport,
        /// SetExecutionParameters and Render calls, then shows a single image; the library's viewer
        /// processes the report in the background and offers page navigation.
        /// </summary>
        public void RefreshReport()
        {
            try
            {
                _ShowParameters(ShowParameterPrompts ? ServerReport.GetParameters() : null);
                var old = _page.Image;
                _page.Image = Image.FromStream(new MemoryStream(ServerReport.Render("IMAGE")));
                // Only FullPage scales the image here: PageWidth draws it unscaled like Percent,
                // and no zoom percentage is applied. The library fits PageWidth to the control's
                // width.
                _page.SizeMode = ZoomMode == ZoomMode.FullPage ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.Normal;
                if (old != null)
                    old.Dispose();
                _message.Visible = false;
            }
            catch (Exception ex)
            {
                _message.Text = ex.Message;
                _message.Visible = true;
            }
        }

        /// <summary>Prints the page shown on the printer the user picks (a message when there is none).</summary>
        public DialogResult PrintDialog()
        {
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageBox.Show(this, "No printers are installed.", ServerReport.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return DialogResult.Abort;
            }
            // This stub prints only the image on screen, stretched to the margin bounds of one
            // sheet, whereas the library's PrintDialog prints the whole report.
            using (var document = new PrintDocument { DocumentName = ServerReport.DisplayName ?? ServerReport.ReportPath })
            using (var dialog = new System.Windows.Forms.PrintDialog { Document = document, UseEXDialog = true })
            {
                document.PrintPage += (s, e) =>
                {
                    if (_page.Image != null)
                        e.Graphics.DrawImage(_page.Image, e.MarginBounds);
                };
                var result = dialog.ShowDialog(this);
                if (result == DialogResult.OK)
                    document.Print();
                return result;
            }
        }

        void _ShowParameters(ReportParameterInfoCollection parameters)
        {
            _parameterBar.Controls.Clear();
            if (parameters == null)
                return;
            var boxes = new List<TextBox>();
            foreach (var parameter in parameters)
            {
                _parameterBar.Controls.Add(new Label { Text = parameter.Prompt ?? parameter.Name, AutoSize = true, Margin = new Padding(3, 6, 0, 0) });
                // Each parameter gets a plain text box holding its values joined by commas, and
                // the View Report click splits that text again at the commas. The library builds
                // prompts by parameter type, such as lists and date pickers.
                var box = new TextBox { Name = parameter.Name, Text = string.Join(",", parameter.Values), Width = 100 };
                boxes.Add(box);
                _parameterBar.Controls.Add(box);
            }
            var view = new Button { Text = "View Report", AutoSize = true };
            view.Click += (s, e) =>
            {
                ServerReport.SetParameters(boxes.Select(b => new ReportParameter(b.Name, b.Text.Split(','))));
                _OnReportRefresh();
            };
            _parameterBar.Controls.Add(view);
            if (ShowRefreshButton)
            {
                var refresh = new Button { Text = "Refresh", AutoSize = true };
                refresh.Click += (s, e) => _OnReportRefresh();
                _parameterBar.Controls.Add(refresh);
            }
        }

        void _OnReportRefresh()
        {
            var args = new CancelEventArgs();
            if (ReportRefresh != null)
                ReportRefresh(this, args);
            if (!args.Cancel)
                RefreshReport();
        }
    }
}
