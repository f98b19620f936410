/*
 * Evaluates load conditions: inclusive version ranges for the product, the client, the OS and
 * .NET, configuration-parameter expressions, and installed MSI products found by upgrade code.
 * Each Eval method passes when a bound or condition is absent. Condition strings are split into
 * tokens and combined by an Any or All mode, and each token is checked by CheckConfigParam or
 * CheckPrerequisite. An unknown mode is logged and treated as passing. The .NET version is
 * resolved once and kept in a static field for later calls.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace draderex.Menu.Core.Foundation
{
    public static class LoadConditionHelper
    {
        /// <summary>
        /// Binds to the Windows Installer function that enumerates products sharing an upgrade
        /// code; a return value of 0 means a product was found at the requested index.
        /// </summary>
        [DllImport("Msi", EntryPoint = "MsiEnumRelatedProducts", CharSet = CharSet.Auto)]
        private static extern uint _MsiEnumRelatedProducts(string strUpgradeCode, int reserved, int iIndex, StringBuilder sbProductCode);

        /// <summary>
        /// Filled on the first EvalNetFxVersion call and reused afterwards.
        /// </summary>
        private static Version _netFxVersion;

        /// <summary>
        /// Both bounds are inclusive: with a minimum of 2.0, a version of 2.0 passes. A null bound
        /// is skipped.
        /// </summary>
        public static bool EvalDraderexVersion(Version minDraderexVersion, Version maxDraderexVersion)
        {
            if (minDraderexVersion != null && PlugIn.DRADEREXSessionProxy.Version < minDraderexVersion)
            {
                return false;
            }

            if (maxDraderexVersion != null && PlugIn.DRADEREXSessionProxy.Version > maxDraderexVersion)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The client version is fetched separately for each bound that is set.
        /// </summary>
        public static bool EvalClientVersion(Version minClientVersion, Version maxClientVersion)
        {
            if (minClientVersion != null && PlugIn.DRADEREXSessionProxy.GetClientVersion() < minClientVersion)
            {
                return false;
            }

            if (maxClientVersion != null && PlugIn.DRADEREXSessionProxy.GetClientVersion() > maxClientVersion)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares against Environment.OSVersion.Version, using the same inclusive bounds as the
        /// other checks.
        /// </summary>
        public static bool EvalOSVersion(Version minOSVersion, Version maxOSVersion)
        {
            if (minOSVersion != null && Environment.OSVersion.Version < minOSVersion)
            {
                return false;
            }

            if (maxOSVersion != null && Environment.OSVersion.Version > maxOSVersion)
            {
                return false;
            }

            return true;
        }

        public static bool EvalNetFxVersion(Version minNetFxVersion, Version maxNetFxVersion)
        {
            // Prefers the version from the registry helper and falls back to Environment.Version
            // when that returns null. Once set, the value is never re-read.
            _netFxVersion = _netFxVersion ?? RegistryHelper.GetNetFx45PlusVersion() ?? Environment.Version;

            if (minNetFxVersion != null && _netFxVersion < minNetFxVersion)
            {
                return false;
            }

            if (maxNetFxVersion != null && _netFxVersion > maxNetFxVersion)
            {
                return false;
            }

            return true;
        }

        public static bool EvalConfigParamsCondition(string configParamsCondition, string configParamsMode, bool suppressErrorMessages)
        {
            // A null or empty condition always passes, and an empty mode defaults to Any.
            if (string.IsNullOrEmpty(configParamsCondition))
            {
                return true;
            }

            if (string.IsNullOrEmpty(configParamsMode))
            {
                configParamsMode = "Any";
            }

            // Tokens may be separated by commas, semicolons, colons, slashes or spaces, so "A;!B"
            // gives "A" and "!B".
            var configParams = configParamsCondition.Split(new[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (configParamsMode.Equals("Any", StringComparison.InvariantCultureIgnoreCase))
            {
                // If the string holds only separators there are no tokens, so Any fails while All
                // passes.
                if (!configParams.Any(cp => CheckConfigParam(cp)))
                {
                    return false;
                }
            }
            else if (configParamsMode.Equals("All", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!configParams.All(cp => CheckConfigParam(cp)))
                {
                    return false;
                }
            }
            else
            {
                // An unrecognized mode does not fail the condition; the flag only chooses between
                // an information and a warning log entry.
                if (suppressErrorMessages)
                {
                    PlugIn.DiagnosticsManager.LogInformation($"Ignoring unknown ConfigParamsMode '{configParamsMode}'.");
                }
                else
                {
                    PlugIn.DiagnosticsManager.LogWarning($"Ignoring unknown ConfigParamsMode '{configParamsMode}'.");
                }
            }

            return true;
        }

        public static bool EvalPrerequisitesCondition(string prerequisitesCondition, string prerequisitesMode, bool suppressErrorMessages)
        {
            if (string.IsNullOrEmpty(prerequisitesCondition))
            {
                return true;
            }

            if (string.IsNullOrEmpty(prerequisitesMode))
            {
                prerequisitesMode = "Any";
            }

            // Uses the same separators and the same Any/All rules as EvalConfigParamsCondition,
            // applied to upgrade-code tokens.
            var prerequisites = prerequisitesCondition.Split(new[] { ',', ';', ':', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            if (prerequisitesMode.Equals("Any", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!prerequisites.Any(pre => CheckPrerequisite(pre)))
                {
                    return false;
                }
            }
            else if (prerequisitesMode.Equals("All", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!prerequisites.All(pre => CheckPrerequisite(pre)))
                {
                    return false;
                }
            }
            else
            {
                if (suppressErrorMessages)
                {
                    PlugIn.DiagnosticsManager.LogInformation($"Ignoring unknown PrerequisitesMode '{prerequisitesMode}'.");
                }
                else
                {
                    PlugIn.DiagnosticsManager.LogWarning($"Ignoring unknown PrerequisitesMode '{prerequisitesMode}'.");
                }
            }

            return true;
        }

        /// <summary>
        /// Token grammar: any mix of prefixes ('!' negate, '?' optional, '#' test for a non-blank
        /// value), then an optional "Set." part. For example, "!?Cfg.FLAG" is negated and optional,
        /// with set "Cfg" and parameter "FLAG".
        /// </summary>
        internal static bool CheckConfigParam(string configParam)
        {
            try
            {
                var optional = false;
                var notValue = false;
                var configParamKey = false;

                var complementCharFound = false;
                // Strips prefix characters one at a time, in any order and repeated, until the
                // first character is none of them.
                do
                {
                    if (configParam.StartsWith("!"))
                    {
                        // negation

                        notValue = true;
                        configParam = configParam.Substring(1);
                    }
                    else if (configParam.StartsWith("?"))
                    {
                        // optional

                        optional = true;
                        configParam = configParam.Substring(1);
                    }
                    else if (configParam.StartsWith("#"))
                    {
                        // configParam as key

                        configParamKey = true;
                        configParam = configParam.Substring(1);
                    }
                    else
                    {
                        // no complement char found

                        complementCharFound = false;
                        break;
                    }

                    // one or more complement char found

                    complementCharFound = true;
                } while (complementCharFound);

                var configSetName = "";
                // The first part is the set name, and the rest keeps any further dots: "A.B.C"
                // gives set "A" and parameter "B.C". A token such as ".X" splits into one part, so
                // reading index 1 throws and the catch returns false.
                if (configParam.Contains("."))
                {
                    var configParts = configParam.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                    configSetName = configParts[0];
                    configParam = configParam.Split(new char[] { '.' }, 2, StringSplitOptions.RemoveEmptyEntries)[1];
                }

                bool value;
                // With '#', the token is true when the parameter's value is not null, empty or
                // whitespace.
                if (!configParamKey)
                {
                    value = PlugIn.DRADEREXSessionProxy.GetConfigParamBool(configSetName, configParam, optional);
                    // The LEGACY_UI result from configuration is replaced by MdiManager's
                    // LegacyUIEnabled after the lookup.
                    if (string.Equals(configParam, "LEGACY_UI", StringComparison.InvariantCultureIgnoreCase))
                    {
                        value = PlugIn.MdiManager.LegacyUIEnabled;
                    }
                }
                else
                {
                    // #ApplicationName

                    value = !string.IsNullOrWhiteSpace(PlugIn.DRADEREXSessionProxy.GetConfigParam(configSetName, configParam, null));
                }

                // Negation is applied last, after the lookup and any LEGACY_UI override.
                if (notValue)
                {
                    return !value;
                }

                return value;
            }
            catch (Exception exc)
            {
                // On any exception the result is false, even for a negated token.
                Trace.TraceInformation("CheckConfigParam failed for {0}:\r\n{1}", configParam, exc);
            }

            return false;
        }

        /// <summary>
        /// A token that is not a GUID leaves value false, so "!notaguid" evaluates to true.
        /// </summary>
        internal static bool CheckPrerequisite(string upgradeCode)
        {
            try
            {
                var value = false;

                var notValue = false;
                if (upgradeCode.StartsWith("!"))
                {
                    notValue = true;
                    upgradeCode = upgradeCode.Substring(1);
                }

                if (Guid.TryParse(upgradeCode, out var upgradeCodeGuid))
                {
                    // Sized for a 38-character braced GUID plus a terminator.
                    var sbProductCode = new StringBuilder(39);
                    // The "b" format produces the braced form. Index 0 asks for the first related
                    // product, so a result of 0 means at least one is installed.
                    value = _MsiEnumRelatedProducts(upgradeCodeGuid.ToString("b"), 0, 0, sbProductCode) == 0;
                }

                if (notValue)
                {
                    return !value;
                }

                return value;
            }
            catch (Exception exc)
            {
                Trace.TraceInformation("CheckConfigParam failed for {0}:\r\n{1}", upgradeCode, exc);
            }

            return false;
        }
    }
}
