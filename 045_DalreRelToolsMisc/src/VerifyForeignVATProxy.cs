/*
 * Carries proxy settings from one verifier to another: GetProxy fills it and it is passed to
 * SetProxy on a replacement. Its properties are internal, so only this assembly sets them.
 */
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Timers;

namespace DalreRel.Tools.Misc
{
  public class VerifyForeignVATProxy
    {
        internal string in_strProxyAddress { get; set; }
        internal bool in_bProxyBypassOnLocal { get; set; }
        internal string[] in_strProxyBypassList { get; set; }
        internal string in_strProxyUser { get; set; }
        internal string in_strProxyPassword { get; set; }
        internal string in_strProxyDomai { get; set; }
    }
}
