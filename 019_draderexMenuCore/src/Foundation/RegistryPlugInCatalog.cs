/*
 * Builds the plugin catalog from Windows registry keys given as a semicolon separated list of
 * paths. For each path, both HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER are read. Sub keys directly
 * under the path are plugin declarations. Sub keys whose names parse as a version within the
 * supported interface range are searched one level deeper for more declarations. Each declaration
 * sub key becomes a PlugInCatalogEntry, which takes its interface version and default load
 * priority from the version key name when those values are absent. Results are cached after the
 * first GetPlugInInfos call, and read errors are logged per key rather than passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

using draderex.Menu.Core.Interfaces;


namespace draderex.Menu.Core.Foundation
{
   /// <summary>
   /// A plugin catalog working on the Windows registry.
   /// </summary>
   internal class RegistryPlugInCatalog : IPlugInCatalog
   {
      /// <summary>
      /// Holds a semicolon separated list of registry keys being the roots where
      /// to search for PlugIns.
      /// </summary>
      private string _registryKeys;


      /// <summary>
      /// Holds the cached set of <see cref="IPlugInCatalogEntry"/>. 
      /// </summary>
      private List<IPlugInCatalogEntry> _plugInInfos;


      /// <summary>
      /// Initializes a new instance of the <see cref="RegistryPlugInCatalog"/> class.
      /// </summary>
      /// <param name="registryKeys">
      /// The registry keys being the roots where to search for PlugIns.
      /// </param>
      /// <exception cref="System.ArgumentNullException">
      /// <paramref name="registryKeys" /> is <c>null</c> or empty.
      /// </exception>
      public RegistryPlugInCatalog(string registryKeys)
      {
         // Null or empty is refused here. Splitting and trimming into separate keys happens later
         // in GetPlugInInfos.
         if (string.IsNullOrEmpty(registryKeys))
            throw new ArgumentNullException(nameof(registryKeys));

         _registryKeys = registryKeys;
      }


      #region IPlugInCatalog
      /// <summary>
      /// Gets the <see cref="IPlugInCatalogEntry"/>s for all PlugIns according to the configuration.
      /// </summary>
      /// <returns>A collection of <see cref="IPlugInCatalogEntry"/>.</returns>
      public ICollection<IPlugInCatalogEntry> GetPlugInInfos()
      {
         // The list is assigned before reading, so a failed or partial read is cached and not
         // retried on the next call.
         if (_plugInInfos == null)
         {
            _plugInInfos = new List<IPlugInCatalogEntry>();
            try
            {
               // Empty parts are dropped before trimming, so a part made only of spaces reaches
               // the lookup as an empty key name.
               foreach (var registryKey in _registryKeys
                  .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                  .Select(k => k.Trim()))
               {
                  // There is no try here because the per-key method catches and logs its own
                  // errors, so one bad key does not stop the others.
                  _plugInInfos.AddRange(_GetPlugInsByRegistryKey(registryKey));
               }
            }
            catch (Exception ex)
            {
               PlugIn.DiagnosticsManager.LogWarning("Error loading RegistryPlugInCatalog: \r\n" + ex.ToString());
            }
         }

         // Callers receive a read-only view of the cached list.
         return _plugInInfos.AsReadOnly();
      }
      #endregion // IPlugInCatalog


      #region Auxiliary Methods
      /// <summary>
      /// Finds PlugIn declarations in a registry key.
      /// </summary>
      /// <param name="registryKey">The registry key root.</param>
      /// <returns>A collection of <see cref="IPlugInCatalogEntry"/>.</returns>
      private ICollection<IPlugInCatalogEntry> _GetPlugInsByRegistryKey(string registryKey)
      {
         var result = new List<IPlugInCatalogEntry>();
         // LocalMachine is read before CurrentUser, so machine-wide entries come first in the
         // result. The same plugin declared in both hives yields two entries.
         foreach (var hkey in new[] { Registry.LocalMachine, Registry.CurrentUser })
         {
            // Reads declarations directly under the key. Version sub keys are also seen here as
            // candidates, but they are dropped unless they carry a PlugIn or Type value.
            result.AddRange(_GetPlugInsByRegistryKey(hkey, registryKey));

            try
            {
               // The key is opened read-only a second time only to list its sub key names. It is
               // closed in the finally before those names are used.
               var key = hkey.OpenSubKey(registryKey, false);
               if (key != null)
               {
                  string[] versionSubKeyNames = null;
                  try
                  {
                     versionSubKeyNames = key.GetSubKeyNames();
                  }
                  finally
                  {
                     key.Close();
                  }

                  foreach (var versionSubKey in versionSubKeyNames)
                  {
                     try
                     {
                        Version interfaceVersion;
                        // The range check is inclusive at both ends. With a supported range of 2.0
                        // to 2.5, sub keys "2.0" and "2.5" are searched, while "2.6" and "Other"
                        // are not.
                        if (Version.TryParse(versionSubKey, out interfaceVersion) &&
                           !(interfaceVersion < PlugInManager.Current.SupportedInterfaceVersionMin) &&
                           !(interfaceVersion > PlugInManager.Current.SupportedInterfaceVersionMax))
                        {
                           // The sub key name is appended with no separator inserted:
                           // "Software\App\PlugIns\" plus "2.1" gives "Software\App\PlugIns\2.1".
                           result.AddRange(_GetPlugInsByRegistryKey(hkey, registryKey + versionSubKey));
                        }
                     }
                     catch (Exception ex)
                     {
                        // A failure in one version sub key is logged with its combined path, and
                        // the next sub key is tried.
                        PlugIn.DiagnosticsManager.LogWarning(string.Format(
                           "Error loading RegistryPlugInCatalog: Reading key '{0}' failed.\r\n{1}",
                           registryKey + versionSubKey, ex));
                     }
                  }
               }
            }
            catch (Exception ex)
            {
               // Covers opening and listing the key in this hive. The other hive is still read
               // afterwards.
               PlugIn.DiagnosticsManager.LogWarning(string.Format(
                  "Error loading RegistryPlugInCatalog: Reading key '{0}' failed.\r\n{1}",
                  registryKey, ex));
            }
         }

         return result;
      }


      /// <summary>
      /// Finds PlugIn declarations in a registry key.
      /// </summary>
      /// <param name="registryKeyRoot">The registry key root.</param>
      /// <param name="registryKey">The registry key</param>
      /// <returns>A collection of <see cref="IPlugInCatalogEntry"/>.</returns>
      private ICollection<IPlugInCatalogEntry> _GetPlugInsByRegistryKey(
         RegistryKey registryKeyRoot, string registryKey)
      {
         var result = new List<IPlugInCatalogEntry>();
         try
         {
            // Opened read-only. A missing key yields an empty result without a warning.
            var key = registryKeyRoot.OpenSubKey(registryKey, false);
            if (key != null)
            {
               try
               {
                  var subKeyName = key.GetSubKeyNames();
                  foreach (var subKey in subKeyName)
                  {
                     var plugInCE = new PlugInCatalogEntry();
                     // Errors from opening a sub key fall outside the inner try. They end this
                     // key's scan through the outer catch, which keeps the entries already added.
                     var subkey = key.OpenSubKey(subKey, false);
                     if (subkey != null)
                     {
                        try
                        {
                           plugInCE.TypeName = RegistryHelper.GetStringValue(subkey,
                              new[] { "PlugIn", "Type" });
                           // Sub keys with no PlugIn or Type value are skipped without a warning,
                           // and the finally still closes the sub key.
                           if (string.IsNullOrEmpty(plugInCE.TypeName))
                              continue;
                           // The name is the type name up to the first comma, reduced to the part
                           // after the last dot. "A.B.MyPlugIn, Asm" gives "MyPlugIn". If there is
                           // no comma, the full type name is used.
                           plugInCE.Name = plugInCE.TypeName.Split(',')[0];
                           if (plugInCE.Name.LastIndexOf('.') > 0)
                              plugInCE.Name = plugInCE.Name.Substring(plugInCE.Name.LastIndexOf('.') + 1);

                           plugInCE.InterfaceVersion = RegistryHelper.GetVersionValue(subkey, new[] { "InterfaceVersion" });
                           Version interfaceVersion;
                           // With no InterfaceVersion value, the version is taken from the last
                           // segment of the parent key's full name. For
                           // "HKEY_CURRENT_USER\Software\App\PlugIns\2.1" that is 2.1, while a
                           // non-version name such as "PlugIns" leaves it null.
                           if (plugInCE.InterfaceVersion == null &&
                              Version.TryParse(key.Name.Substring(key.Name.LastIndexOf('\\') + 1), out interfaceVersion))
                           {
                              plugInCE.InterfaceVersion = interfaceVersion;
                           }

                           // The default priority is the Build part of the interface version:
                           // 3.2.7 gives 7, and a two-part version such as 2.1 gives -1 because
                           // Version reports a missing Build as -1. With no interface version, the
                           // priority stays at 0.
                           if (plugInCE.InterfaceVersion != null)
                              plugInCE.LoadPriority = plugInCE.InterfaceVersion.Build;

                           // An explicit LoadPriority or Priority value overrides that default.
                           plugInCE.LoadPriority = RegistryHelper.GetIntValue(subkey,
                              new[] { "LoadPriority", "Priority" }) ?? plugInCE.LoadPriority;
                           plugInCE.RequirementsCheckOnly = RegistryHelper.GetBoolValue(subkey,
                              new[] { "RequirementsCheckOnly" });
                           // The catalog name embeds the text form of the parent key whose sub
                           // keys are being read, which is its full name including the hive.
                           plugInCE.CatalogName = string.Format("{0} ({1})", GetType().Name, key);
                           plugInCE.MinDraderexVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MinDraderexVersion" });
                           plugInCE.MaxDraderexVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MaxDraderexVersion" });
                           plugInCE.MinClientVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MinClientVersion" });
                           plugInCE.MaxClientVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MaxClientVersion" });
                           plugInCE.MinOSVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MinOSVersion" });
                           plugInCE.MaxOSVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MaxOSVersion" });
                           plugInCE.MinNetFxVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MinNetFxVersion" });
                           plugInCE.MaxNetFxVersion = RegistryHelper.GetVersionValue(subkey, new[] { "MaxNetFxVersion" });
                           // Unlike the file catalog, the search path is stored as read, with no
                           // expansion, rooting or existence check.
                           plugInCE.SearchPath = RegistryHelper.GetStringValue(subkey,
                              new[] { "Path", "SearchPath" });
                           plugInCE.SuppressLoadErrors = RegistryHelper.GetBoolValue(subkey,
                              new[] { "SuppressLoadErrors", "SuppressLoadError" });
                           plugInCE.AdministratorRequired = RegistryHelper.GetBoolValue(subkey,
                              new[] { "Administrator", "AdministratorRequired" });
                           plugInCE.DevelopmentRequired = RegistryHelper.GetBoolValue(subkey,
                              new[] { "Development", "DevelopmentRequired" });
                           plugInCE.PresentationRequired = RegistryHelper.GetBoolValue(subkey,
                              new[] { "Presentation", "PresentationRequired", 
                              "Demo", "DemoRequired" });
                           plugInCE.ProFileRequired = RegistryHelper.GetBoolValue(subkey,
                              new[] { "Profile", "ProfileRequired" });

                           plugInCE.PrerequisitesMode = RegistryHelper.GetStringValue(subkey,
                              new[] { "PrerequisiteMode", "PrerequisitesMode" });
                           plugInCE.PrerequisitesCondition = RegistryHelper.GetStringValue(subkey,
                              new[] { "Prerequisites", "PrerequisitesCondition" });
                           plugInCE.ConfigParamsMode = RegistryHelper.GetStringValue(subkey,
                              new[] { "ConfigParamsMode" });
                           plugInCE.ConfigParamsCondition = RegistryHelper.GetStringValue(subkey,
                              new[] { "ConfigParams", "ConfigParamsCondition" });

                           plugInCE.ShowInterfaceVersionError = RegistryHelper.GetBoolValue(subkey,
                              new[] { "ShowInterfaceVersionError" });
                           plugInCE.InterfaceVersionErrorMessage = RegistryHelper.GetStringValue(subkey,
                              new[] { "InterfaceVersionErrorMessage" });
                           plugInCE.ShowClientVersionError = RegistryHelper.GetBoolValue(subkey,
                              new[] { "ShowClientVersionError" });
                           plugInCE.ClientVersionErrorMessage = RegistryHelper.GetStringValue(subkey,
                              new[] { "ClientVersionErrorMessage" });
                           plugInCE.ShowOSVersionError = RegistryHelper.GetBoolValue(subkey, new[] { "ShowOSVersionError" });
                           plugInCE.OSVersionErrorMessage = RegistryHelper.GetStringValue(subkey,
                              new[] { "OSVersionErrorMessage" });
                           plugInCE.ShowNetFxVersionError = RegistryHelper.GetBoolValue(subkey,
                              new[] { "ShowNetFxVersionError" });
                           plugInCE.NetFxVersionErrorMessage = RegistryHelper.GetStringValue(subkey,
                              new[] { "NetFxVersionErrorMessage" });

                           result.Add(plugInCE);
                        }
                        catch (Exception ex)
                        {
                           // A failure on one declaration is logged, and the remaining sub keys
                           // are still read.
                           PlugIn.DiagnosticsManager.LogWarning(string.Format(
                              "Error loading RegistryPlugInCatalog: Reading key '{0}' failed.\r\n{1}", subkey,
                              ex));
                        }
                        finally
                        {
                           // Each opened sub key is closed whether it was used, skipped or failed.
                           subkey.Close();
                        }
                     }
                  }
               }
               finally
               {
                  // The parent key is closed only after all sub keys are processed, since they are
                  // opened through it.
                  key.Close();
               }
            }
         }
         catch (Exception ex)
         {
            // Failures opening or listing the key are logged, and the entries gathered so far are
            // still returned.
            PlugIn.DiagnosticsManager.LogWarning(string.Format(
               "Error loading RegistryPlugInCatalog: Reading key '{0}' failed.\r\n{1}",
               registryKey, ex));
         }

         return result;
      }
      #endregion // Auxiliary Methods
   }
}
