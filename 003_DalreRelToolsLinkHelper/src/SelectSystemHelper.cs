/*
 * Wraps the Windows INI profile API and XML element helpers, and builds the grouped list view data
 * that shows backends and their clients. Profile lookups go through GetPrivateProfileString, and
 * GetIcon and GetPrivateProfileBool build on that wrapper. LoadStore and SaveStore read and write
 * a whole XmlDocument and only trace failures. The Append and Get helpers write and read typed
 * values as named child elements, so that the text one helper writes can be read back by the
 * matching helper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DalreRel.Tools.LinkHelper
{
    internal static class SelectSystemHelper
    {
        /// <summary>
        /// Native call that fills an unmanaged buffer with section names. The names are separated
        /// by nulls and the list ends with an extra null.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern UInt32 GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, UInt32 nSize, string lpFileName);

        /// <summary>
        /// Binds explicitly to the ANSI export, so the StringBuilder is marshalled as ANSI text.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = false)]
        internal static extern UInt32 GetPrivateProfileString(
            [In] string lpAppName,
            [In] string lpKeyName,
            [In] string lpDefault,
            [In, Out] StringBuilder lpReturnedString,
            [In] UInt32 nSize,
            [In] string lpFileName);

        /// <summary>
        /// Produces one group per shown backend and one item per client. Each item's image is
        /// stored under the same index key in both image lists, so ImageIndex is valid for either
        /// list.
        /// </summary>
        internal static void GenerateListViewItems(Configuration configuration, bool showNonExistingBackends, out ListViewGroup[] listViewGroups, out ListViewItem[] listViewItems, out ImageList imageListLarge, out ImageList imageListSmall)
        {
            Backend[] backends = configuration.Backends;
            List<ListViewGroup> groups = new List<ListViewGroup>();
            List<ListViewItem> items = new List<ListViewItem>();
            imageListLarge = new ImageList();
            imageListLarge.ImageSize = new Size(32, 32);
            imageListSmall = new ImageList();
            imageListSmall.ImageSize = new Size(16, 16);
            // Counts added images. It also serves as both the image key and the item's ImageIndex,
            // so it must rise by exactly one per item.
            int imageIndex = 0;
            // The default backend is added first and marked by the extra constructor flag, so it
            // leads the group list.
            if (configuration.DefaultBackend != null)
            {
                BackendListViewGroup group = new BackendListViewGroup(configuration.DefaultBackend, true);
                groups.Add(group);
                // With a default client set, only that client is shown under the default group.
                // Otherwise every client of the default backend is shown.
                if (configuration.DefaultClient != null)
                {
                    ClientListViewItem item = new ClientListViewItem(configuration.DefaultClient, group);
                    imageListLarge.Images.Add(imageIndex.ToString(), item.Image);
                    imageListSmall.Images.Add(imageIndex.ToString(), item.Image);
                    item.ImageIndex = imageIndex;
                    items.Add(item);
                    imageIndex++;
                }
                else
                {
                    foreach (Client client in configuration.DefaultBackend.Clients)
                    {
                        ClientListViewItem item = new ClientListViewItem(client, group);
                        imageListLarge.Images.Add(imageIndex.ToString(), item.Image);
                        imageListSmall.Images.Add(imageIndex.ToString(), item.Image);
                        item.ImageIndex = imageIndex;
                        items.Add(item);
                        imageIndex++;
                    }
                }
            }
            foreach (Backend backend in backends)
            {
                // Backends without a client list are skipped entirely. They get no empty group.
                if (backend.Clients != null)
                {
                    // Backends that are not in the Existing state are shown only when the caller
                    // asks for them.
                    if (showNonExistingBackends || backend.State == BackendState.Existing)
                    {
                        BackendListViewGroup group = new BackendListViewGroup(backend);
                        groups.Add(group);
                        foreach (Client client in backend.Clients)
                        {
                            ClientListViewItem item = new ClientListViewItem(client, group);
                            imageListLarge.Images.Add(imageIndex.ToString(), item.Image);
                            imageListSmall.Images.Add(imageIndex.ToString(), item.Image);
                            item.ImageIndex = imageIndex;
                            items.Add(item);
                            imageIndex++;
                        }
                    }
                }
            }
            listViewGroups = groups.ToArray();
            listViewItems = items.ToArray();
        }

        /// <summary>
        /// Formats the id with at least two digits, so 7 becomes "07" while 123 stays "123".
        /// </summary>
        internal static string GetClientSectionName(int clientId)
        {
            return string.Format("{0:d2}", clientId);
        }

        internal static Bitmap GetBitmapFromIcon(Icon icon)
        {
            if (icon == null)
            {
                return null;
            }
            return icon.ToBitmap();
        }

        /// <summary>
        /// Returns null when the section has no Icon key, when the file is missing, or when loading
        /// throws. Any exception is swallowed.
        /// </summary>
        internal static Icon GetIcon(string mandantIni, string clientSectionName, string binPath)
        {
            Icon icon = null;
            try
            {
                string iconPath = GetPrivateProfileString(clientSectionName, "Icon", null, mandantIni);
                if (!string.IsNullOrEmpty(iconPath))
                {
                    // Relative icon paths are resolved against binPath, so "app.ico" with binPath
                    // "C:\bin" becomes "C:\bin\app.ico".
                    if (!Path.IsPathRooted(iconPath))
                    {
                        iconPath = Path.Combine(binPath, iconPath);
                    }
                    if (File.Exists(iconPath))
                    {
                        icon = new Icon(iconPath);
                    }
                }
            }
            catch
            {
            }
            return icon;
        }

        /// <summary>
        /// Returns defaultValue when the API reports zero characters or when the call throws. With
        /// a null default and a missing key, the result is therefore null rather than an empty
        /// string.
        /// </summary>
        internal static string GetPrivateProfileString(string sectionName, string keyName, string defaultValue, string fileName)
        {
            string result = defaultValue;
            try
            {
                StringBuilder returnBuffer = new StringBuilder(1024);
                // The size passed is 1000, below the builder's 1024 capacity, so longer values
                // come back truncated at 999 characters.
                uint length = GetPrivateProfileString(sectionName, keyName, defaultValue, returnBuffer, 1000, fileName);
                if (length > 0)
                {
                    result = returnBuffer.ToString();
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Only the exact text "1" counts as true. Values such as "true" or "yes" read as false
        /// even when the default is true.
        /// </summary>
        internal static bool GetPrivateProfileBool(string sectionName, string keyName, bool defaultValue, string fileName)
        {
            string result = GetPrivateProfileString(sectionName, keyName, defaultValue ? "1" : "0", fileName);
            return result == "1";
        }

        internal static List<string> GetPrivateProfileSectionNames(string mandantIni)
        {
            List<string> result = new List<string>();
            // 32767 characters is the buffer size; with the Auto charset the API may write wide
            // characters, so the allocation is scaled by the system character size.
            uint bufferSize = 32767;
            IntPtr returnBuffer = Marshal.AllocCoTaskMem((int)bufferSize * Marshal.SystemDefaultCharSize);
            // The returned length counts the characters written, excluding the final list
            // terminator.
            uint length = GetPrivateProfileSectionNames(returnBuffer, bufferSize, mandantIni);
            if (length > 0)
            {
                string content = Marshal.PtrToStringAuto(returnBuffer, (int)length);
                // Drops the null after the last name before splitting. For example, "A\0B\0" with
                // length 4 becomes "A\0B" and then ["A", "B"].
                result.AddRange(content.Substring(0, content.Length - 1).Split(new char[] { '\0' }));
            }
            Marshal.FreeCoTaskMem(returnBuffer);
            return result;
        }

        /// <summary>
        /// On a read or parse failure the exception is traced and an empty document is returned, so
        /// callers cannot tell a missing file from an empty one. An empty path throws
        /// ArgumentNullException.
        /// </summary>
        internal static XmlDocument LoadStore(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            XmlDocument xmlStore = new XmlDocument();
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(fs, Encoding.UTF8))
                    {
                        // The whole file is decoded as UTF-8 into a string before parsing, so any
                        // encoding in an XML declaration is not used for decoding.
                        xmlStore.LoadXml(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
                Trace.Flush();
            }
            return xmlStore;
        }

        /// <summary>
        /// Creates the target directory if needed and overwrites any existing file. The output is
        /// indented UTF-8 without an XML declaration. Write failures are only traced and are not
        /// rethrown.
        /// </summary>
        internal static void SaveStore(XmlDocument xmlStore, string path)
        {
            if (xmlStore == null)
            {
                throw new ArgumentNullException("xmlStore");
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            try
            {
                string directory = new FileInfo(path).DirectoryName;
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.CloseOutput = true;
                    settings.Encoding = Encoding.UTF8;
                    settings.Indent = true;
                    settings.OmitXmlDeclaration = true;
                    using (XmlWriter writer = XmlWriter.Create(fs, settings))
                    {
                        xmlStore.Save(writer);
                        writer.Flush();
                        writer.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
                Trace.Flush();
            }
        }

        /// <summary>
        /// Creates the element through the parent's owner document, which the parent must belong
        /// to. Repeated calls with the same name add sibling elements rather than replacing one.
        /// </summary>
        internal static void AppendString(XmlElement xmlParent, string name, string value)
        {
            if (xmlParent == null)
            {
                throw new ArgumentNullException("xmlParent");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            XmlElement xmlElement = xmlParent.OwnerDocument.CreateElement(name);
            xmlParent.AppendChild(xmlElement);
            xmlElement.InnerText = value;
        }

        internal static void AppendInt(XmlElement xmlParent, string name, int value)
        {
            AppendString(xmlParent, name, value.ToString());
        }

        /// <summary>
        /// Writes "True" or "False", which GetBool reads back through bool.TryParse.
        /// </summary>
        internal static void AppendBool(XmlElement xmlParent, string name, bool value)
        {
            AppendString(xmlParent, name, value.ToString());
        }

        /// <summary>
        /// Reads only the first child element with the given name. A missing element and an element
        /// with empty text both yield defaultValue.
        /// </summary>
        internal static string GetString(XmlElement xmlParent, string name, string defaultValue)
        {
            if (xmlParent == null)
            {
                throw new ArgumentNullException("xmlParent");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            XmlElement xmlElement = xmlParent[name];
            if (xmlElement == null || string.IsNullOrEmpty(xmlElement.InnerText))
            {
                return defaultValue;
            }
            return xmlElement.InnerText;
        }

        internal static int GetInt(XmlElement xmlParent, string name, int defaultValue)
        {
            int result;
            // The default is turned into text so that a missing element parses back to it. Text
            // that is present but not a number also falls back to defaultValue.
            if (int.TryParse(GetString(xmlParent, name, defaultValue.ToString()), out result))
            {
                return result;
            }
            return defaultValue;
        }

        internal static bool GetBool(XmlElement xmlParent, string name, bool defaultValue)
        {
            bool result;
            // bool.TryParse ignores case, so "true" and "False" both parse. Values such as "1" or
            // "yes" fall back to defaultValue.
            if (bool.TryParse(GetString(xmlParent, name, defaultValue.ToString()), out result))
            {
                return result;
            }
            return defaultValue;
        }
    }
}
