/*
 * Makes sure the process runs from a directory tree that contains amspjcfg.dll. If the current
 * directory or any folder below it holds the file, nothing changes. Otherwise the search moves to
 * the grandparent folder of parameter.FileName, and the current directory switches to the first
 * folder found there that holds the file.
 */
using System;
using System.IO;
using System.Linq;

namespace SQL2Access.Extensions
{
    public static class TransferParameterExtensions
    {
        public static void EnsureCurrentDirectoryHasLicense(this TransferParameter parameter)
        {
            var programDirectory = new DirectoryInfo(Path.GetFullPath(Directory.GetCurrentDirectory()));

            if (programDirectory.HasLicense())
                return;

            // Example: FileName C:\App\Jobs\job.xml yields C:\App. A file directly in a drive root
            // gives a null grandparent, which FindLicenseDirectory turns into null, so the
            // directory stays unchanged.
            var applicationDirectory = new DirectoryInfo(Path.GetFullPath(parameter.FileName)).Parent.Parent;
            var licenseDirectory = applicationDirectory.FindLicenseDirectory();
            // The comparison ignores case, so the same folder spelled differently does not trigger
            // a change.
            if (licenseDirectory != null && !programDirectory.FullName.Equals(licenseDirectory.FullName, StringComparison.CurrentCultureIgnoreCase))
                Directory.SetCurrentDirectory(licenseDirectory.FullName);
        }

        internal static bool HasLicense(this DirectoryInfo directory)
        {
            if (directory == null)
                return false;

            // The search covers all subfolders, so when the file is absent the whole tree is
            // walked.
            return directory.EnumerateFiles("amspjcfg.dll", SearchOption.AllDirectories).Any();
        }

        internal static DirectoryInfo FindLicenseDirectory(this DirectoryInfo directory)
        {
            if (directory == null)
                return null;

            var licenseFile = directory.EnumerateFiles("amspjcfg.dll", SearchOption.AllDirectories).FirstOrDefault();
            return licenseFile != null ? new DirectoryInfo(licenseFile.DirectoryName) : null;
        }
    }
}
