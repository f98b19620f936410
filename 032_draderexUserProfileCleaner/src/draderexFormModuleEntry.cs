/*
 * Wraps a file so it can be listed by its parent folder name and a shortened file name, and finds
 * the resource files beside it that share its base name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace draderex.UserProfileCleaner
{
    class draderexFormModuleEntry
    {
        #region constructors

        public draderexFormModuleEntry(FileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        #endregion

        #region properties

        public FileInfo FileInfo
        {
            get; private set;
        }

        #endregion


        #region public methods

        public override string ToString()
        {
            if (FileInfo == null)
            {
                return null;
            }
            else
            {
                List<string> pathParts = new List<string>(FileInfo.FullName.Split(Path.DirectorySeparatorChar));

                // For example, a path ending in Alpha/draderexFormModule.Orders.Edit.xml displays
                // as "Alpha: Orders".
                return pathParts[pathParts.Count - 2] + ": " + pathParts[pathParts.Count - 1].Replace("draderexFormModule.", "").Replace(".Edit.xml", "");
            }
        }

        public FileInfo[] GetAssociatedFiles()
        {
            // The search pattern replaces every ".xml", so "Orders.Edit.xml" finds files such as
            // "Orders.Edit.de.resx" in the same folder.
            return FileInfo.Directory.GetFiles(FileInfo.Name.Replace(".xml", ".*.resx"));
        }

        #endregion
    }
}
