/*
 * Gives callers integer handles to Z3AdressScreening objects and returns results as string arrays,
 * with a status in slot 0 and error text in slot 1. The handle counter and the dictionary are
 * static, so all instances share them. The expected order is Create, then SetAuthentification,
 * then Verify for each address, and finally Destroy. Calling Verify before SetAuthentification
 * ends in the catch with status "0".
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DalreRel.Tools.Misc
{
    public class Z3AdressScreeningVO
    {
        /// <summary>
        /// Starts at -1 so the first handle is 0. Handles only grow and are never reused after
        /// Destroy.
        /// </summary>
        protected static int nHandle = -1;
        protected static Dictionary<int, Z3AdressScreening> dictVerifyObjs = new Dictionary<int, Z3AdressScreening>();

        public string[] Create()
        {
            string[] ares = new string[2];
            try
            {
                dictVerifyObjs.Add(++nHandle, new Z3AdressScreening());
            }
            catch (Exception exx)
            {
                // Create reports failure as "-1" in slot 0, unlike the "0" used by the other
                // methods.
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
                // An unknown handle throws KeyNotFoundException, so the caller sees status "0"
                // with that exception text rather than the "Unknown handle" message.
                Z3AdressScreening o = dictVerifyObjs[in_hVerify];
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

        public string[] SetAuthentification(int in_hVerify, string in_strUrl, string in_strUser, string in_strPass, string in_strMandant, string in_strProfile)
        {
            string[] ares = new string[2];
            try
            {
                Z3AdressScreening o = dictVerifyObjs[in_hVerify];
                if (o == null)
                {
                    ares[0] = "0";
                    ares[1] = "Unknown handle " + in_hVerify.ToString();
                    return ares;
                }
                // Replaces any earlier client and request on this object, so calling it again
                // switches the endpoint, credentials, mandator or profile.
                o.SetAuthentification(in_strUrl, in_strUser, in_strPass, in_strMandant, in_strProfile);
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

        public string[] Verify(int in_hVerify, string in_strCompany, string in_strCountry, string in_strZIP, string in_strCity, string in_strStreet, string in_strRef, int in_nTimeout)
        {
            string[] ares = new string[2];

            try
            {
                Z3AdressScreening o = dictVerifyObjs[in_hVerify];
                if (o == null)
                {
                    ares[0] = "0";
                    ares[1] = "Unknown handle " + in_hVerify.ToString();
                    return ares;
                }

                // Exceptions from the service call, including SOAP faults, end in the catch as
                // status "0" with their text.
                Dictionary<string, string> dictResults = o.Verify(in_strCompany, in_strCountry,
                    in_strZIP, in_strCity, in_strStreet, in_strRef, in_nTimeout);
                    
                // Slot 2 holds the entry count, followed by key/value pairs. An OK response with
                // hits has nine entries, giving 21 slots with keys at 3, 5, up to 19.
                ares = new string[3 + dictResults.Count * 2];

                int nIndex = 2;
                ares[nIndex++] = dictResults.Count.ToString(); //First entry at [2] is the count of results

                foreach (KeyValuePair<string, string> kvp in dictResults)
                {
                    ares[nIndex++] = kvp.Key;
                    // Null values, such as a missing service message, become "" so that no slot is
                    // left null.
                    ares[nIndex++] = (Object.Equals(kvp.Value, null) ? "" : kvp.Value);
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

    }

}
