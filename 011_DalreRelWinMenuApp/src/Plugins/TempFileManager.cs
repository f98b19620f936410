/*
 * Hands out temporary file paths in the configured temporary files folder and remembers every path
 * it issued or was given, so Shutdown can delete them all. Create only picks an unused name and
 * records it, and the caller writes the file. Delete removes a file and forgets it, while
 * Unregister forgets a path without deleting it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using syneNor.Win32.Interop;

namespace DalreRel.Win.MenuApp.Plugins
{
    public class TempFileManager : ITempFileManager, IPlugIn, IPlugInShutdown
    {
        private List<string> _tempFiles;

        public TempFileManager()
        {
            PlugIn.TempFileManager = this;
            _tempFiles = new List<string>();
        }

        /// <summary>
        /// Adds a missing leading dot, so "txt" becomes ".txt", while null or empty gives no
        /// extension. The folder is converted to its long path form. Names are tried as report.txt,
        /// report_2.txt, report_3.txt and so on until one does not exist.
        /// </summary>
        private string _Create(string fileName, string extension)
        {
            extension = extension ?? string.Empty;
            if (extension != string.Empty && !extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            StringBuilder dest = new StringBuilder(256);
            Kernel32.UnsafeNativeMethods.GetLongPathName(PlugIn.EnvironmentInfo.TemporaryFilesPath, dest, 255);

            int i = 1;
            while (true)
            {
                string tempFileName = null;
                if (i == 1)
                {
                    tempFileName = fileName + extension;
                }
                else
                {
                    tempFileName = fileName + "_" + i.ToString() + extension;
                }

                string tempFile = Path.Combine(dest.ToString(), tempFileName);
                if (!File.Exists(tempFile))
                {
                    _tempFiles.Add(tempFile);
                    return tempFile;
                }
                i++;
            }
        }

        /// <summary>
        /// True when the file is gone afterwards, including when it never existed. False when
        /// deleting it threw.
        /// </summary>
        private bool _Delete(string fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        string ITempFileManager.Create(string extension)
        {
            // The D format gives a hyphenated GUID, so the first name tried differs between calls.
            return _Create(Guid.NewGuid().ToString("D"), extension);
        }

        string ITempFileManager.Create(string fileName, string extension)
        {
            return _Create(fileName, extension);
        }

        void ITempFileManager.Register(string fileName)
        {
            if (!_tempFiles.Contains(fileName))
            {
                _tempFiles.Add(fileName);
            }
        }

        void ITempFileManager.Unregister(string fileName)
        {
            if (_tempFiles.Contains(fileName))
            {
                _tempFiles.Remove(fileName);
            }
        }

        void ITempFileManager.Delete(string fileName)
        {
            // A path stays registered when deletion fails, so Shutdown tries again. Paths that
            // were never registered are not touched.
            if (_tempFiles.Contains(fileName) && _Delete(fileName))
            {
                _tempFiles.Remove(fileName);
            }
        }

        void IPlugInShutdown.Shutdown()
        {
            // Deletion failures are ignored. The list is then set to null, so a second Shutdown
            // does nothing.
            if (_tempFiles != null)
            {
                foreach (var file in _tempFiles)
                {
                    _Delete(file);
                }

                _tempFiles = null;
            }
        }
    }
}
