/*
 * Builds the plugin catalog from XML declaration files found under a semicolon separated list of
 * directories. GetPlugInInfos expands and filters the directory list once, gives each directory a
 * descending default load priority, and hands each directory to _GetPlugInsByDirectory. That
 * method scans the directory recursively for *.amsplugin files and turns each plugin element into
 * a PlugInCatalogEntry. The result is cached in _plugInInfos after the first call, so the same
 * instance does not see later changes on disk. Errors are caught and logged as warnings at
 * directory, file and element level, so one bad item only drops its own entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using draderex.Menu.Core.Interfaces;


namespace draderex.Menu.Core.Foundation
{
   /// <summary>
   /// A PlugIn catalog working on the file system.
   /// </summary>
   internal class FileSystemPlugInCatalog : IPlugInCatalog
   {
      /// <summary>
      /// Holds a semicolon separated list of directories in which to search for PlugIns.
      /// </summary>
      private string _searchDirectories;


      /// <summary>
      /// Holds the cached set of <see cref="IPlugInCatalogEntry"/>. 
      /// </summary>
      private List<IPlugInCatalogEntry> _plugInInfos;


      /// <summary>
      /// Initializes a new instance of the <see cref="FileSystemPlugInCatalog"/> class.
      /// </summary>
      /// <param name="searchDirectories">The directories in which to search for PlugIns.</param>
      /// <exception cref="System.ArgumentNullException">
      /// <paramref name="searchDirectories" /> is <c>null</c> or empty.
      /// </exception>
      public FileSystemPlugInCatalog(string searchDirectories)
      {
         // An empty string is refused along with null. A string holding only separators, such as
         // ";;", passes this check and yields no directories later.
         if (string.IsNullOrEmpty(searchDirectories))
            throw new ArgumentNullException(nameof(searchDirectories));

         _searchDirectories = searchDirectories;
      }


      #region IPlugInCatalog
      /// <summary>
      /// Gets the <see cref="IPlugInCatalogEntry"/>s for all PlugIns according to the configuration.
      /// </summary>
      /// <returns>A collection of <see cref="IPlugInCatalogEntry"/>.</returns>
      public ICollection<IPlugInCatalogEntry> GetPlugInInfos()
      {
         // The list is created before loading starts. If loading fails part way, the partial list
         // stays cached and a later call returns it without retrying.
         if (_plugInInfos == null)
         {
            _plugInInfos = new List<IPlugInCatalogEntry>();
            try
            {
               // Entries are split on semicolons with empty parts dropped, expanded through the
               // session proxy, deduplicated ignoring case and reduced to existing directories.
               // The Where stays lazy, so Directory.Exists runs once for Count() and again for the
               // foreach below.
               var searchDirectories = this._searchDirectories
                  .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                  .Select(dir => PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(dir))
                  .ToList()
                  .Distinct(StringComparer.InvariantCultureIgnoreCase)
                  .Where(dir => Directory.Exists(dir));

               // Earlier directories get higher default priorities. With three directories the
               // first gets 1003, the second 1002 and the third 1001, so every default stays above
               // 1000.
               int loadPriority = 1000 + searchDirectories.Count();

               foreach (var searchDirectory in searchDirectories)
               {
                  try
                  {
                     // The post-decrement passes the current value and then lowers it for the next
                     // directory. Entries inside a file can still replace it with their own
                     // priority value.
                     _plugInInfos.AddRange(_GetPlugInsByDirectory(searchDirectory, loadPriority--));
                  }
                  catch (Exception ex)
                  {
                     // Errors from one directory, such as from the recursive file search, are
                     // logged and the loop goes on with the next directory.
                     PlugIn.DiagnosticsManager.LogWarning(string.Format(
                        "Error loading FileSystemPlugInCatalog: Reading directory '{0}' failed.\r\n{1}", searchDirectory, ex));
                  }
               }
            }
            catch (Exception ex)
            {
               // Catches failures while building the directory list itself, such as from the
               // environment expansion.
               PlugIn.DiagnosticsManager.LogWarning("Error loading FileSystemPlugInCatalog: \r\n" + ex.ToString());
            }
         }

         // Callers get a read-only wrapper over the cached list, so they cannot add or remove
         // entries.
         return _plugInInfos.AsReadOnly();
      }
      #endregion // IPlugInCatalog


      #region Auxiliary Methods
      /// <summary>
      /// Finds PlugIn declarations in a directory searching recursively.
      /// </summary>
      /// <param name="searchDirectory">The search directory.</param>
      /// <param name="loadPriority">The current load priority.</param>
      /// <returns>A collection of <see cref="IPlugInCatalogEntry"/>.</returns>
      private ICollection<IPlugInCatalogEntry> _GetPlugInsByDirectory(
         string searchDirectory, int loadPriority)
      {
         var result = new List<IPlugInCatalogEntry>();
         // Searches all subdirectories. An access or IO error here is not caught in this method,
         // so it ends the whole directory at the caller's catch.
         var files = Directory.GetFiles(searchDirectory, "*.amsplugin", SearchOption.AllDirectories);
         foreach (var plugInFile in files)
         {
            try
            {
               XmlDocument doc = new XmlDocument();
               // With no resolver set, external references such as DTDs or external entities are
               // not fetched while loading.
               doc.XmlResolver = null;
               doc.Load(plugInFile);
               if (doc.DocumentElement == null)
                  continue;
               // The root is compared by local name ignoring case, so a namespace prefix or an
               // uppercase spelling is accepted. Any other root skips the file without a warning.
               if (!string.Equals(doc.DocumentElement.LocalName, "plugins",
                  StringComparison.InvariantCultureIgnoreCase))
                  continue;

               // Only direct child elements named plugin, in any case, are read. Nested or
               // differently named elements are ignored.
               foreach (XmlElement plugInNode in
                  doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(
                  el => string.Equals(el.LocalName, "plugin",
                     StringComparison.InvariantCultureIgnoreCase)))
               {
                  try
                  {
                     var plugInCE = new PlugInCatalogEntry();
                     plugInCE.TypeName = XmlHelper.GetStringValue(plugInNode,
                        new[] { "PlugIn", "Type" });
                     // Elements with no type name under PlugIn or Type are skipped without a
                     // warning.
                     if (string.IsNullOrEmpty(plugInCE.TypeName))
                        continue;
                     // With no Name given, the name falls back to the text before the first comma.
                     // For "My.Type, MyAssembly" that is "My.Type". If there is no comma,
                     // the full type name is used.
                     plugInCE.Name = XmlHelper.GetStringValue(plugInNode, new[] { "Name" }) ??
                        plugInCE.TypeName.Split(',')[0];
                     plugInCE.AssemblyFile = XmlHelper.GetStringValue(plugInNode,
                        new[] { "Assembly", "AssemblyFile" });
                     // A relative assembly path is resolved against the folder of the .amsplugin
                     // file: "bin\A.dll" next to "C:\P\x.amsplugin" becomes "C:\P\bin\A.dll".
                     if (!string.IsNullOrEmpty(plugInCE.AssemblyFile) && !Path.IsPathRooted(plugInCE.AssemblyFile))
                        plugInCE.AssemblyFile = Path.Combine(Path.GetDirectoryName(plugInFile), plugInCE.AssemblyFile);
                     plugInCE.InterfaceVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "InterfaceVersion" });
                     // The catalog name records the class name and the search directory the file
                     // was found under.
                     plugInCE.CatalogName = string.Format("{0} ({1})", GetType().Name, searchDirectory);
                     // An explicit LoadPriority or Priority value wins. Otherwise the directory
                     // default passed in from GetPlugInInfos is used.
                     plugInCE.LoadPriority = XmlHelper.GetIntValue(plugInNode,
                        new[] { "LoadPriority", "Priority" }) ?? loadPriority;
                     plugInCE.RequirementsCheckOnly = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "RequirementsCheckOnly" });
                     plugInCE.MinDraderexVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MinDraderexVersion" });
                     plugInCE.MaxDraderexVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MaxDraderexVersion" });
                     plugInCE.MinClientVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MinClientVersion" });
                     plugInCE.MaxClientVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MaxClientVersion" });
                     plugInCE.MinOSVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MinOSVersion" });
                     plugInCE.MaxOSVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MaxOSVersion" });
                     plugInCE.MinNetFxVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MinNetFxVersion" });
                     plugInCE.MaxNetFxVersion = XmlHelper.GetVersionValue(plugInNode, new[] { "MaxNetFxVersion" });

                     plugInCE.SearchPath = XmlHelper.GetStringValue(plugInNode, new[] { "Path",
                        "SearchPath" });
                     if (plugInCE.SearchPath != null)
                     {
                        // Each listed path is expanded, made absolute against the .amsplugin
                        // folder if it is relative, and kept only if it exists. If none of them
                        // exist, the result is an empty string, not null.
                        plugInCE.SearchPath = string.Join(";", plugInCE.SearchPath
                           .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                           .Select(p => PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(p))
                           .Select(p => (Path.IsPathRooted(p) ? p : Path.Combine(Path.GetDirectoryName(plugInFile), p)))
                           .Where(p => Directory.Exists(p)));
                     }
                     else
                     {
                        // With no path setting, the folder holding the .amsplugin file becomes the
                        // search path.
                        plugInCE.SearchPath = Path.GetDirectoryName(plugInFile);
                     }

                     plugInCE.SuppressLoadErrors = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "SuppressLoadErrors", "SuppressLoadError" });
                     plugInCE.AdministratorRequired = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "Administrator", "AdministratorRequired" });
                     plugInCE.DevelopmentRequired = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "Development", "DevelopmentRequired" });
                     plugInCE.PresentationRequired = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "Presentation", "PresentationRequired",
                        "Demo", "DemoRequired" });
                     plugInCE.ProFileRequired = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "Profile", "ProfileRequired" });

                     plugInCE.PrerequisitesMode = XmlHelper.GetStringValue(plugInNode,
                        new[] { "PrerequisiteMode", "PrerequisitesMode" });
                     plugInCE.PrerequisitesCondition = XmlHelper.GetStringValue(plugInNode,
                        new[] { "Prerequisites", "PrerequisitesCondition" });
                     plugInCE.ConfigParamsMode = XmlHelper.GetStringValue(plugInNode, new[] { "ConfigParamsMode" });
                     plugInCE.ConfigParamsCondition = XmlHelper.GetStringValue(plugInNode,
                        new[] { "ConfigParams", "ConfigParamsCondition" });

                     plugInCE.ShowInterfaceVersionError = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "ShowInterfaceVersionError" });
                     plugInCE.InterfaceVersionErrorMessage = XmlHelper.GetStringValue(plugInNode,
                        new[] { "InterfaceVersionErrorMessage" });
                     plugInCE.ShowClientVersionError = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "ShowClientVersionError" });
                     plugInCE.ClientVersionErrorMessage = XmlHelper.GetStringValue(plugInNode,
                        new[] { "ClientVersionErrorMessage" });
                     plugInCE.ShowOSVersionError = XmlHelper.GetBoolValue(plugInNode, new[] { "ShowOSVersionError" });
                     plugInCE.OSVersionErrorMessage = XmlHelper.GetStringValue(plugInNode,
                        new[] { "OSVersionErrorMessage" });
                     plugInCE.ShowNetFxVersionError = XmlHelper.GetBoolValue(plugInNode,
                        new[] { "ShowNetFxVersionError" });
                     plugInCE.NetFxVersionErrorMessage = XmlHelper.GetStringValue(plugInNode,
                        new[] { "NetFxVersionErrorMessage" });

                     result.Add(plugInCE);
                  }
                  catch (Exception ex)
                  {
                     // A failure in one plugin element is logged against its file, and the
                     // remaining elements of the same file are still read.
                     PlugIn.DiagnosticsManager.LogWarning(string.Format(
                        "Error loading FileSystemPlugInCatalog: Reading file '{0}' failed.\r\n{1}", plugInFile, ex));
                  }
               }
            }
            catch (Exception ex)
            {
               // Load or parse errors for a whole file end up here, and the next file is tried.
               PlugIn.DiagnosticsManager.LogWarning(string.Format(
                  "Error loading FileSystemPlugInCatalog: Reading file '{0}' failed.\r\n{1}", plugInFile, ex));
            }
         }

         // Entries come back in file order, then element order. Duplicate type names across files
         // are not merged.
         return result;
      }
      #endregion // Auxiliary Methods
   }
}
