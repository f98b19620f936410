/*
 * Installs and starts a ClickOnce application in place from a deployment manifest URI, using
 * InPlaceHostingManager. The constructor subscribes to the manager's events and works out a
 * timeout. Install downloads the manifest, checks its requirements and downloads the files,
 * blocking after each step on one shared AutoResetEvent that the matching completion handler
 * signals. The handlers store the error, log path and application identity, then pass each event
 * on to this class's own subscribers. Execute uses the identity saved by a successful manifest
 * download; Dispose unsubscribes and releases the manager and the event.
 */
using System;
using System.Deployment.Application;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using DalreRel.Tools.LinkHelper.Properties;

namespace DalreRel.Tools.LinkHelper
{
    public class ClickOnceHost : IDisposable
    {
        #region applicationManifestParsing
        /// <summary>
        /// Matches arguments such as -timeout:30 or /timeout=30 and captures the digits as seconds.
        /// </summary>
        private const string _parameter_ClickOnceHostTimeOut_CommandLine = @"(-|/)timeout(:|=)(?<timeout>\d+)";
        private const string _parameter_ClickOnceHostTimeOut_EnvironmentVariable = "draderex.ClickOnceHost.TimeOut";
        #endregion applicationManifestParsing

        // The System.Deployment types stay out of the fields, so that the class also loads where
        // System.Deployment does not hold them (Mono); they are resolved where they are used.
        object _inPlaceHostingManagerObject;
        InPlaceHostingManager _inPlaceHostingManager { get { return (InPlaceHostingManager)_inPlaceHostingManagerObject; } set { _inPlaceHostingManagerObject = value; } }
        /// <summary>
        /// Subscriber lists kept as plain Delegate fields and cast to their typed handler only when
        /// raised.
        /// </summary>
        Delegate _getManifestCompleted, _downloadProgressChanged, _downloadApplicationCompleted;
        System.ApplicationIdentity _applicationIdentity;
        bool _downloadCanceled;
        int _installTimeOutInSeconds;
        /// <summary>
        /// Each completion handler sets this once. Being auto-reset, each signal lets exactly one
        /// wait in Install continue, so the second wait needs the second stage's signal.
        /// </summary>
        AutoResetEvent _resetEvent = new AutoResetEvent(false);

        public ClickOnceHost(string deploymentManifestPath)
        {
            this.DeploymentManifesUri = new Uri(deploymentManifestPath);
            _inPlaceHostingManager = new InPlaceHostingManager(this.DeploymentManifesUri, false);

            _inPlaceHostingManager.GetManifestCompleted += _InPlaceHostingManager_GetManifestCompleted;
            _inPlaceHostingManager.DownloadProgressChanged += _InPlaceHostingManager_DownloadProgressChanged;
            _inPlaceHostingManager.DownloadApplicationCompleted += _InPlaceHostingManager_DownloadApplicationCompleted;

            Match timeOutMatch = null;
            var timeOutRegex = new Regex(_parameter_ClickOnceHostTimeOut_CommandLine);
            // Any stops at the first matching argument and leaves that match in timeOutMatch. If
            // no argument matches or its number does not fit an int, the environment variable is
            // tried, then 60 seconds.
            if (!Environment.GetCommandLineArgs().Any(arg => (timeOutMatch = timeOutRegex.Match(arg)).Success) || !int.TryParse(timeOutMatch.Groups["timeout"].Value, out _installTimeOutInSeconds))
            {
                if (!int.TryParse(Environment.GetEnvironmentVariable(_parameter_ClickOnceHostTimeOut_EnvironmentVariable) ?? "", out _installTimeOutInSeconds))
                {
                    _installTimeOutInSeconds = 60;
                }
            }
        }

        public Uri DeploymentManifesUri { get; private set; }

        public Exception Exception { get; private set; }

        public string LogFilePath { get; set; }

        public string ShortcutAppId { get; set; }

        /// <summary>
        /// Returns false on a timeout, an error from either stage, unmet requirements or a Cancel;
        /// the cause, if any, is left in Exception. Two waits of up to the timeout each run in
        /// sequence, so with 60 seconds the call can block for up to 120000 ms.
        /// </summary>
        public bool Install()
        {
            _inPlaceHostingManager.GetManifestAsync();
            var deploymentManifestDownloaded = _resetEvent.WaitOne(_installTimeOutInSeconds * 1000);
            if (!deploymentManifestDownloaded)
            {
                this.Exception = new TimeoutException(string.Format(Resources.The_manifest_file_0_could_not_be_downloaded_successfully_, this.DeploymentManifesUri));
                // Cancels the request still pending after recording the timeout as the error.
                _inPlaceHostingManager.CancelAsync();
                return false;
            }
            if (this.Exception != null)
            {
                return false;
            }

            try
            {
                // True asks the manager to grant the application's trust request. Requirements
                // that are not met raise InvalidOperationException, which ends the install before
                // any file download.
                _inPlaceHostingManager.AssertApplicationRequirements(true);
            }
            catch (InvalidOperationException ex)
            {
                this.Exception = ex;
                return false;
            }
            _inPlaceHostingManager.DownloadApplicationAsync();
            var applicationFilesDownloaded = _resetEvent.WaitOne(_installTimeOutInSeconds * 1000);
            if (!applicationFilesDownloaded)
            {
                this.Exception = new TimeoutException(Resources.The_application_files_could_not_be_downloaded_successfully_);
                _inPlaceHostingManager.CancelAsync();
                return false;
            }
            // Cancel sets this flag, so a cancelled download returns false even when no error was
            // reported.
            if (this.Exception != null || _downloadCanceled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the first call cancels and later calls do nothing. After Dispose the manager is
        /// null and only the flag is set.
        /// </summary>
        public void Cancel()
        {
            if (!_downloadCanceled)
            {
                _downloadCanceled = true;
                if (_inPlaceHostingManager != null)
                {
                    _inPlaceHostingManager.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Activates the application whose identity the manifest step stored; any failure is kept
        /// in Exception and reported as false.
        /// </summary>
        public bool Execute(params string[] args)
        {
            try
            {
                var applicationIdentity = ActivationContext.CreatePartialActivationContext(_applicationIdentity);
                Activator.CreateInstance(applicationIdentity, args);
            }
            catch (Exception ex)
            {
                this.Exception = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the codebase of the first dependentAssembly element and resolves it against the
        /// deployment manifest's directory. For example, C:\Deploy\app.application with codebase
        /// bin\app.exe.manifest gives C:\Deploy\bin\app.exe.manifest. Returns null when the element
        /// or the attribute is missing.
        /// </summary>
        public static string GetApplicationManifestPathFromDeploymentManifest(string deploymentManifestPath)
        {
            string appManifestPath = null;
            var xdoc = XDocument.Load(deploymentManifestPath);
            var nsmgr = new XmlNamespaceManager(xdoc.CreateReader().NameTable);
            nsmgr.AddNamespace("asmv1", "urn:schemas-microsoft-com:asm.v1");
            nsmgr.AddNamespace("asmv2", "urn:schemas-microsoft-com:asm.v2");
            var xdependency = xdoc.Root.XPathSelectElement("/asmv1:assembly/asmv2:dependency/asmv2:dependentAssembly", nsmgr);
            if (xdependency != null)
            {
                var xcodebase = xdependency.Attribute("codebase");
                if (xcodebase != null)
                {
                    var appManifestRelativePath = xcodebase.Value;
                    appManifestPath = Path.Combine(Path.GetDirectoryName(deploymentManifestPath), appManifestRelativePath);
                }
            }
            return appManifestPath;
        }

        public event EventHandler<GetManifestCompletedEventArgs> GetManifestCompleted { add { _getManifestCompleted = Delegate.Combine(_getManifestCompleted, value); } remove { _getManifestCompleted = Delegate.Remove(_getManifestCompleted, value); } }
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged { add { _downloadProgressChanged = Delegate.Combine(_downloadProgressChanged, value); } remove { _downloadProgressChanged = Delegate.Remove(_downloadProgressChanged, value); } }
        public event EventHandler<DownloadApplicationCompletedEventArgs> DownloadApplicationCompleted { add { _downloadApplicationCompleted = Delegate.Combine(_downloadApplicationCompleted, value); } remove { _downloadApplicationCompleted = Delegate.Remove(_downloadApplicationCompleted, value); } }

        void _RaiseGetManifestCompleted(object sender, GetManifestCompletedEventArgs e)
        {
            var eventToRaise = (EventHandler<GetManifestCompletedEventArgs>)_getManifestCompleted;
            if (eventToRaise != null)
            {
                eventToRaise(sender, e);
            }
        }
        void _RaiseDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            var eventToRaise = (EventHandler<DownloadProgressChangedEventArgs>)_downloadProgressChanged;
            if (eventToRaise != null)
            {
                eventToRaise(sender, e);
            }
        }
        void _RaiseDownloadApplicationCompleted(object sender, DownloadApplicationCompletedEventArgs e)
        {
            var eventToRaise = (EventHandler<DownloadApplicationCompletedEventArgs>)_downloadApplicationCompleted;
            if (eventToRaise != null)
            {
                eventToRaise(sender, e);
            }
        }

        /// <summary>
        /// Exception is overwritten with this stage's error, which is null on success. The finally
        /// block raises the event and signals the waiting Install even when the download was
        /// cancelled.
        /// </summary>
        void _InPlaceHostingManager_GetManifestCompleted(object sender, GetManifestCompletedEventArgs e)
        {
            try
            {
                this.LogFilePath = e.LogFilePath;
                this.Exception = e.Error;

                if (e.Cancelled)
                {
                    return;
                }

                if (e.Error == null)
                {
                    // The identity is kept only for a download without error.
                    _applicationIdentity = e.ApplicationIdentity;
                }
            }
            finally
            {
                _RaiseGetManifestCompleted(sender, e);
                _resetEvent.Set();
            }
        }

        void _InPlaceHostingManager_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _RaiseDownloadProgressChanged(sender, e);
        }

        void _InPlaceHostingManager_DownloadApplicationCompleted(object sender, DownloadApplicationCompletedEventArgs e)
        {
            try
            {
                this.LogFilePath = e.LogFilePath;
                this.Exception = e.Error;
                // ShortcutAppId is stored before the cancellation check, so it is set even for a
                // cancelled download.
                this.ShortcutAppId = e.ShortcutAppId;

                if (e.Cancelled)
                {
                    return;
                }
            }
            finally
            {
                _RaiseDownloadApplicationCompleted(sender, e);
                _resetEvent.Set();
            }
        }

        /// <summary>
        /// Both fields are set to null after release, so a second call does nothing more.
        /// </summary>
        public void Dispose()
        {
            if (_inPlaceHostingManager != null)
            {
                _inPlaceHostingManager.GetManifestCompleted -= _InPlaceHostingManager_GetManifestCompleted;
                _inPlaceHostingManager.DownloadProgressChanged -= _InPlaceHostingManager_DownloadProgressChanged;
                _inPlaceHostingManager.DownloadApplicationCompleted -= _InPlaceHostingManager_DownloadApplicationCompleted;

                _inPlaceHostingManager.Dispose();
                _inPlaceHostingManager = null;
            }
            if (_resetEvent != null)
            {
                _resetEvent.Dispose();
                _resetEvent = null;
            }
        }
    }
}
