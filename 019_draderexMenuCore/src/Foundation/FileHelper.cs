/*
 * Reads file versions, tests for network paths, writes .url Internet shortcut files, makes names
 * usable in the file system, and looks up file extensions for MIME content types in the registry.
 * CreateShortcut depends on MakePrettyFileName. MakePrettyFileName and MakePrettyDirectoryName
 * both go through one routine that replaces characters, and they differ only in which set of
 * invalid characters it uses.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Linq;
using System.Globalization;
using Microsoft.Win32;
using System.Windows.Forms;

using static syneNor.Win32.Interop.Shlwapi;

namespace draderex.Menu.Core.Foundation
{
    public static class FileHelper
    {
        /// <summary>
        /// Returns defaultValue for a null or empty path, for a missing file, or when any exception
        /// occurs; the last two cases are logged through Trace.
        /// </summary>
        public static Version GetFileVersion(string path, Version defaultValue)
        {
            if (string.IsNullOrEmpty(path))
            {
                return defaultValue;
            }

            var fileVersion = defaultValue;
            try
            {
                if (File.Exists(path))
                {
                    var fvi = FileVersionInfo.GetVersionInfo(path);
                    // Builds a four-part version from the fixed file version fields, for example
                    // 10.0.1234.5.
                    fileVersion = new Version(fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
                }
                else
                {
                    Trace.TraceInformation(string.Format("Error getting version information from file '{0}'. File does not exists.", path));
                }
            }
            catch (Exception exc)
            {
                Trace.TraceInformation(string.Format("Error getting version information from file '{0}'.\r\n{1}", path, exc));
            }

            return fileVersion;
        }

        /// <summary>
        /// An empty string throws ArgumentNullException just as null does; otherwise the check is
        /// delegated to the shell's PathIsNetworkPath.
        /// </summary>
        public static bool IsNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            return UnsafeNativeMethods.PathIsNetworkPath(path);
        }

        public static FileInfo CreateShortcut(string caption, string url, DirectoryInfo targetDir)
        {
            FileInfo fileInfo;

            if (caption == null)
            {
                int index = url.LastIndexOfAny(new char[3] { ':', '/', '\\' });
                if (index >= 0)
                {
                    caption = url.Substring(index + 1, url.Length - index - 1);
                }
                else
                {
                    caption = url;
                }
            }

            // The caption is sanitized before it is used in a file name.
            caption = FileHelper.MakePrettyFileName(caption);

            try
            {
                fileInfo = new FileInfo(targetDir.FullName + "\\" + caption + ".url");

                // Tries "name.url", then "name (2).url" and so on up to "(999)". When attempt
                // reaches 1000 the loop stops on a file that still exists, and the Exists branch
                // below handles it.
                int attempt = 1;
                while (fileInfo.Exists && (++attempt < 1000))   // defensive
                {
                    fileInfo = new FileInfo(targetDir.FullName + "\\" + caption + " (" + attempt.ToString(CultureInfo.InvariantCulture) + ").url");
                }
            }
            catch (Exception)
            {
                // Any exception while building the path, for example from invalid characters or an
                // overlong path, leads to the error box and a null result.
                fileInfo = null;
            }

            if (fileInfo == null)
            {
                // Shows a message box, so this method expects to run on a thread that can show UI.
                MessageBox.Show("Invalid file name: " + targetDir.FullName + "\\" + caption + ".url", Application.ProductName,
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            if (fileInfo.Exists)
            {
                MessageBox.Show("File already exists.", Application.ProductName,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Writes UTF-16 text with an [InternetShortcut] section and a URL key, overwriting
                // nothing because this branch only runs for a file that does not exist.
                using (StreamWriter w = new StreamWriter(fileInfo.FullName, false, Encoding.Unicode))
                {
                    w.WriteLine("[InternetShortcut]\r\nURL={0}", url);
                    w.Close();
                }
                // Refresh updates the cached FileInfo state, so Exists and Length describe the
                // file just written.
                fileInfo.Refresh();
            }

            return fileInfo;
        }

        public static string MakePrettyFileName(string fileName)
        {
            return FileHelper._MakePrettyFSName(fileName, true);
        }

        public static string MakePrettyDirectoryName(string directoryName)
        {
            return FileHelper._MakePrettyFSName(directoryName, false);
        }

        /// <summary>
        /// Scans from the end, mapping known characters to look-alikes: for example "a:b?c" becomes
        /// "a;b_c". Any other character in the platform's invalid set becomes '_'. The explicit
        /// mappings apply to directory names too. The name must not be null, because its Length is
        /// read first.
        /// </summary>
        private static string _MakePrettyFSName(string name, bool isFile)
        {
            var sb = new StringBuilder(name, name.Length);
            var invalidChars = isFile ? Path.GetInvalidFileNameChars() : Path.GetInvalidPathChars();

            for (int i = sb.Length - 1; i >= 0; i--)
            {
                switch (sb[i])
                {
                    case '/': sb[i] = '&'; break;
                    case '*': sb[i] = 'x'; break;
                    case ':': sb[i] = ';'; break;
                    case '"': sb[i] = '\''; break;
                    case '<': sb[i] = '('; break;
                    case '>': sb[i] = ')'; break;
                    case '|': sb[i] = '!'; break;
                    case '?':
                    case '\\': sb[i] = '_'; break;
                    default:
                        if (invalidChars.Contains(sb[i]))
                        {
                            sb[i] = '_';
                        }
                        break;
                }
            }

            return sb.ToString();
        }

        public static string ExtensionFromContentType(string contentType)
        {
            if (string.IsNullOrEmpty(contentType))
            {
                throw new ArgumentNullException("contentType");
            }

            // Reads the Extension value under HKEY_CLASSES_ROOT\MIME\Database\Content Type\<type>;
            // a missing key or value returns null.
            using (RegistryKey regKey = Registry.ClassesRoot.OpenSubKey("MIME\\Database\\Content Type\\" + contentType, false))
            {
                return regKey?.GetValue("Extension", null)?.ToString();
            }
        }
    }
}
