/*
 * Wraps the blacklist check so callers get strings rather than exceptions: ["1", "", score] on
 * success, or ["0", exception text, ""] when anything fails.
 */
using System;

namespace DalreRel.Tools.Misc
{
	class FormatCheckBlacklistVO
	{
		public string[] Check(string in_strURL, string in_strUsername, string in_strPassword, int in_intSecurityCode, int in_intMaxRecMsgSize, string in_strName, string in_strAddress, string in_strCountry)
		{
			try
			{
			    FormatCheckBlacklist objFormatCheckBlacklist = new FormatCheckBlacklist();
				int nRc = objFormatCheckBlacklist.Check(in_strURL,in_strUsername,in_strPassword, in_intSecurityCode, in_intMaxRecMsgSize, in_strName, in_strAddress, in_strCountry);

				string[] astrRc = new string[3];
				astrRc[0] = "1";
				astrRc[1] = "";
				astrRc[2] = nRc.ToString();
				return astrRc;
			}
			catch(Exception e)
			{
				// The failure array keeps three elements, with an empty score.
				string[] astrRc = new string[3];
				astrRc[0] = "0";
				astrRc[1] = e.ToString();
				astrRc[2] = "";
				return astrRc;
			}
		}
	}
}
