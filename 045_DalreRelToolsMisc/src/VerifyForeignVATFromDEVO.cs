/*
 * Lets callers work with VAT-ID verifiers through integer handles and read every result from a
 * string array with a status and an error text. Create stores a new VerifyForeignVATFromEU under
 * the next handle in a static dictionary shared by all instances. SetBaseUrl, SetProxy, Verify and
 * Destroy then look the object up by that handle. Verify may replace the stored object with a
 * VerifyForeignVATFromDE, and that replacement stays in place for later calls on the same handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalreRel.Tools.Misc
{
    public class VerifyForeignVATFromDEVO
    {
        /// <summary>
        /// Starts at -1 so the first handle issued is 0. It only counts upward, so handles freed by
        /// Destroy are never issued again.
        /// </summary>
        protected static int nHandle = -1;
        protected static Dictionary<int, IVerifyForeignVAT> dictVerifyObjs = new Dictionary<int, IVerifyForeignVAT>();

        public string[] Create()
        {
            string[] ares = new string[2];

            try
            {
                dictVerifyObjs.Add(++nHandle, new VerifyForeignVATFromEU());
            }
            catch (Exception exx)
            {
                ares[0] = "-1";
                ares[1] = exx.ToString();
                return ares;
            }

            ares[0] = nHandle.ToString();
            ares[1] = "";

            return ares;
        }
        public string[] Destroy(int in_hVerify)
        {
            string[] ares = new string[2];

            try
            {
                // An unknown handle makes the indexer throw KeyNotFoundException. The caller then
                // gets status "0" with the exception text from the catch, not the "Unknown handle"
                // message.
                IVerifyForeignVAT o = dictVerifyObjs[in_hVerify];

                if (o == null)
                {
                    ares[0] = "0";
                    ares[1] = "Unknown handle " + in_hVerify.ToString();
                    return ares;
                }

                dictVerifyObjs.Remove(in_hVerify);
                o = null;
            }
            catch (Exception ex)
            {
                ares[0] = "0";
                ares[1] = ex.ToString();
                return ares;
            }

            ares[0] = "1";
            ares[1] = "";

            return ares;
        }
        public string[] SetBaseUrl(int in_hVerify, string in_strBaseUrl)
        {
            string[] ares = new string[2];

            try
            {
                // Only the object currently stored is changed. When Verify swaps in the other
                // verifier, GetVerifyForeignVAT copies only the proxy settings, so a base URL set
                // here does not carry over.
                IVerifyForeignVAT o = dictVerifyObjs[in_hVerify];

                if (o == null)
                {
                    ares[0] = "0";
                    ares[1] = "Unknown handle " + in_hVerify.ToString();
                    return ares;
                }
                o.SetBaseUrl(in_strBaseUrl);
            }
            catch (Exception ex)
            {
                ares[0] = "0";
                ares[1] = ex.ToString();
                return ares;
            }

            ares[0] = "1";
            ares[1] = "";

            return ares;
        }

        public string[] SetProxy(int in_hVerify, string in_strProxyAddress, bool in_bProxyBypassOnLocal, string in_strProxyBypassList, string in_strProxyUser, string in_strProxyPassword, string in_strProxyDomain)
        {
            string[] ares = new string[2];

            try
            {
                IVerifyForeignVAT o = dictVerifyObjs[in_hVerify];

                if (o == null)
                {
                    ares[0] = "0";
                    ares[1] = "Unknown handle " + in_hVerify.ToString();
                    return ares;
                }
                o.SetProxy(in_strProxyAddress, in_bProxyBypassOnLocal, in_strProxyBypassList, in_strProxyUser,
                    in_strProxyPassword, in_strProxyDomain);
            }
            catch (Exception ex)
            {
                ares[0] = "0";
                ares[1] = ex.ToString();
                return ares;
            }

            ares[0] = "1";
            ares[1] = "";

            return ares;
        }
        public string[] Verify(int in_hVerify, string in_strUStIdSrc, string in_strUStId, string in_strCompany, string in_strCity, string in_strZIP, string in_strStreet, bool in_bPrint, int in_nTimeout, string in_strKennLand = null)
        {
            string[] ares = new string[2];

            try
            {
                IVerifyForeignVAT o = GetVerifyForeignVAT(in_hVerify, in_strUStIdSrc, in_strUStId, in_strKennLand);

                if (o == null)
                {
                    ares[0] = "0";
                    ares[1] = "Unknown handle " + in_hVerify.ToString();
                    return ares;
                }

                Dictionary<string, string> dictResults = o.Verify(in_strUStIdSrc, in_strUStId, in_strCompany, in_strCity, in_strZIP, in_strStreet, in_bPrint, in_nTimeout, String.Empty, in_strKennLand);
                // A null in_strKennLand is stored as a null value. If o.Verify already returned a
                // KENN_LAND key, Add throws and the call ends with status "0".
                dictResults.Add("KENN_LAND", in_strKennLand);

                // Slot 2 holds the entry count, followed by key/value pairs. Three entries give
                // nine slots, with keys at 3, 5 and 7; slots 0 and 1 are filled after the try.
                ares = new string[3 + dictResults.Count * 2];

                int nIndex = 2;

                ares[nIndex++] = dictResults.Count.ToString();

                foreach (string strKey in dictResults.Keys)
                {
                    ares[nIndex++] = strKey;
                    ares[nIndex++] = dictResults[strKey];
                }
            }
            catch (Exception ex)
            {
                ares[0] = "0";
                ares[1] = ex.ToString();
                return ares;
            }

            ares[0] = "1";
            ares[1] = "";

            return ares;
        }

        private IVerifyForeignVAT GetVerifyForeignVAT(int in_hVerify, string in_strUStIdSrc, string in_strUStId, string in_strKennLand)
        {
            if (UseBZSt(in_strUStIdSrc, in_strKennLand))
            {
                var bzstVerifyForeignVat = new VerifyForeignVATFromDE();
                // The replacement receives the current object's proxy settings through GetProxy
                // before it takes over the handle. Later calls reuse it even when UseBZSt no
                // longer matches, because the else branch returns whatever is stored.
                bzstVerifyForeignVat.SetProxy(dictVerifyObjs[in_hVerify].GetProxy());
                dictVerifyObjs[in_hVerify] = bzstVerifyForeignVat;
                return dictVerifyObjs[in_hVerify];
            }
            else
            {
                return dictVerifyObjs[in_hVerify];
            }
        }

        private bool UseBZSt(string in_strUStIdSrc, string in_strKennLand)
        {
            // Both tests ignore case: source ID "de123" with in_strKennLand "xe" gives true, while
            // "AT123", or an empty in_strKennLand, gives false.
            return !String.IsNullOrEmpty(in_strUStIdSrc) && in_strUStIdSrc.ToUpper().StartsWith("DE") && !String.IsNullOrEmpty(in_strKennLand) && in_strKennLand.ToUpper().Contains("E");
        }
    }
}
