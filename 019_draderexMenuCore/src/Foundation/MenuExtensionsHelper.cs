/*
 * Lazily loads and caches the menu extension XML named by the session's
 * ServiceStructureExtensionsUrl, with double-checked locking on a private lock object around the
 * first load. The file is first parsed as a complete document; if that fails, its text is wrapped
 * in a MainMenu root and parsed again, so a file holding only loose menu elements still loads. A
 * file that yields no document either way is marked not found and never read again, while an empty
 * path or a missing file leaves both fields unset so the next access tries again.
 */
using System;
using System.IO;
using System.Xml;

namespace draderex.Menu.Core.Foundation
{
    public static class MenuExtensionsHelper
    {
        public static XmlDocument MenuExtension
        {
            get
            {
                if ((_menuExtension == null) && (!_menuExtensionNotFound))
                {
                    lock (_lock)
                    {
                        // Checked again under the lock because another thread may have finished
                        // the load while this one waited.
                        if ((_menuExtension == null) && (!_menuExtensionNotFound))
                        {
                            try
                            {
                                string sExtFile = PlugIn.DRADEREXSessionProxy.ServiceStructureExtensionsUrl;
                                if (!string.IsNullOrEmpty(sExtFile) && (File.Exists(sExtFile)))
                                {
                                    string xmlValue = null;
                                    using (StreamReader reader = new StreamReader(sExtFile))
                                    {
                                        xmlValue = reader.ReadToEnd();
                                    }
                                    if (!string.IsNullOrEmpty(xmlValue))
                                    {
                                        try
                                        {
                                            XmlDocument doc = new XmlDocument();
                                            doc.LoadXml(xmlValue);
                                            if (doc.DocumentElement != null)
                                            {
                                                _menuExtension = doc;
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        // Reached when the text is not well-formed on its own, for
                                        // example several sibling elements with no single root;
                                        // the template supplies that root and its namespace.
                                        if (_menuExtension == null)
                                        {
                                            try
                                            {
                                                XmlDocument doc = new XmlDocument();
                                                doc.LoadXml(string.Format(_menuIncludesContentTemplate, xmlValue));
                                                if (doc.DocumentElement != null)
                                                {
                                                    _menuExtension = doc;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // Set only after the file was read, so a parse failure is
                                        // cached but a missing file is not.
                                        _menuExtensionNotFound = ((_menuExtension == null) || (_menuExtension.DocumentElement == null));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // Read or path errors are logged and not cached, leaving the next
                                // access to retry.
                                PlugIn.DiagnosticsManager.LogError(e);
                            }
                        }
                    }
                }

                return _menuExtension;
            }
        }

        private static object _lock = new object();
        private static XmlDocument _menuExtension;
        private static bool _menuExtensionNotFound;

        private static string _menuIncludesContentTemplate =
            "<?xml version=\"1.0\"?>\r\n" +
            "<MainMenu xmlns=\"http://tempuri.org/mainmenu.xsd\">\r\n" +
            "{0}\r\n" +
            "</MainMenu>";
    }
}
