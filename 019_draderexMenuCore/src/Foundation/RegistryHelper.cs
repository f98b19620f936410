/*
 * Reads registry values by any of several candidate names and converts them to string, int, bool
 * or Version, each giving null or false when nothing usable is found. It also maps the .NET
 * Framework 4.x Release value under HKLM, read through the 32-bit view, to the matching framework
 * version.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Provides extensions for <see cref="RegistryKey"/>.
    /// </summary>
    public static class RegistryHelper
    {
        public static string GetStringValue(this RegistryKey registryKey, params string[] names)
        {
            if (registryKey == null)
            {
                return null;
            }
            if ((names == null) || (names.Length == 0))
            {
                return null;
            }

            string value = null;
            // Takes the first value name, in the key's own order, that matches any candidate
            // ignoring case, so when the key holds several candidates the registry order decides,
            // not the order of names.
            var regName = registryKey.GetValueNames().FirstOrDefault(k => names.Any(n => string.Equals(k, n, StringComparison.InvariantCultureIgnoreCase)));
            if (!string.IsNullOrEmpty(regName))
            {
                // The as-cast yields null for non-string values such as DWORDs, so the typed
                // getters below only parse values stored as text.
                value = registryKey.GetValue(regName) as string;
            }
            return value;
        }

        public static int? GetIntValue(this RegistryKey registryKey, params string[] names)
        {
            var value = GetStringValue(registryKey, names);
            int intValue;
            if (!string.IsNullOrEmpty(value) && (int.TryParse(value, out intValue)))
            {
                return intValue;
            }

            return null;
        }

        public static bool GetBoolValue(this RegistryKey registryKey, params string[] names)
        {
            var value = GetStringValue(registryKey, names);
            bool boolValue;
            if (!string.IsNullOrEmpty(value) && (bool.TryParse(value, out boolValue)))
            {
                // Missing, empty and unparseable values all give false, so callers cannot tell
                // them apart from a stored "False".
                return boolValue;
            }

            return false;
        }

        public static Version GetVersionValue(this RegistryKey registryKey, params string[] names)
        {
            var value = GetStringValue(registryKey, names);
            Version versionValue;
            if (!string.IsNullOrEmpty(value) && (Version.TryParse(value, out versionValue)))
            {
                return versionValue;
            }

            return null;
        }

        /// <summary>
        /// Get minimum release version of .NET Framework 
        /// </summary>
        public static Version GetNetFx45PlusVersion()
        {
            const string subkey = "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\";

            // Opened through the 32-bit view; a missing key or missing Release value gives null.
            using (var ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subkey))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    return CheckNetFx45PlusVersion((int)ndpKey.GetValue("Release"));
                }
                else
                {
                    return null;
                }
            }
        }

        private static Version CheckNetFx45PlusVersion(int releaseKey)
        {
            // Thresholds are tested from highest to lowest so the first match is the newest
            // version reached; for example 461310 fails 461808 but passes 461308 and gives 4.7.1,
            // and every value at or above 461808 reports 4.7.2.
            if (releaseKey >= 461808)
            {
                return new Version(4, 7, 2, 0);
            }
            if (releaseKey >= 461308)
            {
                return new Version(4, 7, 1, 0);
            }
            if (releaseKey >= 460798)
            {
                return new Version(4, 7, 0, 0);
            }
            if (releaseKey >= 394802)
            {
                return new Version(4, 6, 2, 0);
            }
            if (releaseKey >= 394254)
            {
                return new Version(4, 6, 1, 0);
            }
            if (releaseKey >= 393295)
            {
                return new Version(4, 6, 0, 0);
            }
            if (releaseKey >= 379893)
            {
                return new Version(4, 5, 2, 0);
            }
            if (releaseKey >= 378675)
            {
                return new Version(4, 5, 1, 0);
            }
            if (releaseKey >= 378389)
            {
                return new Version(4, 5, 0, 0);
            }
            // .NET framework is no version prior to 4.5 installed.
            return null;
        }
    }
}
