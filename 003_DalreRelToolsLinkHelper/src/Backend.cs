/*
 * Describes one server installation found in a directory. The constructor only stores the given
 * path; Initialize runs lazily from most getters under a lock. It reduces the path to a directory,
 * checks that draderex.exe and backend.dll are there, reads the backend.dll version, and looks for
 * mandant.ini in that directory or one level above it. The "00" section of mandant.ini supplies
 * the name, alias, icon and parameters. Numbered client sections become Client objects that keep a
 * reference back to this instance. Two instances are equal when their BinPath matches ignoring
 * case.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using DalreRel.Tools.LinkHelper.Properties;

namespace DalreRel.Tools.LinkHelper
{
    public class Backend
    {
        /// <summary>
        /// Starts as the path given to the constructor and is replaced by the Description entry of
        /// mandant.ini when that file is found.
        /// </summary>
        string _name;
        string _alias;
        /// <summary>
        /// Holds the alias passed to the constructor until Initialize runs. Initialize clears it
        /// and sets it again only when mandant.ini exists, so afterwards it is null for a directory
        /// without that file.
        /// </summary>
        string _storedAlias;
        /// <summary>
        /// Stays null when no mandant.ini is found; the Clients property turns that into a single
        /// client with a null section.
        /// </summary>
        List<Client> _clients;

        /// <summary>
        /// Only NotInitialized lets Initialize run its body. The first call sets it to NotFound or
        /// Existing, and nothing sets it back.
        /// </summary>
        BackendState _state = BackendState.NotInitialized;

        Bitmap _image;
        string _imagePath;
        string _version;
        string _path;
        string _localAppPath;
        string _draderexExe;
        string _backendDll;
        string _mandantIni;

        TimeSpan _detectionTime;
        DateTime _lastDetected;
        /// <summary>
        /// Stored one higher than the count given to the constructor, as if this detection will
        /// fail; a successful detection sets it to 0. Example: 2 passed in is kept as 3.
        /// DetectionErrors reports 2 before Initialize, 3 after a failed detection and 0 after a
        /// successful one.
        /// </summary>
        int _detectionErrors;
        bool _ignoreErrors;

        /// <summary>
        /// Null until Initialize finds mandant.ini.
        /// </summary>
        Encoding _encoding;

        public Backend(string path)
            : this(path, null, null, DateTime.Now, 0, false)
        {
        }

        /// <summary>
        /// Serializes Initialize. C# locks are re-entrant, so the nested Initialize call made by
        /// GetClients on the same thread passes the lock and returns at once, because the state has
        /// already changed.
        /// </summary>
        object _lockObject = new object();
        internal Backend(string path, string localAppPath, string storedAlias, DateTime lastDetected, int detectionErrors, bool ignoreErrors)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            _state = BackendState.NotInitialized;

            _path = path;
            _localAppPath = localAppPath;
            _storedAlias = storedAlias;
            _name = path;
            _lastDetected = lastDetected;
            _detectionErrors = detectionErrors + 1;
            _ignoreErrors = ignoreErrors;
        }

        bool _imageLoaded;
        
        /// <summary>
        /// Can be called any number of times: only the first call does the detection, and later
        /// calls only take the lock and see the changed state. The state is set to NotFound before
        /// any file access, so if a check throws, later calls do not retry.
        /// </summary>
        internal void Initialize()
        {
            lock (_lockObject)
            {
                if (_state == BackendState.NotInitialized)
                {
                    Trace.TraceInformation("Initializing configuration for backend '{0}'...", _path);
                    DateTime start = DateTime.Now;

                    _image = null;
                    _state = BackendState.NotFound;
                    _version = null;
                    _storedAlias = null;
                    // A path that names a file, or a missing file whose parent directory exists,
                    // is reduced to that directory. Example: C:\Srv\draderex.exe becomes C:\Srv.
                    if (!Directory.Exists(_path) && File.Exists(_path))
                    {
                        _path = new FileInfo(_path).DirectoryName;
                    }
                    else if (!(Directory.Exists(_path) || File.Exists(_path)) && Directory.Exists(new FileInfo(_path).DirectoryName))
                    {
                        _path = new FileInfo(_path).DirectoryName;
                    }

                    // Existing needs both files. A directory with only one of them stays NotFound,
                    // keeps its raised error count and gets no exe or dll path, but mandant.ini is
                    // still looked for below.
                    if (Directory.Exists(_path) && File.Exists(Path.Combine(_path, "draderex.exe")) && File.Exists(Path.Combine(_path, "backend.dll")))
                    {
                        _draderexExe = Path.Combine(_path, "draderex.exe");
                        _backendDll = Path.Combine(_path, "backend.dll");
                        _state = BackendState.Existing;
                        _version = FileVersionInfo.GetVersionInfo(_backendDll).FileVersion;
                        _lastDetected = DateTime.Now;
                        _detectionErrors = 0;
                    }
                    if (File.Exists(Path.Combine(_path, "mandant.ini")))
                    {
                        _mandantIni = Path.Combine(_path, "mandant.ini");
                    }
                    else if (File.Exists(Path.Combine(_path, "..\\mandant.ini")))
                    {
                        _mandantIni = Path.Combine(_path, "..\\mandant.ini");
                    }
                    if (_mandantIni != null)
                    {
                        _mandantIni = Path.GetFullPath(_mandantIni);
                        // Any byte order mark gives an encoding other than Default, which only
                        // triggers the warning; the profile reads below run the same way whatever
                        // the result.
                        _encoding = Backend._GetFileEncoding(_mandantIni);
                        if (_encoding != System.Text.Encoding.Default)
                        {
                            Trace.TraceWarning("The file '{0}' contains invalid text encoding '{1}'. Some information concerning this system may not be read correctly.\r\nPlease contact your system administrator to change encoding to ANSI.", _mandantIni, _encoding.EncodingName);
                        }
                        // Description defaults to the current name, which is still the path. Alias
                        // defaults to the URI-escaped name, so a Description of "Main Server"
                        // gives "Main%20Server".
                        _name = SelectSystemHelper.GetPrivateProfileString("00", "Description", _name, _mandantIni);
                        _alias = SelectSystemHelper.GetPrivateProfileString("00", "Alias", Uri.EscapeUriString(_name), _mandantIni);
                        _storedAlias = _alias;
                        // GetClients calls Initialize again; that call returns at once because the
                        // state is no longer NotInitialized.
                        _clients = this.GetClients(_mandantIni);

                    }
                    // Trimming happens after all file checks, so an input of C:\Srv\ leaves
                    // BinPath as C:\Srv.
                    if (!string.IsNullOrEmpty(_path) && _path.EndsWith("\\"))
                    {
                        _path = _path.TrimEnd(new char[] { '\\' });
                    }
                    DateTime end = DateTime.Now;
                    _detectionTime = (end - start);
                    Trace.TraceInformation("Configuration for backend '{0}' initalized.", _path);
                }
            }
        }

        /// <summary>
        /// Probes client numbers 1 to 99 in order, so the list is sorted by number and has at most
        /// 99 entries. A section named by GetClientSectionName wins, and for 1 to 9 the bare digit
        /// is also accepted. Clients marked Hidden are left out. If the file no longer exists, the
        /// list is empty.
        /// </summary>
        private List<Client> GetClients(string mandantIni)
        {
            List<Client> clients = new List<Client>();
            Initialize();
            List<string> sectionNames = SelectSystemHelper.GetPrivateProfileSectionNames(mandantIni);
            if (File.Exists(mandantIni))
            {
                for (int clientIndex = 1; clientIndex < 100; clientIndex++)
                {
                    Client currentClient = null;

                    if (sectionNames.Contains(SelectSystemHelper.GetClientSectionName(clientIndex)))
                    {
                        currentClient = new Client(SelectSystemHelper.GetClientSectionName(clientIndex), this);
                    }
                    else if ((clientIndex < 10) && sectionNames.Contains(clientIndex.ToString()))
                    {
                        //Versions prior to DalreRel 7.51 might use different format for numbers from 1 to 9
                        currentClient = new Client(clientIndex.ToString(), this);
                    }

                    if (currentClient != null && !currentClient.Hidden)
                    {
                        clients.Add(currentClient);
                    }
                }
            }
            return clients;
        }
        public string Name
        {
            get
            {
                Initialize();
                return _name;
            }
        }
        public string Alias
        {
            get
            {
                Initialize();
                return _alias;
            }
        }
        /// <summary>
        /// Does not call Initialize, so before detection it returns the alias given to the
        /// constructor.
        /// </summary>
        public string StoredAlias
        {
            get
            {
                return _storedAlias;
            }
        }
        /// <summary>
        /// Loaded once: the icon named in mandant.ini, or the built-in DRADEREX icon when that
        /// gives null or the file is missing. An exception is only traced and still marks the image
        /// as loaded, so the property keeps returning what _image held, null after Initialize.
        /// </summary>
        public Bitmap Image
        {
            get 
            {
                Initialize();
                if (!_imageLoaded)
                {
                    try
                    {
                        if (File.Exists(_mandantIni))
                        {
                            _image = (SelectSystemHelper.GetBitmapFromIcon(SelectSystemHelper.GetIcon(_mandantIni, "00", _path)) ?? SelectSystemHelper.GetBitmapFromIcon(Resources.DRADEREX));
                        }
                        else
                        {
                            _image = SelectSystemHelper.GetBitmapFromIcon(Resources.DRADEREX);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                    _imageLoaded = true;
                }
                return _image;
            }
        }
        /// <summary>
        /// A relative Icon entry is resolved against BinPath. An empty entry falls back to
        /// TelraTix.DRADEREXStartPath, then to DraderexExe. The value is cached only when non-null;
        /// otherwise it is worked out again on every call.
        /// </summary>
        public string ImagePath
        {
            get
            {
                Initialize();
                if (_imagePath == null)
                {
                    _imagePath = SelectSystemHelper.GetPrivateProfileString("00", "Icon", null, this.MandantIni);
                    if (!string.IsNullOrEmpty(_imagePath))
                    {
                        if (!Path.IsPathRooted(_imagePath))
                        {
                            _imagePath = Path.Combine(this.BinPath, _imagePath);
                        }
                    }
                    else
                    {
                        _imagePath = TelraTix.DRADEREXStartPath ?? DraderexExe;
                    }
                }
                return _imagePath;
            }
        }
        /// <summary>
        /// Without mandant.ini this yields one Client with a null section; with the file but no
        /// visible clients it yields an empty array. Each call returns a new array, so changing it
        /// does not touch the stored list.
        /// </summary>
        public Client[] Clients
        {
            get
            {
                Initialize();
                if (_clients != null)
                {
                    return _clients.ToArray();
                }
                else
                {
                    return new Client[] { new Client(null, this) };
                }
            }
        }
        public BackendState State
        {
            get { return _state; }
        }
        /// <summary>
        /// Does not call Initialize, so before detection it is the raw constructor path, which may
        /// still name a file or end in a backslash.
        /// </summary>
        public string BinPath
        {
            get { return _path; }
        }
        public string LocalPath
        {
            get { return _localAppPath; }
            internal set { _localAppPath = value; }
        }
        public string DraderexExe
        {
            get { Initialize(); return _draderexExe; }
        }
        public string BackendDll
        {
            get { Initialize(); return _backendDll; }
        }
        public string MandantIni
        {
            get { Initialize(); return _mandantIni; }
        }
        public string Version
        {
            get { Initialize(); return _version; }
        }
        /// <summary>
        /// Zero until Initialize has completed.
        /// </summary>
        public TimeSpan DetectionTime
        {
            get { return _detectionTime; }
        }
        public DateTime LastDetected
        {
            get { return _lastDetected; }
        }
        public int DetectionErrors
        {
            get 
            {
                if (this.State == BackendState.NotInitialized)
                {
                    return Math.Max(0, (_detectionErrors - 1));
                }
                else
                {
                    return _detectionErrors;
                }
            }
        }
        public bool IgnoreErrors
        {
            get 
            { 
                return _ignoreErrors;
            }
            set
            {
                _ignoreErrors = value;
            }
        }

        public Encoding Encoding
        {
            get
            {
                return _encoding;
            }
        }
        
        /// <summary>
        /// Linear search over the visible clients only, so a hidden or absent number gives null, as
        /// does a backend without mandant.ini.
        /// </summary>
        public Client GetClient(int clientId)
        {
            Initialize();
            if (_clients != null && _clients.Count > 0)
            {
                foreach (Client currentClient in _clients)
                {
                    if (currentClient.Id == clientId)
                    {
                        return currentClient;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A null or empty alias gives null; aliases are compared ignoring case and the first match
        /// is returned.
        /// </summary>
        public Client GetClient(string clientAlias)
        {
            Initialize();
            if (!string.IsNullOrEmpty(clientAlias) && _clients != null && _clients.Count > 0)
            {
                foreach (Client currentClient in _clients)
                {
                    if (clientAlias.Equals(currentClient.Alias, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return currentClient;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Reads from section 00, or from 00:name when a sub-section is given; e.g. subSectionName
        /// "Net" reads [00:Net].
        /// </summary>
        public string GetParam(string subSectionName, string keyName, string defaultValue)
        {
            Initialize();
            string section = "00";
            return SelectSystemHelper.GetPrivateProfileString(string.IsNullOrEmpty(subSectionName) ? section : string.Format("{0}:{1}", section, subSectionName), keyName, defaultValue, this.MandantIni);
        }
        public bool GetParamBool(string subSectionName, string keyName, bool defaultValue)
        {
            Initialize();
            string section = "00";
            return SelectSystemHelper.GetPrivateProfileBool(string.IsNullOrEmpty(subSectionName) ? section : string.Format("{0}:{1}", section, subSectionName), keyName, defaultValue, this.MandantIni);
        }
        /// <summary>
        /// Returns one message per problem, so an empty list means either no manifest or no
        /// difference found. Only file elements with both name and size attributes are checked.
        /// Sizes are compared as decimal text against the byte length on disk, e.g. "1024" against
        /// a 1024-byte file matches.
        /// </summary>
        public IList<string> CheckNetworkDirectoryManifest()
        {
            Initialize();
            var missingFiles = new List<string>();
            try
            {
                string manifestPath = Path.Combine(this.BinPath, "draderex.Launcher.exe.manifest");
                if (File.Exists(manifestPath))
                {
                    var manifest = new System.Xml.XmlDocument();
                    try
                    {
                        manifest.Load(manifestPath);
                    }
                    catch
                    {
                        missingFiles.Add(string.Format(Resources.The_manifest_file___0___could_not_be_loaded__The_file_might_be_corrupt_or_not_accessable_, manifestPath));
                        // Rethrown so that the outer catch traces the error; the list returned
                        // then holds just this message.
                        throw;
                    }
                    if (manifest.DocumentElement == null)
                    {
                        missingFiles.Add(string.Format(Resources.The_manifest_file___0___contains_no_data_, manifestPath));
                    }
                    else
                    {
                        System.Xml.XmlNodeList nodes = manifest.SelectNodes("/*[local-name()='assembly']/*[local-name()='file']");
                        foreach (var xmlElement in nodes.OfType<System.Xml.XmlElement>())
                        {
                            string fileName = xmlElement.Attributes["name"]?.Value;
                            string fileSizeExpected = xmlElement.Attributes["size"]?.Value;
                            if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(fileSizeExpected))
                            {
                                string filePath = Path.Combine(this.BinPath, fileName);
                                if (!File.Exists(filePath))
                                {
                                    missingFiles.Add(string.Format(Resources.The_required_file___0___was_not_found_, filePath));
                                }
                                else
                                {
                                    string fileSizeCurrent = new FileInfo(filePath).Length.ToString();
                                    if (!string.Equals(fileSizeExpected, fileSizeCurrent, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        missingFiles.Add(string.Format(Resources.The_current_size_of_the_file___0___is_different_from_the_expected_size___Expected___1___Current___2___, filePath, fileSizeExpected, fileSizeCurrent));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are traced rather than thrown, so callers receive whatever messages were
                // gathered before the failure.
                Trace.TraceError(string.Format("Error checking manifest in directory '{0}':\r\n{1}", this.BinPath, ex.ToString()));
            }
            
            return missingFiles;
        }

        /// <summary>
        /// Reads up to four leading bytes and returns the encoding whose byte order mark they
        /// match, or Default when none matches. For a file shorter than four bytes the unread
        /// buffer entries stay zero.
        /// </summary>
        static Encoding _GetFileEncoding(string filename)
        {
            var bom = new byte[4];
            using (FileStream streamToEvaluate = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                streamToEvaluate.Read(bom, 0, 4);
            }

            if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76) return System.Text.Encoding.UTF7;
            if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) return System.Text.Encoding.UTF8;
            if (bom[0] == 0xff && bom[1] == 0xfe) return System.Text.Encoding.Unicode; //UCS-2LE, UCS-4LE, and UTF-16LE
            if (bom[0] == 0xfe && bom[1] == 0xff) return System.Text.Encoding.BigEndianUnicode; //UCS-2BE
            if (bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff) return System.Text.Encoding.UTF32;
            return System.Text.Encoding.Default;
        }

        /// <summary>
        /// Hashes the same path that Equals compares, ignoring case in both, so equal backends
        /// share a hash; a null path gives 0.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (_path != null)
            {
                hashCode = StringComparer.InvariantCultureIgnoreCase.GetHashCode(_path);
            }
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            Backend backend2 = obj as Backend;
            return backend2 != null && string.Compare(this.BinPath, backend2.BinPath, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Reference checks use object casts so the operator does not call itself. Two nulls are
        /// equal, and null against an instance is not.
        /// </summary>
        public static bool operator ==(Backend backend1, Backend backend2)
        {
            if ((object)backend1 == null && (object)backend2 == null)
            {
                return true;
            }
            if ((object)backend1 == null || (object)backend2 == null)
            {
                return false;
            }
            return backend1.Equals(backend2);
        }
        public static bool operator !=(Backend backend1, Backend backend2)
        {
            if ((object)backend1 == null && (object)backend2 == null)
            {
                return false;
            }
            if ((object)backend1 == null || (object)backend2 == null)
            {
                return true;
            }
            return !backend1.Equals(backend2);
        }
    }
}
