/*
 * Checks a VAT ID against the VIES service through the generated checkVatServiceEU client and
 * returns the outcome as a key/value dictionary. Verify normalizes both IDs and calls checkVat for
 * the name and address. When neither is "---", it also calls checkVatApprox with the caller's
 * company, street, ZIP and city. It then compares the returned values with copies of the input to
 * give each field a letter code, and adds Source and ErrorCode whether the service call succeeds
 * or throws. Proxy settings are kept both as raw values, for GetProxy, and as a ready WebProxy
 * used on each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using System.Net;

namespace DalreRel.Tools.Misc
{
    public class VerifyForeignVATFromEU : IVerifyForeignVAT
    {
        /// <summary>
        /// These raw values let GetProxy hand the settings to another verifier; m_Proxy holds the
        /// WebProxy built from them.
        /// </summary>
        public string m_strProxyAddress = "";
        public bool m_bProxyBypassOnLocal = false;
        public string[] m_astrProxyBypassList = null;
        public string m_strProxyUser = "";
        public string m_strProxyPassword = "";
        public string m_strProxyDomain = "";

        /// <summary>
        /// Default endpoint for the checkVatService client, replaced by SetBaseUrl.
        /// </summary>
        public string m_strBaseUrl = "http://ec.europa.eu/taxation_customs/vies/services/checkVatService";
        //Proxy settings
        WebProxy m_Proxy = null;

        public void SetBaseUrl(string in_strBaseUrl)
        {
            m_strBaseUrl = in_strBaseUrl;
        }

        public void SetProxy(string in_strProxyAddress, bool in_bProxyBypassOnLocal, string in_strProxyBypassList, string in_strProxyUser, string in_strProxyPassword, string in_strProxyDomain)
        {
            m_strProxyAddress = in_strProxyAddress;
            m_bProxyBypassOnLocal = in_bProxyBypassOnLocal;

            // A null in_strProxyBypassList throws here. Both ',' and ';' separate entries, and
            // empty entries are kept: "a;;b" gives three entries, the middle one empty.
            if (in_strProxyBypassList.Length > 0)
            {
                char[] achDelimiter = {',', ';'};
                m_astrProxyBypassList = in_strProxyBypassList.Split(achDelimiter);
            }
            else
                m_astrProxyBypassList = null;

            m_strProxyUser = in_strProxyUser;
            m_strProxyPassword = in_strProxyPassword;
            m_strProxyDomain = in_strProxyDomain;

            // No proxy is used when the address is empty. Credentials are attached only when a
            // user name is given, with the password and domain passed as they are.
            m_Proxy = m_strProxyAddress.Length > 0 ? new WebProxy(m_strProxyAddress, m_bProxyBypassOnLocal, m_astrProxyBypassList,
                m_strProxyUser.Length > 0 ? new NetworkCredential(m_strProxyUser, m_strProxyPassword, m_strProxyDomain) : null) : null;
        }
        public string GetBaseUrl()
        {
            return m_strBaseUrl;
        }
        public string GetSource()
        {
            return "VIES";
        }
        public VerifyForeignVATProxy GetProxy()
        {
            VerifyForeignVATProxy proxy = new VerifyForeignVATProxy();
            proxy.in_bProxyBypassOnLocal = m_bProxyBypassOnLocal;
            proxy.in_strProxyAddress = m_strProxyAddress;
            proxy.in_strProxyBypassList = m_astrProxyBypassList;
            proxy.in_strProxyDomai = m_strProxyDomain;
            proxy.in_strProxyPassword = m_strProxyPassword;
            proxy.in_strProxyUser = m_strProxyUser;
            return proxy;
        }
        public Dictionary<string, string> Verify(string in_strUStIdSrc, string in_strUStId, string in_strCompany, string in_strCity, string in_strZIP, string in_strStreet, bool in_bPrint = false, int in_nTimeout = 10000, string in_strCompanyType = null, string in_strLeanderkenn = null)
        {
            Dictionary<string, string> results = new Dictionary<string, string>();

            // Letters are uppercased before the filter, so "de 123.456-789" becomes "DE123456789".
            // A null ID throws here, before the try, so the exception reaches the caller.
            Regex r = new Regex("[^A-Z0-9]");
            in_strUStIdSrc = r.Replace(in_strUStIdSrc.ToUpper(), "");
            in_strUStId = r.Replace(in_strUStId.ToUpper(), "");

            results.Add("UstId_1", in_strUStIdSrc);
            results.Add("UstId_2", in_strUStId);

            // The first two characters are the country code and the rest is the number:
            // "DE123456789" splits into "DE" and "123456789". An ID shorter than two characters
            // throws ArgumentOutOfRangeException, also outside the try.
            string strCountryCode = in_strUStId.Substring(0, 2);
            string strVatNumber = in_strUStId.Substring(2);

            string strCountryCodeSrc = in_strUStIdSrc.Substring(0, 2);
            string strVatNumberSrc = in_strUStIdSrc.Substring(2);

            // 999 remains only when the exception message is not one of the three recognized ones;
            // success sets 200 or 201.
            int resultCode = 999;
            bool bIsValid;
            bool bApproxMoreMatches = true;
            bool bApproxStreetMatches = true;
            bool bApproxPostalCodeMatches = true;
            bool bApproxCityMatches = true;
            bool bApproxCompanyTypeMatches = true;

            string strAddress, strRequestIdentifier, strName;

            string strName_Ergebnis = "";
            string strStr_Ergebnis = "";
            string strPlz_Ergebnis = "";
            string strOrt_Ergebnis = "";
            string strRegKom_Ergebnis = "";

            checkVatServiceEU.matchCode matchCodeNameApprox = checkVatServiceEU.matchCode.Item3;
            checkVatServiceEU.matchCode matchCodeCompanyTypeApprox = checkVatServiceEU.matchCode.Item3;
            checkVatServiceEU.matchCode matchCodeStreetApprox = checkVatServiceEU.matchCode.Item3;
            checkVatServiceEU.matchCode matchCodePostalCodeApprox = checkVatServiceEU.matchCode.Item3;
            checkVatServiceEU.matchCode matchCodeCityApprox = checkVatServiceEU.matchCode.Item3;

            checkVatServiceEU.checkVatService check = new checkVatServiceEU.checkVatService();
            check.Url = m_strBaseUrl;
            check.Timeout = in_nTimeout;

            if (m_Proxy != null)
                check.Proxy = m_Proxy;

            try
            {
                // The name and address from this call decide whether the approximate check runs.
                // checkVatApprox later overwrites bIsValid and strAddress.
                DateTime dateValid = check.checkVat(ref strCountryCode, ref strVatNumber, out bIsValid, out strName, out strAddress);

                // If either the name or the address is "---", the approximate check is skipped and
                // every field code becomes "D".
                if(strName.Trim() != "---" && strAddress.Trim() != "---")
                { 
                    // checkVatApprox takes company, street, ZIP and city by ref and can replace
                    // them with the service's values. These copies keep the caller's input for the
                    // comparisons and restorations below.
                    string in_strCompanyCopy = in_strCompany;
                    string in_strStreetCopy = in_strStreet;
                    string in_strZIPCopy = in_strZIP;
                    string in_strCityCopy = in_strCity;

                    DateTime dateValidApprox = check.checkVatApprox(ref strCountryCode, ref strVatNumber, ref in_strCompany, ref in_strCompanyType, ref in_strStreet, ref in_strZIP, ref in_strCity,
                        strCountryCodeSrc, strVatNumberSrc,
                        out bIsValid, out strAddress, out matchCodeNameApprox, out bApproxMoreMatches,
                        out matchCodeCompanyTypeApprox, out bApproxCompanyTypeMatches, out matchCodeStreetApprox, out bApproxStreetMatches,
                        out matchCodePostalCodeApprox, out bApproxPostalCodeMatches, out matchCodeCityApprox, out bApproxCityMatches, out strRequestIdentifier);

                    // Example: a returned "ACME GmbH" and an input "acme gmbh " match after
                    // lowercasing and trimming, giving Item1 and later "A". A different name gives
                    // Item2, or "B". An empty one puts the input back and is marked "D".
                    if(String.IsNullOrWhiteSpace(in_strCompany))
                    {
                        in_strCompany = in_strCompanyCopy.Trim();
                        strName_Ergebnis = "D";
                    }
                    else if (in_strCompany.ToLower().Trim() != in_strCompanyCopy.ToLower().Trim())
                        matchCodeNameApprox = checkVatServiceEU.matchCode.Item2;
                    else
                        matchCodeNameApprox = checkVatServiceEU.matchCode.Item1;

                    // The caller's street is restored only when the ID is valid, the service left
                    // the street empty and it reported Item1 for it.
                    if (bIsValid && String.IsNullOrWhiteSpace(in_strStreet) && matchCodeStreetApprox == checkVatServiceEU.matchCode.Item1) //When valid, restore empty fields from the input
                        in_strStreet = in_strStreetCopy;

                    // If the street is still empty, it gets "D", and the input is copied back when
                    // strAddress has content. Otherwise the service's code is replaced by a
                    // case-insensitive search for the input street in strAddress: found gives
                    // Item1, missing gives Item2. For example, address "MAIN ST 5\n12345 TOWN"
                    // with street "main st 5" gives Item1.
                    if (String.IsNullOrWhiteSpace(in_strStreet))
                    {
                        if (!String.IsNullOrWhiteSpace(strAddress))
                            in_strStreet = in_strStreetCopy.Trim();
                        strStr_Ergebnis = "D";
                    }
                    else if (strAddress.IndexOf(in_strStreetCopy, StringComparison.InvariantCultureIgnoreCase) < 0)
                        matchCodeStreetApprox = checkVatServiceEU.matchCode.Item2;
                    else
                        matchCodeStreetApprox = checkVatServiceEU.matchCode.Item1;

                    if (bIsValid && String.IsNullOrWhiteSpace(in_strZIP) && matchCodePostalCodeApprox == checkVatServiceEU.matchCode.Item1) //When valid, restore empty fields from the input
                        in_strZIP = in_strZIPCopy;

                    // The ZIP follows the same rules as the street: "D" when empty, otherwise
                    // "12345" found in the address text gives Item1 and a missing ZIP gives Item2.
                    if (String.IsNullOrWhiteSpace(in_strZIP))
                    {
                        if (!String.IsNullOrWhiteSpace(strAddress))
                            in_strZIP = in_strZIPCopy.Trim();
                        strPlz_Ergebnis = "D";
                    }
                    else if (strAddress.IndexOf(in_strZIPCopy, StringComparison.InvariantCultureIgnoreCase) < 0)
                        matchCodePostalCodeApprox = checkVatServiceEU.matchCode.Item2;
                    else
                        matchCodePostalCodeApprox = checkVatServiceEU.matchCode.Item1;

                    if (bIsValid && String.IsNullOrWhiteSpace(in_strCity) && matchCodeCityApprox == checkVatServiceEU.matchCode.Item1) //When valid, restore empty fields from the input
                        in_strCity = in_strCityCopy;

                    // The city is restored and coded by the same rules as the street, searching
                    // for the input city in strAddress.
                    if (String.IsNullOrWhiteSpace(in_strCity))
                    {
                        if (!String.IsNullOrWhiteSpace(strAddress))
                            in_strCity = in_strCityCopy.Trim();
                        strOrt_Ergebnis = "D";
                    }
                    else if (strAddress.IndexOf(in_strCityCopy, StringComparison.InvariantCultureIgnoreCase) < 0)
                        matchCodeCityApprox = checkVatServiceEU.matchCode.Item2;
                    else
                        matchCodeCityApprox = checkVatServiceEU.matchCode.Item1;
                }
                else
                {
                    strOrt_Ergebnis = "D";
                    strName_Ergebnis = "D";
                    strPlz_Ergebnis = "D";
                    strStr_Ergebnis = "D";
                    strRegKom_Ergebnis = "D";
                }

                //Populate match codes if not done before
                if (strName_Ergebnis == "")
                    strName_Ergebnis = this.ErgCodeFromMatchCode(matchCodeNameApprox);
                if (strStr_Ergebnis == "")
                    strStr_Ergebnis = this.ErgCodeFromMatchCode(matchCodeStreetApprox);
                if (strPlz_Ergebnis == "")
                    strPlz_Ergebnis = this.ErgCodeFromMatchCode(matchCodePostalCodeApprox);
                if (strOrt_Ergebnis == "")
                    strOrt_Ergebnis = this.ErgCodeFromMatchCode(matchCodeCityApprox);
                if (strRegKom_Ergebnis == "")
                    strRegKom_Ergebnis = this.ErgCodeFromMatchCode(matchCodeCompanyTypeApprox);

                //initialize custom error code
                if (bIsValid)
                {
                    resultCode = 200;
                }
                else
                {
                    resultCode = 201;
                }

                // Carriage returns are dropped and line feeds become ", ": "MAIN ST 5\r\n12345
                // TOWN" becomes "MAIN ST 5, 12345 TOWN".
                strAddress = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(strAddress.Trim(), @"\r", ""), @"\n", ", ");
                // Field values are either those checkVatApprox may have replaced or the input
                // restored above. In the "---" branch they are the caller's input unchanged.
                results.Add("FullAddress", strAddress);
                results.Add("Strasse", in_strStreet);
                results.Add("Erg_Str", strStr_Ergebnis);
                results.Add("Firmenname", in_strCompany);
                results.Add("Erg_Name", strName_Ergebnis);
                results.Add("PLZ", in_strZIP);
                results.Add("Erg_PLZ", strPlz_Ergebnis);
                results.Add("Ort", in_strCity);
                results.Add("Erg_Ort", strOrt_Ergebnis);
            }
            catch (Exception ex)
            {
                resultCode = 999;
                // The message is matched exactly against three fault strings: INVALID_INPUT gives
                // 211, INVALID_REQUESTER_INFO gives 206 and MS_UNAVAILABLE gives 205. Any other
                // message keeps 999.
                if (ex.Message == "INVALID_INPUT")
                {
                    resultCode = 211;
                }
                if (ex.Message == "INVALID_REQUESTER_INFO")
                {
                    resultCode = 206;
                }
                if (ex.Message == "MS_UNAVAILABLE")
                {
                    resultCode = 205;
                }
                // Keys added before the failure, such as UstId_1 and UstId_2, stay in the
                // dictionary alongside the exception details.
                results.Add("Exception", ex.Message);
                results.Add("ExceptionType", ex.GetType().ToString());
                results.Add("ExceptionTrace", ex.StackTrace);
            }

            results.Add("Source", GetSource());
            results.Add("ErrorCode", resultCode.ToString());
            return results;
        }
 
        string ErgCodeFromMatchCode(checkVatServiceEU.matchCode m)
        {
            // Item1 gives "A", Item2 gives "B", and Item3 or any other value gives "C".
            string erg = "C";

            switch (m)
            {
                case checkVatServiceEU.matchCode.Item1:
                    erg = "A";
                    break;
                case checkVatServiceEU.matchCode.Item2:
                    erg = "B";
                    break;
                case checkVatServiceEU.matchCode.Item3:
                    erg = "C";
                    break;
                default:
                    erg = "C";
                    break;
            }

            return erg;
        }
    }
}
