/*
 * Pulls a report name from a link, and turns a name-to-values dictionary into a small XML document
 * and back. The serializer writes version 2 XML with one parameter element per entry and one value
 * element per value. Both directions drop names found in the ignore list, compared without regard
 * to case. The deserializer reports the version it found and falls back to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static draderex.Menu.Core.Foundation.PlugIn;
using DalreRel.Tools.LinkHelper;
using System.Xml;

namespace draderex.ReportingServices
{
    static class ReportParameters
    {
        /// <summary>
        /// Returns the Service part of the parsed link in upper case. Returns null when the input
        /// is empty or the link has no Service part.
        /// </summary>
        public static string GetReportName(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;

            DraderexUrl reportUrl = DraderexUrl.CreateEx(url);

            if (url == null || string.IsNullOrEmpty(reportUrl.Service))
                return null;

            return reportUrl.Service.ToUpperInvariant();
        }

        /// <summary>
        /// Returns an empty string for a null dictionary. For example, {"Region": ["North", null]}
        /// gives a parameter element named Region with a value element holding North and a second
        /// value element carrying isnull="true". A null value array gives a parameter element with
        /// no children.
        /// </summary>
        public static string SerializeReportParameters(Dictionary<string, string[]> reportParameters, string[] reportParametersToIgnore)
        {
            string result = string.Empty;

            if (reportParameters != null)
            {
                // use xml!
                XmlDocument doc = new XmlDocument();
                XmlElement ssrsReportParameters = (doc.AppendChild(doc.CreateElement("ssrsReportParameters")) as XmlElement);
                ssrsReportParameters.Attributes.Append(doc.CreateAttribute("version")).Value = "2";

                foreach (KeyValuePair<string, string[]> reportParameter in reportParameters.Where(kvp => !reportParametersToIgnore.Any(p => string.Equals(kvp.Key, p, StringComparison.OrdinalIgnoreCase))))
                {
                    XmlElement parameter = (ssrsReportParameters.AppendChild(doc.CreateElement("parameter")) as XmlElement);

                    parameter.Attributes.Append(doc.CreateAttribute("name")).Value = reportParameter.Key;

                    if (reportParameter.Value != null)
                        foreach (string value in reportParameter.Value)
                    {
                        XmlElement valueElement = (parameter.AppendChild(doc.CreateElement("value")) as XmlElement);
                        valueElement.InnerText = value;

                        // InnerText cannot tell null apart from empty text, so the isnull
                        // attribute is what lets the deserializer restore null.
                        if (value == null)
                            valueElement.Attributes.Append(doc.CreateAttribute("isnull")).Value = "true";
                    }
                }

                result = doc.OuterXml;
            }

            return result;
        }

        /// <summary>
        /// Returns null in three cases: empty input, a root element not named ssrsReportParameters,
        /// or no kept parameter. Otherwise it returns a dictionary of names to value arrays.
        /// version starts at 1 and changes only when the root has a version attribute.
        /// </summary>
        public static Dictionary<string, string[]> DeserializeReportParameters(string reportParameters, string[] reportParametersToIgnore, out int version)
        {
            Dictionary<string, string[]> result = null;
            version = 1;

            if (!string.IsNullOrEmpty(reportParameters))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver stops LoadXml from fetching external DTDs or entities
                    // named in the input.
                    doc.XmlResolver = null;
                    doc.LoadXml(reportParameters);

                    XmlElement ssrsReportParameters = doc.DocumentElement;

                    if (ssrsReportParameters.Name == "ssrsReportParameters")
                    {
                        if (ssrsReportParameters.Attributes != null)
                        {
                            // The attribute name is matched without regard to case. TryParse sets
                            // version to 0 on failure, so it is set back to 1. For example,
                            // version="2" gives 2 and version="x" gives 1.
                            if ((from a in ssrsReportParameters.Attributes.Cast<XmlAttribute>() where string.Equals(a.Name, "version", StringComparison.OrdinalIgnoreCase) select a.Value).Any())
                                if (!int.TryParse((from a in ssrsReportParameters.Attributes.Cast<XmlAttribute>() where string.Equals(a.Name, "version", StringComparison.OrdinalIgnoreCase) select a.Value).FirstOrDefault() ?? "1", out version))
                                    version = 1;
                        }
                            
                        foreach (XmlElement parameter in ssrsReportParameters.ChildNodes)
                        {
                            if (parameter.Name == "parameter")
                            {
                                string name = parameter.Attributes["name"].Value;

                                if (!reportParametersToIgnore.Any(p => string.Equals(name, p, StringComparison.OrdinalIgnoreCase)))
                                {
                                    List<string> values = new List<string>();

                                    if (parameter.HasChildNodes)
                                    {
                                        foreach (XmlElement valueElement in parameter.ChildNodes)
                                        {
                                            if (valueElement.Name == "value")
                                            {
                                                if (valueElement.Attributes != null)
                                                {
                                                    // A value with isnull="true" becomes null and skips
                                                    // the InnerText read below. Any other value element
                                                    // adds its text, which is empty for an element with
                                                    // no content.
                                                    if ((from a in valueElement.Attributes.Cast<XmlAttribute>() where string.Equals(a.Name, "isnull", StringComparison.OrdinalIgnoreCase) && string.Equals(a.Value, "true", StringComparison.OrdinalIgnoreCase) select a.Name).Any())
                                                    {
                                                        values.Add(null);
                                                        continue;
                                                    }
                                                }

                                                values.Add(valueElement.InnerText);
                                            }
                                        }
                                    }

                                    // The dictionary is created on the first kept parameter, so
                                    // the result stays null when nothing is kept. A repeated name
                                    // makes Add throw; the catch logs it, and the method returns
                                    // the entries gathered before that point.
                                    if (result == null)
                                        result = new Dictionary<string, string[]>();
                                    result.Add(name, values.ToArray());
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Parse errors are logged rather than thrown, and version keeps whatever it
                    // held when the error happened.
                    DiagnosticsManager.LogError("Error deserializing report parameters:\r\n" + ex.ToString());
                }
            }

            return result;
        }
    }
}
