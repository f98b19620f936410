/*
 * Registers or removes a per-user Run registry value that starts the entry assembly with the
 * minimized argument at logon, and checks whether that value is set. Enabling and checking both
 * build the command through GetStartupPath, so they agree only while the executable stays where it
 * was when auto start was turned on.
 */
using Microsoft.Win32;
using System;
using System.Runtime.ExceptionServices;

namespace draderex.RemoteClient.Helpers
{
    public static class AutoStart
    {
        public const string MinimizedArgument = "/minimized";

        public const string ApplicationKey = "RemoteClient";
        public const string AutoStartKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static bool IsAutoStartEnabled()
        {
            RegistryKey user = Registry.CurrentUser.OpenSubKey(AutoStartKey);
            if (user == null)
                return false;

            string storedCommand = (string)user.GetValue(ApplicationKey);
            if (storedCommand == null)
                return false;

            // The comparison is exact and case-sensitive: with the program at C:\App\rc.exe, only
            // the text "C:\App\rc.exe /minimized" counts as enabled.
            return storedCommand == GetStartupPath();
        }

        public static void SetAutoStart(bool isEnabled)
        {
            if (isEnabled)
            {
                RegistryKey user = Registry.CurrentUser.CreateSubKey(AutoStartKey);
                user.SetValue(ApplicationKey, GetStartupPath());
            }
            else
            {
                RegistryKey user = Registry.CurrentUser.CreateSubKey(AutoStartKey);
                // Passing false makes a missing value a no-op instead of an error.
                user.DeleteValue(ApplicationKey, false);
            }
        }

        private static string GetStartupPath()
        {
            string location = System.Reflection.Assembly.GetEntryAssembly().Location;
            return String.Format("{0} {1}", location, MinimizedArgument);
        }
    }
}
