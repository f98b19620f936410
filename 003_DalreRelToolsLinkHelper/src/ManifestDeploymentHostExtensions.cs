/*
 * Adds a parameterless Install to ManifestDeploymentHost that reads a -forcelocalcopy or
 * /forcelocalcopy switch, matched case-insensitively anywhere in any argument, and passes it on.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace DalreRel.Tools.LinkHelper
{
	static class ManifestDeploymentHostExtensions
	{
        #region internal members

        internal static bool Install(this ManifestDeploymentHost host)
        {
            bool	forceLocalCopy = Environment.GetCommandLineArgs()
                                         .Any(arg => Regex.Match(arg, @"(-|/)forcelocalcopy", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Success);

            return host.Install(forceLocalCopy);
        }
        #endregion
    }
}
