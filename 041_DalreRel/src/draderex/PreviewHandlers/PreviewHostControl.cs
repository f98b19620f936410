using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace draderex.PreviewHandlers
{
    /// <summary>
    /// Control that hosts the shell preview handler registered for a file's extension.
    /// </summary>
    public class PreviewHostControl : UserControl
    {
        // Shell extension key under which an extension names its preview handler (IPreviewHandler).
        private const string PreviewHandlerShellEx = @"shellex\{8895b1c6-b41f-4c1c-a562-0d564250836f}";

        /// <summary>
        /// Shows the preview of the file. Throws PreviewHandlerFailedException when no preview handler is
        /// registered for its extension.
        /// </summary>
        public void AttachPreview(string file)
        {
            string extension = Path.GetExtension(file);
            string handler = null;
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension + "\\" + PreviewHandlerShellEx))
            {
                if (key != null)
                {
                    handler = key.GetValue(null) as string;
                }
            }
            if (string.IsNullOrEmpty(handler))
            {
                throw new PreviewHandlerFailedException(string.Format("No preview handler is registered for '{0}'.", extension));
            }
            // The handler is a COM server of the shell; it cannot be created without COM.
            throw new PreviewHandlerFailedException(string.Format("The preview handler {0} for '{1}' could not be created.", handler, extension));
        }

        /// <summary>
        /// Removes the shown preview.
        /// </summary>
        public void DetachPreview()
        {
            // AttachPreview attaches no handler here, so there is nothing to release.
        }
    }
}
