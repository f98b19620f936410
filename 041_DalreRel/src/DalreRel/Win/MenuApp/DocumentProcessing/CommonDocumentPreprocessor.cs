/*
 * Acts as a catch-all preprocessor that accepts every file extension, path and byte stream, then
 * asks the session host what to do with a dropped document by sending it a synchronous external
 * message. Both preprocess entry points lead into one helper. It sends a "dms.preprocessdragdrop"
 * event with the file name and the source and current paths. It then copies any cancel flag and
 * returned document attributes into the caller's dictionary. The byte-based path sends no paths
 * and ignores the stream contents. Background threads are not supported, so the bind and unbind
 * hooks do nothing.
 */
using System;

using System.Collections.Generic;
using System.IO;

using draderex.Menu.Core.Interfaces;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp.DocumentProcessing
{
    /// <summary>
    /// 
    /// </summary>
    public class CommonDocumentPreprocessor : IDocumentPreprocessor, IPlugIn
    {
        #region IDocumentPreprocessor Member
        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileExtension"></param>
        /// <returns></returns>
        public bool CanHandleFileExtension(string fileExtension)
        {
            // Returns true for any extension, including null or empty, so this preprocessor is
            // offered every file.
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileContents"></param>
        /// <returns></returns>
        public bool CanHandleFileOnBytes(string fileName, MemoryStream fileContents)
        {
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public bool CanHandleFileOnPath(FileInfo fileInfo)
        {
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileContents"></param>
        /// <param name="attributes"></param>
        public void PreprocessFileOnBytes(ref string fileName, ref MemoryStream fileContents, Dictionary<string, string> attributes) {
            // The byte variant has no file on disk, so both paths go out as null and the host only
            // sees the file name; the stream itself is never read or changed.
            FileInfo fileInfoIn = null;
            FileInfo fileInfoOut = null;
            _PreprocessFile(ref fileName, fileInfoIn, ref fileInfoOut, attributes);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileInfoIn"></param>
        /// <param name="fileInfoOut"></param>
        /// <param name="attributes"></param>
        public void PreprocessFileOnPath(ref string fileName, FileInfo fileInfoIn, ref FileInfo fileInfoOut, Dictionary<string, string> attributes) {
            // fileInfoOut is passed by ref, but the helper only reads it, so the caller gets back
            // the value it passed in.
            _PreprocessFile(ref fileName, fileInfoIn, ref fileInfoOut, attributes);
        }
        #endregion

        #region Private helper
        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileInfoIn"></param>
        /// <param name="fileInfoOut"></param>
        /// <param name="attributes"></param>
        private void _PreprocessFile(ref string fileName, FileInfo fileInfoIn, ref FileInfo fileInfoOut, Dictionary<string, string> attributes) {
            // Each request gets a fresh GUID in braces format (the "b" specifier) as its event id.
            ExternalEventData eventSend = new ExternalEventData("dms.preprocessdragdrop", Guid.NewGuid().ToString("b"));
            eventSend.Add("filename", fileName);
            eventSend.Add("filepathsource", (fileInfoIn != null) ? fileInfoIn.FullName : null);
            eventSend.Add("filepathcurrent", (fileInfoOut != null) ? fileInfoOut.FullName : null);
            // If the send fails, the reply is null, or it carries another event name, attributes
            // are left untouched.
            if (DRADEREXSessionProxy.SendExternalMessageWithResult(System.IntPtr.Zero, eventSend, out ExternalEventData eventReceived)) {
                if (eventReceived != null && (string.Equals(eventReceived.Event, "dms.preprocessdragdrop.result", StringComparison.InvariantCultureIgnoreCase))) {
                    // A cancel entry is copied only when non-empty, so a blank reply value cannot
                    // overwrite an existing cancel flag.
                    if (eventReceived["cancel"] != null && !string.IsNullOrEmpty(eventReceived["cancel"].Parameter)) {
                        attributes["cancel"] = eventReceived["cancel"].Parameter;
                    }

                    if (eventReceived["amsdocinfo"] != null && eventReceived["amsdocinfo"].Parameters != null) {
                        // Returned document info values are copied under their own names and
                        // overwrite keys already in attributes.
                        foreach (ExternalEventDataValue p in eventReceived["amsdocinfo"].Parameters.Values) {
                            attributes[p.Name] = p.Parameter;
                        }
                    }

                    if (eventReceived["dms"] != null && eventReceived["dms"].Parameters != null) {
                        foreach (ExternalEventDataValue p in eventReceived["dms"].Parameters.Values) {
                            // DMS values get a "DMS/" prefix, so a value named "Folder" lands
                            // under "DMS/Folder" and cannot collide with the unprefixed document
                            // info keys.
                            attributes["DMS/" + p.Name] = p.Parameter;
                        }
                    }
                }
            }
        }

        #endregion
        #region IDocumentPreprocessor - thread support
        /// <summary>
        /// 
        /// </summary>
        public bool SupportsBackgroundThread {
            // Reports no background-thread support, which is why the bind and unbind hooks below
            // are empty.
            get { return false; }
        }


        public void ThreadBind() {
            // nothing to bind - this processor is not MT (Mulithread) supported
        }

        public void ThreadUnbind() {
            // nothing to unbind - this processor is not MT (Mulithread) supported
        }

        #endregion
    }
}
