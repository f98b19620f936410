using System;
using System.Collections.Generic;
using System.IO;

namespace DalreRel.Tools.VOInterop
{
  public partial class DotNetInvoker
  {
    // optional bindings file beside this DLL (/binding/assembly[@key, @qualifiedName])
    const string BindingsFileName = "DalreRel.Tools.VOInterop.bindings.xml";
    // package catalog in the local catalog path (legacyCallTargets, dependentAssembly entries)
    const string CatalogFileName = "catalog.xml";

    public DotNetInvoker()
    {
      // The proxy creates an invoker per call; the bindings are built once and again after Reset.
      if (s_bindings == null)
        InitBindings();
    }

    static void InitBindings()
    {
      var bindings = new Dictionary<string, string>();

      string dllFolder = Path.GetDirectoryName(typeof(DotNetInvoker).Assembly.Location);
      string configPath = Path.Combine(dllFolder, BindingsFileName);
      if (File.Exists(configPath))
        ReadConfigBindings(bindings, configPath);
      AssemblyResolver.SearchFolders.Add(dllFolder);

      string catalogPath = DotNetProxy.LocalCatalogPath;
      if (!String.IsNullOrEmpty(catalogPath))
      {
        string catalogFile = Path.Combine(catalogPath, CatalogFileName);
        if (File.Exists(catalogFile))
        {
          ReadPackageCacheBindings(bindings, catalogFile);
          AssemblyResolver.AssemblyBindingConfigList.Add(catalogFile);
        }
        AssemblyResolver.SearchFolders.Add(catalogPath);
      }

      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveEventHandler);
      s_bindings = bindings;
    }
  }
}
