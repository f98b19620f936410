// Stand-in for the project DLL of the native DRADEREX engine (amspjcfg.dll), as 044 calls it through
// DRADEREXPjCfg; holds only the members the project calls. The values come from amspjcfg.ini of the
// system folder the engine was started in (the same file the native stand-in amspjcfg.c reads for 005).
namespace DRADEREX.Win32
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;

    public static class DRADEREXPjCfg
    {
        static readonly Dictionary<string, IntPtr> _ansiStrings = new Dictionary<string, IntPtr>();

        private static string _Value(string name)
        {
            string value;
            var project = DemoSystem.Current != null ? DemoSystem.Current.Project : DemoSystem.ReadIni(Path.Combine(Environment.CurrentDirectory, "amspjcfg.ini"), "Project");
            return project.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The native DLL hands out pointers to its own ANSI strings; these stay allocated for the process.
        /// </summary>
        private static IntPtr _AnsiValue(string name)
        {
            var value = _Value(name) ?? string.Empty;
            IntPtr p;
            if (!_ansiStrings.TryGetValue(value, out p))
                _ansiStrings[value] = p = Marshal.StringToHGlobalAnsi(value);
            return p;
        }

        public static int AMSPJCFG_SystemLanguage()
        {
            int lcid;
            return int.TryParse(_Value("SystemLanguage"), out lcid) ? lcid : 0;
        }

        public static bool AMSPJCFG_WindowsAuthentication()
        {
            return _Value("WindowsAuthentication") == "1";
        }

        public static IntPtr AMSPJCFG_Project()
        {
            return _AnsiValue("Project");
        }

        public static IntPtr AMSPJCFG_ApplicationName()
        {
            return _AnsiValue("ApplicationName");
        }
    }
}
