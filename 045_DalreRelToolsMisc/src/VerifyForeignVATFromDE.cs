/*
 * Asks a web service over HTTP GET to confirm a foreign VAT ID on behalf of a requesting ID, and
 * returns the reply's name/value pairs as a dictionary. Callers may set the base URL and a proxy
 * first; these settings live in public fields that Verify reads on every call. Verify builds the
 * query string and sends it with TLS 1.2 and the optional proxy. It then parses an XML reply in
 * which each param holds a name string followed by a value string. A requesting ID that starts
 * with DEDEBUG skips the network and parses a locally built reply instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace DalreRel.Tools.Misc
{
	public class VerifyForeignVATFromDE : IVerifyForeignVAT
	{
		/// <summary>
		/// Verify appends "?UstId_1=..." directly to this value.
		/// </summary>
		public void SetBaseUrl(string in_strBaseUrl)
		{
			m_strBaseUrl = in_strBaseUrl;
		}

		public string GetBaseUrl()
		{
			return m_strBaseUrl;
		}

        /// <summary>
        /// Replaces all proxy settings. The bypass list is split on commas and semicolons, so
        /// "a.local;b.local" becomes two entries, and an empty string stores null. Since .Length is
        /// read, the list argument must not be null.
        /// </summary>
        public void SetProxy(string in_strProxyAddress, bool in_bProxyBypassOnLocal, string in_strProxyBypassList, string in_strProxyUser, string in_strProxyPassword, string in_strProxyDomain)
		{
            m_strProxyAddress = in_strProxyAddress;
            m_bProxyBypassOnLocal = in_bProxyBypassOnLocal;
            if (in_strProxyBypassList.Length > 0)
            {
                char[] achSeparator = new char[2] { ',', ';' };
                m_astrProxyBypassList = in_strProxyBypassList.Split(achSeparator);
            }
            else
            {
                m_astrProxyBypassList = null;
            }
            m_strProxyUser = in_strProxyUser;
            m_strProxyPassword = in_strProxyPassword;
			m_strProxyDomain = in_strProxyDomain;
		}
        /// <summary>
        /// Joins the object's list with commas so the other overload can split it again; a null
        /// list becomes "" and is stored as null.
        /// </summary>
        public void SetProxy(VerifyForeignVATProxy proxy)
        {
            SetProxy(proxy.in_strProxyAddress, proxy.in_bProxyBypassOnLocal, String.Join(",", proxy.in_strProxyBypassList ?? Array.Empty<string>()), proxy.in_strProxyUser, proxy.in_strProxyPassword, proxy.in_strProxyDomai);
        }

		/// <summary>
		/// Both ID arguments are required. The other texts are trimmed and sent, in_bPrint becomes
		/// "ja" or "nein", and in_nTimeout is in milliseconds.
		/// </summary>
		public Dictionary<string, string> Verify(string in_strUStIdSrc, string in_strUStId, string in_strCompany, string in_strCity, string in_strZIP, string in_strStreet, bool in_bPrint, int in_nTimeout, string in_strCompanyType = null, string in_strLeanderkenn = null)
		{
			// Sanity checks
			if (string.IsNullOrEmpty(in_strUStIdSrc))
			{
				throw new ArgumentNullException("in_strUStIdSrc");
			}

			if (string.IsNullOrEmpty(in_strUStId))
			{
				throw new ArgumentNullException("in_strUStId");
			}

			// Legacy code
			Dictionary<string, string> objRetVal = new Dictionary<string,string>();

			// IDs are upper-cased and stripped of anything outside A-Z and 0-9, so "de 123.456" is
			// sent as "DE123456".
			Regex objRegex = new Regex("[^A-Z0-9]");

			string strURI = m_strBaseUrl + "?UstId_1=" + HttpUtility.UrlEncode(objRegex.Replace(in_strUStIdSrc.ToUpper(), "")) +
						  "&UstId_2=" + HttpUtility.UrlEncode(objRegex.Replace(in_strUStId.ToUpper(),    "")) +
						  "&Firmenname=" + HttpUtility.UrlEncode(in_strCompany.Trim()) +
						  "&Ort=" + HttpUtility.UrlEncode(in_strCity.Trim()) +
						  "&PLZ=" + HttpUtility.UrlEncode(in_strZIP.Trim()) +
						  "&Strasse=" + HttpUtility.UrlEncode(in_strStreet.Trim()) +
						  "&Druck=" + HttpUtility.UrlEncode(in_bPrint ? "ja" : "nein");

			// The full request URI, including company data, goes to the trace listeners.
			Trace.WriteLine(strURI);

            // Mit TLS 1.2 die Anfragen machen
            #pragma warning disable SYSLIB0014
            // https://learn.microsoft.com/en-us/dotnet/framework/network-programming/tls
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            #pragma warning restore SYSLIB0014

            // The security protocol set just above is a process-wide static setting, so it also
            // governs other requests made by the process.
            HttpWebRequest objHttpWebRequest = (HttpWebRequest)WebRequest.Create(strURI);
			objHttpWebRequest.Timeout = in_nTimeout;

			// A proxy is used only when an address was set. Credentials are attached only when a
			// user name was set, with the stored password and domain.
			if (m_strProxyAddress.Length > 0)
			{
                NetworkCredential objCredentials = null;

                if (m_strProxyUser.Length > 0)
			    {
				    objCredentials = new NetworkCredential(m_strProxyUser, m_strProxyPassword, m_strProxyDomain);
			    }
				objHttpWebRequest.Proxy = new WebProxy(m_strProxyAddress, m_bProxyBypassOnLocal, m_astrProxyBypassList, objCredentials);
			}

			string strXML = "";
            
			// The raw source ID is tested, not the cleaned one, and it needs at least 7 characters
			// or Substring throws. In debug mode, "DEDEBUG123ABCD" yields ErrorCode "123" and
			// Erg_Name, Erg_Ort, Erg_PLZ and Erg_Str "A", "B", "C" and "D", so such IDs need at
			// least 14 characters; city, ZIP, street and company are echoed untrimmed.
			if (in_strUStIdSrc.Substring(0, 7) != "DEDEBUG")
			{
				// The whole body is read as UTF-8; an error status surfaces as a WebException from
				// GetResponse.
				HttpWebResponse objHttpWebResponse = (HttpWebResponse)objHttpWebRequest.GetResponse();
				StreamReader objStreamReader = new StreamReader(objHttpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
			    
			    strXML = objStreamReader.ReadToEnd();

				objHttpWebResponse.Close();
			    objStreamReader.Close();
			}
			else
			{
				// DEDEBUG + ErrorCode (3 Zeichen) + Erg_Name + Erg_Ort + Erg_PLZ + Erg_Str
				// Debugging Entries to simulate verification errors

				strXML =
					"<params>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>UStId_1</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strUStIdSrc) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>ErrorCode</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strUStIdSrc.Substring(7, 3)) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>UStId_2</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strUStId) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Druck</string>" +
										"</value>" +
										"<value>" +
											"<string>" + "nein" + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Erg_PLZ</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strUStIdSrc.Substring(12, 1)) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Ort</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strCity) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Datum</string>" +
										"</value>" +
										"<value>" +
											"<string>" + "15.02.2008" + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>PLZ</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strZIP) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Erg_Ort</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strUStIdSrc.Substring(11, 1)) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Uhrzeit</string>" +
										"</value>" +
										"<value>" +
											"<string>" + "10:21:07" + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Erg_Name</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strUStIdSrc.Substring(10, 1)) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Gueltig_ab</string>" +
										"</value>" +
										"<value>" +
											"<string>" + String.Empty + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Gueltig_bis</string>" +
										"</value>" +
										"<value>" +
											"<string>" + String.Empty + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Strasse</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strStreet) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +

						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Firmenname</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strCompany) + "</string>" +
										"</value>" +
									"</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
						"<param>" +
							"<value>" +
								"<array>" +
									"<data>" +
										"<value>" +
											"<string>Erg_Str</string>" +
										"</value>" +
										"<value>" +
											"<string>" + HttpUtility.HtmlEncode(in_strUStIdSrc.Substring(13, 1)) + "</string>" +
									 "</value>" +
								  "</data>" +
								"</array>" +
							"</value>" +
						"</param>" +
					"</params>";
			}

			XmlDocument objXmlDocument = new XmlDocument();
			// No external resources such as DTDs are fetched while the reply is loaded.
			objXmlDocument.XmlResolver = null;
			objXmlDocument.LoadXml(strXML);
			// Each param is expected to wrap value/array/data around a name string and a value
			// string; params without that shape are skipped.
			var objNodeList = objXmlDocument.SelectNodes("/params/param");

			foreach (XmlNode objXmlNode in objNodeList)
			{
				var objDataNode = objXmlNode.SelectSingleNode("./value/array/data");
				if (objDataNode != null)
				{
					XmlNodeList objXmlNodeList = objDataNode.SelectNodes("./value/string");

					if (objXmlNodeList != null)
					{
						if (objXmlNodeList.Count >= 1)
						{
							string strName = objXmlNodeList.Item(0).InnerText.ToString();
                            string strValue = "";
							// A name without a value string maps to an empty value.
							if (objXmlNodeList.Count >= 2)
							{
								strValue = objXmlNodeList.Item(1).InnerText.ToString();
							}
							// Dictionary.Add throws on a repeated name, so a reply that names the
							// same field twice fails the whole call.
							objRetVal.Add(strName, strValue);
						}
					}
				}
			}

			// This entry is added after parsing, so every successful result carries it.
			objRetVal.Add("Source", "XML-RPC");

			return objRetVal;
		}


		// Legacy code
		public string m_strBaseUrl = "https://evatr.bff-online.de/evatrRPC";
        /// <summary>
        /// These proxy settings are written by SetProxy and read by Verify and GetProxy; an empty
        /// address or user means no proxy or no credentials.
        /// </summary>
        public bool m_bProxyBypassOnLocal;
        public string m_strProxyAddress = "";
        public string[] m_astrProxyBypassList;
        public string m_strProxyUser = "";
        public string m_strProxyPassword = "";
        public string m_strProxyDomain = "";
        /// <summary>
        /// The bypass list array is handed over by reference, not copied, and passing the result
        /// back to SetProxy restores the same settings.
        /// </summary>
        public VerifyForeignVATProxy GetProxy()
        {
            var result = new VerifyForeignVATProxy();

            result.in_bProxyBypassOnLocal = m_bProxyBypassOnLocal;
            result.in_strProxyAddress = m_strProxyAddress;
            result.in_strProxyBypassList = m_astrProxyBypassList;
            result.in_strProxyDomai = m_strProxyDomain;
            result.in_strProxyPassword = m_strProxyPassword;
            result.in_strProxyUser = m_strProxyUser;

            return result;
        }
	}
}
