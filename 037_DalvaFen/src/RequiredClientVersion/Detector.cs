using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RequiredClientVersion
{
    /// <summary>
    /// Determine the minimum required client version and the component versions of an draderex system
    /// <para>Ermitteln der minimalen Versionsanforderungen an den Client</para>
    /// </summary>
    public static class Detector
    {
        /// <summary>
        /// Determine the minimum required version to run this servers code.
        /// <para>Ermitteln der minimal benötigten Version für Code in diesem Server</para>
        /// </summary>
        /// <param name="searchPath">The path to the draderex system</param>
        /// <param name="throwOnError">flags whether to throw exceptions that occur during the detection process. Otherwise version 0.0.0.0 is returned.</param>
        /// <param name="throwOnNotExists">flags whether to throw when the path does not contain a valid draderex system</param>
        /// <returns>(<b>major.minor.build.revision</b>)<para>The highest minimum required version of the plugins and of SyneNor.dll found at ((<paramref name="searchPath"/>))</para></returns>
        public static Version GetRequiredClientVersion(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                if (string.IsNullOrEmpty(searchPath))
                {
                    throw new ArgumentNullException("searchPath");
                }
                // A null result means neither location holds backend.dll and no exception escaped;
                // _NormalizeSystemPath shows how the two flags combine.
                searchPath = _NormalizeSystemPath(searchPath, throwOnError, throwOnNotExists);

                if (searchPath != null)
                {
                    Version dalreRelVersion = _GetRequiredClientVersionForDalreRel(searchPath, throwOnError);
                    Version amspp32Version = _GetRequiredClientVersionForAmspp32(searchPath, throwOnError, throwOnNotExists);

                    return dalreRelVersion > amspp32Version ? dalreRelVersion : amspp32Version;
                }
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Performs the same path checks as GetRequiredClientVersion, but scans only the plugin
        /// files and never loads SyneNor.dll.
        /// </summary>
        public static Version GetRequiredClientVersionForDalreRel(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                if (string.IsNullOrEmpty(searchPath))
                {
                    throw new ArgumentNullException("searchPath");
                }
                searchPath = _NormalizeSystemPath(searchPath, throwOnError, throwOnNotExists);

                if (searchPath != null)
                {
                    return _GetRequiredClientVersionForDalreRel(searchPath, throwOnError);
                }
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Walks the resolved directory recursively for .amsplugin files and keeps the largest
        /// parseable minclientversion value from any of them, matching the element by local name
        /// regardless of case or namespace.
        /// </summary>
        static Version _GetRequiredClientVersionForDalreRel(string searchPath, bool throwOnError)
        {
            try
            {
                Version maxVersion = new Version(0, 0, 0, 0);

                // GetFiles builds the whole list before the loop starts, so an unreadable
                // subfolder fails here and is handled by the outer catch, not the per-file one.
                foreach (var file in Directory.GetFiles(searchPath, "*.amsplugin", SearchOption.AllDirectories))
                {
                    try
                    {
                        // Descendants reaches elements at any depth, so every minclientversion
                        // element in a file is considered, not just the first.
                        var nodes = XDocument.Load(file).Descendants().Where(node => string.Equals(node.Name.LocalName, "minclientversion", StringComparison.OrdinalIgnoreCase)).Select(node => node.Value);

                        foreach (var version in nodes)
                        {
                            Version minClient;

                            // Version.TryParse needs two to four numeric parts, so a value such as
                            // "5" or an empty element is skipped silently. The comparison uses the
                            // raw parse, in which missing parts are -1.
                            if (Version.TryParse(version, out minClient) && minClient > maxVersion)
                            {
                                maxVersion = _NormalizeVersion(minClient);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // When throwOnError is false, a malformed file is skipped and the scan
                        // goes on. Otherwise the exception leaves through the outer catch, which
                        // rethrows it.
                        if (throwOnError) throw;
                    }
                }
                return maxVersion;
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Determine the minimum required version to run this servers code.
        /// </summary>
        /// <param name="searchPath">The path to the draderex system</param>
        /// <param name="throwOnError">Throws exceptions that occur during the detection process.</param>
        /// <param name="throwOnNotExists">Throws when the path does not contain a valid draderex system.</param>
        /// <returns>The minimum required version reported by SyneNor.dll found at ((<paramref name="searchPath"/>))</returns>
        public static Version GetRequiredClientVersionForAmspp32(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                if (string.IsNullOrEmpty(searchPath))
                {
                    throw new ArgumentNullException("searchPath");
                }
                searchPath = _NormalizeSystemPath(searchPath, throwOnError, throwOnNotExists);

                if (searchPath != null)
                {
                    return _GetRequiredClientVersionForAmspp32(searchPath, throwOnError, throwOnNotExists);
                }
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            return new Version(0, 0, 0, 0);
        }

        static Version _GetRequiredClientVersionForAmspp32(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                Version amspp32Version = new Version(0, 0, 0, 0);
                string syneNorPath = Path.Combine(searchPath, "SyneNor.dll");

                if (File.Exists(syneNorPath))
                {
                    // Environment.CurrentDirectory is process-wide, so it is saved here and
                    // restored in finally. Other threads see the changed directory while the
                    // library is in use.
                    var backupPath = Environment.CurrentDirectory;
                    try
                    {
                        Environment.CurrentDirectory = searchPath;
                        SyneNorHelper.LoadLibrary(syneNorPath);
                        var res = SyneNorHelper.GetRequiredSetupVersionString();

                        // Turns a string of the form "5.3 Build 1207" into "5.3.1207" so that
                        // Version.TryParse can read it. A null or empty result is left for
                        // TryParse to reject.
                        if (!string.IsNullOrEmpty(res))
                            res = res.Replace(" Build ", ".");

                        Version parsedVersion;
                        if (Version.TryParse(res, out parsedVersion))
                        {
                            // Clamping fills in the missing revision, so 5.3.1207 becomes
                            // 5.3.1207.0.
                            amspp32Version = _NormalizeVersion(parsedVersion);
                        }
                    }
                    finally
                    {
                        // Runs on every exit path, including when LoadLibrary or the query threw.
                        // Unloading happens before the directory is restored.
                        SyneNorHelper.UnloadLibrary();
                        Environment.CurrentDirectory = backupPath;
                    }
                }
                else if (throwOnNotExists)
                {
                    // Reached only when backend.dll exists but SyneNor.dll does not.
                    throw new DirectoryNotFoundException(string.Format("The path '{0}' does not contain a valid draderex system.", searchPath));
                }
                return amspp32Version;
            }
            catch (Exception)
            {
                // The DirectoryNotFoundException thrown above also lands here, so it reaches the
                // caller only when throwOnError is set as well.
                if (throwOnError) throw;
            }
            return new Version(0, 0, 0, 0);
        }
        

        /// <summary>
        /// Builds the full component listing: library lines from the top-level files first, then
        /// feature and package lines. Each part is sorted on its own; the combined list is not
        /// re-sorted.
        /// </summary>
        public static IEnumerable<string> GetComponentVersions(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                if (string.IsNullOrEmpty(searchPath))
                {
                    throw new ArgumentNullException("searchPath");
                }
                searchPath = _NormalizeSystemPath(searchPath, throwOnError, throwOnNotExists);

                if (searchPath != null)
                {
                    List<string> retVal = new List<string>();

                    // A null from either worker, returned after a swallowed error, makes AddRange
                    // throw, so the method ends in the catch and returns null.
                    retVal.AddRange(_GetComponentVersionsForAmspp32(searchPath, throwOnError, throwOnNotExists));
                    retVal.AddRange(_GetComponentVersionsForDalreRel(searchPath, throwOnError));

                    return retVal;
                }
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            // Returns null, not an empty list, when the path did not resolve or an error was
            // swallowed.
            return null;
        }

        public static IEnumerable<string> GetComponentVersionsForDalreRel(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                if (string.IsNullOrEmpty(searchPath))
                {
                    throw new ArgumentNullException("searchPath");
                }
                searchPath = _NormalizeSystemPath(searchPath, throwOnError, throwOnNotExists);

                if (searchPath != null)
                {
                    return _GetComponentVersionsForDalreRel(searchPath, throwOnError);
                }
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            return null; 
        }

        /// <summary>
        /// Reads product data from .amsnetinfo files (first dalreRelInfo element) and from
        /// amsdep.manifest.xml files (first packageManifest element) anywhere below the directory,
        /// producing one formatted line per file.
        /// </summary>
        static IEnumerable<string> _GetComponentVersionsForDalreRel(string searchPath, bool throwOnError)
        {
            List<string> ret = new List<string>();

            try
            {
                foreach (var file in Directory.GetFiles(searchPath, "*.amsnetinfo", SearchOption.AllDirectories))
                {
                    try
                    {
                        var xDoc = XDocument.Load(file);
                        // First throws InvalidOperationException when the element or attribute is
                        // absent, and the per-file catch then drops that file. The element is
                        // looked up again for each attribute that is read.
                        var productName = xDoc.Descendants().First(node => string.Equals(node.Name.LocalName, "dalreRelInfo", StringComparison.OrdinalIgnoreCase)).Attributes().First(attr => string.Equals(attr.Name.LocalName, "productName", StringComparison.OrdinalIgnoreCase)).Value;
                        var source = xDoc.Descendants().First(node => string.Equals(node.Name.LocalName, "dalreRelInfo", StringComparison.OrdinalIgnoreCase)).Attributes().First(attr => string.Equals(attr.Name.LocalName, "source", StringComparison.OrdinalIgnoreCase)).Value;
                        var productVersion = xDoc.Descendants().First(node => string.Equals(node.Name.LocalName, "dalreRelInfo", StringComparison.OrdinalIgnoreCase)).Attributes().First(attr => string.Equals(attr.Name.LocalName, "productVersion", StringComparison.OrdinalIgnoreCase)).Value;

                        Version version = new Version(0, 0, 0, 0);
                        Version parsedVersion;
                        if (Version.TryParse(productVersion, out parsedVersion))
                        {
                            version = _NormalizeVersion(parsedVersion);
                        }
                        // ToString(2) keeps only major and minor, so productVersion "7.4.12"
                        // yields "Feature - name - 7.4 - source". An unparseable version shows as
                        // 0.0.
                        ret.Add(string.Format("Feature - {0} - {1} - {2}", productName, version.ToString(2), source));
                    }
                    catch (Exception)
                    {
                        if (throwOnError) throw;
                    }
                }
                foreach (var file in Directory.GetFiles(searchPath, "amsdep.manifest.xml", SearchOption.AllDirectories))
                {
                    try
                    {
                        var xDoc = XDocument.Load(file);
                        var packageName = xDoc.Descendants().First(node => string.Equals(node.Name.LocalName, "packageManifest", StringComparison.OrdinalIgnoreCase)).Attributes().First(attr => string.Equals(attr.Name.LocalName, "name", StringComparison.OrdinalIgnoreCase)).Value;
                        var configuration = xDoc.Descendants().First(node => string.Equals(node.Name.LocalName, "packageManifest", StringComparison.OrdinalIgnoreCase)).Attributes().First(attr => string.Equals(attr.Name.LocalName, "configuration", StringComparison.OrdinalIgnoreCase)).Value;
                        var productVersion = xDoc.Descendants().First(node => string.Equals(node.Name.LocalName, "packageManifest", StringComparison.OrdinalIgnoreCase)).Attributes().First(attr => string.Equals(attr.Name.LocalName, "version", StringComparison.OrdinalIgnoreCase)).Value;

                        Version version = new Version(0, 0, 0, 0);
                        Version parsedVersion;
                        if (Version.TryParse(productVersion, out parsedVersion))
                        {
                            version = _NormalizeVersion(parsedVersion);
                        }
                        // Unlike feature lines, package lines print the full normalized version,
                        // so "2.1" appears as 2.1.0.0.
                        ret.Add(string.Format("Package - {0} - {1} - {2}", packageName, version, configuration));
                    }
                    catch (Exception)
                    {
                        if (throwOnError) throw;
                    }
                }
                // OrderBy is deferred and uses the default culture-aware string comparer. Because
                // every line starts with "Feature" or "Package", all feature lines sort ahead of
                // all package lines.
                return ret.OrderBy(s => s);
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            return null;
        }

        /// <summary>
        /// Determine the versions of the libraries in the draderex system directory.
        /// </summary>
        /// <param name="searchPath">The path to the draderex system</param>
        /// <param name="throwOnError">Throws exceptions that occur during the detection process.</param>
        /// <param name="throwOnNotExists">Throws when the path does not contain a valid draderex system.</param>
        /// <returns>One line per dll, exe and mod file found at ((<paramref name="searchPath"/>)) with its file version and last write time</returns>
        public static IEnumerable<string> GetComponentVersionsForAmspp32(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                if (string.IsNullOrEmpty(searchPath))
                {
                    throw new ArgumentNullException("searchPath");
                }
                searchPath = _NormalizeSystemPath(searchPath, throwOnError, throwOnNotExists);

                if (searchPath != null)
                {
                    return _GetComponentVersionsForAmspp32(searchPath, throwOnError, throwOnNotExists);
                }
            }
            catch (Exception)
            {
                if (throwOnError) throw; 
            }
            return null;
        }

        /// <summary>
        /// Lists the dll, exe and mod files directly in the directory, without looking in
        /// subfolders, along with each file's version parts and last write time.
        /// </summary>
        static IEnumerable<string> _GetComponentVersionsForAmspp32(string searchPath, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                {
                    List<string> ret = new List<string>();
                    List<string> files = new List<string>();

                    files.AddRange(Directory.GetFiles(searchPath, "*.dll", SearchOption.TopDirectoryOnly));
                    files.AddRange(Directory.GetFiles(searchPath, "*.exe", SearchOption.TopDirectoryOnly));
                    files.AddRange(Directory.GetFiles(searchPath, "*.mod", SearchOption.TopDirectoryOnly));

                    foreach (var file in files)
                    {
                        try
                        {
                            var fileVersionInfo = FileVersionInfo.GetVersionInfo(file);
                            var fileInfo = new FileInfo(file);
                            // Produces lines such as "Library - backend.dll - 5.3.1207.0 -",
                            // followed by the last write date and time as local time in the
                            // current culture's short formats.
                            ret.Add(string.Format("Library - {0} - {1}.{2}.{3}.{4} - {5} {6}",
                                Path.GetFileName(file),
                                fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart,
                                fileInfo.LastWriteTime.ToShortDateString(), fileInfo.LastWriteTime.ToShortTimeString()));
                        }
                        catch (Exception)
                        {
                            // A file whose version info cannot be read is dropped unless
                            // throwOnError is set.
                            if (throwOnError) throw;
                        }
                    }
                    // Every line shares the "Library - " prefix, so the order is in effect by file
                    // name under the current culture's comparison.
                    return ret.OrderBy(s => s);
                }
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            return null;
        }

        /// <summary>
        /// Accepts either the system directory itself or its parent, checking the directory itself
        /// first: "D:\App" resolves to "D:\App\bin" when only the bin folder holds backend.dll.
        /// </summary>
        static string _NormalizeSystemPath(string path, bool throwOnError, bool throwOnNotExists)
        {
            try
            {
                if (Directory.Exists(path) && File.Exists(Path.Combine(path, "backend.dll")))
                {
                    return path;
                }
                var draderexPath = Path.Combine(path, "bin");
                if (Directory.Exists(draderexPath) && File.Exists(Path.Combine(draderexPath, "backend.dll")))
                {
                    return draderexPath;
                }
                // When throwOnNotExists is set but throwOnError is not, this exception is caught
                // just below and the caller only sees null.
                if (throwOnNotExists) throw new DirectoryNotFoundException(string.Format("The path '{0}' does not contain a valid draderex system directory.", path));
            }
            catch (Exception)
            {
                if (throwOnError) throw;
            }
            // Null means backend.dll was not found, or an exception was swallowed because
            // throwOnError is false.
            return null;
        }

        static Version _NormalizeVersion(Version version)
        {
            return new Version(
                Math.Max(version.Major, 0),
                Math.Max(version.Minor, 0),
                Math.Max(version.Build, 0),
                Math.Max(version.Revision, 0));
        }
    }
}
