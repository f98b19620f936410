/*
 * Exposes reporting-service calls through methods whose inputs and outputs are plain strings. Each
 * public method checks its arguments, gets a ReportingServicesCore for the given URL from a cache
 * shared by all instances, calls it, and flattens the typed result into one string array. The
 * array begins with a five-string header of "1", status, code, text and an item or count.
 * Five-string data rows follow, then four-string message rows. Every exception, including failed
 * argument checks, is caught, traced and returned as an "Error" header with code -2 instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using draderex.ReportingServices.ReportExecution;
namespace draderex.ReportingServices {
    /// <summary>
    ///     Enthält Methoden für den Zugriff auf die Reporting Services.
    /// </summary>
    public class ReportingServicesWrapper {
        #region Private Methoden

        /// <summary>
        /// These fields are static, so one core and its URL are shared by every wrapper instance in
        /// the process.
        /// </summary>
        private static ReportingServicesCore _reportingServicesCore;
        private static string _reportingServicesUrl;

        /// <summary>
        /// Reuses the cached core while the URL is exactly equal, using an ordinal, case-sensitive
        /// comparison. Any other URL replaces the core, so alternating between two URLs builds a
        /// new core on every switch.
        /// </summary>
        private ReportingServicesCore _Create(string reportingServicesUrl) {
            if ((_reportingServicesCore == null) || (reportingServicesUrl != _reportingServicesUrl))
            {
                _reportingServicesCore = new ReportingServicesCore(reportingServicesUrl);
                _reportingServicesUrl = reportingServicesUrl;
            }
            return _reportingServicesCore;
        }

        #endregion

        #region Aufrufbare Methoden

        /// <summary>
        ///     Ruft einen Bericht des Reporting Services ab.
        /// </summary>
        /// <param name="reportingServicesUrl"> Die URL zum Reporting Services Web-Service.</param>
        /// <param name="reportPath"> Der vollständige Pfad zur abzurufenden Datei.</param>
        /// <param name="parameters">
        ///     Ein Array mit den Berichtsparametern.
        ///     Eine gerade Zahl von Parametern ist erforderlich, also z.B.:
        ///     new[] { "KDNR", "2", "KDAUFTNR", "123" }
        /// </param>
        /// <param name="format"> Das Ausgabeformat des Berichts.</param>
        /// <param name="fileExtension"> Die Erweiterung der zu erstellenden Datei.  Wenn <paramref name="fileExtension"/> nicht angegeben wird, dann wird <paramref name="format"/> verwendet.</param>
        /// <returns>
        ///     Gibt ein Array mit Informationen über den generierten Bericht zurück.
        /// </returns>
        public string[] RenderReportToFile(string reportingServicesUrl, string reportPath, string[] parameters,
            string
                format,
            string fileExtension)
        {
            // Rows are appended in order, and headers are inserted at index 0. The catch block
            // relies on this, because its error header then lands ahead of any rows already added.
            List<string> result = new List<string>();
            try
            {
                // Argument errors are thrown only to reach the catch below, where they become an
                // Error header with code -2.
                if (string.IsNullOrEmpty(reportingServicesUrl))
                    throw new ArgumentNullException("reportingServicesUrl");
                if (string.IsNullOrEmpty(reportPath))
                    throw new ArgumentNullException("reportPath");
                // Parameters arrive as flat name/value pairs. A null array means no parameters,
                // while an odd length such as 3 fails here.
                if ((parameters != null) && ((parameters.Length % 2) != 0))
                    throw new ArgumentException("Number of parameters must be even. (0 = Name, 1 = Value,...)",
                        "parameters");
                if (string.IsNullOrEmpty(format))
                    throw new ArgumentNullException("format");
                // Without an extension, the format name is used, so format "PDF" gives extension
                // "PDF".
                if (string.IsNullOrEmpty(fileExtension)) fileExtension = format;

                List<ReportParameter> rsParameters = new List<ReportParameter>();
                // Steps by two. For example, { "KDNR", "2", "KDAUFTNR", "123" } yields two
                // parameters: KDNR=2 and KDAUFTNR=123.
                if (parameters != null)
                    for (int parametersIndex = 0; parametersIndex < parameters.Length; parametersIndex += 2)
                        rsParameters.Add(new ReportParameter
                        {
                            Name = parameters[parametersIndex],
                            Value = parameters[parametersIndex + 1]
                        });

                ReportingServicesCore reportingServicesCore = _Create(reportingServicesUrl);
                OutputFormat outputFormat = null;
                // The implicit conversion from OutputFormatResult takes only its Items array, or
                // null for a null result. The Success flag and messages of this lookup are not
                // read here.
                OutputFormat[] formats = reportingServicesCore.GetOutputFormats();
                if (formats != null)
                    foreach (OutputFormat availableFormat in formats)
                        if (string.Equals(availableFormat.Name, format, StringComparison.OrdinalIgnoreCase))
                        {
                            outputFormat = availableFormat;
                            break;
                        }
                // A format the server does not list, or a null format list, ends here with an
                // Error header and no render attempt.
                if (outputFormat == null) throw new ArgumentException("Unknown output format.", "format");

                RenderResult renderResult =
                    reportingServicesCore.RenderReportToFile(reportPath, rsParameters.ToArray(), outputFormat,
                        fileExtension);
                // On success the fifth header string is the render result's Item. On failure it is
                // empty, and the details follow as message rows.
                if (renderResult.Success)
                    result.InsertRange(0, new[] { "1", "Success", "0", "Generating report was successful.", renderResult.Item });
                else
                    result.InsertRange(0, new[] { "1", "Failed", "-1", "Generating report finished with errors. See further messages for details.", "" });
                // Message rows hold four strings (type, code, text, detail), one fewer than header
                // and data rows. A reader can tell them apart because their first string is a type
                // name rather than "1".
                if ((renderResult.Messages != null) && (renderResult.Messages.Length != 0))
                    foreach (OperationMessage message in renderResult.Messages)
                        result.AddRange(new[] { message.Type, message.Code.ToString(), message.Message, message.MessageDetail });
            }
            catch (Exception ex)
            {
                // The exception is traced at information level, and its message and stack trace go
                // into the error header. Rows added before the failure stay behind that header.
                Trace.TraceInformation(ex.ToString());
                result.InsertRange(0, new[] { "1", "Error", "-2", ex.Message, ex.StackTrace });
            }
            return result.ToArray();
        }

        /// <summary>
        ///     Liefert die vom Reporting Services unterstützten Ausgabeformate.
        /// </summary>
        /// <param name="reportingServicesUrl"> Die URL zum Reporting Services Web-Service.</param>
        /// <returns>
        ///     Gibt ein Array von Name, LocalizedName-Paaren zurück.
        /// </returns>
        public string[] GetOutputFormats(string reportingServicesUrl)
        {
            List<string> result = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(reportingServicesUrl))
                    throw new ArgumentNullException("reportingServicesUrl");

                // This call goes through the same cached core as the other methods, so a URL
                // change here also replaces the core they use.
                OutputFormatResult outputFormatResult = _Create(reportingServicesUrl).GetOutputFormats();
                if (outputFormatResult.Success)
                {
                    // The fifth header string is the number of formats, or "0" when Items is null,
                    // so a reader knows how many Format rows follow.
                    result.InsertRange(0,
                        new[] { "1", "Success", "0", "Getting output formats was successful.",
                            (outputFormatResult.Items == null) ? "0" : $"{outputFormatResult.Items.Length}" });
                    if (outputFormatResult.Items != null)
                        foreach (OutputFormat format in outputFormatResult.Items)
                            result.AddRange(new[] { "1", "Format", "0", format.Name, format.LocalizedName });
                }
                else
                    result.InsertRange(0, new[] { "1", "Failed", "-1", "Getting output formats finished with errors. See further messages for details.", "" });
                // Messages are appended whether the call succeeded or failed.
                if ((outputFormatResult.Messages != null) && (outputFormatResult.Messages.Length != 0))
                    foreach (OperationMessage message in outputFormatResult.Messages)
                        result.AddRange(new[] { message.Type, message.Code.ToString(), message.Message, message.MessageDetail });
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
                // Any exception, including a null result from the core, lands here as an Error
                // header with code -2.
                result.InsertRange(0, new[] { "1", "Error", "-2", ex.Message, ex.StackTrace });
            }
            return result.ToArray();
        }

        /// <summary>
        ///     Liefert eine Liste von Berichten, die sich im angegebenen Reporting Services Ordner befinden.
        /// </summary>
        /// <param name="reportingServicesUrl"> Die URL zum Reporting Services Web-Service zum Ermitteln der Berichte.</param>
        /// <param name="searchPath"> Der Suchpfad, in dem nach Berichten gesucht wird.</param>
        /// <param name="searchFilter"> Ein optionaler Name des Berichts nach dem gesucht wird.</param>
        /// <returns>
        ///     Gibt ein Array von Name, Path-Paaren zurück.
        /// </returns>
        public string[] GetReports(string reportingServicesUrl, string searchPath, string searchFilter)
        {
            List<string> result = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(reportingServicesUrl))
                    throw new ArgumentNullException("reportingServicesUrl");
                // An empty path searches from the root "/", and a null filter is passed on as an
                // empty string.
                if (string.IsNullOrEmpty(searchPath))
                    searchPath = "/";
                searchFilter = searchFilter ?? string.Empty;

                ReportResult reportResult = _Create(reportingServicesUrl).GetReports(searchPath, searchFilter);
                if (reportResult.Success)
                {
                    result.InsertRange(0,
                        new[] { "1", "Success", "0", "Getting reports was successful.",
                            (reportResult.Items == null) ? "0" : $"{reportResult.Items.Length}" });
                    if (reportResult.Items != null)
                        foreach (Report report in reportResult.Items)
                            result.AddRange(new[] { "1", "Report", "0", report.Name, report.Path });
                }
                else
                    result.InsertRange(0, new[] { "1", "Failed", "-1", "Getting reports finished with errors. See further messages for details.", "" });
                if ((reportResult.Messages != null) && (reportResult.Messages.Length != 0))
                    foreach (OperationMessage message in reportResult.Messages)
                        result.AddRange(new[] { message.Type, message.Code.ToString(), message.Message, message.MessageDetail });
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
                // Rows already added stay after this error header.
                result.InsertRange(0, new[] { "1", "Error", "-2", ex.Message, ex.StackTrace });
            }
            return result.ToArray();
        }

        /// <summary>
        ///     Ermittelt die zu verwendenden Parameter für den angegebenen Bericht.
        /// </summary>
        /// <param name="reportingServicesUrl"> Die URL zum Reporting Services Web-Service für den Bericht.</param>
        /// <param name="reportPath"> Der vollständige Pfad zum Bericht.</param>
        /// <returns>
        ///     Gibt ein Array von Name, Type-Paaren zurück.
        /// </returns>
        public string[] GetReportParameters(string reportingServicesUrl, string reportPath)
        {
            List<string> result = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(reportingServicesUrl))
                    throw new ArgumentNullException("reportingServicesUrl");
                if (string.IsNullOrEmpty(reportPath))
                    throw new ArgumentNullException("reportPath");

                // Unlike GetReports, an empty report path is rejected instead of defaulted.
                ParameterResult parameterResult = _Create(reportingServicesUrl).GetReportParameters(reportPath);
                if (parameterResult.Success)
                {
                    result.InsertRange(0,
                        new[] { "1", "Success", "0", "Getting report parameters was successful.",
                            (parameterResult.Items == null) ? "0" : $"{parameterResult.Items.Length}" });
                    if (parameterResult.Items != null)
                        foreach (ReportParameter parameter in parameterResult.Items)
                            result.AddRange(new[]
                            {
                                "1", "Parameter", parameter.MultiValue ? "1" : "0", parameter.Name, parameter.Type.ToString()
                            });
                }
                else
                    result.InsertRange(0, new[] { "1", "Failed", "-1", "Getting report parameters finished with errors. See further messages for details.", "" });
                // Message rows follow all parameter rows, so a reader can use the count in the
                // header to find where they start.
                if ((parameterResult.Messages != null) && (parameterResult.Messages.Length != 0))
                    foreach (OperationMessage message in parameterResult.Messages)
                        result.AddRange(new[] { message.Type, message.Code.ToString(), message.Message, message.MessageDetail });
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
                // As in the other methods, the exception's message and stack trace replace any
                // header, and code -2 marks the failure.
                result.InsertRange(0, new[] { "1", "Error", "-2", ex.Message, ex.StackTrace });
            }
            return result.ToArray();
        }

        #endregion
    }
}
