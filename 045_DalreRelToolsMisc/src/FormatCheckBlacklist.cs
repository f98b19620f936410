/*
 * Screens one company against embargo lists through a SOAP service and returns a combined score.
 * It logs in, sends a check request carrying the login cookie, then logs out with the same cookie.
 * Any service or network exception propagates to the caller, and in that case the logout step is
 * not reached.
 */
using System;
using System.Net;
using System.ServiceModel;

using DalreRel.Tools.Misc.Format;

namespace DalreRel.Tools.Misc
{
	class FormatCheckBlacklist
	{
        //    '*******************************************************************************
        //    ' CHECK_BLACKLIST
        //    ' Prüft eine Firmenadresse auf Übereinstimmung mit den Handelsembargo-Listen.
        //    '  Input:
        //    '   -> in_strURL = URL der Webschnittstelle
        //    '   -> in_strUsername = Benutzername
        //    '   -> in_strPassword = Benutzerkennwort
        //    '   -> in_intSecurityCode = Security-Group Code
        //    '   -> in_intMaxRecMsgSize = Max Recieved Messagesize in bytes
        //    '  -> in_strName = Firmenname
        //    '  -> in_strAddress = Straße, Postleitzahl, Ort
        //    '  -> in_strCountry = Land
        //    '  Returns:
        //    '   -> Summe aus dem Gesamtergebnis und dem Ergebnis des ersten Embargo-Treffers.
        //    '*******************************************************************************
		public int Check(string in_strURL, string in_strUsername, string in_strPassword, int in_intSecurityCode, int in_intMaxRecMsgSize, string in_strName, string in_strAddress, string in_strCountry)
		{
			int nRc = 0;
			int nMatch = 0;
			
            // An https URL selects transport security; any other scheme sends plain HTTP.
            BasicHttpBinding objBinding = new BasicHttpBinding(in_strURL.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
			objBinding.TransferMode = TransferMode.Buffered;
			// The binding rejects replies larger than this many bytes.
			objBinding.MaxReceivedMessageSize = (long)in_intMaxRecMsgSize;

			SAMServiceHostClient objWS = new SAMServiceHostClient(objBinding, new EndpointAddress(in_strURL));

			LoginRequest objLoginRequest = new LoginRequest();
			objLoginRequest.Username = in_strUsername;
			objLoginRequest.Password = in_strPassword;

			LoginResponse objLoginResponse = objWS.Login(objLoginRequest);

			CheckRequest objCheckRequest = new CheckRequest();
			objCheckRequest.Name = in_strName;
            objCheckRequest.Address = in_strAddress;
            objCheckRequest.Country = in_strCountry;
			objCheckRequest.SecurityGroupCode = in_intSecurityCode;
			objCheckRequest.Cookie = objLoginResponse.Cookie;
			// The format is two-digit year, month, day, hour, minute and second, so two checks
			// within the same second carry the same value.
			objCheckRequest.RecordIdentification = DateTime.Now.ToString("yyMMddHHmmss");

			CheckResponse objCheckResponse = objWS.Check(objCheckRequest);
			nRc = objCheckResponse.SimpleResult;
            // Only the first embargo match counts; with no match, nMatch stays 0.
            if (objCheckResponse.EmbargoMatch.Length > 0)
            {
                nMatch = objCheckResponse.EmbargoMatch[0].SimpleResult;
            }

			LogoutRequest objLogoutRequest = new LogoutRequest();
			objLogoutRequest.Cookie = objLoginResponse.Cookie;

			objWS.Logout(objLogoutRequest);

			// For example, an overall result of 1 and a first-match result of 2 return 3.
			return nRc + nMatch;
		}
	}
}
