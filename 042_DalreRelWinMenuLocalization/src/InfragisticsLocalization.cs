/*
 * Replaces the built-in UI strings of selected Infragistics assemblies with strings embedded in
 * this assembly, chosen for the current UI culture. Init fills a table keyed by simple assembly
 * name and subscribes to the AppDomain's AssemblyLoad event. It then runs Localize on each
 * assembly already loaded, so a matching assembly is handled whether it loads before or after
 * Init. Localize reads the static Customizer of the assembly's resource class through reflection
 * and copies each string resource into it. Init must run before any Localize call, because the
 * table is created there.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Collections;
using Infragistics.Shared;
namespace DalreRel.Win.MenuLocalization
{
    public class InfragisticsLocalization
    {
        /// <summary>
        /// Maps a loaded assembly's simple name to its resource class and to the embedded resource
        /// base name to read; it stays null until Init runs.
        /// </summary>
        private static Hashtable _localizeSettings;
        public static void Init()
        {
            _localizeSettings = new Hashtable();
            _localizeSettings.Add("Infragistics2.Win.UltraWinDock.v11.1", new LocalizeSetting("Infragistics.Win.UltraWinDock.Resources", "DalreRel.Win.MenuLocalization.Resources.Infragistics2.Win.UltraWinDock.v11.1"));
            _localizeSettings.Add("Infragistics2.Win.UltraWinTabbedMdi.v11.1", new LocalizeSetting("Infragistics.Win.UltraWinTabbedMdi.Resources", "DalreRel.Win.MenuLocalization.Resources.Infragistics2.Win.UltraWinTabbedMdi.v11.1"));
            _localizeSettings.Add("Infragistics2.Win.UltraWinToolbars.v11.1", new LocalizeSetting("Infragistics.Win.UltraWinToolbars.Resources", "DalreRel.Win.MenuLocalization.Resources.Infragistics2.Win.UltraWinToolbars.v11.1"));
            _localizeSettings.Add("Infragistics2.Win.v11.1", new LocalizeSetting("Infragistics.Win.Resources", "DalreRel.Win.MenuLocalization.Resources.Infragistics2.Win.v11.1"));
            // The handler is attached before the scan, so an assembly that loads between the two
            // steps is not missed; at worst it is localized twice, which only sets the same
            // strings again.
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
            Assembly[] asss = AppDomain.CurrentDomain.GetAssemblies();
            if (asss != null)
            {
                for (int i = 0; i < asss.Length; ++i)
                {
                    Localize(asss[i]);
                }
            }
        }

        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // Reflection-only assemblies cannot run code, so their Customizer property could not
            // be invoked.
            if (!args.LoadedAssembly.ReflectionOnly)
            {
                Localize(args.LoadedAssembly);
            }
        }

        public static void Localize(Assembly ass)
        {
            string name = ass.GetName().Name;
            if (_localizeSettings.ContainsKey(name))
            {
                try
                {
                    LocalizeSetting setting = _localizeSettings[name] as LocalizeSetting;
                    // Passing true makes a missing type throw, and the catch below then leaves
                    // that assembly unchanged.
                    Type tp = ass.GetType(setting.ResourceManagerClassName, true);

                    ResourceCustomizer customizer = tp.InvokeMember("Customizer", BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty, null, null, null) as ResourceCustomizer;
                    if (customizer == null)
                        return;

                    ResourceManager resManager = new ResourceManager(setting.ResourceName, Assembly.GetExecutingAssembly());
                    // With tryParents set to true, a culture with no resources falls back to its
                    // parent, for example de-AT to de and then to the neutral resources.
                    using (ResourceSet resSet = resManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true))
                    {
                        IDictionaryEnumerator enumerator = resSet.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            // Non-string entries such as images are skipped, and each key is used
                            // as the string's identifier.
                            if (enumerator.Value is string)
                            {
                                customizer.SetCustomizedString((string)enumerator.Key, (string)enumerator.Value);
                            }
                        }
                        resSet.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Holds the full type name inside the target assembly and the resource base name inside
        /// this assembly.
        /// </summary>
        internal class LocalizeSetting
        {
            internal LocalizeSetting(string ResourceManagerClassName, string ResourceName)
            {
                this.ResourceManagerClassName = ResourceManagerClassName;
                this.ResourceName = ResourceName;
            }

            internal string ResourceManagerClassName;
            internal string ResourceName;
        }
    }
}
