/*
 * Installs a network-deployed application into a local per-system cache and then launches it.
 * Install runs its stages one after another, each on a new worker thread: take a lock file in the
 * local target folder, validate the network manifest, and copy the files the application manifest
 * lists, pruning older cached folders first. After starting each worker, the caller blocks on the
 * shared AutoResetEvent, which every worker sets in its finally block. The caller then reads the
 * Exception property and the cancel flag that the worker may have set. Paths are derived lazily
 * from the deployment manifest and cached. Progress and completion are reported through three
 * events, some of them raised on worker threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Deployment.Application;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.Win32;
using DalreRel.Interfaces;

namespace DalreRel.Tools.LinkHelper
{
    public class ManifestDeploymentHost : IDisposable
    {
        #region Members

        /// <summary>
        /// Matches arguments such as -timeout:30 or /timeout=30. The named group captures digits
        /// only, so a negative or non-numeric value never matches.
        /// </summary>
        private const string _parameter_ManifestDeploymentHostTimeOut_CommandLine = @"(-|/)timeout(:|=)(?<timeout>\d+)";
        /// <summary>
        /// Read only when no command-line argument yields a timeout that parses as an int.
        /// </summary>
        private const string _parameter_ManifestDeploymentHostTimeOut_EnvironmentVariable = "draderex.ManifestDeploymentHost.TimeOut";

        /// <summary>
        /// User-state strings sent with progress events: Manifest tags the lock and validation
        /// stages (0 to 75), and Application tags the copy stage (0 to 100).
        /// </summary>
        private const string _event_DownloadProgressManifest = "Manifest";
        private const string _event_DownloadProgressApplication = "Application";

        #endregion

        #region Fields

        /// <summary>
        /// Shared by all stages. Each worker sets it once in its finally block, and Install
        /// consumes the signal with WaitOne before it starts the next stage.
        /// </summary>
        private AutoResetEvent _resetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Holds the current stage's worker. Each stage replaces it, and Cancel and the timeout
        /// paths abort whichever thread it points to.
        /// </summary>
        private Thread _asyncThread;

        /// <summary>
        /// In seconds. Also sets the number of lock retries and the age at which another host's
        /// lock file counts as abandoned.
        /// </summary>
        private int _installTimeOutInSeconds;

        /// <summary>
        /// Written by Cancel and read by Install after each wait, so an aborted stage ends Install
        /// without an Exception being stored.
        /// </summary>
        private bool _asyncThreadCanceled;

        /// <summary>
        /// Lazily filled caches for the path properties; null means not yet computed.
        /// </summary>
        private string _applicationManifestRelativePath;
        private string _applicationManifestRelativeDirectory;
        private string _applicationManifestAbsoluteDirectory;
        private string _applicationManifestAbsolutePath;

        private string _targetDeploymentManifestAbsoluteDirectory;
        private string _targetApplicationManifestDirectory;
        private string _targetApplicationManifestPath;

        private string _lockFileAbsolutePath;

        /// <summary>
        /// Static, so every instance writes to the same list, and each constructor replaces it with
        /// an empty one.
        /// </summary>
        private static List<string> _logMessages;

        #endregion

        #region ctor

        /// <summary>
        /// Stores the deployment manifest path and its folder, then resolves the timeout in this
        /// order: a matching command-line argument, then the environment variable, then 60 seconds.
        /// </summary>
        public ManifestDeploymentHost(string deploymentManifestPath)
        {
            _logMessages = new List<string>();

            this.DeploymentManifestAbsolutePath = deploymentManifestPath;
            this.DeploymentManifestAbsoluteDirectory = Path.GetDirectoryName(deploymentManifestPath);

            var timeOutRegex = new Regex(_parameter_ManifestDeploymentHostTimeOut_CommandLine);
            Match timeOutMatch = null;
            // Any stops at the first matching argument and leaves that match in timeOutMatch. If
            // none matches, short-circuiting skips TryParse, so the unset match is never read.
            // Example: /timeout=30 gives 30, while digits too large for an int fail TryParse and
            // fall through to the environment variable.
            if (!Environment.GetCommandLineArgs().Any(arg => (timeOutMatch = timeOutRegex.Match(arg)).Success) ||
                !int.TryParse(timeOutMatch.Groups["timeout"].Value, out _installTimeOutInSeconds))
            {
                // A missing variable becomes an empty string, which fails TryParse just like a
                // non-numeric value.
                if (!int.TryParse(Environment.GetEnvironmentVariable(_parameter_ManifestDeploymentHostTimeOut_EnvironmentVariable) ?? "", out _installTimeOutInSeconds))
                {
                    _installTimeOutInSeconds = 60;
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases the wait handle; the null check makes repeated calls harmless. Running worker
        /// threads are not stopped here.
        /// </summary>
        public void Dispose()
        {
            if (_resetEvent != null)
            {
                _resetEvent.Dispose();
                _resetEvent = null;
            }
        }

        #endregion

        #region Properties

        public string DeploymentManifestAbsolutePath { get; private set; }
        public string DeploymentManifestAbsoluteDirectory { get; private set; }

        /// <summary>
        /// Reads the codebase of the first asmv1:assembly/asmv2:dependency/asmv2:dependentAssembly
        /// element in the deployment manifest. The value is cached only when found. If the element
        /// or attribute is missing, null is returned and the file is loaded again on the next call.
        /// </summary>
        public string ApplicationManifestRelativePath
        {
            get
            {
                if (_applicationManifestRelativePath == null)
                {
                    var deploymentManifest = XDocument.Load(DeploymentManifestAbsolutePath);
                    // The reader is created only to supply a name table for the namespace manager
                    // that the XPath query needs.
                    var reader = deploymentManifest.CreateReader();
                    var nsResolver = new XmlNamespaceManager(reader.NameTable);
                    nsResolver.AddNamespace("asmv1", @"urn:schemas-microsoft-com:asm.v1");
                    nsResolver.AddNamespace("asmv2", @"urn:schemas-microsoft-com:asm.v2");
                    var deploymentManifestDependentAssembly = deploymentManifest.Root.XPathSelectElement("/asmv1:assembly/asmv2:dependency/asmv2:dependentAssembly", nsResolver);
                    if (deploymentManifestDependentAssembly != null)
                    {
                        var codebaseAttribute = deploymentManifestDependentAssembly.Attribute("codebase");
                        if (codebaseAttribute != null)
                        {
                            _applicationManifestRelativePath = codebaseAttribute.Value;
                        }
                    }
                }

                return _applicationManifestRelativePath;
            }
        }

        public string ApplicationManifestRelativeDirectory
        {
            get
            {
                if (_applicationManifestRelativeDirectory == null)
                {
                    // Example: a codebase of 'Files\App_1\App.exe.manifest' yields 'Files\App_1'.
                    _applicationManifestRelativeDirectory = Path.GetDirectoryName(ApplicationManifestRelativePath);
                }

                return _applicationManifestRelativeDirectory;
            }
        }

        public string ApplicationManifestAbsoluteDirectory
        {
            get
            {
                if (_applicationManifestAbsoluteDirectory == null)
                {
                    // Resolves the relative folder against the network folder that holds the
                    // deployment manifest. Path.Combine throws if the relative part is null.
                    _applicationManifestAbsoluteDirectory = Path.Combine(DeploymentManifestAbsoluteDirectory, ApplicationManifestRelativeDirectory);
                }

                return _applicationManifestAbsoluteDirectory;
            }
        }

        public string ApplicationManifestAbsolutePath
        {
            get
            {
                if (_applicationManifestAbsolutePath == null)
                {
                    _applicationManifestAbsolutePath = Path.Combine(DeploymentManifestAbsoluteDirectory, ApplicationManifestRelativePath);
                }

                return _applicationManifestAbsolutePath;
            }
        }

        /// <summary>
        /// This is the per-system cache root: the registry CachePath, or
        /// LocalApplicationData\draderex.erp\system\, followed by the backend alias. Pruning walks
        /// its parent folder to see every system's cache.
        /// </summary>
        public string TargetDeploymentManifestAbsoluteDirectory
        {
            get
            {
                if (_targetDeploymentManifestAbsoluteDirectory == null)
                {
                    // Registry.GetValue returns null when the key is missing and the given
                    // default, also null, when the value is missing, so either case falls back to
                    // the local application data folder.
                    var cachePath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\draderex.erp\ManifestDeployment", "CachePath", null) as string;
                    if (string.IsNullOrEmpty(cachePath))
                    {
                        cachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"draderex.erp\system\");
                    }

                    // The Backend built from the network application folder supplies the alias
                    // that names this system's cache folder.
                    var backend = new Backend(ApplicationManifestAbsoluteDirectory);
                    _targetDeploymentManifestAbsoluteDirectory = Path.Combine(cachePath, backend.Alias);
                }

                return _targetDeploymentManifestAbsoluteDirectory;
            }
        }

        public string TargetApplicationManifestAbsoluteDirectory
        {
            get
            {
                if (_targetApplicationManifestDirectory == null)
                {
                    // Mirrors the network layout by recreating the relative application folder
                    // under the local system folder.
                    _targetApplicationManifestDirectory = Path.Combine(TargetDeploymentManifestAbsoluteDirectory, Path.GetDirectoryName(ApplicationManifestRelativePath));
                }

                return _targetApplicationManifestDirectory;
            }
        }

        public string TargetApplicationManifestAbsolutePath
        {
            get
            {
                if (_targetApplicationManifestPath == null)
                {
                    _targetApplicationManifestPath = Path.Combine(TargetDeploymentManifestAbsoluteDirectory, ApplicationManifestRelativePath);
                }

                return _targetApplicationManifestPath;
            }
        }
        public string LockFileAbsoluteDirectory
        {
            get
            {
                // Lock files sit in the local application folder itself, so every host using the
                // same target folder sees them.
                return TargetApplicationManifestAbsoluteDirectory;
            }
        }

        public string LockFileAbsolutePath
        {
            get
            {
                if (_lockFileAbsolutePath == null)
                {
                    // The GUID is fixed on first access, so each instance owns one distinct lock
                    // file for its lifetime. Other hosts' locks are found only by scanning for
                    // *.lock.
                    _lockFileAbsolutePath = Path.Combine(LockFileAbsoluteDirectory, Guid.NewGuid().ToString("d") + ".lock");
                }

                return _lockFileAbsolutePath;
            }
        }

        /// <summary>
        /// Set by the worker threads on failure, by the timeout paths in Install, and by Execute.
        /// Install signals failure only through its return value and leaves the cause here.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Read-only view over the static list, so it shows messages from every instance since the
        /// last constructor ran.
        /// </summary>
        public IEnumerable<string> LogMessages { get { return _logMessages.AsReadOnly(); } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the stages in order: lock, running-instance check, validation, change detection,
        /// copy. Returns true when the application is ready locally, and false on timeout, error or
        /// cancel. The finally block removes the lock file on every path, including early returns;
        /// a failure there is only logged.
        /// </summary>
        public bool Install(bool forceCopy)
        {
            try
            {
                _WriteInformation("Acquiring lock for manifest '{0}'...", ApplicationManifestAbsolutePath);
                _AcquireLockAsync();

                // Each wait allows the full timeout, so a complete install can take about three
                // timeouts. With 60 s the lock loop can make 61 tries about a second apart, so
                // this wait may end before the loop's last try.
                var lockReceived = _resetEvent.WaitOne(_installTimeOutInSeconds * 1000);
                if (!lockReceived)
                {
                    Exception = new TimeoutException(Properties.Resources.The_application_manifest_file_could_not_be_downloaded_successfully_);
                    // The aborted worker catches ThreadAbortException, logs it and sets the event
                    // in its finally block; Install has already returned false by then.
                    _asyncThread.Abort();

                    return false;
                }

                // A worker that failed has already stored its exception and raised a completed
                // event with it. A canceled worker only logged.
                if (Exception != null || _asyncThreadCanceled)
                {
                    return false;
                }

                _WriteInformation("Lock acquired for manifest '{0}'.", ApplicationManifestAbsolutePath);

                _WriteInformation("Checking for running instances of manifest '{0}'...", ApplicationManifestAbsolutePath);
                // If the local copy is in use, its files are left untouched and the running
                // version counts as installed.
                var isAlreadyRunning = _CheckApplicationRunning(TargetApplicationManifestAbsoluteDirectory);
                if (isAlreadyRunning)
                {
                    _WriteInformation("Skipping download of manifest '{0}' and application files due to already running instance.", ApplicationManifestAbsolutePath);
                    // Both completion events are raised with no error, so listeners get the same
                    // end signals as after a normal install.
                    _RaiseGetManifestCompleted(this, new AsyncCompletedEventArgs(null, false, null));
                    _RaiseDownloadApplicationCompleted(this, new AsyncCompletedEventArgs(null, false, null));
                    return true;
                }

                _WriteInformation("Validating manifest '{0}'...", ApplicationManifestAbsolutePath);
                _ValidateManifestAsync();

                var validationCompleted = _resetEvent.WaitOne(_installTimeOutInSeconds * 1000);
                if (!validationCompleted)
                {
                    Exception = new TimeoutException(Properties.Resources.The_application_files_could_not_be_validated_successfully_);
                    _asyncThread.Abort();

                    return false;
                }

                if (Exception != null || _asyncThreadCanceled)
                {
                    return false;
                }

                _WriteInformation("Manifest '{0}' validated.", ApplicationManifestAbsolutePath);

                _WriteInformation("Installing application for manifest '{0}'...", ApplicationManifestAbsolutePath);
                // Defaults to copying. Only an existing local manifest that matches the network
                // one in length, age and hash turns this off.
                var diff = true;
                if (!forceCopy && File.Exists(TargetApplicationManifestAbsolutePath))
                {
                    diff = _DiffFile(new FileInfo(ApplicationManifestAbsolutePath), new FileInfo(TargetApplicationManifestAbsolutePath));
                }

                // Raised on the calling thread after validation and the manifest comparison,
                // before any file is copied.
                _RaiseGetManifestCompleted(this, new AsyncCompletedEventArgs(null, false, null));

                if (forceCopy || diff)
                {
                    _WriteInformation("Copy required for manifest '{0}'. Local target directory is {1}.", ApplicationManifestAbsolutePath, TargetApplicationManifestAbsoluteDirectory);
                    // With forceCopy, every file is copied again, not just the changed ones.
                    _DownloadApplicationAsync(forceCopy);

                    var installationCompleted = _resetEvent.WaitOne(_installTimeOutInSeconds * 1000);
                    if (!installationCompleted)
                    {
                        Exception = new TimeoutException(Properties.Resources.The_application_files_could_not_be_downloaded_successfully_);
                        _asyncThread.Abort();

                        return false;
                    }

                    if (Exception != null || _asyncThreadCanceled)
                    {
                        return false;
                    }
                    _WriteInformation("Application installed for manifest '{0}'.", ApplicationManifestAbsolutePath);
                }
                else
                {
                    _WriteInformation("No copy needed for manifest '{0}'.", ApplicationManifestAbsolutePath);
                }

                _RaiseDownloadApplicationCompleted(this, new AsyncCompletedEventArgs(null, false, null));

                return true;
            }
            finally
            {
                try
                {
                    _WriteInformation("Removing lock for manifest '{0}'...", ApplicationManifestAbsolutePath);
                    _RemoveLock();
                    _WriteInformation("Lock removed for manifest '{0}'.", ApplicationManifestAbsolutePath);
                }
                catch (Exception ex)
                {
                    _WriteWarning("Removing lock file '{0}' failed:\r\n{1}", LockFileAbsolutePath, ex);
                }
            }
        }

        /// <summary>
        /// Only the first call has any effect. The aborted worker sets the event, and Install sees
        /// the flag and returns false without setting Exception.
        /// </summary>
        public void Cancel()
        {
            if (!_asyncThreadCanceled)
            {
                _asyncThreadCanceled = true;
                // Null before the first stage starts. The flag is still set, and Install reads it
                // after its first wait.
                if (_asyncThread != null)
                {
                    _asyncThread.Abort();
                }
            }
        }

        /// <summary>
        /// Starts the menu application with the network application folder, the local copy folder
        /// and the extra arguments joined by spaces. Returns false and stores the exception if the
        /// start fails.
        /// </summary>
        public bool Execute(params string[] args)
        {
            try
            {
                // Reads the default value of the App Paths entry. A missing value yields the given
                // file name, and a missing key yields null, which ?? maps to the same name.
                var appPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DRADEREXMenu.exe", null, "DalreRel.Win.MenuApp.exe") as string ?? "DalreRel.Win.MenuApp.exe";

                // Extra arguments are appended as given, so callers must quote any argument that
                // contains spaces.
                Process.Start(new ProcessStartInfo
                {
                    FileName = appPath,
                    Arguments = string.Format(@"-apppath=""{0}"" -localbinpath=""{1}"" {2}", ApplicationManifestAbsoluteDirectory, TargetApplicationManifestAbsoluteDirectory, string.Join(" ", args)),
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                Exception = ex;

                return false;
            }

            return true;
        }

        #endregion

        #region Events and Event Helpers

        /// <summary>
        /// Raised with an error on a worker thread when validation fails, and without one on the
        /// caller's thread from Install.
        /// </summary>
        public event EventHandler<AsyncCompletedEventArgs> GetManifestCompleted;

        private void _RaiseGetManifestCompleted(object sender, AsyncCompletedEventArgs e)
        {
            var handler = this.GetManifestCompleted;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        /// <summary>
        /// Raised both on the calling thread and on worker threads, so handlers may run on either.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> DownloadProgressChanged;

        private void _RaiseDownloadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var handler = this.DownloadProgressChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Raised with an error from the lock or copy worker on failure, and without one from
        /// Install on success or when a running instance is found.
        /// </summary>
        public event EventHandler<AsyncCompletedEventArgs> DownloadApplicationCompleted;

        private void _RaiseDownloadApplicationCompleted(object sender, AsyncCompletedEventArgs e)
        {
            var handler = this.DownloadApplicationCompleted;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Starts the lock worker and reports 0 percent for the manifest stage on the caller's
        /// thread.
        /// </summary>
        private void _AcquireLockAsync()
        {
            _asyncThread = new Thread(_AcquireLockThread);
            _asyncThread.Start();

            _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(0, _event_DownloadProgressManifest));
        }

        /// <summary>
        /// Polls the lock folder for up to timeout + 1 tries, sleeping one second after each try
        /// that finds a lock. Each try deletes lock files older than twice the timeout and creates
        /// this instance's lock file once no younger one remains. If every try finds a held lock,
        /// the TimeoutException below is caught and stored.
        /// </summary>
        private void _AcquireLockThread()
        {
            try
            {
                var tryCount = _installTimeOutInSeconds + 1;
                for (var tryIndex = 0; tryIndex < tryCount; tryIndex++)
                {
                    // Progress runs from 0 up to just under 50. With 60 s there are 61 tries, so
                    // try 30 reports 50*30/61 = 24.
                    _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(50 * tryIndex / tryCount, _event_DownloadProgressManifest));

                    if (!Directory.Exists(LockFileAbsoluteDirectory))
                    {
                        Directory.CreateDirectory(LockFileAbsoluteDirectory);
                    }

                    var found = false;
                    // This instance's own lock file does not exist yet, so only other hosts' locks
                    // are found. The scan stops at the first held lock.
                    foreach (var file in Directory.GetFiles(LockFileAbsoluteDirectory, "*.lock"))
                    {
                        try
                        {
                            // A lock file younger than twice the timeout counts as held, since its
                            // host keeps it through validation and copy, each up to the timeout,
                            // and the loop waits. An older one is treated as abandoned and deleted.
                            // If deleting it fails, that is ignored, and the file is checked again
                            // on the next try.
                            if (DateTime.Now < new FileInfo(file).CreationTime.AddSeconds(2 * _installTimeOutInSeconds))
                            {
                                found = true;
                                _WriteInformation("Waiting for existing lock file '{0}' to be removed.", file);

                                break;
                            }
                            else
                            {
                                try
                                {
                                    File.Delete(file);
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _WriteInformation("Error accessing lock file '{0}':\r\n{1}", file, ex);
                        }
                    }

                    if (found)
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        // The empty file is the lock. Other hosts compare its creation time
                        // against twice the timeout.
                        using (File.Create(LockFileAbsolutePath))
                        {
                        }
                        _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(50, _event_DownloadProgressManifest));

                        return;
                    }
                }

                throw new TimeoutException(Properties.Resources.Cannot_acquire_lock_due_to_existing_lock_);
            }
            catch (ThreadAbortException ex)
            {
                // The runtime re-raises the abort after this block, but the finally block still
                // sets the event.
                _WriteInformation("Acquiring lock to local execution directory cancelled:\r\n{0}", ex);
            }
            catch (Exception ex)
            {
                _WriteWarning("Error acquiring lock to local execution directory '{0}':\r\n{1}", TargetApplicationManifestAbsoluteDirectory, ex);
                // Stored before the event is set in the finally block, so Install sees it once
                // WaitOne returns.
                Exception = ex;
                _RaiseDownloadApplicationCompleted(this, new AsyncCompletedEventArgs(ex, true, null));
            }
            finally
            {
                _resetEvent.Set();
            }
        }

        /// <summary>
        /// Deletes only this instance's file. If the lock was never created, nothing happens.
        /// </summary>
        private void _RemoveLock()
        {
            if (File.Exists(LockFileAbsolutePath))
            {
                File.Delete(LockFileAbsolutePath);
            }
        }

        /// <summary>
        /// Starts the validation worker and reports 50 percent for the manifest stage.
        /// </summary>
        private void _ValidateManifestAsync()
        {
            _asyncThread = new Thread(ValidateManifestThread);
            _asyncThread.Start();

            _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(50, _event_DownloadProgressManifest));
        }

        /// <summary>
        /// Asks a Backend for the network application folder to list manifest problems. Any entry
        /// fails the stage, and each entry is logged as an error. A null or empty list passes the
        /// stage and reports 75 percent.
        /// </summary>
        private void ValidateManifestThread()
        {
            try
            {
                IList<string> validationErrors = new Backend(ApplicationManifestAbsoluteDirectory).CheckNetworkDirectoryManifest();
                if ((validationErrors != null) && (validationErrors.Count > 0))
                {
                    // Set before the completed event is raised, so handlers and Install see the
                    // same exception.
                    Exception = new InvalidDeploymentException(string.Format("Manifest '{0}' validation failed.", ApplicationManifestAbsolutePath));

                    _WriteError("Manifest '{0}' validation failed.", ApplicationManifestAbsolutePath);
                    foreach (var validationError in validationErrors)
                    {
                        _WriteError(validationError);
                    }
                    _RaiseGetManifestCompleted(this, new AsyncCompletedEventArgs(Exception, true, null));
                }
                else
                {
                    _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(75, _event_DownloadProgressManifest));
                }
            }
            catch (ThreadAbortException ex)
            {
                _WriteInformation("Manifest validation cancelled:\r\n{0}", ex);
            }
            catch (Exception ex)
            {
                _WriteWarning("Error validating manifest '{0}':\r\n{1}", TargetApplicationManifestAbsolutePath, ex);
                Exception = ex;
                _RaiseGetManifestCompleted(this, new AsyncCompletedEventArgs(ex, true, null));
            }
            finally
            {
                _resetEvent.Set();
            }
        }

        /// <summary>
        /// forceCopy is boxed into the thread's start parameter and unboxed in the worker.
        /// </summary>
        private void _DownloadApplicationAsync(bool forceCopy)
        {
            _asyncThread = new Thread(_DownloadApplicationThread);
            _asyncThread.Start(forceCopy);

            _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(0, _event_DownloadProgressApplication));
        }

        /// <summary>
        /// Prunes the local cache, copies every file named in the application manifest, then
        /// deletes local files the manifest no longer lists. Progress is 10 after pruning, 10 to 90
        /// across the copies and 90 to 100 across the deletions.
        /// </summary>
        private void _DownloadApplicationThread(object forceCopy)
        {
            try
            {
                // Defaults to 5 when the value is missing. If the key is missing, GetValue returns
                // null and ?? gives 5. The cast needs a DWORD value; any other type throws and
                // fails the stage.
                int applicationCacheMax = (int)(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\draderex.erp\ManifestDeployment", "ApplicationCacheMax", 5) ?? 5);
                var targetDeploymentManifestAbsoluteDirectoryInfos = new Dictionary<string, DateTime>();
                // The parent of this system's folder holds one folder per system, so the cap
                // counts application folders across all systems, not just this one.
                var targetDeploymentManifestAbsoluteDirectory = Path.Combine(TargetDeploymentManifestAbsoluteDirectory, "..");
                foreach (var systemDirectory in Directory.GetDirectories(targetDeploymentManifestAbsoluteDirectory, "*.*", SearchOption.TopDirectoryOnly))
                {
                    foreach (var systemApplicationDirectory in Directory.GetDirectories(systemDirectory))
                    {
                        try
                        {
                            targetDeploymentManifestAbsoluteDirectoryInfos.Add(systemApplicationDirectory, new DirectoryInfo(systemApplicationDirectory).LastWriteTime);
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            _WriteError("Error analysing directory '{0}':\r\n{1}", systemApplicationDirectory, ex);
                        }
                    }
                }

                // Example: 7 application folders with a cap of 5 select the 2 with the oldest
                // write times. Folders found running are kept, so the cache can stay above the
                // cap.
                if (targetDeploymentManifestAbsoluteDirectoryInfos.Count > applicationCacheMax)
                {
                    foreach (var systemApplicationDirectory in (from dirInfo in targetDeploymentManifestAbsoluteDirectoryInfos
                                                                orderby dirInfo.Value
                                                                select dirInfo).Take(targetDeploymentManifestAbsoluteDirectoryInfos.Count - applicationCacheMax).Select(dirInfo => dirInfo.Key))
                    {
                        try
                        {
                            if (!_CheckApplicationRunning(systemApplicationDirectory))
                            {
                                Directory.Delete(systemApplicationDirectory, true);
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            _WriteError("Error analysing directory '{0}':\r\n{1}", systemApplicationDirectory, ex);
                        }
                    }
                }

                _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(10, _event_DownloadProgressApplication));

                _WriteInformation("Copying directory '{0}' to '{1}' for local execution.", DeploymentManifestAbsoluteDirectory, TargetApplicationManifestAbsoluteDirectory);
                var filesToCopy = _GetFilesFromManifest();
                var filesToCopyCount = filesToCopy.Count;
                var filesToCopyIndex = 0;
                // Snapshot of every local file under the target application folder, lowercased so
                // the removals below match regardless of case. The lock stage has already created
                // this folder.
                var actualDeployedFiles = new List<string>(Directory.GetFiles(TargetApplicationManifestAbsoluteDirectory, "*.*", SearchOption.AllDirectories).Select(file => file.ToLowerInvariant()));
                // Keeps this instance's lock file out of the cleanup list.
                actualDeployedFiles.Remove(LockFileAbsolutePath.ToLowerInvariant());

                foreach (var fileToCopy in filesToCopy)
                {
                    // Manifest paths are relative to the deployment manifest folder, so the same
                    // relative path is used on the network side and the local side.
                    var fileToCopyTarget = Path.Combine(TargetDeploymentManifestAbsoluteDirectory, fileToCopy);
                    if (!Directory.Exists(Path.GetDirectoryName(fileToCopyTarget)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fileToCopyTarget));
                    }


                    _CopyFile(Path.Combine(DeploymentManifestAbsoluteDirectory, fileToCopy), fileToCopyTarget, (bool)forceCopy);
                    // Whatever is still in the list after this loop is not named by the manifest.
                    actualDeployedFiles.Remove(fileToCopyTarget.ToLowerInvariant());

                    filesToCopyIndex++;
                    // Example: with 20 files, after the 5th copy progress is 10 + 80*5/20 = 30.
                    // The count is at least 1 because the application manifest is always in the
                    // list.
                    _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(10 + 80 *filesToCopyIndex / filesToCopyCount, _event_DownloadProgressApplication));
                }

                filesToCopyCount = actualDeployedFiles.Count;
                filesToCopyIndex = 0;
                // A failed delete is logged and skipped. Progress is computed only inside the
                // loop, so an empty list never divides by zero.
                foreach (var actualDeployedFile in actualDeployedFiles)
                {
                    try
                    {
                        File.Delete(actualDeployedFile);
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        _WriteError("Error deleting file '{0}':\r\n{1}", actualDeployedFile, ex);
                    }

                    filesToCopyIndex++;
                    _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(90 + 10 * filesToCopyIndex / filesToCopyCount, _event_DownloadProgressApplication));
                }

                _RaiseDownloadProgressChanged(this, new ProgressChangedEventArgs(100, _event_DownloadProgressApplication));
            }
            catch (ThreadAbortException ex)
            {
                _WriteInformation("Copying to local execution directory cancelled:\r\n{0}", ex);
            }
            catch (Exception ex)
            {
                _WriteWarning("Error copying to local execution directory '{0}':\r\n{1}", TargetApplicationManifestAbsoluteDirectory, ex);
                Exception = ex;
                _RaiseDownloadApplicationCompleted(this, new AsyncCompletedEventArgs(ex, true, null));
            }
            finally
            {
                _resetEvent.Set();
            }
        }

        /// <summary>
        /// Collects the codebases of install-type dependentAssembly elements and the names of file
        /// elements, matching by local name so any namespace prefix works. Each is prefixed with
        /// the manifest's relative folder. The application manifest path is added after sorting, so
        /// it is copied last, and if copying stops early the next Install still finds the two
        /// manifests different.
        /// </summary>
        private IList<string> _GetFilesFromManifest()
        {
            var files = new List<string>();

            var applicationManifestDocument = new XmlDocument();
            applicationManifestDocument.Load(ApplicationManifestAbsolutePath);

            foreach (var dependentAssemblyNode in applicationManifestDocument.SelectNodes("//*[local-name()='dependentAssembly' and @dependencyType='install']"))
            {
                var dependentAssemblyElement = dependentAssemblyNode as XmlElement;
                if (dependentAssemblyElement != null)
                {
                    var codeBase = dependentAssemblyElement.Attributes["codebase"] != null ? dependentAssemblyElement.Attributes["codebase"].Value : null;
                    if (!string.IsNullOrEmpty(codeBase))
                    {
                        files.Add(Path.Combine(ApplicationManifestRelativeDirectory, codeBase));
                    }
                }
            }

            foreach (var fileNode in applicationManifestDocument.SelectNodes("//*[local-name()='file']"))
            {
                var fileElement = fileNode as XmlElement;
                if (fileElement != null)
                {
                    var name = fileElement.Attributes["name"] != null ? fileElement.Attributes["name"].Value : null;
                    if (!string.IsNullOrEmpty(name))
                    {
                        files.Add(Path.Combine(ApplicationManifestRelativeDirectory, name));
                    }
                }
            }

            files.Sort();
            files.Add(ApplicationManifestRelativePath);

            return files;
        }

        /// <summary>
        /// Skips an existing target when not forced and its length and last write time equal the
        /// source's; otherwise overwrites it. Errors are logged and rethrown, which fails the copy
        /// stage.
        /// </summary>
        private static void _CopyFile(string source, string target, bool forceCopy)
        {
            try
            {
                if (File.Exists(target))
                {
                    var sourceInfo = new FileInfo(source);
                    var targetInfo = new FileInfo(target);
                    if (!forceCopy && (sourceInfo.Length == targetInfo.Length) && sourceInfo.LastWriteTime == targetInfo.LastWriteTime)
                    {
                        // Skip
                        return;
                    }
                }

                File.Copy(source, target, true);
            }
            catch (Exception ex)
            {
                _WriteError("Error copying file '{0}' to local execution file '{1}':\r\n{2}", source, target, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns true when the target is missing, differs in length, or is older than the source.
        /// Only when length and age leave the question open are the MD5 hashes compared. A target
        /// newer than the source with identical content counts as unchanged.
        /// </summary>
        private static bool _DiffFile(FileInfo source, FileInfo target)
        {
            if (!target.Exists)
            {
                return true;
            }

            if (source.Length != target.Length || source.LastWriteTime > target.LastWriteTime)
            {
                return true;
            }

            return _GetFileHash(source) != _GetFileHash(target);
        }

        /// <summary>
        /// Opens with FileShare.ReadWrite so a file another process holds open can still be read,
        /// and returns the MD5 digest as Base64 for string comparison.
        /// </summary>
        private static string _GetFileHash(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (!file.Exists)
            {
                throw new FileNotFoundException("File not found.", file.FullName);
            }

            var hashValue = new byte[0];
            using (var stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var md5 = new MD5CryptoServiceProvider())
                {
                    hashValue = md5.ComputeHash(stream);
                }
            }

            return Convert.ToBase64String(hashValue);
        }

        /// <summary>
        /// Binds to a moniker built from amsgui.dll in the given folder and counts a non-null
        /// IAMSApplication as a running instance, releasing the COM object afterwards. Exceptions
        /// other than COMException reach the caller.
        /// </summary>
        private static bool _CheckApplicationRunning(string applicationDirectory)
        {
            try
            {
                var guiAssemblyPath = Path.Combine(applicationDirectory, "amsgui.dll");

                var unk = Helper.BindToMoniker(guiAssemblyPath);
                var application = (IAMSApplication)unk;
                var result = application != null;
                Marshal.ReleaseComObject(unk);

                return result;
            }
            catch (COMException ex)
            {
                // Only the two codes returning true count as running. The three listed first and
                // every unlisted code count as not running.
                switch ((uint) ex.ErrorCode)
                {
                    case 0x80004005:
                    case 0x800401E6:
                    case 0x800401EA:
                        return false;

                    case 0x80010105:
                        return true;

                    case 0x800706BE:
                        return true;

                    default:
                        return false;
                }
            }
        }

        #endregion

        #region Logging

        /// <summary>
        /// Formats only when args is non-null. A call without arguments still receives an empty
        /// params array, so formatting runs anyway. Each message goes to the shared list with a
        /// padded level prefix and to Trace.
        /// </summary>
        private static void _WriteInformation(string message, params object[] args)
        {
            if (args != null)
            {
                message = string.Format(message, args);
            }
            _logMessages.Add("Info:    " + message);
            Trace.TraceInformation(message);
        }

        /// <summary>
        /// Same as the information writer, but with a Warning prefix and Trace.TraceWarning.
        /// </summary>
        private static void _WriteWarning(string message, params object[] args)
        {
            if (args != null)
            {
                message = string.Format(message, args);
            }
            _logMessages.Add("Warning: " + message);
            Trace.TraceWarning(message);
        }

        /// <summary>
        /// Same as the information writer, but with an Error prefix and Trace.TraceError.
        /// </summary>
        private static void _WriteError(string message, params object[] args)
        {
            if (args != null)
            {
                message = string.Format(message, args);
            }
            _logMessages.Add("Error:   " + message);
            Trace.TraceError(message);
        }

        #endregion
    }
}
