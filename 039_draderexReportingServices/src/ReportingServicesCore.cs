/*
 * Wraps the report-server web services behind one object. A report-service proxy handles catalog
 * searches and parameter definitions, and an execution proxy handles rendering and listing output
 * formats. Both proxies are created lazily on first use from URLs and credentials fixed in the
 * constructor, and they are disposed together. Apart from argument checks, each public operation
 * catches its own errors and returns a result object whose Success flag and messages tell the
 * caller what happened. Rendering loads the report, sets parameter values and writes the rendered
 * bytes to a uniquely named temporary file, whose path is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace draderex.ReportingServices
{
    public class ReportingServicesCore : IDisposable
    {
        public string ReportServerUrl { get; private set; }
        public string ReportExecutionUrl { get; private set; }

        private draderex.ReportingServices.ReportService.ReportingService2005 _reportingService;
        private ICredentials _reportingServiceCredentials;
        /// <summary>
        /// Creates the report-service proxy on first access with the URL and credentials set in the
        /// constructor. Later calls reuse it until Dispose clears the field, after which a new one
        /// is made.
        /// </summary>
        private draderex.ReportingServices.ReportService.ReportingService2005 _ReportingService
        {
            get
            {
                if (this._reportingService == null)
                {
                    this._reportingService = new ReportService.ReportingService2005();
                    this._reportingService.Url = this.ReportServerUrl;
                    this._reportingService.Credentials = this._reportingServiceCredentials;
                }

                return this._reportingService;
            }
        }

        private draderex.ReportingServices.ReportExecution.ReportExecutionService _reportExecutionService;
        private ICredentials _reportExecutionServiceCredentials;
        /// <summary>
        /// Same lazy pattern for the execution proxy. The render steps below must all go through
        /// this one instance, because the report loaded by LoadReport is tied to it.
        /// </summary>
        private draderex.ReportingServices.ReportExecution.ReportExecutionService _ReportExecutionService
        {
            get
            {
                if (this._reportExecutionService == null)
                {
                    this._reportExecutionService = new ReportExecution.ReportExecutionService();
                    this._reportExecutionService.Url = this.ReportExecutionUrl;
                    this._reportExecutionService.Credentials = this._reportExecutionServiceCredentials;
                }

                return this._reportExecutionService;
            }
        }

        public ReportingServicesCore(string reportServerBaseUrl)
            : this(reportServerBaseUrl, (ICredentials)null)
        { }

        /// <summary>
        /// Derives both endpoints from one base URL. Trailing slashes are trimmed first, so a base
        /// ending in "/ReportServer/" yields "/ReportServer/ReportService2005.asmx" and
        /// "/ReportServer/ReportExecution2005.asmx". A null base throws NullReferenceException from
        /// TrimEnd before the checks below run.
        /// </summary>
        public ReportingServicesCore(string reportServerBaseUrl, ICredentials credentials)
            : this(reportServerBaseUrl.TrimEnd(new char[] { '/' }) + "/ReportService2005.asmx", reportServerBaseUrl.TrimEnd(new char[] { '/' }) + "/ReportExecution2005.asmx", credentials)
        { 
        }

        public ReportingServicesCore(string reportServerUrl, string reportExecutionUrl)
            : this(reportServerUrl, reportExecutionUrl, null)
        { }

        /// <summary>
        /// Empty strings are rejected with ArgumentNullException, just like null. Null credentials
        /// fall back to CredentialCache.DefaultCredentials, the identity of the running process or
        /// user, for both services.
        /// </summary>
        public ReportingServicesCore(string reportServerUrl, string reportExecutionUrl, ICredentials credentials)
        {
            if (string.IsNullOrEmpty(reportServerUrl))
                throw new ArgumentNullException("reportServerUrl");
            if (string.IsNullOrEmpty(reportExecutionUrl))
                throw new ArgumentNullException("reportExecutionUrl");

            this.ReportServerUrl = reportServerUrl;
            this.ReportExecutionUrl = reportExecutionUrl;
            this._reportingServiceCredentials = credentials ?? CredentialCache.DefaultCredentials;
            this._reportExecutionServiceCredentials = credentials ?? CredentialCache.DefaultCredentials;
        }

        /// <summary>
        /// Disposes only the proxies that were created and nulls the fields, so later use builds
        /// fresh ones. Any exception during disposal is swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this._reportingService != null)
                {
                    this._reportingService.Dispose();
                    this._reportingService = null;
                }

                if (this._reportExecutionService != null)
                {
                    this._reportExecutionService.Dispose();
                    this._reportExecutionService = null;
                }
            }
            catch { }
        }

        public RenderResult RenderReportToFile(string reportName, ReportParameter[] parameters, OutputFormat format)
        {
            if (string.IsNullOrEmpty(reportName))
                throw new ArgumentNullException("reportName");
            if (format == null)
                throw new ArgumentNullException("format");

            // The file extension is the format name in lower case; for example, "PDF" gives "pdf".
            return RenderReportToFile(reportName, parameters, format, format.Name.ToLowerInvariant());
        }

        public RenderResult RenderReportToFile(string reportName, ReportParameter[] parameters, OutputFormat format, string fileExtension)
        {
            if (string.IsNullOrEmpty(reportName))
                throw new ArgumentNullException("reportName");
            if (format == null)
                throw new ArgumentNullException("format");
            if (fileExtension == null)
                throw new ArgumentNullException("fileExtension");

            // The display name is the text after the last '/', so "/Sales/Monthly" gives
            // "Monthly". With no '/', LastIndexOf returns -1 and the whole string is used. The
            // full string stays as the catalog path.
            return RenderReportToFile(new Report(reportName.Substring(reportName.LastIndexOf('/') + 1), null, reportName), parameters, format, fileExtension);
        }

        public RenderResult RenderReportToFile(Report report, ReportParameter[] parameters, OutputFormat format, string fileExtension)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            if (string.IsNullOrEmpty(report.Path))
                throw new ArgumentNullException("report.Path");
            if (format == null)
                throw new ArgumentNullException("format");
            if (fileExtension == null)
                throw new ArgumentNullException("fileExtension");

            // After the argument checks, failures are returned in this result instead of thrown.
            // On success, Item holds the full path of the written file.
            RenderResult result = new RenderResult();

            try
            {
                string reportName = report.Name ?? report.Path.Substring(report.Path.LastIndexOf('/') + 1);

                // Characters not allowed in file names are replaced with '_', so on Windows
                // "Q?Sales" becomes "Q_Sales". A new hyphenated GUID then keeps each name
                // distinct, for example "Monthly_<guid>.pdf" in the temp folder.
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                    reportName = reportName.Replace(c, '_');

                string fileName = reportName + "_" + Guid.NewGuid().ToString("d") + "." + fileExtension.ToLowerInvariant();

                fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), fileName);

                string validReportName = report.Path;
                string historyID = null;
                string deviceInfo = null; //optional
                string renderFormat = format.Name;
                string encoding = string.Empty;
                string mimeType = string.Empty;
                string extension = string.Empty;
                ReportExecution.Warning[] warnings = null;
                string[] streamIDs = null;

                // LoadReport must come first, because SetExecutionParameters and Render act on the
                // report loaded into this proxy. A null historyID means no stored snapshot is
                // requested.
                this._ReportExecutionService.LoadReport(validReportName, historyID);

                List<ReportExecution.ParameterValue> values = new List<ReportExecution.ParameterValue>();
                if (parameters != null && parameters.Length > 0)
                {
                    foreach (ReportParameter parameter in parameters)
                        values.Add((ReportExecution.ParameterValue)parameter);
                }
                // Each parameter goes through the explicit conversion, which sends only Name,
                // Label and Value. The current UI culture tag, such as "en-US", is passed as the
                // language for the values.
                this._ReportExecutionService.SetExecutionParameters(values.ToArray(), System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag);

                // The server's extension, MIME type and encoding outputs are not used; the file
                // name keeps the caller's extension.
                byte[] results = this._ReportExecutionService.Render(renderFormat, deviceInfo, out extension, out mimeType, out encoding, out warnings, out streamIDs);

                using (var fs = System.IO.File.OpenWrite(fileName))
                {
                    fs.Write(results, 0, results.Length);
                }

                // Warnings do not fail the call: they are added as messages, and Success is still
                // set to true.
                if (warnings != null && warnings.Length > 0)
                    result.AddMessage(OperationWarning.ConvertTo(warnings));

                result.Success = true;
                result.Item = fileName;
            }
            catch (Exception ex)
            {
                // The exception is traced at information level and also returned as an error
                // message; Item stays unset.
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
                result.Success = false;
                result.AddMessage(new OperationError(ex));
            }

            return result;
        }

        /// <summary>
        /// The path is normalised before the search: null or empty becomes "/", "/Sales/" becomes
        /// "/Sales", and "/" stays as it is. A null search becomes empty text.
        /// </summary>
        public ReportResult GetReports(string path, string search)
        {
            if (string.IsNullOrEmpty(path))
                path = "/";
            if (path != "/")
                path = path.TrimEnd(new char[] { '/' });
            if (string.IsNullOrEmpty(search))
                search = string.Empty;

            ReportResult result = new ReportResult();

            try
            {
                // Runs one Contains condition on the item Name under the given path.
                ReportService.CatalogItem[] catalogItems = this._ReportingService.FindItems(path, ReportService.BooleanOperatorEnum.Or, new ReportService.SearchCondition[] { new ReportService.SearchCondition() { Condition = ReportService.ConditionEnum.Contains, Name = "Name", Value = search } });

                List<Report> reportList = new List<Report>();
                if (catalogItems != null && catalogItems.Length > 0)
                {
                    // Only reports and linked reports are kept; folders and other item types are
                    // dropped.
                    foreach (ReportService.CatalogItem catalogItem in catalogItems)
                        if (catalogItem.Type == ReportService.ItemTypeEnum.Report || catalogItem.Type == ReportService.ItemTypeEnum.LinkedReport)
                            reportList.Add((Report)catalogItem);
                }

                result.Success = true;
                result.Items = reportList.ToArray();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
                result.Success = false;
                result.AddMessage(new OperationError(ex));
            }

            return result;
        }

        public ParameterResult GetReportParameters(Report report)
        {
            if (report == null)
                throw new ArgumentNullException("report");

            return GetReportParameters(report.Path);
        }

        /// <summary>
        /// reportName is a catalog path, since the Report overload passes report.Path. Setting
        /// forRendering to false and passing no values or data source credentials asks only for the
        /// stored definitions.
        /// </summary>
        public ParameterResult GetReportParameters(string reportName)
        {
            if (string.IsNullOrEmpty(reportName))
                throw new ArgumentNullException("reportName");

            ParameterResult result = new ParameterResult();

            try
            {
                string historyId = null;
                bool forRendering = false;
                ReportService.ParameterValue[] values = null;
                ReportService.DataSourceCredentials[] credentials = null;

                ReportService.ReportParameter[] parameters = this._ReportingService.GetReportParameters(reportName, historyId, forRendering, values, credentials);

                List<ReportParameter> parameterList = new List<ReportParameter>();
                if (parameters != null)
                {
                    // Each definition goes through the full conversion, so Type and State must
                    // match local enum names; otherwise the call returns an error result.
                    foreach (ReportService.ReportParameter parameter in parameters)
                        parameterList.Add((ReportParameter)parameter);
                }

                result.Success = true;
                result.Items = parameterList.ToArray();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
                result.Success = false;
                result.AddMessage(new OperationError(ex));
            }

            return result;
        }

        public OutputFormatResult GetOutputFormats()
        {
            OutputFormatResult result = new OutputFormatResult();

            try
            {
                // Lists the server's rendering extensions and converts each one to an
                // OutputFormat. An OutputFormat's Name is what RenderReportToFile passes to Render
                // as the format.
                ReportExecution.Extension[] extensions = this._ReportExecutionService.ListRenderingExtensions();

                List<OutputFormat> extensionsList = new List<OutputFormat>();
                if (extensions != null)
                {
                    foreach (ReportExecution.Extension extension in extensions)
                        extensionsList.Add((OutputFormat)extension);
                }

                result.Success = true;
                result.Items = extensionsList.ToArray();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
                result.Success = false;
                result.AddMessage(new OperationError(ex));
            }

            return result;
        }
    }
}
