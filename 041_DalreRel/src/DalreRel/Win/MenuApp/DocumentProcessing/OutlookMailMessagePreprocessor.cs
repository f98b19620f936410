using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using DalreRel.Tools.Outlook.Connector;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;
using draderex.Win32.Interop;

namespace DalreRel.Win.MenuApp.DocumentProcessing
{
    /// <summary>
    /// 
    /// </summary>
    public class OutlookMailMessagePreprocessor : IDocumentPreprocessor, IPlugIn, IPlugInManagerRegister
    {
        private const string PROGID_OutlookApplication = "Outlook.Application";

        private bool? _outlookInstalled = null;
        private bool _storeTextExcerpt;

        [DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int CLSIDFromProgID(string progID, out Guid clsid);

        #region Public and Protected Class Members
        /// <summary>
        /// 
        /// </summary>
        protected bool IsOutlookInstalled {
            get {
                // The result is computed once and cached, including a false result after a
                // failure, so a failing Outlook check is not retried on every call.
                if (!_outlookInstalled.HasValue) {
                    _outlookInstalled = false;
                    // When text excerpts are off, Outlook is reported as missing without probing
                    // COM at all.
                    if (_storeTextExcerpt) {
                        try {
                            if (_IsOutlookInstalledCore) {
                                // Check MailMsgInfo library is able to access OL also
                                // this is a 32-bit application, you need a 32-bit Outlook for it to work
                                MailMessageInfo.Initialize();
                                // Initialize and Uninitialize are paired here only as a probe;
                                // real per-thread setup happens in ThreadBind.
                                MailMessageInfo.Uninitialize();

                                // Outlook is installed and MailMsgInfo library is usable
                                _outlookInstalled = true;
                            }
                        }
                        catch (Exception ex) {
                            // InvalidOperationException is treated as the bitness mismatch case
                            // and gets the extra hint in the trace.
                            if (ex is InvalidOperationException) {
                                // this is a 32-bit application, you need a 32-bit Outlook for it to work
                                System.Diagnostics.Trace.TraceInformation("An exception occured setting up Outlook mail message pre-processor. Please note: A 32 bit installation of Outlook is required for this feature.\r\n" + ex.Message);
                            }
                            else {
                                System.Diagnostics.Trace.TraceInformation("An exception occured setting up Outlook mail message pre-processor. " + ex.Message);
                            }
                        }
                    }
                }
                return _outlookInstalled.Value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private bool _IsOutlookInstalledCore {
            get {
                Guid clsid;
                // Only checks that the ProgID is registered; it does not start Outlook.
                int hresult = CLSIDFromProgID(PROGID_OutlookApplication, out clsid);
                return HResult.Succeeded(hresult);
            }
        }

        protected bool StoreTextExcerpt {
            get { return _storeTextExcerpt; }
        }
        #endregion

        #region IPlugInManagerRegister Member
        /// <summary>
        /// 
        /// </summary>
        public void Register(IPlugInManager plugInManager) {
            // Text excerpts are only enabled when the configured PIM application is Outlook ("OL",
            // also the default when unset); otherwise _storeTextExcerpt stays false.
            string pim_application = DRADEREXSessionProxy.GetConfigParam(null, "PIM_APPLICATION", null) ?? "OL";
            if(string.Equals(pim_application, "OL", StringComparison.InvariantCultureIgnoreCase)) { 
                _storeTextExcerpt = DRADEREXSessionProxy.GetConfigParamBool("DOC", "STORE_TEXT_EXCERPT", true);
            }
        }
        #endregion
        #region IDocumentPreprocessor - thread support
        /// <summary>
        /// 
        /// </summary>
        public bool SupportsBackgroundThread {
            get { return true; }
        }

        /// <summary>
        /// 
        /// </summary>
        public void ThreadBind() {
            // outlook is not installed. forget about it
            if (!IsOutlookInstalled) {
                return;
            }

            // Must be matched by ThreadUnbind on the same thread; both use the same cached check
            // so they stay balanced.
            MailMessageInfo.Initialize();
        }

        /// <summary>
        /// 
        /// </summary>
        public void ThreadUnbind() {
            // outlook is not installed. forget about it
            if (!IsOutlookInstalled) {
                return;
            }

            MailMessageInfo.Uninitialize();
        }
        #endregion

        #region IDocumentPreprocessor Member
        /// <summary>
        /// 
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public bool CanHandleFileExtension(string extension)
        {
            if (!StoreTextExcerpt || !IsOutlookInstalled) {
                return false;
            }

            // Only ".msg" is accepted; null or other extensions return false.
            if (string.Compare(extension, ".msg", StringComparison.InvariantCultureIgnoreCase) == 0) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileContents"></param>
        /// <returns></returns>
        public bool CanHandleFileOnBytes(string fileName, MemoryStream fileContents)
        {
            // cannot be resolved anyway - so lets try it;
            return StoreTextExcerpt && IsOutlookInstalled;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public bool CanHandleFileOnPath(FileInfo fileInfo)
        {
            // cannot be resolved anyway - so lets try it;
            return StoreTextExcerpt && IsOutlookInstalled;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileContents"></param>
        /// <param name="attributes"></param>
        public void PreprocessFileOnBytes(ref string fileName, ref MemoryStream fileContents, Dictionary<string, string> attributes)
        {
            MailMessageInfo info;
            // write the stream to a tempfile
            // let Outlook find this tempfile and extract the file info
            string tempfullname = Path.Combine(Path.GetTempPath(), string.Format("{0:N}", Guid.NewGuid()));
            try {
                // The whole stream is read from position 0, so callers need not rewind it; streams
                // over 2 GB would not fit the int cast.
                long length = fileContents.Length;
                byte[] bytes = new byte[length];
                fileContents.Position = 0;
                fileContents.Read(bytes, 0, (int)length);

                // The temp name is a bare guid without extension.
                using (FileStream fileStream = new FileStream(tempfullname, FileMode.Create, FileAccess.Write, FileShare.None)) {
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Close();
                }

                info = new MailMessageInfo(tempfullname);
            }
            finally {
                // The temp file is removed even if parsing fails; in that case the exception
                // propagates and no attributes are added.
                if (File.Exists(tempfullname)) {
                    File.Delete(tempfullname);
                }
            }

            ExtractInfosFromMessage(ref fileName, info, attributes);

            var sType = info.BodyType;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileInfoIn"></param>
        /// <param name="fileInfoOut"></param>
        /// <param name="attributes"></param>
        public void PreprocessFileOnPath(ref string fileName, FileInfo fileInfoIn, ref FileInfo fileInfoOut, Dictionary<string, string> attributes)
        {
            // Throws if fileInfoIn is null, since only the path-based input is read.
            MailMessageInfo info = new MailMessageInfo(fileInfoIn.FullName);
            ExtractInfosFromMessage(ref fileName, info, attributes);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="info"></param>
        /// <param name="attributes"></param>
        protected virtual void ExtractInfosFromMessage(ref string fileName, MailMessageInfo info, Dictionary<string, string> attributes)
        {
            // write file IO compatible formatted date
            fileName = string.Format("{0} - {1}", info.DateTimeSent.ToString("yyyy-MM-dd - HH.mm "), fileName);

            // Add throws if the key already exists, so a previous preprocessor must not have set
            // these attributes.
            attributes.Add("Description", info.Subject);
            // The "s" format gives a sortable date, for example 2020-03-05T14:07:00.
            attributes.Add("DateTimeSent", info.DateTimeSent.ToString("s"));
            attributes.Add("FullTextExtract", info.BodyPlainText);
        }

        #endregion
    }
}
