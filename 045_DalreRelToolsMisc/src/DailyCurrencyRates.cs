/*
 * Downloads a currency-rate XML document and flattens it into a string array for the caller.
 * GetCurrencyRates calls DownloadXml and then XmlToArray, which reads the time attribute and the
 * currency/rate attribute pairs from the inner Cube element. On success the array is status "1",
 * the time with dashes removed, the count of rate strings, and then alternating currency and rate.
 * On any failure it keeps two slots: status "0" and a message.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace DalreRel.Tools.Misc
{
    public class DailyCurrencyRates
    {
        public string[] GetCurrencyRates(string url)
        {
            var result = new string[2];
            try
            {
                var xDoc = DownloadXml(url);
                if (xDoc != null)
                {
                    string[] rates = XmlToArray(xDoc, out string date);
                    if (rates.Count() > 0)
                    {
                        // Three header slots come before the rates. With two currencies, rates
                        // holds four strings, so result grows to seven slots and result[2] is "4":
                        // it counts strings, not currencies.
                        Array.Resize(ref result, rates.Count() + 3);
                        result[0] = "1";
                        result[1] = date.Replace("-", string.Empty);
                        result[2] = rates.Count().ToString();
                        Array.Copy(rates, 0, result, 3, rates.Count());
                    }
                    else
                    {
                        result[0] = "0";
                        result[1] = "No currency rates found in xml file";
                    }
                }
                else
                {
                    result[0] = "0";
                    result[1] = "XML could not be downloaded";
                }
            }
            catch(Exception ex)
            {
                result[0] = "0";
                result[1] = "Exception occured: " + ex.ToString();
            }

            return result;
        }

        private XDocument DownloadXml(string url)
        {
            string content;
            XDocument xDoc = null;
            using (var client = new WebClient())
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this setting also
                // applies to every later connection made in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                content = client.DownloadString(url);
            }

            if (!String.IsNullOrEmpty(content))
            {
                // Malformed content throws here and comes back as status "0" through the caller's
                // catch. Empty content returns null, which is reported as a failed download.
                xDoc = XDocument.Parse(content);
            }

            return xDoc;
        }

        private string[] XmlToArray(XDocument xDoc, out string date)
        {
            XElement rootElement = xDoc.Root;
            string[] result = new string[0];
            int index = 0;
            date = string.Empty;

            if (rootElement != null)
            {
                XNamespace defaultNameSpace = rootElement.GetDefaultNamespace();
                // Names are qualified with the root's default namespace so that elements in a
                // namespaced document match. The rates sit two Cube levels below the root.
                XElement cube = rootElement.Element(defaultNameSpace + "Cube").Element(defaultNameSpace + "Cube");
                if (cube != null)
                {
                    date = cube.Attribute("time").Value;
                    // Each child takes two slots, currency at an even index and its rate right
                    // after. A missing attribute throws on .Value and ends in the caller's catch.
                    Array.Resize(ref result, cube.Elements().Count() * 2);
                    foreach (var element in cube.Elements())
                    {
                        result[index] = element.Attribute("currency").Value;
                        result[index + 1] = element.Attribute("rate").Value;
                        index += 2;
                    }
                }
            }
            return result;
        }
    }
}
