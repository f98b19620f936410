/*
 * Hosts a shell preview handler inside this control's window. AttachPreview reads the handler
 * CLSID registered for the file's extension, creates the handler, and initialises it with the file
 * path or, if it lacks that, with a read-only stream. It then passes this control's handle and
 * client rectangle and calls DoPreview. The handler and any stream stay in fields until
 * DetachPreview, which Dispose also calls, unloads and releases them; OnResize keeps the handler's
 * rectangle matched to the control.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using syneNor.Win32.Interop;

namespace draderex.PreviewHandlers
{
    /// <summary>
    /// Control that hosts the shell preview handler registered for a file's extension.
    /// </summary>
    public class PreviewHostControl : UserControl
    {
        // Shell extension key under which an extension names its preview handler (IPreviewHandler).
        private const string PreviewHandlerShellEx = @"ShellEx\{8895b1c6-b41f-4c1c-a562-0d564250836f}";
        private const uint STGM_READ = 0;

        private IPreviewHandler _previewHandler;
        private Stream _stream;

        /// <summary>
        /// Shows the preview of the file through the preview handler registered for its extension. Throws
        /// PreviewHandlerFailedException when none is registered or it cannot be created.
        /// </summary>
        public void AttachPreview(string file)
        {
            string extension = Path.GetExtension(file);
            string handler = null;
            // The default value of HKCR\<extension>\ShellEx\{IPreviewHandler IID} holds the CLSID;
            // Path.GetExtension keeps the leading dot, as in ".pdf", which matches the key names.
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
            object previewHandler;
            try
            {
                // A malformed CLSID string makes the Guid constructor throw, and that lands in the
                // same catch as a failed activation.
                previewHandler = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(handler)));
            }
            catch (Exception exception)
            {
                throw new PreviewHandlerFailedException(string.Format("The preview handler {0} for '{1}' could not be created: {2}", handler, extension, exception.GetBaseException().Message));
            }
            _previewHandler = previewHandler as IPreviewHandler;
            if (_previewHandler == null)
            {
                // Releases the COM object at once instead of leaving it to the finalizer.
                Marshal.FinalReleaseComObject(previewHandler);
                throw new PreviewHandlerFailedException(string.Format("The preview handler {0} for '{1}' is no IPreviewHandler.", handler, extension));
            }

            // The path is preferred. The stream branch opens the file with read, write and delete
            // sharing so other programs are not locked out, and keeps the stream in _stream for as
            // long as the handler reads from it. Exceptions from Initialize, SetWindow or
            // DoPreview reach the caller unchanged.
            if (previewHandler is IInitializeWithFile)
            {
                ((IInitializeWithFile)previewHandler).Initialize(file, STGM_READ);
            }
            else if (previewHandler is IInitializeWithStream)
            {
                _stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                ((IInitializeWithStream)previewHandler).Initialize(new StreamWrapper(_stream), STGM_READ);
            }
            else
            {
                throw new PreviewHandlerFailedException(string.Format("The preview handler {0} for '{1}' cannot be initialised with a file.", handler, extension));
            }

            Ole32.UnsafeNativeMethods.RECT rect = _ClientRect();
            _previewHandler.SetWindow(Handle, ref rect);
            _previewHandler.DoPreview();
        }

        /// <summary>
        /// Removes the shown preview.
        /// </summary>
        public void DetachPreview()
        {
            if (_previewHandler != null)
            {
                // Unload runs before the release so the handler lets go of its file or stream
                // first, and the stream is disposed only after that; the fields are nulled, so a
                // second call does nothing.
                _previewHandler.Unload();
                Marshal.FinalReleaseComObject(_previewHandler);
                _previewHandler = null;
            }
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (_previewHandler != null)
            {
                Ole32.UnsafeNativeMethods.RECT rect = _ClientRect();
                _previewHandler.SetRect(ref rect);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DetachPreview();
            }
            base.Dispose(disposing);
        }

        private Ole32.UnsafeNativeMethods.RECT _ClientRect()
        {
            // Client coordinates from the origin: a 400×300 client area gives right 400 and bottom
            // 300.
            return new Ole32.UnsafeNativeMethods.RECT { left = 0, top = 0, right = ClientSize.Width, bottom = ClientSize.Height };
        }
    }
}
