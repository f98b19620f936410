using System.Collections.Generic;

namespace DalreRel.Tools.Misc
{
    /// <summary>
    /// Common calls of the VIES and the German verifier, so a handle can switch between them.
    /// </summary>
    public interface IVerifyForeignVAT
    {
        void SetBaseUrl(string in_strBaseUrl);
        void SetProxy(string in_strProxyAddress, bool in_bProxyBypassOnLocal, string in_strProxyBypassList, string in_strProxyUser, string in_strProxyPassword, string in_strProxyDomain);
        VerifyForeignVATProxy GetProxy();
        Dictionary<string, string> Verify(string in_strUStIdSrc, string in_strUStId, string in_strCompany, string in_strCity, string in_strZIP, string in_strStreet, bool in_bPrint, int in_nTimeout, string in_strCompanyType = null, string in_strLeanderkenn = null);
    }
}
