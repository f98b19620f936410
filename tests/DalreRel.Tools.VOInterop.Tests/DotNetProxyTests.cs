using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Xunit;

namespace Common
{
  // The invoker matches these attributes by full name only; no tool defines them, so the tests do.
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public class LegacyCallTargetAttribute : Attribute
  {
    public string Alias { get; set; }
  }

  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = true)]
  public class LegacyCallTargetParameterAttribute : Attribute
  {
    public string MethodAlias { get; set; }
    public string ParameterAlias { get; set; }
  }
}

namespace DalreRel.Tools.VOInterop.Tests
{
  public class Target : IDisposable
  {
    public static bool Disposed;

    public string[] Describe(int count, string text, int[] list, double factor = 1.5)
    {
      return new[] { "1", (count * 2).ToString(), text, list.Length.ToString(), factor.ToString(CultureInfo.InvariantCulture) };
    }

    public DataSet Table()
    {
      var ds = new DataSet("Rates");
      ds.Tables.Add("Rate").Columns.Add("Code");
      ds.Tables[0].Rows.Add("USD");
      return ds;
    }

    public static string Static() { return ""; }
    public string WithOut(out string s) { s = ""; return s; }
    public string Over(int i) { return ""; }
    public string Over(string s) { return ""; }

    public void Dispose() { Disposed = true; }
  }

  [Common.LegacyCallTarget(Alias = "LEGACYTARGET")]
  public class AliasTarget
  {
    [Common.LegacyCallTarget(Alias = "concat")]
    public string Join(
      [Common.LegacyCallTargetParameter(MethodAlias = "other", ParameterAlias = "x")]
      [Common.LegacyCallTargetParameter(MethodAlias = "Concat", ParameterAlias = "in_hLeft")] string left,
      [Common.LegacyCallTargetParameter(MethodAlias = "concat", ParameterAlias = "in_hRight")] string right)
    {
      return left + right;
    }
  }

  public class DotNetProxyTests
  {
    const string Me = "DalreRel.Tools.VOInterop.Tests";
    const string TargetType = "DalreRel.Tools.VOInterop.Tests.Target";

    static object Invoke(string assembly, string type, string method, object[] values, string[] names)
    {
      return new DotNetProxy().Invoke(assembly, type, method, values, names);
    }

    static string NewFolder()
    {
      string folder = Path.Combine(Path.GetTempPath(), "voi" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      return folder;
    }

    // writes <folder>/<name>.dll with public class Tool.Echo { string Where() => its own file }
    static string EmitTool(string folder, string version)
    {
      string name = "VOTool" + Guid.NewGuid().ToString("N");
      var ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name) { Version = new Version(version) }, AssemblyBuilderAccess.Save, folder);
      var tb = ab.DefineDynamicModule(name, name + ".dll").DefineType("Tool.Echo", TypeAttributes.Public);
      tb.DefineDefaultConstructor(MethodAttributes.Public);
      var il = tb.DefineMethod("Where", MethodAttributes.Public, typeof(string), Type.EmptyTypes).GetILGenerator();
      il.Emit(OpCodes.Ldarg_0);
      il.Emit(OpCodes.Call, typeof(object).GetMethod("GetType"));
      il.Emit(OpCodes.Callvirt, typeof(Type).GetProperty("Assembly").GetGetMethod());
      il.Emit(OpCodes.Callvirt, typeof(Assembly).GetProperty("Location").GetGetMethod());
      il.Emit(OpCodes.Ret);
      tb.CreateType();
      ab.Save(name + ".dll");
      return name;
    }

    [Fact]
    public void Invoke_BindsParametersByName_ConvertsThem_AndReturnsDataSetAsXml()
    {
      Target.Disposed = false;
      var result = Invoke(Me, TargetType, "Describe",
        new object[] { new ArrayList { 1, 2, 3 }, 42, "21" },
        new[] { "list", "text", "count" });

      Assert.Equal(new[] { "1", "42", "42", "3", "1.5" }, result);
      Assert.True(Target.Disposed);

      var xml = (string)Invoke(Me, TargetType, "Table", null, null);
      Assert.Contains("<Code>USD</Code>", xml);
    }

    [Fact]
    public void Invoke_FindsTypeMethodAndParameters_ByLegacyCallTargetAliases()
    {
      var result = Invoke(Me, "legacyTarget", "Concat", new object[] { "a", "b" }, new[] { "in_hRight", "in_hLeft" });

      Assert.Equal("ba", result);
    }

    [Fact]
    public void SetLocalCatalogPath_BindsTheCatalogsAliases_AndAChangeDropsThem()
    {
      string catalog = NewFolder();
      string tool = EmitTool(catalog, "1.0.0.0");
      File.WriteAllText(Path.Combine(catalog, "catalog.xml"),
        "<catalog><legacyCallTargets><legacyCallTarget alias='echotool' assembly='" + tool + ", Version=1.0.0.0, Culture=neutral, PublicKeyToken=null'/></legacyCallTargets></catalog>");
      try
      {
        DotNetProxy.SetLocalCatalogPath(catalog);
        Assert.Equal(Path.Combine(catalog, tool + ".dll"), Invoke("EchoTool", "Tool.Echo", "Where", null, null));

        DotNetProxy.SetLocalCatalogPath(NewFolder());
        Assert.Throws<FileNotFoundException>(() => Invoke("EchoTool", "Tool.Echo", "Where", null, null));
      }
      finally
      {
        DotNetProxy.SetLocalCatalogPath(null);
      }
    }

    [Fact]
    public void Resolve_ByBindingConfig_UsesCodeBaseBesideTheConfig_AndTheRedirectRange()
    {
      string folder = NewFolder();
      string tool = EmitTool(Directory.CreateDirectory(Path.Combine(folder, "lib")).FullName, "1.0.0.0");
      string config = Path.Combine(folder, "bindings.config");
      File.WriteAllText(config,
        "<configuration><runtime><assemblyBinding xmlns='urn:schemas-microsoft-com:asm.v1'><dependentAssembly>" +
        "<assemblyIdentity name='" + tool + "' culture='neutral' publicKeyToken='null' processorArchitecture='msil'/>" +
        "<bindingRedirect oldVersion='0.5.0.0-0.9.0.0' newVersion='1.0.0.0'/>" +
        "<codeBase version='1.0.0.0' href='file://lib/" + tool + ".dll'/>" +
        "</dependentAssembly></assemblyBinding></runtime></configuration>");
      DotNetProxy.SetLocalCatalogPath(folder);
      AssemblyResolver.AssemblyBindingConfigList.Add(config);
      try
      {
        Assert.Null(AssemblyResolver.Resolve(tool + ", Version=0.4.0.0, Culture=neutral, PublicKeyToken=null"));
        var assembly = AssemblyResolver.Resolve(tool + ", Version=0.7.0.0, Culture=neutral, PublicKeyToken=null");
        Assert.Equal(Path.Combine(folder, "lib", tool + ".dll"), assembly.Location);
      }
      finally
      {
        DotNetProxy.SetLocalCatalogPath(null);
      }
    }

    [Fact]
    public void SetLocalCatalogPath_BindsAnAliasWithUpperCaseLetters()
    {
      string catalog = NewFolder();
      string tool = EmitTool(catalog, "1.0.0.0");
      File.WriteAllText(Path.Combine(catalog, "catalog.xml"),
        "<catalog><legacyCallTargets><legacyCallTarget alias='EchoTool' assembly='" + tool + ", Version=1.0.0.0, Culture=neutral, PublicKeyToken=null'/></legacyCallTargets></catalog>");
      try
      {
        DotNetProxy.SetLocalCatalogPath(catalog);
        Assert.Equal(Path.Combine(catalog, tool + ".dll"), Invoke("EchoTool", "Tool.Echo", "Where", null, null));
      }
      finally
      {
        DotNetProxy.SetLocalCatalogPath(null);
      }
    }

    [Fact]
    public void Resolve_ByBindingConfig_TakesAnIdentityWithoutProcessorArchitecture()
    {
      string folder = NewFolder();
      string tool = EmitTool(folder, "1.0.0.0");
      string config = Path.Combine(folder, "bindings.config");
      File.WriteAllText(config,
        "<configuration><runtime><assemblyBinding xmlns='urn:schemas-microsoft-com:asm.v1'><dependentAssembly>" +
        "<assemblyIdentity name='" + tool + "' culture='neutral' publicKeyToken='null'/>" +
        "<codeBase version='1.0.0.0' href='file://" + tool + ".dll'/>" +
        "</dependentAssembly></assemblyBinding></runtime></configuration>");
      DotNetProxy.SetLocalCatalogPath(folder);
      AssemblyResolver.AssemblyBindingConfigList.Add(config);
      try
      {
        var assembly = AssemblyResolver.Resolve(tool + ", Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
        Assert.Equal(Path.Combine(folder, tool + ".dll"), assembly.Location);
      }
      finally
      {
        DotNetProxy.SetLocalCatalogPath(null);
      }
    }

    [Fact]
    public void Resolve_BySearchFolders_FindsTheVersionSubfolder()
    {
      string folder = NewFolder();
      string tool = EmitTool(Directory.CreateDirectory(Path.Combine(folder, "pkg", "2.1")).FullName, "2.1.0.0");
      DotNetProxy.SetLocalCatalogPath(folder);
      AssemblyResolver.SearchFolders.Add(folder);
      try
      {
        Assert.Null(AssemblyResolver.Resolve(tool + ", Version=2.2.0.0, Culture=neutral, PublicKeyToken=null"));
        var assembly = AssemblyResolver.Resolve(tool + ", Version=2.1.0.0, Culture=neutral, PublicKeyToken=null");
        Assert.Equal(Path.Combine(folder, "pkg", "2.1", tool + ".dll"), assembly.Location);
      }
      finally
      {
        DotNetProxy.SetLocalCatalogPath(null);
      }
    }

    [Theory]
    [InlineData("Describe", "text", "ApplicationException: VOInterop Error: Method Describe of type Target (assembly DalreRel.Tools.VOInterop.Tests) cannot be called. Parameter count is not specified.")]
    [InlineData("Describe", "count", "Parameter 'count' cannot be converted to destination type (Int32). Parameter value: 0123456789012345678901234567890123456789... (Type String)")]
    [InlineData("Static", null, "Method definition must be instance (not static).")]
    [InlineData("WithOut", null, "All parameters of called methods must be of In direction.")]
    [InlineData("Over", null, "AmbiguousMatchException")]
    [InlineData("Missing", null, "Requested method Missing of type Target (assembly DalreRel.Tools.VOInterop.Tests) cannot be called. Definition is missing or incompatible.")]
    public void Invoke_ReportsWhyAMethodCannotBeCalled(string method, string name, string expected)
    {
      var values = name == null ? null : new object[] { "0123456789012345678901234567890123456789 and more" };
      var e = Record.Exception(() => Invoke(Me, TargetType, method, values, name == null ? null : new[] { name }));

      Assert.Contains(expected, e.GetType().Name + ": " + e.Message);
    }

    [Fact]
    public void Invoke_ReportsAnUnknownTypeOrAssembly()
    {
      var e = Assert.Throws<ApplicationException>(() => Invoke(Me, "No.Such.Type", "Describe", null, null));
      Assert.Equal("VOInterop Error: Requested type No.Such.Type in assembly DalreRel.Tools.VOInterop.Tests not found.", e.Message);
      Assert.Throws<FileNotFoundException>(() => Invoke("No.Such.Assembly", "No.Such.Type", "Run", null, null));
    }
  }
}
