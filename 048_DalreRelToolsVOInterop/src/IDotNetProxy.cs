using System.Runtime.InteropServices;
using System;

namespace DalreRel.Tools.VOInterop
{
  /// <summary>
  /// Provides an abstraction of the IPC mechanism for invoking .NET assemblies from legacy clients
  /// </summary>
  [ComVisible(true)]
  [Guid("FBDF2AB3-5FA8-4BF3-BE10-2B0A74A3F30D")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IDotNetProxy
  {
    /// <summary>
    /// Invokes a method from the specified .NET assembly
    /// </summary>
    /// <param name="assemblyName">
    /// The assembly that contains the type to which a call should be made.
    /// Can be just the simple assembly name (e.g. "MyAssembly") or the fully qualified name
    /// (e.g. "MyAssembly, Version=1.0.0.1, Culture=neutral, PublicKeyToken=559b17a94b147988, processorArchitecture=MSIL")
    /// </param>
    /// <param name="typeName">
    /// The fully qualified name of the type that contains the method. Must not be null.
    /// </param>
    /// <param name="methodName">
    /// Name of the method. Must not be null.
    /// </param>
    /// <param name="aParamValues">
    /// Array of parameter values, one per parameter; null or empty for no parameters
    /// </param>
    /// <param name="aParamNames">
    /// Array of parameter names, one per parameter; null or empty for no parameters
    /// </param>
    /// <returns>
    /// The returned value of the called method; <value>null</value> for methods that return void
    /// </returns>
    [DispId(1)]
    object Invoke(string assemblyName, string typeName, string methodName, object[] aParamValues, string[] aParamNames);
  }

  /// <summary>
  /// Provides a mechanism for invoking .NET assemblies from legacy clients
  /// </summary>
  [ComVisible(true)]
  [ProgId("DalreRel.Tools.VOInterop.DotNetProxy")]
  [Guid("F04C7A45-90E9-11D2-8A40-00A0C91D1F13")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DotNetProxy : IDotNetProxy
  {
    // variable to store local catalog path
    private static string _localCatalogPath = null;

    /// <summary>
    /// Invokes a method from the specified .NET assembly
    /// </summary>
    /// <param name="assemblyName">
    /// The assembly that contains the type to which a call should be made.
    /// Can be just the simple assembly name (e.g. "MyAssembly") or the fully qualified name
    /// (e.g. "MyAssembly, Version=1.0.0.1, Culture=neutral, PublicKeyToken=559b17a94b147988, processorArchitecture=MSIL")
    /// </param>
    /// <param name="typeName">
    /// The fully qualified name of the type that contains the method. Must not be null.
    /// </param>
    /// <param name="methodName">
    /// Name of the method. Must not be null.
    /// </param>
    /// <param name="aParamValues">
    /// Array of parameter values, one per parameter; null or empty for no parameters
    /// </param>
    /// <param name="aParamNames">
    /// Array of parameter names, one per parameter; null or empty for no parameters
    /// </param>
    /// <returns>
    /// The returned value of the called method; <value>null</value> for methods that return void
    /// </returns>		
    public virtual object Invoke(string assemblyName, string typeName, string methodName, object[] aParamValues, string[] aParamNames)
    {
      // A new invoker per call keeps no per-call state between COM calls; bindings and the
      // resolver hook are static and shared.
      DotNetInvoker invoker = new DotNetInvoker();
      // Null arrays from the client become empty lists, so a call with no parameters reaches the
      // invoker with zero values and zero names.
      return invoker.Invoke(assemblyName, typeName, methodName,
        new System.Collections.Generic.List<object>(aParamValues ?? new object[0]),
        new System.Collections.Generic.List<string>(aParamNames ?? new string[0]));
    }

    /// <summary>
    /// Sets the local catalog path to the specified path. If subsequent path
    /// is different than the existing one then everything underneath gets Reset so 
    /// that the bindings are reinitialized. If the same, does nothing.
    /// </summary>
    /// <param name="path">Local catalog path to set</param>
    public static void SetLocalCatalogPath(string path)
    {
      // The old value is read once so the comparison and the reset act on the same snapshot.
      var oldPath = _localCatalogPath;
      // The comparison ignores case, so "C:\Catalog" and "c:\catalog" count as the same path and
      // do not trigger a reset; null equals only null.
      if (String.Equals(path, oldPath, StringComparison.InvariantCultureIgnoreCase) == false)
      {
        // The path is stored before the reset, so anything rebuilt after the reset sees the new
        // path.
        _localCatalogPath = path;
        // reset the invoker because the catalog path has changed
        DotNetInvoker.Reset();
      }
    }

    /// <summary>
    /// Gets the local catalog path 
    /// </summary>
    public static string LocalCatalogPath
    {
      // The private setter bypasses SetLocalCatalogPath and so never triggers a reset.
      get { return _localCatalogPath; }
      private set { _localCatalogPath = value; }
    }
  }
}
