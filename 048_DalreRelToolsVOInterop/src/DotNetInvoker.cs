/*
 * Resolves an assembly key through a static alias table, loads that assembly, and finds a type and
 * a public instance method, either by exact name or by an alias set on a legacy-call-target
 * attribute. It then binds named argument values to the method's parameters, invokes the method on
 * a new instance, and disposes that instance afterwards. DataSet results are returned as their XML
 * text, and other results pass through unchanged. The alias table s_bindings is shared static
 * state: the Read helpers fill such a dictionary from XML, and Reset clears it, resets the
 * resolver and unhooks the AssemblyResolve handler. Invoke indexes s_bindings without a null
 * check, so it must hold a dictionary before any call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace DalreRel.Tools.VOInterop
{
  public partial class DotNetInvoker
  {
    // a static string-to-string dictionary of assemblies that will override the default assembly
    // key when scanning through the catalog
    static Dictionary<string, string> s_bindings = null;

    /// <summary>
    /// Preconditions: assemblyKey, typeName and methodName must be non-null, and paramNames must
    /// have at least as many entries as paramValues.
    /// </summary>
    public object Invoke(string assemblyKey, string typeName, string methodName,
      IList<object> paramValues, IList<string> paramNames)
    {
      // PHASE I - Load the requested object, call the requested method

      string assemblyName;

      // Keys are lowered here and by both Read helpers, so the lookup ignores case; for example,
      // "MyLib" looks up "mylib". An unbound key is used as the assembly name itself.
      if (s_bindings.ContainsKey(assemblyKey.ToLowerInvariant()))
        assemblyName = s_bindings[assemblyKey.ToLowerInvariant()];
      else
        assemblyName = assemblyKey;

      Dictionary<string, object> dictParams = new Dictionary<string, object>();
      // Values are paired with names by index, and extra names are ignored. A duplicate name makes
      // Dictionary.Add throw before anything is loaded.
      for (int i = 0, icount = paramValues.Count; i < icount; i++)
        dictParams.Add(paramNames[i], paramValues[i]);

      // The binding value may be a simple or a fully qualified display name, and Load accepts
      // either.
      Assembly assembly = Assembly.Load(assemblyName);
      if (assembly == null)
        throw new ApplicationException(string.Format("VOInterop Error: Requested assembly {0} not found.", assemblyName));

      // With throwOnError false, an unknown name yields null instead of an exception, which lets
      // the alias search below run.
      Type type = assembly.GetType(typeName, false);

      if (type == null)
      {
        // Only public types are scanned, in the order the runtime returns them. The first type
        // whose attribute Alias equals typeName, ignoring case, is taken.
        var assemblyTypes = assembly.GetExportedTypes();

        for (int i = 0; i < assemblyTypes.Length; i++)
        {
          var assemblyType = assemblyTypes[i];
          var data = GetCustomAttributes(assemblyType, Attributes.AttributeTargetTypeName);
          foreach (var d in data)
          {
            var aliasName = GetCustomAttributeValue(d, "Alias");
            if (String.Equals(aliasName, typeName, StringComparison.InvariantCultureIgnoreCase))
            {
              type = assemblyType;
              break;
            }
          }
          // Leaves the outer loop once the inner loop has matched.
          if (type != null)
            break;
        }
      }

      if (type == null)
        throw new ApplicationException(string.Format("VOInterop Error: Requested type {0} in assembly {1} not found.", typeName, assemblyName));

      object instance = null;
      Exception createException = null;
      try
      {
        // This needs a public parameterless constructor. Any failure is logged and rethrown
        // unchanged.
        instance = Activator.CreateInstance(type);
      }
      catch (Exception ce)
      {
        createException = ce;
        Debug.WriteLine(createException.ToString());
        throw;
      }

      if (instance == null)
        throw new ApplicationException(string.Format("VOInterop Error: Requested type {0} in assembly {1} cannot be instantiated.", type.Name, assemblyName));

      object result = null;
      try
      {
        // GetMethod(name) searches public members only, so a hit is always public but may be
        // static. Overloaded names make it throw AmbiguousMatchException, which the catch below
        // logs and rethrows.
        MethodInfo method = type.GetMethod(methodName);

        if ((method == null) || !method.IsPublic || method.IsStatic)
        {
          // checking for a method attributes (if any)
          MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

          bool resolved = false;
          foreach (var itrMethod in methods)
          {
            var data = GetCustomAttributes(itrMethod, Attributes.AttributeTargetTypeName);
            foreach (var d in data)
            {
              var aliasName = GetCustomAttributeValue(d, "Alias");
              if (String.Equals(aliasName, methodName, StringComparison.InvariantCultureIgnoreCase))
              {
                method = itrMethod;
                resolved = true;
                break;
              }
            }
            if (resolved)
              break;
          }
        }

        // The checks run in this order, so a missing method is reported before the access or
        // static checks.
        if (method == null)
          throw new ApplicationException(string.Format("VOInterop Error: Requested method {0} of type {1} (assembly {2}) cannot be called. Definition is missing or incompatible.",
            methodName, type.Name, assemblyName));
        else if (!method.IsPublic)
          throw new ApplicationException(string.Format("VOInterop Error: Requested method {0} of type {1} (assembly {2}) cannot be called. Method access modifier must be Public.",
            method.Name, type.Name, assemblyName));
        else if (method.IsStatic)
          throw new ApplicationException(string.Format("VOInterop Error: Requested method {0} of type {1} (assembly {2}) cannot be called. Method definition must be instance (not static).",
            method.Name, type.Name, assemblyName));
        else
        {
          var orderedParams = new List<object>();
          ParameterInfo p = null;

          // Arguments are built in declared parameter order, since MethodInfo.Invoke is
          // positional.
          var methodParams = method.GetParameters();
          for (int i = 0, icount = methodParams.Length; i < icount; i++)
          {
            p = methodParams[i];

            // Out parameters are rejected because the caller has no way to receive their values.
            if (p.IsOut || p.IsRetval)
              throw new ApplicationException(string.Format("VOInterop Error: Method {0} of type {1} (assembly {2}) cannot be called. All parameters of called methods must be of In direction.",
                method.Name, type.Name, assemblyName));

            object paramValue = null;
            // The exact parameter name wins, and the match is case-sensitive because the
            // dictionary uses the default comparer. Only when it is absent are the parameter's
            // alias attributes consulted.
            if (dictParams.ContainsKey(p.Name))
              paramValue = dictParams[p.Name];
            else
            {
              var attributes = GetCustomAttributes(p, Attributes.AttributeTargetParameterName);
              foreach (var attribute in attributes)
              {
                var attrMethodAlias = GetCustomAttributeValue(attribute, "MethodAlias");
                var attrParameterAlias = GetCustomAttributeValue(attribute, "ParameterAlias");

                // This compares against the requested methodName, which may itself be an alias,
                // not the resolved method's own name. The first matching attribute decides: if its
                // ParameterAlias was not supplied, the parameter counts as missing.
                if (String.Equals(attrMethodAlias, methodName, StringComparison.InvariantCultureIgnoreCase))
                {
                  if (!dictParams.ContainsKey(attrParameterAlias))
                    break;

                  paramValue = dictParams[attrParameterAlias];
                  break;
                }
              }
            }

            // A supplied null is treated like an absent value, so it becomes Type.Missing for an
            // optional parameter and an error otherwise.
            if (paramValue != null)
            {
              var destinType = p.ParameterType;
              try
              {
                paramValue = ConvertParam(paramValue, destinType);
              }
              catch (Exception)
              {
                string sourceString = paramValue.ToString();
                // Keeps the error message short: a 100-character value is shown as its first 40
                // characters plus "...".
                if (sourceString.Length > 40)
                  sourceString = string.Concat(sourceString.Substring(0, 40), "...");
                throw new ApplicationException(string.Format("VOInterop Error: Method {0} of type {1} (assembly {2}) cannot be called. Parameter '{3}' cannot be converted to destination type ({4}). Parameter value: {5} (Type {6})",
                  method.Name, type.Name, assemblyName, p.Name, destinType.Name, sourceString, paramValue.GetType().Name));
              }

              orderedParams.Add(paramValue);
            }
            else
            {
              // if parameter is optional then set the value to Type.Missing

              if (p.IsOptional)
                orderedParams.Add(Type.Missing);
              else
                throw new ApplicationException(string.Format("VOInterop Error: Method {0} of type {1} (assembly {2}) cannot be called. Parameter {3} is not specified.",
                  method.Name, type.Name, assemblyName, p.Name));
            }
          }
          // Exceptions thrown by the target arrive wrapped in TargetInvocationException; they are
          // logged and rethrown.
          result = method.Invoke(instance, orderedParams.ToArray());
        }
      }
      catch (Exception invokeException)
      {
        Debug.WriteLine(invokeException.ToString());
        throw;
      }
      finally
      {
        // Runs on success and failure alike, so the instance is disposed before the result is
        // converted.
        TryDisposeObject(instance);
      }

      // Void methods give null here, and null is returned without conversion.
      if (result == null)
        return null;

      // PHASE II - Preprocess the result to be backward -compatible
      return ConvertBackResult(result);
    }

    /// <summary>
    /// After Reset, s_bindings is null, so it must be filled again before Invoke is next called.
    /// </summary>
    internal static void Reset()
    {
      s_bindings = null;
      AssemblyResolver.Reset();
      // Removing with a new delegate to the same static method detaches the existing subscription;
      // if none exists, nothing happens.
      AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolveEventHandler);
    }

    static void TryDisposeObject(object o)
    {
      // Only InvalidCastException is swallowed, so any other exception from Dispose propagates out
      // of Invoke's finally block.
      try
      {
        var d = o as IDisposable;
        if (d != null)
          d.Dispose();
      }
      catch (InvalidCastException)
      {
      }
    }

    /// <summary>
    /// For example, the int 5 bound to a string parameter becomes "5", and "12" bound to an int
    /// becomes 12. Types that Convert.ChangeType cannot handle throw, which Invoke reports as a
    /// conversion error.
    /// </summary>
    static object ConvertParam(object source, Type destinType)
    {
      var sourceType = source.GetType();
      if (destinType == sourceType)
        return source;

      // An ArrayList argument becomes a typed array; ToArray throws if an element does not fit the
      // element type.
      if (destinType.IsArray && (sourceType == typeof(System.Collections.ArrayList)))
        return ((System.Collections.ArrayList)source).ToArray(destinType.GetElementType());

      return Convert.ChangeType(source, destinType);
    }

    static object ConvertBackResult(object source)
    {
      var sourceType = source.GetType();
      // DataSet and its subclasses are converted to an XML string; everything else is returned as
      // is.
      if (sourceType != typeof(DataSet) && !sourceType.IsSubclassOf(typeof(DataSet)))
        return source;

      return ((DataSet)source).GetXml();
    }

    static void ReadConfigBindings(Dictionary<string, string> bindings, string configPath)
    {
      XmlDocument doc = new XmlDocument();
      // Without a resolver, external DTDs and entities referenced by the file are not fetched.
      doc.XmlResolver = null;
      doc.Load(configPath);

      // local-name() matches the elements whatever namespace the document declares. The root must
      // be "binding", with "assembly" children.
      var assemblyNodes = doc.SelectNodes("/*[local-name() = 'binding']/*[local-name() = 'assembly']");
      if (assemblyNodes != null && assemblyNodes.Count > 0)
      {
        foreach (XmlNode node in assemblyNodes)
        {
          // Each node needs both key and qualifiedName attributes; if either is missing, reading
          // Value throws. When a key repeats, the later entry replaces the earlier one.
          string key = node.Attributes["key"].Value.ToLowerInvariant();
          string name = node.Attributes["qualifiedName"].Value;

          if (bindings.ContainsKey(key))
            bindings[key] = name;
          else
            bindings.Add(key, name);
        }
      }
    }

    static void ReadPackageCacheBindings(Dictionary<string, string> bindings, string configPath)
    {
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(configPath);

      // Reads alias/assembly pairs from catalog entries, with the same last-wins rule as the
      // config reader.
      var assemblyNodes = doc.SelectNodes(Attributes.CatalogXPath);
      if (assemblyNodes != null && assemblyNodes.Count > 0)
      {
        foreach (XmlNode node in assemblyNodes)
        {
          // Like config bindings, these aliases are lowered to match the lowered lookup in Invoke.
          string key = node.Attributes["alias"].Value.ToLowerInvariant();
          string name = node.Attributes["assembly"].Value;

          if (bindings.ContainsKey(key))
            bindings[key] = name;
          else
            bindings.Add(key, name);
        }
      }
    }

    static Assembly AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
    {
      // Hands the requested display name to AssemblyResolver, whose result becomes the loaded
      // assembly.
      return AssemblyResolver.Resolve(args.Name);
    }

    static IList<CustomAttributeData> GetCustomAttributes(ParameterInfo parameter, string attributeType)
    {
      IList<CustomAttributeData> results = new List<CustomAttributeData>();
      foreach (var thisData in parameter.GetCustomAttributesData())
      {
        // Matching by full type name, ignoring case, reads the attribute metadata without
        // instantiating the attribute or needing a reference to its type.
        if (String.Equals(thisData.Constructor.DeclaringType.FullName, attributeType, StringComparison.InvariantCultureIgnoreCase))
          results.Add(thisData);
      }
      return results;
    }

    static IList<CustomAttributeData> GetCustomAttributes(MemberInfo member, string attributeType)
    {
      IList<CustomAttributeData> results = new List<CustomAttributeData>();
      foreach (var customData in member.GetCustomAttributesData())
      {
        if (String.Equals(customData.Constructor.DeclaringType.FullName, attributeType, StringComparison.InvariantCultureIgnoreCase))
          results.Add(customData);
      }
      return results;
    }

    /// <summary>
    /// Returns the first named argument whose name matches, ignoring case. A non-string value also
    /// yields null.
    /// </summary>
    static string GetCustomAttributeValue(CustomAttributeData data, string argumentName)
    {
      // Aliases are set as named arguments (Alias = "..."); an attribute without that argument
      // gives null, which matches no name.
      foreach (var argument in data.NamedArguments)
      {
        if (String.Equals(argument.MemberName, argumentName, StringComparison.InvariantCultureIgnoreCase))
          return argument.TypedValue.Value as string;
      }
      return null;
    }

    private class Attributes
    {
      /// <summary>
      /// These full names must match the attribute types applied in the target assemblies.
      /// </summary>
      public const string AttributeTargetParameterName = "Common.LegacyCallTargetParameterAttribute";
      public const string AttributeTargetTypeName = "Common.LegacyCallTargetAttribute";
      /// <summary>
      /// Selects legacyCallTarget entries under catalog/legacyCallTargets, ignoring namespaces.
      /// </summary>
      public const string CatalogXPath = @"/*[local-name() = 'catalog']/*[local-name() = 'legacyCallTargets']/*[local-name() = 'legacyCallTarget']";
    }
  }
}
